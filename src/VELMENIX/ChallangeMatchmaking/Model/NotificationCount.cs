/*
 * Pairs a player id with that player's notification count.
 */
namespace VELMENIX.ChallangeMatchmaking.Model {
    public class NotificationCount {
        public NotificationCount() {

        }

        public string PlayerId { get; set; }
        public int Count { get; set; }
    }
}
