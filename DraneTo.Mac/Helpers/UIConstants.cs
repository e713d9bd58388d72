namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Activity keys and icon font sizes of the live-statistics screen
    /// </summary>
    public static class UIConstants
    {
        #region Network Activity Keys

        // The keys of RequiredBandwidthProvider's bandwidths and of UserNetworkActivities.ItsActivityLevels

        public const string KWSFPWUFSMAC_EMAIL_BROWSING_ACTIVITY_KEY = "email_browsing";
        /// <summary>
        /// The values are the keys themselves, so a changed string no longer matches the entries of
        /// those collections.
        /// </summary>
        public const string KWSFPWUFSMAC_MUSIC_ACTIVITY_KEY = "music";
        public const string KWSFPWUFSMAC_HD_VIDEO_ACTIVITY_KEY = "hd_video";
        /// <summary>
        /// The key begins with a digit, which a C# identifier cannot, so the constant spells it
        /// FOUR_K.
        /// </summary>
        public const string KWSFPWUFSMAC_FOUR_K_VIDEO_ACTIVITY_KEY = "4k_video";
        public const string KWSFPWUFSMAC_VIDEO_GAME_ACTIVITY_KEY = "video_game";
        public const string KWSFPWUFSMAC_VIDEO_CHAT_ACTIVITY_KEY = "video_chat";

        #endregion

        #region Font Sizes

        /// <summary>
        /// Site-type icon beside the site name
        /// </summary>
        public const int FOURTY_FIVE_DEGREE_ARROW_ICON_FONT_SIZE = 16;

        /// <summary>
        /// Wi-Fi security and signal icons
        /// </summary>
        public const int KWSFPWUFSMAC_WIFI_ICON_FONT_SIZE = 20;

        /// <summary>
        /// Device, router and internet icons of the connection diagram
        /// </summary>
        public const int KWSFPWUFSMAC_STATS_INTERFACE_FONT_SIZE = 40;

        #endregion
    }
}
