using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFiScanner.Mac.Events;
using System.ComponentModel.Composition;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class NetworkAdaptersProvider
    {
        private readonly IEventAggregator itsEventAggregator;
    }
}
