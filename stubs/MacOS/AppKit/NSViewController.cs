// Stand-in for macOS AppKit NSViewController (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// A view controller. Its view is made when first asked for: from its storyboard scene, else
    /// from the xib its nib name (or its [Register] name, or class name) names beside the
    /// executable, else an empty view; then outlets are set and <see cref="ViewDidLoad"/> runs.
    /// ViewWillAppear/ViewDidAppear run when its view goes into a shown window.
    /// </summary>
    public class NSViewController : NSObject
    {
        readonly List<NSViewController> children = new List<NSViewController>();
        NSView view;
        bool viewLoaded;
        readonly string nibName;

        /// <summary>The storyboard scene (or xib) this controller came from.</summary>
        internal InterfaceBuilderScene Scene;

        /// <summary>Whether ViewWillAppear has run without a ViewWillDisappear since.</summary>
        internal bool Appeared;

        public NSViewController()
        {
        }

        protected internal NSViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NSViewController(NSCoder coder) : base(coder)
        {
        }

        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
        {
            nibName = nibNameOrNull;
        }

        public virtual NSView View
        {
            get
            {
                if (!viewLoaded)
                {
                    LoadView();
                }

                return view;
            }
            set
            {
                viewLoaded = true;
                SetView(value);
            }
        }

        internal bool IsViewLoaded => viewLoaded && view != null;

        internal void SetView(NSView value)
        {
            if (view != null && view.OwnerController == this)
            {
                view.OwnerController = null;
            }

            view = value;
            if (value != null)
            {
                value.OwnerController = this;
            }
        }

        public virtual string Title { get; set; }

        public virtual CGSize PreferredContentSize { get; set; }

        public NSStoryboard Storyboard { get; internal set; }

        public NSViewController ParentViewController { get; private set; }

        public NSViewController[] ChildViewControllers => children.ToArray();

        void LoadView()
        {
            viewLoaded = true;
            try
            {
                if (Scene != null)
                {
                    Scene.LoadControllerView(this);
                }
                else
                {
                    InterfaceBuilder.LoadXibForController(this, nibName);
                }
            }
            catch (Exception exception)
            {
                MainQueue.ReportException($"loading the view of {GetType().Name}", exception);
            }

            if (view == null)
            {
                SetView(new NSView());
            }

            InterfaceBuilder.Lifecycle(this, "ViewDidLoad", ViewDidLoad);
        }

        public virtual void ViewDidLoad()
        {
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewDidAppear()
        {
        }

        public virtual void ViewWillDisappear()
        {
        }

        public virtual void ViewDidDisappear()
        {
        }

        public virtual void ViewDidLayout()
        {
        }

        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
        }

        public virtual bool ShouldPerformSegue(string identifier, NSObject sender) => true;

        /// <summary>Performs the storyboard segue with this identifier whose source is this controller.</summary>
        public virtual void PerformSegue(string identifier, NSObject sender) => InterfaceBuilder.PerformSegue(this, identifier, sender);

        public virtual void AddChildViewController(NSViewController childViewController)
        {
            if (childViewController == null || childViewController == this)
            {
                return;
            }

            childViewController.RemoveFromParentViewController();
            children.Add(childViewController);
            childViewController.ParentViewController = this;
        }

        public virtual void RemoveFromParentViewController()
        {
            if (ParentViewController == null)
            {
                return;
            }

            ParentViewController.children.Remove(this);
            ParentViewController = null;
            Appearance.Update();
        }
    }
}
