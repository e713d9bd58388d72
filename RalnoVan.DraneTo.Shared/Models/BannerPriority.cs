
namespace RalnoVan.DraneTo.Shared.Models
{
    /// <summary>
    /// used to display the higher priority banners.
    /// </summary>
    public partial class BannerPriority : System.IComparable<BannerPriority>
    {
        #region Member Variables
        private int itsPriority;
        #endregion

        #region Properties
        /// <summary>
        /// Priority of the banner
        /// </summary>
        public int ItsPriority { get; set; }
        #endregion
    }
}
