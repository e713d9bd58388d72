namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Tracks whether a Wi-Fi scan is running
    /// </summary>
    public interface IWiFiScanStateManagerService
    {
    }
}
