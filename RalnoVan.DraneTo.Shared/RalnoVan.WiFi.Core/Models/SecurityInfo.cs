namespace RalnoVan.WiFi.Core.Models
{
    /// <summary>
    /// The security of an access point, e.g. "WPA2 Personal"
    /// </summary>
    public class SecurityInfo
    {
        /// <summary>
        /// Ranked by Constants.WIFI_SECURITY_ORDER, which ignores case.
        /// </summary>
        public string ItsSecurityString { get; set; }
    }
}
