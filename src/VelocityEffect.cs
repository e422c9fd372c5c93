/*
 * Shows a speed-lines particle effect in front of the main camera while the player's bike is
 * racing, scaling emission and particle speed with the bike's km/h and making the particles denser
 * and larger while nitro is active.
 */
using UnityEngine;

public class VelocityEffect : MonoBehaviour
{

	CarController _bikecontroller;
	[SerializeField]
	GameObject _VelocityEffect;
	CameraController _camera;
	[SerializeField]
	ParticleEmitter _VelocityEffectParticle;

	/// <summary>
	/// Last speedometer reading, in km/h.
	/// </summary>
	float _speed;
	
	void Start()
	{
		_bikecontroller = Game.Instance.getPlayerBikeController();
		if (Camera.main != null)
		{
			_camera = Camera.main.GetComponent<CameraController>();
		}
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// The camera and bike controller are looked up again every frame until found, since either
		// may be missing when Start runs.
		if (_camera == null && Camera.main != null)
		{
			_camera = Camera.main.GetComponent<CameraController>();
		}

		if (_bikecontroller == null)
		{
			_bikecontroller = Game.Instance.getPlayerBikeController();
		}

		if (_camera != null && _bikecontroller != null && !_bikecontroller.Finish)
		{
			_speed = _bikecontroller.Speedometer.KPH;

			// Keeps the effect 50 units ahead of the camera along world Z.
			transform.position = _camera.transform.position + new Vector3(0,0,50);
			if (_VelocityEffectParticle != null)
			{
				// At 120 km/h, nitro gives an emission of 1200 and a Z velocity of -600; without
				// nitro, 120 and -240.
				if (_bikecontroller.getNitro().NitroForce > 0.1f)
				{
					_VelocityEffectParticle.minEmission = _speed * 10;
					_VelocityEffectParticle.maxEmission = _speed * 10;
					_VelocityEffectParticle.localVelocity = new Vector3(0, 0, -_speed * 5);
					_VelocityEffectParticle.minSize = 0.1f;
					_VelocityEffectParticle.maxSize = 0.15f;
				}
				else
				{
					_VelocityEffectParticle.minEmission = _speed;
					_VelocityEffectParticle.maxEmission = _speed;
					_VelocityEffectParticle.localVelocity = new Vector3(0, 0, -_speed * 2);
					_VelocityEffectParticle.minSize = 0.05f;
					_VelocityEffectParticle.maxSize = 0.06f;
				}
			}

			// Shown only from 100 km/h upward; hidden once the bike finishes or a reference is
			// missing.
			_VelocityEffect.SetActive(_speed >= 100);
		}
		else
		{
			_VelocityEffect.SetActive(false);
		}
	}
}
