namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// The source to get data from - the cache or the network, or the network only
    /// </summary>
    public enum DataSource {
        /// <summary>
        /// Cache first, falling back to the network, versus network only.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
