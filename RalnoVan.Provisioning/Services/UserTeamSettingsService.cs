/*
 * Gives the signed-in user's teams and records a chosen team both on the in-memory user and in the
 * app settings. Both members read the user from the shared UserInfoHandler on every call, so a
 * sign-in or sign-out between calls changes what they see.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// The signed-in user's teams; the selected team is kept in the settings as DefaultTeamId
    /// </summary>
    [Export(typeof(IUserTeamSettingsService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserTeamSettingsService : IUserTeamSettingsService
    {
        #region Constants

        public const string DefaultTeamIdSetting = "DefaultTeamId";

        #endregion

        #region Member Variables

        private readonly UserInfoHandler itsUserInfoHandler;
        private readonly IAppSettingsAccessor itsAppSettings;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public UserTeamSettingsService(UserInfoHandler userInfoHandler, IAppSettingsAccessor appSettings)
        {
            itsUserInfoHandler = userInfoHandler ?? throw new ArgumentNullException(nameof(userInfoHandler));
            itsAppSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        }

        #endregion

        #region IUserTeamSettingsService Implementation

        public List<Team> GetUserTeamList()
        {
            // Returns a new list on each call, so callers may add or remove items without touching
            // the user's own collection. With no user or no teams it gives an empty list rather
            // than null.
            return itsUserInfoHandler.ItsUser?.ItsTeams?.ToList() ?? new List<Team>();
        }

        public void UpdateSelectedTeam(Team team)
        {
            if (team == null)
            {
                throw new ArgumentNullException(nameof(team));
            }

            // The user is updated first and the setting written after, so if the write throws, the
            // in-memory selection has already changed.
            var user = itsUserInfoHandler.ItsUser ?? throw new InvalidOperationException("No user is signed in.");
            user.ItsSelectedTeam = team;
            itsAppSettings.WriteDefaultSetting<ulong>(DefaultTeamIdSetting, team.ItsId);
        }

        #endregion
    }
}
