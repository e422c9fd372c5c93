using UnityEngine;

/// <summary>
/// The screen after a race: back to the menu or the same race again. Game.iWaitEnd has already
/// saved the session, so neither button saves it again.
/// </summary>
public class UiGameOver : MonoBehaviour
{
    public void goMenu()
    {
        UISoundController.Instance.playButtonSound();
        Game.Instance.goMainMenu(false);
        JPAnalyticsController.Instance.ButtonPress("goMenu");
    }

    public void goRestart()
    {
        // Restart is refused in the FB challenge race, as the pause menu refuses it.
        if (Game.Instance.GameMode != eGameMode.Race || Game.Instance.RaceMode != eRaceMode.RaceFBChallenge)
        {
            UISoundController.Instance.playButtonSound();
            GuiManager.Instance.DestroyGui(this.gameObject);
            Game.Instance.goRestart(false);
            JPAnalyticsController.Instance.ButtonPress("goRestart");
        }
    }
}
