/*
 * Keeps one Main object alive across scene loads and gives lazy access to scene managers. The
 * first Main to wake becomes the static instance and is kept with DontDestroyOnLoad, while any
 * later one destroys its own GameObject. Each manager property searches the loaded scenes with
 * FindObjectOfType on first use and caches the result.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    [SerializeField] bool _debugTools = false;

    GhostBikeManager _GhostBikeManager;
    ChallengesWebService _ChallengesWebService;
    StoryMode _StoryMode;
    SavedGamesManager _savedGames;

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // s_instance keeps pointing at the first Main, and this copy's OnDestroy does not
            // clear it because it is not the instance.
            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    // Singleton
    static Main s_instance = null;

    public static Main Instance
    {
        get { return s_instance; }
    }

    public bool DebugTools { get { return _debugTools; } set { _debugTools = value; } }

    public GhostBikeManager GhostBikeManager
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so the search runs again
            // after the cached manager is destroyed, for example by a scene change. The result
            // stays null while no such object exists.
            if (_GhostBikeManager == null)
            {
                _GhostBikeManager = FindObjectOfType<GhostBikeManager>();
            }
            return _GhostBikeManager;
        }
    }
    public ChallengesWebService ChallengesWebService
    {
        get
        {
            if (_ChallengesWebService == null)
            {
                _ChallengesWebService = FindObjectOfType<ChallengesWebService>();
            }
            return _ChallengesWebService;
        }
    }
    public StoryMode StoryMode
    {
        get
        {
            if (_StoryMode == null)
            {
                _StoryMode = FindObjectOfType<StoryMode>();
            }
            return _StoryMode;
        }
    }

    public SavedGamesManager SavedGames {
        get {
            if (_savedGames == null) {
                _savedGames = FindObjectOfType<SavedGamesManager>();
            }
            return _savedGames;
        }
    }

    public bool DebugGDPR_isConsentAccepted {
        get { return PlayerPrefs.GetInt("DebugGDPR_isConsentAccepted", 0) == 1; }
        // Stored as 1 or 0 in PlayerPrefs, so the value survives restarts.
        set { PlayerPrefs.SetInt("DebugGDPR_isConsentAccepted", value ? 1 : 0); }
    }
}
