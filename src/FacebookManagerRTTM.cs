/*
 * A concrete manager for RTTMUserData that adds a shared instance found in the scene and a Login
 * that skips the SDK when the player is already logged in.
 */
using Facebook.Unity;
using System;
using UnityEngine;

public class FacebookManagerRTTM : FacebookManager<RTTMUserData>
{
    static FacebookManagerRTTM _instance;

    #region Properties
    /// <summary>
    /// Found with FindObjectOfType on first use and cached; it stays null while no such component
    /// exists, and the lookup is repeated on each later access until one is found.
    /// </summary>
    public static FacebookManagerRTTM Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<FacebookManagerRTTM>();
            return _instance;
        }
    }
    #endregion

    #region Login and Register

    public override void Login(Action<ILoginResult> callback)
    {
        if (_initialized)
        {
            if (isPlayerLogged) // Already logged!!
            {
                callback(null);
            }
            else
            {
                base.Login(delegate (ILoginResult a)
                {
                    if (callback != null)
                        callback(a);
                });
            }
        }
        else if (callback != null)
            callback(null);
    }
    #endregion
}

[Serializable]
public class RTTMUserData : AUserData
{
}
