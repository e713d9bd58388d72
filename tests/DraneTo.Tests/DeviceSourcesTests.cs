/*
 * Composes the Wi-Fi sources with MEF from three assemblies, on a private copy of a device JSON
 * file. The tests then edit that file and wait for the connection-details events the edits should
 * cause. The file path reaches the sources only through a process-wide environment variable, which
 * is why parallel test runs are switched off for the assembly. Events are gathered in a
 * BlockingCollection so that the test thread can wait for each one with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.WiFiAnalytics.Core.Events;

using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.WiFiScanner.Mac.Models;
using RalnoVan.WiFiScanner.Mac.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraneTo.Tests
{
    /// <summary>
    /// The Wi-Fi, location and network sources of part 002, composed as the app composes them, on a device file
    /// </summary>
    public class DeviceSourcesTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test's copy apart.
        /// </summary>
        private readonly string itsDeviceFile = Path.Combine(Path.GetTempPath(), $"device-{Guid.NewGuid():N}.json");
        private readonly CompositionContainer itsContainer;
        private readonly IEventAggregator itsEventAggregator;

        /// <summary>
        /// Satisfies the container's settings import: every key reads as the type's default, and
        /// writes are dropped.
        /// </summary>
        private class NoSettings : IAppSettingsAccessor
        {
            public T ReadDefaultSetting<T>(string key) => default;
            public void WriteDefaultSetting<T>(string key, T value) { }
        }

        public DeviceSourcesTests()
        {
            // The copy is made and the variable set before composing, so the parts created from
            // the container see this test's file.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "device.json"), itsDeviceFile);
            Environment.SetEnvironmentVariable("DRANETO_DEVICE_FILE", itsDeviceFile);
            itsContainer = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(EventAggregator).Assembly),
                new AssemblyCatalog(typeof(InterfaceStats).Assembly),
                new AssemblyCatalog(typeof(NetworkAdaptersProvider).Assembly)));
            itsContainer.ComposeExportedValue<IAppSettingsAccessor>(new NoSettings());
            itsEventAggregator = itsContainer.GetExportedValue<IEventAggregator>();
        }

        public void Dispose()
        {
            // The container is disposed first, so its parts are gone before the variable is
            // cleared and their file removed.
            itsContainer.Dispose();
            Environment.SetEnvironmentVariable("DRANETO_DEVICE_FILE", null);
            File.Delete(itsDeviceFile);
        }

        private void EditDeviceFile(string from, string to)
        {
            // Plain text replacement. If from is not present, the file is rewritten unchanged and
            // the following Next fails once its timeout runs out.
            File.WriteAllText(itsDeviceFile, File.ReadAllText(itsDeviceFile).Replace(from, to));
        }

        private static T Next<T>(BlockingCollection<T> received)
        {
            // Fails the test with this message if nothing arrives within 10 seconds.
            Assert.True(received.TryTake(out T item, TimeSpan.FromSeconds(10)), "no event within 10 s");
            return item;
        }

        [Fact]
        public void ConnectionDetailsFollowTheDeviceFile()
        {
            var details = new BlockingCollection<WiFiConnectionDetails>();
            // Subscribed before the scan so that the first event is not missed.
            itsEventAggregator.GetEvent<WiFiConnectionDetailsEvent>().Subscribe(details.Add);
            var connectionService = itsContainer.GetExportedValue<IWiFiConnectionService>();

            itsContainer.GetExportedValue<IScannerService>().ScanAllChannels();

            WiFiConnectionDetails connected = Next(details);
            Assert.True(connected.ItsIsConnectedFlag);
            Assert.Equal("HomeNet", connected.ItsSsid);
            Assert.Equal(36u, connected.ItsChannel);
            Assert.Equal(100, connected.ItsSignalQuality);
            Assert.Equal("a0:b1:c2:d3:e4:01", connected.ItsBssid.ToString());
            Assert.Equal("5 GHz", connectionService.ItsConnectedBand);
            Assert.Equal("WPA2 Personal", connectionService.ItsConnectedBssid.ItsSecurityInfo.ItsSecurityString);
            Assert.Equal(3, itsContainer.GetExportedValue<IWiFiCollections>().ItsBssids.Count);

            // Changing the RSSI from -48 to -75, with the noise unchanged, lowers the signal
            // quality from 100 to 50.
            EditDeviceFile("\"rssi\": -48, \"noise\": -92, \"channel\": 36, \"transmitRate\"", "\"rssi\": -75, \"noise\": -92, \"channel\": 36, \"transmitRate\"");
            Assert.Equal(50, Next(details).ItsSignalQuality);

            // Renaming the key leaves the file with no current connection, which must publish a
            // disconnected event with no SSID.
            EditDeviceFile("\"connected\"", "\"lastConnected\"");
            WiFiConnectionDetails disconnected = Next(details);
            Assert.False(disconnected.ItsIsConnectedFlag);
            Assert.Null(disconnected.ItsSsid);
            Assert.False(connectionService.ItsConnectedToWiFiFlag);

            ((IDisposable)itsContainer.GetExportedValue<IScannerService>()).Dispose();
            // With the scanner disposed, neither restoring the connection nor a quality-change
            // event may bring more details within 3 seconds.
            EditDeviceFile("\"lastConnected\"", "\"connected\"");
            itsEventAggregator.GetEvent<WiFiConnectionQualityChangedEvent>().Publish(-48);
            Assert.False(details.TryTake(out _, TimeSpan.FromSeconds(3)), "a disposed scanner scanned");
        }

        [Fact]
        public void UsageIsTheDifferenceOfTwoCounterReadings()
        {
            var bytes = new NetworkUsageBytes();
            // The first reading is only a baseline, so usage stays 0.
            bytes.Add(1000, 2000);
            Assert.Equal(0, bytes.ItsUploadBytes);
            bytes.Add(1000 + 250000, 2000 + 125000);
            Assert.Equal((250000L, 125000L), (bytes.ItsUploadBytes, bytes.ItsDownloadBytes));
            // A reading below the previous one, as after a counter reset, gives 0 instead of a
            // negative difference.
            bytes.Add(10, 10);
            Assert.Equal(0, bytes.ItsUploadBytes);
        }
    }
}
