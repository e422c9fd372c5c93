/*
 * Challenge outcomes with Draw set explicitly to 0, so Win is 1 and Defeat is 2.
 */
namespace VELMENIX.ChallangeMatchmaking {
	public enum ChallengeResultType {
		Draw = 0, Win, Defeat
	}
}
