/*
 * Holds the title and message text of one toast notification shown to the user.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    public class ToastNotification
    {
        private string itsTitle;
        private string itsMessage;

        #region Auto-Generated Properties

        public string ItsTitle { get; set; }

        public string ItsMessage { get; set; }

        #endregion Auto-Generated Properties
    }
}
