using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.WiFiScanner.Mac.Services
{
	[Export(typeof(IWiFiLinkSpeedProvider))]
	[Export(typeof(WiFiLinkSpeedProvider))]
	public class WiFiLinkSpeedProvider : IWiFiLinkSpeedProvider
	{
		Regex _regEx;

		/// <summary>
		/// Transmit rate of the Wi-Fi interface in Mbps, null when not connected
		/// </summary>
		public double? GetTransmitRate()
		{
			global::CoreWlan.CWInterface wiFiInterface = global::CoreWlan.CWWiFiClient.SharedWiFiClient.MainInterface;
			// A null SSID counts as not connected, so null is returned even when the interface
			// reports a rate.
			return wiFiInterface?.Ssid == null ? (double?)null : wiFiInterface.TransmitRate;
		}
	}
}
