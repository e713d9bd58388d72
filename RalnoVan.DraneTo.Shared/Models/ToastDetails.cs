namespace RalnoVan.DraneTo.Shared.Models
{
    /// <summary>
    /// Class to create and maintain toast notification details
    /// </summary>
    public class ToastDetails
    {
        #region Member Variables
        private string itsToastIcon;
        private string itsToastHeaderMessage;
        private string itsToastBodyMessage;
        #endregion

        #region Properties
        /// <summary>
        /// Toast icon of the toast notification
        /// </summary>
        public string ItsToastIcon { get; set; }

        /// <summary>
        /// Holds the toast header message
        /// </summary>
        public string ItsToastHeaderMessage { get; set; }

        /// <summary>
        /// Holds the toast body message
        /// </summary>
        public string ItsToastBodyMessage { get; set; }
        #endregion
    }
}
