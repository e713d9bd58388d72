using System.Threading.Tasks;
using RalnoVan.Networking.Models;

namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Pings an address
    /// </summary>
    public interface IPingService
    {
        /// <summary>
        /// Pings the host name or address once; a failed result when it does not answer in time or does not resolve
        /// </summary>
        Task<PingResult> PingAsync(string address, int timeoutMs);
    }
}
