using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace AlbeTix.CrossPromotion
{
	public class BubbleCPView : ACPView
	{
		private enum DockPosition
		{
			TopLeft,
			TopCenter,
			TopRight,
			MiddleLeft,
			MiddleRight,
			BottomLeft,
			BottomCenter,
			BottomRight
		};

		[SerializeField][TooltipAttribute("Restart list to initialize")] private bool m_AutoReset = true;

		[SerializeField] private Transform m_BubbleContent;
		[SerializeField] private float m_BubbleInitialScale;
		[SerializeField] private float m_BubbleFinalScale;
		[SerializeField] private float m_BackgroundAlpha = 0.6f;
		[SerializeField] private float m_MoveThreshold = 0.1f;

		[SerializeField] private BubbleMode m_bubbleModeDefault;
		[SerializeField] private DockPosition m_DockPosition;
		[SerializeField] private Vector3 m_DockOffset;
		[SerializeField] private Vector3 m_IntantiateDockOffset;

		[SerializeField] private GameObject m_Bubble;
		[SerializeField] private BackgroundController m_Background;
		[SerializeField] private GameObject m_QuantityPopup;
		[SerializeField] private bool m_ShowQuantityPopup;
		[SerializeField] private Text m_QuantityPopupText;

		private bool m_IsDocking;
		private Bounds m_CameraBounds;
		private int m_NumberBubbleUndocked;
		private Canvas m_Canvas;
		private Vector2 m_LastMousePosition;
		private bool m_IsDrag;
		public List<BubbleController> activeBubbles { get; set; }
		public List<BubbleController> bubblesInstances { get; set; }

		private BubbleController m_LastBubble;

		void Start()
		{
			m_Canvas = GetComponent<Canvas>();
			m_AutoReset = GetAutoReset();

			CheckResetAdSequence();
			if (!m_AutoReset && !CrossPromotionManager.Instance.HasAdAvailable())
			{
				DestroySelf();
				return;
			}

			activeBubbles = new List<BubbleController>();
			bubblesInstances = new List<BubbleController>();

			m_bubbleModeDefault = GetBubbleMode();

			CreateCameraBounds();

			StartCoroutine(GetFirstAd());
			UnscaledPhysicsController.Instance.Init();

			m_QuantityPopup.SetActive(false);

			if (m_ShowQuantityPopup)
			{
				AdjustDocks();
				CrossPromotionManager.Instance.onGetNextAd += OnGetNextAd;
				UpdateQuantityPopup();
			}
		}

		public bool GetAutoReset()
		{
			return CrossPromotionManager.Instance.proxy.GetIntProperty("cross_promotion_auto_reset", m_AutoReset? 1: 0) == 1 ? true : false;
		}

		void OnDestroy()
		{
			if (m_ShowQuantityPopup && CrossPromotionManager.Instance != null)
			{
				CrossPromotionManager.Instance.onGetNextAd -= OnGetNextAd;
			}
		}

		private BubbleMode GetBubbleMode()
		{
			return (BubbleMode) CrossPromotionManager.Instance.proxy.GetIntProperty("cross_promo_mode", (int) m_bubbleModeDefault);
		}

		IEnumerator GetFirstAd()
		{
			while (!CrossPromotionManager.Instance.isInitialized)
			{
				yield return null;
			}

			GetNextAd();
		}

		void GetNextAd()
		{
			CrossPromotionManager.Instance.GetNextAd(adType, OnCreateAd);
		}

		void CheckResetAdSequence()
		{
			if (m_AutoReset)
			{
				CrossPromotionManager.Instance.RestartAdShowed(adType);
			}
		}

		void CreateCameraBounds()
		{
			var newPosition = transform.position;
			newPosition.z = transform.position.z;

			if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
			{
				m_Canvas.worldCamera.gameObject.SetActive(false);
				Vector2 canvasSizeOnScreen = ((RectTransform)m_Canvas.transform).sizeDelta * m_Canvas.transform.localScale.x;
				m_CameraBounds = new Bounds(newPosition, new Vector3(canvasSizeOnScreen.x, canvasSizeOnScreen.y, 0f));
			}
			else
			{
				m_Canvas.worldCamera.gameObject.SetActive(true);
				m_CameraBounds = new Bounds(newPosition, new Vector3(camera.orthographicSize * camera.aspect * 2.0f, camera.orthographicSize * 2.0f));
			}

			UnscaledPhysicsController.Instance.cameraBounds = m_CameraBounds;
		}

		void OnCreateAd(CrossPromotionAd crossPromotionAd)
		{
			if (crossPromotionAd == null)
			{
				return;
			}

			if (m_IsDocking == true || !this)
			{
				return;
			}

			if (m_LastBubble != null && m_LastBubble.docked)
			{
				m_LastBubble.docked = false;
			}

			Vector3 intantiatePosition = GetDockPositionInstantiate();

			m_Bubble.gameObject.SetActive(false);
			Transform bubbleInstance = (
				(GameObject) Instantiate(m_Bubble, intantiatePosition, Quaternion.identity, m_BubbleContent)
			).transform;
			m_Bubble.gameObject.SetActive(true);

			bubbleInstance.localScale = Vector3.one * m_BubbleInitialScale;

			BubbleController bubbleController = bubbleInstance.GetComponent<BubbleController>();
			crossPromotionAd.crossPromotionMode = (int) m_bubbleModeDefault;
			bubbleController.Init(crossPromotionAd, m_bubbleModeDefault);
			bubbleController.docked = true;
			bubbleController.m_FinalScale = m_BubbleFinalScale;
			StartCoroutine(DockBubble(bubbleController, intantiatePosition, GetDockPositionFinal(), 1.0f));

			bubblesInstances.Add(bubbleController);
		}

		Vector3 GetDockPosition()
		{
			Vector3 dockPosition;

			switch (m_DockPosition)
			{
				case DockPosition.TopLeft:
					dockPosition = new Vector3(m_CameraBounds.min.x, m_CameraBounds.max.y, transform.position.z);
					break;
				case DockPosition.TopCenter:
					dockPosition = new Vector3(m_CameraBounds.center.x, m_CameraBounds.max.y, transform.position.z);
					break;
				case DockPosition.TopRight:
					dockPosition = new Vector3(m_CameraBounds.max.x, m_CameraBounds.max.y, transform.position.z);
					break;
				case DockPosition.MiddleLeft:
					dockPosition = new Vector3(m_CameraBounds.min.x, m_CameraBounds.center.y, transform.position.z);
					break;
				case DockPosition.MiddleRight:
					dockPosition = new Vector3(m_CameraBounds.max.x, m_CameraBounds.center.y, transform.position.z);
					break;
				case DockPosition.BottomLeft:
					dockPosition = new Vector3(m_CameraBounds.min.x, m_CameraBounds.min.y, transform.position.z);
					break;
				case DockPosition.BottomCenter:
					dockPosition = new Vector3(m_CameraBounds.center.x, m_CameraBounds.min.y, transform.position.z);
					break;
				case DockPosition.BottomRight:
					dockPosition = new Vector3(m_CameraBounds.max.x, m_CameraBounds.min.y, transform.position.z);
					break;
				default:
					dockPosition = new Vector3(m_CameraBounds.max.x, m_CameraBounds.max.y, transform.position.z);
					break;
			}

			return dockPosition;
		}

		Vector3 GetDockPositionInstantiate()
		{
			Vector2 canvasSizeOnScreen = ((RectTransform) m_Canvas.transform).sizeDelta * m_Canvas.transform.localScale.x;
			return GetDockPosition() +
			       new Vector3(canvasSizeOnScreen.x * -m_IntantiateDockOffset.x,
				       canvasSizeOnScreen.y * m_IntantiateDockOffset.y,
				       0.0f);
		}

		Vector3 GetDockPositionFinal()
		{
			Vector2 canvasSizeOnScreen = ((RectTransform) m_Canvas.transform).sizeDelta * m_Canvas.transform.localScale.x;
			return GetDockPosition() +
			       new Vector3(canvasSizeOnScreen.x * m_DockOffset.x,
				       canvasSizeOnScreen.y * m_DockOffset.y,
				       0.0f);
		}

		IEnumerator DockBubble(BubbleController bubbleController, Vector3 bubblePosition, Vector3 finalPosition, float time)
		{
			var elapsedTime = 0.0f;
			var percent = 0.0f;

			m_IsDocking = true;

			Transform bubbleTransform = bubbleController.transform;

			Vector3 startPosition = bubblePosition;
			Vector3 endPosition = finalPosition;

			while (percent < 1.0f && bubbleController)
			{
				elapsedTime += Time.unscaledDeltaTime;
				percent = Mathf.Clamp01(elapsedTime / time);

				bubbleTransform.position = Vector3.Lerp(startPosition, endPosition, percent);

				if (!bubbleTransform.gameObject.activeSelf && percent > 0.1f)
				{
					bubbleTransform.gameObject.SetActive(true);
				}

				yield return null;
			}

			m_IsDocking = false;
		}

		private void UpdateBackground()
		{
			if (activeBubbles.Count <= 0)
			{
				if (m_Background.isActive)
				{
					m_Background.FadeOut(1f);
					StartCoroutine(WaitRealSeconds(1.5f, () =>
					{
						if (bubblesInstances.Count == 0)
						{
							DestroySelf();
						}
					}));
				}
			}
			else
			{
				if (!m_Background.isActive)
				{
					m_Background.FadeIn(1f, m_BackgroundAlpha);
				}
			}
		}

		public void OnBackgroundTouch()
		{
			foreach (var activeBubble in activeBubbles)
			{
				activeBubble.FadeDestroy(1f);
				bubblesInstances.Remove(activeBubble);
			}

			activeBubbles.Clear();
			UpdateBackground();
		}

		public void OnBackgroundRelease()
		{
			StartCoroutine(DisableBackgroundCollider());
		}

		IEnumerator DisableBackgroundCollider()
		{
			yield return new WaitForEndOfFrame();
			m_Background.FadeOut(1.0f);
		}

		protected override void Update()
		{
			if (Input.touches.Length > 0)
			{
				Touch touch = Input.touches[0];
				if (touch.phase == TouchPhase.Began)
				{
					OnPointerDown(touch.position);
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					OnPointerUp(touch.position);
				}
				else if (touch.phase == TouchPhase.Moved ||
				         touch.phase == TouchPhase.Stationary)
				{
					OnDrag(touch.position, touch.deltaPosition);
				}
			}
		}

		public void OnPointerDown(Vector3 position)
		{
			if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
			{
				Vector2 touchNormalPosition = new Vector2(position.x / Screen.width, position.y / Screen.height);
				Vector2 canvasSizeOnScreen = ((RectTransform) m_Canvas.transform).sizeDelta * m_Canvas.transform.localScale.x;
				position = new Vector3(canvasSizeOnScreen.x * touchNormalPosition.x, canvasSizeOnScreen.y * touchNormalPosition.y, 0.0f);
			}
			else
			{
				position = camera.ScreenToWorldPoint(position);
			}

			var touchPosition = new Vector2(position.x, position.y);
			var collider = Physics2D.OverlapPoint(touchPosition);

			if (collider != null)
			{
				var bubbleController = collider.GetComponent<BubbleController>();
				if (bubbleController != null)
				{
					m_LastBubble = bubbleController;
					m_LastBubble.OnPointerDown();

					if (m_LastBubble.docked)
					{
						m_LastBubble.crossPromotionAd.isShowed = true;
						StartCoroutine(WaitRealSeconds(1f, GetNextAd));

						if (m_ShowQuantityPopup)
						{
							m_NumberBubbleUndocked++;
							UpdateQuantityPopup();
						}
					}

					if (!activeBubbles.Contains(m_LastBubble))
					{
						activeBubbles.Add(m_LastBubble);
					}

					UpdateBackground();
				}
				else
				{
					if (collider.name == "CloseButton")
					{
						bubbleController = collider.GetComponentInParent<BubbleController>();

						if (activeBubbles.Contains(bubbleController))
						{
							activeBubbles.Remove(bubbleController);
						}

						bubbleController.FadeDestroy(1.0f);
						UpdateBackground();

						if (bubbleController.docked)
						{
							bubbleController.crossPromotionAd.isShowed = true;
							StartCoroutine(WaitRealSeconds(1f, GetNextAd));

							if (m_ShowQuantityPopup)
							{
								m_NumberBubbleUndocked++;
								UpdateQuantityPopup();
							}
						}
					}
					else if (collider.name == "InfoButton")
					{
						CrossPromotionManager.Instance.ShowInfoPanel();
					}
					else if (collider.name == "background")
					{
						OnBackgroundTouch();
						m_LastBubble = null;
					}
				}
			}

			m_IsDrag = false;
		}

		public void OnPointerUp(Vector3 position)
		{
			if (m_LastBubble != null)
			{
				m_LastBubble.OnPointerUp();

				if (!m_IsDrag)
				{
					OnClick(m_LastBubble);
				}

				m_LastBubble = null;
			}

			m_IsDrag = false;
		}

		public void OnDrag(Vector3 position, Vector3 deltaPosition)
		{
			if (m_LastBubble == null)
			{
				return;
			}

			if (deltaPosition.magnitude >= m_MoveThreshold)
			{
				if (!m_IsDrag)
				{
					m_IsDrag = true;
				}

				Vector3 worldPosition = Vector3.zero;

				if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
				{
					Vector2 touchNormalPosition = new Vector2(position.x / Screen.width, position.y / Screen.height);
					Vector2 canvasSizeOnScreen = ((RectTransform) m_Canvas.transform).sizeDelta * m_Canvas.transform.localScale.x;
					worldPosition = new Vector3(canvasSizeOnScreen.x * touchNormalPosition.x, canvasSizeOnScreen.y * touchNormalPosition.y, 0.0f);
				}
				else
				{
					worldPosition = camera.ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
				}

				m_LastBubble.OnDrag(worldPosition);
			}
		}

		private void OnClick(BubbleController bubbleController)
		{
			if (!bubbleController.docked)
			{
				bubbleController.OnClick();
				StartCoroutine(WaitRealSeconds(1f, () =>
				{
					CrossPromotionManager.Instance.AdOnClick(bubbleController.crossPromotionAd);

					activeBubbles.Remove(bubbleController);
					bubblesInstances.Remove(bubbleController);
					bubbleController.DestroySelf();

					if (activeBubbles.Count <= 0)
					{
						OnBackgroundRelease();
					}
				}));
			}
		}

		IEnumerator WaitRealSeconds(float seconds, System.Action callback)
		{
			var elapsedTime = 0.0f;
			while (elapsedTime < seconds)
			{
				elapsedTime += Time.unscaledDeltaTime;
				yield return null;
			}

			if (callback != null) callback();
		}

		void UpdateQuantityPopup()
		{
			if (m_QuantityPopupText != null)
			{
				m_QuantityPopupText.text = (CrossPromotionManager.Instance.GetAdsListAvailable(adType).Count
				                            -
				                            m_NumberBubbleUndocked).ToString();

				if (m_QuantityPopup != null)
				{
					m_QuantityPopup.SetActive(CrossPromotionManager.Instance.GetAdsListAvailable(adType).Count
					                          -
					                          m_NumberBubbleUndocked > 0);
				}

			}
		}

		void AdjustDocks()
		{
			var finalPosition = GetDockPositionFinal();
			m_QuantityPopup.transform.position = finalPosition;
		}

		void OnGetNextAd(CrossPromotionAd crossPromotionAd)
		{
			UpdateQuantityPopup();
		}

		private void OnDrawGizmosSelected()
		{
			if (Application.isPlaying)
			{
				return;
			}

			CreateCameraBounds();
			Gizmos.DrawWireSphere(GetDockPositionFinal(), m_Bubble.GetComponent<CircleCollider2D>().radius * transform.lossyScale.x);
		}
	}
}
