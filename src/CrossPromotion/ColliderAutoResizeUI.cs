/*
 * Sizes a BoxCollider2D to match a RectTransform's rect, once at Start. When the rect is stretched
 * along one edge, it also shifts the collider centre by half the width or height.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CrossPromotion
{

	public class ColliderAutoResizeUI : UIBehaviour
	{

		[SerializeField] private RectTransform m_rectTransform;
		[SerializeField] private BoxCollider2D m_collider;

		// Use this for initialization
		void Start()
		{
			AutoResizeCollider();
		}

		void AutoResizeCollider()
		{
			var offset = Vector2.zero;

			// Each branch matches a rect stretched along one edge: full height at left or right,
			// or full width at bottom or top. A left-edge rect 200 wide gives offset (-100,0).
			// Anchors must be exactly 0 or 1, and any other layout keeps a zero offset.
			if (m_rectTransform.anchorMin.y == 0.0f && m_rectTransform.anchorMax.y == 1.0f &&
			    m_rectTransform.anchorMin.x == 0.0f && m_rectTransform.anchorMax.x == 0.0f)
			{
				offset = new Vector2(-m_rectTransform.rect.width / 2.0f, 0.0f);
			}
			else if (m_rectTransform.anchorMin.y == 0.0f && m_rectTransform.anchorMax.y == 1.0f &&
			         m_rectTransform.anchorMin.x == 1.0f && m_rectTransform.anchorMax.x == 1.0f)
			{
				offset = new Vector2(m_rectTransform.rect.width / 2.0f, 0.0f);
			}
			else if (m_rectTransform.anchorMin.x == 0.0f && m_rectTransform.anchorMax.x == 1.0f &&
			         m_rectTransform.anchorMin.y == 0.0f && m_rectTransform.anchorMax.y == 0.0f)
			{
				offset = new Vector2(0.0f, -m_rectTransform.rect.height / 2.0f);
			}
			else if (m_rectTransform.anchorMin.x == 0.0f && m_rectTransform.anchorMax.x == 1.0f &&
			         m_rectTransform.anchorMin.y == 1.0f && m_rectTransform.anchorMax.y == 1.0f)
			{
				offset = new Vector2(0.0f, m_rectTransform.rect.height / 2.0f);
			}

			m_collider.offset = offset;
			m_collider.size = new Vector2(m_rectTransform.rect.width, m_rectTransform.rect.height);
		}
	}
}
