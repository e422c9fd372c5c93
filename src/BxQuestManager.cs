using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local quest system. The quests are listed in Resources "Quests/QuestList" (one line each:
/// id;event;target;reward;start hours;duration hours); their start, progress and claim are kept in
/// PlayerPrefs. The first load fixes each quest's window, from now plus its start hours.
/// </summary>
public class BxQuestManager
{
    private const string PATH = "Quests/QuestList";

    private static BxQuestManager s_instance;

    private List<Quest> _quests;

    public static BxQuestManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new BxQuestManager();
                s_instance.reloadQuest();
            }
            return s_instance;
        }
    }

    public void reloadQuest()
    {
        _quests = new List<Quest>();
        TextAsset textAsset = (TextAsset)Resources.Load(PATH);

        foreach (string line in textAsset.text.Split('\n'))
        {
            string row = line.Trim();
            if (row == string.Empty || row.StartsWith("#"))
            {
                continue;
            }
            string[] fields = row.Split(';');

            Quest quest = new Quest();
            quest.Id = fields[0];
            quest.EventId = fields[1];
            quest.Target = int.Parse(fields[2]);
            quest.Reward = fields[3];

            string startKey = "quest_start_" + quest.Id;
            if (PlayerPrefs.GetString(startKey, string.Empty) == string.Empty)
            {
                PlayerPrefs.SetString(startKey, DateTime.Now.AddHours(double.Parse(fields[4])).Ticks.ToString());
            }
            quest.StartTime = new DateTime(long.Parse(PlayerPrefs.GetString(startKey)));
            quest.ExpirationTime = quest.StartTime.AddHours(double.Parse(fields[5]));
            quest.Progress = PlayerPrefs.GetInt("quest_progress_" + quest.Id, 0);
            quest.Claimed = PlayerPrefs.GetInt("quest_claimed_" + quest.Id, 0) == 1;

            _quests.Add(quest);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Claimed quests are left out, so a reward can only be claimed once.
    /// </summary>
    public List<Quest> getQuesets()
    {
        List<Quest> result = new List<Quest>();
        foreach (Quest quest in _quests)
        {
            if (!quest.Claimed)
            {
                result.Add(quest);
            }
        }
        return result;
    }

    /// <summary>
    /// Adds to every active quest that counts this event; a quest that reaches its target shows the
    /// UiQuestComplete banner.
    /// </summary>
    public void IncrementEvent(string pEventId, int pCount)
    {
        foreach (Quest quest in _quests)
        {
            if (quest.EventId == pEventId && quest.State == Quest.QuestState.Actived)
            {
                quest.Progress = Mathf.Min(quest.Progress + pCount, quest.Target);
                PlayerPrefs.SetInt("quest_progress_" + quest.Id, quest.Progress);
                PlayerPrefs.Save();

                if (quest.State == Quest.QuestState.Completed && GuiManager.Instance != null)
                {
                    GuiManager.Instance.AddGui("UiQuestComplete").GetComponent<UiQuestComplete>().setValues(quest);
                }
            }
        }
    }

    /// <summary>
    /// Marks a completed quest as claimed and returns its reward; any other quest returns an
    /// empty string.
    /// </summary>
    public string ClaimMilestone(string pId)
    {
        foreach (Quest quest in _quests)
        {
            if (quest.Id == pId && quest.State == Quest.QuestState.Completed)
            {
                quest.Claimed = true;
                PlayerPrefs.SetInt("quest_claimed_" + quest.Id, 1);
                PlayerPrefs.Save();
                return quest.Reward;
            }
        }
        return string.Empty;
    }
}
