namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The signed-in team's settings: the thresholds an audit is judged by
    /// </summary>
    public class TeamSettings
    {
        /// <summary>
        /// Each level starts null and nothing here creates it, so check every level before reaching
        /// the thresholds.
        /// </summary>
        public TestCriteria ItsTestCriteria { get; set; }
    }

    public class TestCriteria
    {
        public TestThresholds ItsTestThresholds { get; set; }
    }

    public class TestThresholds
    {
        /// <summary>
        /// Weakest acceptable RSSI in dBm
        /// </summary>
        public double? ItsMinimumSignal { get; set; }

        /// <summary>
        /// Weakest acceptable security, e.g. "WPA2 Personal"
        /// </summary>
        public string ItsMinimumSecurity { get; set; }
    }
}
