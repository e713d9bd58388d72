/*
 * Primary button whose layer background is one named color when enabled and another when disabled.
 * Setting Enabled recolors at once, and each layer update reapplies the color.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("DisabledPrimaryButton")]
	public class DisabledPrimaryButton : PrimaryButton
	{
		public DisabledPrimaryButton (IntPtr handle) : base (handle)
		{
		}

		public override bool Enabled 
		{ 
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
				SetColorByState(value);
			}
		}

		public override void UpdateLayer()
		{
			base.UpdateLayer();
			// Runs after base.UpdateLayer so this background replaces whatever the base set.
			SetColorByState(Enabled);
		}

		private void SetColorByState(bool enabled)
		{
			Layer.BackgroundColor = enabled ? NSColor.FromName(FrameworkConstants.SignifiOrangeColor).CGColor : NSColor.FromName (FrameworkConstants.SignifiOrangeColorNonClickable).CGColor;
		}
	}
}
