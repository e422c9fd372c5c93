/*
 * Implements the quest interface with plain settable properties and no checks, so quest objects
 * can be built by hand. AcceptedTime is nullable and can stay unset.
 */
using System; 
using GooglePlayGames.BasicApi.Quests;

public class TestQuest : IQuest
{
	public string Id { get; set; }
	public string Name {get; set;}

	public string Description {get; set;}

	public string BannerUrl {get; set;}
	public string IconUrl {get; set;}

	public DateTime StartTime {get; set;}
	public DateTime ExpirationTime {get; set;}
	public DateTime? AcceptedTime {get; set;}

	public IQuestMilestone Milestone {get; set;}
	public QuestState State {get; set;}
}
