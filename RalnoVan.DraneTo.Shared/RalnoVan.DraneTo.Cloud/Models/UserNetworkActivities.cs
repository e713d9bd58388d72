using System.Collections.Generic;

namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The network activities a user expects to run at a site
    /// </summary>
    public class UserNetworkActivities
    {
        public bool ItsBrowsingActivityFlag { get; set; }

        public bool ItsMusicActivityFlag { get; set; }

        public bool ItsGamingActivityFlag { get; set; }

        public bool ItsHdVideoActivityFlag { get; set; }

        public bool Its4KVideoActivityFlag { get; set; }

        public bool ItsVideoConfActivityFlag { get; set; }

        /// <summary>
        /// The keys of the chosen activities (the keys of the required bandwidths)
        /// </summary>
        public List<string> ItsActivityLevels
        {
            get
            {
                // Each read builds a new list. An empty list means no activity is chosen, and then
                // GetRequiredBandwidth returns null.
                var levels = new List<string>();
                if (ItsBrowsingActivityFlag) levels.Add("email_browsing");
                if (ItsMusicActivityFlag) levels.Add("music");
                if (ItsHdVideoActivityFlag) levels.Add("hd_video");
                if (Its4KVideoActivityFlag) levels.Add("4k_video");
                // The gaming flag maps to the key "video_game".
                if (ItsGamingActivityFlag) levels.Add("video_game");
                if (ItsVideoConfActivityFlag) levels.Add("video_chat");
                return levels;
            }
        }
    }
}
