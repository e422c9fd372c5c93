/*
 * Tallies head-to-head results between two players, storing only draws and each player's
 * victories. Each defeat count is a view onto the opponent's victory count, so logging a defeat
 * and logging the matching victory change the same counter.
 */
using System;
using VELMENIX.Social.Model;

namespace VELMENIX.ChallangeMatchmaking.Model {
    public class ChallengeStats {
        public ChallengeStats() {

        }

        #region Part Data
        public Player Player1 { get; set; }
        public Player Player2 { get; set; }
        #endregion

        #region Score Data
        public uint TotalMatches {
            get {
                // Defeats are not added because they are the same counters as the victories; 3 and
                // 2 victories with 1 draw give 6.
                return this.Player1VictoryCount + this.Player2VictoryCount + this.DrawCount;
            }
        }
        public uint DrawCount { get; set; }
        public uint Player1VictoryCount { get; set; }
        public uint Player2VictoryCount { get; set; }
        public uint Player1DefeatCount {
            get {
                return this.Player2VictoryCount;
            }
            set {
                this.Player2VictoryCount = value;
            }
        }
        public uint Player2DefeatCount {
            get {
                return this.Player1VictoryCount;
            }
            set {
                this.Player1VictoryCount = value;
            }
        }
        #endregion

        /// <summary>
        /// playerId must be non-null and both players must be set; an id that matches neither
        /// player changes nothing.
        /// </summary>
        public void LogVictory(string playerId) {
            if(playerId.Equals(this.Player1.PlayerId))
                this.Player1VictoryCount++;
            else if(playerId.Equals(this.Player2.PlayerId))
                this.Player2VictoryCount++;
        }

        public void LogDraw() {
            this.DrawCount++;
        }

        public void LogDefeat(string playerId) {
            // Player1 losing raises Player2VictoryCount by one through the alias.
            if(playerId.Equals(this.Player1.PlayerId))
                this.Player1DefeatCount++;
            else if(playerId.Equals(this.Player2.PlayerId))
                this.Player2DefeatCount++;
        }
    }
}
