/*
 * Hand-cursor button whose corner radius is a third of its starting height. Each layer update sets
 * the border, the background and the content tint to the named DarkGreen color.
 */
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("SecondaryButton")]
	public class SecondaryButton : HandCursorButton
	{
		public SecondaryButton (System.IntPtr handle) : base (handle)
		{
			WantsLayer = false;
			Layer.BorderWidth = 0;
			Layer.CornerRadius = Bounds.Height / 3;
		}

		public override void UpdateLayer()
		{
			Layer.BorderColor = NSColor.FromName("DarkGreen").CGColor;
			Layer.BackgroundColor = NSColor.FromName("DarkGreen").CGColor;
			ContentTintColor = NSColor.FromName("DarkGreen");
		}
	}
}
