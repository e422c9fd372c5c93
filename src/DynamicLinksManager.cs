/*
 * Receives and creates Firebase Dynamic Links. Start checks the Firebase dependencies, fixing them
 * first if needed, and only then subscribes OnDynamicLink. That handler stores the incoming URL,
 * passes its id parameter to Configuration, logs an analytics event and switches on the deeplink
 * challenge mode. createLongDynamicLink builds link components from a configured base URL plus the
 * user id, stores them in _components and asks createShortDynamicLink for a short link. The result
 * is then shared as text through the native share sheet.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.DynamicLinks;
using System.Collections.Generic;

public class DynamicLinksManager : MonoBehaviour
{
    private DependencyStatus _dependencyStatus;
    private DynamicLinkComponents _components;

    private string _url;
    public string Url
    {
        get
        {
            return _url;
        }
        set
        {
            _url = value;
        }
    }
       
    private void Start()
    {
        _dependencyStatus = FirebaseApp.CheckDependencies();
        if (_dependencyStatus != DependencyStatus.Available)
        {
            // ContinueWith without a scheduler runs on a thread-pool thread, so the subscription
            // happens there once the dependencies resolve.
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                _dependencyStatus = FirebaseApp.CheckDependencies();
                if (_dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                        "Could not resolve all Firebase dependencies: " + _dependencyStatus);
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    private void InitializeFirebase()
    {
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }

    private void OnDynamicLink(object sender, EventArgs args)
    {
      
        var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
        Debug.Log("Received dynamic link " + dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);
        _url = dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString;

        Configuration.Instance.AddDynamicLinkId(Configuration.Instance.GetParameterFromURL("id",_url));
        Configuration.Instance.Gps.AnalyticsEvent(eAnalyticsEvent.event_multiplayer, "Configuration", eAnalyticsEvent.event_multiplayer.ToString(),"FriendsBx", "AcceptedRequest");
        Configuration.Instance.SetChallengeModeXDeeplink();

    }

    void OnDestroy()
    {
        DynamicLinks.DynamicLinkReceived -= OnDynamicLink;
    }


    public void createLongDynamicLink(string pUserId, string pTitle, string pDescription)
    {

        // The base URL is read from the dynamic_link property, with the literal as the default.
        // The user id is appended with no separator, so the base must already end with the
        // parameter name.
        string link = BxWrapper.Instance.GetStringProperty("dynamic_link", "http://milarel.example/moto?id=")+pUserId;
        
        _components = new DynamicLinkComponents(
         new System.Uri(link),
          "YOUR_DOMAIN.app.goo.gl");

        _components.AndroidParameters = new AndroidParameters("com.quanetor.mototrafficrace2");


        createShortDynamicLink();
    }

    private void createShortDynamicLink()
    {
        // Unguessable asks the service for a long random path suffix instead of the shortest
        // unique one.
        var options = new DynamicLinkOptions
        {
            PathLength = DynamicLinkPathLength.Unguessable
        };

        // FromCurrentSynchronizationContext captures Unity's main-thread context here, so
        // continueWithTask can touch Unity objects. This requires the call to be made from the
        // main thread.
        DynamicLinks.GetShortLinkAsync(_components,options).ContinueWith(continueWithTask, TaskScheduler.FromCurrentSynchronizationContext());
    }


    /// <summary>
    /// A cancelled or faulted task only logs and returns, so nothing is shared on failure.
    /// </summary>
    private void continueWithTask(Task<ShortDynamicLink> task)
    {
        if (task.IsCanceled)
        {
            Debug.LogError("GetShortLinkAsync was canceled.");
            return;
        }

        if (task.IsFaulted)
        {
            Debug.LogError("GetShortLinkAsync encountered an error: " + task.Exception);
            return;
        }

        // Short Link has been created.
        ShortDynamicLink shortLink = task.Result;
        Debug.LogFormat("Generated short link {0}", shortLink.Url.AbsolutePath);
        // The localized template gets the player name at its {0} placeholder, and the full short
        // URL is appended after a space.
        string text = string.Format(Language.LanguageSettings.GetString("txtShareDynamicLinkText"), Configuration.Instance.GetPlayerName()) + " " + shortLink.Url.ToString();
        BxNativeShare.GetInstance().ShareText("Moto Traffic Race 2", text);
        List<string> warnings = new List<string>(shortLink.Warnings);
    }
}
