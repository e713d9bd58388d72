/*
 * Replaces the parent's UpdateLayer styling, without calling the base, with a fixed RGB(49,50,50)
 * layer background.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("RoundedIconTextField")]
	public class RoundedIconTextField : PrimaryTextFiled
	{
		public RoundedIconTextField (IntPtr handle) : base (handle)
		{
		}

		public override void UpdateLayer ()
		{
			Layer.BackgroundColor = NSColor.FromRgb (49,50,50).CGColor;
		}
	}
}
