/*
 * Runs the store screen. Start shows the coin and life counts and the remove-ads button, then asks
 * for the player's stat type; the callback builds a horizontal snapping list of pack buttons in
 * the order the pack manager gives for that type. Refresh rebuilds the counts and the list,
 * reusing the stat type already known. Going back plays the exit animation, waits half its length,
 * destroys the list items and returns to the previous GUI.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UiStore : MonoBehaviour
{
    [SerializeField]
    private Text _textCoins;
    [SerializeField]
    private Text _textLives;
    [SerializeField]
    private HorizontalScrollSnap _hsp;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private GameObject _removeAds;
    /// <summary>
    /// Set by the stat-type callback and reused by Refresh. Until the callback runs, no list is
    /// built.
    /// </summary>
    private ePlayerStatType _playerStatType;
    List<eStoreId> ItemsList;
    private Animator _animator;
    private bool _active = true;

    public HorizontalScrollSnap Hsp
    {
        get { return _hsp; }
    }

    /// <summary>
    /// While this is false, goBack does nothing but log the press.
    /// </summary>
    public bool Active { get => _active; set => _active = value; }

    // Use this for initialization
    void Start()
    {
        GooglePlayServicesHandler.Instance.PlayerStats.GetPlayerStatType(GetPlayerStatTypeCallback);
        _textCoins.text = MyStore.Instance.FindCurrency(eCurrency.coin1).stock.ToString("n0");
        _textLives.text = Configuration.Instance.Bike.GetLives().ToString("n0");
        _removeAds.SetActive(BxWrapper.Instance.IsAdsEnabled());
        // The remove-ads button is set up with index 0 even when it is hidden.
        _removeAds.GetComponent<ButtonStoreObj>().createButton(eStoreId.RemoveAds.ToString(), eStoreId.RemoveAds, this, 0);
        _animator = GetComponent<Animator>();
        Active = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GuiManager.Instance.getIsFrontGui(gameObject))
            {
                goBack();
            }
        }
    }


    void GetPlayerStatTypeCallback(ePlayerStatType type)
    {
        _playerStatType = type;
        createScroll();
    }

    void createScroll()
    {
        GameObject go = null;

        ItemsList = PushiapManager.Instance.GetStorePackOrderList(_playerStatType);
        int i = 0;

        foreach (var item in ItemsList)
        {
            bool enable = false;

            // Starter packs show only while unbought and before the shared starter-pack deadline,
            // compared against local time. The coin multiplier shows until bought, and every other
            // pack always shows.
            if (item == eStoreId.StarterPack1)
            {
                if (!MyStore.Instance.FindProduct(eStoreId.StarterPack1).IsBought() && Configuration.Instance.Pushiap.GetStoreStarterPackLimitTime() > System.DateTime.Now)
                {
                    enable = true;
                }
            }
            else if (item == eStoreId.StarterPack2)
            {
                if (!MyStore.Instance.FindProduct(eStoreId.StarterPack2).IsBought() && Configuration.Instance.Pushiap.GetStoreStarterPackLimitTime() > System.DateTime.Now)
                {
                    enable = true;
                }
            }
            else if (item == eStoreId.MultiplicadorCoins)
            {
                if (!MyStore.Instance.FindProduct(eStoreId.MultiplicadorCoins).IsBought())
                {
                    enable = true;
                }
            }
            else
            {
                enable = true;
            }


            if (enable)
            {
                go = Instantiate(_itemPrefab);
                go.SetActive(true);
                go.GetComponent<ButtonStoreObj>().createButton(item.ToString(), item, this, i);
                Hsp.AddChild(go);
                // i counts only the shown buttons, so indices stay consecutive when packs are
                // skipped.
                i++;
            }
        }
        _itemPrefab.SetActive(false);
        // The list opens on the second page.
        Hsp.centerPage(1);
        Hsp.StartingScreen = 1;

        // With fewer than 4 buttons, horizontal scrolling is turned off; with 4 or more it is
        // turned on.
        if (i < 4)
            Hsp.gameObject.GetComponent<ScrollRect>().horizontal = false;
        else
            Hsp.gameObject.GetComponent<ScrollRect>().horizontal = true;

    }

    public void goBack()
    {
        if (Active)
        {
            GarageBackground _background = FindObjectOfType<GarageBackground>();
            if (_background)
            {
                _background.BackFromStore();
            }
            UISoundController.Instance.playScrollSound();

            StartCoroutine(animAndChangeGui());
        }

        JPAnalyticsController.Instance.ButtonPress("goBack");
    }

    public void Refresh()
    {
        _textCoins.text = MyStore.Instance.FindCurrency(eCurrency.coin1).stock.ToString("n0");
        _textLives.text = Configuration.Instance.Bike.GetLives().ToString("n0");
        _removeAds.SetActive(BxWrapper.Instance.IsAdsEnabled());
        GameObject[] GOs;
        // Old buttons are taken out of the snap and destroyed before rebuilding, so none appear
        // twice.
        Hsp.RemoveAllChildren(out GOs);
        foreach (var item in GOs)
        {
            Destroy(item);
        }

        createScroll();

    }

    IEnumerator animAndChangeGui()
    {
        _animator.Play("exit");
        // Waits half the length of the animator state read right after Play, counting down by
        // frame time.
        float _time = _animator.GetCurrentAnimatorStateInfo(0).length / 2;
        while (_time > 0)
        {
            _time -= Time.deltaTime;
            yield return null;
        }

        GameObject[] GOs;
        Hsp.RemoveAllChildren(out GOs);
        foreach (var item in GOs)
        {
            Destroy(item);
        }
        GuiManager.Instance.ChangePreviousGui();
    }
}
