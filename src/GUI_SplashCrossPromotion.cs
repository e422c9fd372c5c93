/*
 * Fills up to two promotion slots on a splash screen from a configured list of ads, in the order
 * given by CrossPromotionManager, and opens an ad's URL when its slot is clicked. Start matches
 * each ordered id against the _adsInfo entries. It copies the sprites, URL and name of the first
 * match into the next free slot of _adsButton. Initialize logs a splash-shown event and stores the
 * callback that GoToUrl invokes after opening the URL and logging the click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using AlbeTix.IxviRo.CrossPromotion;

public class GUI_SplashCrossPromotion : MonoBehaviour
{
    [Serializable]
    public class crossPromotionAdsButton
    {
        /// <summary>
        /// Compared with the ids from CrossPromotionManager to decide which entries fill the slots.
        /// </summary>
        public string _id;
        public Sprite _spriteImage;
        public Sprite _spriteButton;
        public string _url;
        public string _nameAd;
    }

    [Serializable]
    public class SpriteObjects
    {
        public Image _adImage;
        public Button _buttonClick;
        /// <summary>
        /// Set by Start from the matching entry and opened by GoToUrl.
        /// </summary>
        public string _urlString;
        public string _name;
    }

    [SerializeField]
    private List<crossPromotionAdsButton> _adsInfo;
    [SerializeField]
    private List<SpriteObjects> _adsButton;
    [SerializeField]
    private GameObject _panelCrossPromotion;
    [SerializeField]
    public GameObject _panelInfo;

    private bool _initialized = false;
    private Action _callback;
    private List<string> _AdsOrder;

    public bool Initialized { get => _initialized; set => _initialized = value; }

    private void Start()
    {
        _AdsOrder = CrossPromotionManager.GetInstance().GetStringList();
        int j = 0;
        if (_adsInfo != null)
        {
            for (int i = 0; i < _AdsOrder.Count; i++)
            {
                // An order with a single entry hides the whole panel before any slot is filled; an
                // empty order leaves the panel untouched.
                if (_AdsOrder.Count == 1)
                {
                    _panelCrossPromotion.SetActive(false);
                    break;
                }
                else if (j == 2)
                {
                    break;
                }
                for (int k = 0; k < _adsInfo.Count; k++)
                {
                    if (_AdsOrder[i] == _adsInfo[k]._id)
                    {
                        _adsButton[j]._adImage.sprite = _adsInfo[k]._spriteImage;
                        _adsButton[j]._buttonClick.image.sprite = _adsInfo[k]._spriteButton;
                        _adsButton[j]._urlString = _adsInfo[k]._url;
                        _adsButton[j]._name = _adsInfo[k]._nameAd;
                        j++;
                        // Only the first _adsInfo entry with a given id is used.
                        break;
                    }
                }
            }
        }
    }

    public void Initialize(Action callbackOpen)
    {
        FirebaseAnalytics.LogEvent("bx_splash_shown");
        _callback = callbackOpen;
        Initialized = true;
    }

    public void ShowInfoPanel()
    {
        _panelInfo.SetActive(true);
    }

    public void CloseInfoPanel()
    {
        _panelInfo.SetActive(false);
    }

    public void GoToUrl(int Index)
    {
        // Index is a slot position, so it must refer to a slot that Start filled.
        Application.OpenURL(_adsButton[Index]._urlString);
        FirebaseAnalytics.LogEvent("bx_splash_clicked", "game_clicked", _adsButton[Index]._name);
        if (_callback != null)
        {
            _callback();
        }
    }
}
