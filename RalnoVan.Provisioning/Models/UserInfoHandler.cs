namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// Holds the signed-in user; the bootstrapper exports the app's one instance to the parts
    /// </summary>
    public class UserInfoHandler
    {
        #region Properties

        /// <summary>
        /// This is null until set. UserInfoProvider treats a null user as having no selected
        /// subscription.
        /// </summary>
        public User ItsUser { get; set; }

        #endregion
    }
}
