// Stand-in for the Objective-C runtime (Xamarin.Mac ObjCRuntime): only what DraneTo calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Foundation;

namespace ObjCRuntime
{
    public static class Runtime
    {
        /// <summary>Adds an assembly to those searched for [Register] classes (and maps its DllImports of macOS frameworks).</summary>
        public static void RegisterAssembly(Assembly assembly) => Registrar.Register(assembly);
    }

    /// <summary>Finds C# classes by their Objective-C ([Register]) name, as storyboards and xibs name them.</summary>
    internal static class Registrar
    {
        static readonly object Gate = new object();
        static readonly List<Assembly> Registered = new List<Assembly>();
        static readonly HashSet<Assembly> WithResolver = new HashSet<Assembly>();
        static Dictionary<string, Type> byName;
        static int scannedAssemblyCount = -1;

        internal static void Register(Assembly assembly)
        {
            if (assembly == null)
            {
                return;
            }

            lock (Gate)
            {
                if (!Registered.Contains(assembly))
                {
                    Registered.Add(assembly);
                    byName = null;
                }
            }

            InstallDllImportResolver(assembly);
        }

        /// <summary>DllImports of ServiceManagement.framework go to libServiceManagement.so beside the executable.</summary>
        internal static void InstallDllImportResolver(Assembly assembly)
        {
            lock (Gate)
            {
                if (assembly == null || assembly.IsDynamic || !WithResolver.Add(assembly))
                {
                    return;
                }
            }

            try
            {
                NativeLibrary.SetDllImportResolver(assembly, ResolveFramework);
            }
            catch (InvalidOperationException)
            {
                // The assembly has its own resolver already.
            }
        }

        static IntPtr ResolveFramework(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (libraryName != null && libraryName.Contains("ServiceManagement.framework", StringComparison.Ordinal))
            {
                var path = System.IO.Path.Combine(AppContext.BaseDirectory, "libServiceManagement.so");
                return NativeLibrary.Load(path);
            }

            return IntPtr.Zero;
        }

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var map = Map();
            if (map.TryGetValue(name, out var type))
            {
                return type;
            }

            return null;
        }

        static Dictionary<string, Type> Map()
        {
            lock (Gate)
            {
                var loaded = AppDomain.CurrentDomain.GetAssemblies();
                if (byName != null && loaded.Length == scannedAssemblyCount)
                {
                    return byName;
                }

                var assemblies = new List<Assembly>(Registered);
                foreach (var assembly in loaded)
                {
                    if (!assemblies.Contains(assembly))
                    {
                        assemblies.Add(assembly);
                    }
                }

                var registered = new Dictionary<string, Type>();
                var plain = new Dictionary<string, Type>();
                foreach (var assembly in assemblies)
                {
                    if (assembly.IsDynamic || !References(assembly))
                    {
                        continue;
                    }

                    foreach (var type in Types(assembly))
                    {
                        if (type == null || !typeof(NSObject).IsAssignableFrom(type))
                        {
                            continue;
                        }

                        var attribute = type.GetCustomAttribute<RegisterAttribute>(false);
                        if (!string.IsNullOrEmpty(attribute?.Name))
                        {
                            registered.TryAdd(attribute.Name, type);
                        }

                        plain.TryAdd(type.Name, type);
                    }
                }

                foreach (var pair in plain)
                {
                    registered.TryAdd(pair.Key, pair.Value);
                }

                byName = registered;
                scannedAssemblyCount = loaded.Length;
                return byName;
            }
        }

        static bool References(Assembly assembly)
        {
            if (assembly == typeof(NSObject).Assembly)
            {
                return true;
            }

            foreach (var reference in assembly.GetReferencedAssemblies())
            {
                if (reference.Name == typeof(NSObject).Assembly.GetName().Name)
                {
                    return true;
                }
            }

            return false;
        }

        static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types;
            }
        }

        /// <summary>Makes an object the way the Objective-C runtime does: through its (IntPtr) constructor, else a plain one.</summary>
        internal static object Create(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(flags, null, new[] { typeof(IntPtr) }, null) != null)
            {
                // The object gets IntPtr.Zero as its handle, where the real runtime passes the
                // handle of the native object it has made.
                return Activator.CreateInstance(type, flags, null, new object[] { IntPtr.Zero }, null);
            }

            if (type.GetConstructor(flags, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }

            throw new MissingMethodException($"{type.FullName} has no (IntPtr) or () constructor");
        }
    }
}
