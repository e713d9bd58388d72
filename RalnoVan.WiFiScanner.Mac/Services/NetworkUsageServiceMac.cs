/*
 * Measures network traffic on a background thread that the constructor starts. About once a second
 * it sums the byte counters of the operational non-loopback interfaces and turns those totals into
 * the bytes added since the last reading. Each reading is published as NetworkStatsUpdatedEvent.
 * Every five readings are also summed into one segment, flagged true, and published as
 * NetworkStatsNewSegmentEvent.
 */
using RalnoVan.Infrastructure.Events;
using RalnoVan.Networking.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.WiFiScanner.Mac.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Linq;
using System.Net.NetworkInformation;
using RalnoVan.DraneTo.Shared.Events;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class NetworkUsageServiceMac
    {
        /// <summary>
        /// 125,000 bytes times 8 bits is 1,000,000 bits, which is one megabit.
        /// </summary>
        public const double BYTES_PER_MEGABIT = 125000;
        private readonly IEventAggregator itsEventAggregator;
        private Thread itsBackgroundOperationThread;
        private NetworkUsageBytes itsAddedUsageBytes;
        private DateTime itsPreviousTimeMark;
        private List<InterfaceStats> itsPreviousInterfaceStats;
        private InterfaceStats itsPreviousVirtualInterfaceStats;
        private List<NetworkInterfaceDetails> itsPreviousNetworkInterfaceStats;
        private object itsLock;
        private ICommandExcecuteService itsCommandExcecuteService;

        public NetworkInterfaceType ItsNetworkInterfaceType
        {
            get;
        }

        /// <summary>
        /// How often the counters are read
        /// </summary>
        private const int READING_INTERVAL_MS = 1000;

        /// <summary>
        /// Readings in one segment (one bar of the usage charts)
        /// </summary>
        private const int READINGS_PER_SEGMENT = 5;

        [ImportingConstructor]
        public NetworkUsageServiceMac(IEventAggregator eventAggregator)
        {
            itsEventAggregator = eventAggregator;
            itsLock = new object();
            itsAddedUsageBytes = new NetworkUsageBytes();
            itsPreviousInterfaceStats = new List<InterfaceStats>();
            // A background thread, so the endless loop in MeasureUsage doesn't keep the process
            // alive; measuring begins as soon as the service is constructed.
            itsBackgroundOperationThread = new Thread(MeasureUsage) { IsBackground = true, Name = "NetworkUsage" };
            itsBackgroundOperationThread.Start();
        }

        private void MeasureUsage()
        {
            itsPreviousTimeMark = DateTime.Now;
            // This first reading only primes the previous totals in NetworkUsageBytes and is not
            // published.
            ReadCounters(out long sent, out long received);
            itsAddedUsageBytes.Add(sent, received);
            while (true)
            {
                // The real interval is the sleep plus the time to read the counters, so each
                // reading records its actual start and end times.
                Thread.Sleep(READING_INTERVAL_MS);
                ReadCounters(out sent, out received);
                DateTime now = DateTime.Now;
                lock (itsLock)
                {
                    // If the summed totals drop, for example when an interface goes down and its
                    // counters leave the sum, Add reports zero for that reading rather than a
                    // negative number.
                    itsAddedUsageBytes.Add(sent, received);
                    InterfaceStats reading = new InterfaceStats(itsPreviousTimeMark, now, itsAddedUsageBytes.ItsUploadBytes, itsAddedUsageBytes.ItsDownloadBytes, false);
                    itsPreviousTimeMark = now;
                    itsPreviousInterfaceStats.Add(reading);
                    itsEventAggregator.GetEvent<NetworkStatsUpdatedEvent>().Publish(reading);
                    // Five readings make one segment. Upload deltas of 100, 200, 0, 50 and 150
                    // bytes give a segment of 750 bytes sent, spanning from the first reading's
                    // start to now, and then the list starts over.
                    if (itsPreviousInterfaceStats.Count == READINGS_PER_SEGMENT)
                    {
                        itsPreviousVirtualInterfaceStats = new InterfaceStats(itsPreviousInterfaceStats[0].ItsStartTimeStamp, now,
                            itsPreviousInterfaceStats.Sum(stats => stats.ItsTotalBytesSent), itsPreviousInterfaceStats.Sum(stats => stats.ItsTotalBytesReceived), true);
                        itsPreviousInterfaceStats.Clear();
                        itsEventAggregator.GetEvent<NetworkStatsNewSegmentEvent>().Publish(itsPreviousVirtualInterfaceStats);
                    }
                }
            }
        }

        /// <summary>
        /// Total bytes sent and received by this machine's operational interfaces, loopback left out
        /// </summary>
        private static void ReadCounters(out long sent, out long received)
        {
            sent = 0;
            received = 0;
            // These are running totals, so only their change between readings is used, through
            // NetworkUsageBytes.
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Fully qualified to name the System.Net.NetworkInformation enum that
                // NetworkInterface.NetworkInterfaceType returns.
                if (networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback
                    || networkInterface.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }
                IPInterfaceStatistics statistics = networkInterface.GetIPStatistics();
                sent += statistics.BytesSent;
                received += statistics.BytesReceived;
            }
        }
    }
}
