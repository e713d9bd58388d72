/*
 * A bindable base object exposing one IsVisible flag, false on construction. Its setter always
 * announces a key-value change, even when the value is unchanged.
 */
using Foundation;

namespace DraneTo.Mac.Models
{
    [Register("NSObjectBaseView")]
    public class NSObjectBaseView : NSObject
    {
        private bool _isVisible;

        public NSObjectBaseView()
        {
            IsVisible = false;
        }

        [Export("IsVisible")]
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                WillChangeValue(nameof(IsVisible));
                _isVisible = value;
                DidChangeValue(nameof(IsVisible));
            }

        }
    }
}
