namespace RalnoVan.Throughput.Models
{
    /// <summary>
    /// State of the network speed test
    /// </summary>
    public enum SpeedTestActivityState
    {
        /// <summary>
        /// NONE is 0, so it is the value of a field not yet set.
        /// </summary>
        NONE,
        UPLOAD,
        DOWNLOAD,
        COMPLETE
    }
}
