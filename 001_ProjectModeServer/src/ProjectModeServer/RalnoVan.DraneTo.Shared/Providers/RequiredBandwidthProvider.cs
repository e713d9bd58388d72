using RalnoVan.DraneTo.Cloud.Models;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RalnoVan.DraneTo.Shared.Interfaces;

namespace RalnoVan.DraneTo.Shared.Providers
{
    [Export(typeof(IRequiredBandwidthProvider))]
    internal class RequiredBandwidthProvider : IRequiredBandwidthProvider
    {
        private Dictionary<string, Bandwidth> Bandwidths;
    }
}
