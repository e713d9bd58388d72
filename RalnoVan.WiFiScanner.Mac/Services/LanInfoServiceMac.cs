/*
 * Reads the gateway's IP and hardware address from the system configuration's global IPv4 state,
 * fetching a fresh copy of that state on each call.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RalnoVan.Networking.Interfaces;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.WiFi.Core.Models;
using SystemConfiguration;

namespace RalnoVan.WiFiScanner.Mac.Services
{
	/// <summary>
	/// The router's address and hardware address, as the system configuration reports them
	/// </summary>
	[Export(typeof(ILanInfoService))]
	public class LanInfoServiceMac : ILanInfoService
	{
		public string GetGatewayIpAddress()
		{
			return Read("Router");
		}

		public IMacAddress GetGatewayMacAddress()
		{
			string text = Read("RouterHardwareAddress");
			// An absent or empty value gives null rather than a MacAddress.
			return string.IsNullOrEmpty(text) ? null : new MacAddress(text);
		}

		static string Read(string name)
		{
			Dictionary<string, string> state = SCDynamicStore.CopyValue(SCDynamicStore.GlobalIPv4Key);
			// Null when there is no global IPv4 state or the state lacks the key.
			return state != null && state.TryGetValue(name, out string value) ? value : null;
		}
	}
}
