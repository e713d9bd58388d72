/*
 * Polls a CoreWlan interface once a second on a background thread. It publishes
 * WiFiConnectionQualityChangedEvent with the RSSI, truncated to int, whenever the RSSI, the BSSID
 * or the connected state differs from the last reading. Start needs a non-null interface before it
 * launches the thread. Dispose stops the loop by setting a flag.
 */
using System;
using System.ComponentModel.Composition;
using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFiAnalytics.Core.Events;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    using CoreWlan = global::CoreWlan;

    [Export]
    public class WiFiConnectionQualityChangeProvider : IDisposable
    {
        readonly IEventAggregator _eventAggregator;
        double lastRssScan;
        int lastScanMediaType;
        CoreWlan.CWInterface _currentInterface;
        System.Threading.Thread _requestScanThread;
        string lastBssid;
        /// <summary>
        /// Volatile so the polling thread sees the write made by Dispose.
        /// </summary>
        volatile bool disposed;

        const int POLL_INTERVAL_MS = 1000;
        const int MEDIA_TYPE_NONE = 0;
        const int MEDIA_TYPE_WIFI = 1;

        [ImportingConstructor]
        public WiFiConnectionQualityChangeProvider(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Watches the interface: a change of its RSSI, access point or connection publishes
        /// WiFiConnectionQualityChangedEvent, which asks for a new scan
        /// </summary>
        public void Start(CoreWlan.CWInterface currentInterface)
        {
            _currentInterface = currentInterface;
            // A second Start call spawns no new thread, but the running loop then reads the
            // replaced interface.
            if (_currentInterface == null || _requestScanThread != null)
                return;
            lastRssScan = _currentInterface.RssiValue;
            lastBssid = _currentInterface.Bssid;
            // A null BSSID counts as not connected.
            lastScanMediaType = lastBssid == null ? MEDIA_TYPE_NONE : MEDIA_TYPE_WIFI;
            _requestScanThread = new System.Threading.Thread(WatchConnection) { IsBackground = true, Name = "WiFiConnectionQuality" };
            _requestScanThread.Start();
        }

        void WatchConnection()
        {
            while (!disposed)
            {
                // Sleeping first puts the first comparison one interval after Start, against the
                // baseline Start captured.
                System.Threading.Thread.Sleep(POLL_INTERVAL_MS);
                double rss = _currentInterface.RssiValue;
                string bssid = _currentInterface.Bssid;
                int mediaType = bssid == null ? MEDIA_TYPE_NONE : MEDIA_TYPE_WIFI;
                if (rss != lastRssScan || bssid != lastBssid || mediaType != lastScanMediaType)
                {
                    lastRssScan = rss;
                    lastBssid = bssid;
                    lastScanMediaType = mediaType;
                    // Example: RSSI moving from -61.0 to -58.0 publishes -58, while a BSSID change
                    // alone republishes the unchanged RSSI.
                    _eventAggregator.GetEvent<WiFiConnectionQualityChangedEvent>().Publish((int)rss);
                }
            }
        }

        public void Dispose()
        {
            // The thread is not joined, so it exits only after its current sleep ends.
            disposed = true;
        }
    }
}
