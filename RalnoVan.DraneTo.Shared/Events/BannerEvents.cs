using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Models;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published with a banner to show, or to update when one of the same priority is already there
    /// </summary>
    public class ShowBannerRequestEvent : BaseEvent<BannerDetails>
    {
    }

    /// <summary>
    /// Published with the priority of the banner to take down
    /// </summary>
    public class RemoveBannerRequestEvent : BaseEvent<BannerPriority>
    {
    }
}
