using System;
using UnityEngine;

/// <summary>
/// Gate of every challenge action: asks the challenge service whether it can be used (internet
/// reachable, service healthy, same major version as the client) and answers true only then. On
/// any problem it opens a warning popup saying why and answers false, so the caller restores its
/// buttons.
/// </summary>
public class UIServerChallengeCheck : MonoBehaviour
{
    public void CheckServer(Action<bool> callback)
    {
        Main.Instance.ChallengesWebService.GetServiceInfo((sServerState state) =>
        {
            bool available = !state.no_conection && !state.no_available && !state.no_compatible && !state.error;

            if (!available)
            {
                // Without internet the usual no-connection texts; a service that is down, of
                // another version or that failed to answer shows the server error texts.
                string title = state.no_conection ? "txtNoInternetTitle" : "txtServerErrorTitle";
                string description = state.no_conection ? "txtNoInternetDesc" : "txtErrorDescription";

                GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString(title), Language.LanguageSettings.GetString(description), delegate (bool a) { return; });
            }

            callback(available);
        });
    }
}
