
namespace RalnoVan.DraneTo.Shared.Models
{
    /// <summary>
    /// Class to create and maintain banner details
    /// </summary>
    public class BannerDetails
    {
        #region Member Variables
        private bool itsBannerPausedFlag;
        private string itsBannerIcon;
        private string itsBannerMessage;
        private string itsButtonMessage;
        private string itsLinkUrl;
        private bool itsWarningBannerFlag;
        private bool itsBannerCloseButtonFlag;
        private BannerPriority itsBannerPriority;
        private bool itsBannerRefreshableFlag;
        private int itsBannerPauseIntervalMinutes;
        #endregion

        #region Constructor
        /// <summary>
        /// Only the texts and the priority are set here. Every flag starts false, the pause
        /// interval starts at 0, and the icon, link and button action start null.
        /// </summary>
        public BannerDetails(string buttonMessage, string bannerMessage, BannerPriority bannerPriority)
        {
            ItsButtonMessage = buttonMessage;
            ItsBannerMessage = bannerMessage;
            // A ShowBannerRequestEvent updates the banner that has the same priority instead of
            // adding a second one, so the priority also identifies the banner.
            ItsBannerPriority = bannerPriority;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Banner icon of the banner notification
        /// </summary>
        public string ItsBannerIcon { get; set; }

        /// <summary>
        /// Holds the banner message
        /// </summary>
        public string ItsBannerMessage { get; set; }

        /// <summary>
        /// Text to be displayed in a button
        /// </summary>
        public string ItsButtonMessage { get; set; }

        /// <summary>
        /// Url to be opened on button click
        /// </summary>
        public string ItsLinkUrl { get; set; }

        /// <summary>
        /// Indicates whether its a warning banner or an information banner
        /// </summary>
        public bool ItsWarningBannerFlag { get; set; }

        /// <summary>
        /// Indicates whether banner can be closed
        /// </summary>
        public bool ItsBannerCloseButtonFlag { get; set; }

        /// <summary>
        /// Is used to decide which notification to show when there are more than one notification
        /// </summary>
        public BannerPriority ItsBannerPriority { get; set; }

        /// <summary>
        /// Is used to indicate if the timer should be restarted when another refresh request is recived.
        /// </summary>
        public bool ItsBannerRefreshableFlag { get; set; }

        /// <summary>
        /// Number of minutes the banner stays paused
        /// </summary>
        public int ItsBannerPauseIntervalMinutes { get; set; }

        /// <summary>
        /// Banner button call-back
        /// </summary>
        public ButtonActionDelegate ItsButtonAction;
        /// <summary>
        /// A paused banner is passed over, and the highest unpaused one is shown instead.
        /// </summary>
        public bool ItsBannerPausedFlag { get; set; }

        /// <summary>
        /// Action invoked when the banner button is clicked
        /// </summary>
        public delegate void ButtonActionDelegate();


        #endregion
    }
}
