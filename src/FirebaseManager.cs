/*
 * Keeps one scene-wide instance holding the messaging, analytics and dynamic link components, and
 * starts them once Firebase dependencies are confirmed. The callback passed to Init runs whether
 * or not the dependencies were available.
 */
using UnityEngine;

using Firebase;

public class FirebaseManager : MonoBehaviour {

    private static FirebaseManager _instance;

    public static FirebaseManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first Awake claims the instance; any later copy destroys its whole GameObject. Instance
    /// is null until some Awake has run.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public FirebaseMessagingManager Messaging;
    public FirebaseAnalyticsManager Analytics;
    public FirebaseDynamicLinksManager DynamicLinks;

    /// <summary>
    /// Only analytics is switched off; messaging and dynamic links keep their handlers.
    /// </summary>
    public void Disable()
    {
        Analytics.Disable();
    }

    public void Init(System.Action callback)
    {
        // No scheduler is given here, unlike the dynamic link continuation, so InitializeFirebase
        // and the callback are not tied to the calling thread's context.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            Firebase.DependencyStatus dependencyStatus;
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError(
                  "Firebase Messaging : Could not resolve all Firebase dependencies: " + dependencyStatus);
            }

            if (callback != null)
                callback();
        });
    }

    // Handle initialization of the necessary firebase modules:
    void InitializeFirebase()
    {
        Debug.Log("FirebaseManager.Instance.Messaging.Init();");
        Messaging.Init();
        Debug.Log("FirebaseManager.Instance.Analytics.Init();");
        Analytics.Init();
        Debug.Log("FirebaseDynamicLinksManager.Init();");
        DynamicLinks.Init();
        Debug.Log("Firebase Init finished");
    }
}
