namespace GooglePlayGames.BasicApi.Events {

    /// <summary>
    /// A client for events. This represents specific counters that relate to
    /// achievements managed in the cloud GPG.
    /// 
    /// <see cref="PlayGamesPlatform"/>.
    /// </summary>
    public interface IEventsClient {

        /// <summary>
        /// Fetch all events.
        /// </summary>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(DataSource source, 
            System.Action<ResponseStatus, 
            System.Collections.Generic.List<IEvent>> callback);

        /// <summary>
        /// Fetch a particular event.
        /// </summary>
        /// <param name="eventId">The Id of the event to fetch.</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(DataSource source, string eventId,
            System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments an event by a given amount.
        /// </summary>
        /// <param name="eventId">The event Id to increment.</param>
        /// <param name="stepsToIncrement">The amount to increment by.  This must be greater
        /// than zero and not equal to int.MaxValue.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
