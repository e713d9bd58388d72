using Foundation;
using Newtonsoft.Json;
using RalnoVan.Infrastructure.Interfaces;

namespace RalnoVan.Infrastructure.Mac.Services
{
    /// <summary>
    /// The application's settings in the user defaults, falling back to the defaults in Info.plist
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IAppSettingsAccessor))]
    public class MacAppSettingsAccessor : IAppSettingsAccessor
    {
        public T ReadDefaultSetting<T>(string key)
        {
            var nsKey = new NSString(key);
            // The user defaults win over Info.plist; the result is null when neither has the key.
            NSObject value = NSUserDefaults.StandardUserDefaults.ValueForKey(nsKey)
                ?? NSBundle.MainBundle.InfoDictionary?.ValueForKey(nsKey);
            if (value == null)
            {
                // default(T): null, 0 or false.
                return default;
            }
            string text = value.ToString();
            // Strings are returned as they are, because JSON would reject unquoted text.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)text;
            }
            // JSON reads numbers as they are, and booleans only in lower case
            return JsonConvert.DeserializeObject<T>(bool.TryParse(text, out bool flag) ? flag.ToString().ToLowerInvariant() : text);
        }

        public void WriteDefaultSetting<T>(string key, T value)
        {
            NSUserDefaults.StandardUserDefaults.SetValueForKey(value == null ? null : NSObject.FromObject(value), new NSString(key));
            // Writes the change out now rather than at the system's next save.
            NSUserDefaults.StandardUserDefaults.Synchronize();
        }
    }
}
