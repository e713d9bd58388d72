/*
 * Gives a registered Interface Builder text field rounded layer corners with a radius of 2.
 */
using System;
using Foundation;

namespace DraneTo.Mac
{
    [Register("SiteTypeIconTextField")]
    public class SiteTypeIconTextField : PrimaryTextFiled
    {
        public SiteTypeIconTextField(IntPtr handle) : base(handle)
        {
            Layer.CornerRadius = 2;
        }

        public override void UpdateLayer()
        {
            base.UpdateLayer();
        }
    }
}
