namespace RalnoVan.DraneTo.Cloud.Interfaces
{
    /// <summary>
    /// Tells what the signed-in team's subscription allows
    /// </summary>
    public interface IUserSubscriptionHandlerService
    {
        bool CanUserCreateHomeSite();

        string GetSubscriptionOffering();
    }
}
