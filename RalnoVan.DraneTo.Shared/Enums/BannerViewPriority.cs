namespace RalnoVan.DraneTo.Shared.Enums
{
    /// <summary>
    /// Priorities of the banners: the highest unpaused one is shown
    /// </summary>
    public enum BannerViewPriority
    {
        /// <summary>
        /// Lowest value, so this banner gives way to the other two.
        /// </summary>
        SlowThroughput = 1,
        TestIssues = 2,
        /// <summary>
        /// Highest value, so it is shown before the others whenever it is not paused.
        /// </summary>
        SubscriptionError = 3
    }
}
