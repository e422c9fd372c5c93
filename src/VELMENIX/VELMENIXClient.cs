/*
 * Scene-level entry point that gathers the HTTP client components on its GameObject and gives each
 * the same UserSession. Awake caches the clients, instance locates this object once, and
 * AcceptSession must be called after authentication and before any client request that checks its
 * session.
 */
using UnityEngine;
using VELMENIX.Social.Model;
using VELMENIX.ChallangeMatchmaking;
using VELMENIX.ChallangeMatchmaking.Model;

namespace VELMENIX {
    /// <summary>
    /// RequireComponent makes Unity add these five clients alongside this one;
    /// NotificationsHttpClient is not listed, so it may be absent.
    /// </summary>
    [RequireComponent(typeof(VELMENIX.Social.MultiPlatformAuthClient))]
    [RequireComponent(typeof(VELMENIX.Social.FriendHttpClient))]
    [RequireComponent(typeof(VELMENIX.Social.PlayerHttpClient))]
    [RequireComponent(typeof(VELMENIX.ChallangeMatchmaking.ChallengeHttpClient))]
    [RequireComponent(typeof(VELMENIX.ChallangeMatchmaking.MatchHttpClient))]
    public class VELMENIXClient : MonoBehaviour {
        private static VELMENIXClient m_instance;

        /// <summary>
        /// Found lazily with FindObjectOfType and cached afterwards. Returns null if the scene has
        /// no VELMENIXClient.
        /// </summary>
        public static VELMENIXClient instance {
            get {
                // Unity's overloaded null comparison also treats a destroyed instance as null,
                // which triggers a new search.
                if(m_instance == null) {
                    m_instance = FindObjectOfType<VELMENIXClient>();
                }
                return m_instance;
            }
        }

        public ChallengeHttpClient challenges { get; set; }
        public MatchHttpClient matches { get; set; }
        public VELMENIX.Social.MultiPlatformAuthClient authentication { get; set; }
        public VELMENIX.Social.PlayerHttpClient players { get; set; }
        public VELMENIX.Social.FriendHttpClient friends { get; set; }
        public NotificationsHttpClient notifications { get; set; }

        /// <summary>
        /// Caching in Awake fills these properties before other scripts' Start methods run.
        /// </summary>
        private void Awake() {
            this.challenges = this.GetComponent<ChallengeHttpClient>();
            this.matches = this.GetComponent<MatchHttpClient>();
            this.authentication = this.GetComponent<VELMENIX.Social.MultiPlatformAuthClient>();
            this.players = this.GetComponent<VELMENIX.Social.PlayerHttpClient>();
            this.friends = this.GetComponent<VELMENIX.Social.FriendHttpClient>();
            this.notifications = this.GetComponent<VELMENIX.ChallangeMatchmaking.NotificationsHttpClient>();
        }

        /// <summary>
        /// Call to setup all clients with session data.
        /// </summary>
        /// <param name="session"></param>
        public void AcceptSession(UserSession session) {
            this.challenges.session = session;
            // Only the notifications client is guarded, because it is the one component
            // GetComponent may not find.
            if(this.notifications != null) {
                this.notifications.session = session;
            }
            this.matches.session = session;
            this.authentication.session = session;
            this.players.session = session;
            this.friends.session = session;
        }
    }
}
