/*
 * Button whose content tint tracks its enabled state: each layer update picks the text-field brush
 * when enabled and the placeholder brush when disabled, then lets the base class finish.
 */
using System;

using Foundation;
using AppKit;
using DraneTo.Mac.Helpers;
using CoreGraphics;

namespace DraneTo.Mac
{
    [Register("NavigationButton")]
    public class NavigationButton : HandCursorButton
    {
        public NavigationButton(IntPtr handle) : base(handle)
        {}

        public override void UpdateLayer()
        {
            ContentTintColor = Enabled ? NSColor.FromName(SignifiColorBrushesMac.Name_TextFieldBrush) : NSColor.FromName(SignifiColorBrushesMac.Name_PlaceholderText);
            base.UpdateLayer();
        }
    }
}
