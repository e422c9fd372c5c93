/*
 * Holds a sprite button's URL, name and press-effect setting. GoToUrl invokes the OpenAd delegate,
 * opens the URL and logs the click to Firebase Analytics. Start keeps the sprite material's color
 * as the released color and derives a pressed color from it.
 */
using UnityEngine;
using UnityEngine.Events;
using Firebase.Analytics;

public class SpriteButtonClicked : MonoBehaviour
{
    public delegate void OpenAdDelegate();
    [SerializeField]
    public SpriteRenderer _spriteBtn;
    [SerializeField]
    private GUI_SplashCrossPromotion _guiSplashCP;
    [SerializeField]
    private UnityEvent _callback;
    private bool _pressed;
    private Color _colorPressed;
    private Color _colorReleased;
    private bool _PressEffect = true;
    private string _url = string.Empty;
    private string _name = string.Empty;
    public OpenAdDelegate OpenAd;

    /// <summary>
    /// Called before Start, pressEffect decides whether the pressed color is dimmed; later calls
    /// change only the URL, name and sprite.
    /// </summary>
    public void InitializeButton(bool pressEffect, string url, string name, Sprite sprite)
    {
        _PressEffect = pressEffect;
        _url = url;
        _name = name;
        _spriteBtn.sprite = sprite;
    }
    private void Start()
    {
        _colorReleased = _spriteBtn.material.color;
        _colorPressed = _colorReleased;

        if (_PressEffect)
        {
            // A released alpha of 1 gives a pressed alpha of 0.5.
            _colorPressed.a -= 0.5f;
        }
    }

    private void GoToUrl()
    {
        // The URL opens and the click is logged even when no OpenAd handler is set.
        if (OpenAd != null)
        {
            OpenAd();
        }
        Application.OpenURL(_url);
        FirebaseAnalytics.LogEvent("bx_splash_clicked", "game_clicked", _name);
    }
}
