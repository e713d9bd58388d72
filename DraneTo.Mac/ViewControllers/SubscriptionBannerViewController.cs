/*
 * Drives one banner view from a priority-ordered set of banner requests that arrive through the
 * event aggregator. Once MEF has satisfied the imports, it subscribes on the UI thread to show and
 * remove events. Each event updates a SortedList keyed by BannerPriority and then copies the first
 * unpaused entry into key-value-observed properties that the view binds to. Closing a banner
 * either pauses it, when it is refreshable, or removes it, and the next unpaused entry takes its
 * place. The action button runs the stored delegate, and the link opens the URL and logs the
 * visit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using AppKit;
using Foundation;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Mac.Helpers;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.UnilyticsLogger.Interfaces;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
    /// <summary>
    /// Exported for MEF so that OnImportsSatisfied runs once the imports below are filled; banner
    /// events are subscribed only there.
    /// </summary>
    [System.ComponentModel.Composition.Export, Register("SubscriptionBannerViewController")]
    public class SubscriptionBannerViewController : AppKit.NSViewController, IPartImportsSatisfiedNotification

    {
        #region Properties
        /// <summary>
        /// Hides the base View with a typed cast, which throws if the loaded root view is not a
        /// SubscriptionBannerView.
        /// </summary>
        public new SubscriptionBannerView View
        {
            get
            {
                return (SubscriptionBannerView)base.View;
            }
        }

        /// <summary>
        /// Topic and key of the analytics entry logged when the banner link is clicked.
        /// </summary>
        private const string UserInteractionTopicValue = "user_interaction";
        private const string VisitedUrlActionValue = "visited_url";

        /// <summary>
        /// MEF fills this after construction, so it may only be used from OnImportsSatisfied
        /// onward.
        /// </summary>
        [Import]
        private IEventAggregator itsEventAggregator = null;
        /// <summary>
        /// Lazy, so the logger is resolved only on the first link click.
        /// </summary>
        [Import]
        private Lazy<IUnilyticsLogger> itsUnilyticsLogger;

        private bool itsShowBannerFlag;
        /// <summary>
        /// Bound visibility flag. Like the other observable properties here, the setter raises KVO
        /// notifications only when the value actually changes, so reassigning the same value does
        /// not refresh observers.
        /// </summary>
        [Foundation.Export("ItsShowBannerFlag")]
        public bool ItsShowBannerFlag
        {
            get { return itsShowBannerFlag; }
            private set
            {
                if (value != itsShowBannerFlag)
                {
                    WillChangeValue(nameof(ItsShowBannerFlag));
                    itsShowBannerFlag = value;
                    DidChangeValue(nameof(ItsShowBannerFlag));
                }
            }
        }

        private string itsBannerIcon;
        /// <summary>
        /// Feeds the icon part of ItsBannerAttributedMessage; null is turned into an empty string
        /// when the message is built.
        /// </summary>
        public string ItsBannerIcon
        {
            get { return itsBannerIcon; }
            set
            {
                if (value != itsBannerIcon)
                {
                    WillChangeValue(nameof(ItsBannerIcon));
                    itsBannerIcon = value;
                    DidChangeValue(nameof(ItsBannerIcon));
                }
            }
        }

        /// <summary>
        /// The getter builds a fresh attributed string from the icon, message and link on every
        /// read.
        /// </summary>
        [Foundation.Export("ItsBannerAttributedMessage")]
        public NSAttributedString ItsBannerAttributedMessage
        {
            get { return new_banner_attributed_message(); }
        }

        private string itsBannerMessage;
        public string ItsBannerMessage
        {
            get { return itsBannerMessage; }
            set
            {
                if (value != itsBannerMessage)
                {
                    WillChangeValue(nameof(ItsBannerMessage));
                    itsBannerMessage = value;
                    DidChangeValue(nameof(ItsBannerMessage));
                }
            }
        }

        private bool itsHasLinkUrlFlag;

        private bool itsHasButtonFlag;
        [Foundation.Export("ItsHasButtonFlag")]
        public bool ItsHasButtonFlag
        {
            get { return itsHasButtonFlag; }
            set
            {
                if (value != itsHasButtonFlag)
                {
                    WillChangeValue(nameof(ItsHasButtonFlag));
                    itsHasButtonFlag = value;
                    DidChangeValue(nameof(ItsHasButtonFlag));
                }
            }
        }

        private string itsButtonMessage;
        [Foundation.Export("ItsButtonMessage")]
        public string ItsButtonMessage
        {
            get { return itsButtonMessage; }
            set
            {
                if (value != itsButtonMessage)
                {
                    WillChangeValue(nameof(ItsButtonMessage));
                    itsButtonMessage = value;
                    DidChangeValue(nameof(ItsButtonMessage));
                }
            }
        }

        private bool itsBannerCloseButtonFlag;
        [Foundation.Export("ItsBannerCloseButtonFlag")]
        public bool ItsBannerCloseButtonFlag
        {
            get { return itsBannerCloseButtonFlag; }
            set
            {
                if (value != itsBannerCloseButtonFlag)
                {
                    WillChangeValue(nameof(ItsBannerCloseButtonFlag));
                    itsBannerCloseButtonFlag = value;
                    DidChangeValue(nameof(ItsBannerCloseButtonFlag));
                }
            }
        }

        [Foundation.Export("ItsHasLinkUrlFlag")]
        public bool ItsHasLinkUrlFlag
        {
            get { return itsHasLinkUrlFlag; }
            set
            {
                if (value != itsHasLinkUrlFlag)
                {
                    WillChangeValue(nameof(ItsHasLinkUrlFlag));
                    itsHasLinkUrlFlag = value;
                    DidChangeValue(nameof(ItsHasLinkUrlFlag));
                }
            }
        }

        private string itsLinkUrl;
        /// <summary>
        /// Plain property with no change notification; it is read when the message is built and
        /// when the link is clicked.
        /// </summary>
        public string ItsLinkUrl
        {
            get { return itsLinkUrl; }
            set
            {
                if (value != itsLinkUrl)
                {
                    itsLinkUrl = value;
                }
            }
        }

        private bool itsWarningBannerFlag;
        public bool ItsWarningBannerFlag
        {
            get { return itsWarningBannerFlag; }
            set
            {
                if (value != itsWarningBannerFlag)
                {
                    itsWarningBannerFlag = value;
                }
            }
        }

        private BannerDetails.ButtonActionDelegate itsButtonAction;
        /// <summary>
        /// Delegate run by the banner's action button; it is taken from the currently shown
        /// BannerDetails.
        /// </summary>
        public BannerDetails.ButtonActionDelegate ItsButtonAction
        {
            get { return itsButtonAction; }
            set
            {
                if (value != itsButtonAction)
                {
                    itsButtonAction = value;
                }
            }
        }

        /// <summary>
        /// Active banner requests keyed by priority. SortedList keeps the keys ordered, so the
        /// first unpaused entry is the one shown, and only one entry can exist per priority.
        /// </summary>
        SortedList<BannerPriority, BannerDetails> itsBannerPriorityList;
        #endregion Properties

        #region Objective-C and UI connections
        [Outlet]
        private AppKit.NSButton _bannerButton { get; set; }
        [Outlet]
        private AppKit.NSTextField _bannerMessageTextField { get; set; }
        [Outlet]
        private AppKit.NSView _bannerView { get; set; }
        [Outlet]
        private AppKit.NSButton _cancelButton { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set; the null checks make a repeated call
        /// harmless.
        /// </summary>
        private void releaseDesignerOutlets()
        {
            if (_bannerButton != null)
            {
                _bannerButton.Dispose();
                _bannerButton = null;
            }
            if (_bannerMessageTextField != null)
            {
                _bannerMessageTextField.Dispose();
                _bannerMessageTextField = null;
            }
            if (_bannerView != null)
            {
                _bannerView.Dispose();
                _bannerView = null;
            }
            if (_cancelButton != null)
            {
                _cancelButton.Dispose();
                _cancelButton = null;
            }
        }
        #endregion Objective-C and UI connections

        #region Constructors
        // Called when created from unmanaged code
        public SubscriptionBannerViewController(IntPtr handle) : base(handle)
        {
            initialize();
        }

        // Called when created directly from a XIB file
        [Foundation.Export("initWithCoder:")]
        public SubscriptionBannerViewController(NSCoder coder) : base(coder)
        {
            initialize();
        }

        // Call to load from the XIB/NIB file
        public SubscriptionBannerViewController() : base("SubscriptionBannerViewController",
            NSBundle.MainBundle)
        {
            initialize();
        }

        /// <summary>
        /// Every constructor runs this, so the priority list exists before any banner event can
        /// arrive.
        /// </summary>
        private void initialize()
        {
            itsBannerPriorityList = new SortedList<BannerPriority, BannerDetails>();
        }
        #endregion Constructors

        #region Override Methods
        /// <summary>
        /// Outlets are connected only after loading, so styling happens here. _bannerView needs a
        /// layer because displayBackgroundColorForBannerType sets its layer background.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            _bannerView.WantsLayer = true;
            _cancelButton.AttributedTitle = Utilities.GetFontAttributedText("clearButtonText", 14);
            _bannerButton.Layer.BorderColor = NSColor.White.CGColor;
        }

        public override void ViewDidLayout()
        {
            base.ViewDidLayout();
            // Pinning the preferred wrap width to the current frame width lets a multi-line
            // message work out its height from that width after each layout pass.
            _bannerMessageTextField.PreferredMaxLayoutWidth = _bannerMessageTextField.Frame.Width;
        }
        #endregion Override Methods

        #region Private Methods
        /// <summary>
        /// Builds the 35-point icon followed by the message, which is the infoLabelText-prefixed
        /// message at 18 points with a 35-point system font applied over it. The message is
        /// underlined when there is a link, and everything is then centered. Passing the whole
        /// MutableString as both text and search text makes the link helper cover the entire
        /// message.
        /// </summary>
        private NSAttributedString new_banner_attributed_message()
        {
            NSMutableAttributedString attributedText = new NSMutableAttributedString();

            attributedText.Append(Utilities.GetRalnoVanIconAttribitedString(ItsBannerIcon ?? "", 35));

            NSMutableAttributedString mutableMessageAttribitedString = new NSMutableAttributedString();
            mutableMessageAttribitedString.Append(
                Utilities.GetRalnoVanIconAttribitedString("infoLabelText" + ItsBannerMessage, 18));
            Utilities.AddFontAttributedString(ref mutableMessageAttribitedString, mutableMessageAttribitedString.MutableString,
                mutableMessageAttribitedString.MutableString, NSFont.SystemFontOfSize(35));

            if (ItsHasLinkUrlFlag)
            {
                set_attributed_link_text(ref mutableMessageAttribitedString, mutableMessageAttribitedString.MutableString,
                    mutableMessageAttribitedString.MutableString, ItsLinkUrl);
            }

            attributedText.Append(mutableMessageAttribitedString);

            Utilities.AddAlignmentAttributedString(ref attributedText, attributedText.MutableString, attributedText.MutableString,NSTextAlignment.Center);
            return attributedText;
        }

        /// <summary>
        /// Underlines the first occurrence of comparisonText within bannerMessage in white, and
        /// changes nothing if it is not found. IndexOf and Length count UTF-16 units, as NSRange
        /// does. Example: for the message "Renew now" searched for itself, start is 0 and the range
        /// is (0, 9).
        /// </summary>
        private void set_attributed_link_text(ref NSMutableAttributedString messageBannerAttribitedString,
            string bannerMessage, string comparisonText, string linkUrl)
        {
            int start = bannerMessage.IndexOf(comparisonText);
            if (start >= 0)
            {
                var theRange = new NSRange(start, comparisonText.Length);
                messageBannerAttribitedString.AddAttributes(
                    new NSStringAttributes
                    { UnderlineColor = NSColor.White, UnderlineStyle = (int)NSUnderlineStyle.Single }, theRange);
            }
        }

        /// <summary>
        /// Handlers run on the UI thread, so they can change KVO-bound properties and view layers
        /// directly.
        /// </summary>
        private void registerPriorityBannerHandler()
        {
            itsEventAggregator.GetEvent<ShowBannerRequestEvent>().SubscribeOnUIThread(display_banner);
            itsEventAggregator.GetEvent<RemoveBannerRequestEvent>().SubscribeOnUIThread(remove_banner);
        }

        /// <summary>
        /// Stores or refreshes the request, then shows whichever unpaused banner now comes first,
        /// which need not be the one just received.
        /// </summary>
        private void display_banner(BannerDetails bannerDetails)
        {
            add_or_update_banner_priority_list(bannerDetails);

            update_banner_message(get_highest_banner_priority());
        }

        /// <summary>
        /// A priority that is not in the list is ignored, but the banner is still re-evaluated and
        /// shown again.
        /// </summary>
        private void remove_banner(BannerPriority bannerPriority)
        {
            remove_banner_priority(bannerPriority);
            update_banner_message(get_highest_banner_priority());
        }

        /// <summary>
        /// Copies one banner's fields into the observable properties. The show flag is cleared
        /// first and set last, so the view is hidden while the fields change and reappears only if
        /// the new message is non-empty. The empty placeholder from get_highest_banner_priority
        /// therefore hides the banner.
        /// </summary>
        private void update_banner_message(BannerDetails bannerDetails)
        {
            ItsShowBannerFlag = false;
            ItsBannerIcon = bannerDetails.ItsBannerIcon;
            ItsBannerMessage = bannerDetails.ItsBannerMessage;
            // A URL made only of spaces still counts as a link, while button text made only of
            // spaces (checked next) gives no button.
            ItsHasLinkUrlFlag = string.IsNullOrEmpty(bannerDetails.ItsLinkUrl) == false;
            ItsLinkUrl = bannerDetails.ItsLinkUrl;
            ItsHasButtonFlag = string.IsNullOrWhiteSpace(bannerDetails.ItsButtonMessage) == false;
            ItsButtonMessage = bannerDetails.ItsButtonMessage;
            ItsButtonAction = bannerDetails.ItsButtonAction;
            ItsWarningBannerFlag = bannerDetails.ItsWarningBannerFlag;
            ItsBannerCloseButtonFlag = bannerDetails.ItsBannerCloseButtonFlag;
            ItsShowBannerFlag = string.IsNullOrEmpty(bannerDetails.ItsBannerMessage) == false;
            if (ItsShowBannerFlag)
            {
                // The background color is set only while the banner is visible.
                displayBackgroundColorForBannerType();
            }
        }

        private void remove_banner_priority(BannerPriority bannerPriority)
        {
            if (itsBannerPriorityList.ContainsKey(bannerPriority))
            {
                itsBannerPriorityList.Remove(bannerPriority);
            }
        }

        /// <summary>
        /// Walks the entries in the list's sort order and returns the first one that is not paused.
        /// If none qualifies, FirstOrDefault yields a default pair whose Value is null, so a new
        /// BannerDetails with empty texts is returned. That placeholder is not added to the list.
        /// </summary>
        private BannerDetails get_highest_banner_priority()
        {
            return this.itsBannerPriorityList.Where(e => e.Value.ItsBannerPausedFlag == false).FirstOrDefault().Value ?? new BannerDetails(string.Empty, string.Empty, new BannerPriority());
        }

        /// <summary>
        /// A request with an existing priority updates the stored object in place; the ContainsKey
        /// check also keeps SortedList.Add from throwing on a duplicate key.
        /// </summary>
        private void add_or_update_banner_priority_list(BannerDetails bannerDetails)
        {
            var priority = bannerDetails.ItsBannerPriority;
            if (itsBannerPriorityList.ContainsKey(priority))
            {
                update_banner_details(itsBannerPriorityList[priority], bannerDetails);
                return;
            }
            itsBannerPriorityList.Add(bannerDetails.ItsBannerPriority, bannerDetails);
        }

        /// <summary>
        /// Copies every field, including the paused flag, so a new request whose paused flag is
        /// false shows a previously paused banner again.
        /// </summary>
        private void update_banner_details(BannerDetails sourceBannerDetails, BannerDetails bannerDetails)
        {
            sourceBannerDetails.ItsBannerIcon = bannerDetails.ItsBannerIcon;
            sourceBannerDetails.ItsBannerMessage = bannerDetails.ItsBannerMessage;
            sourceBannerDetails.ItsBannerPriority = bannerDetails.ItsBannerPriority;
            sourceBannerDetails.ItsLinkUrl = bannerDetails.ItsLinkUrl;
            sourceBannerDetails.ItsButtonMessage = bannerDetails.ItsButtonMessage;
            sourceBannerDetails.ItsBannerCloseButtonFlag = bannerDetails.ItsBannerCloseButtonFlag;
            sourceBannerDetails.ItsBannerRefreshableFlag = bannerDetails.ItsBannerRefreshableFlag;
            sourceBannerDetails.ItsButtonAction = bannerDetails.ItsButtonAction;
            sourceBannerDetails.ItsWarningBannerFlag = bannerDetails.ItsWarningBannerFlag;
            sourceBannerDetails.ItsBannerPausedFlag = bannerDetails.ItsBannerPausedFlag;
        }
        #endregion Private Methods

        #region Public methods
        /// <summary>
        /// MEF calls this once the imports are set; only then is the event aggregator available, so
        /// subscription happens here rather than in a constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.ItsShowBannerFlag = false; // the banner is hidden at start until a banner request arrives
            this.registerPriorityBannerHandler();
        }
        #endregion Public methods

        #region Private Methods
        /// <summary>
        /// Warning banners get the yellow brush and all others the green one; this relies on the
        /// layer enabled in ViewDidLoad.
        /// </summary>
        private void displayBackgroundColorForBannerType()
        {
            if (ItsWarningBannerFlag)
            {
                _bannerView.Layer.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_YellowBrush).CGColor;
                return;
            }
            this._bannerView.Layer.BackgroundColor = NSColor.FromName(SignifiColorBrushesMac.Name_Green100Brush)
                .CGColor;
        }
        #endregion Private Methods

        #region Actions
        [Action("BannerActionButtonPressed:")]
        private void BannerActionButtonPressed(Foundation.NSObject sender)
        {
            // Does nothing when the current banner has no action.
            ItsButtonAction?.Invoke();
        }

        [Action("BannerTittlePressed:")]
        private void BannerTittlePressed(Foundation.NSObject sender)
        {
            // The null-conditional call skips opening when ItsLinkUrl is null; the log entry is
            // still sent with the current URL value.
            ItsLinkUrl?.Browse();
            itsUnilyticsLogger.Value?.LogAsync(UserInteractionTopicValue,
                new Dictionary<String, String>() { { VisitedUrlActionValue, ItsLinkUrl } });
        }

        /// <summary>
        /// A refreshable banner is only paused, so a later show request with the same priority can
        /// bring it back, while other banners are removed. In either case the next unpaused banner
        /// is then shown, or the banner hides if none remains.
        /// </summary>
        [Action("CloseBannerButttonPressed:")]
        private void CloseBannerButttonPressed(NSObject sender)
        {
            var currentBannerDescription = get_highest_banner_priority();
            if (currentBannerDescription.ItsBannerRefreshableFlag)
            {
                currentBannerDescription.ItsBannerPausedFlag = true;
            }
            else
            {
                remove_banner_priority(currentBannerDescription.ItsBannerPriority);
            }
            ItsShowBannerFlag = false;
            update_banner_message(get_highest_banner_priority());
        }
        #endregion Actions

    }
}
