/*
 * Checks rules the statistics screen uses: bandwidth needs summed per activity, colour thresholds
 * for usage and signal, the value transformers bound to controls, and the column chart's scaling
 * and bar colours. Each test builds its object directly. Results are compared against fixed
 * values, or by reference against the static brushes.
 */
using System;
using System.Collections.Generic;
using DraneTo.Mac;
using DraneTo.Mac.Helpers.CustomTransformer;
using Foundation;
using Microcharts;
using SkiaSharp.Views.Mac;
using RalnoVan.DraneTo.Shared.Providers;
using Xunit;

namespace DraneTo.Tests
{
    /// <summary>
    /// The rules the statistics screen and the bound controls rest on
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void RequiredBandwidthAddsTheChosenActivities()
        {
            var provider = new RequiredBandwidthProvider();
            // Unknown activity names add nothing. A list holding only unknown names answers null,
            // not a zero bandwidth.
            var required = provider.GetRequiredBandwidth(new List<string> { "email_browsing", "hd_video", "unknown" });
            Assert.Equal(6, required.ItsDownloadSpeed);
            Assert.Equal(1, required.ItsUploadSpeed);
            Assert.Null(provider.GetRequiredBandwidth(new List<string> { "unknown" }));
        }

        [Fact]
        public void UsageColourFollowsTheShareOfTheLastAudit()
        {
            Assert.Same(UsagesBandwidthRatioToColorTransformer.ItsHighUsageBrush, UsagesBandwidthRatioToColorTransformer.GetColorBrush(95, 100));
            Assert.Same(UsagesBandwidthRatioToColorTransformer.ItsMedUsageBrush, UsagesBandwidthRatioToColorTransformer.GetColorBrush(50, 100));
            Assert.Same(UsagesBandwidthRatioToColorTransformer.ItsLowUsageBrush, UsagesBandwidthRatioToColorTransformer.GetColorBrush(5, 100));
            // A last-audit bandwidth of 0 gives the low brush rather than failing.
            Assert.Same(UsagesBandwidthRatioToColorTransformer.ItsLowUsageBrush, UsagesBandwidthRatioToColorTransformer.GetColorBrush(50, 0));
        }

        [Fact]
        public void TransformersConvertTheBoundValues()
        {
            // Constructed on a zero native handle; the tests only call TransformedValue.
            var speed = new InternetSpeedToStringConverter(IntPtr.Zero);
            Assert.Equal("512 Kbps", speed.TransformedValue(NSObject.FromObject(512)).ToString());
            // The input is in Kbps and is divided by 1024: 2048 gives "2 Mbps" and 7680 gives "7.5
            // Mbps", while 512 stays in Kbps.
            Assert.Equal("2 Mbps", speed.TransformedValue(NSObject.FromObject(2048)).ToString());
            Assert.Equal("7.5 Mbps", speed.TransformedValue(NSObject.FromObject(7680)).ToString());
            Assert.Equal("40%", new StringWithPercentageTransformer(IntPtr.Zero).TransformedValue(NSObject.FromObject("40")).ToString());
            Assert.Equal("False", new InverseBooleanValueTransformer(IntPtr.Zero).TransformedValue(NSObject.FromObject(true)).ToString());
            var signal = new SignalQualityToColorTransformer(IntPtr.Zero);
            Assert.Same(SignalQualityToColorTransformer.ItsHighUsageBrush, signal.TransformedValue(NSObject.FromObject(70)));
            Assert.Same(SignalQualityToColorTransformer.ItsMedUsageBrush, signal.TransformedValue(NSObject.FromObject(40)));
            Assert.Same(SignalQualityToColorTransformer.ItsLowUsageBrush, signal.TransformedValue(NSObject.FromObject(10)));
        }

        [Fact]
        public void ColumnChartScalesToTheLastAuditAndColoursTheBars()
        {
            var chart = new ColumnChart
            {
                Chart = new BarChart { Entries = new List<ChartEntry> { new ChartEntry(5), new ChartEntry(95) } },
                ItsLastAuditUsageBandwidth = 100
            };
            // Drawing sets the scale. MaxValue becomes the last-audit bandwidth plus a thirteenth,
            // 100 + 100 / 13 ≈ 107.692, and each bar gets its colour from its share of that
            // bandwidth.
            chart.DrawRect(chart.Bounds);
            Assert.Equal(100 + 100 / 13.0, chart.Chart.MaxValue, 3);
            // Entries is cast back to the list it was built from so it can be indexed. A bar of 5
            // out of 100 is coloured low, and 95 out of 100 high.
            Assert.Equal(ChartBarColorBrushTransformer.ItsLowUsageBrush.CGColor.ToSKColor(), ((List<ChartEntry>)chart.Chart.Entries)[0].Color);
            Assert.Equal(ChartBarColorBrushTransformer.ItsHighUsageBrush.CGColor.ToSKColor(), ((List<ChartEntry>)chart.Chart.Entries)[1].Color);
        }
    }
}
