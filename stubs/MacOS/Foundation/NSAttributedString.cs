// Stand-in for macOS Foundation NSAttributedString (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;

namespace Foundation
{
    /// <summary>Text with attributes; only the text and the runs' attributes are kept (nothing is drawn).</summary>
    public class NSAttributedString : NSObject
    {
        internal string Text;
        internal readonly List<(NSRange Range, NSStringAttributes Attributes)> Runs = new List<(NSRange, NSStringAttributes)>();

        public NSAttributedString(string str)
        {
            Text = str ?? string.Empty;
        }

        public NSAttributedString(string str, NSStringAttributes attributes) : this(str)
        {
            if (attributes != null)
            {
                Runs.Add((new NSRange(0, Text.Length), attributes));
            }
        }

        public string Value => Text;

        /// <summary>An estimate: 0.6 em a character, 1.2 em a line, at the largest font size in it (13 by default).</summary>
        public CGSize Size
        {
            get
            {
                double points = 0;
                foreach (var run in Runs)
                {
                    if (run.Attributes.Font != null)
                    {
                        points = Math.Max(points, run.Attributes.Font.PointSize);
                    }
                }

                // AppKit measures the real glyphs, and text with no font attribute is measured
                // there in Helvetica 12, not at 13 points.
                if (points <= 0)
                {
                    points = 13;
                }

                return new CGSize(Text.Length * points * 0.6, points * 1.2);
            }
        }

        public override string ToString() => Text;
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString() : base(string.Empty)
        {
        }

        public NSMutableAttributedString(string str) : base(str)
        {
        }

        /// <summary>
        /// Each call returns a new copy of the text, so editing it leaves this string unchanged;
        /// AppKit's mutable string edits the receiver.
        /// </summary>
        public NSMutableString MutableString => new NSMutableString(Text);

        public void Append(NSAttributedString attributedString)
        {
            if (attributedString == null)
            {
                return;
            }

            var offset = Text.Length;
            Text += attributedString.Text;
            foreach (var run in attributedString.Runs)
            {
                Runs.Add((new NSRange(run.Range.Location + offset, run.Range.Length), run.Attributes));
            }
        }

        public void AddAttributes(NSStringAttributes attributes, NSRange range)
        {
            if (attributes != null)
            {
                // The run is stored as given, with no merge into the runs already there and no
                // bounds check, where AppKit throws for a range past the end.
                Runs.Add((range, attributes));
            }
        }
    }

    public struct NSRange
    {
        public nint Location;
        public nint Length;

        public NSRange(nint start, nint len)
        {
            Location = start;
            Length = len;
        }

        public override string ToString() => $"[Location={Location}, Length={Length}]";
    }
}
