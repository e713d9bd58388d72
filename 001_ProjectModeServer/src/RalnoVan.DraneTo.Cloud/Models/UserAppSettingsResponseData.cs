using System.Collections.Generic;

namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The cloud's answer to the user app settings call: the team's sites
    /// </summary>
    public class UserAppSettingsResponseData
    {
        public List<UserAppSettingSiteInfo> ItsSites { get; set; } = new List<UserAppSettingSiteInfo>();
    }
}
