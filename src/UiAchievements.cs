/*
 * Fills the achievements screen with one card per achievement description the handler returns,
 * signing the player in first when needed. Start hides the template card and either asks for the
 * descriptions at once or goes through LoginToGetAchievements, which asks for them after a good
 * login or shows a not-logged popup whose callback returns to UiPlay. showAchievements clones the
 * template under the body for each description, and goClose leaves for UiPlay, sliding the garage
 * background left if one is in the scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
[AddComponentMenu("Gui/MenuGui/UiAchievements")]

public class UiAchievements : MonoBehaviour
{
    #region Editor
    [SerializeField]
    private RectTransform _body;
    [SerializeField]
    private GameObject _achievementItem;
    #endregion
    void Start()
    {
        _achievementItem.SetActive(false);
        // Lists the achievements if the player is signed in. Otherwise it signs in first and lists
        // them on success.
        if (GooglePlayServicesHandler.Instance.Logued == true)
        {
            GooglePlayServicesHandler.Instance.Achievements.ShowAchievementsDescriptions(showAchievements);
        }
        else
        {
            GooglePlayServicesHandler.Instance.Login(LoginToGetAchievements);
        }
    }

    void LoginToGetAchievements(bool result)
    {
        if (result)
        {
            GooglePlayServicesHandler.Instance.Achievements.ShowAchievementsDescriptions(showAchievements);
        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtNotLogged"), LoginErrorCallback);
        }
    }

    /// <summary>
    /// A Notification popup has only the OK button, so r is always true and is ignored; without a
    /// login the screen has nothing to show, so it goes back.
    /// </summary>
    void LoginErrorCallback(bool r)
    {
        GuiManager.Instance.ChangeGui("UiPlay");
    }

    public void goClose()
    {
        UISoundController.Instance.playButtonSound();
        GarageBackground car = FindObjectOfType<GarageBackground>();
        if (car)
        {
            car.moveLeft();
        }
        GuiManager.Instance.ChangeGui("UiPlay");
        JPAnalyticsController.Instance.ButtonPress("goClose");
    }

    void showAchievements(IAchievementDescription[] pDescriptions)
    {
        // One card per achievement, a clone of the hidden template.
        foreach (IAchievementDescription item in pDescriptions)
        {
            GameObject card = Instantiate(_achievementItem);
            // A clone of the inactive template is itself inactive, so it is switched on here.
            card.SetActive(true);
            card.transform.SetParent(_body, false);
            card.transform.localScale = Vector3.one;
            card.GetComponent<AchievementContainer>().setInformation(item.image, item.points, item.id);
        }
    }
}
