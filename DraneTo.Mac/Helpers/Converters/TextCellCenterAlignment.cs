/*
 * Text cell that centers its text both ways by offsetting the rect origin by half the leftover
 * space. A 100 by 20 rect with 40 by 14 text moves X by 30 and Y by 3, and the size is kept.
 */
using CoreGraphics;
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("TextCellCenterAlignment")]
	public class TextCellCenterAlignment : NSTextFieldCell
	{
		public TextCellCenterAlignment(System.IntPtr handle) : base(handle) { }

		public override CGRect DrawingRectForBounds(CGRect theRect)
		{
			var titleRect = theRect;
			var titleSize = AttributedStringValue.Size;
			titleRect.Y = theRect.Y + (theRect.Size.Height - titleSize.Height) / 2;
			titleRect.X = theRect.X + (theRect.Size.Width - titleSize.Width) / 2;
			return titleRect;
		}
	}
}
