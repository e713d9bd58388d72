/*
 * Maps how a current rate compares with a last audit rate to one of three colours loaded from
 * named colour assets. The thresholds are fixed in GetColorBrush. The colours sit in static
 * properties, so any caller can replace them, and a change affects every later call.
 */
using AppKit;

namespace DraneTo.Mac.Helpers.CustomTransformer
{
    public static class ChartBarColorBrushTransformer
    {
        private static NSColor _itsLowUsageBrush = NSColor.FromName(AppResources.StatisticAsset_Color_Blue);
        private static NSColor _itsMedUsageBrush = NSColor.FromName(AppResources.StatisticAsset_Color_Orange);
        private static NSColor _itsHighUsageBrush = NSColor.FromName(AppResources.StatisticAsset_Color_Red);

        public static NSColor ItsLowUsageBrush { get => _itsLowUsageBrush; set => _itsLowUsageBrush = value; }
        public static NSColor ItsMedUsageBrush { get => _itsMedUsageBrush; set => _itsMedUsageBrush = value; }
        public static NSColor ItsHighUsageBrush { get => _itsHighUsageBrush; set => _itsHighUsageBrush = value; }

        public static NSColor GetColorBrush(double currentRate, double lastAuditRate)
        {
            // The ratio stays 0 when lastAuditRate is zero or negative, which gives the low
            // colour. For example, 95/100 = 0.95 is high, 50/100 = 0.5 is medium and 5/100 = 0.05
            // is low.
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
