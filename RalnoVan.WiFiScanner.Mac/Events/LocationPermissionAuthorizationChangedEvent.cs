using CoreLocation;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.WiFiScanner.Mac.Events
{
    /// <summary>
    /// Published with the location authorization, at start and whenever it changes
    /// </summary>
    public class LocationPermissionAuthorizationChangedEvent : BaseEvent<CLAuthorizationStatus>
    {
    }
}
