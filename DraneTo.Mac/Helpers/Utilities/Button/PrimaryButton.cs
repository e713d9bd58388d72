/*
 * Hand-cursor button backed by a layer. Its corner radius is a third of its starting height, and
 * each layer update sets white content on the named DarkBlue color.
 */
using Foundation;
using AppKit;

namespace DraneTo.Mac
{
	[Register("PrimaryButton")]
	public class PrimaryButton : HandCursorButton
	{
		public PrimaryButton (System.IntPtr handle) : base (handle)
		{
			WantsLayer = true;
			Layer.CornerRadius = Bounds.Height / 3;
		}

		public override void UpdateLayer()
		{
			ContentTintColor = NSColor.White;
			Layer.BackgroundColor = NSColor.FromName("DarkBlue").CGColor;
		}
	}
}
