using System;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.Provisioning.Events
{
    /// <summary>
    /// Published to ask for the stored token to be refreshed through the sign-in server
    /// </summary>
    public class RefreshUserTokenRequestEvent : BaseEvent<EventArgs>
    {
    }
}
