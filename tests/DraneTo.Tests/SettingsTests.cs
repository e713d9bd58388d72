/*
 * Signs in against the cloud server run by the shared SignInTests.Server fixture. It then checks
 * team settings, the home site and the subscription through UserAppSettingsService and
 * UserSubscriptionHandlerService, all going through one WebRequester that sends the stored token.
 * Site maps and audit results are written to the fixture's folder and read back by fresh service
 * instances, showing that they persist on disk. Paths reach the token repository and the services
 * only through environment variables set around their construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Threading.Tasks;
using DraneTo.Cloud.Stub;
using Microsoft.AspNetCore.Builder;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Cloud.Services;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.DraneTo.Shared.Services;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Infrastructure.Services;
using RalnoVan.Networking.Services;
using RalnoVan.Provisioning.Mac.Services;
using RalnoVan.Provisioning.Models;
using RalnoVan.Provisioning.Services;
using Xunit;

namespace DraneTo.Tests
{
    /// <summary>
    /// Team settings, sites and subscription from the stand-in cloud; site maps and audit results kept on disk
    /// </summary>
    public class SettingsTests : IClassFixture<SignInTests.Server>
    {
        /// <summary>
        /// An in-memory settings store. A missing key reads as default(T); an existing one is cast
        /// to T.
        /// </summary>
        private class Settings : Dictionary<string, object>, IAppSettingsAccessor
        {
            public T ReadDefaultSetting<T>(string key) => TryGetValue(key, out object value) ? (T)value : default;

            public void WriteDefaultSetting<T>(string key, T value) => this[key] = value;
        }

        private readonly SignInTests.Server server;
        private readonly MacPlusTokenRepository tokens;
        private readonly WebRequester requester;

        public SettingsTests(SignInTests.Server server)
        {
            this.server = server;
            // Each test instance gets its own token file under the fixture folder. The variable is
            // cleared straight after construction, so the repository has to take the path while it
            // is built.
            Environment.SetEnvironmentVariable(MacPlusTokenRepository.TokenFileVariable, Path.Combine(server.Folder, Guid.NewGuid() + ".token"));
            tokens = new MacPlusTokenRepository();
            Environment.SetEnvironmentVariable(MacPlusTokenRepository.TokenFileVariable, null);
            var settings = new Settings { [WebRequester.CLOUD_URL_SETTING] = server.Url };
            requester = new WebRequester(settings, tokens, new ProxyConfigurationService(settings));
        }

        private async Task<UserInfoHandler> SignInAsync()
        {
            var password = new SecureString();
            foreach (char c in "secret")
            {
                password.AppendChar(c);
            }
            // The authentication service shares the token repository with the requester, so the
            // token stored by sign-in is the one later cloud calls send.
            var user = await new AuthenticationService<User>(tokens, new AuthServer(server.Url, "test", "draneto-mac"), null).SignInAsync("user@example.com", password);
            // Single throws unless exactly one team is named "Home Team".
            user.ItsSelectedTeam = user.ItsTeams.Single(t => t.ItsName == "Home Team");
            return new UserInfoHandler { ItsUser = user };
        }

        private T WithDataFolder<T>(Func<T> create)
        {
            // Services take their data folder from this variable while they are created. It is
            // cleared in finally, even if creation throws.
            Environment.SetEnvironmentVariable("DRANETO_DATA_DIR", server.Folder);
            try
            {
                return create();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DRANETO_DATA_DIR", null);
            }
        }

        [Fact]
        public async Task TeamSettingsAndTheHomeSiteComeFromTheCloudAndTheHomeSiteCanBeReplaced()
        {
            var userInfo = await SignInAsync();
            var events = new EventAggregator();
            int updates = 0;
            events.GetEvent<UserAppSettingsUpdatedEvent>().Subscribe(_ => updates++, true);
            using var service = new UserAppSettingsService(events, requester, userInfo);
            var subscription = new UserSubscriptionHandlerService(requester, userInfo);

            await service.InitializeUserAppSettings();
            // A second initialisation must not publish again, so updates stays at 1 below.
            await service.InitializeUserAppSettings();

            var thresholds = service.GetTeamSettings().ItsTestCriteria.ItsTestThresholds;
            Assert.Equal(-67, thresholds.ItsMinimumSignal);
            Assert.Equal("WPA2 Personal", thresholds.ItsMinimumSecurity);
            Assert.Equal(1, updates);
            Assert.Equal(1101, service.GetMatchedHomeSite().ItsSiteId);
            Assert.False(subscription.CanUserCreateHomeSite());
            Assert.Equal("Free", subscription.GetSubscriptionOffering());

            // The home site is deleted on the server; the service's local collection is updated
            // separately by RemoveHomeSiteFromCollection. After both, GetMatchedHomeSite answers
            // null and a home site may be created again.
            await requester.DeleteAsync<UserAppSettingSiteInfo>("sites/home?teamId=11");
            service.RemoveHomeSiteFromCollection();

            Assert.Null(service.GetMatchedHomeSite());
            Assert.True(subscription.CanUserCreateHomeSite());

            // A fresh InitializeUserAppSettings reads the newly posted site back from the cloud.
            await requester.PostAsync<UserAppSettingSiteInfo>("sites/home?teamId=11", new UserAppSettingSiteInfo { ItsSiteName = "HomeNet", ItsSiteType = SiteType.HOME });
            await service.InitializeUserAppSettings();
            Assert.Equal("HomeNet", service.GetMatchedHomeSite().ItsSiteName);
            Assert.False(subscription.CanUserCreateHomeSite());
        }

        [Fact]
        public async Task CloudCallsWithoutATokenAreUnauthenticated()
        {
            // Deleting this instance's token leaves the requester nothing to send. The file is
            // private to this test instance, so other tests keep their tokens.
            tokens.DeleteToken();

            // The refusal arrives as an HttpRequestException carrying status 401.
            var refused = await Assert.ThrowsAsync<HttpRequestException>(() => requester.DeleteAsync<UserAppSettingSiteInfo>("sites/home"));
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        }

        [Fact]
        public void SiteMapsAreKeptAcrossANewServiceAndReplacedBySiteId()
        {
            // Both writes use the same id, so the second map must replace the first rather than
            // add a second entry.
            var first = WithDataFolder(() => new SiteMapService());
            long id = first.GetNewSiteId();
            first.WriteSiteMap(new SiteMap { ItsSiteId = id, ItsSite = new Site { ItsSiteType = SiteType.WORK, ItsSiteIdentifier = new SiteIdentifier { ItsSsid = "Old" } } });
            first.WriteSiteMap(new SiteMap
            {
                ItsSiteId = id,
                ItsSite = new Site { ItsSiteType = SiteType.WORK, ItsSiteIdentifier = new SiteIdentifier { ItsSsid = "HomeNet", ItsConnectedBssidMacAddress = 42 } },
                ItsRooms = new List<Room> { new Room { ItsRoomId = -1, ItsRoomName = "WORK" } }
            });

            // A new service reads the maps back from disk. Single fails if the id was stored
            // twice.
            var kept = WithDataFolder(() => new SiteMapService()).ReadSiteMaps().Single(map => map.ItsSiteId == id);

            Assert.Equal("HomeNet", kept.ItsSite.ItsSiteIdentifier.ItsSsid);
            Assert.Equal(42ul, kept.ItsSite.ItsSiteIdentifier.ItsConnectedBssidMacAddress);
            Assert.Equal("WORK", kept.ItsRooms.Single().ItsRoomName);
            // A fresh service still hands out ids above those already used.
            Assert.True(WithDataFolder(() => new SiteMapService()).GetNewSiteId() > id);
        }

        [Fact]
        public void TheNewestAuditResultOfASiteIsAnswered()
        {
            var audits = WithDataFolder(() => new AuditSummaryService());
            DateTime now = DateTime.Now;
            // The newer result is written first, and site 8's result is the newest overall. The
            // answer therefore has to go by date within the site, not by write order or by the
            // overall newest date.
            audits.WriteAuditData(new AuditResult { ItsSiteId = 7, ItsRoomName = "newer", ItsAuditDateTime = now });
            audits.WriteAuditData(new AuditResult { ItsSiteId = 7, ItsRoomName = "older", ItsAuditDateTime = now.AddHours(-1) });
            audits.WriteAuditData(new AuditResult { ItsSiteId = 8, ItsRoomName = "other", ItsAuditDateTime = now.AddHours(1) });

            var again = WithDataFolder(() => new AuditSummaryService());

            Assert.Equal("newer", again.GetAuditResult(7).ItsRoomName);
            // A site with no results answers null.
            Assert.Null(again.GetAuditResult(9));
            // Counting only sites 7 and 8 limits the check to this test's results.
            Assert.Equal(3, again.GetAllAuditResults().Count(result => result.ItsSiteId is 7 or 8));
        }
    }
}
