/*
 * Secure text cell that shifts its drawing rect 16 points right and moves Y by the leftover height
 * divided by 2.5. For example, a 30-point rect with 15-point text has its Y moved by 6.
 */
using CoreGraphics;
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("SecureTextCellVerticalAlignment")]
	public class SecureTextCellVerticalAlignment : NSSecureTextFieldCell
	{
		public SecureTextCellVerticalAlignment(System.IntPtr handle) : base(handle) { }

		public override CGRect DrawingRectForBounds(CGRect theRect)
		{
			var titleRect = theRect;
			var titleSize = AttributedStringValue.Size;
			titleRect.Y = theRect.Y + (theRect.Size.Height - titleSize.Height) / 2.5f;
			titleRect.X = titleRect.X + 16;
			return titleRect;
		}
	}
}
