using System.Collections.Generic;

namespace VELMENIX.Social.Model {
    /// <summary>
    /// Platform ids for a player, stored by platform name such as "facebook" or "gplus".
    /// </summary>
    public class PlayerPlatformIdCollection {
        public PlayerPlatformIdCollection()
            : this(new Dictionary<string, string>()) {
        }

        public PlayerPlatformIdCollection(IDictionary<string, string> collection) {
            // Copies the given dictionary, so later changes to the caller's dictionary do not
            // reach this object. A null argument throws.
            this.Ids = new Dictionary<string, string>(collection);
        }

        #region Core Model
        /// <summary>
        /// Key-Value pairs of <Platform, Platform Player Id>
        /// </summary>
        /// <returns>The ids.</returns>
        public Dictionary<string, string> Ids {
            get;
            set;
        }
        #endregion

        #region Cross-Platform Model
        /// <summary>
        /// Facebook specifics.
        /// This is the facebook id that the player has, in order to
        /// get the result of the friend list from Facebook.
        /// </summary>
        public string FacebookId {
            // Returns null when no Facebook id is stored.
            get {
                string fbId;
                this.Ids.TryGetValue("facebook", out fbId);
                return fbId;
            }
            set {
                // Setting the value adds the key, so assigning null leaves a "facebook" entry that
                // counts toward Ids.Count and Equals.
                this.Ids["facebook"] = value;
            }
        }

        public string GooglePlus {
            get {
                string gplusId;
                this.Ids.TryGetValue("gplus", out gplusId);
                return gplusId;
            }
            set {
                this.Ids["gplus"] = value;
            }
        }
        #endregion

        /// <summary>
        /// Equal when both hold the same keys with the same values, whatever the order they were
        /// added in. A null value stored here throws when compared.
        /// </summary>
        public bool Equals(PlayerPlatformIdCollection other) {
            if(base.Equals(other))
                return true;
            if(this.Ids.Count != other.Ids.Count)
                return false;

            foreach(KeyValuePair<string, string> pair in this.Ids) {
                string otherValue;
                if(other.Ids.TryGetValue(pair.Key, out otherValue)) {
                    if(!otherValue.Equals(pair.Value))
                        return false;
                } else {
                    // The other object doesn't have the key, objects are not equal.
                    return false;
                }
            }
            return true;
        }
    }
}
