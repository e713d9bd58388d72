/*
 * Binding value transformer that maps a MeetsRequirement value to a color: NotApplicable gives the
 * gray brush, Yes gives dark green, and any other value gives red. The three brushes are static
 * and settable, so changing one affects every instance.
 */
using System;
using AppKit;
using Foundation;
using RalnoVan.DraneTo.Shared.Enums;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
    [Register("CapabilitiesBarColorTransformer")]
    public class CapabilitiesBarColorTransformer : NSValueTransformer
    {
        public static NSColor ItsYesBrush { get; set; } = SignifiColorBrushesMac._darkGreenBrush;
        public static NSColor ItsNoBrush { get; set; } = SignifiColorBrushesMac._red120Brush;
        public static NSColor ItsNotApplicableBrush { get; set; } = SignifiColorBrushesMac._gray100Brush;

        public CapabilitiesBarColorTransformer(IntPtr handle) : base(handle)
        {
        }

        public override NSObject TransformedValue(NSObject value)
        {
            // A null value is returned unchanged rather than mapped to a color.
            if (value == null) { return value; }

            MeetsRequirement meetsRequirement = Utilities.NSObjectToEnumConverter<MeetsRequirement>(value);

            return NSObject.FromObject(meetsRequirement == MeetsRequirement.NotApplicable
                ? ItsNotApplicableBrush : meetsRequirement == MeetsRequirement.Yes
                    ? ItsYesBrush : ItsNoBrush);
        }
    }
}
