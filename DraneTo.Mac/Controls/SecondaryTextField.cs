/*
 * Layer-backed text field drawn with rounded ends. Each layer update sets a named navy background
 * and a light gray text color.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("SecondaryTextField")]
	public class SecondaryTextField : NSTextField
	{
		public SecondaryTextField (IntPtr handle) : base (handle)
		{
			WantsLayer = true;
			// Uses the height at construction, e.g. 24 gives radius 12. Later resizes keep that
			// radius.
			Layer.CornerRadius = Bounds.Height / 2f;
		}

		public override void UpdateLayer ()
		{
			Layer.BackgroundColor = NSColor.FromName (FrameworkConstants.SignifiNavyColor).CGColor;
			TextColor = NSColor.FromName(FrameworkConstants.SignifiLightGrayColor30);
		}
	}
}
