/*
 * Microcharts column chart view that draws its own overlays after each base render. On every draw
 * it scales its margin to the canvas, draws a dotted reference line and a percent label at the
 * last audit bandwidth value, draws four short vertical tick lines, colors each bar against that
 * reference, and sets the chart maximum. The label position reads Chart.MaxValue before this pass
 * recalculates it, so it uses the value from the previous draw.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Microcharts;
using Microcharts.macOS;
using DraneTo.Mac.Helpers;
using SkiaSharp;
using SkiaSharp.Views.Mac;

namespace DraneTo.Mac
{

    [Register("ColumnChart")]
    public class ColumnChart : ChartView
    {
        #region Fields
        private const int TotalNumberOfVerticalLine = 4;
        /// <summary>
        /// Reference value in the same units as the bars; a value of 0 or less turns off the dotted
        /// line and label and is passed as-is to the bar color transformer.
        /// </summary>
        private  double itsLastAuditUsageBandwidth = 0;
        /// <summary>
        /// Margin in view points; scaleChartMarginToCanvas converts it to canvas units on each
        /// draw.
        /// </summary>
        private  float itsMargin = 29;
        #endregion Fields

        #region Properties
        public double ItsLastAuditUsageBandwidth
        {
            get { return itsLastAuditUsageBandwidth; }
            set { itsLastAuditUsageBandwidth = value; }
        }

        public float ItsMargin
        {
            get
            {
                return itsMargin;
            }
            set
            {
                itsMargin = value;
            }
        }
        #endregion Properties

        #region Constructor
        public ColumnChart()
        {
        }
        #endregion Constructor

        #region Methods
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            scaleChartMarginToCanvas();
            insert_last_audit_usage_bandwidth_label();
            config_vertical_lines();
            setChartColor();
            calculateAndSetChatMaxValue();
        }

        private void scaleChartMarginToCanvas()
        {
            try
            {
                // Canvas units per view point. Example: a 100-point frame with a 200-pixel canvas
                // gives ratio 2, so a 29-point margin becomes 58. Any exception is swallowed so
                // drawing continues.
                float heightRatio = (float)(CanvasSize.Height / this.Frame.Height);

                Chart.Margin = ItsMargin * heightRatio;
            }
            catch (Exception) { }
        }

        private void setChartColor()
        {
            // A clear background lets whatever is behind the view show through.
            Chart.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_ClearBrush).CGColor.ToSKColor();

            foreach (var item in Chart.Entries)
            {
                // Each bar is colored by comparing its value with the reference through the
                // transformer, so bars change color relative to the last audit value.
                item.Color = DraneTo.Mac.Helpers.CustomTransformer.ChartBarColorBrushTransformer.GetColorBrush(item.Value, ItsLastAuditUsageBandwidth).CGColor.ToSKColor();
            }
        }

        private void calculateAndSetChatMaxValue()
        {
            try
            {
                Chart.MaxValue = (float)getValueFraction();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the larger of the tallest bar and the reference plus one thirteenth of it as
        /// headroom. Example: bars max 60 and reference 78 give 78 + 6 = 84. Max throws on an empty
        /// entry list; the caller catches this and leaves MaxValue unchanged.
        /// </summary>
        private double getValueFraction()
        {
            int unit = 13;
            float MaxBarValueFromChartEntryItems = Chart.Entries.Max(chartEntry => chartEntry.Value);

            if (ItsLastAuditUsageBandwidth > 0 && ItsLastAuditUsageBandwidth > MaxBarValueFromChartEntryItems)
            {
                return ItsLastAuditUsageBandwidth + (ItsLastAuditUsageBandwidth / unit);
            }
            return MaxBarValueFromChartEntryItems + (MaxBarValueFromChartEntryItems / unit);
        }

        private void insert_last_audit_usage_bandwidth_label()
        {
            if (ItsLastAuditUsageBandwidth <= 0)
            {
                return;
            }
            var pattern =
                new nfloat[] { 7, 13 };
            nfloat axisHeight = this.Frame.Height;
            float chartMaxValue = Chart.MaxValue;
            // Maps the reference to a y position: the frame height minus seven margins, scaled by
            // value over max, then shifted up by one margin. Example: height 200, margin 10, max
            // 100 and reference 50 give (200 − 70) / 100 × 50 + 10 = 75.
            double itsAxisValuePosition = ((double)axisHeight - (Chart.Margin * 7.0)) / chartMaxValue * ItsLastAuditUsageBandwidth;
            itsAxisValuePosition += Chart.Margin;
            var line = new DottedLine(
                new CGPoint(0, itsAxisValuePosition),
                new CGPoint((double)this.Frame.Width, itsAxisValuePosition),
                NSColor.FromRgb(179, 179, 179), pattern)
            { LineWidth = 2 };
            line.DrawLine();

            var attributedStringSettings = new NSStringAttributes
            {
                ForegroundColor = NSColor.LabelColor
            };
            // Draw the Inner LastAuditUsageBandwidth label
            NSStringDrawing.DrawAtPoint((IsAValueOfAHalfOrVeryClose(ItsLastAuditUsageBandwidth) ?
                ItsLastAuditUsageBandwidth.ToString("0.0") : ItsLastAuditUsageBandwidth.ToString("0")) + " %", new CGPoint((double)(this.Frame.Width - 33), itsAxisValuePosition + 8), attributedStringSettings);
        }

        private void config_vertical_lines()
        {
            // The lines land at x 19, 67, 115 and 163, each running from y 2 to y 29.
            int gapBetweenEachLine = 48;
            int startLine = 19;
            int finalPositionFromBottomToTop = 29;
            for (int i = 0; i < TotalNumberOfVerticalLine; i++)
            {
                drawVerticalLine(startLine + (gapBetweenEachLine * i), finalPositionFromBottomToTop);
            }
        }

        private void drawVerticalLine(int currentGapBetweenEachLine, int finalPositionFromBottomToTop)
        {
            var line = new SolidLine(new CGPoint(currentGapBetweenEachLine, 2), new CGPoint(currentGapBetweenEachLine, (nfloat)finalPositionFromBottomToTop), NSColor.SystemGrayColor) { LineWidth = 1 };
            line.DrawLine();
        }

        private bool IsAValueOfAHalfOrVeryClose(double itsLastAuditUsageBandwidth)
        {
            // For negative inputs % gives a negative remainder, so this test only matches positive
            // halves; the caller only passes values above 0.
            return (Math.Abs(itsLastAuditUsageBandwidth % 1 - 0.5) <= 0.05);
        }
        #endregion Methods
    }

}
