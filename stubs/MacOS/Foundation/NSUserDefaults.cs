// Stand-in for macOS Foundation NSUserDefaults (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Foundation
{
    /// <summary>
    /// The user's defaults, kept in a JSON object in a file: $DRANETO_DEFAULTS_FILE, else
    /// &lt;ApplicationData&gt;/DraneTo/defaults.json. Every change is written at once.
    /// Values are text, bools and numbers (NSString, NSNumber).
    /// </summary>
    public class NSUserDefaults : NSObject
    {
        static NSUserDefaults standard;
        readonly object gate = new object();
        readonly string path;
        Dictionary<string, NSObject> values;

        NSUserDefaults(string path)
        {
            this.path = path;
        }

        public static NSUserDefaults StandardUserDefaults => standard ??= new NSUserDefaults(DefaultsPath());

        static string DefaultsPath()
        {
            var configured = Environment.GetEnvironmentVariable("DRANETO_DEFAULTS_FILE");
            if (!string.IsNullOrEmpty(configured))
            {
                return configured;
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DraneTo", "defaults.json");
        }

        public override NSObject ValueForKey(NSString key) => Get(key?.ToString());

        internal override object GetValueForKey(string key) => Get(key);

        public override void SetValueForKey(NSObject value, NSString key) => Set(key?.ToString(), value);

        internal override void SetValueForKeyCore(string key, object value) => Set(key, FromObject(value));

        public bool Synchronize()
        {
            lock (gate)
            {
                return values == null || Save();
            }
        }

        NSObject Get(string key)
        {
            if (key == null)
            {
                return null;
            }

            lock (gate)
            {
                Load();
                return values.TryGetValue(key, out var value) ? value : null;
            }
        }

        void Set(string key, NSObject value)
        {
            if (key == null)
            {
                return;
            }

            lock (gate)
            {
                Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }

                // Each change is written to the file at once, inside the lock; Foundation's
                // NSUserDefaults keeps changes in memory and saves them later on its own.
                Save();
            }

            DidChangeValue(key);
        }

        void Load()
        {
            if (values != null)
            {
                return;
            }

            values = new Dictionary<string, NSObject>();
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                if (JsonNode.Parse(File.ReadAllText(path)) is JsonObject json)
                {
                    foreach (var pair in json)
                    {
                        var value = FromJson(pair.Value);
                        if (value != null)
                        {
                            values[pair.Key] = value;
                        }
                    }
                }
            }
            catch (Exception exception) when (exception is JsonException || exception is IOException)
            {
                Console.Error.WriteLine($"NSUserDefaults: cannot read {path}: {exception.Message}");
            }
        }

        bool Save()
        {
            try
            {
                var json = new JsonObject();
                foreach (var pair in values)
                {
                    json[pair.Key] = ToJson(pair.Value);
                }

                var folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(folder);
                var temporary = path + ".tmp";
                File.WriteAllText(temporary, json.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                File.Move(temporary, path, true);
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Console.Error.WriteLine($"NSUserDefaults: cannot write {path}: {exception.Message}");
                return false;
            }
        }

        static NSObject FromJson(JsonNode node)
        {
            if (node is JsonValue value)
            {
                var element = value.GetValue<JsonElement>();
                switch (element.ValueKind)
                {
                    case JsonValueKind.True:
                        return new NSNumber(true);
                    case JsonValueKind.False:
                        return new NSNumber(false);
                    case JsonValueKind.Number:
                        return element.TryGetInt64(out var whole) ? new NSNumber(whole) : new NSNumber(element.GetDouble());
                    case JsonValueKind.String:
                        return new NSString(element.GetString());
                    default:
                        return null;
                }
            }

            // JSON arrays and objects come back as an NSString of their JSON text, where
            // Foundation would give an NSArray or NSDictionary.
            return node == null ? null : new NSString(node.ToJsonString());
        }

        static JsonNode ToJson(NSObject value)
        {
            if (value is NSNumber number)
            {
                var plain = number.Raw;
                if (plain is bool flag)
                {
                    return JsonValue.Create(flag);
                }

                if (plain is double || plain is float || plain is decimal)
                {
                    return JsonValue.Create(number.DoubleValue);
                }

                return JsonValue.Create(number.Int64Value);
            }

            // Any value other than NSNumber is stored as its ToString text, so an NSDate or NSData
            // reads back as NSString, unlike Foundation, which keeps each property-list type.
            return JsonValue.Create(value.ToString());
        }
    }
}
