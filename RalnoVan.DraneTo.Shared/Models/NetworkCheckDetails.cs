/*
 * Holds the state of one named network check for the UI: whether it has run, whether it passed,
 * its success, sub and warning texts, and whether its details are shown.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    using RalnoVan.Infrastructure.ViewModels;

    /// <summary>
    /// The base class comes from the infrastructure view-model namespace.
    /// </summary>
    public class NetworkCheckDetails : NotificationObject
    {
        private string itsName;
        private bool itsShowDetailsFlag;
        private bool itsHasCheckedFlag;
        private bool itsSuccessFlag;
        private string itsSuccessString;
        private string itsSubString;
        private string itsWarningString;

        #region Auto-Generated Properties

        public string ItsName { get; set; }

        public bool ItsShowDetailsFlag { get; set; }

        public bool ItsHasCheckedFlag { get; set; }

        public bool ItsSuccessFlag { get; set; }

        public string ItsSuccessString { get; set; }

        public string ItsSubString { get; set; }

        public string ItsWarningString { get; set; }

        #endregion Auto-Generated Properties
    }
}
