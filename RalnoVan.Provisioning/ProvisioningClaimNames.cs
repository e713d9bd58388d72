namespace RalnoVan.Provisioning
{
    /// <summary>
    /// The claims the sign-in server writes in its tokens
    /// </summary>
    internal static class ProvisioningClaimNames
    {
        /// <summary>
        /// "sub", "name" and "email" are the registered JWT and OpenID Connect claim names.
        /// </summary>
        public const string UserId = "sub";
        public const string FullName = "name";
        public const string Email = "email";
        /// <summary>
        /// JSON array of { id, name, offering, term, expiration }
        /// </summary>
        public const string Teams = "teams";
    }
}
