// Stand-in for macOS CoreWlan (Xamarin.Mac binding): only what DraneTo calls.
// The Wi-Fi interface and the networks in range come from the device file (MacOSStandIn.DeviceFile).
using System;
using System.Linq;
using System.Text.Json;
using MacOSStandIn;

namespace CoreWlan
{
    public enum CWSecurity
    {
        None = 0,
        Wep = 1,
        WpaPersonal = 2,
        Wpa2Personal = 4,
        WpaEnterprise = 8,
        Wpa2Enterprise = 10,
        Wpa3Personal = 11,
        Wpa3Enterprise = 12,
        Unknown = int.MaxValue
    }

    public class CWChannel
    {
        public nint ChannelNumber { get; internal set; }
    }

    /// <summary>A network seen by a scan: one access point (BSSID) of an SSID.</summary>
    public class CWNetwork
    {
        internal CWNetwork (JsonElement network)
        {
            Ssid = DeviceFile.String (network, "ssid");
            Bssid = DeviceFile.String (network, "bssid");
            RssiValue = (nint)DeviceFile.Number (network, "rssi");
            NoiseMeasurement = (nint)DeviceFile.Number (network, "noise");
            WlanChannel = new CWChannel { ChannelNumber = (nint)DeviceFile.Number (network, "channel") };
            Security = ParseSecurity (DeviceFile.String (network, "security"));
        }

        public string Ssid { get; }
        public string Bssid { get; }
        public nint RssiValue { get; }
        public nint NoiseMeasurement { get; }
        public CWChannel WlanChannel { get; }
        internal CWSecurity Security { get; }

        /// <summary>
        /// Each network here has exactly one security type, the one from its "security" entry, so
        /// only that type is supported; a CoreWLAN network may report support for several.
        /// </summary>
        public bool SupportsSecurity (CWSecurity security) => Security == security;

        internal static CWSecurity ParseSecurity (string text)
        {
            string key = (text ?? "").Replace (" ", "").Replace ("-", "");
            return Enum.GetValues<CWSecurity> ().FirstOrDefault (s => s.ToString ().Equals (key, StringComparison.OrdinalIgnoreCase),
                string.IsNullOrEmpty (key) ? CWSecurity.Unknown : CWSecurity.None);
        }
    }

    /// <summary>The Wi-Fi interface: its state is the device file's "wifi" entry, read on each call.</summary>
    public class CWInterface
    {
        internal CWInterface (string name)
        {
            InterfaceName = name;
        }

        JsonElement Wifi => DeviceFile.Get (DeviceFile.Root, "wifi") ?? default;

        JsonElement? Connected => PowerOn ? DeviceFile.Get (Wifi, "connected") : null;

        public string InterfaceName { get; }

        public bool PowerOn => DeviceFile.Get (Wifi, "powerOn")?.GetBoolean () ?? false;

        public string Ssid => Connected is JsonElement c ? DeviceFile.String (c, "ssid") : null;

        public string Bssid => Connected is JsonElement c ? DeviceFile.String (c, "bssid") : null;

        public nint RssiValue => Connected is JsonElement c ? (nint)DeviceFile.Number (c, "rssi") : 0;

        public double TransmitRate => Connected is JsonElement c ? DeviceFile.Number (c, "transmitRate") : 0;

        public CWChannel WlanChannel => Connected is JsonElement c ? new CWChannel { ChannelNumber = (nint)DeviceFile.Number (c, "channel") } : null;

        public CWSecurity Security => Connected is JsonElement c ? CWNetwork.ParseSecurity (DeviceFile.String (c, "security")) : CWSecurity.Unknown;

        /// <summary>Scans for networks; all networks in range when the name is null.</summary>
        public CWNetwork[] ScanForNetworksWithName (string networkName)
        {
            if (!PowerOn || DeviceFile.Get (DeviceFile.Root, "networks") is not JsonElement networks)
                return new CWNetwork[0];
            return networks.EnumerateArray ().Select (n => new CWNetwork (n))
                .Where (n => networkName == null || n.Ssid == networkName).ToArray ();
        }
    }

    public class CWWiFiClient
    {
        public static CWWiFiClient SharedWiFiClient { get; } = new CWWiFiClient ();

        /// <summary>The default Wi-Fi interface, or null when the device has none.</summary>
        public CWInterface MainInterface =>
            DeviceFile.Get (DeviceFile.Root, "wifi") is JsonElement wifi ? new CWInterface (DeviceFile.String (wifi, "interface") ?? "en0") : null;
    }
}
