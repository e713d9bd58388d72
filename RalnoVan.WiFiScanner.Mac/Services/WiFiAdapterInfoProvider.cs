/*
 * Supplies the adapter name for IAdapterInfoProvider by asking the injected
 * NetworkAdaptersProvider for its selected interface and reading its InterfaceName.
 */
using System.ComponentModel.Composition;
using RalnoVan.DraneTo.Shared.Interfaces;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export(typeof(IAdapterInfoProvider))]
    public class WiFiAdapterInfoProvider : IAdapterInfoProvider
    {
        readonly NetworkAdaptersProvider _networkAdaptersProvider;

        [ImportingConstructor]
        public WiFiAdapterInfoProvider(NetworkAdaptersProvider networkAdaptersProvider)
        {
            _networkAdaptersProvider = networkAdaptersProvider;
        }

        public string GetAdapterName()
        {
            // Returns null instead of throwing when no interface is selected.
            return _networkAdaptersProvider.GetSelectedInterface()?.InterfaceName;
        }
    }
}
