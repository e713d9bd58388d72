using System;
using System.ComponentModel.Composition;
using System.Net;
using RalnoVan.Infrastructure.Interfaces;

namespace RalnoVan.Infrastructure.Services
{
    /// <summary>
    /// The proxy settings (ProxyHttp, ProxyPort, ProxyUser, ProxyPass) and the proxy they give
    /// </summary>
    [Export(typeof(IProxyConfigurationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProxyConfigurationService : IProxyConfigurationService
    {
        #region Constants
        /// <summary>
        /// These keys name the stored values, so changing one stops the app from finding settings
        /// saved under the old key.
        /// </summary>
        public const string PROXY_HTTP = "ProxyHttp";
        public const string PROXY_PORT = "ProxyPort";
        public const string PROXY_USER = "ProxyUser";
        public const string PROXY_PASS = "ProxyPass";
        #endregion

        #region Member Variables
        private readonly IAppSettingsAccessor itsAppSettingsAccessor;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public ProxyConfigurationService(IAppSettingsAccessor appSettingsAccessor)
        {
            itsAppSettingsAccessor = appSettingsAccessor;
            // Loading here means the properties hold the stored values as soon as the part is
            // composed.
            ConfigureProxy();
        }
        #endregion

        #region Properties
        public string ItsProxyHttp { get; private set; }

        public string ItsProxyPort { get; private set; }

        /// <summary>
        /// ConfigureProxy replaces this instance in the constructor and always sets a new one, so
        /// ItsCredentials is never null.
        /// </summary>
        public ProxyCredentials ItsCredentials { get; private set; } = new ProxyCredentials();
        #endregion

        #region Methods
        public void ConfigureProxy()
        {
            ItsProxyHttp = itsAppSettingsAccessor.ReadDefaultSetting<string>(PROXY_HTTP);
            ItsProxyPort = itsAppSettingsAccessor.ReadDefaultSetting<string>(PROXY_PORT);
            // A new instance is set rather than changing the old one, so a caller that holds the
            // previous credentials keeps its values.
            ItsCredentials = new ProxyCredentials
            {
                ItsUser = itsAppSettingsAccessor.ReadDefaultSetting<string>(PROXY_USER),
                ItsPass = itsAppSettingsAccessor.ReadDefaultSetting<string>(PROXY_PASS)
            };
        }

        public void Save(string proxyHttp, string proxyPort, string user, string pass)
        {
            // Only the host and port are trimmed. The user and password are stored exactly as
            // given, spaces included.
            itsAppSettingsAccessor.WriteDefaultSetting(PROXY_HTTP, proxyHttp?.Trim());
            itsAppSettingsAccessor.WriteDefaultSetting(PROXY_PORT, proxyPort?.Trim());
            itsAppSettingsAccessor.WriteDefaultSetting(PROXY_USER, user);
            itsAppSettingsAccessor.WriteDefaultSetting(PROXY_PASS, pass);
            // Reading the values back makes the properties show what the accessor stored, not the
            // raw arguments.
            ConfigureProxy();
        }
        #endregion
    }

    /// <summary>
    /// The proxy that the saved settings give
    /// </summary>
    public static class ProxyConfigurationExtensions
    {
        /// <summary>
        /// The saved proxy (host, or URL, and port; with credentials when a user is saved), or null when none is saved
        /// or the host is not valid; local addresses go around it
        /// </summary>
        public static IWebProxy GetWebProxy(this IProxyConfigurationService settings)
        {
            // A null service, or a null or blank host, gives null below.
            string host = settings?.ItsProxyHttp?.Trim();
            if (string.IsNullOrEmpty(host) ||
                !Uri.TryCreate(host.Contains("://") ? host : "http://" + host, UriKind.Absolute, out Uri uri))
            {
                return null;
            }
            var builder = new UriBuilder(uri);
            // A port that is not numeric or lies outside 1–65535, such as "0" or "abc", keeps the
            // URI's own port: the one written in the host, or 80 for http.
            if (int.TryParse(settings.ItsProxyPort, out int port) && port > 0 && port < 65536)
            {
                builder.Port = port;
            }
            // The true argument makes requests to local addresses bypass the proxy.
            return new WebProxy(builder.Uri, true)
            {
                Credentials = string.IsNullOrEmpty(settings.ItsCredentials?.ItsUser) ? null : new NetworkCredential(settings.ItsCredentials.ItsUser, settings.ItsCredentials.ItsPass)
            };
        }
    }
}
