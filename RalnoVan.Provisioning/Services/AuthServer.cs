using System;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// The client of the sign-in server: signs in and refreshes tokens (JSON over HTTP).
    /// The server signs its tokens (HS256) with a secret it keeps; it checks that signature when it
    /// refreshes a token. The client cannot check an HS256 signature without that secret, so it takes
    /// the token's claims as they are, after checking the issuer (this server), the audience (the client
    /// id, when one is set) and the lifetime: see <see cref="JwtSecurityTokenHandlerExtension"/>.
    /// </summary>
    public class AuthServer
    {
        #region Constants

        private const string TokenPath = "auth/token";
        private const string RefreshPath = "auth/refresh";
        /// <summary>
        /// A request is cancelled after 20 seconds. HttpClient then throws TaskCanceledException,
        /// which AuthenticationService reports as an unreachable server.
        /// </summary>
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(20);

        #endregion

        #region Constructors

        /// <param name="url">The server's base address, e.g. http://127.0.0.1:5080</param>
        /// <param name="environment">The environment name the app runs in (kept for the caller)</param>
        /// <param name="clientId">The app's client id: sent with the sign-in, it becomes the token's audience</param>
        public AuthServer(string url, string environment, string clientId)
        {
            ItsUrl = url?.TrimEnd('/');
            ItsEnvironment = environment;
            ItsClientId = clientId;
        }

        #endregion

        #region Properties

        public string ItsUrl { get; }

        public string ItsEnvironment { get; }

        public string ItsClientId { get; }

        /// <summary>
        /// The issuer the server writes in its tokens: the scheme, host and port it is called at
        /// </summary>
        public string ItsIssuer => Uri.TryCreate(ItsUrl, UriKind.Absolute, out Uri uri) ? uri.GetLeftPart(UriPartial.Authority) : ItsUrl;

        /// <summary>
        /// The proxy for the server's requests; null uses HttpClient.DefaultProxy (the app's proxy settings)
        /// </summary>
        public IWebProxy ItsProxy { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Signs in; answers the server's token.
        /// Throws AuthenticationException with the server's message when it refuses,
        /// HttpRequestException or TaskCanceledException when it cannot be reached.
        /// </summary>
        public Task<string> SignInAsync(string email, SecureString password)
        {
            var body = new JObject
            {
                ["email"] = email,
                ["password"] = ToPlainText(password),
                ["clientId"] = ItsClientId
            };
            return PostForTokenAsync(TokenPath, body);
        }

        /// <summary>
        /// Answers a new token for a valid one; throws as <see cref="SignInAsync"/> does
        /// </summary>
        public Task<string> RefreshAsync(string token)
        {
            return PostForTokenAsync(RefreshPath, new JObject { ["token"] = token });
        }

        private async Task<string> PostForTokenAsync(string path, JObject body)
        {
            // This is checked before any request, so a missing address surfaces as an
            // AuthenticationException rather than a URI error.
            if (string.IsNullOrEmpty(ItsUrl))
            {
                throw new AuthenticationException("No sign-in server is configured.");
            }

            // A new client and handler are made per call and disposed with the response. A proxy
            // set on ItsProxy later applies from the next request.
            using (var client = CreateClient())
            using (var content = new StringContent(body.ToString(), Encoding.UTF8, "application/json"))
            using (var response = await client.PostAsync($"{ItsUrl}/{path}", content).ConfigureAwait(false))
            {
                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The body is parsed before the status check so a refusal's message can be shown.
                // A body that is not JSON gives null.
                JObject answer = TryParse(text);

                // A 400, 401 or 403 means the server refused the request. Other failures, such as
                // a 500, reach EnsureSuccessStatusCode and throw HttpRequestException instead.
                if (response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.Unauthorized ||
                    response.StatusCode == HttpStatusCode.Forbidden)
                {
                    string message = answer?.Value<string>("message");
                    throw new AuthenticationException(string.IsNullOrEmpty(message) ? "The sign-in server refused the request." : message);
                }

                response.EnsureSuccessStatusCode();

                // A success that carries no token string is reported as a transport failure, not
                // as a refusal.
                string token = answer?.Value<string>("token");
                if (string.IsNullOrEmpty(token))
                {
                    throw new HttpRequestException("The sign-in server answered no token.");
                }
                return token;
            }
        }

        private HttpClient CreateClient()
        {
            // Without ItsProxy the handler keeps its defaults, which use HttpClient.DefaultProxy.
            HttpMessageHandler handler = ItsProxy == null
                ? new HttpClientHandler()
                : new HttpClientHandler { Proxy = ItsProxy, UseProxy = true };
            // The true argument means disposing the client also disposes the handler.
            return new HttpClient(handler, true) { Timeout = RequestTimeout };
        }

        private static JObject TryParse(string text)
        {
            try
            {
                // Any parse failure, including an empty or null body or a JSON array, answers null
                // so the caller falls back to its own message.
                return JObject.Parse(text);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string ToPlainText(SecureString secure)
        {
            // A null password is sent as an empty string.
            if (secure == null)
            {
                return string.Empty;
            }

            IntPtr pointer = IntPtr.Zero;
            try
            {
                // The unmanaged copy is zeroed and freed in the finally block, even when the
                // conversion throws.
                pointer = Marshal.SecureStringToGlobalAllocUnicode(secure);
                return Marshal.PtrToStringUni(pointer) ?? string.Empty;
            }
            finally
            {
                if (pointer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }

        #endregion
    }
}
