namespace GooglePlayGames {
    using System;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// A delegate for reporting progress for a given id, and performing
    /// a callback when finished.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);
}
