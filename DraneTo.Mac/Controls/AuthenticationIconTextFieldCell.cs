/*
 * Positions the cell's text inside its bounds. The text is centered vertically and placed at 40%
 * of the horizontal spare room, so it sits a little left of center.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("AuthenticationIconTextFieldCell")]
	public class AuthenticationIconTextFieldCell : NSTextFieldCell
	{
		private const float VerticalAlignmentFactor = 0.5f;
		private const float HorizontalAlignmentFactor = 0.4f;

		public AuthenticationIconTextFieldCell (IntPtr handle) : base (handle)
		{
		}

		public override CGRect DrawingRectForBounds (CGRect theRect)
		{
			CGRect textRect = theRect;
			CGSize textSize = AttributedStringValue.Size;
			textRect.Y = theRect.Y + (theRect.Size.Height - textSize.Height) * VerticalAlignmentFactor;
			// Only the origin moves, and the size stays that of theRect. E.g. bounds width 100 and
			// text width 50 give X = theRect.X + 50 * 0.4 = theRect.X + 20.
			textRect.X = theRect.X + (theRect.Size.Width - textSize.Width) * HorizontalAlignmentFactor;
			return textRect;
		}
	}
}
