using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using RalnoVan.Provisioning.Services;

namespace RalnoVan.Provisioning
{
    /// <summary>
    /// Reads a sign-in server's token into a <see cref="JwtSecurityToken"/>
    /// </summary>
    public static class JwtSecurityTokenHandlerExtension
    {
        #region Methods

        /// <summary>
        /// The token when it is well formed, issued by the server, meant for its client id (when the server
        /// has one) and within its lifetime; otherwise null. Its signature is the server's to check
        /// (see <see cref="AuthServer"/>).
        /// </summary>
        public static JwtSecurityToken ToJwtToken(string token, AuthServer authServer)
        {
            JwtSecurityToken jwt = Read(token);
            if (jwt == null || authServer == null)
            {
                return null;
            }

            if (!string.Equals(jwt.Issuer?.TrimEnd('/'), authServer.ItsIssuer, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // When no client id is configured, any audience passes.
            if (!string.IsNullOrEmpty(authServer.ItsClientId) && !jwt.Audiences.Contains(authServer.ItsClientId))
            {
                return null;
            }

            DateTime now = DateTime.UtcNow;
            // A token without an expiry (ValidTo is MinValue) is refused. The not-before time may
            // be up to one minute ahead, to allow for clock skew between client and server.
            if (jwt.ValidTo == DateTime.MinValue || jwt.ValidTo <= now || jwt.ValidFrom > now.AddMinutes(1))
            {
                return null;
            }

            return jwt;
        }

        /// <summary>
        /// The token as written, whatever its lifetime; null when it is not a JWT
        /// </summary>
        internal static JwtSecurityToken Read(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }

            try
            {
                // This only parses the token and checks neither its signature nor its lifetime.
                // Input that fails with ArgumentException answers null.
                return new JwtSecurityTokenHandler().ReadJwtToken(token.Trim());
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        #endregion
    }
}
