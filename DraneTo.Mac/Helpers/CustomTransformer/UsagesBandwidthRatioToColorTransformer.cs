/*
 * Turns the ratio of a current rate to a last audit rate into one of three colours from
 * SignifiColorBrushesMac. It uses the same 0.90 and 0.10 thresholds as
 * ChartBarColorBrushTransformer, but different default colours.
 */
using AppKit;

namespace DraneTo.Mac.Helpers.CustomTransformer
{
    public static class UsagesBandwidthRatioToColorTransformer
    {
        private static NSColor _itsHighUsageBrush = SignifiColorBrushesMac._red120Brush;
        private static NSColor _itsMedUsageBrush = SignifiColorBrushesMac._darkOrangeBrush;
        private static NSColor _itsLowUsageBrush = SignifiColorBrushesMac._darkGreenBrush;

        public static NSColor ItsHighUsageBrush { get => _itsHighUsageBrush; set => _itsHighUsageBrush = value; }
        public static NSColor ItsMedUsageBrush { get => _itsMedUsageBrush; set => _itsMedUsageBrush = value; }
        public static NSColor ItsLowUsageBrush { get => _itsLowUsageBrush; set => _itsLowUsageBrush = value; }

        public static NSColor GetColorBrush(double currentRate, double lastAuditRate)
        {
            // The ratio stays 0 when lastAuditRate is not positive, which falls through to the low
            // colour. For example, 45/50 = 0.90 is high, 5/50 = 0.10 is medium and 4/50 = 0.08 is
            // low.
            double ratioAgainstLastAudit = 0;

            if (lastAuditRate > 0)
                ratioAgainstLastAudit = currentRate / lastAuditRate;

            if (ratioAgainstLastAudit >= .90)
            {
                return ItsHighUsageBrush;
            }

            if (ratioAgainstLastAudit >= .10)
            {
                return ItsMedUsageBrush;
            }

            return ItsLowUsageBrush;
        }
    }
}
