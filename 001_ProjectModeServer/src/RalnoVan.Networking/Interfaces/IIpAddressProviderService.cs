namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Tells the IP addresses of this machine's interfaces
    /// </summary>
    public interface IIpAddressProviderService
    {
    }
}
