using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// The user as the sign-in server's token describes them; a new User is the signed-out user
    /// </summary>
    public class User
    {
        #region Constants

        /// <summary>
        /// The term is compared ignoring case, so "trial" and "TRIAL" both count.
        /// </summary>
        private const string TrialTerm = "Trial";

        #endregion

        #region Properties

        public int ItsUserId { get; set; }

        public string ItsFullName { get; set; }

        public string ItsEmail { get; set; }

        public List<Team> ItsTeams { get; set; } = new List<Team>();

        public Team ItsSelectedTeam { get; set; }

        /// <summary>
        /// True when the user comes from a valid, unexpired token
        /// </summary>
        public bool ItsAuthenticatedFlag { get; set; }

        /// <summary>
        /// Set by the app when one of the user's teams has a paid offering
        /// </summary>
        public bool ItsPaidUserFlag { get; set; }

        /// <summary>
        /// True when the selected team's subscription is a trial that has not ended
        /// </summary>
        public bool ItsInTrialFlag
        {
            get
            {
                var subscription = ItsSelectedTeam?.ItsSubscription;
                // A trial past its expiration is no longer in trial, while a trial with no
                // expiration date stays in trial.
                return subscription != null && string.Equals(subscription.ItsTermString, TrialTerm, StringComparison.OrdinalIgnoreCase) && !subscription.IsExpired();
            }
        }

        /// <summary>
        /// Days until the trial ends (0 when not in a trial or when the trial has no end)
        /// </summary>
        public double ItsTrialEndDays
        {
            get
            {
                var expiration = ItsSelectedTeam?.ItsSubscription?.ItsExpirationDate;
                if (!ItsInTrialFlag || !expiration.HasValue)
                {
                    return 0;
                }
                // The answer is in fractional days, so 36 hours left gives 1.5. Max keeps it at 0
                // if the trial ends between the two reads of the clock.
                return Math.Max(0, (expiration.Value.ToUniversalTime() - DateTime.UtcNow).TotalDays);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when one of the user's teams has a subscription to the offering that has not expired
        /// </summary>
        public bool CanUseOffering(string offering)
        {
            // Offering names compare exactly, including case. Null teams and teams without a
            // subscription are skipped.
            return ItsTeams != null && ItsTeams.Any(team => team?.ItsSubscription != null &&
                                                            team.ItsSubscription.ItsOffering == offering &&
                                                            !team.ItsSubscription.IsExpired());
        }

        #endregion
    }
}
