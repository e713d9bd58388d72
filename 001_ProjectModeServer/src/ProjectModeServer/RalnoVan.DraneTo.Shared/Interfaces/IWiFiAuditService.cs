namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Runs the Wi-Fi audit of a room or site
    /// </summary>
    public interface IWiFiAuditService
    {
    }
}
