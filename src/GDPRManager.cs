/*
 * Lazily created singleton that reads and stores the player's data-consent choice through
 * BxWrapper and handles revoking it. ShowConsentPromp opens a yes/no popup. On yes it runs
 * ClearUserData, which resets the local player name, disables Firebase, signs out of Play Games
 * and Facebook, and then asks the challenges web service to remove the player's server data. Only
 * after that is consent saved as false.
 */
using System;
using UnityEngine;
using VELMENIX.Social.Model;

public class GDPRManager {

    private static GDPRManager g_instance;
    public static GDPRManager Instance {
        get {
            if (g_instance == null)
            {
                g_instance = new GDPRManager();
            }
            return g_instance;
        }
    }


    /// <summary>
    /// When DebugTools is on, the debug value replaces the stored consent.
    /// </summary>
    public bool GetIsConsentAccepted()
    {
        bool flag = BxWrapper.Instance.isConsentAccepted();
        if (Main.Instance.DebugTools)
        {
            flag = Main.Instance.DebugGDPR_isConsentAccepted;
        }
        return flag;
    }
    public void SaveConsentAccepted(bool valor)
    {

        BxWrapper.Instance.saveConsentAccepted(valor);

    }

    public void ShowConsentPromp()
    {
        GameObject uiGDPRConcent = GuiManager.Instance.AddGui("UiGDPRConcent");
        uiGDPRConcent.GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtRevokeConsent"), Language.LanguageSettings.GetString("txtRevokeDesc"), delegate (bool a)
         {
             if (a)
             {
                 this.ClearUserData(delegate ()
                 {
                     Debug.Log("UiGDPRConcent Revoked");

                     BxWrapper.Instance.saveConsentAccepted(false);

                     // In debug builds the app quits right after revocation.
                     if (Main.Instance.DebugTools)
                     {
                         Application.Quit();
                     }
                 });
             }
             else {
                 Debug.Log("UiGDPRConcent NO Revoked");

             }
         });
    }

    public void ClearUserData(Action callback)
    {
        Configuration.Instance.SetPlayerName("NoName");

        FirebaseManager.Instance.Disable();
        GooglePlayServicesHandler.Instance.SingOut();

        // The Facebook id is captured before LogOut; the server cleanup below looks the player up
        // by it.
        string fbId = FacebookManagerRTTM.Instance.userLocalId;

        FacebookManagerRTTM.Instance.LogOut();

        // The bool result from the server cleanup is ignored; the caller is told only that cleanup
        // finished.
        ClearWebServiceData(fbId, delegate (bool a)
        {
            callback();
        });
    }

    private void ClearWebServiceData(string fbId, Action<bool> callback)
    {

        ChallengesWebService cs = Main.Instance.ChallengesWebService;

        string playerId = Configuration.Instance.GetLocalBxPlayerId();

        // Server data is removed only when both a local player id and a Facebook id exist.
        // Otherwise, or if authentication fails, the callback gets true at once. On the success
        // path the callback is passed on to RemovePlayerData.
        if (playerId != string.Empty && fbId != string.Empty)
        {

            cs.Authenticate(fbId, delegate (bool logged)
            {
                if (logged)
                {
                    cs.GetPlayerByFacebookId(fbId, delegate (Player player)
                    {
                    cs.RemovePlayerData(player, callback);

                    });
                }
                else
                {
                    if (callback != null)
                        callback(true);
                }
            });
        }
        else
        {
            if (callback != null)
                callback(true);
        }
    }



}
