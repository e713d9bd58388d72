using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using Foundation;
using RalnoVan.WiFi.Core;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.WiFi.Core.Models;
using SystemConfiguration;

namespace RalnoVan.WiFiScanner.Mac.Services
{
	[Export(typeof(IWiFiLinkSpeedProvider))]
	[Export(typeof(WiFiLinkSpeedProvider))]
	public class WiFiLinkSpeedProvider : IWiFiLinkSpeedProvider
	{
		Regex _regEx;
	}
}
