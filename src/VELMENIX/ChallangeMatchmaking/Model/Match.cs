/*
 * Plain data holder for a single match: its id, opaque raw data, a filter bitmask, its creation
 * time and the Player who created it.
 */
using System;
using VELMENIX.Social.Model;

namespace VELMENIX.ChallangeMatchmaking.Model {
    public class Match {
        public Match() {

        }

        #region Core Model
        public string MatchId { get; set; }
        public string RawData { get; set; }
        public long FilterBitmask { get; set; }
        public DateTime CreationDate { get; set; }
        #endregion

        #region Ext Data
        public Player Creator { get; set; }
        #endregion
    }
}
