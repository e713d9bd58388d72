namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// Scans the Wi-Fi networks in range
    /// </summary>
    public interface IScannerService
    {
        void ScanAllChannels();
    }
}
