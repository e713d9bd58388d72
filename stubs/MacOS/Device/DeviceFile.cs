// Stand-in for macOS: the devices and OS services (Wi-Fi interface, location authorization,
// router address, network path) are read from one JSON device file instead of the hardware.
using System;
using System.IO;
using System.Text.Json;

namespace MacOSStandIn
{
    /// <summary>
    /// The device file: its path is the setting DRANETO_DEVICE_FILE, else device.json beside the executable.
    /// Read anew whenever it changes, so that editing it changes what the stand-in reports.
    /// </summary>
    internal static class DeviceFile
    {
        static readonly object itsLock = new object ();
        static DateTime itsLastWrite;
        static string itsLastPath;
        static JsonElement itsRoot;

        public static string Path =>
            Environment.GetEnvironmentVariable ("DRANETO_DEVICE_FILE") is string path && path.Length > 0
                ? path
                : System.IO.Path.Combine (AppContext.BaseDirectory, "device.json");

        /// <summary>The current content of the file (an empty object when it is missing or unreadable).</summary>
        public static JsonElement Root {
            get {
                lock (itsLock) {
                    string path = Path;
                    DateTime lastWrite = File.Exists (path) ? File.GetLastWriteTimeUtc (path) : DateTime.MinValue;
                    if (path != itsLastPath || lastWrite != itsLastWrite || itsRoot.ValueKind == JsonValueKind.Undefined) {
                        itsLastPath = path;
                        itsLastWrite = lastWrite;
                        try {
                            itsRoot = JsonDocument.Parse (File.ReadAllText (path)).RootElement.Clone ();
                        } catch (Exception) {
                            itsRoot = JsonDocument.Parse ("{}").RootElement.Clone ();
                        }
                    }
                    return itsRoot;
                }
            }
        }

        public static JsonElement? Get (JsonElement element, string name) =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty (name, out JsonElement value) && value.ValueKind != JsonValueKind.Null ? value : (JsonElement?)null;

        public static string String (JsonElement element, string name) => Get (element, name)?.ToString ();

        public static double Number (JsonElement element, string name) => Get (element, name)?.GetDouble () ?? 0;
    }
}
