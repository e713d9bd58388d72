using System.ComponentModel.Composition;
using CoreFoundation;
using Foundation;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Networking;
using Network;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class NWInterfaceInfoProvider : NSObject
    {
        readonly IEventAggregator _eventAggregator;
        NWPathMonitor pathMonitor;
    }
}
