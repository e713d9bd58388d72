/*
 * Inverts a boolean for bindings. Input whose text is "True" gives false, and any other non-null
 * value, including non-boolean text, gives true.
 */
using System;
using Foundation;

namespace DraneTo.Mac
{
	[Register("InverseBooleanValueTransformer")]
	public class InverseBooleanValueTransformer : NSValueTransformer
	{

		public InverseBooleanValueTransformer(IntPtr handle) : base(handle) { }


		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;

			return NSObject.FromObject((value.ToString() == "True" ? 0 : 1) == 1);
		}
	}
}
