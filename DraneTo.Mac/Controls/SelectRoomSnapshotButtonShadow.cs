/*
 * HandCursorButton whose layer background follows Enabled: one named color when enabled and
 * another when disabled. The Enabled setter applies the color at once. UpdateLayer reapplies it
 * after the base styling so redraws keep it.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("SelectRoomSnapshotButtonShadow")]
	public class SelectRoomSnapshotButtonShadow : HandCursorButton
	{
		public SelectRoomSnapshotButtonShadow (IntPtr handle) : base (handle)
		{
		}

		public override bool Enabled 
		{ 
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
				TurnOnOffShadow(value);
			}
		}

		public override void UpdateLayer()
		{
			base.UpdateLayer();
			TurnOnOffShadow(Enabled);
		}

		private void TurnOnOffShadow(bool enabledState)
		{
			// true selects the orange color and false the green one.
			Layer.BackgroundColor = enabledState ? 
				NSColor.FromName(FrameworkConstants.SignifiOrangeColor).CGColor : 
				NSColor.FromName(FrameworkConstants.SignifiGreenColor).CGColor;
		}
	}
}
