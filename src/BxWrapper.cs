/*
 * Forwards game calls for ads, banners, rating, sharing, remote properties and consent to the
 * IxviRo singleton, mostly as one-line calls. Ad requests that end with a close event first store
 * the caller's delegate in a field, one per ad kind, and then trigger IxviRo. The IBXListener
 * methods later invoke that field and null it. Banner visibility goes through GuiManager, and UI
 * additions reported by GuiManager switch the ad state between in-game and menu. Get the object
 * through Instance and call Init once before relying on any callback.
 */
using UnityEngine;

/// <summary>
/// Thin pass-through to IxviRo. It keeps one pending callback per ad kind and clears it once the
/// matching close event has fired.
/// </summary>
public class BxWrapper : IBXListener, IUiListener
{
    private static BxWrapper s_instance = null;

    private BxServerStandalone _BxServerProperties = null;

    /// <summary>
    /// A second request of the same kind before its close event overwrites the stored delegate, so
    /// only the latest caller is notified.
    /// </summary>
    OnRewardedAdClosedDelegate _OnRewardedAdClosedDelegate;
    OnAdClosedDelegate _OnApplicationExit;
    OnAdClosedDelegate _OnLose;
    OnAdClosedDelegate _OnLoaded;

    public BxWrapper()
    {
    }

    public static BxWrapper Instance
    {
        get
        {
            if (BxWrapper.s_instance == null)
            {
                BxWrapper.s_instance = new BxWrapper();
            }

            return BxWrapper.s_instance;
        }
    }

    /// <summary>
    /// Registers for IxviRo close events and GuiManager UI events. Until this runs, the stored
    /// callbacks are never invoked.
    /// </summary>
    public void Init()
    {
        IxviRo.GetInstance().AddListener(this);
        GuiManager.Instance.AddListener(this);
    }

    //CROSS PROMOTION
    public string GetCrossPromotionString()
    {
        return IxviRo.GetInstance()._crossPromotionString;
    }

    public bool IsAdsEnabled()
    {
        bool enable = IxviRo.GetInstance().IsAdsEnabled();
        return enable;
    }

    public bool IsRewardedAdAvailableToShow()
    {
        return IxviRo.GetInstance().IsRewardedAdAvailableToShow();
    }

    public bool ShouldShowInterstitial()
    {
        Debug.Log("shouldShowInterstitial() - Agregar llamado a ixviro !!!!!!!");

        return true;
    }

    public void ShowRewardedAd(string action, OnRewardedAdClosedDelegate delegateMethod)
    {
        _OnRewardedAdClosedDelegate = delegateMethod;

        IxviRo.GetInstance().ShowRewardedAd(action);
    }

    public void SetAdsEnabled(bool aBool)
    {
        IxviRo.GetInstance().SetAdsEnabled(aBool);

        // Enabling ads also shows the banner through GuiManager, and disabling hides it.
        this.ShowBanner(aBool);
    }

    public void SetBannerPosition(int position)
    {
        IxviRo.GetInstance().SetBannerPosition(position);
    }

    public void OnApplicationExit(OnAdClosedDelegate delegateMethod)
    {
        _OnApplicationExit = delegateMethod;
        IxviRo.GetInstance().OnApplicationExit();
    }

    public void OnLose(OnAdClosedDelegate delegateMethod)
    {
        _OnLose = delegateMethod;
        IxviRo.GetInstance().OnLose();
    }

    public void OnLoaded(OnAdClosedDelegate delegateMethod)
    {
        _OnLoaded = delegateMethod;
        IxviRo.GetInstance().OnLoaded();
    }

    public void ShowNativeAd()
    {
        // Unlike EnterGame below, this leaves banner visibility unchanged and only reports
        // entering the game to IxviRo.
        IxviRo.GetInstance().ShowNativeAd();
        IxviRo.GetInstance().EnterGame();
    }

    public void HideNativeAd()
    {
        IxviRo.GetInstance().HideNativeAd();
        IxviRo.GetInstance().ExitGame();
    }

    public void ExitGame()
    {
        // Leaving the game shows the banner and EnterGame hides it. Both also report the change to
        // IxviRo.
        this.ShowBanner(true);
        IxviRo.GetInstance().ExitGame();
    }

    public void EnterGame()
    {
        this.ShowBanner(false);
        IxviRo.GetInstance().EnterGame();
    }

    private void ShowBanner(bool p)
    {
        GuiManager.Instance.ShowBanner(p);
    }

    public void Rate(string url)
    {
        IxviRo.GetInstance().Rate(url);
    }

    public void Share(string subject, string message)
    {
        IxviRo.GetInstance().Share(subject, message);
    }

    public int GetIntProperty(string propertyName, int defaultValue)
    {
        return IxviRo.GetInstance().GetIntProperty(propertyName, defaultValue);
    }

    public string GetStringProperty(string propertyName, string defaultValue)
    {
        return IxviRo.GetInstance().GetStringProperty(propertyName, defaultValue);
    }

    public string GetCountry()
    {
        return IxviRo.GetInstance().GetCountry("default");
    }

    //CONSENT
    public void saveConsentAccepted(bool valor)
    {
        IxviRo.GetInstance().saveConsentAccepted(valor);
    }

    public bool isConsentAccepted()
    {
        return IxviRo.GetInstance().isConsentAccepted();

    }

    #region IBXListener implementation
    public void onAdLoadClosed()
    {
        if (_OnLoaded != null)
        {
            _OnLoaded();
        }

        // The field is cleared after the call, not before. If the delegate itself requests another
        // load ad, that new registration is discarded here. The same order applies to the other
        // close handlers.
        _OnLoaded = null;
    }
    /// <summary>
    /// Win close events are received, but no delegate is ever stored for them.
    /// </summary>
    public void onAdWinClosed()
    {
    }
    public void onAdLoseClosed()
    {
        if (_OnLose != null)
        {
            _OnLose();
        }

        _OnLose = null;
    }
    public void onAdExitClosed()
    {
        if (_OnApplicationExit != null)
        {
            _OnApplicationExit();
        }

        _OnApplicationExit = null;
    }

    public void onAdRewardedClosed(bool value)
    {
        if (_OnRewardedAdClosedDelegate != null)
        {
            // The flag from IxviRo is passed straight through to the caller.
            _OnRewardedAdClosedDelegate(value);
        }

        _OnRewardedAdClosedDelegate = null;
    }
    #endregion

    #region IUiListener implementation

    public void onUiAdded(string pValue)
    {
        // Any UI added while a Game instance exists switches to the in-game state with the banner
        // hidden. Otherwise it switches to the menu state with the banner shown. pValue is
        // ignored.
        if (Game.Instance != null)
        {
            this.EnterGame();
        }
        else
        {
            this.ExitGame();
        }
    }

    public void onUiRemove(string pValue)
    {
    }
	#endregion
}
