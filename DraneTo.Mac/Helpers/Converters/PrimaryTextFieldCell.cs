/*
 * Text cell that shifts its drawing rect 16 points right and then applies the parent's vertical
 * centering. The width is not reduced, so the rect reaches 16 points past the cell's far edge.
 */
using CoreGraphics;
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("PrimaryTextFieldCell")]
	public class PrimaryTextFieldCell : TextCellVerticalAlignment
	{
		public PrimaryTextFieldCell(System.IntPtr handle) : base(handle) { }
		public override CGRect DrawingRectForBounds(CGRect theRect)
		{
			var titleRect = theRect;
			titleRect.X = theRect.X + 16;
			return base.DrawingRectForBounds(titleRect);
		}

	}
}
