namespace RalnoVan.WiFi.Core.Models
{
    /// <summary>
    /// A network adapter used for scanning
    /// </summary>
    public class BaseAdapterInfo
    {
        public string ItsInterfaceName { get; set; }
    }
}
