using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Enums;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published after the connected site is looked up, with whether it is a known site (its site map found)
    /// </summary>
    public class SiteTopologyInitializedEvent : BaseEvent<bool>
    {
    }

    /// <summary>
    /// Published with the connected site's type when it is found, or null when the current site is reset
    /// </summary>
    public class SiteTypeUpdatedEvent : BaseEvent<SiteType?>
    {
    }

    /// <summary>
    /// Published with the site type the user saved on the site-type screen
    /// </summary>
    public class SiteTypeUpdatedByUserEvent : BaseEvent<SiteType>
    {
    }

    /// <summary>
    /// Published with the view the replace-home-site screen should show (replace confirmation, site limit, refresh)
    /// </summary>
    public class ReplaceHomeSiteViewEvent : BaseEvent<ReplaceHomeSiteViewState>
    {
    }
}
