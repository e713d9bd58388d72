/*
 * Carries the result of one ping: the round-trip time and the IPStatus that reports how the ping
 * ended.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    using System.Net.NetworkInformation;

    public class PingResponse
    {
        private long itsRoundTripTime;
        private IPStatus itsIPStatus;

        #region Auto-Generated Properties

        public long ItsRoundTripTime { get; set; }

        public IPStatus ItsIPStatus { get; set; }

        #endregion Auto-Generated Properties
    }
}
