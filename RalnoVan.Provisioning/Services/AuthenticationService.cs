using System;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.Authentication;
using System.Threading.Tasks;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// Signs the user in through the sign-in server and reads the signed-in user from the stored token
    /// </summary>
    public class AuthenticationService<TUser> where TUser : User, new()
    {
        #region Member Variables

        private readonly ITokenRepository itsTokenRepository;
        private readonly AuthServer itsAuthServer;
        private readonly UserFactory<TUser> itsUserFactory = new UserFactory<TUser>();

        #endregion

        #region Constructors

        /// <param name="tokenRepository">Where the token is kept</param>
        /// <param name="authServer">The sign-in server</param>
        /// <param name="proxy">The proxy for the sign-in requests; null keeps the server's own (by default the app's proxy settings)</param>
        public AuthenticationService(ITokenRepository tokenRepository, AuthServer authServer, IWebProxy proxy)
        {
            itsTokenRepository = tokenRepository ?? throw new ArgumentNullException(nameof(tokenRepository));
            itsAuthServer = authServer ?? throw new ArgumentNullException(nameof(authServer));
            // Only a non-null proxy overrides the server's own. It is set on the AuthServer
            // instance, so every holder of that instance uses it.
            if (proxy != null)
            {
                itsAuthServer.ItsProxy = proxy;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The user of the stored token when it is valid and unexpired; otherwise a signed-out user
        /// </summary>
        public TUser CurrentUser()
        {
            // Every failure, whether no token, a malformed one, the wrong issuer or audience, or
            // an expired token, passes null to the factory.
            return itsUserFactory.FromToken(JwtSecurityTokenHandlerExtension.ToJwtToken(itsTokenRepository.ReadToken(), itsAuthServer));
        }

        /// <summary>
        /// Signs in, stores the server's token and answers the signed-in user.
        /// Throws AuthenticationException with the server's message when it refuses or cannot be reached.
        /// </summary>
        public async Task<TUser> SignInAsync(string email, SecureString password)
        {
            string token;
            try
            {
                // A refusal passes through as the server's AuthenticationException; only transport
                // failures and timeouts are rewrapped.
                token = await itsAuthServer.SignInAsync(email, password).ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is TaskCanceledException)
            {
                throw new AuthenticationException("The sign-in server cannot be reached. Check the connection or the proxy settings.", exception);
            }

            // The token is validated before it is stored, so a token that CurrentUser would reject
            // is never written.
            var jwt = JwtSecurityTokenHandlerExtension.ToJwtToken(token, itsAuthServer);
            if (jwt == null)
            {
                throw new AuthenticationException("The sign-in server answered a token that is not valid.");
            }

            // The token is written only after validation, so a failed sign-in leaves the previous
            // token in place.
            itsTokenRepository.WriteToken(token);
            return itsUserFactory.FromToken(jwt);
        }

        #endregion
    }
}
