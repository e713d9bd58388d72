// Stand-in for Microcharts.macOS: only what DraneTo calls.
using System;
using Microcharts;
using SkiaSharp.Views.Mac;

namespace Microcharts.macOS
{
    /// <summary>A view that shows a chart (nothing is drawn).</summary>
    public class ChartView : SKCanvasView
    {
        public ChartView()
        {
        }

        protected internal ChartView(IntPtr handle) : base(handle)
        {
        }

        public Chart Chart { get; set; }
    }
}
