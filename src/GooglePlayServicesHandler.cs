/*
 * Scene singleton giving access to Play Games features. It owns the events and achievements
 * helpers, holds a serialized player-stats component, and runs initialization and sign-in. Init
 * must run first; a Login before Init answers false at once. Callers that arrive while a login is
 * pending are merged into one multicast delegate, and whichever finishes first, the authentication
 * callback or the CheckTimeuot coroutine after _timeout seconds, calls it once and clears it.
 * SingOut resets the local sign-in state and records the login as cancelled in Configuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Events;
// usually for handling achievements and leaderboard
using UnityEngine.SocialPlatforms;
// usually for the saved game
using GooglePlayGames.BasicApi.SavedGame;


public class GooglePlayServicesHandler : MonoBehaviour {

    public delegate void LoginDelegate (bool successful);

    /// <summary>
    /// Set by the first Awake; Instance returns null until then.
    /// </summary>
    private static GooglePlayServicesHandler s_instance = null;
    private GooglePlayServicesEvents _events = new GooglePlayServicesEvents();
    private GooglePlayServicesAchievements _Achievements = new GooglePlayServicesAchievements();
	[SerializeField]
	private GooglePlayServicesPlayerStats _PlayerStats;

    [SerializeField]
    private bool _debug = true;

    [SerializeField]
    private float _timeout = 15;
    private bool _Editorlogued = false;
    /// <summary>
    /// Seconds since the current login wait began; _waiting stays true while a login result is
    /// pending.
    /// </summary>
    private float _timer;
    private bool _waiting = false;

    public GooglePlayServicesEvents Events {
		get {
			return _events;
		}
	}


	public GooglePlayServicesPlayerStats PlayerStats {
		get {
			return _PlayerStats;
		}
	}


	public GooglePlayServicesAchievements Achievements {
		get {
			return _Achievements;
		}
	}

	public static GooglePlayServicesHandler Instance {
		get {
            if (s_instance == null)
            {
            }
			return(s_instance);
		}
	}

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        else {
            // Later copies destroy their whole GameObject, so only the first handler survives.
            Destroy(gameObject);
        }
    }




    
    /// <summary>
    /// Set true as soon as an attempt starts, not only on success, so a second Login during an
    /// attempt does not start another one. It is reset on failure and on sign-out.
    /// </summary>
    private bool _autenticated = false;


    public bool Logued {
		get {
			return (Social.Active.localUser.authenticated);
		}
	}

    /// <summary>
    /// StopAllCoroutines ends any earlier timeout loop before a fresh one starts with the timer at
    /// zero.
    /// </summary>
    private void InitTimeout()
    {
        _timer = 0; 
        _waiting = true;
        StopAllCoroutines();
        StartCoroutine(CheckTimeuot());
    }

    IEnumerator CheckTimeuot() {

        while (_waiting)
        {
            _timer += Time.deltaTime;

            // For example, with _timeout 15, about 15 seconds without a result gives the callbacks
            // false. A later authentication result then finds _waiting false and notifies no one.
            if (_timer > _timeout)
            {
                if (_Ext_LoginCallback != null)
                {
                    _Ext_LoginCallback(false);
                    _Ext_LoginCallback = null;
                }
                _waiting = false;
            }

            yield return null;
        }
    }
    private LoginDelegate _Ext_LoginCallback;

    

    private bool _initialized = false;

	public void Login(LoginDelegate pCallback){
        if (_initialized)
        {
            // While a login is pending, the new callback is added to the waiting ones; otherwise
            // it replaces any old delegate.
            _Ext_LoginCallback = _waiting ? _Ext_LoginCallback + pCallback : pCallback;

            if (!_autenticated)
            {
                InitTimeout();

                Autenticate();
            }
            else
            {
                // Already authenticated with nothing pending means an immediate true. If a wait is
                // pending, the callback was added above and gets the pending result.
                if (pCallback != null && !_waiting)
                {
                    pCallback(true);
                }
            }
        }
        else {
            if (pCallback != null)
            {
                pCallback(false);
            }
        }
    }
    private void Autenticate() {
        if (_initialized)
        {
            // The platform is asked first, so an existing sign-in skips Authenticate and reports
            // true at once.
            _autenticated = Social.Active.localUser.authenticated;
            if (!_autenticated)
            {
                // Marked before the asynchronous call so Login treats the attempt as under way.
                _autenticated = true;
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
                    (bool success) =>
                    {

                        Debug.Log(" PlayGamesPlatform.Instance.Authenticate() callback");
                        if (success)
                        {
                            Debug.Log("Social.localUser.Authenticate()");
                            _Editorlogued = true;
                            Configuration.Instance.Gps.setGPSLoginCanceled(false);
                        }
                        else
                        {
                            Debug.Log("Social.localUser.Authenticate() error");
                            _autenticated = false;
                            Configuration.Instance.Gps.setGPSLoginCanceled(true);
                        }


                        if (_waiting)
                        {
                            _waiting = false;
                            if (_Ext_LoginCallback != null)
                            {
                                _Ext_LoginCallback(success);
                                _Ext_LoginCallback = null;
                            }
                        }
                    
                    });
            }
            else
            {
                _waiting = false;
                if (_Ext_LoginCallback != null)
                {
                    _Ext_LoginCallback(true);
                    _Ext_LoginCallback = null;
                }
            }

        }

    }




    void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept)
    {

    }

    /// <summary>
    /// Runs only once. Saved games are enabled in the configuration because GooglePlayServicesCloud
    /// uses PlayGamesPlatform.Instance.SavedGame, and Activate makes Play Games the Social.Active
    /// platform that the Social calls in this code go through.
    /// </summary>
    public void Init() {

        if (!_initialized) {

            _initialized = true;

            Debug.Log("PlayGamesPlatform.InitializeInstance(config);");

            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

            PlayGamesPlatform.InitializeInstance(config);

            // recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;

            // Activate the Google Play _game services
            PlayGamesPlatform.Activate();

        }

    }

    public void SingOut() {

        if (_initialized)
        {
            Debug.Log("SingOut");
            Configuration.Instance.Gps.setGPSLoginCanceled(true);
            _Editorlogued = false;
            _autenticated = false;
            PlayGamesPlatform.Instance.SignOut();
        }

    }

    public void ShowPrivacyPolicy()
    {
        // The URL comes from a remote property, with a built-in default when none is set.
        Application.OpenURL(BxWrapper.Instance.GetStringProperty("url_privacy_policy", "https://privacy.example/privacy-policy/"));
    }

	/// <summary>
	/// Returns an empty string when no user is signed in.
	/// </summary>
	public string getUserName(){

		string name = string.Empty;
		if (Social.Active.localUser.authenticated) {
				name = PlayGamesPlatform.Instance.GetUserDisplayName ();
		}

		return (name);
	}


}
