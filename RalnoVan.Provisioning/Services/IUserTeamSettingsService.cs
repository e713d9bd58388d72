using System.Collections.Generic;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// The signed-in user's teams and the team they work in
    /// </summary>
    public interface IUserTeamSettingsService
    {
        List<Team> GetUserTeamList();

        /// <summary>
        /// Selects the team for the user and keeps its id as the setting DefaultTeamId
        /// </summary>
        void UpdateSelectedTeam(Team team);
    }
}
