// Stands in for the Unity engine: fonts, text settings enums and TextMesh, holding the values set on them.
namespace UnityEngine
{
	public enum FontStyle { }
	public enum TextAnchor { }
	public enum HorizontalWrapMode { }
	public enum VerticalWrapMode { }

	public sealed class Font : Object
	{
		public Material material { get; set; } = new Material();
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; } = new Font();
	}
}
