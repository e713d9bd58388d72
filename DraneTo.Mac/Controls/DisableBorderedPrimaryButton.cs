/*
 * Button variant with a 1-point layer border whose colors follow Enabled. When disabled, it sets
 * the border, background and tint from named colors itself. When enabled, it sets only the border
 * color and leaves the rest to PrimaryButton's styling.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("DisableBorderedPrimaryButton")]
	public class DisableBorderedPrimaryButton : PrimaryButton
	{
		public DisableBorderedPrimaryButton (IntPtr handle) : base (handle)
		{
            Layer.BorderWidth = 1;
		}

		public override void UpdateLayer()
		{
            if (Enabled == false)
            {
                // Base UpdateLayer is skipped on this branch, so PrimaryButton's styling cannot
                // replace these disabled colors.
                Layer.BorderColor = NSColor.FromName(FrameworkConstants.SignifiOrangeColorPrimaryButtonBorderDisabled).CGColor;
                Layer.BackgroundColor = NSColor.FromName(FrameworkConstants.SignifiLightGrayColor6).CGColor;
                ContentTintColor = NSColor.FromName(FrameworkConstants.SignifiOrangeColorPrimaryButtonBorderDisabled);
            }
            else
            {
                Layer.BorderColor = NSColor.FromName(FrameworkConstants.SignifiOrangeColor).CGColor;
                // Runs after the border color is set, so the base styling can still change the
                // other layer properties.
                base.UpdateLayer();
            }
		}
	}
}
