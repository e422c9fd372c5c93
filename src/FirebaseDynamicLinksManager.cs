/*
 * Handles Firebase dynamic links both ways. Init subscribes to incoming links: the received URL is
 * kept in Url, its "id" query value goes to Configuration, challenge mode is set and an analytics
 * event is sent. CreateLongDynamicLink builds link components from a configured base URL plus a
 * user id, then asks for a short link asynchronously and shares it as text with a localized
 * message.
 */
using UnityEngine;

using Firebase.DynamicLinks;

public class FirebaseDynamicLinksManager : MonoBehaviour
{
    DynamicLinkComponents _components;
    string _url;
    bool _initialized;

    public string Url
    {
        get { return _url; }
        set { _url = value; }
    }

    public void Init()
    {
        _initialized = true;
        // OnDestroy unsubscribes only if this ran, keeping the static event free of handlers from
        // destroyed objects.
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }

    // Display the dynamic link received by the application.
    void OnDynamicLink(object sender, System.EventArgs args)
    {
        if (_initialized)
        {
            ReceivedDynamicLinkEventArgs receiveArgs = args as ReceivedDynamicLinkEventArgs;
            Debug.Log("Received dynamic link " + receiveArgs.ReceivedDynamicLink.Url.OriginalString);
            _url = receiveArgs.ReceivedDynamicLink.Url.OriginalString;

            // Takes the "id" parameter from the received URL, the same value CreateLongDynamicLink
            // appends as the user id.
            string linkId = Configuration.Instance.GetParameterFromURL("id", _url);
            Configuration.Instance.AddDynamicLinkId(linkId);
            Configuration.Instance.SetChallengeModeXDeeplink();

            FirebaseManager.Instance.Analytics.SendEvent("ChallengesAcceptedInvite");
        }
    }

    void OnDestroy()
    {
        if (_initialized)
        {
            DynamicLinks.DynamicLinkReceived -= OnDynamicLink;
        }
    }

    public void CreateLongDynamicLink(string pUserId, string pTitle, string pDescription)
    {
        if (_initialized)
        {
            // The base URL comes from the "dynamic_link" property, with a built-in default, and
            // the user id is appended directly, so the base must end ready for a value.
            string URL = BxWrapper.Instance.GetStringProperty("dynamic_link", "http://milarel.com/moto?id=") + pUserId;
            _components = new DynamicLinkComponents(new System.Uri(URL), "r552a.app.goo.gl")
            {
                AndroidParameters = new AndroidParameters("com.quanetor.mototrafficrace2")
            };

            createShortDynamicLink();
        }
    }

    void createShortDynamicLink()
    {
        if (_initialized)
        {
            DynamicLinkOptions options = new DynamicLinkOptions
            {
                PathLength = DynamicLinkPathLength.Unguessable,
            };

            // The continuation is scheduled on the caller's synchronization context so that
            // continueWithTask, which uses Unity APIs, runs back on that thread; this needs a
            // current context, such as Unity's main thread.
            DynamicLinks.GetShortLinkAsync(_components, options).ContinueWith(task => { continueWithTask(task); }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    void continueWithTask(System.Threading.Tasks.Task<ShortDynamicLink> task)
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

        // Short Link created successfully.
        ShortDynamicLink ShortLink = task.Result;
        Debug.LogFormat("Generated short link {0}", ShortLink.Url.AbsolutePath);

        // The localized text receives the player name at {0}, and the short URL is appended after
        // a space.
        string shareText = string.Format(Language.LanguageSettings.GetString("txtShareDynamicLinkText"), Configuration.Instance.GetPlayerName()) + " " + ShortLink.Url;

        BxNativeShare.GetInstance().ShareText("Moto Traffic Race 2", shareText);

        FirebaseManager.Instance.Analytics.SendEvent("ChallengesInvite");
    }
}
