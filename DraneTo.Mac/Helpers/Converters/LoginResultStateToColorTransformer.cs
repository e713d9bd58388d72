/*
 * Binding transformer that turns a LoginResultState into a color. NotDetermined maps to light
 * gray, Successful to navy, and every other state to orange. The colors are static settable
 * properties, so changing one affects every instance.
 */
using System;
using AppKit;
using Foundation;
using DraneTo.Mac.Helpers;
using RalnoVan.DraneTo.Shared.Enums;

namespace DraneTo.Mac
{
	[Register("LoginResultStateToColorTransformer")]
	public class LoginResultStateToColorTransformer : NSValueTransformer
	{
		public static NSColor ItsSuccessBrush { get; set; } = NSColor.FromName(FrameworkConstants.SignifiNavyColor);

		public static NSColor ItsFailedBrush { get; set; } = NSColor.FromName(FrameworkConstants.RalnoVanOrangeColor);

		public static NSColor ItsNotDeterminedBrush { get; set; } = NSColor.FromName(FrameworkConstants.SignifiLightGrayColor);

		public LoginResultStateToColorTransformer(IntPtr handle) 
			: base (handle)
		{
		}

		public override NSObject TransformedValue(NSObject value)
		{
			// A null input is returned as null, so no color is produced.
			if (value == null)
			{
				return value;
			}

			// The native value is converted back to the enum before it is compared.
			var state = Utilities.NSObjectToEnumConverter<LoginResultState>(value);
			return NSObject.FromObject(state == LoginResultState.NotDetermined ? 
				ItsNotDeterminedBrush : state == LoginResultState.Successful ? ItsSuccessBrush : ItsFailedBrush);
		}
	}
}
