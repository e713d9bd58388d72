namespace RalnoVan.WiFiAnalytics.Interfaces
{
    /// <summary>
    /// Builds the scan data of an audit
    /// </summary>
    public interface IScanDataBuilder
    {
    }
}
