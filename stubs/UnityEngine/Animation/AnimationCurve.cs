// Stands in for the Unity engine: AnimationCurve and Keyframe, evaluated with Hermite interpolation between keys (clamped outside them).
namespace UnityEngine
{
	[System.Serializable]
	public struct Keyframe
	{
		public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	// Serializable with an empty constructor, so an unset serialized curve becomes an empty one, as in Unity.
	[System.Serializable]
	public class AnimationCurve
	{
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public Keyframe[] keys { get; private set; }
		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }

		public float Evaluate(float time)
		{
			int n = keys.Length;
			if (n == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[n - 1].time) return keys[n - 1].value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
