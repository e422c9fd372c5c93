using System.Collections.Generic;

namespace VELMENIX.Social.Model {
    /// <summary>
    /// Representation of a friend list. It is a special container for a list of
    /// Player reffering to the friends of a player.
    /// </summary>
    public class FriendList {
        /// <summary>
        /// Starts empty, so Players is never null for a newly built list.
        /// </summary>
        public FriendList() {
            this.Count = 0;
            this.Players = new Dictionary<string, Player>();
        }

        #region Core Model
        /// <summary>
        /// Count is set separately from Players and is not kept in step with Players.Count.
        /// </summary>
        public int Count {
            get;
            set;
        }
        public Dictionary<string, Player> Players {
            get;
            set;
        }
        #endregion
    }
}
