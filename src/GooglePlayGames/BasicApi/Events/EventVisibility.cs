namespace GooglePlayGames.BasicApi.Events {
    /// <summary>
    /// Identifies the visibility state of an event. Events may be hidden until someone
    /// performs a certain action, at which point they can become revealed.
    /// </summary>
    public enum EventVisibility {
        /// <summary>
        /// Starts at 1; no member has value 0.
        /// </summary>
        Hidden = 1,
        Revealed = 2,
    }
}
