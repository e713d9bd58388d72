namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Keeps the signed-in team's app settings from the cloud
    /// </summary>
    public interface IUserAppSettingsService
    {
    }
}
