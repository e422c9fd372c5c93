using System;
using UnityEngine;

/// <summary>
/// A local quest (not the Play Games IQuest): progress on one game event up to a target, inside a
/// time window, paid once with its Reward ("type:count", e.g. "coin1:500").
/// </summary>
[Serializable]
public class Quest
{
    public enum QuestState
    {
        Actived,
        Completed,
        Failed,
        NotActived,
        Upcoming
    }

    public string Id;
    public string EventId;
    public int Target;
    public string Reward;
    public DateTime StartTime;
    public DateTime ExpirationTime;
    public int Progress;
    public bool Claimed;

    /// <summary>
    /// A quest that reached its target stays Completed after its expiration until it is claimed;
    /// a claimed quest is no longer active.
    /// </summary>
    public QuestState State
    {
        get
        {
            if (Claimed)
            {
                return QuestState.NotActived;
            }
            if (DateTime.Now < StartTime)
            {
                return QuestState.Upcoming;
            }
            if (Progress >= Target)
            {
                return QuestState.Completed;
            }
            if (DateTime.Now >= ExpirationTime)
            {
                return QuestState.Failed;
            }
            return QuestState.Actived;
        }
    }

    /// <summary>
    /// From 0 to 1.
    /// </summary>
    public float getProgress()
    {
        return Mathf.Min(1f, (float)Progress / Target);
    }

    public Sprite IconSprite
    {
        get { return Resources.Load<Sprite>("Quests/" + Id); }
    }
}
