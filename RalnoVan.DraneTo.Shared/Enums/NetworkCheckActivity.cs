/*
 * Steps of a network check, from gateway and internet checks through speed tests and sending
 * results.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
    public enum NetworkCheckActivity
    {
        CheckNotStarted,
        CheckGateway,
        CheckInternet,
        CheckWebSites,
        ScanWiFi,
        CheckAP,
        UploadTest,
        DownloadTest,
        SendToSignifi
    }
}
