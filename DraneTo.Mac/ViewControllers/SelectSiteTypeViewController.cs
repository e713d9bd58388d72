/*
 * Lets the user mark the connected Wi-Fi network as a home, work or other site and saves that
 * choice. The radio buttons set ItsSiteType through their tags, which drives the KVO key
 * ItsNextButtonEnable. The save action either writes a site map and requests the WiFiAudit app
 * state or, for a home site the subscription does not allow, routes to the replace-home-site
 * screen by publishing a view state and an app state. Events from that screen come back here:
 * confirmation removes the old home site and saves, cancel clears the choice, and refresh reloads
 * settings and retries. Subscriptions are made once MEF has filled the imported services.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.ComponentModel.Composition;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Cloud.Interfaces;
using DraneTo.Mac.Events;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.Provisioning.Models;
using DraneTo.Mac.Controllers;
using DraneTo.Mac.Helpers;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Models;

namespace DraneTo.Mac
{
    public partial class SelectSiteTypeViewController : BaseViewController, IPartImportsSatisfiedNotification
    {

        #region Private Members

        /// <summary>
        /// Multiplied by itself five times in SetupView, giving 2*2*2*2*2 = 32.
        /// </summary>
        private const int DefaultSiteManagementQuotaCount = 2;

        #endregion

        #region Import

        [Import]
        private IEventAggregator _eventAggregator;

        [Import]
        private IWiFiAuditService _wiFiAuditService;

        [Import]
        private ISiteMapService _siteMapService;

        [Import]
        private IUserAppSettingsService _userAppSettingsService;

        [Import]
        private UserInfoHandler _userInfoHandler;

        [Import]
        private IUserSubscriptionHandlerService _userSubscriptionHandlerService;

        #endregion

        public SelectSiteTypeViewController(IntPtr handle) : base(handle)
        {
        }

        #region Properties

        /// <summary>
        /// True once any site type is chosen; the ItsSiteType setter raises the change for this key
        /// because the value is derived and not stored.
        /// </summary>
        [Export("ItsNextButtonEnable")] public bool ItsNextButtonEnable => ItsSiteType.HasValue;

        private SiteType? _itsSiteType;
        public SiteType? ItsSiteType
        {
            get => _itsSiteType;
            set
            {
                // Equal values, including null to null, return early, so no change notifications
                // fire and the radio buttons are not reset.
                if(_itsSiteType == value)
                {
                    return;
                }
                WillChangeValue("ItsNextButtonEnable");
                _itsSiteType = value;
                DidChangeValue("ItsNextButtonEnable");

                // Clearing the type, through cancel or an unknown button tag, turns all three
                // radio buttons off so the UI matches.
                if (!_itsSiteType.HasValue)
                {
                    SetRadioButtonsState();
                }
            }
        }

        #endregion

        #region Override Methods

        #region Lifecycle
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SetupView();
        }

        #endregion

        #endregion

        #region Private Methods
        private void SetupView()
        {
            // Each icon gets a Font Awesome glyph with the same second argument, 32.
            _homeSiteIcon.AttributedStringValue = Utilities.GetFontAttributedText(
                FontAwesomeIcon.FAHome, 
                DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount);
            _workSiteIcon.AttributedStringValue = Utilities.GetFontAttributedText(
                FontAwesomeIcon.FABuilding,
                DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount);
            _somewhereElseSiteIcon.AttributedStringValue = Utilities.GetFontAttributedText(
                FontAwesomeIcon.FACompass,
                DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount * DefaultSiteManagementQuotaCount);
        }
        private void SetRadioButtonsState()
        {
            _atHomeRadioButton.State = NSCellStateValue.Off;
            _atWorkRadioButton.State= NSCellStateValue.Off;
            _somewhereElseRadioButton.State = NSCellStateValue.Off;
        }

        private void SaveSiteMap()
        {
            try
            {
                // Only non-HOME choices write a site map and publish the first-run flag here. A
                // null type also enters this branch, where ItsSiteType.Value throws and the catch
                // shows the alert.
                if (ItsSiteType != SiteType.HOME)
                {
                    var rooms = new List<Room> {
                        new Room{
                            // The single placeholder room uses id -1 and the enum name as its
                            // name, e.g. "WORK".
                            ItsRoomId = -1,
                            ItsRoomName = ItsSiteType.ToString()
                        }
                    };

                    var siteMap = new SiteMap()
                    {
                        ItsSite = new Site()
                        {
                            ItsUserId = _userInfoHandler.ItsUser.ItsUserId,
                            ItsSiteIdentifier = new SiteIdentifier()
                            {
                                ItsSsid = _wiFiAuditService.ItsConnectedSsid,
                                ItsGatewayMacAddress = _wiFiAuditService.ItsGatewayMacAddress.ItsUlongValue,
                                ItsConnectedBssidMacAddress = _wiFiAuditService.ItsConnectedBssidMacAddress.ItsUlongValue
                            },
                            ItsSiteType = ItsSiteType.Value
                        },
                        ItsSiteId = _siteMapService.GetNewSiteId(),
                        ItsUserNetworkActivities = new UserNetworkActivities(),
                        ItsRooms = rooms
                    };

                    _siteMapService.WriteSiteMap(siteMap);

                    _eventAggregator.GetEvent<UpdateFirstRunFlagEvent>().Publish(EventArgs.Empty);
                }

                // This runs for every saved type: the chosen type is announced first, then the
                // WiFiAudit state is requested.
                _eventAggregator.GetEvent<SiteTypeUpdatedByUserEvent>().Publish(ItsSiteType.Value);
                _eventAggregator.GetEvent<AppStateChangeRequestEvent>().Publish(AppState.WiFiAudit);
            }
            catch (Exception exception)
            {
                // An exception from the services, from the write or from a null type lands here
                // and is shown in a modal warning, and any event not yet published is skipped.
                AlertMessageDialog(exception.Message, Constants.FailedToSaveSite, NSAlertStyle.Warning);
            }
        }

        private async void RemoveExistingHomeSiteCloudConfirmButtonClicked(EventArgs args)
        {

            var status = await _wiFiAuditService.RemoveHomeSiteAsync();
            // Any status other than Unauthenticated is treated as success.
            if (status == RemoveHomeSiteResponseStatus.Unauthenticated)
            {
                // On this path the home site stays in the local collection and nothing is saved.
                AlertMessageDialog(Constants.RetryCloudOperation, Constants.FailedToRemoveHomeSite, NSAlertStyle.Warning);
                return;
            }
            // The old home site is dropped from the local settings before SaveSiteMap announces
            // the new type.
            _userAppSettingsService.RemoveHomeSiteFromCollection();

            SaveSiteMap();
        }

        private void AlertMessageDialog(string informativeText, string messageText, NSAlertStyle alertStyle = NSAlertStyle.Informational)
        {
            // Creates an NS Alert window. 
            var alert = new NSAlert()
            {
                AlertStyle = alertStyle,
                InformativeText = informativeText,
                MessageText = messageText
            };
            // RunModal blocks until the user dismisses the alert.
            alert.RunModal();
        }

        private void ReplaceCancelButtonClicked(EventArgs args)
        {
            // Setting null also resets the radio buttons through the property setter.
            ItsSiteType = null;
            _eventAggregator.GetEvent<AppStateChangeRequestEvent>().Publish(AppState.SelectSiteType);
        }


        private async void HandleSwitchToCorrectSubscription(EventArgs args)
        {
            // Settings are reloaded before the check below, so the check reads the reloaded state.
            await _userAppSettingsService.InitializeUserAppSettings().ConfigureAwait(false);
            if (!_userSubscriptionHandlerService.CanUserCreateHomeSite())
            {
                // If a home site is still not allowed, the replace screen switches to its
                // confirmation box and nothing is saved.
                _eventAggregator.GetEvent<ReplaceHomeSiteViewEvent>().Publish(ReplaceHomeSiteViewState.ReplaceExistingHomeSite);
                return;
            }
            SaveSiteMap();
        }
        private void SetupSubscriptions()
        {
            _eventAggregator.GetEvent<SiteTypeUpdatedEvent>().SubscribeOnUIThread(SiteTypeUpdated, true);

            // The confirmation, cancel and refresh events come from
            // ReplaceExistingHomeSiteViewController and are subscribed without UI-thread
            // marshalling.
            _eventAggregator.GetEvent<ReplaceExistingHomeSiteConfirmationEvent>().Subscribe(RemoveExistingHomeSiteCloudConfirmButtonClicked);

            _eventAggregator.GetEvent<ReplaceExistingHomeSiteCancelEvent>().Subscribe(ReplaceCancelButtonClicked);

            _eventAggregator.GetEvent<WiFiConnectionChangedEvent>().SubscribeOnUIThread(WiFiConnectionChanged, true);

            _eventAggregator.GetEvent<RefreshHomeSiteEvent>().Subscribe(HandleSwitchToCorrectSubscription);
        }
        #endregion

        #region Private Methods

        #region EventHandler

        private void SiteTypeUpdated(SiteType? siteType)
        {
            ItsSiteType = siteType;
        }

        #endregion

        #endregion

        #region Actions

        partial void SaveSiteMapButtonPressed(NSObject sender)
        {
            // Only a HOME choice is gated by the subscription; a WORK choice, for example, goes
            // straight to SaveSiteMap.
            if (ItsSiteType == SiteType.HOME && !_userSubscriptionHandlerService.CanUserCreateHomeSite())
            {
                // The site-limit offering gets the SiteLimitReached box, and any other offering
                // gets the replace confirmation box.
                if (_userSubscriptionHandlerService.GetSubscriptionOffering().Equals(Constants.SiteLimitSubscriptionOffering))
                {
                    _eventAggregator.GetEvent<ReplaceHomeSiteViewEvent>().Publish(ReplaceHomeSiteViewState.SiteLimitReached);
                }
                else
                {
                    _eventAggregator.GetEvent<ReplaceHomeSiteViewEvent>().Publish(ReplaceHomeSiteViewState.ReplaceExistingHomeSite);
                }
                // The view state is published before the app state that brings up the replace
                // screen.
                _eventAggregator.GetEvent<AppStateChangeRequestEvent>().Publish(AppState.ReplaceHomeSite);
                return;
            }
            SaveSiteMap();
        }

        partial void SelectSiteTypeButtonPressed(NSObject sender)
        {
            var button = sender as NSButton;
            SiteType? siteType = null;
            try
            {
                // A sender that is not an NSButton makes button null, so this line throws; the
                // exception is swallowed and siteType stays null.
                long tag = button.Tag;
                // Tags 1, 2 and 3 map to HOME, WORK and OTHER; any other tag, e.g. 4, leaves null,
                // which clears the choice and all radio buttons.
                switch (tag)
                {
                    case 1:
                        siteType = SiteType.HOME;
                        break;
                    case 2:
                        siteType = SiteType.WORK;
                        break;
                    case 3:
                        siteType = SiteType.OTHER;
                        break;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            ItsSiteType = siteType;
        }

        #endregion

        public void OnImportsSatisfied()
        {
            // The subscriptions need the imported _eventAggregator, which MEF has filled by the
            // time this runs.
            SetupSubscriptions();
        }
    }
}
