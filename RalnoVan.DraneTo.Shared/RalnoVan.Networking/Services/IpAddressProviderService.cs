/*
 * Gives this machine's local IPv4 address, taken from the network interfaces that are up, skipping
 * loopback.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using RalnoVan.Networking.Interfaces;

namespace RalnoVan.Networking.Services
{
    [Export(typeof(IIpAddressProviderService))]
    public class IpAddressProviderService : IIpAddressProviderService
    {
        public string GetLocalIpAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "0.0.0.0";
        }
    }
}
