/*
 * Drives a four-page wizard for granting location permission, ending with a Wi-Fi site rescan. The
 * constructor creates the four pages as NSObjectBaseView objects exposed through KVO properties.
 * CurrentAuditPage hides the previous page and shows the new one. Back and Next buttons move one
 * page at a time, and ViewWillAppear sizes the boxes and restarts at page 0. Separately,
 * authorization changes from the event aggregator set ItsIsLocationPermissionEnabled on the main
 * thread, as does the status read at import time. The last Next button runs the rescan on a worker
 * thread, then publishes a change to site-type selection.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using CoreLocation;
using Foundation;
using RalnoVan.Infrastructure.Events;
using DraneTo.Mac.Controllers;
using DraneTo.Mac.Helpers;
using DraneTo.Mac.Models;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.WiFiScanner.Mac.Events;

namespace DraneTo.Mac
{
    [Register ("LocationPermissionViewController")]
    public class LocationPermissionViewController : BaseViewController, IPartImportsSatisfiedNotification
    {
        #region Constants

        /// <summary>
        /// One frame shared by all four step boxes: origin (20,20) and size 680x560, in the boxes'
        /// superview coordinates.
        /// </summary>
        private const int StepBoxX = 20;
        private const int StepBoxY = 20;
        private const int StepBoxWidth = 680;
        private const int StepBoxHeight = 560;

        #endregion

        #region Fields

        [Import]
        private IWiFiAuditService ItsWiFiAuditService;
        [Import]
        private IEventAggregator ItsEventAggregator;

        /// <summary>
        /// The page currently shown. It is null until ViewWillAppear selects page 0.
        /// </summary>
        private NSObjectBaseView _currentAuditPage;
        private NSObjectBaseView _locationPermissionStep0Page;
        private NSObjectBaseView _locationPermissionStep1Page;
        private NSObjectBaseView _locationPermissionStep2Page;
        private NSObjectBaseView _locationPermissionStep3Page;

        private bool _itsIsLocationPermissionEnabled = false;

        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are connected when the view loads. They must be set before SetupBoxes runs, or
        /// assigning Frame throws.
        /// </summary>
        [Outlet]
        private NSBox _locationPermissionStep0BoxView { get; set; }

        [Outlet]
        private NSBox _locationPermissionStep1BoxView { get; set; }

        [Outlet]
        private NSBox _locationPermissionStep2BoxView { get; set; }

        [Outlet]
        private NSBox _locationPermissionStep3BoxView { get; set; }

        #endregion

        #region Properties

        [Export ("LocationPermissionStep0Page")]
        public NSObjectBaseView LocationPermissionStep0Page
        {
            get { return _locationPermissionStep0Page; }
            set
            {
                // The page setters have no equality check, so every assignment raises a
                // notification and bindings re-read.
                WillChangeValue ("LocationPermissionStep0Page");
                _locationPermissionStep0Page = value;
                DidChangeValue ("LocationPermissionStep0Page");
            }
        }

        [Export ("LocationPermissionStep1Page")]
        public NSObjectBaseView LocationPermissionStep1Page
        {
            get { return _locationPermissionStep1Page; }
            set
            {
                WillChangeValue ("LocationPermissionStep1Page");
                _locationPermissionStep1Page = value;
                DidChangeValue ("LocationPermissionStep1Page");
            }
        }

        [Export ("LocationPermissionStep2Page")]
        public NSObjectBaseView LocationPermissionStep2Page
        {
            get { return _locationPermissionStep2Page; }
            set
            {
                WillChangeValue ("LocationPermissionStep2Page");
                _locationPermissionStep2Page = value;
                DidChangeValue ("LocationPermissionStep2Page");
            }
        }

        [Export ("LocationPermissionStep3Page")]
        public NSObjectBaseView LocationPermissionStep3Page
        {
            get { return _locationPermissionStep3Page; }
            set
            {
                WillChangeValue ("LocationPermissionStep3Page");
                _locationPermissionStep3Page = value;
                DidChangeValue ("LocationPermissionStep3Page");
            }
        }

        [Export ("ItsIsLocationPermissionEnabled")]
        public bool ItsIsLocationPermissionEnabled
        {
            get
            {
                return _itsIsLocationPermissionEnabled;
            }
            set
            {
                // InvokeOnMainThread waits until the block has run. The value and its
                // notifications therefore change on the main thread even when the authorization
                // event arrives on another thread. Every assignment notifies, even with an
                // unchanged value.
                InvokeOnMainThread ( () => {
                        WillChangeValue ("ItsIsLocationPermissionEnabled");
                        this._itsIsLocationPermissionEnabled = value;
                        DidChangeValue ("ItsIsLocationPermissionEnabled");
                    });
            }
        }

        public NSObjectBaseView CurrentAuditPage
        {
            get { return _currentAuditPage; }
            set
            {
                // Reassigning the same page does nothing. Otherwise the old page is hidden before
                // the new one is shown. The value must not be null, because only the old page is
                // null-checked.
                if (_currentAuditPage == value)
                {
                    return;
                }

                if (_currentAuditPage != null)
                {
                    _currentAuditPage.IsVisible = false;
                }

                _currentAuditPage = value;
                _currentAuditPage.IsVisible = true;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Pages are created here, before outlets and imports exist, so they are non-null when
        /// ViewWillAppear selects page 0.
        /// </summary>
        public LocationPermissionViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        #endregion

        #region View Overrides

        public override void ViewWillAppear ()
        {
            // Runs on every appearance, so reopening the view always restarts the wizard at page
            // 0.
            SetupBoxes ();

            CurrentAuditPage = LocationPermissionStep0Page;
        }

        #endregion

        #region Decorated Methods

        /// <summary>
        /// Initialize page objects at run-time.
        /// </summary>
        private void Initialize()
        {
            LocationPermissionStep0Page = new NSObjectBaseView ();
            LocationPermissionStep1Page = new NSObjectBaseView ();
            LocationPermissionStep2Page = new NSObjectBaseView ();
            LocationPermissionStep3Page = new NSObjectBaseView ();
        }

        /// <summary>
        /// Set up UI Boxes which hold key sections of the UI.
        /// </summary>
        private void SetupBoxes()
        {
            // The same rect for all four boxes stacks them in one spot.
            CGRect stepBoxBounds = new CGRect (StepBoxX, StepBoxY, StepBoxWidth, StepBoxHeight);
            _locationPermissionStep0BoxView.Frame = stepBoxBounds;
            _locationPermissionStep1BoxView.Frame = stepBoxBounds;
            _locationPermissionStep2BoxView.Frame = stepBoxBounds;
            _locationPermissionStep3BoxView.Frame = stepBoxBounds;
        }

        /// <summary>
        /// Wire up the subscription method to listen for events and respond.
        /// </summary>
        private void SetupCollectionAndSubscribe ()
        {
            // The subscription asks for no particular thread. The handler relies on the
            // ItsIsLocationPermissionEnabled setter to move to the main thread.
            ItsEventAggregator.GetEvent<LocationPermissionAuthorizationChangedEvent> ()
                .Subscribe (SetPagesBasedOnPermissions);
        }

        /// <summary>
        /// Handles clients waiting for authorization messages.
        /// </summary>
        /// <param name="locationPermissionAuthorizationMessage">Authorization status message from permission checker.</param>
        private void SetPagesBasedOnPermissions (CLAuthorizationStatus locationPermissionAuthorizationMessage)
        {
            // Authorized and AuthorizedWhenInUse enable the flag. NotDetermined, Restricted,
            // Denied and any other status disable it.
            switch (locationPermissionAuthorizationMessage)
            {
                case CLAuthorizationStatus.Authorized:
                case CLAuthorizationStatus.AuthorizedWhenInUse:
                    ItsIsLocationPermissionEnabled = true;
                    break;
                default:
                    ItsIsLocationPermissionEnabled = false;
                    break;
            }
        }

        #endregion

        #region IPartImportsSatisfiedNotification Implementation

        public void OnImportsSatisfied ()
        {
            // The flag starts false, and the subscription comes before the status read, so a
            // change after the read still arrives as an event.
            ItsIsLocationPermissionEnabled = false;
            SetupCollectionAndSubscribe ();
            // Reads the current authorization directly to get a starting value without waiting for
            // an event.
            SetPagesBasedOnPermissions (CLLocationManager.Status);
        }

        #endregion

        #region Native Related Methods

        /// <summary>
        /// Page flow: Next moves 0→1→2→3 and Back moves one step down. Pages change whatever
        /// ItsIsLocationPermissionEnabled holds.
        /// </summary>
        [Action ("GetLocationPermissionButtonPressed:")]
        private void GetLocationPermissionButtonPressed (NSObject sender)
        {
            CurrentAuditPage = LocationPermissionStep1Page;
        }

        [Action ("Step1BackButtonPressed:")]
        private void Step1BackButtonPressed (NSObject sender)
        {
            CurrentAuditPage = LocationPermissionStep0Page;
        }

        [Action ("Step1NextButtonPressed:")]
        private void Step1NextButtonPressed (NSObject sender)
        {
            CurrentAuditPage = LocationPermissionStep2Page;
        }

        [Action ("Step2BackButtonPressed:")]
        private void Step2BackButtonPressed (NSObject sender)
        {
            CurrentAuditPage = LocationPermissionStep1Page;
        }

        [Action ("Step2NextButtonPressed:")]
        private void Step2NextButtonPressed (NSObject sender)
        {
            CurrentAuditPage = LocationPermissionStep3Page;
        }

        [Action ("Step3BackButtonPressed:")]
        private void Step3BackButtonPressed (NSObject sender)
        {
            CurrentAuditPage = LocationPermissionStep2Page;
        }

        [Action ("Step3NextButtonPressed:")]
        private async void Step3NextButtonPressed (NSObject sender)
        {
            try
            {
                await Task.Run (()=> {
                    ItsWiFiAuditService.RescanSiteForCloudMatch();
                });
            }
            catch (Exception exception)
            {
                // On failure, it shows a modal warning with the exception text, stays on page 3
                // and publishes no state change.
                new NSAlert { AlertStyle = NSAlertStyle.Warning, MessageText = Constants.FailedToSaveSite, InformativeText = exception.Message }.RunModal();
                return;
            }

            // Reached only when the rescan finished without throwing.
            ItsEventAggregator.GetEvent<AppStateChangedEvent>()
                .Publish(AppState.SelectSiteType);
        }

        #endregion

        #region Release Outlets

        /// <summary>
        /// Disposes each connected box outlet and sets it to null. A second call finds only nulls
        /// and does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets ()
        {
            if (_locationPermissionStep0BoxView != null)
            {
                _locationPermissionStep0BoxView.Dispose ();
                _locationPermissionStep0BoxView = null;
            }

            if (_locationPermissionStep1BoxView != null)
            {
                _locationPermissionStep1BoxView.Dispose ();
                _locationPermissionStep1BoxView = null;
            }

            if (_locationPermissionStep2BoxView != null)
            {
                _locationPermissionStep2BoxView.Dispose ();
                _locationPermissionStep2BoxView = null;
            }

            if (_locationPermissionStep3BoxView != null)
            {
                _locationPermissionStep3BoxView.Dispose ();
                _locationPermissionStep3BoxView = null;
            }
        }
        #endregion
    }
}
