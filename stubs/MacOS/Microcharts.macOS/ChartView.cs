// Stand-in for Microcharts.macOS: only what DraneTo calls.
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

        public Chart Chart { get; set; }
    }
}
