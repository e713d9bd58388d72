using System.Collections.Generic;

namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// What the cloud answered for a team: its settings and its sites
    /// </summary>
    public class UserAppSettingsResponseData
    {
        public uint ItsTeamId { get; set; }

        public TeamSettings ItsTeamSettings { get; set; }

        /// <summary>
        /// Starts as an empty list, never null, unless the setter replaces it.
        /// </summary>
        public List<UserAppSettingSiteInfo> ItsSites { get; set; } = new List<UserAppSettingSiteInfo>();
    }
}
