/*
 * Secondary button that runs the base update and then overwrites the background with the clear
 * brush, so the base background never shows.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
    [Register("TransparentSecondaryButton")]
    public class TransparentSecondaryButton : SecondaryButton
    {
        public TransparentSecondaryButton(IntPtr handle) : base(handle)
        {}

        public override void UpdateLayer()
        {
            base.UpdateLayer();
            this.Layer.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_ClearColorBrush).CGColor;
        }
    }
}
