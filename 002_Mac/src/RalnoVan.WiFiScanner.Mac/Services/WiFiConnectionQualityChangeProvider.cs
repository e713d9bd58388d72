using System;
using System.ComponentModel.Composition;
using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFiAnalytics.Core.Events;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class WiFiConnectionQualityChangeProvider : IDisposable
    {
        readonly IEventAggregator _eventAggregator;
        double lastRssScan;
        int lastScanMediaType;
        CoreWlan.CWInterface _currentInterface;
        System.Threading.Thread _requestScanThread;
    }
}
