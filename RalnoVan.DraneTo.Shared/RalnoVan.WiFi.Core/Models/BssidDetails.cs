/*
 * Plain settable record of one scanned access point. Its text form is the BSSID's own text, so a
 * MacAddress prints as colon-separated hex and a missing BSSID prints as an empty string.
 */
using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.WiFi.Core.Models
{
    /// <summary>
    /// An access point seen by a Wi-Fi scan
    /// </summary>
    public class BssidDetails : IBssidDetails
    {
        public string ItsSsid { get; set; }

        public IMacAddress ItsBssid { get; set; }

        public int ItsRssi { get; set; }

        public uint ItsChannel { get; set; }

        public SecurityInfo ItsSecurityInfo { get; set; }

        public override string ToString()
        {
            return ItsBssid?.ToString() ?? "";
        }
    }
}
