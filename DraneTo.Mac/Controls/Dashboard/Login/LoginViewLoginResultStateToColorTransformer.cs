/*
 * Maps a LoginResultState to a text color. Failed gets red, and every other state, Successful
 * included, gets the system secondary label color.
 */
using AppKit;
using Foundation;
using RalnoVan.DraneTo.Shared.Enums;
using DraneTo.Mac.Helpers;
using System;

namespace DraneTo.Mac
{
	[Register("LoginViewLoginResultStateToColorTransformer")]
	public class LoginViewLoginResultStateToColorTransformer : NSValueTransformer
	{

		public LoginViewLoginResultStateToColorTransformer(IntPtr handle) : base(handle) { }

		/// <summary>
		/// Both colors are static, so changing one affects every instance.
		/// </summary>
		public static NSColor ItsNotDeterminedBrush { get; set; } = NSColor.SecondaryLabelColor;
		public static NSColor ItsFailedBrush { get; set; } = SignifiColorBrushesMac._red100Brush;

		public override NSObject TransformedValue(NSObject value)
		{
			// Null passes through unchanged.
			if (value == null)
				return value;

			var result = Utilities.NSObjectToEnumConverter<LoginResultState>(value);
			return NSObject.FromObject(result == LoginResultState.Failed ? ItsFailedBrush : ItsNotDeterminedBrush);
		}

	}
}
