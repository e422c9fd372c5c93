// Stands in for the Unity engine: renderers, lights, flares, skybox, fog settings and gizmos (inert: values kept, nothing drawn).
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public class Renderer : Component
	{
		Material[] _materials = { new Material() };
		/// <summary>
		/// The getter hands out the stored material itself, unlike Unity, where it gives this
		/// renderer its own copy on first use.
		/// </summary>
		public Material material { get { return _materials[0]; } set { _materials = new[] { value }; } }
		public Material[] materials { get { return (Material[])_materials.Clone(); } set { _materials = value; } }
		public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
		public Transform probeAnchor { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = Color.gray;
		public static Material skybox { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
