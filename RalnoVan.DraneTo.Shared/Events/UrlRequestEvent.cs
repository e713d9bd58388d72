using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Gets the url from the cloud and opens webpage on specified url
    /// </summary>
    public class UrlRequestEvent : BaseEvent<string>
    {
    }
}
