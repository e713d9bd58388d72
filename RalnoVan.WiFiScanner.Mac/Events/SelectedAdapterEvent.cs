/*
 * Event carrying the CWInterface chosen for scanning; NetworkAdaptersProvider publishes it.
 */
using CoreWlan;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.WiFiScanner.Mac.Events
{
    public class SelectedAdapterEvent : BaseEvent<CWInterface>
    {
    }
}
