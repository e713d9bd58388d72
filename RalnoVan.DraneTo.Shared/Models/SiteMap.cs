namespace RalnoVan.DraneTo.Shared.Models {
    using RalnoVan.DraneTo.Cloud.Models;
    using System.Collections.Generic;

    /// <summary>
    /// Provides site map functionality for the RalnoVan.DraneTo.Shared
    /// project.
    /// </summary>
    public class SiteMap
    {
        /// <summary>
        /// ItsSite and ItsSiteId are stored separately and nothing keeps them in step, so set both
        /// together.
        /// </summary>
        private Site itsSite;
        private long itsSiteId;
        /// <summary>
        /// The room list and ItsUserNetworkActivities are null until assigned, so check for null
        /// before iterating.
        /// </summary>
        private List<Room> itsRooms;

        private UserNetworkActivities itsUserNetworkActivities;

        #region Auto-Generated Properties

        /// <summary>
        /// Gets or sets the site.
        /// </summary>
        /// <value>
        /// The site.
        /// </value>
        public Site ItsSite { get; set; }

        /// <summary>
        /// Gets or sets the site identifier.
        /// </summary>
        /// <value>
        /// The site identifier.
        /// </value>
        public long ItsSiteId { get; set; }

        /// <summary>
        /// Gets or sets the rooms.
        /// </summary>
        /// <value>
        /// The rooms.
        /// </value>
        public List<Room> ItsRooms { get; set; }

        /// <summary>
        /// Gets or sets the user network activities.
        /// </summary>
        /// <value>
        /// The user network activities.
        /// </value>
        public UserNetworkActivities ItsUserNetworkActivities { get; set; }

        #endregion Auto-Generated Properties
    }
}
