using System.Collections.Generic;
using System.Threading.Tasks;

namespace RalnoVan.UnilyticsLogger.Interfaces
{
    /// <summary>
    /// Logs usage events to the analytics service
    /// </summary>
    public interface IUnilyticsLogger
    {
        /// <summary>
        /// Any of the three dictionaries may be null; null ones are sent as JSON null.
        /// </summary>
        Task LogAsync(string eventLabel, Dictionary<string, string> generalInfo = null,
            Dictionary<string, string> extendedAttributes = null, Dictionary<string, string> offeringTermInfo = null);
    }
}
