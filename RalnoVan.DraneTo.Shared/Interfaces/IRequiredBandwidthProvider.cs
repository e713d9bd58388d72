using RalnoVan.DraneTo.Cloud.Models;
using System.Collections.Generic;

namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Tells the bandwidth that network activities need
    /// </summary>
    public interface IRequiredBandwidthProvider
    {
        /// <summary>
        /// The keys are the ones that UserNetworkActivities.ItsActivityLevels produces.
        /// </summary>
        Bandwidth GetRequiredBandwidth(List<string> activityKeys);
    }
}
