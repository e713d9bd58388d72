using System.Threading.Tasks;
using RalnoVan.DraneTo.Cloud.Models;

namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Keeps the signed-in team's app settings from the cloud
    /// </summary>
    public interface IUserAppSettingsService
    {
        /// <summary>
        /// The team's test criteria; null until the cloud has answered
        /// </summary>
        TeamSettings GetTeamSettings();

        /// <summary>
        /// Reads the team's settings and sites from the cloud
        /// </summary>
        Task InitializeUserAppSettings();

        /// <summary>
        /// The cloud's home site, when there is one
        /// </summary>
        UserAppSettingSiteInfo GetMatchedHomeSite();

        /// <summary>
        /// Takes the home site out of the collection of sites read from the cloud.
        /// </summary>
        void RemoveHomeSiteFromCollection();
    }
}
