using RalnoVan.Infrastructure.Events;
using RalnoVan.Networking.Models;
using RalnoVan.DraneTo.Shared.Enums;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Event raised for each of the stage of network testing with stage name and status information
    /// </summary>
    public class NetworkCheckStageEvent : BaseEvent<NetworkCheckStage>
    {
        /// <summary>
        /// Only an input of 164 maps to -50; every other value, including zero and negatives, gives
        /// -1.
        /// </summary>
        internal static int ResolveCode(int hex)
        {
            if (hex == 164)
            {
                return -50;
            }
            return -1;
        }
    }
}
