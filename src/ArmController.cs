using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives rider arm animations for brake, throttle and gear shift, and applies per-rider arm mesh
/// and texture.
/// </summary>
public class ArmController : MonoBehaviour 
{
	[SerializeField] GameObject _leftArm;
	[SerializeField] GameObject _rightArm;
	[SerializeField] List<ArmAnimation> _overrideControllers;
	
	Animator _rightArmAnimator;
	Animator _leftArmAnimator;

	[System.Serializable]
	struct sArmsType
	{
		public eDriver type;
		public Texture texture;
		public Mesh mesh;
	}
	[SerializeField] List<sArmsType> _listArms;

	[SerializeField] GameObject[] _pulserasEmo;
	[SerializeField] GameObject[] _pulserasAsuka;

	private bool _started = false;
	private bool _inCambio = false;

	void Start () 
	{
		_started = true;
		// Listener is only removed if Start ran, so OnDestroy before Start does not unregister.
		GameMessenger.AddListener(GameMessageType.shiftGear, new System.Action(animationCambio));
	}

	void OnDestroy()
	{
		if (_started) 
		{
			GameMessenger.RemoveListener(GameMessageType.shiftGear, new System.Action(animationCambio));
		}
	}

	public void Init(bool isMale, eDriver driverType)
	{
		AnimatorOverrideController animatorController = null;
		eBike bike = Game.Instance.getPlayerBikeController().BikeType;
		Debug.Log("selected bike on armController: " + bike.ToString());
		// If several entries share the bike type, the last one wins.
		foreach (ArmAnimation controller in _overrideControllers) 
		{
			if (controller.BikeTypeAnimator == bike) 
			{
				if (isMale) 
				{
					animatorController = controller.AnimatorMale;
				}
				else
				{
					animatorController = controller.AnimatorFemale;
				}
			}
		}

		_leftArmAnimator = _leftArm.GetComponent<Animator>();
		_rightArmAnimator = _rightArm.GetComponent<Animator>();
		// With no matching entry the arms keep their own animator controllers.
		if (animatorController != null) 
		{
			_leftArmAnimator.runtimeAnimatorController = animatorController;
			
			_rightArmAnimator.runtimeAnimatorController = animatorController;
		}
		
		_leftArmAnimator.SetInteger("Frenar", 4);
		_leftArmAnimator.SetInteger("Acelerar", 5);
		_leftArmAnimator.SetInteger("Embrague", 0);

		foreach(sArmsType a in _listArms)
		{
			if(a.type == driverType)
			{
				_leftArm.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = a.mesh;
				_rightArm.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = a.mesh;
				// Only these riders show wristbands, textured like the arms.
				if(driverType == eDriver.DriverFemale6 || driverType == eDriver.DriverFemale13)
				{
					for(int i = _pulserasEmo.Length - 1; i >= 0; i--)
					{
						_pulserasEmo[i].GetComponent<SkinnedMeshRenderer>().material.mainTexture = a.texture;
						_pulserasEmo[i].SetActive(true);
					}
				}else if(driverType == eDriver.DriverFemaleAzuka)
				{
					for(int i = _pulserasAsuka.Length - 1; i >= 0; i--)
					{
						_pulserasAsuka[i].GetComponent<SkinnedMeshRenderer>().material.mainTexture = a.texture;
						_pulserasAsuka[i].SetActive(true);
					}
				}
				_leftArm.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = a.texture;
				_rightArm.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = a.texture;
				break;
			}
		}
	}

	public void animationBrake()
	{
		if (gameObject.activeSelf && Game.Instance.getGameState() == eGameState.play) 
		{
			if(!_inCambio)
			{
				_rightArmAnimator.SetInteger ("Frenar", 1);
				_rightArmAnimator.SetInteger ("Acelerar", 2);
			}
			// Clutch counts down one step per input call after a shift sets it to 3.
			int embrague = _leftArmAnimator.GetInteger("Embrague");
			if(embrague > 0)
				_leftArmAnimator.SetInteger("Embrague", embrague-1);
		}
	}

	public void animationAccelerate()
	{
		if (gameObject.activeSelf && Game.Instance.getGameState() == eGameState.play) 
		{
			if(!_inCambio)
			{
				_rightArmAnimator.SetInteger ("Frenar", 2);
				_rightArmAnimator.SetInteger ("Acelerar", 1);
			}
			int embrague = _leftArmAnimator.GetInteger("Embrague");
			if(embrague > 0)
				_leftArmAnimator.SetInteger("Embrague", embrague-1);
		}
	}

	public void animationCambio()
	{
		if (gameObject.activeSelf && Game.Instance.getGameState() == eGameState.play) 
		{
			// Shift releases throttle and locks the right arm for 1 s via _inCambio, so brake and
			// throttle calls don't override it.
			_rightArmAnimator.SetInteger("Acelerar", 0);
			_rightArmAnimator.SetInteger("Frenar", 2);
			
			_leftArmAnimator.SetInteger ("Embrague", 3);
			_inCambio = true;
			Invoke("finishInCambio", 1.0f);
		}
	}

	public void animationReset()
	{
		if (gameObject.activeSelf && Game.Instance.getGameState() == eGameState.play)
		{
			if(!_inCambio)
			{	
				_rightArmAnimator.SetInteger("Acelerar", 0);
				_rightArmAnimator.SetInteger("Frenar", 2);
			}
			int embrague = _leftArmAnimator.GetInteger("Embrague");
			if(embrague > 0)
				_leftArmAnimator.SetInteger("Embrague", embrague-1);
		}
	}

	void finishInCambio()
	{
		_inCambio = false;
	}

}
