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
           var currentColor = TextColor;
            Layer.BackgroundColor = currentColor.ColorWithAlphaComponent(0.28f).CGColor;
        }
    }
}
