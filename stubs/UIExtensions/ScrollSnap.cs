// Stands in for Unity UI Extensions (UnityEngine.UI.Extensions): HorizontalScrollSnap / VerticalScrollSnap, pages that really move into place over a few frames.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public abstract class ScrollSnapBase : MonoBehaviour
	{
		// Settings as a prefab holds them: the page container (this object when unset), the page size and the move time.
		public Transform Content;
		public float PageSize = 1000f, SnapSeconds = 0.25f;
		public int StartingScreen;
		// What the prefabs wire to the page change (ScrollMoto.selectMoto, ScrollCharacter.selectCharacter).
		public UnityEvent OnSelectionPageChangedEvent = new UnityEvent();

		public int CurrentPage { get; private set; }
		int _target = -1;
		float _from, _elapsed;

		protected abstract Vector3 Offset(float distance);
		protected abstract float Along(Vector3 position);

		Transform Pages { get { return Content != null ? Content : transform; } }

		// The library starts on its starting page without a page-changed event.
		void Start() { if (_target < 0) MoveTo(StartingScreen); }

		public void AddChild(GameObject go) { go.transform.SetParent(Pages, false); }

		public void RemoveAllChildren(out GameObject[] childrenRemoved)
		{
			var pages = Pages;
			childrenRemoved = new GameObject[pages.childCount];
			for (int i = 0; i < childrenRemoved.Length; i++)
			{
				childrenRemoved[i] = pages.GetChild(0).gameObject;
				childrenRemoved[i].transform.SetParent(null, false);
			}
			CurrentPage = 0;
		}

		public GameObject GetChildrenSelected() { return Pages.childCount > CurrentPage ? Pages.GetChild(CurrentPage).gameObject : null; }

		// As the library does: the page is current and the page-changed event fires at once; the move goes on over the frames.
		public void centerPage(int index)
		{
			MoveTo(index);
			OnSelectionPageChangedEvent.Invoke();
		}

		void MoveTo(int index)
		{
			_target = Mathf.Clamp(index, 0, Mathf.Max(0, Pages.childCount - 1));
			_from = Along(Pages.localPosition);
			_elapsed = 0;
			CurrentPage = _target;
		}

		void Update()
		{
			if (_target < 0) return;
			_elapsed += Time.unscaledDeltaTime;
			float t = Mathf.Clamp01(_elapsed / SnapSeconds);
			Pages.localPosition = Offset(Mathf.Lerp(_from, -_target * PageSize, t));
			if (t >= 1) _target = -1;
		}
	}

	public class HorizontalScrollSnap : ScrollSnapBase
	{
		protected override Vector3 Offset(float distance) { return new Vector3(distance, 0, 0); }
		protected override float Along(Vector3 position) { return position.x; }
	}

	public class VerticalScrollSnap : ScrollSnapBase
	{
		protected override Vector3 Offset(float distance) { return new Vector3(0, -distance, 0); }
		protected override float Along(Vector3 position) { return -position.y; }
	}
}
