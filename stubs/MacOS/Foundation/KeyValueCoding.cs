// Stand-in for macOS Foundation key-value coding: C# members found by their [Export] name.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace Foundation
{
    internal static class KeyValueCoding
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly ConcurrentDictionary<(Type, string), Accessor> Cache = new ConcurrentDictionary<(Type, string), Accessor>();

        sealed class Accessor
        {
            public Func<object, object> Get;
            public Action<object, object> Set;
            public Type ValueType;
        }

        /// <summary>Reads a dotted key path ("self." dropped); a nil step gives nil.</summary>
        internal static object GetPath(object root, string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath))
            {
                return root;
            }

            object current = root;
            foreach (var key in SplitPath(keyPath))
            {
                if (current == null)
                {
                    return null;
                }

                current = GetKey(current, key);
            }

            return current;
        }

        internal static string[] SplitPath(string keyPath)
        {
            if (keyPath.StartsWith("self.", StringComparison.Ordinal))
            {
                keyPath = keyPath.Substring(5);
            }

            return keyPath == "self" ? Array.Empty<string>() : keyPath.Split('.');
        }

        internal static object GetKey(object target, string key)
        {
            if (target is NSObject nsObject)
            {
                return nsObject.GetValueForKey(key);
            }

            return GetMember(target, key);
        }

        internal static object GetMember(object target, string key)
        {
            var accessor = Find(target.GetType(), key);
            if (accessor?.Get == null)
            {
                // Cocoa raises an NSUndefinedKeyException here; this stub throws
                // InvalidOperationException with the same message text.
                throw new InvalidOperationException($"[<{target.GetType().Name}> valueForUndefinedKey:]: this class is not key value coding-compliant for the key {key}.");
            }

            try
            {
                return accessor.Get(target);
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        internal static void SetMember(object target, string key, object value)
        {
            var accessor = Find(target.GetType(), key);
            if (accessor?.Set == null)
            {
                throw new InvalidOperationException($"[<{target.GetType().Name}> setValue:forUndefinedKey:]: this class is not key value coding-compliant for the key {key}.");
            }

            try
            {
                accessor.Set(target, ConvertTo(value, accessor.ValueType));
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        static Accessor Find(Type type, string key) => Cache.GetOrAdd((type, key), pair => Build(pair.Item1, pair.Item2));

        static Accessor Build(Type type, string key)
        {
            // 1. A member exported under the key.
            for (var current = type; current != null; current = current.BaseType)
            {
                foreach (var property in current.GetProperties(Members))
                {
                    if (property.GetIndexParameters().Length == 0 && property.GetCustomAttribute<ExportAttribute>()?.Selector == key)
                    {
                        return ForProperty(property);
                    }
                }
            }

            // 2. A property of that name (key, Key).
            var capitalised = key.Length > 0 ? char.ToUpperInvariant(key[0]) + key.Substring(1) : key;
            // Only properties are searched; Cocoa also tries get- and is-prefixed accessor methods
            // and instance variables.
            foreach (var name in new[] { key, capitalised })
            {
                for (var current = type; current != null; current = current.BaseType)
                {
                    var property = current.GetProperty(name, Members);
                    if (property != null && property.GetIndexParameters().Length == 0)
                    {
                        return ForProperty(property);
                    }
                }
            }

            return null;
        }

        static Accessor ForProperty(PropertyInfo property)
        {
            var getter = property.GetGetMethod(true);
            var setter = property.GetSetMethod(true);
            return new Accessor
            {
                Get = getter == null ? null : target => getter.Invoke(target, null),
                Set = setter == null ? null : (target, value) => setter.Invoke(target, new[] { value }),
                ValueType = property.PropertyType,
            };
        }

        /// <summary>Unwraps an NSObject (or other value) into the C# type of a member.</summary>
        internal static object ConvertTo(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
            {
                // A null for a non-nullable value type becomes its default, for example 0 or
                // false, while Cocoa's setNilValueForKey: raises an exception by default.
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            var target = underlying ?? type;
            object plain = value switch
            {
                NSNumber number => number.Raw,
                NSAttributedString attributed => attributed.Value,
                NSString text => text.ToString(),
                _ => value,
            };

            if (target.IsInstanceOfType(plain))
            {
                return plain;
            }

            if (target == typeof(string))
            {
                return Convert.ToString(plain, CultureInfo.InvariantCulture);
            }

            return Convert.ChangeType(plain, target, CultureInfo.InvariantCulture);
        }
    }
}
