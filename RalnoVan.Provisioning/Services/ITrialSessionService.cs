namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// The trial session. The app imports it but calls none of its members, so it has none.
    /// </summary>
    public interface ITrialSessionService
    {
    }
}
