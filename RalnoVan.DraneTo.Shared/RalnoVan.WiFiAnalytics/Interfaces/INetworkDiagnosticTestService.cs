namespace RalnoVan.WiFiAnalytics.Interfaces
{
    /// <summary>
    /// Runs the network diagnostic tests
    /// </summary>
    public interface INetworkDiagnosticTestService
    {
    }
}
