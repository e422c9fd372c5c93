/*
 * Steps this light forward by _desplazamiento on z, with x and y reset to zero, on each frame the
 * player's bike has passed it; frames without a player bike are skipped.
 */
using UnityEngine;

public class RoadLightController : MonoBehaviour {

    [SerializeField]
    private float _desplazamiento;

    private Game _game;

    // Use this for initialization
    void Start () {
        _game = Game.Instance;
    }
	
	// Update is called once per frame
	void Update () {

        var bike = _game.getPlayerBike();
        if (bike == null)
        {
            return;
        }
        if (this.transform.position.z < bike.transform.position.z)
        {
            transform.position = new Vector3(0, 0, this.transform.position.z + _desplazamiento);
        }
	}
}
