/*
 * Inspector data pairing one bike type with male and female animator override controllers, exposed
 * read-only for ArmController to choose from; Start and Update are empty.
 */
using UnityEngine;

public class ArmAnimation : MonoBehaviour {

	[SerializeField] AnimatorOverrideController _animatorMale;
	[SerializeField] AnimatorOverrideController _animatorFemale;
	[SerializeField] eBike _bikeTypeAnimator;

	public AnimatorOverrideController AnimatorMale
	{
		get{ return _animatorMale;}
	}
	public AnimatorOverrideController AnimatorFemale
	{
		get{ return _animatorFemale;}
	}
	public eBike BikeTypeAnimator
	{
		get{ return _bikeTypeAnimator;}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
