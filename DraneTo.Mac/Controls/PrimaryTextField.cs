/*
 * Rounded text field that restyles itself on every layer update: enabled fields use named
 * background and text brushes, and disabled ones use fixed gray text and a dark gray background.
 */
using System;
using AppKit;
using Foundation;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
    [Register("PrimaryTextFiled")]
    public class PrimaryTextFiled : AppKit.NSTextField
    {
        public PrimaryTextFiled(IntPtr handle) : base(handle)
        {
            // WantsLayer is set first so that Layer exists on the next line.
            WantsLayer = true;
            // Half the height from the nib frame gives fully rounded ends; the radius is only set
            // here, so it does not follow later resizes.
            Layer.CornerRadius = Bounds.Height / 2;
        }

        public override void UpdateLayer()
        {
            
            if(Enabled)
            {
                Layer.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_TextFieldBackgroundBrush).CGColor;
                TextColor = NSColor.FromName(SignifiColorBrushesMac.Name_TextFieldBrush);
              
                return;
            }
            this.TextColor = NSColor.FromRgb(119, 119, 119);
            Layer.BackgroundColor = NSColor.FromRgb(65, 65, 64).CGColor;
        }
    }
}
