using System;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.Provisioning.Events
{
    /// <summary>
    /// Published to ask the app to sign the user out
    /// </summary>
    public class SignOutRequestEvent : BaseEvent<EventArgs>
    {
    }
}
