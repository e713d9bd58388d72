using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using AppKit;
using Foundation;
using DraneTo.Mac.Controllers;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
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
        private static readonly Dictionary<AppState, string> itsScreenIdentifiers = new Dictionary<AppState, string>
        {
            { AppState.LiveStats, "StatsViewController" },
            { AppState.WiFiAudit, "AuditViewController" },
            { AppState.About, "AboutViewController" },
            { AppState.SelectSiteType, "SelectSiteTypeViewController" },
            { AppState.ReplaceHomeSite, "ReplaceExistingHomeSiteViewController" },
            { AppState.LocationPermission, "LocationPermissionViewController" }
        };

        private readonly Dictionary<AppState, NSViewController> itsScreens = new Dictionary<AppState, NSViewController>();

        private NSViewController itsCurrentScreen;

        [Import]
        private IEventAggregator itsEventAggregator;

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
        public AppState ItsAppState { get; private set; }
        #endregion

        #region Methods
        public void OnImportsSatisfied()
        {
            AddChildViewController(itsSubscriptionBannerViewController);
            View.AddSubview(itsSubscriptionBannerViewController.View);
            AddChildViewController(itsAnonymousStatisticsBannerViewController);
            View.AddSubview(itsAnonymousStatisticsBannerViewController.View);

            itsEventAggregator.GetEvent<AppStateChangeRequestEvent>().SubscribeOnUIThread(ShowScreen, true);
            itsEventAggregator.GetEvent<AppStateChangedEvent>().SubscribeOnUIThread(ShowScreen, true);
            ShowScreen(AppState.LiveStats);
        }

        /// <summary>
        /// Shows the screen of the state, made once from the storyboard and kept
        /// </summary>
        private void ShowScreen(AppState appState)
        {
            if (!itsScreenIdentifiers.TryGetValue(appState, out string identifier) || (itsCurrentScreen != null && appState == ItsAppState))
            {
                return;
            }
            if (!itsScreens.TryGetValue(appState, out NSViewController screen))
            {
                screen = (NSViewController)Storyboard.InstantiateControllerWithIdentifier(identifier);
                itsScreens[appState] = screen;
            }
            if (itsCurrentScreen != null)
            {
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
