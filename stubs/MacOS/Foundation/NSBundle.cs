// Stand-in for macOS Foundation NSBundle (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
    /// <summary>The app's bundle: the folder of the executable, with its Info.plist.</summary>
    public class NSBundle : NSObject
    {
        static NSBundle mainBundle;
        NSDictionary infoDictionary;

        NSBundle(string path)
        {
            BundlePath = path;
        }

        /// <summary>
        /// The bundle is the folder of the executable, whereas on macOS the main bundle is the .app
        /// folder, with Info.plist under Contents.
        /// </summary>
        public static NSBundle MainBundle => mainBundle ??= new NSBundle(AppContext.BaseDirectory);

        public string BundlePath { get; }

        /// <summary>Info.plist beside the executable (empty when there is none).</summary>
        public NSDictionary InfoDictionary
        {
            get
            {
                if (infoDictionary == null)
                {
                    var path = Path.Combine(BundlePath, "Info.plist");
                    infoDictionary = File.Exists(path) ? PropertyList.Read(path) as NSDictionary ?? new NSDictionary() : new NSDictionary();
                }

                return infoDictionary;
            }
        }

        public NSObject ObjectForInfoDictionary(string key) => InfoDictionary.ObjectForKey(new NSString(key));
    }

    /// <summary>Apple's XML property list format: dict, key, string, true.</summary>
    internal static class PropertyList
    {
        internal static NSObject Read(string path)
        {
            var document = XDocument.Load(path);
            var top = document.Root?.Elements().FirstOrDefault();
            return top == null ? null : Parse(top);
        }

        static NSObject Parse(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    var dictionary = new NSDictionary();
                    string key = null;
                    foreach (var child in element.Elements())
                    {
                        if (child.Name.LocalName == "key")
                        {
                            key = child.Value;
                        }
                        else if (key != null)
                        {
                            dictionary.Entries[new NSString(key)] = Parse(child);
                            key = null;
                        }
                    }

                    return dictionary;
                case "true":
                    return new NSNumber(true);
                // false, integer, real, array, date and data elements all become an NSString of
                // their inner text here, not the NSNumber, NSArray, NSDate or NSData a real
                // property list reader gives.
                default:
                    return new NSString(element.Value);
            }
        }
    }
}
