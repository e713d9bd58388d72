// Stand-in for macOS AppKit NSButton (Xamarin.Mac binding): only what DraneTo calls.
using System;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Keeps a button's plain and attributed titles in step: setting either one replaces the other,
    /// and a null title becomes empty.
    /// </summary>
    public class NSButton : NSControl
    {
        string title = string.Empty;
        NSAttributedString attributedTitle;

        public NSButton()
        {
        }

        protected internal NSButton(IntPtr handle) : base(handle)
        {
        }

        public virtual string Title
        {
            get => title;
            set
            {
                title = value ?? string.Empty;
                attributedTitle = null;
            }
        }

        public virtual NSAttributedString AttributedTitle
        {
            get => attributedTitle ?? new NSAttributedString(title);
            set
            {
                title = value?.Value ?? string.Empty;
                attributedTitle = value;
            }
        }

        public virtual NSCellStateValue State { get; set; }

        public virtual NSColor ContentTintColor { get; set; }

        /// <summary>The storyboard's button type: "push", "check", "radio", ...</summary>
        internal string ButtonType = "push";

        internal bool IsCheckBox => ButtonType == "check" || ButtonType == "switch";

        internal bool IsRadio => ButtonType == "radio";
    }
}
