using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Enums;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published by a screen with the app state whose screen should show next (e.g. site selection after the site type is saved)
    /// </summary>
    public class AppStateChangeRequestEvent : BaseEvent<AppState>
    {
    }

    /// <summary>
    /// Published when a screen moves the app to another state (e.g. Run scan to the audit, a denied location permission to its steps)
    /// </summary>
    public class AppStateChangedEvent : BaseEvent<AppState>
    {
    }
}
