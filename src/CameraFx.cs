/*
 * Shakes this transform with Perlin noise for _duration seconds, scaled by a velocity passed in.
 * ShakeCamera starts the coroutine only when no shake is running. The coroutine sets _isShaking
 * before its first yield, so repeated calls in one frame start just one shake.
 */
using UnityEngine;
using System.Collections;


public class CameraFx : MonoBehaviour {
	
	[SerializeField]
	private bool _isShaking = false;
	[SerializeField]
	private float _duration = 0.1f;
	[SerializeField]
	private float _magnitude = 0.000005f;
	[SerializeField]
	private float _speed = 1f;
	
	private Vector3 _shakeParams;
	private Vector3 _shakeOffset;
	private Coroutine _shakeRoutine;
	
	private float _BikeVelocity;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShakeCamera(float vel) {
		// This value is updated even during a shake, and the running coroutine rereads it every
		// frame.
		_BikeVelocity = vel;

		if (!this._isShaking) {
			_shakeRoutine = StartCoroutine (ShakeCameraRoutine ());
		}

	}

	private IEnumerator ShakeCameraRoutine() {
		_isShaking = true;
		
		float elapsed = 0f;
		float randomStart = Random.Range(-1000f, 1000f);
		_shakeOffset = Vector3.zero;
		float randX = Random.Range(-32000f, 32000f);
		float randY = Random.Range(-32000f, 32000f);
			
		while (elapsed < _duration) { 
			
			elapsed += Time.deltaTime; 
			
			float percentComplete = elapsed / _duration;			
			float alpha = randomStart + _speed * percentComplete;
			
			_shakeOffset.x = Mathf.PerlinNoise(randX, alpha);
			_shakeOffset.y = Mathf.PerlinNoise(randY, alpha);

			// Example: a magnitude of 0.000005 and a velocity of 100 scale each noise sample by
			// 0.0005.
			_shakeOffset.x *= (_magnitude * _BikeVelocity);
			_shakeOffset.y *= (_magnitude * _BikeVelocity);

			transform.position += _shakeOffset;
			yield return null;		
		}
		
		_isShaking = false;
	}
	
}
