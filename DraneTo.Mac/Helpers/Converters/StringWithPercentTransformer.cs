/*
 * Appends "%" to the text of the value, so "42" gives "42%". A null input is returned unchanged.
 */
using Foundation;

namespace DraneTo.Mac
{
	[Register("StringWithPercentageTransformer")]
	public class StringWithPercentageTransformer : NSValueTransformer
	{

		public StringWithPercentageTransformer(System.IntPtr handle) : base(handle)
		{
		}
		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;
			return NSObject.FromObject(value + "%");
		}
	}
}
