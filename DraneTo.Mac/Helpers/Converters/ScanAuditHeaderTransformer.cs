/*
 * Maps a value whose text is "True" to "Visible" and any other non-null value to "Hidden". Null
 * passes through.
 */
using Foundation;
using System;
namespace DraneTo.Mac
{
	[Register("ScanAuditHeaderTransformer")]
	public class ScanAuditHeaderTransformer : NSValueTransformer
	{

		public ScanAuditHeaderTransformer(IntPtr handle) : base(handle) { }


		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;

			return NSObject.FromObject(value.ToString() == "True" ? "Visible" : "Hidden");
		}
	}
}
