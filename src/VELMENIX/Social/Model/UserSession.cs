using System;

namespace VELMENIX.Social.Model {

    /// <summary>
    /// Representation of a User Session object.
    /// This is what the server gets when a successful authentication
    /// takes place.
    /// </summary>
    public class UserSession {
        /// <summary>
        /// Set when the session is built and again by Start(); this is the base for Elapsed.
        /// </summary>
        private DateTime startedTimestamp;

        public UserSession() {
            this.startedTimestamp = DateTime.UtcNow;
        }

        #region Core Model
        /// <summary>
        /// Gets the time instance when the User Session was created.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime CreationDate {
            get;
            set;
        }

        /// <summary>
        /// Gets a reference to the <code>Player</code> that established this session.
        /// </summary>
        /// <value>The player.</value>
        public Player Player {
            get;
            set;
        }

        /// <summary>
        /// Gets the user key.
        /// </summary>
        /// <value>The key.</value>
        public string Key {
            get;
            set;
        }

        /// <summary>
        /// Gets the user token.
        /// </summary>
        /// <value>The token.</value>
        public string Token {
            get;
            set;
        }

        /// <summary>
        /// Gets the duration for the session. The Session is deemed expired once
        /// <code>Duration</code> has passed since <code>CreationDate</code>.
        /// </summary>
        /// <value>The duration.</value>
        public TimeSpan Duration {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Measured from the last Start() call, not from CreationDate.
        /// </summary>
        public TimeSpan Elapsed {
            get {
                return DateTime.UtcNow - this.startedTimestamp;
            }
        }

        /// <summary>
        /// Measured from CreationDate plus Duration against UTC now, so CreationDate must be in
        /// UTC. If left at its default the session counts as expired unless Duration is very large.
        /// </summary>
        public bool IsExpired() {
            return this.CreationDate.Add(Duration) < DateTime.UtcNow;
        }

        /// <summary>
        /// Start the specified session update.
        /// </summary>
        public void Start() {
            this.startedTimestamp = DateTime.UtcNow;
        }
    }
}
