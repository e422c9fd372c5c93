/*
 * Builds the challenge screen from what the UIChallengesController on the same object loads. Start
 * hides both row templates and asks the controller for the player list, with showChallenges as the
 * callback. showChallenges clones one challenge row per entry under the body and one history row
 * per finished challenge under the history body, handing the controller to each history row. A
 * null list sends the player back to the mode selection screen that goBack also opens.
 */
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("Gui/MenuGui/UiChallenge")]

public class UiChallenge : MonoBehaviour
{
    #region Editor
    [SerializeField]
    private RectTransform _body;
    [SerializeField]
    private GameObject _challengeItem;
    [SerializeField]
    private RectTransform _historialBody;
    [SerializeField]
    private GameObject _historialItem;
    #endregion

    private UIChallengesController _controller;

    void Start()
    {
        _challengeItem.SetActive(false);
        _historialItem.SetActive(false);
        // GetData is called right after, so the controller must sit on this same GameObject.
        _controller = GetComponent<UIChallengesController>();
        _controller.GetData(showChallenges);
    }

    public void goBack()
    {
        UISoundController.Instance.playButtonSound();
        GuiManager.Instance.ChangeGui(Configuration.Instance.GetUiModeSelectionName());
        JPAnalyticsController.Instance.ButtonPress("goBack");
    }

    void showChallenges(List<ChallengePlayerData> pData)
    {
        // No list: the server check was refused or the load timed out, and its popup has said why.
        if (pData == null)
        {
            GuiManager.Instance.ChangeGui(Configuration.Instance.GetUiModeSelectionName());
            return;
        }

        // One row per friend or random player, then one per finished challenge, clones of the
        // hidden templates.
        foreach (ChallengePlayerData item in pData)
        {
            GameObject row = Instantiate(_challengeItem);
            row.SetActive(true);
            row.transform.SetParent(_body, false);
            row.GetComponent<ButtonChallengeObj>().createButton(item);
        }
        foreach (ChallengeHistorialData item in _controller.GetFinishedChallengesUIData())
        {
            GameObject row = Instantiate(_historialItem);
            row.SetActive(true);
            row.transform.SetParent(_historialBody, false);
            row.GetComponent<ButtonChallengeHistorial>().createButton(item, _controller);
        }
    }
}
