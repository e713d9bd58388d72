using System;

namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// A team's subscription: the offering it pays for, its term and when it ends
    /// </summary>
    public class Subscription
    {
        #region Properties

        /// <summary>
        /// The offering, one of <see cref="ProvisioningConstantsHelper.Offering"/> or "Free"
        /// </summary>
        public string ItsOffering { get; set; }

        /// <summary>
        /// The term as the server names it ("Monthly", "Annual", "Trial", ...)
        /// </summary>
        public string ItsTermString { get; set; }

        /// <summary>
        /// When the subscription ends (UTC); null when it never ends
        /// </summary>
        public DateTime? ItsExpirationDate { get; set; }

        #endregion

        #region Methods

        public bool IsExpired()
        {
            // ToUniversalTime treats an Unspecified kind as local time, so a date without a zone
            // shifts by the local offset. A subscription without an expiration date never expires.
            return ItsExpirationDate.HasValue && ItsExpirationDate.Value.ToUniversalTime() <= DateTime.UtcNow;
        }

        #endregion
    }
}
