namespace RalnoVan.WiFi.Core.Models
{
    /// <summary>
    /// Where the scan data comes from: the adapter that was scanned
    /// </summary>
    public class DataSourceInfo
    {
        public BaseAdapterInfo ItsAdapterInfo { get; set; }
    }
}
