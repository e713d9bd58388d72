using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// Refreshes the stored token through the sign-in server and stores the new one
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserTokenUpdater
    {
        #region Constants

        /// <summary>
        /// A token with less time left than this is refreshed
        /// </summary>
        private static readonly TimeSpan RefreshMargin = TimeSpan.FromMinutes(10);

        #endregion

        #region Member Variables

        private readonly ITokenRepository itsTokenRepository;
        private readonly SemaphoreSlim itsRefreshLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The sign-in server, when the container holds one; otherwise the token's issuer is called
        /// </summary>
        [Import(AllowDefault = true)]
        private AuthServer itsAuthServer;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public UserTokenUpdater(ITokenRepository tokenRepository)
        {
            itsTokenRepository = tokenRepository ?? throw new ArgumentNullException(nameof(tokenRepository));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the stored token when forced or when it expires within ten minutes.
        /// Answers true when a new token was stored; on a refusal or an unreachable server the stored token stays.
        /// </summary>
        public async Task<bool> StartAsync(bool forceRefresh)
        {
            // One refresh at a time: a caller that waited here reads the token again, so it sees
            // the one just stored and, unless forced, skips a second refresh.
            await itsRefreshLock.WaitAsync().ConfigureAwait(false);
            try
            {
                string token = itsTokenRepository.ReadToken();
                var jwt = JwtSecurityTokenHandlerExtension.Read(token);
                // A token that cannot be read is left as it is and not refreshed.
                if (jwt == null)
                {
                    return false;
                }

                // Checked against UtcNow: 15 minutes left keeps the token; 9 minutes left, or
                // already expired (a negative span), refreshes it.
                if (!forceRefresh && jwt.ValidTo - DateTime.UtcNow > RefreshMargin)
                {
                    return false;
                }

                // Without an imported server, one is built from the token's issuer.
                var server = itsAuthServer ?? new AuthServer(jwt.Issuer, null, null);
                string newToken = await server.RefreshAsync(token).ConfigureAwait(false);
                itsTokenRepository.WriteToken(newToken);
                return true;
            }
            catch (Exception exception) when (exception is AuthenticationException || exception is HttpRequestException ||
                                              exception is TaskCanceledException)
            {
                // Only refusals, network errors and timeouts or cancellations are swallowed; any
                // other exception reaches the caller, and the lock is still released.
                Debug.WriteLine($"UserTokenUpdater.StartAsync could not refresh the token: {exception.Message}");
                return false;
            }
            finally
            {
                itsRefreshLock.Release();
            }
        }

        #endregion
    }
}
