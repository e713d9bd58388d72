// Stand-in for macOS Foundation NSDictionary (Xamarin.Mac binding): only what DraneTo calls.
using System.Collections.Generic;

namespace Foundation
{
    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<NSObject, NSObject> Entries = new Dictionary<NSObject, NSObject>();

        public NSDictionary()
        {
        }

        public NSObject ObjectForKey(NSObject key) => key != null && Entries.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// Cocoa sends an "@" key to NSObject's key-value coding; here it is looked up as is.
        /// </summary>
        public override NSObject ValueForKey(NSString key) => ObjectForKey(key);

        internal override object GetValueForKey(string key) => ObjectForKey(new NSString(key));
    }
}
