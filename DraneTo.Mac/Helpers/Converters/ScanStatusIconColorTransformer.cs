/*
 * Binding transformer that maps a boolean-like value to one of two static colors shared by all
 * instances.
 */
using System;
using AppKit;
using Foundation;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
	[Register("ScanStatusIconColorTransformer")]
	public class ScanStatusIconColorTransformer : NSValueTransformer
	{
		public static NSColor ItsSuccessBrush { get; set; } = SignifiColorBrushesMac._darkGreenBrush;

        public static NSColor ItsFailureBrush { get; set; } = SignifiColorBrushesMac._darkOrangeBrush; 

		public ScanStatusIconColorTransformer(IntPtr hanlde) : base (hanlde)
		{
		}

        public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
			{
				return value;
			}

			// Compares the value's text form. Only "true", in any letter case, gives success; any
			// other text, such as "yes", gives failure.
			var brush = string.Equals(value.ToString (), "true", StringComparison.OrdinalIgnoreCase) ? ItsSuccessBrush : ItsFailureBrush;
			return NSObject.FromObject (brush);
		}
	}
}
