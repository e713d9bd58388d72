/*
 * Box that draws two gray horizontal rules across its full width after the base box drawing, one
 * at y 1 and one 40 points above it at y 41.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DraneTo.Mac
{
    [Register("ColumnChartBoxView")]
    public class ColumnChartBoxView : NSBox
    {
        private const int HorizontalLineOffset = 40;
        private const int HorizontalLineWidth = 1;

        public ColumnChartBoxView(IntPtr handle) : base(handle)
        {
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            drawHorizontalLines();
        }

        private void drawHorizontalLines()
        {
            drawLine(0,  1);
            drawLine(0,  1 + HorizontalLineOffset);
        }

        private void drawLine(int startX, int startY)
        {
            // The rule ends at the current Frame.Width, so it follows the box's width on each
            // redraw.
            var line = new SolidLine(new CGPoint(startX, startY), new CGPoint(this.Frame.Width, startY), NSColor.FromRgb(179, 179, 179)) { LineWidth = HorizontalLineWidth };
            line.DrawLine();
        }
    }
}
