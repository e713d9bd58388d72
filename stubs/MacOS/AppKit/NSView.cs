// Stand-in for macOS AppKit views (Xamarin.Mac binding): only what DraneTo calls; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSView : NSObject
    {
        readonly List<NSView> subviews = new List<NSView>();
        CALayer layer;

        /// <summary>The controller whose root view this is.</summary>
        internal NSViewController OwnerController;

        /// <summary>The window whose content view this is.</summary>
        internal NSWindow HostWindow;

        public NSView()
        {
        }

        public NSView(CGRect frameRect)
        {
            Frame = frameRect;
        }

        protected internal NSView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NSView(NSCoder coder) : base(coder)
        {
        }

        public virtual CGRect Frame { get; set; }

        /// <summary>
        /// Bounds here always has a zero origin and the frame's size. AppKit lets the bounds origin
        /// and size be set apart from the frame.
        /// </summary>
        public virtual CGRect Bounds => new CGRect(0, 0, Frame.Width, Frame.Height);

        public virtual bool Hidden { get; set; }

        public virtual bool WantsLayer { get; set; }

        /// <summary>Always there (layer-backed or not), so code that styles it can.</summary>
        public virtual CALayer Layer
        {
            // AppKit returns null until the view is layer-backed; this stub makes a layer on the
            // first read, whatever WantsLayer says.
            get => layer ??= new CALayer();
            set => layer = value;
        }

        public virtual NSViewResizingMask AutoresizingMask { get; set; }

        public virtual NSView Superview { get; private set; }

        public virtual NSWindow Window
        {
            get
            {
                var view = this;
                while (view.Superview != null)
                {
                    view = view.Superview;
                }

                return view.HostWindow;
            }
        }

        internal NSView Root
        {
            get
            {
                var view = this;
                while (view.Superview != null)
                {
                    view = view.Superview;
                }

                return view;
            }
        }

        internal List<NSView> SubviewList => subviews;

        public virtual void AddSubview(NSView aView)
        {
            AddSubviewQuietly(aView);
            Appearance.Update();
        }

        internal void AddSubviewQuietly(NSView aView)
        {
            // A null view is skipped silently here, where the Xamarin.Mac binding throws
            // ArgumentNullException.
            if (aView == null || aView == this)
            {
                return;
            }

            aView.Superview?.subviews.Remove(aView);
            subviews.Add(aView);
            aView.Superview = this;
        }

        public virtual void RemoveFromSuperview()
        {
            if (Superview == null)
            {
                return;
            }

            RemoveFromSuperviewQuietly();
            Appearance.Update();
        }

        internal void RemoveFromSuperviewQuietly()
        {
            Superview?.subviews.Remove(this);
            Superview = null;
        }

        /// <summary>
        /// Nothing is invalidated, and this stub never calls DrawRect or UpdateLayer, unlike
        /// AppKit, which redraws views marked as needing display.
        /// </summary>
        public virtual void SetNeedsDisplayInRect(CGRect invalidRect)
        {
        }

        public virtual void DrawRect(CGRect dirtyRect)
        {
        }

        public virtual void UpdateLayer()
        {
        }

        /// <summary>True when this view or one of its superviews is hidden.</summary>
        internal bool IsHiddenOrHasHiddenAncestor
        {
            get
            {
                for (var view = this; view != null; view = view.Superview)
                {
                    if (view.Hidden)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }

    public class NSControl : NSView
    {
        string stringValue = string.Empty;
        NSAttributedString attributedStringValue;
        bool enabled = true;

        public NSControl()
        {
        }

        protected internal NSControl(IntPtr handle) : base(handle)
        {
        }

        public virtual string StringValue
        {
            get => stringValue;
            set
            {
                stringValue = value ?? string.Empty;
                attributedStringValue = null;
            }
        }

        public virtual NSAttributedString AttributedStringValue
        {
            get => attributedStringValue ?? new NSAttributedString(stringValue);
            set
            {
                stringValue = value?.Value ?? string.Empty;
                attributedStringValue = value;
            }
        }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public virtual nint Tag { get; set; }

        public virtual NSFont Font { get; set; }

        /// <summary>Raised when the control sends its action (a click).</summary>
        public event EventHandler Activated;

        internal void RaiseActivated() => Activated?.Invoke(this, EventArgs.Empty);
    }

    public class NSBox : NSView
    {
        public NSBox()
        {
        }

        protected internal NSBox(IntPtr handle) : base(handle)
        {
        }

        public virtual string Title { get; set; } = string.Empty;

        public virtual CGRect BorderRect => Bounds;
    }

    public class NSProgressIndicator : NSView
    {
        public NSProgressIndicator()
        {
        }

        public NSProgressIndicator(CGRect frameRect) : base(frameRect)
        {
        }

        public virtual double DoubleValue { get; set; }

        public virtual bool Indeterminate { get; set; } = true;

        public virtual NSProgressIndicatorStyle Style { get; set; }

        internal bool Animating { get; set; }

        public virtual void StartAnimation(NSObject sender) => Animating = true;

        public virtual void StopAnimation(NSObject sender) => Animating = false;
    }
}
