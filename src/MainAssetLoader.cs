/*
 * Spreads resource loading over successive frames: Update advances a counter once per frame, and
 * most steps instantiate one or two prefabs from Resources before a loadgame message is broadcast.
 * Only persistent prefabs are kept, under the Main object.
 */
using UnityEngine;

public class MainAssetLoader : MonoBehaviour 
{
    private int state;

	// Use this for initialization
	void Start () 
    {
        state = 0;
	}

    void OnDestroy()
    {
        
    }

	// Update is called once per frame
	void Update () 
    {
        // Start sets state to 0 and each Update runs one case before incrementing. Prefab loads
        // therefore fall on the second through sixth Update, and the broadcast on the eighth.
        // Values past 8 match no case.
        switch (state)
        {
            case 0:
                break;
            case 1:
                loadPrefab("PrefabsObjects", false);
                loadPrefab("MusicSource", true);
                break;
            case 2:
                loadPrefab("PrefabsPlayerCars", false);
                break;
            case 3:
                loadPrefab("PrefabsIAcars", false);
                break;
            case 4:
                loadPrefab("PrefabsRoads", false);
                break;
            case 5:
                loadPrefab("PrefabsList", true);
                break;
            case 6:

                break;
            case 7:
                GameMessenger.Broadcast(GameMessageType.loadgame);
                break;
            case 8:
                break;
        }

        state++;
	}

    private void loadMusic(string pName)
    {
        AudioClip aud = Resources.Load(pName) as AudioClip;
    }

    private GameObject loadPrefab(string pName, bool pPersist)
    {
        // Non-persistent prefabs are destroyed right away, and Unity removes them at the end of
        // the frame. Persistent ones are renamed to drop the (Clone) suffix and parented under
        // Main.
        GameObject aPrefab = Instantiate(Resources.Load(pName)) as GameObject;

        if (pPersist)
        {
            aPrefab.name = pName;
            // attach to main
            aPrefab.transform.parent = GameObject.FindObjectOfType<Main>().transform;
        }
        else
        {
            Destroy(aPrefab);
        }
        return aPrefab;
    }
}
