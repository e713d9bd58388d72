// Stand-in for macOS AppKit text fields and cells (Xamarin.Mac binding): only what DraneTo calls.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSTextField : NSControl
    {
        public NSTextField()
        {
        }

        protected internal NSTextField(IntPtr handle) : base(handle)
        {
        }

        public virtual NSColor TextColor { get; set; }

        public virtual nfloat PreferredMaxLayoutWidth { get; set; }

        /// <summary>Raised when the user edits the text.</summary>
        public event EventHandler Changed;

        /// <summary>
        /// Changed fires only when this is called, whereas AppKit raises it as the user edits the
        /// field's text.
        /// </summary>
        internal void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class NSSecureTextField : NSTextField
    {
        public NSSecureTextField()
        {
        }
    }

    public class NSCell : NSObject
    {
        NSAttributedString attributedStringValue = new NSAttributedString(string.Empty);

        protected internal NSCell(IntPtr handle) : base(handle)
        {
        }

        public virtual NSAttributedString AttributedStringValue
        {
            get => attributedStringValue;
            set => attributedStringValue = value ?? new NSAttributedString(string.Empty);
        }

        /// <summary>
        /// Both rects come back exactly as given, whereas AppKit can inset them for the cell's
        /// border or bezel.
        /// </summary>
        public virtual CGRect DrawingRectForBounds(CGRect theRect) => theRect;

        public virtual CGRect TitleRectForBounds(CGRect theRect) => theRect;
    }

    public class NSTextFieldCell : NSCell
    {
        protected internal NSTextFieldCell(IntPtr handle) : base(handle)
        {
        }
    }

    public class NSSecureTextFieldCell : NSTextFieldCell
    {
        protected internal NSSecureTextFieldCell(IntPtr handle) : base(handle)
        {
        }
    }

    public class NSButtonCell : NSCell
    {
        NSAttributedString attributedTitle = new NSAttributedString(string.Empty);

        protected internal NSButtonCell(IntPtr handle) : base(handle)
        {
        }

        public virtual NSAttributedString AttributedTitle
        {
            get => attributedTitle;
            set => attributedTitle = value ?? new NSAttributedString(string.Empty);
        }
    }
}
