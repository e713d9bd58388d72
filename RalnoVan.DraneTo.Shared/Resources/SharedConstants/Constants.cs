using System;
using System.Collections.Generic;

namespace RalnoVan.DraneTo.Shared.Resources.SharedConstants
{
    /// <summary>
    /// Constants shared by the screens: the site-type icon glyphs and the ranking of Wi-Fi security modes
    /// </summary>
    public static class Constants
    {
        #region Site Type Icons

        /// <summary>
        /// Office building: a work site
        /// </summary>
        public const char BUSINESS_ICON_CHAR = '\uF1AD';

        /// <summary>
        /// House: a home site
        /// </summary>
        public const char HOME_ICON_CHAR = '\uF015';

        /// <summary>
        /// Compass: a site somewhere else
        /// </summary>
        public const char STANDARD_ICON_CHAR = '\uF14E';

        #endregion

        #region Wi-Fi Security

        /// <summary>
        /// Rank of each security mode as the scanner names it, weaker lower: a network is secure enough
        /// when its rank is at least that of the team's minimum security
        /// </summary>
        public static readonly Dictionary<string, int> WIFI_SECURITY_ORDER = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "Unknown", 0 },
            { "None", 1 },
            { "WEP", 2 },
            { "WPA Personal", 3 },
            { "WPA Enterprise", 4 },
            { "WPA2 Personal", 5 },
            { "WPA2 Enterprise", 6 },
            { "WPA3 Personal", 7 },
            { "WPA3 Enterprise", 8 }
        };

        #endregion
    }
}
