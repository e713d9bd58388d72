// Stand-in for macOS AppKit: which view controllers are on screen, and their appear/disappear calls.
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// A controller is on screen when its view is in a shown window (as the content, a child's
    /// view inside it). When that changes, ViewWillAppear, ViewDidLayout and
    /// ViewDidAppear (or ViewWillDisappear and ViewDidDisappear) run, on the main thread.
    /// </summary>
    internal static class Appearance
    {
        static readonly List<NSViewController> OnScreen = new List<NSViewController>();
        static bool updating;
        static bool again;

        internal static void Update()
        {
            if (!MainQueue.IsMainThread)
            {
                MainQueue.Post(Update);
                return;
            }

            if (updating)
            {
                again = true;
                return;
            }

            updating = true;
            try
            {
                var rounds = 0;
                do
                {
                    again = false;
                    UpdateOnce();
                }
                while (again && ++rounds < 10);
            }
            finally
            {
                updating = false;
            }
        }

        static void UpdateOnce()
        {
            var now = new List<NSViewController>();
            foreach (var window in NSApplication.SharedApplication.DangerousWindows)
            {
                if (window.IsVisible && window.ContentView != null)
                {
                    Collect(window.ContentViewController, window.ContentView, now);
                }
            }

            for (var i = OnScreen.Count - 1; i >= 0; i--)
            {
                var controller = OnScreen[i];
                if (!now.Contains(controller))
                {
                    OnScreen.RemoveAt(i);
                    controller.Appeared = false;
                    InterfaceBuilder.Lifecycle(controller, "ViewWillDisappear", controller.ViewWillDisappear);
                    InterfaceBuilder.Lifecycle(controller, "ViewDidDisappear", controller.ViewDidDisappear);
                }
            }

            foreach (var controller in now)
            {
                if (!controller.Appeared)
                {
                    controller.Appeared = true;
                    OnScreen.Add(controller);
                    InterfaceBuilder.Lifecycle(controller, "ViewWillAppear", controller.ViewWillAppear);
                    // ViewDidLayout runs once here, between ViewWillAppear and ViewDidAppear, each
                    // time the controller comes on screen, whereas AppKit calls viewDidLayout on
                    // its own layout passes, which can come more often or at other times.
                    InterfaceBuilder.Lifecycle(controller, "ViewDidLayout", controller.ViewDidLayout);
                    InterfaceBuilder.Lifecycle(controller, "ViewDidAppear", controller.ViewDidAppear);
                }
            }
        }

        static void Collect(NSViewController controller, NSView root, List<NSViewController> into)
        {
            if (controller == null || !controller.IsViewLoaded || into.Contains(controller) || controller.View.Root != root)
            {
                return;
            }

            into.Add(controller);
            foreach (var child in controller.ChildViewControllers)
            {
                Collect(child, root, into);
            }
        }
    }
}
