/*
 * A bindable model for one network check shown in a view. Stored fields hold the check's name,
 * result flags and texts, and three computed properties derive what to display from them. Each
 * flag setter announces key-value changes for its own key and for each computed property that
 * reads it. This keeps bindings to ItsTittleString, ItsIsShowSpinner and ItsIcon in step with the
 * flags. Before the check is marked done the title is the name; afterwards it is the success or
 * warning text, with an icon.
 */
using Foundation;

namespace DraneTo.Mac.Models
{
    [Register("MacNetworkCheckDetails")]
    public class MacNetworkCheckDetails : NSObject
    {
        private string _itsName;
        private bool _itsHasCheckedFlag;
        private bool _itsSuccessFlag;
        private string _itsSuccessString;
        private string _itsSubString;
        private string _itsWarningString;
        private bool _itsShowDetailsFlag;

        [Export("ItsName")]
        public string ItsName
        {
            get => _itsName;
            set
            {
                // This skips the notifications when the new string equals the current one by
                // value.
                if (value == _itsName) return;
                WillChangeValue("ItsName");
                _itsName = value;
                DidChangeValue("ItsName");
            }
        }

        /// <summary>
        /// Flag used by NSView for 'detailed' network checks.
        /// </summary>
        [Export("ItsShowDetailsFlag")]
        public bool ItsShowDetailsFlag
        {
            get => _itsShowDetailsFlag;
            set
            {
                WillChangeValue(nameof(ItsShowDetailsFlag));
                WillChangeValue(nameof(ItsIsShowSpinner));
                _itsShowDetailsFlag = value;
                DidChangeValue(nameof(ItsShowDetailsFlag));
                DidChangeValue(nameof(ItsIsShowSpinner));
            }
        }

        /// <summary>
        /// For example, with ItsShowDetailsFlag true the spinner shows until ItsHasCheckedFlag
        /// becomes true. With ItsShowDetailsFlag false it never shows.
        /// </summary>
        [Export("ItsIsShowSpinner")]
        public bool ItsIsShowSpinner
        {
            // Should only show spinner when it is showing details and the check has not been completed
            get => ItsShowDetailsFlag && !ItsHasCheckedFlag;
        }

        [Export("ItsHasCheckedFlag")]
        public bool ItsHasCheckedFlag
        {
            get => _itsHasCheckedFlag;
            set
            {
                // Four keys change together here: the flag itself and the three computed
                // properties that read it. Dropping any one of these calls would leave that
                // binding showing an old value.
                WillChangeValue(nameof(ItsHasCheckedFlag));
                WillChangeValue(nameof(ItsTittleString));
                WillChangeValue(nameof(ItsIsShowSpinner));
                WillChangeValue(nameof(ItsIcon));
                _itsHasCheckedFlag = value;
                DidChangeValue(nameof(ItsHasCheckedFlag));
                DidChangeValue(nameof(ItsTittleString));
                DidChangeValue(nameof(ItsIsShowSpinner));
                DidChangeValue(nameof(ItsIcon));
            }
        }

        [Export("ItsSuccessFlag")]
        public bool ItsSuccessFlag
        {
            get => _itsSuccessFlag;
            set
            {
                // ItsIsShowSpinner is not announced here because it does not read ItsSuccessFlag.
                WillChangeValue(nameof(ItsSuccessFlag));
                WillChangeValue(nameof(ItsTittleString));
                WillChangeValue(nameof(ItsIcon));
                _itsSuccessFlag = value;
                DidChangeValue(nameof(ItsSuccessFlag));
                DidChangeValue(nameof(ItsTittleString));
                DidChangeValue(nameof(ItsIcon));
            }
        }

        [Export("ItsSuccessString")]
        public string ItsSuccessString
        {
            get => _itsSuccessString;
            set
            {
                if (value == _itsSuccessString) return;
                WillChangeValue("ItsSuccessString");
                _itsSuccessString = value;
                DidChangeValue("ItsSuccessString");
            }
        }

        [Export("ItsSubString")]
        public string ItsSubString
        {
            get => _itsSubString;
            set
            {
                if (value == _itsSubString) return;
                WillChangeValue("ItsSubString");
                _itsSubString = value;
                DidChangeValue("ItsSubString");
            }
        }

        [Export("ItsWarningString")]
        public string ItsWarningString
        {
            get => _itsWarningString;
            set
            {
                if (value == _itsWarningString) return;
                WillChangeValue("ItsWarningString");
                _itsWarningString = value;
                DidChangeValue("ItsWarningString");
            }
        }

        [Export("ItsTittleString")]
        public string ItsTittleString
        {
            get
            {
                if (!ItsHasCheckedFlag)
                {
                    return ItsName;
                }

                // Once the check is done, success picks ItsSuccessString and failure picks
                // ItsWarningString.
                return ItsSuccessFlag ? ItsSuccessString : ItsWarningString;
            }
        }

        [Export("ItsIcon")]
        public NSAttributedString ItsIcon
        {
            get
            {
                if (!ItsHasCheckedFlag)
                {
                    // Before the check, this returns an empty attributed string rather than null.
                    // The success and failure characters lie in the Unicode private use area, so
                    // how they look depends on the view's font.
                    return new NSAttributedString("");
                }

                return ItsSuccessFlag
                    ? new NSAttributedString("\uF516")
                    : new NSAttributedString("\uF56b");
            }
        }

        public MacNetworkCheckDetails(string name)
        {
            // Assigning through the properties rather than the fields raises the notifications.
            // ItsShowDetailsFlag starts true, so a new instance shows its name with a spinner
            // until the check is marked done.
            ItsName = name;
            ItsShowDetailsFlag = true;
        }
    }
}
