using UnityEngine;

public class ObjectDeactivator : MonoBehaviour {
	/// <summary>
	/// Turns this object off at load when the last measured frame rate is below the minimum.
	/// </summary>
	void Awake()
	{
		if(FPS.Instance.LastFps<FPS.Instance.MinimumFPS)
			gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
