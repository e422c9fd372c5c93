/*
 * Each frame places _curvedObject at this object's position, shifted sideways and up by the shared
 * bend. The shift grows with the square of the z distance to the camera.
 */
using UnityEngine;

public class CurvedCarFlares : MonoBehaviour {

	[SerializeField] private Transform _curvedObject;

	private Vector3 _curveAxis;

	private Transform Camera;
	
	private CurvyVariationOverTime _curveManager;
	
	private float _distanceFactor = 20f;
	private float _correction = 0.65f;
	
	void Start () {

		Camera = FindObjectOfType<Camera> ().transform;
		_curveManager = FindObjectOfType<CurvyVariationOverTime> ();
	}
	
	void Update () {
	
		Vector3 originalPosition = transform.position;
		
		float distance = originalPosition.z - Camera.position.z;
		float factor = distance / _distanceFactor;
		
		// Example: an object 40 units ahead gives a factor of 2, so x moves 2 × 0.65 × 2 = 2.6
		// times curve.x.
		originalPosition.x += factor * _correction * factor * _curveManager.curve.x; 
		originalPosition.y += factor * _correction * factor * _curveManager.curve.y; 
		
		_curvedObject.position = originalPosition;
	}
}
