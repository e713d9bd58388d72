/*
 * Event type whose payload is a WiFiConnectionState.
 */
using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFi.Core.Enums;

namespace RalnoVan.WiFiScanner.Mac.Events
{
    public class CWInterfaceBssidChangedEvent : BaseEvent<WiFiConnectionState>
    {
    }
}
