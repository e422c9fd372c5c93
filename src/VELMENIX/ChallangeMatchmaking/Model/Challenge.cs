/*
 * Holds the state of one challenge between two players: each side's Player and Match, a status
 * code, a result string and free-form custom data.
 */
using System;
using VELMENIX.Social.Model;

namespace VELMENIX.ChallangeMatchmaking.Model {
    public class Challenge {
        /// <summary>
        /// Both acknowledgment flags start false, so a new challenge counts as unacknowledged by
        /// either player.
        /// </summary>
        public Challenge() {
            this.Player1AcknowledgedResult = false;
            this.Player2AcknowledgedResult = false;
        }

        #region Core Model
        public string ChallangeId { get; set; }
        public DateTime CreatedTime { get; set; }
        public int Status { get; set; }
        public string Result { get; set; }
        public Player Player1 { get; set; }
        public Player Player2 { get; set; }
        public Match Player1Match { get; set; }
        public Match Player2Match { get; set; }
        #endregion

        #region Extended Data
        public bool Player1AcknowledgedResult { get; set; }
        public bool Player2AcknowledgedResult { get; set; }
        public string CustomData { get; set; }
        #endregion
    }
}
