using UnityEngine;

public class RoadLights : MonoBehaviour {

    [SerializeField]
    private GameObject lights;
	// Use this for initialization
	void Start () {
        // Light objects appear only in night mode, fixed at Start.
        lights.SetActive(Game.Instance.NightMode);
	}
}
