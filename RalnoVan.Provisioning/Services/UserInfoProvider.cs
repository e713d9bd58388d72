/*
 * Answers the About page's subscription questions from the selected team of the user held by the
 * shared UserInfoHandler. Each call reads the handler again, so a change of user or team shows on
 * the next call. A missing user, selected team or subscription gives an empty offering and term,
 * and counts as a free subscription.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// The selected team's subscription, read from the signed-in user
    /// </summary>
    [Export(typeof(IUserInfoProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserInfoProvider : IUserInfoProvider
    {
        #region Constants

        /// <summary>
        /// An offering must match one of these names exactly, case included. "Free" or any other
        /// name counts as free.
        /// </summary>
        private static readonly string[] PaidOfferings =
        {
            ProvisioningConstantsHelper.Offering.Signifi,
            ProvisioningConstantsHelper.Offering.Vault,
            ProvisioningConstantsHelper.Offering.WiFiDefense,
            ProvisioningConstantsHelper.Offering.HeatMapper,
            ProvisioningConstantsHelper.Offering.InSpector
        };

        #endregion

        #region Member Variables

        private readonly UserInfoHandler itsUserInfoHandler;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public UserInfoProvider(UserInfoHandler userInfoHandler)
        {
            // A null handler fails here, when the part is composed, rather than on the first call.
            itsUserInfoHandler = userInfoHandler ?? throw new ArgumentNullException(nameof(userInfoHandler));
        }

        #endregion

        #region IUserInfoProvider Implementation

        public string GetOffering()
        {
            return SelectedSubscription()?.ItsOffering ?? string.Empty;
        }

        public string GetTerm()
        {
            return SelectedSubscription()?.ItsTermString ?? string.Empty;
        }

        public bool IsFreeSubscriptionFlag()
        {
            var subscription = SelectedSubscription();
            // For example, a Vault subscription that expired yesterday gives true, and a Vault
            // subscription with no expiration date gives false.
            return subscription == null || subscription.IsExpired() || !PaidOfferings.Contains(subscription.ItsOffering);
        }

        #endregion

        #region Methods

        private Subscription SelectedSubscription()
        {
            // A null at any step gives null.
            return itsUserInfoHandler.ItsUser?.ItsSelectedTeam?.ItsSubscription;
        }

        #endregion
    }
}
