using System;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published when the application is quitting or the user signs out, so that services stop their work
    /// </summary>
    public class ApplicationShuttingDownEvent : BaseEvent<EventArgs>
    {
    }

    /// <summary>
    /// Published when the user has passed the first-run welcome, so that the FirstRun setting is cleared
    /// </summary>
    public class UpdateFirstRunFlagEvent : BaseEvent<EventArgs>
    {
    }

    /// <summary>
    /// Published when the user's app settings (team settings, sites) have been read again from the cloud
    /// </summary>
    public class UserAppSettingsUpdatedEvent : BaseEvent<EventArgs>
    {
    }
}
