/*
 * Turns a LoginResultState into display text for bindings. NotDetermined becomes "..." and every
 * other state becomes its enum name, such as "Failed". A null input is returned unchanged.
 */
using Foundation;
using RalnoVan.DraneTo.Shared.Enums;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
	[Register("LoginResultStateValueTransforer")]
	public class LoginResultStateValueTransforer : NSValueTransformer
	{
		public LoginResultStateValueTransforer(System.IntPtr handle) : base(handle) { }

		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;

			var result = Utilities.NSObjectToEnumConverter<LoginResultState>(value);

			return NSObject.FromObject(result == LoginResultState.NotDetermined ? "..." : result.ToString());
		}
	}
}
