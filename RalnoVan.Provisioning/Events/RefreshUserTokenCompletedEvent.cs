using System;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.Provisioning.Events
{
    /// <summary>
    /// Published when the token refresh has ended
    /// </summary>
    public class RefreshUserTokenCompletedEvent : BaseEvent<EventArgs>
    {
    }
}
