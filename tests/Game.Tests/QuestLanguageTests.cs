/*
 * Boots the game for three separate checks. The first follows a quest from progress through
 * completion and claim until it is dropped. The second cycles the options language button and
 * watches a label bound to a string id. The third builds the cross-promotion list from the ad
 * plugin's string. Quests are looked up by id in the manager's list, and one private field is read
 * through reflection.
 */
using System;
using System.Linq;
using Language;
using Language.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Quests, language tables, cross-promotion.</summary>
public class QuestLanguageTests
{
    /// <summary>
    /// Returns null when no quest has that id; the last quest assertion relies on this.
    /// </summary>
    static Quest Find(string id) => BxQuestManager.Instance.getQuesets().Find(q => q.Id == id);

    [Fact]
    public void QuestProgressesWithEventsCompletesPaysItsCoinsOnceAndExpires()
    {
        Assert.True(GameHost.Boot());
        // The stored start is three days back in ticks, so after reloadQuest the next event fails
        // this quest instead of adding to it.
        PlayerPrefs.SetString("quest_start_hi_speed_drive", DateTime.Now.AddDays(-3).Ticks.ToString());   // its 48 h are over
        BxQuestManager.Instance.reloadQuest();
        BxQuestManager.Instance.IncrementEvent("EVENT_ID_HIGHSPEED_SECONDS", 40);
        Assert.Equal(Quest.QuestState.Failed, Find("hi_speed_drive").State);

        BxQuestManager.Instance.IncrementEvent("EVENT_ID_OVERTAKES", 20);
        Assert.Equal(Quest.QuestState.Actived, Find("make_50_overtakes").State);
        // 20 of 50 overtakes gives 20 / 50 = 0.4; 40 more complete the quest and open
        // UiQuestComplete.
        Assert.Equal(0.4f, Find("make_50_overtakes").getProgress(), 3);
        BxQuestManager.Instance.IncrementEvent("EVENT_ID_OVERTAKES", 40);
        Assert.Equal(Quest.QuestState.Completed, Find("make_50_overtakes").State);
        Assert.StartsWith("UiQuestComplete", GameHost.OpenScreens());

        // the quest screen offers the claim; its button pays the reward once
        float coins = MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
        GuiManager.Instance.ChangeGui("UiQuest");
        Host.Step();
        // The claim button is the one ButtonQuestObj whose private _button object is active;
        // Single fails if none or several are.
        var claim = UnityEngine.Object.FindObjectsOfType<ButtonQuestObj>().Single(b => ((GameObject)Field(b, "_button")).activeSelf);
        claim.ButtonClick();
        // Pressing it adds 1000 coins to the balance read before.
        Assert.Equal(coins + 1000, MyStore.Instance.FindCurrency(eCurrency.coin1).stock);
        // A claim through the manager afterwards returns an empty string, and after reloadQuest
        // the quest is no longer listed.
        Assert.Equal(string.Empty, BxQuestManager.Instance.ClaimMilestone("make_50_overtakes"));
        BxQuestManager.Instance.reloadQuest();
        Assert.Null(Find("make_50_overtakes"));
    }

    [Fact]
    public void OptionsLanguageButtonCyclesTheLanguagesAndTextsFollow()
    {
        Assert.True(GameHost.Boot());
        // The label is built inactive so that both language components are in place, with the
        // string id set through GameHost.Set, before activation wakes them.
        var label = new GameObject("Label");
        label.SetActive(false);
        var text = label.AddComponent<Text>();
        var str = label.AddComponent<StringLanguageSettings>();
        str.component = text;
        GameHost.Set(str, "m_idString", "txtExitGame");
        label.AddComponent<LanguageSettings>();
        label.SetActive(true);
        Host.Step();
        Assert.Equal(SystemLanguage.English, LanguageSettings.currenLanguage);
        Assert.Equal("Exit", text.text);

        GameHost.Send("UiPlay goConfiguration");
        GameHost.Send("UiGameOptions changeLenguage");
        // One press of the language button moves from English to Spanish, and the label follows.
        Assert.Equal(SystemLanguage.Spanish, LanguageSettings.currenLanguage);
        Assert.Equal("Salir", text.text);

        // Six more presses visit these languages in order and return to English; each of them must
        // have a txtQuestClaim entry.
        var cycle = new[] { SystemLanguage.Portuguese, SystemLanguage.Russian, SystemLanguage.Italian, SystemLanguage.French, SystemLanguage.German, SystemLanguage.English };
        foreach (var next in cycle)
        {
            GameHost.Send("UiGameOptions changeLenguage", 0.1f);
            Assert.Equal(next, LanguageSettings.currenLanguage);
            Assert.DoesNotContain("KEY NOT FOUND", LanguageSettings.GetString("txtQuestClaim"));
        }
        Assert.Equal("Exit", text.text);
    }

    [Fact]
    public void CrossPromotionStringFromTheAdPluginBecomesTheManagersAds()
    {
        // The settings callback sets the plugin string before boot: a count, then link and image
        // pairs joined by #, with every URL on the host's server.
        Assert.True(GameHost.Boot(null, () => com.bridadex.IxviRo.CrossPromotionAds = "2#" + GameHost.ServerUrl + "/details?id=com.example.one#"
            + GameHost.ServerUrl + "/one.png#" + GameHost.ServerUrl + "/details?id=com.example.two#" + GameHost.ServerUrl + "/two.png"));
        var manager = AlbeTix.IxviRo.CrossPromotion.CrossPromotionManager.GetInstance();
        Assert.True(manager.IsInitialized);
        // The manager keeps the id query value of each link, in order.
        Assert.Equal(new[] { "com.example.one", "com.example.two" }, manager.GetStringList());
    }

    /// <summary>
    /// Reads a private instance field by name; a missing field ends in a null reference.
    /// </summary>
    static object Field(object o, string name) =>
        o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
}
