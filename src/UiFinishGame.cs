/*
 * Chooses the end-of-race message key when this screen starts and hands it to the localized text.
 * Story mode reports the mission as completed or failed, based on winning in race mode and on
 * finishing otherwise, and adds the story level as an attribute. Outside story mode the checks run
 * in this order: crash (which also shows broken glass and fades a glow), timer at zero, challenge
 * sent or race finished, win, and otherwise loss.
 */
using UnityEngine;
using UnityEngine.UI;
using Language.Components;
using System.Collections;

public class UiFinishGame : UnityEngine.MonoBehaviour
{

    // Private Inspector Variables
    [UnityEngine.SerializeField]
    private StringLanguageSettings _text;
    [UnityEngine.SerializeField]
    private GameObject _glass;
    [UnityEngine.SerializeField]
    private Image _glow;


    // Functions

    // Start this instance.
    private void Start()
    {
        string strMessage = string.Empty;

        Game _game = Game.Instance;

        if (_game.StoryMode)
        {
            if (_game.GameMode == eGameMode.Race)
            {
                strMessage = _game.getWinRace() ? "txtMissionCompleted" : "txtMissionFailed";
            }
            else
            {
                strMessage = _game.getFinishRace() ? "txtMissionCompleted" : "txtMissionFailed";
            }
        }
        else
        {
            // The order matters. A crash wins over a timeout, and both win over the finish and win
            // results.
            if (_game.getPlayerBikeController().Collided)
            {
                strMessage = "lbl_wrecked";

                _glass.SetActive(true);
                _glow.gameObject.SetActive(true);
                StartCoroutine(iGlowAlpha());

            }
            else if (_game.Timer == 0)
            {
                strMessage = "lbl_timeisup";

            }
            else if (Main.Instance.GhostBikeManager.SendChallenge || _game.getFinishRace())
            {
                strMessage = "txtRaceFinished";
            }
            else if (_game.getWinRace())
            {
                strMessage = "lbl_race_win";
            }
            else
            {
                strMessage = "lbl_race_lost";
            }
        }

        _text.SetIdString(strMessage);

        if (_game.StoryMode) _text.SetAttribute(Main.Instance.StoryMode.GetStoryLevel().Level);
    }

    // Update.
    private void Update()
    {

    }

    /// <summary>
    /// Lowers the glow's alpha by scaled delta time each frame, so from alpha 1 it reaches zero
    /// after about one second of game time. At time scale zero the glow stops fading.
    /// </summary>
    private IEnumerator iGlowAlpha()
    {
        Color c = _glow.color;

        while (c.a > 0)
        {
            c.a -= UnityEngine.Time.deltaTime;
            _glow.color = c;
            yield return null;
        }
    }
}
