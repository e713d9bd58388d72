/*
 * Watches the network path from construction onward and publishes true on
 * InterfaceOperationalStatusEvent when a path snapshot is satisfied, and false otherwise. The
 * update handler does the publishing, so nothing needs to be called after construction.
 */
using System.ComponentModel.Composition;
using Foundation;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Events;
using Network;
using ExportAttribute = System.ComponentModel.Composition.ExportAttribute;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class NWInterfaceInfoProvider : NSObject
    {
        readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Held in a field so the running monitor stays referenced by this instance.
        /// </summary>
        NWPathMonitor pathMonitor;

        /// <summary>
        /// Starts watching the network path and publishes whether it is available
        /// </summary>
        [ImportingConstructor]
        public NWInterfaceInfoProvider(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            pathMonitor = new NWPathMonitor();
            pathMonitor.SetUpdatedSnapshotHandler(path =>
                _eventAggregator.GetEvent<InterfaceOperationalStatusEvent>().Publish(path.Status == NWPathStatus.Satisfied));
            pathMonitor.Start();
        }
    }
}
