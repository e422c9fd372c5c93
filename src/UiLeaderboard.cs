/*
 * Leaderboard screen: it requests leaderboard entries from Google Play Games through
 * GooglePlayServicesHandler, logging in first if needed, and adds one row per returned entry under
 * _body. A failed login shows an error popup whose callback returns to UiPlay. Escape or the close
 * button also returns there.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
[AddComponentMenu("Gui/MenuGui/UiLeaderboard")]

public class UiLeaderboard : MonoBehaviour
{
    #region Editor     
    [SerializeField]
    private RectTransform _body;
    [SerializeField]
    private GameObject _lbItem;
    #endregion
    void Start()
    {
        // _lbItem is only a template: it stays hidden, and showLeaderboard clones it.
        _lbItem.SetActive(false);
        if (GooglePlayServicesHandler.Instance.Logued == true)
        {
            GooglePlayServicesHandler.Instance.Achievements.GetLeaderboardDescriptions(AchievementsManager.LeaderboardId, 6, showLeaderboard);
        }
        else
        {
            GooglePlayServicesHandler.Instance.Login(LoginToGetLeaderBoard);
        }
    }

   void LoginToGetLeaderBoard(bool result)
    {
        if (result)
        {
            GooglePlayServicesHandler.Instance.Achievements.GetLeaderboardDescriptions(AchievementsManager.LeaderboardId, 6, showLeaderboard);
        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString( "txtError"),Language.LanguageSettings.GetString("txtNotLogged"), LoginErrorCallback);
        }
    }

    void LoginErrorCallback(bool r)
    {
        GuiManager.Instance.ChangeGui("UiPlay");
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(this.gameObject))
        {
            goClose();
        }
    }

    public void goClose()
    {
        UISoundController.Instance.playButtonSound();
        GarageBackground car = FindObjectOfType<GarageBackground>();
        if (car)
        {
            // If a GarageBackground exists, it moves left before the screen changes.
            car.moveLeft();
        }
        GuiManager.Instance.ChangeGui("UiPlay");
        JPAnalyticsController.Instance.ButtonPress("goClose");
    }

    void showLeaderboard(sLeaderboardUserInfo[] pInfo)
    {
        // Only the first row is created with ajust set to true.
        bool ajust = true;
        foreach (sLeaderboardUserInfo item in pInfo)
        {

            GameObject lbItem = Instantiate(_lbItem);
            lbItem.SetActive(true);
            // Passing false to SetParent keeps the template's local layout values instead of its
            // world position, and the scale is then reset to one.
            lbItem.transform.SetParent(_body, false);
            lbItem.transform.localScale = Vector3.one;
            lbItem.GetComponent<LeaderboardContainer>().setInformation(item.name, item.points, item.rank, ajust);
            ajust = false;
        }
        _lbItem.SetActive(false);
    }
}
