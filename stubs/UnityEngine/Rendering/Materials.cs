// Stands in for the Unity engine: materials, shaders, textures, sprites and meshes (assets that hold what is set, draw nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
		public static int PropertyToID(string name)
		{
			int id;
			if (!_ids.TryGetValue(name, out id)) _ids[name] = id = _ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> _props = new Dictionary<int, object>();
		internal Material() { }
		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (var p in source._props) _props[p.Key] = p.Value;
		}
		T Get<T>(string prop, T def) { object v; return _props.TryGetValue(Shader.PropertyToID(prop), out v) ? (T)v : def; }
		public int renderQueue { get; set; } = -1;
		public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { _props[Shader.PropertyToID("_MainTex")] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public void SetColor(string name, Color value) { _props[Shader.PropertyToID(name)] = value; }
		public void SetFloat(string name, float value) { _props[Shader.PropertyToID(name)] = value; }
		public void SetVector(int nameID, Vector4 value) { _props[nameID] = value; }
		public void SetVector(string name, Vector4 value) { _props[Shader.PropertyToID(name)] = value; }
		public void SetTextureOffset(string name, Vector2 value) { _props[Shader.PropertyToID(name + "_ST")] = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D() : this(8, 8) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// ReadPixels and Apply do nothing here, unlike Unity, where ReadPixels copies from the
		/// active render target and Apply uploads the pixels.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
		public Rendering.TextureDimension dimension { get; set; } = Rendering.TextureDimension.Tex2D;
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// Ignores its arguments and gives an empty sprite, unlike Unity, which builds one from
			// the texture region.
			return new Sprite();
		}
	}

	public sealed class Mesh : Object { }
}

namespace UnityEngine.Rendering
{
	public enum TextureDimension { Tex2D = 2 }
	public enum LightProbeUsage { Off = 0, BlendProbes = 1, CustomProvided = 4 }
}
