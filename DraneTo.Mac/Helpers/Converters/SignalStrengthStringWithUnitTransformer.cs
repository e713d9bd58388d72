/*
 * Appends a percent sign to the text of the bound value, so 75 becomes "75%". Null passes through.
 */
using System;
using Foundation;

namespace DraneTo.Mac
{
	[Register("SignalStrengthStringWithUnitTransformer")]
	public class SignalStrengthStringWithUnitTransformer : NSValueTransformer
	{

		public SignalStrengthStringWithUnitTransformer(IntPtr handle) : base(handle) { }

		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;
			return NSObject.FromObject(value + "%");
		}
	}
}
