// Stand-in for macOS SystemConfiguration: the dynamic store's global IPv4 state, read from the device file ("router", "routerMac").
using System.Collections.Generic;
using MacOSStandIn;

namespace SystemConfiguration
{
    public static class SCDynamicStore
    {
        public const string GlobalIPv4Key = "State:/Network/Global/IPv4";

        /// <summary>The value of a store key: only GlobalIPv4Key is known (Router, RouterHardwareAddress); null otherwise.</summary>
        public static Dictionary<string, string> CopyValue (string key) =>
            key != GlobalIPv4Key ? null : new Dictionary<string, string> {
                ["Router"] = DeviceFile.String (DeviceFile.Root, "router"),
                ["RouterHardwareAddress"] = DeviceFile.String (DeviceFile.Root, "routerMac")
            };
    }
}
