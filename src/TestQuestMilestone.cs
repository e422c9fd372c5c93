/*
 * Implements the quest milestone interface with plain settable properties and no validation, so
 * counts and state can be set directly.
 */
using GooglePlayGames.BasicApi.Quests;

public class TestQuestMilestone : IQuestMilestone
{
	public string Id { get; set; }

	public string EventId {get; set;}
	public string QuestId {get; set;}

	public ulong CurrentCount {get; set;}
	public ulong TargetCount {get; set;}

	public byte[] CompletionRewardData {get; set;}

	public MilestoneState State {get; set;}
}
