namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// The selected team's subscription as the About page shows it
    /// (in Models because its caller, the About page, names no Services namespace)
    /// </summary>
    public interface IUserInfoProvider
    {
        /// <summary>
        /// This answers an empty string rather than null when no subscription is selected.
        /// </summary>
        string GetOffering();

        string GetTerm();

        /// <summary>
        /// True when the selected team has no current paid subscription
        /// </summary>
        bool IsFreeSubscriptionFlag();
    }
}
