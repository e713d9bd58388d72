/*
 * Hosts the banners and swaps one child screen at a time inside this view. When MEF has filled the
 * imports, OnImportsSatisfied adds both banners and subscribes to the app-state and site-topology
 * events. It then creates every screen from the storyboard and shows LiveStats. ShowScreen is the
 * only place that changes itsCurrentScreen and ItsAppState, whether a state request, a
 * state-changed notice or an uninitialised site triggers it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using AppKit;
using Foundation;
using DraneTo.Mac.Controllers;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.Infrastructure.Events;

namespace DraneTo.Mac
{
    /// <summary>
    /// Shown by the segue ShowRouter after sign-in: holds the banners and shows the screen of each app state
    /// </summary>
    [Register("RouterViewController")]
    public class RouterViewController : BaseViewController, IPartImportsSatisfiedNotification
    {
        #region Member Variables
        /// <summary>
        /// States missing from this map cannot be shown, because ShowScreen ignores any state it
        /// cannot find in itsScreens.
        /// </summary>
        private static readonly Dictionary<AppState, string> itsScreenIdentifiers = new Dictionary<AppState, string>
        {
            { AppState.LiveStats, "StatsViewController" },
            { AppState.WiFiAudit, "AuditViewController" },
            { AppState.About, "AboutViewController" },
            { AppState.SelectSiteType, "SelectSiteTypeViewController" },
            { AppState.ReplaceHomeSite, "ReplaceExistingHomeSiteViewController" },
            { AppState.LocationPermission, "LocationPermissionViewController" }
        };

        /// <summary>
        /// Filled once in OnImportsSatisfied; each screen is kept for the whole life of this
        /// controller, so returning to a state reuses the same controller and keeps its state.
        /// </summary>
        private readonly Dictionary<AppState, NSViewController> itsScreens = new Dictionary<AppState, NSViewController>();

        /// <summary>
        /// Null until the first ShowScreen; while it is null, ShowScreen does not skip a state
        /// equal to ItsAppState.
        /// </summary>
        private NSViewController itsCurrentScreen;

        [Import]
        private IEventAggregator itsEventAggregator;

        [Import]
        private IWiFiConnectionService itsWiFiConnectionService;

        [Import]
        private SubscriptionBannerViewController itsSubscriptionBannerViewController;

        [Import]
        private AnonymousStatisticsPermissionBannerViewController itsAnonymousStatisticsBannerViewController;
        #endregion

        #region Constructors
        public RouterViewController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Changed only by ShowScreen, and only after a screen for the state was found.
        /// </summary>
        public AppState ItsAppState { get; private set; }
        #endregion

        #region Methods
        public void OnImportsSatisfied()
        {
            // The banners are added before any screen, and AddSubview appends, so every screen
            // view added later is placed above them in the subview order.
            AddChildViewController(itsSubscriptionBannerViewController);
            View.AddSubview(itsSubscriptionBannerViewController.View);
            AddChildViewController(itsAnonymousStatisticsBannerViewController);
            View.AddSubview(itsAnonymousStatisticsBannerViewController.View);

            // A request and a completed change both lead to ShowScreen, so either event alone
            // switches the screen.
            itsEventAggregator.GetEvent<AppStateChangeRequestEvent>().SubscribeOnUIThread(ShowScreen, true);
            itsEventAggregator.GetEvent<AppStateChangedEvent>().SubscribeOnUIThread(ShowScreen, true);
            itsEventAggregator.GetEvent<SiteTopologyInitializedEvent>().SubscribeOnUIThread(OnSiteTopologyInitialized, true);

            // every screen is loaded now, so that each listens to its events before it is shown
            foreach (var screen in itsScreenIdentifiers)
            {
                itsScreens[screen.Key] = (NSViewController)Storyboard.InstantiateControllerWithIdentifier(screen.Value);
                _ = itsScreens[screen.Key].View;
            }
            // This must follow the loop: before itsScreens is filled, TryGetValue fails and
            // nothing would be shown.
            ShowScreen(AppState.LiveStats);

            // the banners listen now: the app may ask for the anonymous-statistics choice
            (NSApplication.SharedApplication.Delegate as AppDelegate)?.SettingInitialOptInState();
        }

        /// <summary>
        /// A connected site that is not known yet needs its type chosen first
        /// </summary>
        private void OnSiteTopologyInitialized(bool isInitialized)
        {
            // Redirects only from the live-statistics screen, and only when on Wi-Fi. For example,
            // an uninitialised site reported during an audit leaves the audit screen as it is.
            if (!isInitialized && ItsAppState == AppState.LiveStats && itsWiFiConnectionService.ItsConnectedToWiFiFlag)
            {
                ShowScreen(AppState.SelectSiteType);
            }
        }

        /// <summary>
        /// Shows the screen of the state
        /// </summary>
        private void ShowScreen(AppState appState)
        {
            // ShowScreen(WiFiAudit) while WiFiAudit is already shown returns here. The very first
            // call proceeds even if the state equals ItsAppState's initial value, because
            // itsCurrentScreen is still null.
            if (!itsScreens.TryGetValue(appState, out NSViewController screen) || (itsCurrentScreen != null && appState == ItsAppState))
            {
                return;
            }
            if (itsCurrentScreen != null)
            {
                // The old screen is detached before the new one is attached, so at most one screen
                // is a child besides the two banners.
                itsCurrentScreen.View.RemoveFromSuperview();
                itsCurrentScreen.RemoveFromParentViewController();
            }
            ItsAppState = appState;
            itsCurrentScreen = screen;
            AddChildViewController(screen);
            View.AddSubview(screen.View);
        }
        #endregion
    }
}
