namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Tells the state of the Wi-Fi connection
    /// </summary>
    public interface IWiFiConnectionService
    {
    }
}
