/*
 * Works out every frame whether two starter-pack buttons should be shown, and writes one shared
 * countdown into both labels. The offer window is the 24 hours that end at the limit time read
 * from Configuration, and a pack's button is shown only inside that window while the pack is not
 * bought. When only one button is visible it is moved to its parent's origin. Tapping a button
 * opens a UiPushIap popup for that pack, and a reported purchase switches to the bike-selection
 * gui.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiPlay_StarterPacksButtons : MonoBehaviour
{
    [SerializeField]
    private GameObject _buttonpack1;

    [SerializeField]
    private GameObject _buttonpack2;

    [SerializeField]
    private Text _pack1_time;

    [SerializeField]
    private Text _pack2_time;

    private DateTime _finishTime;

    private DateTime _initTime;

    private bool _pack1Active;

    private bool _pack2Active;

    private void Start()
    {
        this.Init();
    }

    private void Init()
    {
    }

    private void Update()
    {
        this._finishTime = Configuration.Instance.Pushiap.GetStoreStarterPackLimitTime();
        // This is the window start; for example, a limit of 18:00 gives a window that opens at
        // 18:00 the day before.
        this._initTime = this._finishTime.Subtract(new TimeSpan(24, 0, 0));
        // Both bounds are strict, so at exactly the limit time, or exactly 24 hours before it, the
        // button is hidden.
        this._pack1Active = (!MyStore.Instance.FindProduct(eStoreId.StarterPack1).IsBought() && this._finishTime > DateTime.Now && this._initTime < DateTime.Now);
        this._pack2Active = (!MyStore.Instance.FindProduct(eStoreId.StarterPack2).IsBought() && this._finishTime > DateTime.Now && this._initTime < DateTime.Now);
        this._buttonpack1.SetActive(this._pack1Active);
        this._buttonpack2.SetActive(this._pack2Active);
        // A lone visible button is centred; nothing here moves it back when both buttons become
        // active again.
        if (!this._pack2Active && this._pack1Active)
        {
            this._buttonpack1.transform.localPosition = Vector3.zero;
        }
        if (!this._pack1Active && this._pack2Active)
        {
            this._buttonpack2.transform.localPosition = Vector3.zero;
        }
        // Example: 1 day 3 h 20 min left gives "1d 3h 20m ", and 5 h 7 min gives "5h 7m ". Seconds
        // are dropped and a trailing space remains.
        TimeSpan timeSpan = this._finishTime - DateTime.Now;
        string text = string.Empty;
        if (timeSpan.Days > 0)
        {
            text = string.Concat(new object[]
            {
                timeSpan.Days,
                "d ",
                timeSpan.Hours,
                "h ",
                timeSpan.Minutes,
                "m "
            });
        }
        else
        {
            text = string.Concat(new object[]
            {
                timeSpan.Hours,
                "h ",
                timeSpan.Minutes,
                "m "
            });
        }
        this._pack1_time.text = text;
        this._pack2_time.text = text;
    }

    public void goStarterPack1()
    {
        // fromBtn is true, so SetPack does not record the starter pack as pushed.
        GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(eStoreId.StarterPack1, new Action<bool>(this.buyStarterCallback), true);
    }

    public void goStarterPack2()
    {
        GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(eStoreId.StarterPack2, new Action<bool>(this.buyStarterCallback), true);
    }

    /// <summary>
    /// p is the bought flag that UiPushIap passes to its callback when it closes.
    /// </summary>
    private void buyStarterCallback(bool p)
    {
        if (p)
        {
            GuiManager.Instance.ChangeGui("UiMotoSelection");
        }
    }
}
