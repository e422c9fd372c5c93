/*
 * Builds a vertical snapping list of quest buttons, either from the local quest manager when the
 * screen starts or from a list of platform quests passed to GetQuestCallback. Both paths sort the
 * quests into four state groups, clone the item prefab once per quest, give each clone its index
 * and quest, and add it to the scroll snap. The waiting popup opened in Start is removed once a
 * list is built. Escape returns to the play screen, but only while this screen is in front.
 */
using GooglePlayGames.BasicApi.Quests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UiQuest : MonoBehaviour
{
    [SerializeField]
    private VerticalScrollSnap _vsp;
    [SerializeField]
    private GameObject _itemPrefab;
    private ePlayerStatType _playerStatType;
    public VerticalScrollSnap Vsp
    {
        get { return _vsp; }
    }

    /// <summary>
    /// Holds the sorted platform quests from the last GetQuestCallback; each call replaces the list
    /// rather than adding to it.
    /// </summary>
    List<IQuest> ItemsList;

    /// <summary>
    /// Snapshot of the local manager's quests, taken after reloadQuest and before sorting.
    /// </summary>
    private List<Quest> _questList;

    // Use this for initialization
    void Start()
    {
        GuiManager.Instance.AddGui("UiWaiting").GetComponent<UIWaiting>().SetProperties(Language.LanguageSettings.GetString("txtGetQuestList"));
        createQuestList();
    }


    void createQuestList()
    {
        // The reload runs first so the enumeration below sees current quest states.
        BxQuestManager.Instance.reloadQuest();
        _questList = new List<Quest>();
        foreach (Quest quest in BxQuestManager.Instance.getQuesets())
        {
            _questList.Add(quest);
        }

        // Groups are added as failed, then not activated, then completed, then active quests. A
        // quest in any other state is left out, and quests keep the manager's order within a
        // group.
        List<Quest> _orderedList = new List<Quest>();

        foreach (var quest in _questList)
        {
            if (quest.State == Quest.QuestState.Failed)
            {
                _orderedList.Add(quest);
            }
        }

        foreach (var quest in _questList)
        {
            if (quest.State == Quest.QuestState.NotActived)
            {
                _orderedList.Add(quest);
            }
        }

        foreach (var quest in _questList)
        {
            if (quest.State == Quest.QuestState.Completed)
            {
                _orderedList.Add(quest);
            }
        }

        foreach (var quest in _questList)
        {
            if (quest.State == Quest.QuestState.Actived)
            {
                _orderedList.Add(quest);
            }
        }
        // The waiting popup from Start is removed here, synchronously, before the buttons are
        // built.
        GuiManager.Instance.DestroyGui("UiWaiting");

        int i = 0;

        foreach (var item in _orderedList)
        {
            GameObject go = Instantiate(_itemPrefab);
            // Each clone is activated explicitly because the prefab is deactivated after the first
            // build, and clones copy that state.
            go.SetActive(true);
            go.GetComponent<ButtonQuestObj>().createButton(i, item);
            Vsp.AddChild(go);
            i++;
        }
        // The list opens on the second-to-last button. With 6 buttons i is 6 and the starting
        // screen is index 4, which falls among the active quests sorted last.
        Vsp.StartingScreen = i - 2;
        _itemPrefab.SetActive(false);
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

    public void GetQuestCallback(List<IQuest> _questList)
    {
        GuiManager.Instance.DestroyGui("UiWaiting");
        ItemsList = new List<IQuest>();
        foreach (var quest in _questList)
        {
            // The order here is claimed completed quests, then open, then accepted, with unclaimed
            // completed milestones last, where the i - 2 start brings them into view.
            if (quest.State == QuestState.Completed && quest.Milestone.State == MilestoneState.Claimed)
            {
                ItemsList.Add(quest);
            }
        }
        foreach (var quest in _questList)
        {
            if (quest.State == QuestState.Open)
            {
                ItemsList.Add(quest);
            }
        }

        foreach (var quest in _questList)
        {
            if (quest.State == QuestState.Accepted)
            {
                ItemsList.Add(quest);
            }
        }

        foreach (var quest in _questList)
        {
            if (quest.State == QuestState.Completed && quest.Milestone.State == MilestoneState.CompletedNotClaimed)
            {
                ItemsList.Add(quest);
            }
        }

        int i = 0;

        foreach (var item in ItemsList)
        {
            GameObject go = Instantiate(_itemPrefab);
            go.SetActive(true);
            go.GetComponent<ButtonQuestObj>().createButton(i, item);
            Vsp.AddChild(go);
            i++;
        }
        Vsp.StartingScreen = i - 2;
        _itemPrefab.SetActive(false);
    }

    public void goBack()
    {
        UISoundController.Instance.playButtonSound();
        GuiManager.Instance.ChangeGui("UiPlay");
        JPAnalyticsController.Instance.ButtonPress("goBack");
    }
}
