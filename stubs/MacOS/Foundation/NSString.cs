// Stand-in for macOS Foundation NSString (Xamarin.Mac binding): only what DraneTo calls.
namespace Foundation
{
    public class NSString : NSObject
    {
        internal string Text;

        public NSString(string str)
        {
            // Null becomes empty text here, whereas Xamarin.Mac throws ArgumentNullException.
            Text = str ?? string.Empty;
        }

        public static implicit operator string(NSString str) => str?.Text;

        public override string ToString() => Text;

        public override bool Equals(object obj) => obj is NSString other && other.Text == Text;

        public override int GetHashCode() => Text.GetHashCode();
    }

    public class NSMutableString : NSString
    {
        public NSMutableString(string str) : base(str)
        {
        }
    }
}
