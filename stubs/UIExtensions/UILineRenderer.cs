// Stands in for Unity UI Extensions (UnityEngine.UI.Extensions): UILineRenderer and ScrollRectEnsureVisible, the members the menu map uses.
namespace UnityEngine.UI.Extensions
{
	// Holds the points of the line it draws (nothing is drawn here).
	public class UILineRenderer : MonoBehaviour
	{
		public Vector2[] Points = new Vector2[0];
	}

	// Moves the content an item sits in so that the item's centre comes to this object's centre.
	public class ScrollRectEnsureVisible : MonoBehaviour
	{
		public void CenterOnItem(RectTransform target)
		{
			Vector3 offset = transform.position - target.position;
			target.parent.position += new Vector3(offset.x, offset.y, 0);
		}
	}
}
