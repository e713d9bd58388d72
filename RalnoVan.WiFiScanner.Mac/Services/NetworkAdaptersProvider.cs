/*
 * Picks the Wi-Fi interface to scan with, which is always CoreWLAN's main interface. It publishes
 * SelectedAdapterEvent whenever that interface's name differs from the name seen on the previous
 * call.
 */
using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFiScanner.Mac.Events;
using System.ComponentModel.Composition;
using CoreWlan;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class NetworkAdaptersProvider
    {
        private readonly IEventAggregator itsEventAggregator;

        private string itsSelectedInterfaceName;

        [ImportingConstructor]
        public NetworkAdaptersProvider(IEventAggregator eventAggregator)
        {
            itsEventAggregator = eventAggregator;
        }

        /// <summary>
        /// The Wi-Fi interface to scan with; announces SelectedAdapterEvent when it changes
        /// </summary>
        public CWInterface GetSelectedInterface()
        {
            CWInterface selected = CWWiFiClient.SharedWiFiClient.MainInterface;
            // Compares by name, starting from null. A first call that finds an interface publishes
            // it, while a first call that finds none publishes nothing. Losing the interface later
            // publishes null.
            if (selected?.InterfaceName != itsSelectedInterfaceName)
            {
                itsSelectedInterfaceName = selected?.InterfaceName;
                itsEventAggregator.GetEvent<SelectedAdapterEvent>().Publish(selected);
            }
            return selected;
        }
    }
}
