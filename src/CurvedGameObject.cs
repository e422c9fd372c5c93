/*
 * Each frame moves _curvedObject to follow the shared bend from CurvyVariationOverTime plus a
 * per-object correction, based on its z distance to the camera.
 */
using UnityEngine;

public class CurvedGameObject : MonoBehaviour
{
	[SerializeField] private Transform _curvedObject;

	private Vector3 _curveAxis;
	[SerializeField] private Vector3 _correction;

	private Transform Camera;
	private CurvyVariationOverTime _curveManager;

	private float _distanceFactor = 20f;

	void Start ()
	{
		Camera = FindObjectOfType<Camera> ().transform;
		_curveManager = FindObjectOfType<CurvyVariationOverTime> ();
	}
	
	void Update ()
	{
		Vector3 controlPoints = transform.position - Camera.position;
		float distance = controlPoints.z / _distanceFactor;
			
		// Example: 40 units ahead gives a distance of 2, so x shifts 2.5 × 2 = 5 times (curve.x +
		// _correction.x) and y shifts 2 times the y sum. z is zeroed so that only x and y move.
		controlPoints.x += ((distance+0.5f) * distance *  (_curveManager.curve.x + _correction.x));
		controlPoints.y += (distance*distance)*0.5f* (_curveManager.curve.y + _correction.y);

		controlPoints.z = 0; 
			
		_curvedObject.position = transform.position + controlPoints;
	}

}
