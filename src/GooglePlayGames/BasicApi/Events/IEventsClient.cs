/*
 * Contract for fetching events, either all of them or one by id, through callbacks that carry a
 * status, and for raising an event by an unsigned step count.
 */
namespace GooglePlayGames.BasicApi.Events {
    public interface IEventsClient {
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, System.Collections.Generic.List<IEvent>> callback);
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
