/*
 * Text cell that centers its text vertically by moving Y by half the leftover height. For example,
 * a 24-point rect with 14-point text shifts Y by 5, and X and size stay unchanged.
 */
using CoreGraphics;
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("TextCellVerticalAlignment")]
	public class TextCellVerticalAlignment : NSTextFieldCell
	{
		public TextCellVerticalAlignment(System.IntPtr handle) : base(handle) { }

		public override CGRect DrawingRectForBounds(CGRect theRect)
		{
			var titleRect = theRect;
			var titleSize = AttributedStringValue.Size;
			titleRect.Y = theRect.Y + (theRect.Size.Height - titleSize.Height) / 2;
			return titleRect;
		}
	}
}
