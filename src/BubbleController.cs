using UnityEngine;
using UnityEngine.UI;
using AlbeTix.IxviRo.CrossPromotion;

/// <summary>
/// One cross-promotion bubble. It waits docked until it is touched; once undocked it drifts with
/// its own velocity through the UnscaledPhysicsObject on it (unscaled time, so it also moves while
/// the game is paused), and spins while _rotate is set.
/// </summary>
public class BubbleController : MonoBehaviour
{
    public bool docked = true;
    public bool popped;
    public bool _rotate;
    public Vector3 _velocity;

    [SerializeField]
    private Image _image;
    [SerializeField]
    private float _rotationSpeed = 90f;
    [SerializeField]
    private float _zoomScale = 1.5f;

    private CrossPromotionAd _ad;
    private UnscaledPhysicsObject _physicsObject;

    public UnscaledPhysicsObject physicsObject
    {
        get
        {
            if (_physicsObject == null)
            {
                _physicsObject = GetComponent<UnscaledPhysicsObject>();
            }
            return _physicsObject;
        }
    }

    /// <summary>
    /// The drift velocity; UnscaledPhysicsController adds to it to pull a bubble back on screen.
    /// </summary>
    public Vector3 velocity
    {
        get { return _velocity; }
        set { _velocity = value; }
    }

    public string url
    {
        get { return _ad.url; }
    }

    public CrossPromotionAd ad
    {
        get { return _ad; }
    }

    public void SetAd(CrossPromotionAd pAd)
    {
        _ad = pAd;
        _image.sprite = pAd.sprite;
    }

    public void ZoomBubble()
    {
        transform.localScale = Vector3.one * _zoomScale;
    }

    void Update()
    {
        if (!docked)
        {
            physicsObject.velocity = _velocity;
        }
        if (_rotate)
        {
            transform.Rotate(0f, 0f, _rotationSpeed * Time.unscaledDeltaTime);
        }
    }
}
