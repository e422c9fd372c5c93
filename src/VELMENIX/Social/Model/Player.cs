namespace VELMENIX.Social.Model {
    /// <summary>
    /// The id collection and friend list are created here, so neither is null on a new player.
    /// </summary>
    public class Player {
        public Player() {
            this.PlayerIdCollection = new PlayerPlatformIdCollection();
            // Starts as an empty list; nothing here fills it in.
            this.Friends = new FriendList();
        }

        #region Core Model
        /// <summary>
        /// A unique id in our game for the player, handled by us.
        /// </summary>
        public string PlayerId {
            get;
            set;
        }

        /// <summary>
        /// A Player platform id collection
        /// </summary>
        /// <returns>The ids.</returns>
        public PlayerPlatformIdCollection PlayerIdCollection {
            get;
            set;
        }

        /// <summary>
        /// This is the mobile device id. This is cross referenced 
        /// with the social ids when verifying the player.
        /// </summary>
        public string DeviceId {
            get;
            set;
        }

        /// <summary>
        /// A Player nickname. This is the nickname he will see and compete at challenges with.
        /// </summary>
        public string Nickname {
            get;
            set;
        }

        /// <summary>
        /// A Player custom data.
        /// </summary>
        public string Data {
            get;
            set;
        }
        #endregion

        #region Virtual Fields
        /// <summary>
        /// A list of friends that are initially not fetched and must be accessible with a method.
        /// </summary>
        public virtual FriendList Friends {
            get;
            set;
        }
        #endregion
    }
}
