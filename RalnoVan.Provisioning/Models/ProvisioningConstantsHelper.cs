namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// Names the sign-in server uses
    /// </summary>
    public static class ProvisioningConstantsHelper
    {
        /// <summary>
        /// The paid offerings a team's subscription can name
        /// </summary>
        public static class Offering
        {
            /// <summary>
            /// These are compared by exact, case-sensitive equality in CanUseOffering and
            /// UserInfoProvider, so they must match the server's spelling.
            /// </summary>
            public const string Signifi = "Signifi";
            public const string Vault = "Vault";
            public const string WiFiDefense = "WiFiDefense";
            public const string HeatMapper = "HeatMapper";
            public const string InSpector = "InSpector";
        }
    }
}
