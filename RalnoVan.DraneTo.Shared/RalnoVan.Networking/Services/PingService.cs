/*
 * Pings an address once with the system Ping class and turns the reply into a PingResult. Success
 * starts as false and the round trip as 0, so every path that does not succeed returns a failed
 * result.
 */
using System.ComponentModel.Composition;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using RalnoVan.Networking.Interfaces;
using RalnoVan.Networking.Models;

namespace RalnoVan.Networking.Services
{
    [Export(typeof(IPingService))]
    public class PingService : IPingService
    {
        public async Task<PingResult> PingAsync(string address, int timeoutMs)
        {
            var result = new PingResult { ItsAddress = address };
            // A blank or null address returns the failed result without pinging.
            if (string.IsNullOrWhiteSpace(address))
            {
                return result;
            }
            try
            {
                using (var ping = new Ping())
                {
                    PingReply reply = await ping.SendPingAsync(address, timeoutMs).ConfigureAwait(false);
                    result.ItsSuccessFlag = reply.Status == IPStatus.Success;
                    // A round trip is kept only on success, so a timeout or an unreachable host
                    // reads as 0.
                    result.ItsRoundTripTime = result.ItsSuccessFlag ? reply.RoundtripTime : 0;
                }
            }
            catch (PingException)
            {
            }
            // A PingException, for example a name that does not resolve, also ends here as a
            // failed result.
            return result;
        }
    }
}
