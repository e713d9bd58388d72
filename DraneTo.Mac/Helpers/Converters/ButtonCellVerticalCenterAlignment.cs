/*
 * Button cell that moves its title rectangle vertically by a tenth of the leftover height, rather
 * than by half. For example, a 30-point rect with a 16-point title gets a Y that is 1.4 smaller.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("ButtonCellVerticalCenterAlignment")]
	public class ButtonCellVerticalCenterAlignment : NSButtonCell
	{
		public ButtonCellVerticalCenterAlignment(IntPtr handle) : base(handle) { }

		public override CGRect TitleRectForBounds(CGRect theRect)
		{
			var titleRect = theRect;
			var titleSize = AttributedTitle.Size;
			titleRect.Y = theRect.Y - (theRect.Size.Height - titleSize.Height) / 10f;
			return titleRect;
		}
	}
}
