// Stands in for the Unity engine: particles (ParticleSystem with its emission module, legacy ParticleEmitter). Settings kept, nothing emitted.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve { constant = constant }; }
		}

		// A handle onto its system, as in Unity: setting through a copy changes the system.
		public struct EmissionModule
		{
			readonly ParticleSystem _system;
			internal EmissionModule(ParticleSystem system) { _system = system; }
			public MinMaxCurve rateOverTime { get { return _system._rate; } set { _system._rate = value; } }
		}

		MinMaxCurve _rate = 10f;
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public void Play() { }
		public void Stop() { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	public sealed class ParticleEmitter : Component
	{
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public Vector3 localVelocity { get; set; }
	}
}
