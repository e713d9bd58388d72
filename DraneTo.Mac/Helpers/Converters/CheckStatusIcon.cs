/*
 * Ignores what the bound value contains. Any non-null input returns the "fa-check" attributed icon
 * text at size 17, and null passes through.
 */
using Foundation;
using System;
using AppKit;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
	[Register("CheckStatusIcon")]
	public class CheckStatusIcon : NSValueTransformer
	{
		public CheckStatusIcon (IntPtr handle) : base (handle) { }

		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return value;

			return NSObject.FromObject(Utilities.GetFontAttributedText("fa-check", 17));
		}
	}
}
