/*
 * Wraps the Facebook Unity SDK for a user type T: it starts the SDK, logs in with read
 * permissions, and issues Graph API calls for app requests, names, pictures, friends and photo
 * posts. Init must run first, because nearly every method checks _initialized and otherwise does
 * nothing or passes null to its callback. Login sets the local user, the _logged flag and a
 * "FB_Logged" PlayerPrefs value, and that value makes the next Init log in again on its own.
 * GetUserFriendsData fills m_usersCache, and GetUserPicture reads from it, so pictures of friends
 * can only be loaded after the friends list has been fetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;
using UnityEngine.SceneManagement;
using VELMENIX.Util;

/// <summary>
/// The new() constraint lets the manager build a user object with new T(), both for the local user
/// at login and for each friend.
/// </summary>
[Serializable]
public class FacebookManager<T> : MonoBehaviour where T : AUserData, new()
{
    /// <summary>
    /// Joined with the id of an uploaded photo in PublishPhoto to form the link posted to the feed.
    /// </summary>
    private const string FBLink = "https://www.facebook.com/photo.php?fbid=";
    #region Members

    /// <summary>
    /// Passed to FB.LogInWithReadPermissions by Login.
    /// </summary>
    private List<string> m_readPermissions;
    private List<string> m_writePermissions;

    #endregion
    /// <summary>
    /// Fills the permission lists and creates an empty user cache before any other member can use
    /// them.
    /// </summary>
    public FacebookManager()
    {
        m_readPermissions = new List<string> { "public_profile", "user_friends" };
        m_writePermissions = new List<string> { "publish_actions" };
        m_usersCache = new Dictionary<string, T>();
    }

    /// <summary>
    /// Needs both the SDK session and this manager's own _logged flag, so a session the SDK holds
    /// before Login has completed here does not count.
    /// </summary>
    public virtual bool isPlayerLogged
    {
        get
        {
            return FB.IsLoggedIn && _logged;
        }
    }

    private T m_localUser;
    public T localUser
    {
        get { return m_localUser; }
    }
    /// <summary>
    /// Returns an empty string while no local user exists, which lets GetUserPicture call Equals on
    /// it without a null check.
    /// </summary>
    public virtual string userLocalId
    {
        get
        {
            string result = string.Empty;
            if (m_localUser != null)
                result = m_localUser.userId;

            return result;
        }
    }

    /// <summary>
    /// Maps user id to user object. Entries are only added, by GetUserFriendsData, so a stored
    /// picture stays with its user between calls.
    /// </summary>
    IDictionary<string, T> m_usersCache;

    #region Main Members

    /// <summary>
    /// Init Facebook Manager
    /// </summary>
    public void Init()
    {
        // Both branches end with ActivateApp and CheckLogin. On a first start they run in
        // InitCallback after the asynchronous init; if the SDK is already up they run at once.
        if (!FB.IsInitialized)
            FB.Init(InitCallback, OnHideUnity,null);
        else
        {
            _initialized = true;
            FB.ActivateApp();
            CheckLogin();
        }
    }

    private void CheckLogin()
    {
        // Login writes 1 here and LogOut writes 0; a stored 1 triggers a silent login with no
        // callback.
        if (PlayerPrefs.GetInt("FB_Logged", 0) == 1)
        {
            Login(null);
        }
    }

    protected bool _initialized;
    private bool _logged;

    #endregion

    #region Login and Register

    /// <summary>
    /// _initialized is set before FB.IsInitialized is checked, so it is true even when the SDK
    /// failed to start, and only the log line marks that case.
    /// </summary>
    private void InitCallback()
    {
        _initialized = true;
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            CheckLogin();

        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// The callback gets the raw login response whether the login worked or not. A successful login
    /// replaces m_localUser with a new T, so any picture stored on the previous local user is
    /// dropped.
    /// </summary>
    public virtual void Login(Action<ILoginResult> callback)
    {
        if (_initialized)
        {
            FB.LogInWithReadPermissions(m_readPermissions, delegate (ILoginResult response) {
                // Success is judged by FB.IsLoggedIn rather than by the response, so a cancelled
                // or failed login leaves the user, the flag and the PlayerPrefs value unchanged.
                if (FB.IsLoggedIn)
                {
                    m_localUser = new T();
                    m_localUser.SetUserId(AccessToken.CurrentAccessToken.UserId);
                    PlayerPrefs.SetInt("FB_Logged", 1);
                    _logged = true;
                }
                if (callback != null)
                    callback(response);
            });
        }
        else
            callback(null);
    }

    public void LogOut()
    {
        // Acts only when this manager considers itself logged in. m_localUser is kept after
        // logout.
        if (_initialized && _logged)
        {
            _logged = false;
            FB.LogOut();
            PlayerPrefs.SetInt("FB_Logged", 0);
        }
    }

    #endregion

    #region Publish and Request

    public void SendRequest(string pMessage, string pUserId, Action<IGraphResult> callback)
    {
        if (_initialized)
        {
            // The message is URL-escaped while the recipient id is appended as given. The callback
            // gets the Graph response, or null when the SDK is not initialized.
            FB.API("me/apprequests?message=" + Uri.EscapeDataString(pMessage) + "&to=" + pUserId, HttpMethod.POST, delegate (IGraphResult response)
            {
                Debug.Log("response.Error = -" + response.Error + "-");
                Debug.LogFormat("*** Player Invite {0} ***", response.RawResult);
                callback(response);
            },null);
        }
        else
            callback(null);
    }

    //Traer los requests no respondidos
    public void GetFriendsRequests()
    {
        if (_initialized)
        {
            // Only logs the response; there is no callback to pass it on.
            FB.API("/me/apprequests", HttpMethod.GET, delegate (IGraphResult response)
            {
                Debug.Log("response.Error = -" + response.Error + "-");
                Debug.LogFormat("*** Player Get Requests {0} ***", response.RawResult);
            },null);
        }
    }

    public void Share(string pTitle, string pDescription, Action<IShareResult> callback)
    {
        if (_initialized)
        {
            // Shares a fixed store link with the given title and description; when not initialized
            // the callback is never called.
            FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=com.quanetor.mototrafficrace2"), pTitle, pDescription, null, delegate (IShareResult result)
            {
                callback(result);
            });
        }
    }

    public void SendRequest()
    {
        if (_initialized)
        {
            IAppRequestResult result = null;

            // Opens the SDK's app request dialog with a fixed message, no filters and no recipient
            // limit.
            FB.AppRequest(
                "RTTM2",
                filters: null,
                excludeIds: null,
                maxRecipients: null,
                data: string.Empty,
                title: string.Empty,
                callback: r => { result = r; }
                );
        }
    }

    #endregion

    #region GetPicture

    /// <summary>
    /// Looks up the user in the local user and then the cache; an id found in neither gets null and
    /// no network call. The first request downloads a 128x128 picture and stores it with
    /// SetTexture, and later calls return that stored texture. If the SDK is not initialized the
    /// callback is never invoked.
    /// </summary>
    public virtual void GetUserPicture(string userId, Action<Texture2D> callback)
    {
        if (_initialized)
        {
            if (FB.IsLoggedIn)
            {
                T user = null;
                // Example: with local id "123", a request for "123" uses localUser, "456" is used
                // only if a friends fetch cached it, and any other id yields null.
                if (userLocalId.Equals(userId))
                {
                    user = localUser;
                }
                else if (m_usersCache.ContainsKey(userId))
                {
                    user = m_usersCache[userId];
                }

                if (user != null)
                {
                    // If doesnt have the userPicture
                    if (user.userPicture == null)
                    {

                        // The string has no format placeholders, so this is plain concatenation of
                        // the user id into the picture path.
                        var query = string.Format("/" + userId + "/picture?g&width=128&height=128");
                        FB.API(query, HttpMethod.GET, delegate (IGraphResult response) {

                            // A missing texture counts as failure even when no error is reported.
                            if (response.Error == null && response.Texture != null)
                            {
                                user.SetTexture(response.Texture);

                                if (callback != null)
                                    callback(user.userPicture);
                            }
                            else
                            {
                                if (callback != null)
                                    callback(null);
                            }
                        },null);
                    }
                    else // With the userPicture returns the Texture2D created previously
                    {
                        if (callback != null)
                            callback(user.userPicture);
                    }

                }
                else
                {
                    if (callback != null)
                        callback(null);
                }
            }
            else
            {
                if (callback != null)
                    callback(null);
            }
        }
    }

    #endregion

    /// <summary>
    /// Calls back only on success; on an error, or when not initialized or not logged in, the
    /// callback is never called.
    /// </summary>
    public virtual void GetUserName(string userId, Action<string> callback)
    {
        if (_initialized && FB.IsLoggedIn)
        {
            string query = string.Format("/{0}/?fields=name", userId);

            FB.API(query, HttpMethod.GET, delegate (IGraphResult response)
            {
                if (response.Error == null)
                {
                    callback((string)response.ResultDictionary["name"]);
                }
            },null);
        }
    }


    /// <summary>
    /// The callback gets the whole cache, not only the friends in this response. Example: if the
    /// cache holds A and the response lists A and B, the callback receives A and B, with A still
    /// the earlier object. Failures and the not-logged-in case pass an empty list.
    /// </summary>
    public virtual void GetUserFriendsData(Action<IList<T>> callback)
    {
        if (_initialized)
        {
            List<T> dataResult = new List<T>();

            if (isPlayerLogged)
            {

                FB.API("/me/friends", HttpMethod.GET, delegate (IGraphResult response)
                {
                    // A null or empty error string is treated as success.
                    if (string.IsNullOrEmpty(response.Error))
                    {
                        Debug.Log("response.Error = -" + response.Error + "-");
                        Debug.LogFormat("*** Get Player Friends {0} ***", response.RawResult);
                        // Expects "data" to be a list of dictionaries, each with an "id" string.
                        var friendsResultList = (List<object>)response.ResultDictionary["data"];

                        Debug.Log(friendsResultList.Count);

                        for (int i = 0; i < (friendsResultList.Count); i++)
                        {
                            var user_info = friendsResultList[i] as IDictionary;
                            string userIdK = (string)user_info["id"];

                            T item = new T();
                            item.SetUserId(userIdK);
                            // A known id keeps its existing cached object, so a picture already
                            // loaded survives, and the new item is discarded.
                            if (!this.m_usersCache.ContainsKey(userIdK))
                                this.m_usersCache.Add(item.userId, item);
                        }
                        // Order follows the dictionary's enumeration, not the order of the
                        // response.
                        dataResult.AddRange(this.m_usersCache.Values);

                        if (callback != null)
                            callback(dataResult);
                    }
                    else
                    {
                        if (callback != null)
                            callback(dataResult);
                    }
                });
            }
            else
            {
                if (callback != null)
                    callback(dataResult);
            }
        }
    }

    /// <summary>
    /// Uploads the image form to /me/photos, reads the new photo id, then posts the message and a
    /// link to that photo on the feed. Without the publish_actions permission it asks for it first
    /// and, if granted, calls itself again, which now takes the upload path.
    /// </summary>
    public void PublishPhoto(string message, WWWForm image, Action<bool> callback)
    {
        if (_initialized)
        {
            if (FB.IsLoggedIn)
            {
                if (HavePublishActions())
                {
                    Debug.Log("this.HavePublishActions()");
                    FB.API("/me/photos?no_story=false", HttpMethod.POST, delegate (IGraphResult response)
                    {
                        Debug.Log("/me/photos?no_story=false");

                        // Only a cancelled or failed feed post turns this to false; the upload
                        // response is read just for its id.
                        bool result = true;
                        string photoId = string.Empty;
                        Facebook.Unity.Utilities.TryGetValue<string>(response.ResultDictionary, "id", out photoId);

                        var postParameters = new Dictionary<string, string>()
                        {
                            {"message", message},
                            {"link", FBLink+ photoId }
                        };

                        FB.API("/me/feed", HttpMethod.POST, delegate (IGraphResult shareResponse)
                        {
                            Debug.Log("/me/feed");
                            if (shareResponse.Cancelled || shareResponse.Error != null)
                            {
                                // Removes the uploaded photo when the feed post fails, with no
                                // callback, so a failed share leaves no stray photo.
                                FB.API("/" + photoId, HttpMethod.DELETE, null,null);
                                result = false;
                                Debug.Log("shareResponse.Error: " + shareResponse.Error);
                            }

                            if (callback != null)
                                callback(result);
                        }, postParameters);
                    }, image);
                }
                else
                {
                    PromptForPublish(delegate (bool success) {

                        Debug.Log("PromptForPublish((success) " + success);
                        if (success)
                        {
                            PublishPhoto(message, image, delegate (bool result)
                            {
                                callback(result);
                            });
                        }
                        else
                        {
                            callback(false);
                        }
                    });
                }
            }
        }
    }
    #region Private Methods
    /// <summary>
    /// True only when logged in and the current token lists publish_actions.
    /// </summary>
    private bool HavePublishActions()
    {
        return FB.IsLoggedIn && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions") ? true : false;
    } 

    /// <summary>
    /// Whether permission was granted is read from the token's permissions after the login attempt,
    /// not from the response.
    /// </summary>
    private void PromptForPublish(Action<bool> callback = null)
    {
        var permissions = new List<string>() { "publish_actions" };
        FB.LogInWithPublishPermissions(permissions, delegate (ILoginResult response) {
            Debug.Log("LogInWithPublishPermissions result : " + response.RawResult);
            bool result = false;
            if (HavePublishActions())
            {
                result = true;
            }
            if (callback != null)
                callback(result);

        });
    }
    #endregion
}
