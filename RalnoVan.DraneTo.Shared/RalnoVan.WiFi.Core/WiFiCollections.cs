/*
 * Holds the latest scan's access points and the connected one. Update replaces both together, and
 * the list is copied, so later changes to the passed sequence do not reach readers.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.WiFi.Core
{
    /// <summary>
    /// The access points found by the last Wi-Fi scan
    /// </summary>
    [Export(typeof(IWiFiCollections))]
    public class WiFiCollections : IWiFiCollections
    {
        public IReadOnlyList<IBssidDetails> ItsBssids { get; private set; } = new List<IBssidDetails>();

        public IBssidDetails ItsConnectedBssid { get; private set; }

        public void Update(IEnumerable<IBssidDetails> bssids, IBssidDetails connectedBssid)
        {
            // ToList runs a lazy query once, here; if bssids is null this throws before either
            // property changes.
            ItsBssids = bssids.ToList();
            ItsConnectedBssid = connectedBssid;
        }
    }
}
