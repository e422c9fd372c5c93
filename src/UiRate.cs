/*
 * Runs the rate-the-app popup. Either a five-star panel or a direct store prompt is shown first,
 * chosen by a stored debug flag or by a remote property. Picking a star reveals the accept button.
 * Accepting with 4 or 5 stars moves on to the store prompt, while a lower score shows a thank-you
 * panel. Rate, later and close all remove the popup, but only rating or a low star score marks the
 * rate push as done.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiRate : MonoBehaviour
{
    /* Star Rate Container */
    [SerializeField]
    [Header("Stars Rate")]
    private GameObject _starsRateContainer;
    [SerializeField]
    private List<GameObject> _goldStars;
    [SerializeField]
    private GameObject _btnAcceptRate;
    /// <summary>
    /// Last star count picked. It stays 0 until pressStar runs, which is also when the accept
    /// button first appears.
    /// </summary>
    int _rateValue;
    /* Thank You Container */
    [SerializeField]
    [Header("Thank You")]
    private GameObject _thankYouContainer;
    /* Google Play Store Container */
    [Header("Go Play Store")]
    [SerializeField]
    private GameObject _goPlayStoreContainer;

    // Use this for initialization
    void Start()
    {
        _btnAcceptRate.SetActive(false);
        _thankYouContainer.SetActive(false);
        if (Main.Instance.DebugTools)
        {
            // In debug builds the stored flag decides: 1 shows the star panel, 0 shows the store
            // prompt, and any other value hides both.
            int _GoodRate = PlayerPrefs.GetInt("RateConEstrellas", 0);
            _starsRateContainer.SetActive(_GoodRate == 1);
            _goPlayStoreContainer.SetActive(_GoodRate == 0);
        }
        else
        {
            // Outside debug, a remote enable_rate of 1 selects the star panel; any other value,
            // including the default 0, shows the store prompt.
            bool useIntegratedRate = (BxWrapper.Instance.GetIntProperty("enable_rate", 0) == 1);
            _starsRateContainer.SetActive(useIntegratedRate);
            _goPlayStoreContainer.SetActive(!useIntegratedRate);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GuiManager.Instance.getIsFrontGui(gameObject))
            {
                pressClose();
            }
        }
    }

    public void pressStar(int pValue)
    {
        _rateValue = pValue;
        // Lights the first pValue of the five stars, so _goldStars needs at least five entries.
        // For pValue 3, stars 0 to 2 turn on and stars 3 and 4 turn off.
        for (int i = 0; i < 5; i++)
        {
            _goldStars[i].SetActive(i < pValue);
        }
        _btnAcceptRate.SetActive(true);
        JPAnalyticsController.Instance.ButtonPress("pressStar" + pValue.ToString());
    }

    public void pressStarsRate()
    {
        _starsRateContainer.SetActive(false);
        // Scores 1 to 3 end at the thank-you panel. Scores 4 and 5 lead to the store prompt, where
        // pressRate marks the push.
        if (_rateValue < 4)
        {
            _thankYouContainer.SetActive(true);
            Configuration.Instance.PushRate.setIsRatePushed();
        }
        else
        {
            _goPlayStoreContainer.SetActive(true);
        }
        JPAnalyticsController.Instance.ButtonPress("pressStarsRate" + _rateValue.ToString());
    }

    public void pressRate()
    {
        BxWrapper.Instance.Rate(BxWrapper.Instance.GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.quanetor.mototrafficrace2"));
        UISoundController.Instance.playButtonSound();
        Configuration.Instance.PushRate.setIsRatePushed();
        GuiManager.Instance.DestroyGui(gameObject);
        JPAnalyticsController.Instance.ButtonPress("pressRate");
    }

    public void pressLater()
    {
        UISoundController.Instance.playButtonSound();
        GuiManager.Instance.DestroyGui(gameObject);
        JPAnalyticsController.Instance.ButtonPress("pressLater");
    }

    public void pressClose()
    {
        UISoundController.Instance.playButtonSound();
        GuiManager.Instance.DestroyGui(gameObject);
        JPAnalyticsController.Instance.ButtonPress("pressClose");
    }

}
