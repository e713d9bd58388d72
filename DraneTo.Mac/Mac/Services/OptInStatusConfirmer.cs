using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Provisioning.Models;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.UnilyticsLogger.Interfaces;
using RalnoVan.UnilyticsLogger.Services;
using System;
using System.ComponentModel.Composition;
using System.Reflection;

namespace DraneTo.Mac.Mac.Services
{
    /// <summary>
    /// Service responsible for determining the current opt-in status prior to startup
    /// based on the subscriber status and existing opt-in setting.
    /// <para>Meant to run at startup after we determine if the current user is a subscriber.</para>
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public class OptInStatusConfirmer
    {
        /// <summary>
        /// Stored answer to the usage-data prompt: absent before any answer, then true for an
        /// opt-in or false for an opt-out.
        /// </summary>
        public const string CONFIRMED_OPT_IN_SETTINGS_KEY = "confirmedOptIn";
        private readonly IAppSettingsAccessor _appSettingsAccessor;
        private readonly IEventAggregator _eventAggregator;
        private readonly OptInStateSynchronizer _optInStateSynchronizer;

        /// <summary>
        /// MEF fills this after construction. Lazy resolves the logger on the first log call.
        /// </summary>
        [Import]
        private Lazy<IUnilyticsLogger> _logger;
        private UserInfoHandler _userInfoHandler;

        [ImportingConstructor]
        public OptInStatusConfirmer(IAppSettingsAccessor appSettingsAccessor, IEventAggregator eventAggregator, OptInStateSynchronizer optInStateSynchronizer)
        {
            _appSettingsAccessor = appSettingsAccessor;
            _eventAggregator = eventAggregator;
            _optInStateSynchronizer = optInStateSynchronizer;
            LoadCatalog();
            // Subscribed at construction, so an answer that comes before
            // DetermineInitialOptInState finds _userInfoHandler null and logs nothing about the
            // subscriber.
            SubscribeEvents();
        }

        private void LoadCatalog()
        {
        }

        private void SubscribeEvents()
        {
            _eventAggregator.GetEvent<AnonymousUsageDataWindowResponseEvent>().Subscribe(AnonymousUsageDataWindowResponse);
        }

        /// <summary>
        /// Determines opt-in state prior to Startup. Must be called after subscriber information is collected.
        /// </summary>
        /// <param name="userInfoHandler">The last retrieved user information</param>
        /// <param name="isSignifiSubscriber">Whether the user is a subscriber.</param>
        public void DetermineInitialOptInState(UserInfoHandler userInfoHandler, bool isSignifiSubscriber)
        {
            _userInfoHandler = userInfoHandler;
            var optInState = GetOptInState(isSignifiSubscriber);

            // Opt-in states complete at once. NeverAsked only shows the prompt, and completion
            // waits for AnonymousUsageDataWindowResponse.
            switch (optInState)
            {
                case OptInState.ForceOptIn:
                case OptInState.ChoseOptIn:
                    CompleteOptInStatusConfirmation(true);
                    break;
                case OptInState.ChoseOptOut:
                    CompleteOptInStatusConfirmation(false);
                    break;
                case OptInState.NeverAsked:
                    ShowAnonymousUsageDataWindow();
                    break;

            }
        }

        private OptInState GetOptInState(bool isSignifiSubscriber)
        {
            // Non-subscribers are always opted in, whatever is stored.
            if (!isSignifiSubscriber)
            {
                return OptInState.ForceOptIn;
            }

            // If setting is null, not present, and user is subscriber
            var storedValue = _appSettingsAccessor.ReadDefaultSetting<bool?>(CONFIRMED_OPT_IN_SETTINGS_KEY);
            if (storedValue.HasValue)
            {
                // A subscriber who declined is asked again on each start, since this path never
                // returns ChoseOptOut.
                if (!storedValue.Value)
                {
                    // If confirmedOptIn is false, but user is a subscriber, we want to show them modal
                    return OptInState.NeverAsked;
                }

                return OptInState.ChoseOptIn;
            }

            return OptInState.NeverAsked;
        }

        protected virtual void ShowAnonymousUsageDataWindow()
        {
            _eventAggregator.GetEvent<ShowAnonymousUsageDataWindowEvent>()
                .Publish(true);
        }

        private void CompleteOptInStatusConfirmation(bool isOptedIn)
        {
            // Sync runs for both answers. Logging follows only an opt-in with a known user.
            _optInStateSynchronizer.Sync(isOptedIn);

            if (isOptedIn)
            {
                if (_userInfoHandler?.ItsUser != null)
                {
                    // Offering and term are null when the team or subscription is missing.
                    _logger?.Value.LogAsync("Continuation_Subscriber",
                        offeringTermInfo: new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"Signifi", _userInfoHandler.ItsUser.ItsSelectedTeam?.ItsSubscription?.ItsOffering},
                            {"term", _userInfoHandler.ItsUser.ItsSelectedTeam?.ItsSubscription?.ItsTermString },
                        });

                    if (_userInfoHandler.ItsUser.ItsInTrialFlag)
                    {
                        int daysLeft = (int)_userInfoHandler.ItsUser.ItsTrialEndDays;

                        _logger?.Value.LogAsync("Signifi-trialDaysLeftDetect",
                            generalInfo: new System.Collections.Generic.Dictionary<string, string>
                            {
                                {"logTime", daysLeft.ToString() }
                            });
                    }
                }
            }
        }

        private void AnonymousUsageDataWindowResponse(bool isOptedIn)
        {
            bool shouldContribute = isOptedIn;
            // Order: complete, then store the answer, then hide the banner. A stored false reads
            // back as NeverAsked, so only an opt-in stops later prompts.
            CompleteOptInStatusConfirmation(shouldContribute);

            // Stores the response, making it so the modal doesn't appear unless we want it to.
            _appSettingsAccessor.WriteDefaultSetting<bool?>(CONFIRMED_OPT_IN_SETTINGS_KEY, isOptedIn);
            // false hides the banner in AnonymousStatisticsPermissionBannerViewController.
            _eventAggregator.GetEvent<ShowAnonymousUsageDataWindowEvent>()
                .Publish(false);
        }
    }
}
