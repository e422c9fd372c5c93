/*
 * Copies this object's shadowOffset onto LightProbeFix components found nearby by a physics
 * overlap test.
 */
using UnityEngine;

public class RoadLightProbeFix : MonoBehaviour
{

	[SerializeField]
	public Vector3 shadowOffset;

	[SerializeField]
	bool _turnLightsOn;

	public bool TurnLightsOn
	{
		get{return _turnLightsOn;}
	}

	void Init()
	{
		Debug.Log("RoadLPFix INIT()");
		// The sphere has radius 200 and its centre sits 200 units along world forward. It
		// therefore covers from the object's position to 400 units ahead, on the LightProbeFix
		// layer only.
		Collider[] hitColliders = Physics.OverlapSphere(this.transform.position + Vector3.forward*200.0f, 200.0f, LayerMask.GetMask("LightProbeFix"));

		foreach(Collider obj in hitColliders)
		{
			Debug.Log("Found hit!");
			LightProbeFix checkProbeFix = obj.GetComponent<LightProbeFix>();
			if(checkProbeFix != null)
			{
				checkProbeFix.shadowOffset = shadowOffset;
			}
		}
	}
}
