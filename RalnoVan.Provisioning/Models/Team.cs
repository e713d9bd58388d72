namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// A team the user belongs to, with the team's subscription
    /// </summary>
    public class Team
    {
        #region Properties

        /// <summary>
        /// The team's id. uint: the app compares it both with a menu item's nint tag and with a ulong setting.
        /// </summary>
        public uint ItsId { get; set; }

        public string ItsName { get; set; }

        /// <summary>
        /// The default is an empty subscription with no offering, so callers reach ItsSubscription
        /// without a null check unless it is set to null.
        /// </summary>
        public Subscription ItsSubscription { get; set; } = new Subscription();

        #endregion
    }
}
