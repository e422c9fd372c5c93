// Stands in for the Unity engine: UnityEngine.UI graphics (Graphic, Text, Image), holding the values set on them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material _defaultGraphicMaterial;
		Material _material;
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual Material defaultMaterial { get { return _defaultGraphicMaterial ?? (_defaultGraphicMaterial = new Material() { name = "Default UI Material" }); } }
		public virtual Material material { get { return _material ?? defaultMaterial; } set { _material = value; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string _text = "";
		public virtual string text { get { return _text; } set { _text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public bool supportRichText { get; set; } = true;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor alignment { get; set; }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get { return _fill; } set { _fill = Mathf.Clamp01(value); } }
		float _fill = 1f;
	}
}
