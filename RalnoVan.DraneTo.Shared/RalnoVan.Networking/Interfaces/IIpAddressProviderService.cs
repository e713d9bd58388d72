namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Tells the IP addresses of this machine's interfaces
    /// </summary>
    public interface IIpAddressProviderService
    {
        /// <summary>
        /// The IPv4 address of the first interface that is up (not the loopback), or 0.0.0.0
        /// </summary>
        string GetLocalIpAddress();
    }
}
