// Stand-in for macOS AppKit NSApplication (Xamarin.Mac binding): only what DraneTo calls.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    /// <summary>
    /// The application. <see cref="Main"/> is the host loop: it reads Info.plist beside the
    /// executable, loads the main storyboard and its application delegate, launches, and then
    /// runs the main queue and the commands read from standard input (see <c>Host</c>).
    /// </summary>
    public class NSApplication : NSObject
    {
        static NSApplication shared;
        readonly List<NSWindow> windows = new List<NSWindow>();
        NSWindow mainWindow;

        NSApplication()
        {
        }

        public static NSApplication SharedApplication => shared ??= new NSApplication();

        public NSApplicationDelegate Delegate { get; set; }

        public NSApplicationActivationPolicy ActivationPolicy { get; set; }

        public NSMenu MainMenu { get; set; }

        /// <summary>The window most recently brought to the front that is still on screen.</summary>
        public NSWindow MainWindow
        {
            get
            {
                lock (windows)
                {
                    return mainWindow != null && mainWindow.IsVisible ? mainWindow : null;
                }
            }
        }

        /// <summary>All the app's windows, on screen or not, oldest first.</summary>
        public NSWindow[] DangerousWindows
        {
            get
            {
                lock (windows)
                {
                    return windows.ToArray();
                }
            }
        }

        public void ActivateIgnoringOtherApps(bool flag)
        {
        }

        /// <summary>Ends the host loop; the delegate's WillTerminate runs once.</summary>
        public void Terminate(NSObject sender) => Host.RequestTerminate();

        /// <summary>Prepares the host: the main thread, and the macOS frameworks that DllImports name.</summary>
        public static void Init()
        {
            MainQueue.SetMainThread(System.Threading.Thread.CurrentThread);
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                Registrar.Register(entry);
            }
        }

        /// <summary>The host loop (see the class summary); returns when the app terminates or input ends.</summary>
        public static void Main(string[] args) => Host.Run(args);

        internal void AddWindow(NSWindow window)
        {
            lock (windows)
            {
                windows.Add(window);
            }
        }

        internal void OrderFront(NSWindow window)
        {
            lock (windows)
            {
                mainWindow = window;
            }
        }

        internal void WindowClosed(NSWindow window)
        {
            bool lastClosed;
            lock (windows)
            {
                if (mainWindow == window)
                {
                    mainWindow = windows.LastOrDefault(other => other.IsVisible);
                }

                lastClosed = windows.All(other => !other.IsVisible);
            }

            if (lastClosed && Delegate != null && Delegate.ApplicationShouldTerminateAfterLastWindowClosed(this))
            {
                Terminate(this);
            }
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public NSApplicationDelegate()
        {
        }

        public virtual void WillFinishLaunching(NSNotification notification)
        {
        }

        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }

        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
    }
}
