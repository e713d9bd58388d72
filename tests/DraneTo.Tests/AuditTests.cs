/*
 * Unit-tests the Wi-Fi audit service and the automatic scan service against one Fakes object that
 * plays the Wi-Fi state, web requester, site map store and settings, alongside real ping, IP and
 * LAN services. ServiceOnWorkSite stores a work site map matching the fake's connected network and
 * has the service match it, and three of the tests start from there. Events pass through a shared
 * EventAggregator, so a test subscribes before building the service to catch what it publishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.DraneTo.Shared.Providers;
using RalnoVan.DraneTo.Shared.Services;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Networking.Interfaces;
using RalnoVan.Networking.Services;
using RalnoVan.Provisioning.Models;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.WiFi.Core.Models;
using RalnoVan.WiFiScanner.Mac.Services;
using Xunit;

namespace DraneTo.Tests
{
    /// <summary>
    /// The rules the Wi-Fi audit rests on: rooms, the checks (real pings of the device file's router), cancellation,
    /// the subscription check and the automatic audit; the Wi-Fi, cloud and site map are fakes
    /// </summary>
    public class AuditTests
    {
        /// <summary>
        /// One object answers every faked interface, so a test can change a field and have every
        /// part of the service that reads it see the change. The connected BSSID ends in :01 at
        /// rssi -48, and ItsBssids adds a stronger HomeNet BSSID ending in :02 at -40.
        /// </summary>
        private class Fakes : IWiFiConnectionService, IWiFiCollections, IWebRequester, ISiteMapService, IUserAppSettingsService, IAppSettingsAccessor
        {
            public readonly List<SiteMap> Maps = new List<SiteMap>();
            public string Websites = "127.0.0.1";
            public IBssidDetails ItsConnectedBssid { get; set; } =
                new BssidDetails { ItsSsid = "HomeNet", ItsBssid = new MacAddress("a0:b1:c2:d3:e4:01"), ItsRssi = -48, ItsChannel = 36 };
            public IReadOnlyList<IBssidDetails> ItsBssids => new[]
                { ItsConnectedBssid, new BssidDetails { ItsSsid = "HomeNet", ItsBssid = new MacAddress("a0:b1:c2:d3:e4:02"), ItsRssi = -40 } };
            public bool ItsConnectedToWiFiFlag => true;
            public string ItsSsid => ItsConnectedBssid.ItsSsid;
            public double? ItsTxRate => 866.7;
            public int? ItsSignalQuality => 100;
            public string ItsConnectedBand => "5 GHz";
            public void Update(IEnumerable<IBssidDetails> bssids, IBssidDetails connectedBssid) { }
            public Task<T> GetAsync<T>(string path) => Task.FromResult(default(T));
            public Task<T> PostAsync<T>(string path, object body) => Task.FromResult(default(T));
            public Task<T> DeleteAsync<T>(string path) => Task.FromResult(default(T));
            public double DownloadSeconds;
            /// <summary>
            /// Times its own 10 ms delay and returns 250,000 zero bytes. DownloadSeconds keeps that
            /// time so a test can bound the speed the service works out, since the service waited
            /// at least that long.
            /// </summary>
            public Task<byte[]> GetBytesAsync(string path, CancellationToken token)
            {
                var watch = Stopwatch.StartNew();
                return Task.Delay(10, token).ContinueWith(_ => { DownloadSeconds = watch.Elapsed.TotalSeconds; return new byte[250000]; }, token);
            }
            public Task PostBytesAsync(string path, byte[] data, CancellationToken token) => Task.Delay(10, token);
            /// <summary>
            /// New ids follow the map count, so with one stored map the next site gets id 2.
            /// </summary>
            public long GetNewSiteId() => Maps.Count + 1;
            /// <summary>
            /// Writing replaces any map with the same site id, so the list keeps one map per site.
            /// ReadSiteMaps hands out a copy of the list.
            /// </summary>
            public void WriteSiteMap(SiteMap siteMap) { Maps.RemoveAll(m => m.ItsSiteId == siteMap.ItsSiteId); Maps.Add(siteMap); }
            public List<SiteMap> ReadSiteMaps() => Maps.ToList();
            public TeamSettings GetTeamSettings() => null;
            public Task InitializeUserAppSettings() => Task.CompletedTask;
            public UserAppSettingSiteInfo GetMatchedHomeSite() => null;
            public void RemoveHomeSiteFromCollection() { }
            /// <summary>
            /// Only the CommonWebsites key has a value, taken from the Websites field. Every other
            /// setting reads as its type's default.
            /// </summary>
            public T ReadDefaultSetting<T>(string key) => key == "CommonWebsites" ? (T)(object)Websites : default;
            public void WriteDefaultSetting<T>(string key, T value) { }
        }

        private readonly Fakes fakes = new Fakes();
        private readonly EventAggregator events = new EventAggregator();

        /// <summary>
        /// Each service is built for a user whose selected team holds the given subscription, or a
        /// Free offering when none is given.
        /// </summary>
        private WiFiAuditService Service(Subscription subscription = null)
        {
            var user = new User { ItsSelectedTeam = new Team { ItsSubscription = subscription ?? new Subscription { ItsOffering = "Free" } } };
            return new WiFiAuditService(events, fakes, fakes, new PingService(), new IpAddressProviderService(), new LanInfoServiceMac(), fakes, fakes, fakes,
                new RequiredBandwidthProvider(), fakes, new UserInfoHandler { ItsUser = user });
        }

        /// <summary>
        /// Stores site 7 as a WORK site whose SSID and BSSID value equal the fake's connected
        /// network, with one room named WORK. Matching against the cloud copy then makes the
        /// service take on that site.
        /// </summary>
        private WiFiAuditService ServiceOnWorkSite()
        {
            fakes.WriteSiteMap(new SiteMap
            {
                ItsSiteId = 7,
                ItsSite = new Site
                {
                    ItsSiteType = SiteType.WORK,
                    ItsSiteIdentifier = new SiteIdentifier { ItsSsid = "HomeNet", ItsConnectedBssidMacAddress = new MacAddress("a0:b1:c2:d3:e4:01").ItsUlongValue }
                },
                ItsRooms = new List<Room> { new Room { ItsRoomId = -1, ItsRoomName = "WORK" } },
                ItsUserNetworkActivities = new UserNetworkActivities { ItsBrowsingActivityFlag = true }
            });
            var service = Service();
            service.RescanSiteForCloudMatch();
            return service;
        }

        /// <summary>
        /// Matching publishes exactly one SiteTopologyInitializedEvent, carrying true. Room names
        /// are refused when empty, blank, or equal to an existing name ignoring case and
        /// surrounding spaces. After Kitchen is made, "KITCHEN " is refused, and Kitchen is stored
        /// in the map after WORK.
        /// </summary>
        [Fact]
        public void TheSiteIsFoundAndRoomNamesMustBeNewAndNotEmpty()
        {
            var found = new List<bool>();
            // The subscription must come before ServiceOnWorkSite, because the event is published
            // during the match.
            events.GetEvent<SiteTopologyInitializedEvent>().Subscribe(found.Add);
            var service = ServiceOnWorkSite();

            Assert.Equal(new[] { true }, found);
            Assert.Equal(SiteType.WORK, service.ItsSiteType);
            Assert.Equal(7L, service.ItsSiteId);
            Assert.Equal("HomeNet", service.ItsSiteName);
            Assert.Equal(1, service.ItsBestBandwidth.ItsDownloadSpeed);
            Assert.Equal("a0:b1:c2:d3:e4:00", service.ItsGatewayMacAddress.ToString());
            Assert.False(service.IsValidNameForNewRoom(""));
            Assert.False(service.IsValidNameForNewRoom("   "));
            Assert.False(service.IsValidNameForNewRoom("work"));
            Assert.Null(service.CreateRoom(" "));
            Assert.Equal("Kitchen", service.CreateRoom("Kitchen").ItsRoomName);
            Assert.False(service.IsValidNameForNewRoom("KITCHEN "));
            Assert.Equal(new[] { "WORK", "Kitchen" }, fakes.Maps.Single().ItsRooms.Select(r => r.ItsRoomName));
        }

        [Fact]
        public async Task ChecksRunInOrderAndAnUnreachableWebsiteIsMarkedUnreachable()
        {
            fakes.Websites = "127.0.0.1, invalid.";
            var service = ServiceOnWorkSite();
            var shown = new List<NetworkCheckActivity>();
            var updated = new List<NetworkCheckActivity>();

            SignifiScanData data = await service.TakeSnapshot(service.ItsSiteRooms[0], shown.Add, updated.Add, CancellationToken.None);

            // Seven activities with consecutive enum values starting at CheckGateway. The show and
            // update callbacks must both see them in this order.
            var order = Enumerable.Range((int)NetworkCheckActivity.CheckGateway, 7).Select(i => (NetworkCheckActivity)i).ToList();
            Assert.Equal(order, shown);
            Assert.Equal(order, updated);
            Assert.Equal("127.0.0.1", service.ItsGatewayIpAddress);
            Assert.True(service.ItsGatewayStatus.ItsSiteReachableFlag);
            Assert.Equal(new[] { ("127.0.0.1", true), ("invalid.", false) }, service.ItsSiteStatusCollection.Select(s => (s.ItsUrl, s.ItsSiteReachableFlag)));
            // These two flags follow from the fake's second BSSID having the stronger -40 signal.
            Assert.True(service.ItsMultipleAccessPointFoundFlag);
            Assert.False(service.ItsConnectedToBestAPFlag);
            // 250,000 bytes are 2 Mbit, timed over no less than the download's own time
            Assert.InRange(service.ItsDownloadSpeed, 0.01, Math.Round(2 / fakes.DownloadSeconds, 2));
            Assert.Equal(1.0, data.ItsAuditResult.ItsRequiredBandwidth.ItsDownloadSpeed);
        }

        /// <summary>
        /// Cancelling from the show callback for ScanWiFi stops the snapshot with
        /// OperationCanceledException. The last update is CheckWebSites, so the cancelled step
        /// never reports done.
        /// </summary>
        [Fact]
        public async Task CancellingStopsTheSnapshot()
        {
            var service = ServiceOnWorkSite();
            var cancellation = new CancellationTokenSource();
            var updated = new List<NetworkCheckActivity>();

            await Assert.ThrowsAsync<OperationCanceledException>(() => service.TakeSnapshot(service.ItsSiteRooms[0],
                activity => { if (activity == NetworkCheckActivity.ScanWiFi) cancellation.Cancel(); }, updated.Add, cancellation.Token));

            Assert.Equal(NetworkCheckActivity.CheckWebSites, updated.Last());
        }

        /// <summary>
        /// A Signifi offering that expired a day ago counts as no subscription.
        /// </summary>
        [Fact]
        public void AnExpiredSignifiSubscriptionMakesNoSubscriber()
        {
            Assert.False(Service(new Subscription { ItsOffering = "Signifi", ItsExpirationDate = DateTime.UtcNow.AddDays(-1) }).ItsIsWelteniaSubscriberFlag);
        }

        /// <summary>
        /// The loops count one tick per second. After 290 ticks nothing has started; within the
        /// next ten, at five minutes, only the paid service publishes a single Automatic scan.
        /// After ApplicationShuttingDownEvent, 600 more ticks, two further periods, start no scan.
        /// </summary>
        [Fact]
        public void AutoScanStartsAnAuditEveryFiveMinutesForASubscriberOnly()
        {
            var scans = new List<ScanType>();
            events.GetEvent<StartWiFiScanEvent>().Subscribe(scans.Add);
            var unpaid = new AutoScanService(events, fakes, Service());
            var paid = new AutoScanService(events, fakes, Service(new Subscription { ItsOffering = "Signifi" }));
            unpaid.Subscribe();
            paid.Subscribe();

            for (int second = 0; second < 290; second++)
            {
                unpaid.Tick();
                paid.Tick();
            }
            Assert.Empty(scans);
            for (int second = 0; second < 10; second++)
            {
                unpaid.Tick();
                paid.Tick();
            }
            Assert.Equal(new[] { ScanType.Automatic }, scans);

            events.GetEvent<ApplicationShuttingDownEvent>().Publish(EventArgs.Empty);
            for (int second = 0; second < 600; second++)
            {
                paid.Tick();
            }
            Assert.Single(scans);
        }
    }
}
