/*
 * Every cloud call goes through one private SendAsync. It joins the CloudUrl setting and the path,
 * adds the stored token as a Bearer header, sends the request through a shared HttpClient and
 * returns the body bytes. The JSON methods wrap it: they serialize POST bodies and deserialize
 * answers with Json.NET. The byte methods send or return raw data and pass the caller's
 * cancellation token. Client() makes the HttpClient again when the proxy settings give a new key,
 * under a lock, so concurrent calls share one client.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Infrastructure.Services;
using RalnoVan.Networking.Interfaces;
using RalnoVan.Provisioning.Services;

namespace RalnoVan.Networking.Services
{
    /// <summary>
    /// Sends the cloud calls: paths under the setting CloudUrl, the stored token as Bearer, JSON bodies,
    /// through the saved proxy; a failed status throws HttpRequestException with the status code
    /// </summary>
    [Export(typeof(IWebRequester))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WebRequester : IWebRequester
    {
        #region Constants
        /// <summary>
        /// The name of the default setting that holds the base URL. A blank value makes every call
        /// throw before anything is sent.
        /// </summary>
        public const string CLOUD_URL_SETTING = "CloudUrl";
        #endregion

        #region Member Variables
        private readonly IAppSettingsAccessor itsAppSettingsAccessor;
        private readonly ITokenRepository itsTokenRepository;
        private readonly IProxyConfigurationService itsProxyConfigurationService;
        /// <summary>
        /// Guards itsClient and itsClientProxyKey, which Client() reads and replaces together.
        /// </summary>
        private readonly object itsLock = new object();
        private HttpClient itsClient;
        /// <summary>
        /// Proxy host, port, user and password joined by |, as they were when the current client
        /// was made.
        /// </summary>
        private string itsClientProxyKey;
        #endregion

        #region Constructors
        /// <summary>
        /// The proxy service is imported with AllowDefault, so composition succeeds without one.
        /// </summary>
        [ImportingConstructor]
        public WebRequester(IAppSettingsAccessor appSettingsAccessor, ITokenRepository tokenRepository,
            [Import(AllowDefault = true)] IProxyConfigurationService proxyConfigurationService)
        {
            itsAppSettingsAccessor = appSettingsAccessor;
            itsTokenRepository = tokenRepository;
            itsProxyConfigurationService = proxyConfigurationService;
        }
        #endregion

        #region Methods
        public async Task<T> GetAsync<T>(string path)
        {
            return FromJson<T>(await SendAsync(HttpMethod.Get, path, null, CancellationToken.None).ConfigureAwait(false));
        }

        public async Task<TResponse> PostAsync<TResponse>(string path, object body)
        {
            // The body is serialized with Json.NET's default settings and sent as UTF-8
            // application/json.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return FromJson<TResponse>(await SendAsync(HttpMethod.Post, path, content, CancellationToken.None).ConfigureAwait(false));
        }

        public async Task<TResponse> DeleteAsync<TResponse>(string path)
        {
            return FromJson<TResponse>(await SendAsync(HttpMethod.Delete, path, null, CancellationToken.None).ConfigureAwait(false));
        }

        public Task<byte[]> GetBytesAsync(string path, CancellationToken cancellationToken)
        {
            return SendAsync(HttpMethod.Get, path, null, cancellationToken);
        }

        public Task PostBytesAsync(string path, byte[] data, CancellationToken cancellationToken)
        {
            // A null array is sent as an empty body.
            return SendAsync(HttpMethod.Post, path, new ByteArrayContent(data ?? Array.Empty<byte>()), cancellationToken);
        }

        private async Task<byte[]> SendAsync(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            string baseUrl = itsAppSettingsAccessor.ReadDefaultSetting<string>(CLOUD_URL_SETTING);
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                // The content is disposed here because no request is made to own it.
                content?.Dispose();
                throw new HttpRequestException($"No cloud URL is set (setting {CLOUD_URL_SETTING}).");
            }

            // Slashes are trimmed on both sides, so base x/api/ and path /teams/7 join as
            // x/api/teams/7 with exactly one slash.
            using (var request = new HttpRequestMessage(method, baseUrl.TrimEnd('/') + "/" + path.TrimStart('/')) { Content = content })
            {
                string token = itsTokenRepository?.ReadToken();
                // With no stored token the request is sent without an Authorization header.
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                // Disposing the request also disposes its content, and the response is disposed
                // once its body has been read.
                using (var response = await Client().SendAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // The exception carries the numeric status, its reason phrase and the
                        // status code itself. For example, a 404 reads "GET teams/7/subscription
                        // answered 404 Not Found".
                        throw new HttpRequestException($"{method} {path} answered {(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
                    }
                    return await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The client, made again when the saved proxy has changed
        /// </summary>
        private HttpClient Client()
        {
            var settings = itsProxyConfigurationService;
            // A change in any of host, port, user or password gives a new key, and so a new client
            // on the next call.
            string key = $"{settings?.ItsProxyHttp}|{settings?.ItsProxyPort}|{settings?.ItsCredentials?.ItsUser}|{settings?.ItsCredentials?.ItsPass}";
            lock (itsLock)
            {
                if (itsClient == null || key != itsClientProxyKey)
                {
                    IWebProxy proxy = settings.GetWebProxy();
                    var handler = new HttpClientHandler();
                    if (proxy != null)
                    {
                        handler.Proxy = proxy;
                        handler.UseProxy = true;
                    }
                    // The second argument makes the client dispose its handler when it is
                    // disposed.
                    itsClient = new HttpClient(handler, true);
                    itsClientProxyKey = key;
                }
                return itsClient;
            }
        }

        private static T FromJson<T>(byte[] body)
        {
            // An empty or missing body gives default(T), which is null for a reference type.
            return body == null || body.Length == 0 ? default : JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(body));
        }
        #endregion
    }
}
