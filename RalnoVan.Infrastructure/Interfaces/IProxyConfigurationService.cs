namespace RalnoVan.Infrastructure.Interfaces
{
    /// <summary>
    /// The proxy that the application's web requests go through
    /// </summary>
    public interface IProxyConfigurationService
    {
        string ItsProxyHttp { get; }

        /// <summary>
        /// The port is kept as text, as saved. GetWebProxy uses it only when it parses to a number
        /// from 1 to 65535.
        /// </summary>
        string ItsProxyPort { get; }

        ProxyCredentials ItsCredentials { get; }

        /// <summary>
        /// Reads the saved proxy settings into the properties
        /// </summary>
        void ConfigureProxy();

        /// <summary>
        /// ProxyConfigurationService trims the host and port but keeps the user and password as
        /// given.
        /// </summary>
        void Save(string proxyHttp, string proxyPort, string user, string pass);
    }

    /// <summary>
    /// The user name and password of a proxy
    /// </summary>
    public class ProxyCredentials
    {
        public string ItsUser { get; set; }

        public string ItsPass { get; set; }
    }
}
