/*
 * Answers what the signed-in team's subscription allows by asking the cloud, synchronously, each
 * time either question is asked, and keeps the last non-null answer to fall back on. Both public
 * methods go through ReadSubscription. It reads the selected team's id, GETs that team's
 * subscription through the web requester and stores the reply. With no team, or when the call
 * fails, the stored answer stays and is returned.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Threading.Tasks;
using RalnoVan.DraneTo.Cloud.Interfaces;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.Networking.Interfaces;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.DraneTo.Cloud.Services
{
    /// <summary>
    /// Asks the cloud what the signed-in team's subscription allows (GET teams/{id}/subscription); when it cannot
    /// be asked, the last answer holds (at first: a home site may be created, no offering)
    /// </summary>
    [Export(typeof(IUserSubscriptionHandlerService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserSubscriptionHandlerService : IUserSubscriptionHandlerService
    {
        private readonly IWebRequester itsWebRequester;
        private readonly UserInfoHandler itsUserInfoHandler;
        /// <summary>
        /// The starting answer allows a home site and has an empty offering, so with no team or no
        /// reachable cloud CanUserCreateHomeSite returns true.
        /// </summary>
        private TeamSubscription itsLastSubscription = new TeamSubscription { ItsOffering = string.Empty, ItsCanCreateHomeSite = true };

        [ImportingConstructor]
        public UserSubscriptionHandlerService(IWebRequester webRequester, UserInfoHandler userInfoHandler)
        {
            itsWebRequester = webRequester;
            itsUserInfoHandler = userInfoHandler;
        }

        public bool CanUserCreateHomeSite()
        {
            return ReadSubscription().ItsCanCreateHomeSite;
        }

        /// <summary>
        /// The team's offering, e.g. "Signifi Home"; never null
        /// </summary>
        public string GetSubscriptionOffering()
        {
            return ReadSubscription().ItsOffering ?? string.Empty;
        }

        private TeamSubscription ReadSubscription()
        {
            // A null anywhere along this chain (no handler, user or selected team) skips the cloud
            // call.
            uint? teamId = itsUserInfoHandler?.ItsUser?.ItsSelectedTeam?.ItsId;
            if (teamId != null)
            {
                try
                {
                    // The async call runs on the thread pool and is then blocked on, so this
                    // method stays synchronous. A null reply, such as an empty body, keeps the
                    // previous answer.
                    itsLastSubscription = Task.Run(() => itsWebRequester.GetAsync<TeamSubscription>($"teams/{teamId}/subscription")).GetAwaiter().GetResult()
                        ?? itsLastSubscription;
                }
                catch (Exception exception)
                {
                    // Any failure, such as a failed HTTP status thrown by the requester, is only
                    // logged, and the previous answer is returned.
                    Debug.WriteLine($"UserSubscriptionHandlerService could not read the subscription of team {teamId}: {exception.Message}");
                }
            }
            return itsLastSubscription;
        }
    }
}
