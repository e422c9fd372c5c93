/// <summary>
/// Ad-closed callbacks for each context; the rewarded one also reports whether the video completed.
/// </summary>
public interface IBXListener {

	void onAdLoadClosed();
	
	void onAdWinClosed();
	
	void onAdLoseClosed();
	
	void onAdExitClosed();

	void onAdRewardedClosed(bool completedVideo);
}
