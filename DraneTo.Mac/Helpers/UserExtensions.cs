/*
 * Extension methods on the provisioning User. One marks the user as paid when they can use any of
 * five offerings. The other picks a default team among those whose subscription is for the Signifi
 * or Vault offering and has not expired.
 */
using RalnoVan.Infrastructure.Properties;
using RalnoVan.Provisioning.Models;
using System.Collections.Generic;
using System.Linq;
using RalnoVan.DraneTo.Shared;

namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Various extensions useful for the <see cref="User"/> class.
    /// </summary>
    public static class UserExtensions
    {
        /// <summary>
        /// Update RalnoVan.Provisioning.User to DraneTo
        /// </summary>
        /// <param name="user">User object to check if they are a DraneTo user. Required</param>
        /// <returns>Always returns True</returns>
        [NotNull]
        public static bool UpdateUserForDraneTo(this User user)
        {
            // This only ever sets the flag to true. A user matching none of the offerings keeps
            // whatever ItsPaidUserFlag already held, and the method returns true either way.
            if (user.CanUseOffering(ProvisioningConstantsHelper.Offering.Signifi) ||
                user.CanUseOffering(ProvisioningConstantsHelper.Offering.Vault) ||
                user.CanUseOffering(ProvisioningConstantsHelper.Offering.WiFiDefense) ||
                user.CanUseOffering(ProvisioningConstantsHelper.Offering.HeatMapper) ||
                user.CanUseOffering(ProvisioningConstantsHelper.Offering.InSpector))
                user.ItsPaidUserFlag = true;

            return true;
        }

        [NotNull]
        public static Team GetUserDefaultSelectedTeam(this User user)
        {
            // Takes the first qualifying team in ItsTeams order; FirstOrDefault yields the default
            // value of Team when no team qualifies.
            return GetSelectableTeams(user).FirstOrDefault();
        }

        private static List<Team> GetSelectableTeams(User user)
        {
            return user.ItsTeams
                .Where(x => (x.ItsSubscription.ItsOffering == ProvisioningConstantsHelper.Offering.Signifi ||
                             x.ItsSubscription.ItsOffering == ProvisioningConstantsHelper.Offering.Vault) &&
                            !x.ItsSubscription.IsExpired())
                .ToList();
        }
    }
}
