/*
 * Colors a signal-quality value by threshold. A value of 66 or more gives dark green, 33 to 65
 * gives dark orange, and anything lower gives red.
 */
using System;

using AppKit;
using Foundation;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
	[Register("SignalQualityToColorTransformer")]
	public class SignalQualityToColorTransformer : NSValueTransformer
	{

		public SignalQualityToColorTransformer(IntPtr handle) : base(handle) { }

		public static NSColor ItsLowUsageBrush { get; set; } = SignifiColorBrushesMac._red120Brush;
		public static NSColor ItsMedUsageBrush { get; set; } = SignifiColorBrushesMac._darkOrangeBrush;
		public static NSColor ItsHighUsageBrush { get; set; } = SignifiColorBrushesMac._darkGreenBrush;


		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;

			var brush = ItsLowUsageBrush;
			// Text that is not a whole integer, such as "45.5", stays red. For example, "70" gives
			// green and "40" gives orange.
			if (int.TryParse(value.ToString(), out var signalQuality))
			{
				if (signalQuality >= 66)
					brush = ItsHighUsageBrush;
				else if (signalQuality >= 33)
					brush = ItsMedUsageBrush;
			}

			return NSObject.FromObject(brush);
		}
	}
}
