// Stands in for the Unity engine: Canvas and RenderMode (UI root), holding the values set on them.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
	}
}
