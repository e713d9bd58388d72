/*
 * Two-state colored button. Off shows a green fill with label-colored content, and on shows the
 * subscription brush fill with yellow content and a yellow border color. Subclasses call this
 * update first and then adjust the layer.
 */
using System;

using Foundation;
using AppKit;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
    [Register("RalnoVanColoredPrimaryButton")]
    public class RalnoVanColoredPrimaryButton : HandCursorButton
    {
        #region Constructors
        public RalnoVanColoredPrimaryButton(IntPtr handle) : base(handle)
        {
            WantsLayer = true;
            Layer.BorderWidth = 0;
        }
        #endregion Constructors

        public override void UpdateLayer()
        {
            // The off branch leaves BorderColor untouched, so it keeps whatever an earlier
            // on-state update or a subclass set.
            if (State == NSCellStateValue.Off)
            {
                Layer.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_GreenBrush).CGColor;
                ContentTintColor = NSColor.LabelColor;
            }
            else
            {
                Layer.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_SubscriptionBrush).CGColor;
                ContentTintColor = NSColor.FromName(SignifiColorBrushesMac.Name_ButtonYellow);
                Layer.BorderColor = NSColor.FromName(SignifiColorBrushesMac.Name_ButtonYellow).CGColor;
            }
        }
    }
}
