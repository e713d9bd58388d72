// Stand-in for macOS Foundation NSValueTransformer (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using ObjCRuntime;

namespace Foundation
{
    /// <summary>
    /// Turns a bound value into what a control shows. Transformers are found by name: those set
    /// with <see cref="SetValueTransformer"/>, AppKit's NSNegateBoolean,
    /// and any subclass by its [Register] name (made once, through its (IntPtr) constructor).
    /// </summary>
    public class NSValueTransformer : NSObject
    {
        static readonly Dictionary<string, NSValueTransformer> Named = new Dictionary<string, NSValueTransformer>();

        public NSValueTransformer()
        {
        }

        protected internal NSValueTransformer(IntPtr handle) : base(handle)
        {
        }

        public virtual NSObject TransformedValue(NSObject value) => value;

        public virtual NSObject ReverseTransformedValue(NSObject value) => value;

        public static void SetValueTransformer(NSValueTransformer transformer, string name)
        {
            lock (Named)
            {
                Named[name] = transformer;
            }
        }

        public static NSValueTransformer GetValueTransformer(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            lock (Named)
            {
                if (Named.TryGetValue(name, out var known))
                {
                    return known;
                }
            }

            // Only NSNegateBoolean is built in here, so NSIsNil, NSIsNotNil and the unarchiving
            // names give null, unlike Foundation; its reverse transform also returns the value
            // unchanged, where Foundation's negates it again.
            NSValueTransformer made = name switch
            {
                "NSNegateBoolean" => new BuiltIn(value => new NSNumber(!IsTrue(value))),
                _ => null,
            };

            if (made == null)
            {
                var type = Registrar.FindType(name);
                if (type != null && typeof(NSValueTransformer).IsAssignableFrom(type))
                {
                    made = (NSValueTransformer)Registrar.Create(type);
                }
            }

            if (made != null)
            {
                SetValueTransformer(made, name);
            }

            return made;
        }

        internal static bool IsTrue(NSObject value) => value switch
        {
            null => false,
            NSNumber number => number.BoolValue,
            NSString text => NSNumber.ParseBool(text),
            _ => true,
        };

        sealed class BuiltIn : NSValueTransformer
        {
            readonly Func<NSObject, NSObject> transform;

            public BuiltIn(Func<NSObject, NSObject> transform)
            {
                this.transform = transform;
            }

            public override NSObject TransformedValue(NSObject value) => transform(value);
        }
    }
}
