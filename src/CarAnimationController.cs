using UnityEngine;

public class CarAnimationController : MonoBehaviour {
	/// <summary>
	/// Animation overrides for the rider, one for each rider gender.
	/// </summary>
	[SerializeField]
	private AnimatorOverrideController _animatorMale;
	[SerializeField]
	private AnimatorOverrideController _animatorFemale;

	// Use this for initialization
	void Start () {
	
	}
	public AnimatorOverrideController AnimatorMale{
		get{ return _animatorMale; }
	}
	public AnimatorOverrideController AnimatorFemale{
		get{ return _animatorFemale; }
	}

	// Update is called once per frame
	void Update () {
	
	}
}
