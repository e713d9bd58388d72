/*
 * Keeps the selected team's settings and sites read from the cloud, refreshed by a timer and on
 * demand. Each background read goes through RefreshInBackground, which lets only one read run at a
 * time, into InitializeUserAppSettings. That method publishes UserAppSettingsUpdatedEvent only
 * when the serialized data changed. Getters go through CurrentData, which returns data only for
 * the currently selected team and otherwise starts a read at most every ten seconds. The timer
 * starts at the default interval and switches to the check interval on its first tick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Networking.Interfaces;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.DraneTo.Shared.Services
{
    public partial class UserAppSettingsService
    {
        #region Member Variables
        /// <summary>
        /// When a read was last started for want of the team's data (such reads are at least ten seconds apart)
        /// </summary>
        private DateTime itsLastOnDemandReadDateTime;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public UserAppSettingsService(IEventAggregator eventAggregator, IWebRequester webRequester, UserInfoHandler userInfoHandler)
        {
            itsEventAggregator = eventAggregator;
            itsWebRequester = webRequester;
            itsUserInfoHandler = userInfoHandler;
            // AutoReset keeps the timer firing until Dispose; the first read comes one default
            // interval after construction, not at once.
            itsGetAppSettingsTimer = new Timer(DEFAULT_TIMER_INTERVAL_MS) { AutoReset = true };
            itsGetAppSettingsTimer.Elapsed += OnGetAppSettingsTimerElapsed;
            itsGetAppSettingsTimer.Start();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The signed-in team's settings; null until the cloud has answered for that team (asking it then)
        /// </summary>
        public TeamSettings GetTeamSettings()
        {
            return CurrentData()?.ItsTeamSettings;
        }

        public async Task InitializeUserAppSettings()
        {
            uint? teamId = itsUserInfoHandler?.ItsUser?.ItsSelectedTeam?.ItsId;
            // Without a selected team or a web requester, nothing is read and the stored data stay
            // as they are.
            if (teamId == null || itsWebRequester == null)
            {
                return;
            }
            try
            {
                var data = new UserAppSettingsResponseData
                {
                    ItsTeamId = teamId.Value,
                    ItsTeamSettings = await itsWebRequester.GetAsync<TeamSettings>($"teams/{teamId}/settings").ConfigureAwait(false),
                    ItsSites = await itsWebRequester.GetAsync<List<UserAppSettingSiteInfo>>($"teams/{teamId}/sites").ConfigureAwait(false)
                        ?? new List<UserAppSettingSiteInfo>()
                };
                // Before the first successful read the old data are null and serialize as "null",
                // so the first read always publishes.
                bool changed = JsonConvert.SerializeObject(data) != JsonConvert.SerializeObject(itsUserAppSettingsResponseData);
                // The data and the time are replaced only when both requests succeed; on an
                // exception the previous data are kept.
                itsUserAppSettingsResponseData = data;
                itsUserAppSettingsLastUpdatedDateTime = DateTime.Now;
                if (changed)
                {
                    itsEventAggregator?.GetEvent<UserAppSettingsUpdatedEvent>().Publish(EventArgs.Empty);
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine($"UserAppSettingsService could not read the settings of team {teamId}: {exception.Message}");
            }
        }

        /// <summary>
        /// The cloud's HOME site of the signed-in team, or null
        /// </summary>
        public UserAppSettingSiteInfo GetMatchedHomeSite()
        {
            return CurrentData()?.ItsSites?.FirstOrDefault(site => site.ItsSiteType == SiteType.HOME);
        }

        public void RemoveHomeSiteFromCollection()
        {
            // Removes HOME sites from the stored list in place; if there are no data for the
            // current team, nothing changes.
            CurrentData()?.ItsSites?.RemoveAll(site => site.ItsSiteType == SiteType.HOME);
        }

        /// <summary>
        /// The data read for the signed-in team; null (and a read started) when there is none for it yet
        /// </summary>
        private UserAppSettingsResponseData CurrentData()
        {
            var data = itsUserAppSettingsResponseData;
            // Data read for a previously selected team count as missing, and so does the case of
            // no signed-in user, because the nullable id then compares unequal.
            if (data != null && data.ItsTeamId == itsUserInfoHandler?.ItsUser?.ItsSelectedTeam?.ItsId)
            {
                return data;
            }
            // The field starts at DateTime.MinValue, so the first miss always starts a read;
            // further misses within ten seconds just return null.
            if (DateTime.Now - itsLastOnDemandReadDateTime > TimeSpan.FromSeconds(10))
            {
                itsLastOnDemandReadDateTime = DateTime.Now;
                RefreshInBackground();
            }
            return null;
        }

        private void OnGetAppSettingsTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The first tick moves the timer from the default interval to the check interval;
            // later ticks leave it unchanged.
            if (itsGetAppSettingsTimer.Interval != USER_APP_SETTINGS_CHECK_INTERVAL_MS)
            {
                itsGetAppSettingsTimer.Interval = USER_APP_SETTINGS_CHECK_INTERVAL_MS;
            }
            // While this flag is set, timer ticks skip the read but keep the timer running.
            if (!itsWaitToUpdateUserAppSettingsFlag)
            {
                RefreshInBackground();
            }
        }

        private async void RefreshInBackground()
        {
            // Interlocked.Exchange sets the busy flag and returns its old value. For example, if a
            // timer tick and a CurrentData miss arrive together, only the first starts a read and
            // the second returns at once.
            if (itsUserInfoHandler?.ItsUser?.ItsSelectedTeam == null || System.Threading.Interlocked.Exchange(ref isGettingAppSettingsTimer, true))
            {
                return;
            }
            try
            {
                // InitializeUserAppSettings catches its own exceptions, so this async void method
                // does not raise one from the read.
                await InitializeUserAppSettings().ConfigureAwait(false);
            }
            finally
            {
                // The flag is cleared even after a failed read, so later reads are not blocked.
                isGettingAppSettingsTimer = false;
            }
        }
        #endregion
    }
}
