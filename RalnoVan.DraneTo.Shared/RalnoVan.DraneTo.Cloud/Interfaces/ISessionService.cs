namespace RalnoVan.DraneTo.Cloud.Interfaces
{
    /// <summary>
    /// Tracks the user's session
    /// </summary>
    public interface ISessionService
    {
    }
}
