namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// An access point seen by a Wi-Fi scan
    /// </summary>
    public interface IBssidDetails
    {
    }
}
