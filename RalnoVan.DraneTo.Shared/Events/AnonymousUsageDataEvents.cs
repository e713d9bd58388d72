using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published with true when the anonymous-statistics permission banner should show, and false when it should hide
    /// </summary>
    public class ShowAnonymousUsageDataWindowEvent : BaseEvent<bool>
    {
    }

    /// <summary>
    /// Published with the user's answer in the anonymous-statistics banner: true for I agree, false for No thanks
    /// </summary>
    public class AnonymousUsageDataWindowResponseEvent : BaseEvent<bool>
    {
    }
}
