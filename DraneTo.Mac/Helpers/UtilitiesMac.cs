/*
 * Static AppKit text helpers. They build attributed strings in a fixed named font or an icon font,
 * and apply a font or paragraph alignment to the first occurrence of a substring. They also return
 * the system font and parse an NSObject's text into an enum value.
 */
using System;
using Foundation;
using AppKit;

namespace DraneTo.Mac.Helpers
{
    public static class Utilities
    {

        public static NSAttributedString GetFontAttributedText(string text, double fontSize = 13)
        {
            var atrributes = new NSStringAttributes
            {
                Font = NSFont.FromFontName("Ralnovan Sans Text", (nfloat)fontSize),
            };
            return new NSAttributedString(text, atrributes);
        }

        public static T NSObjectToEnumConverter<T>(NSObject obj)
        {
            try
            {
                // Parses obj.ToString() as a member name or numeric value of T. Any failure
                // returns default(T), the enum's value 0; this includes a null obj or text that
                // matches no member.
                return (T)Enum.Parse(typeof(T), obj.ToString());
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public static NSFont GetSystemFont() => NSFont.SystemFontOfSize(NSFont.SystemFontSize);

        public static NSAttributedString GetRalnoVanIconAttribitedString(
            string iconString, int iconSize = 13)
        {
            var attrbituteText = new NSMutableAttributedString(iconString);
            // The whole icon string is both the message and the part to style, so the icon font
            // covers the full text.
            AddFontAttributedString(ref attrbituteText, iconString, iconString, NSFont.FromFontName(AppResources.Modal_Desc_Font.FontName, iconSize));
            return attrbituteText;
        }

        public static void AddFontAttributedString(
            ref NSMutableAttributedString attributedString, string message,
            string attributedMessage, NSFont font)
        {
            //Set appearance of a part of the text
            nint attributedStringIndex = message.IndexOf(attributedMessage);
            // The range is computed from message alone, so message must match the text of
            // attributedString. When the substring is absent, nothing changes.
            if (attributedStringIndex >= 0)
            {
                var attributedRange = new NSRange(attributedStringIndex, attributedMessage.Length);
                attributedString.AddAttributes(new NSStringAttributes { Font = font }, attributedRange);
            }
        }

        public static void AddAlignmentAttributedString(
            ref NSMutableAttributedString attributedString, string message,
            string attributedMessage, NSTextAlignment alignment)
        {
            //Set appearance of a part of the text
            nint attributedStringIndex = message.IndexOf(attributedMessage);
            if (attributedStringIndex >= 0)
            {
                var attributedRange = new NSRange(attributedStringIndex, attributedMessage.Length);
                // AddAttributes replaces any paragraph style already on that range with a new one
                // that holds only this alignment.
                attributedString.AddAttributes(
                    new NSStringAttributes
                    {
                        ParagraphStyle = new NSMutableParagraphStyle
                        {
                            Alignment = alignment
                        }
                    }, attributedRange
                );
            }
        }
    }
}
