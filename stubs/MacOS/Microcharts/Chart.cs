// Stand-in for the Microcharts library: only what DraneTo calls (charts are kept as data, never drawn).
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public SKColor Color { get; set; } = SKColors.Black;
    }

    public abstract class Chart
    {
        float? maxValue;

        public IEnumerable<ChartEntry> Entries { get; set; } = Enumerable.Empty<ChartEntry>();

        public float Margin { get; set; } = 20;

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public bool IsAnimated { get; set; } = true;

        /// <summary>The top of the scale: the one set, else the largest entry (at least 0).</summary>
        public float MaxValue
        {
            get => maxValue ?? Entries.Select(entry => entry.Value).DefaultIfEmpty(0).Max();
            set => maxValue = value;
        }
    }

    public class BarChart : Chart
    {
        public byte BarAreaAlpha { get; set; } = 32;
    }
}
