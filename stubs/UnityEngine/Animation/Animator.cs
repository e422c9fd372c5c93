// Stands in for the Unity engine: Animator and its controllers/state info. Parameters and the played state are kept; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftHand = 2, RightHand }

	public class RuntimeAnimatorController : Object { }

	public class AnimatorOverrideController : RuntimeAnimatorController { }

	// States have no clips here, so every state is already over: length 0, normalizedTime 1.
	public struct AnimatorStateInfo
	{
		public float length { get { return 0f; } }
		public float normalizedTime { get { return 1f; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public void Play(string stateName) { }
		public void SetTrigger(string name) { _params[name] = true; }
		public void SetInteger(string name, int value) { _params[name] = value; }
		public int GetInteger(string name) { object v; return _params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { _params[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
	}
}
