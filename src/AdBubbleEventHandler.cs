/*
 * Handles touch input on a cross-promotion bubble. The first press launches the bubble back toward
 * its parent's origin with a small random offset, registers it with the parent
 * CrossPromotionController, asks for the next ad and, 0.3 real seconds later, undocks it through
 * GetNext. A click on an undocked bubble pops it, reports the click and removes it from the
 * controller's active set; one real second later it opens the bubble's URL and destroys the
 * object. Holding the pointer steers the bubble toward the touch point.
 */
using UnityEngine;
using System.Collections;

public class AdBubbleEventHandler : MonoBehaviour
{
    public string url;
    private BubbleController _bubble;
    /// <summary>
    /// Guards OnPointerDown so each component launches its bubble and bumps the controller's
    /// counters only once.
    /// </summary>
    private bool clicked;

    private Vector3 lastPoint;
    /// <summary>
    /// Fetches the BubbleController on first use and caches it; Unity's bool conversion also treats
    /// a destroyed component as missing, so the lookup runs again.
    /// </summary>
    BubbleController bubble
    {
        get
        {
            if (!_bubble)
                _bubble = GetComponent<BubbleController>();
            return _bubble;
        }
    }

    void Awake()
    {
        clicked = false;
    }

    public void OnPointerUp()
    {
    }

    public void OnClick()
    {
        // Pops only an undocked bubble, and GetNext is what clears docked after the first press.
        if (!bubble.docked)
        {
            // Both waits use unscaled time, so the URL still opens and the object is still
            // destroyed while the game's time scale is zero.
            StartCoroutine(WaitRealSeconds(1f, "OpenURL"));
            StartCoroutine(WaitRealSeconds(1f, "DestroySelf"));
            bubble.GetComponent<Animator>().SetInteger("state", 2);
            bubble.popped = true;
            AlbeTix.IxviRo.CrossPromotion.CrossPromotionManager.GetInstance().SendBubbleClicked(bubble.ad);
            CrossPromotionController ctr = transform.parent.GetComponent<CrossPromotionController>();

            // The active count is decremented by hand alongside the list; once it falls to zero or
            // below, the controller's background release runs.
            ctr.activeBubbles.Remove(bubble);
            ctr.activeBubbleCount--;
            if (ctr.activeBubbleCount <= 0)
                ctr.OnBackgroundRelease();
        }
    }

    public void OnPointerDown()
    {
        if (!clicked)
        {
            // Points the velocity from the bubble's local position toward the parent's origin,
            // jittered by up to 2 units per axis and scaled by world size: at local (3,0,0) with
            // zero jitter and scale 1 this gives (-3,0,0)*0.6 = (-1.8,0,0).
            Vector3 velocity = (-transform.localPosition + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0)) * 0.6f * bubble.transform.lossyScale.x;

            velocity.z = 0;
            bubble.physicsObject.velocity = velocity;
            bubble._velocity = velocity;
            CrossPromotionController ctr = transform.parent.GetComponent<CrossPromotionController>();
            ctr.bubbleCount++;
            ctr.activeBubbleCount++;
            ctr.activeBubbles.Add(bubble);
            ctr.GetNextAd(1);
            ctr.CheckPopup();
            
            bubble.ZoomBubble();
            bubble.GetComponent<Animator>().SetInteger("state", 1);

            // After 0.3 real seconds GetNext copies the physics velocity into _velocity and clears
            // docked.
            StartCoroutine(WaitRealSeconds(0.3f, "GetNext"));
            clicked = true;
        }
    }

    void OpenURL()
    {
        Application.OpenURL(bubble.url);
    }

    void DestroySelf()
    {
        Object.Destroy(gameObject);
    }

    private IEnumerator WaitRealSeconds(float seconds, string invokeOnFinish = "")
    {
        float elapsedTime = 0f;
        while (elapsedTime < seconds)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }
        // Invoke calls by method name, so these strings must keep matching OpenURL, DestroySelf
        // and GetNext exactly; an empty name skips the call.
        if (invokeOnFinish != string.Empty) Invoke(invokeOnFinish, 0f);
    }

    public void GetNext()
    {
        bubble._velocity = bubble.physicsObject.velocity;
        bubble.docked = false;
        bubble._rotate = true;
    }

    public void OnPointerHold(Vector3 worldPoint)
    {
        Vector3 point = worldPoint;
        point.z = bubble.transform.position.z;
        // Speed is twice the planar distance: a touch at (2,1) with the bubble at (0,0) gives
        // (4,2,0).
        Vector3 velocityToTheTouch = (point - bubble.transform.position) * 2;
        velocityToTheTouch.z = 0;
        // A docked bubble is moved through its physics object directly; an undocked one stores the
        // velocity in _velocity instead.
        if (bubble.docked)
            bubble.physicsObject.velocity = velocityToTheTouch;
        else
            bubble._velocity = velocityToTheTouch;
    }
}
