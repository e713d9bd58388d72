namespace RalnoVan.Networking.Models
{
    /// <summary>
    /// The result of pinging an address
    /// </summary>
    public class PingResult
    {
        /// <summary>
        /// The address as given, set even when it is blank.
        /// </summary>
        public string ItsAddress { get; set; }

        /// <summary>
        /// True only when the reply status is Success.
        /// </summary>
        public bool ItsSuccessFlag { get; set; }

        /// <summary>
        /// Round trip in milliseconds (0 when it failed)
        /// </summary>
        public long ItsRoundTripTime { get; set; }
    }
}
