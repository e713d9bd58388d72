/*
 * Value transformer for bindings that maps a LoginResultState to a color. NotDetermined gives
 * orange, Failed gives red and Successful gives dark green. Any other value keeps the
 * not-determined color. The three colors are static and settable, so changing one affects every
 * instance.
 */
using AppKit;
using Foundation;
using RalnoVan.DraneTo.Shared.Enums;
using DraneTo.Mac.Helpers;
using System;

namespace DraneTo.Mac
{
	[Register("InProgressViewLoginResultStateToColorTransformer")]
	public class InProgressViewLoginResultStateToColorTransformer : NSValueTransformer
	{

		public InProgressViewLoginResultStateToColorTransformer(IntPtr handle) : base(handle) { }

		public static NSColor ItsNotDeterminedBrush { get; set; } = SignifiColorBrushesMac._orange100Brush;
		public static NSColor ItsFailedBrush { get; set; } = SignifiColorBrushesMac._red100Brush;
		public static NSColor ItsSuccessBrush { get; set; } = SignifiColorBrushesMac._darkGreenBrush;

		public override NSObject TransformedValue(NSObject value)
		{
			// A null input is returned unchanged instead of being mapped to a color.
			if (value == null)
				return value;

			var result = Utilities.NSObjectToEnumConverter<LoginResultState>(value);

			// Start with the fallback color, so that the default branch of the switch yields it.
			var brush = ItsNotDeterminedBrush;

			switch (result)
			{
				case LoginResultState.NotDetermined:
					brush = ItsNotDeterminedBrush;
					break;
				case LoginResultState.Failed:
					brush = ItsFailedBrush;
					break;
				case LoginResultState.Successful:
					brush = ItsSuccessBrush;
					break;
				default:
					break;
			}


			return NSObject.FromObject(brush);
		}

	}

}
