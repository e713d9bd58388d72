/*
 * Text field whose text color follows Enabled, chosen from two named white tones at each layer
 * update. It never calls the base UpdateLayer.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("SupportEnableDisableAppearanceNSTextField")]
	public class SupportEnableDisableAppearanceNSTextField : NSTextField
	{
		public SupportEnableDisableAppearanceNSTextField (IntPtr handle) : base (handle)
		{
		}

		public override void UpdateLayer()
		{
			TextColor = Enabled ? NSColor.FromName (FrameworkConstants.SignifiWhiteColor85) : NSColor.FromName (FrameworkConstants.SignifiWhiteColor85Disabled);
		}
	}
}
