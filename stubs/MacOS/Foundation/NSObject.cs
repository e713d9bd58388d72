// Stand-in for macOS Foundation NSObject (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundation
{
    /// <summary>
    /// The root object. Key-value coding reads and writes C# members by their <c>[Export]</c>
    /// name; <see cref="DidChangeValue"/> tells the bindings that observe a key; work for the
    /// main thread goes onto the one main queue.
    /// </summary>
    public class NSObject : IDisposable
    {
        static long nextHandle = 0x10000;

        readonly object observersGate = new object();
        List<KeyObservation> observers;

        /// <summary>What a storyboard or xib said about this object (outlet name, action, bindings).</summary>
        internal AppKit.InterfaceBuilderInfo Ib;

        public NSObject()
        {
            Handle = NewHandle();
        }

        protected internal NSObject(IntPtr handle)
        {
            Handle = handle == IntPtr.Zero ? NewHandle() : handle;
        }

        [Export("initWithCoder:")]
        public NSObject(NSCoder coder)
        {
            Handle = NewHandle();
        }

        static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref nextHandle));

        public IntPtr Handle { get; private set; }

        #region Key-value coding

        public virtual NSObject ValueForKey(NSString key) => FromObject(GetValueForKey(key?.ToString()));

        public virtual void SetValueForKey(NSObject value, NSString key) => SetValueForKeyCore(key?.ToString(), value);

        /// <summary>The plain C# value behind a key (NSDictionary and NSUserDefaults keep their own).</summary>
        internal virtual object GetValueForKey(string key) => KeyValueCoding.GetMember(this, key);

        internal virtual void SetValueForKeyCore(string key, object value) => KeyValueCoding.SetMember(this, key, value);

        #endregion

        #region Key-value observing

        public virtual void WillChangeValue(string forKey)
        {
        }

        public virtual void DidChangeValue(string forKey)
        {
            List<IKeyObserver> toNotify = null;
            lock (observersGate)
            {
                if (observers == null)
                {
                    return;
                }

                // Every observer of this object is told, as Cocoa tells those of the keys that depend on
                // the changed one (keyPathsForValuesAffecting...), which this stand-in does not declare.
                foreach (var observation in observers)
                {
                    if (toNotify == null || !toNotify.Contains(observation.Observer))
                    {
                        (toNotify ??= new List<IKeyObserver>()).Add(observation.Observer);
                    }
                }
            }

            if (toNotify == null)
            {
                return;
            }

            foreach (var observer in toNotify)
            {
                observer.ObservedValueChanged(this, forKey);
            }
        }

        internal void AddKeyObserver(string key, IKeyObserver observer)
        {
            lock (observersGate)
            {
                observers ??= new List<KeyObservation>();
                foreach (var observation in observers)
                {
                    if (observation.Key == key && observation.Observer == observer)
                    {
                        return;
                    }
                }

                observers.Add(new KeyObservation(key, observer));
            }
        }

        internal void RemoveKeyObserver(IKeyObserver observer)
        {
            lock (observersGate)
            {
                observers?.RemoveAll(observation => observation.Observer == observer);
            }
        }

        readonly struct KeyObservation
        {
            public readonly string Key;
            public readonly IKeyObserver Observer;

            public KeyObservation(string key, IKeyObserver observer)
            {
                Key = key;
                Observer = observer;
            }
        }

        #endregion

        #region Main thread

        /// <summary>Runs the action on the main thread and waits for it (at once when already there).</summary>
        public void InvokeOnMainThread(Action action) => MainQueue.Invoke(action);

        /// <summary>Queues the action for the main thread.</summary>
        public void BeginInvokeOnMainThread(Action action) => MainQueue.Post(action);

        #endregion

        /// <summary>Wraps a C# value: NSNumber for bool, numbers and enums, NSString for text, NSObjects as they are.</summary>
        public static NSObject FromObject(object obj)
        {
            switch (obj)
            {
                case null:
                    return null;
                case NSObject nsObject:
                    return nsObject;
                case string text:
                    return new NSString(text);
                case nfloat number:
                    return new NSNumber(number.Value);
                case Enum _:
                case bool _:
                case char _:
                case sbyte _:
                case byte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                case float _:
                case double _:
                case decimal _:
                case IntPtr _:
                case UIntPtr _:
                    return new NSNumber(obj);
                default:
                    return null;
            }
        }

        /// <summary>Called on objects a storyboard or xib made, once their outlets are set.</summary>
        public virtual void AwakeFromNib()
        {
        }

        public override string ToString() => GetType().Name;

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }

    /// <summary>Something told when an observed key of an object changed (a binding).</summary>
    internal interface IKeyObserver
    {
        void ObservedValueChanged(NSObject sender, string key);
    }
}
