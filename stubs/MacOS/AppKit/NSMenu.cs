// Stand-in for macOS AppKit menus and the status bar (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public class NSMenu : NSObject
    {
        readonly List<NSMenuItem> items = new List<NSMenuItem>();

        public NSMenu()
        {
        }

        public string Title { get; set; } = string.Empty;

        public NSMenuItem[] Items => items.ToArray();

        /// <summary>The item whose submenu this is.</summary>
        internal NSMenuItem Supermenu;

        public void AddItem(NSMenuItem newItem)
        {
            if (newItem == null)
            {
                return;
            }

            // AppKit raises an exception when the item already belongs to another menu; this stub
            // instead moves it here from its old menu, and a null item is ignored rather than
            // rejected.
            newItem.Menu?.items.Remove(newItem);
            items.Add(newItem);
            newItem.Menu = this;
        }

        public void RemoveAllItems()
        {
            foreach (var item in items)
            {
                item.Menu = null;
            }

            items.Clear();
        }
    }

    public class NSMenuItem : NSObject
    {
        NSMenu submenu;

        public NSMenuItem()
        {
        }

        public NSMenuItem(string title)
        {
            Title = title;
        }

        public NSMenuItem(string title, EventHandler handler) : this(title)
        {
            Activated += handler;
        }

        public string Title { get; set; } = string.Empty;

        public nint Tag { get; set; }

        public NSCellStateValue State { get; set; }

        public bool Hidden { get; set; }

        public bool Enabled { get; set; } = true;

        public NSMenu Menu { get; internal set; }

        public NSMenu Submenu
        {
            get => submenu;
            set
            {
                if (submenu != null)
                {
                    submenu.Supermenu = null;
                }

                submenu = value;
                if (value != null)
                {
                    value.Supermenu = this;
                }
            }
        }

        internal bool IsSeparator;

        public event EventHandler Activated;

        internal bool HasActivatedHandlers => Activated != null;

        internal void RaiseActivated() => Activated?.Invoke(this, EventArgs.Empty);

        /// <summary>Hidden itself, or in a submenu of a hidden item.</summary>
        internal bool IsHiddenOrHasHiddenAncestor
        {
            get
            {
                for (var item = this; item != null; item = item.Menu?.Supermenu)
                {
                    if (item.Hidden)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }

    public class NSStatusBar : NSObject
    {
        static NSStatusBar system;
        internal readonly List<NSStatusItem> Items = new List<NSStatusItem>();

        NSStatusBar()
        {
        }

        public static NSStatusBar SystemStatusBar => system ??= new NSStatusBar();

        /// <summary>
        /// The length argument is ignored here, while AppKit sizes the status item by it.
        /// </summary>
        public NSStatusItem CreateStatusItem(nfloat length)
        {
            var item = new NSStatusItem();
            lock (Items)
            {
                Items.Add(item);
            }

            return item;
        }
    }

    public class NSStatusItem : NSObject
    {
        internal NSStatusItem()
        {
        }

        public NSMenu Menu { get; set; }

        public NSImage Image { get; set; }

        public bool HighlightMode { get; set; }
    }
}
