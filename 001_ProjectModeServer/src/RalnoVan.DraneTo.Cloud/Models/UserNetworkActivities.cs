using System.Collections.Generic;

namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The network activities a user expects to run at a site
    /// </summary>
    public class UserNetworkActivities
    {
        public List<string> ItsActivityLevels { get; set; } = new List<string>();
    }
}
