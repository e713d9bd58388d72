using System.ComponentModel.Composition;
using RalnoVan.Networking;
using RalnoVan.Networking.Mac;
using RalnoVan.DraneTo.Shared.Interfaces;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export(typeof(IAdapterInfoProvider))]
    public class WiFiAdapterInfoProvider : IAdapterInfoProvider
    {
        readonly NetworkAdaptersProvider _networkAdaptersProvider;
    }
}
