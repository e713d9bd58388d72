/*
 * Holds shared colours for the Mac app: public static NSColor fields built from fixed RGB
 * components, plus string constants naming further colours. The ratio colour transformers read
 * some of these fields as their defaults.
 */
using AppKit;

namespace DraneTo.Mac.Helpers
{
    public static class SignifiColorBrushesMac
    {
        /// <summary>
        /// These fields are not readonly, so any code can reassign them. The transformers copy them
        /// into their own static fields when those types are initialised, so a later reassignment
        /// here does not reach them.
        /// </summary>
        public static NSColor _darkGreenBrush = NSColor.FromRgb(51, 37, 52);
        public static NSColor _darkOrangeBrush = NSColor.FromRgb(53, 54, 55);
        public static NSColor _orange100Brush = NSColor.FromRgb(56, 57, 58);
        public static NSColor _red120Brush = NSColor.FromRgb(59, 60, 61);
        public static NSColor _red100Brush = NSColor.FromRgb(45, 46, 47);
        public static NSColor _gray100Brush = NSColor.FromRgb(43, 44, 45);
        public static NSColor _gray80Brush = NSColor.FromRgb(62, 63, 64);
        public static NSColor _royalPurple100 = NSColor.FromRgb(65, 0, 66);

        // Names of the colours in the app's asset catalogue
        public const string Name_GreenBrush = "GreenBrush";
        public const string Name_Green100Brush = "Green100Brush";
        public const string Name_YellowBrush = "YellowBrush";
        public const string Name_ButtonYellow = "ButtonYellow";
        public const string Name_SubscriptionBrush = "SubscriptionBrush";
        public const string Name_charcoal75Brush = "Charcoal75Brush";
        public const string Name_TextFieldBackgroundBrush = "TextFieldBackgroundBrush";
        public const string Name_TextFieldBrush = "TextFieldBrush";
        public const string Name_PlaceholderText = "PlaceholderText";
        public const string Name_ClearColorBrush = "ClearColorBrush";
        public const string Name_ClearBrush = "ClearBrush";
    }
}
