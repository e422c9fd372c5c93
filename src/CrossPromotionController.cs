using System.Collections.Generic;
using UnityEngine;
using AlbeTix.IxviRo.CrossPromotion;

/// <summary>
/// The bubble cross-promotion view. It shows the next ad of CrossPromotionManager as a docked
/// bubble (its children carry AdBubbleEventHandler); a touched bubble flies off, asks for the next
/// ad and puts the view in bubble mode. Releasing the background pops the flying bubbles and leaves
/// bubble mode (CrossPromotionManager.ExitBubbleMode does the same for every view).
/// </summary>
public class CrossPromotionController : MonoBehaviour
{
    [SerializeField]
    private BubbleController _bubblePrefab;
    [SerializeField]
    private GameObject _background;

    public List<BubbleController> activeBubbles = new List<BubbleController>();
    public int activeBubbleCount;
    public int bubbleCount;

    void Start()
    {
        GetNextAd(1);
    }

    /// <summary>
    /// The manager keeps one pending request, so each call waits for an ad whose image is ready.
    /// </summary>
    public void GetNextAd(int pCount)
    {
        for (int i = 0; i < pCount; i++)
        {
            CrossPromotionManager.GetInstance().GetNextAd(OnNextAd);
        }
    }

    private void OnNextAd(CrossPromotionAd pAd)
    {
        BubbleController bubble = Instantiate(_bubblePrefab, transform);
        bubble.SetAd(pAd);
        bubble.docked = true;
    }

    public void CheckPopup()
    {
        bool bubbleMode = activeBubbleCount > 0;
        _background.SetActive(bubbleMode);
        CrossPromotionManager.GetInstance().isInBubbleMode = bubbleMode;
    }

    public void OnBackgroundTouch()
    {
        _background.SetActive(false);
    }

    public void OnBackgroundRelease()
    {
        foreach (BubbleController bubble in activeBubbles)
        {
            if (bubble)
            {
                bubble.popped = true;
                Destroy(bubble.gameObject);
            }
        }
        activeBubbles.Clear();
        activeBubbleCount = 0;
        CheckPopup();
    }
}
