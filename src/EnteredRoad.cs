/*
 * On the player's car, broadcasts the environment of each road module it enters.
 */
using UnityEngine;

public class EnteredRoad : MonoBehaviour {

    void Start () {
        // On IsIA cars this component removes itself, so its trigger handler never runs for them.
        if (GetComponentInParent<CarController>().IsIA)
        {
            Destroy(this);
        }
	}

    private void OnTriggerEnter(Collider other)
    {
        if (Game.Instance && other.tag == "RoadLPFix")
        {
            SetMonster(other);          
        }
    }

    private void SetMonster(Collider other)
    {
        // Expects a RoadTypeEnvironment on the trigger's object or a parent; its environment is
        // sent as an int.
        eRoadType e = other.GetComponentInParent<RoadTypeEnvironment>().getEnvironment();

        GameMessenger.Broadcast(GameMessageType.enteredRoadModule, (int)e);       
    }   
}
