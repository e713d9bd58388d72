/*
 * Text field whose background is its own text color at 28% alpha; this update replaces the base
 * enabled/disabled styling without calling it.
 */
using System;

using Foundation;
using AppKit;

namespace DraneTo.Mac
{
    [Register("RalnoVanIconTextField")]
    public class RalnoVanIconTextField : PrimaryTextFiled
    {
        public RalnoVanIconTextField(IntPtr handle) : base(handle)
        {}

        public override void UpdateLayer()
        {           
            Layer.BackgroundColor = TextColor.ColorWithAlphaComponent(0.28f).CGColor;
        }
    }
}
