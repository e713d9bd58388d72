/*
 * Rounded variant of the colored primary button with an 11-point corner radius. The base class
 * sets fill and content colors first, and in the off state this class then adds a charcoal border
 * color.
 */
using System;

using AppKit;
using Foundation;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
    [Register("NetworkActivitiesButtton")]
    public class NetworkActivitiesButtton : RalnoVanColoredPrimaryButton
    {
        #region Constructors
        public NetworkActivitiesButtton(IntPtr handle) : base(handle)
        {
            Layer.CornerRadius = 11;
        }
        #endregion Constructors

        public override void UpdateLayer()
        {
            base.UpdateLayer();
            // In the on state the border color stays as the base class set it.
            if (State == NSCellStateValue.Off)
            {
                Layer.BorderColor = NSColor.FromName(SignifiColorBrushesMac.Name_charcoal75Brush).CGColor;
            }
        }
    }
}
