// Stand-in for macOS AppKit windows (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    /// <summary>A window: a title, a content view (or content view controller) and whether it is on screen.</summary>
    public class NSWindow : NSObject
    {
        NSViewController contentViewController;
        NSView contentView;
        readonly Dictionary<NSWindowButton, NSButton> standardButtons = new Dictionary<NSWindowButton, NSButton>();

        public NSWindow()
        {
            NSApplication.SharedApplication.AddWindow(this);
        }

        public string Title { get; set; } = string.Empty;

        public bool IsVisible { get; private set; }

        public NSWindowController WindowController { get; internal set; }

        public NSView ContentView
        {
            get => contentView;
            set
            {
                if (contentView != null && contentView.HostWindow == this)
                {
                    contentView.HostWindow = null;
                }

                contentView = value;
                if (value != null)
                {
                    value.RemoveFromSuperviewQuietly();
                    value.HostWindow = this;
                }

                Appearance.Update();
            }
        }

        /// <summary>Replaces the window's content: the new controller's view is made (ViewDidLoad) and shown.</summary>
        public NSViewController ContentViewController
        {
            get => contentViewController;
            set
            {
                contentViewController = value;
                ContentView = value?.View;
            }
        }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            IsVisible = true;
            NSApplication.SharedApplication.OrderFront(this);
            Appearance.Update();
        }

        public void Close()
        {
            if (!IsVisible)
            {
                return;
            }

            IsVisible = false;
            Appearance.Update();
            NSApplication.SharedApplication.WindowClosed(this);
        }

        public NSButton StandardWindowButton(NSWindowButton b)
        {
            // A button titled with the enum name is made on first request and returned for every
            // later call with the same value, whereas AppKit returns the window's own title-bar
            // button, or null when the window's style has no such button.
            if (!standardButtons.TryGetValue(b, out var button))
            {
                button = new NSButton { Title = b.ToString() };
                standardButtons[b] = button;
            }

            return button;
        }
    }

    /// <summary>A window controller; a storyboard's one makes its window when first asked for it.</summary>
    public class NSWindowController : NSObject
    {
        NSWindow window;

        /// <summary>The storyboard scene this controller came from (its window is made from it).</summary>
        internal InterfaceBuilderScene Scene;

        protected internal NSWindowController(IntPtr handle) : base(handle)
        {
        }

        public NSWindow Window
        {
            get
            {
                if (window == null && Scene != null)
                {
                    var scene = Scene;
                    Scene = null;
                    scene.LoadWindow(this);
                    InterfaceBuilder.Lifecycle(this, "WindowDidLoad", WindowDidLoad);
                }

                return window;
            }
            set
            {
                window = value;
                if (value != null)
                {
                    value.WindowController = this;
                }
            }
        }

        public NSViewController ContentViewController
        {
            get => Window?.ContentViewController;
            set
            {
                if (Window != null)
                {
                    Window.ContentViewController = value;
                }
            }
        }

        public NSStoryboard Storyboard { get; internal set; }

        public virtual void WindowDidLoad()
        {
        }

        public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);
    }
}
