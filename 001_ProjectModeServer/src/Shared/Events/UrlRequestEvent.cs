using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Constants;
using RalnoVan.DraneTo.Shared.Utilities;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Gets the url from the cloud and opens webpage on specified url
    /// </summary>
    public class UrlRequestEvent : BaseEvent<string>
    {
    }
}
