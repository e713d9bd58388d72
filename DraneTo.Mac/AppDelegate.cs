/*
 * Acts as the menu-bar app's delegate: it restores the stored user at launch, chooses between the
 * login flow and the product flow, and keeps the status-bar and team menus in step with that user.
 * WillFinishLaunching builds the login window, authentication service and user, then either runs
 * the authentication bootstrapper or passes a product bootstrapper to LoginSuccessful, which runs
 * it and satisfies this object's imports. OnImportsSatisfied then subscribes to events and starts
 * scanning. The shared _currentUserInfoHandler is read by the team menu, token refresh and
 * sign-out code, and sign-out returns to a fresh login view.
 */
using Foundation;
using AppKit;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Infrastructure.Mac.Helpers;
using RalnoVan.Infrastructure.Mac.Services;
using RalnoVan.Infrastructure.Services;
using RalnoVan.Provisioning;
using RalnoVan.Provisioning.Events;
using RalnoVan.Provisioning.Mac.Services;
using RalnoVan.Provisioning.Models;
using RalnoVan.Provisioning.Services;
using RalnoVan.DraneTo.Cloud;
using DraneTo.Mac.Helpers;
using DraneTo.Mac.Mac.Services;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.UnilyticsLogger.Interfaces;
using RalnoVan.WiFi.Core.Interfaces;
using Newtonsoft.Json;
using Sparkle;
using ObjCRuntime;
using RalnoVan.Infrastructure;

namespace DraneTo.Mac
{
  [Register("AppDelegate")]
  public partial class AppDelegate : NSApplicationDelegate, IPartImportsSatisfiedNotification
  {
    /// <summary>
    /// Values sent as the action_name attribute of the user-interaction analytics event, one per
    /// menu action below.
    /// </summary>
    private const string SignOutAction = "sign_out";
    private const string ManageAccount = "manage_account";
    private const string WifiTraining = "wifi_training";
    private const string CommunityForum = "community_forum";
    private const string UserGuide = "user_guide";
    private const string UserInteraction = "user_interaction";

    /// <summary>
    /// Imported fields stay null until the product bootstrapper satisfies this object in
    /// LoginSuccessful, which is why several uses below are null-conditional.
    /// </summary>
    [Import]
    IWiFiConnectionService _wifiConnectionService;
    [Import]
    ITokenRepository _tokenRepository;
    [Import]
    IEventAggregator _eventAggregator;
    [Import]
    SubscriptionBannerViewController _bannerViewController;
    [Import]
    IWiFiAuditService _wifiAuditService;
    [Import]
    IScannerService _scanner;
    [Import]
    IAutoScanService _autoScan;
    [Import]
    IUserTeamSettingsService _userTeamSettings;
    [Import]
    UserTokenUpdater _userTokenUpdater;
    [Import]
    ITrialSessionService _trialSession;
    [Import]
    IAppSettingsAccessor _appSettings;
    [Import]
    OptInStatusConfirmer _optInStatusConfirmer;
    [Import]
    IUnilyticsLogger _unilyticsLogger;
    [Import]
    SoftwareUpdater _softwareUpdater;
    
    /// <summary>
    /// Product bootstrapper for a signed-in user; it is disposed on sign-out and at termination.
    /// </summary>
    BaseBootstrapper _currentBootstrapper;
    AuthenticationService<User> _authenticatedUserService;
    LoginWindowController _authenticationWindowController;
    NSStoryboard _authenticationStoryboard;

    /// <summary>
    /// Backing fields for the exported key-value properties below.
    /// </summary>
    bool _showMenuForAuthenticateUserFlag, _showMenuForTeamSelection;

    NSStatusItem _statusItem;
    UserInfoHandler _currentUserInfoHandler;

    /// <summary>
    /// Copied from the audit service in OnImportsSatisfied and passed to the opt-in check, so
    /// SettingInitialOptInState must run after imports are satisfied.
    /// </summary>
    bool _isPlan;

    #region Menu Outlets
    #pragma warning disable 0169
    /// <summary>
    /// Outlets are connected from the interface file and released in ReleaseDesignerOutlets.
    /// </summary>
    [Outlet]
    NSMenuItem _checkForUpdatesMenu { get; set; }

    [Outlet]
    NSMenu _selectTeamManyItem { get; set; }

    [Outlet]
    NSMenuItem _signOutMenu { get; set; }
    #pragma warning restore 0169
    #endregion

    [Export("ShowMenuForAuthenticateUserFlag")]
    public bool ShowMenuForAuthenticateUserFlag
    {
      get => _showMenuForAuthenticateUserFlag;
      set
      {
        // The Will/Did pair notifies key-value observers of the exported key, so anything bound to
        // it updates when the flag flips.
        WillChangeValue("ShowMenuForAuthenticateUserFlag");
        _showMenuForAuthenticateUserFlag = value;
        DidChangeValue("ShowMenuForAuthenticateUserFlag");
      }
    }

    [Export("ShowMenuForTeamSelection")]
    public bool ShowMenuForTeamSelection
    {
      get => _showMenuForTeamSelection;
      set
      {
        WillChangeValue("ShowMenuForTeamSelection");
        _showMenuForTeamSelection = value;
        DidChangeValue("ShowMenuForTeamSelection");
      }
    }

    public AppDelegate()
    {
      // Registers the Objective-C types of the Sparkle binding assembly with the runtime before
      // any updater object is created.
      Runtime.RegisterAssembly(typeof(SUUpdater).Assembly);


      _authenticationStoryboard = NSStoryboard.FromName("Authentication", null);
    }

    public override void WillTerminate(NSNotification notification)
    {
      Debug.WriteLine($"AppDelegate WillTerminate");
      // Subscribers are told to shut down before the bootstrapper they depend on is disposed.
      InvokeApplicationShuttingDownEvent();

      if (_currentBootstrapper != null)
      {
        _currentBootstrapper.Dispose();
      }

      // Clears the first-run flag on exit if it is still set.
      SaveChangesToAppSettings();
    }

    public override void DidFinishLaunching(NSNotification notification)
    {
      // Launch order relies on WillFinishLaunching having already created the login controller and
      // _currentUserInfoHandler.
      StartAtLoginOption.StartAtLogin(true);
      SetupStatusItem();

      if (_authenticationWindowController != null)
      {
        _authenticationWindowController.ShowWindow(this);

        // A user restored from a stored token skips the login view and goes straight to the
        // router.
        if (_currentUserInfoHandler.ItsUser.ItsAuthenticatedFlag)
        {
          PerformSegueWithSegueName("ShowRouter");
        }
      }
    }

    void SetupStatusItem()
    {
      var menu = new NSMenu();
      var aboutItem = new NSMenuItem("About", AboutMenuItem_Activated);
      var quitItem = new NSMenuItem("Quit", QuitMenuItem_Activated);
      menu.AddItem(aboutItem);
      menu.AddItem(quitItem);

      try
      {
        // A status-bar item 22 points wide; on failure the app runs without the menu icon.
        _statusItem = NSStatusBar.SystemStatusBar.CreateStatusItem(22);
        _statusItem.Menu = menu;
        _statusItem.Image = NSImage.ImageNamed("MenuIcon");
        _statusItem.HighlightMode = true;
      }
      catch (Exception exc)
      {
        Debug.WriteLine($"AppDelegate.DidFinishLaunching raised an exception: {exc.Message}");
      }
    }

    void AboutMenuItem_Activated(object sender, EventArgs e)
    {
      try
      {
        // Switching to the Regular policy lets the accessory app bring a window to the front;
        // ApplicationShouldTerminateAfterLastWindowClosed switches it back.
        NSApplication.SharedApplication.ActivationPolicy = NSApplicationActivationPolicy.Regular;
        NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
        _eventAggregator?.GetEvent<AppStateChangeRequestEvent>().Publish(AppState.About);
        if (NSApplication.SharedApplication.MainWindow == null)
        {
          // With no windows, indexing [0] throws and the catch below swallows it.
          NSApplication.SharedApplication.DangerousWindows[0]?.MakeKeyAndOrderFront(this);
        }
      }
      catch (Exception exc)
      {
        Debug.WriteLine($"AppDelegate.OnClickedShowPrefPane raised an exception: {exc.Message}");
      }
    }

    void QuitMenuItem_Activated(object sender, EventArgs e)
    {
      NSApplication.SharedApplication.Terminate(this);
    }

    public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
    {
      // Hides the app from the Dock again and returns false, so closing the last window leaves the
      // app running in the menu bar.
      NSApplication.SharedApplication.ActivationPolicy = NSApplicationActivationPolicy.Accessory;
      return false;
    }

    public override void WillFinishLaunching(NSNotification notification)
    {
      _authenticationWindowController = _authenticationStoryboard.InstantiateControllerWithIdentifier("LoginWindowController") as LoginWindowController;

      AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

      var tokenRepository = new MacPlusTokenRepository();

      // The same token repository backs authentication, so a stored token can yield an
      // already-authenticated user.
      _authenticatedUserService = new AuthenticationService<User>(
        tokenRepository,
        new AuthServer(ApplicationConfiguration.AuthServerUrl, GetCurrentEnvironment(), ApplicationConfiguration.ClientId),
        new ProxyConfigurationService(new MacAppSettingsAccessor()).GetWebProxy());

      var user = _authenticatedUserService.CurrentUser();

      _currentUserInfoHandler = new UserInfoHandler
      {
        ItsUser = user
      };

      // A null bootstrapper means no product flow is available for this user, so the login flow is
      // shown instead.
      var bootstrapper = PlusProductSelector.CreateBootstrapper(_currentUserInfoHandler);

      SetDefaultSelectedTeam();

      if (bootstrapper == null)
      {
        DisplayAuthenticationView();
      }
      else
      {
        LoginSuccessful(bootstrapper);
        DisplayRouter();
      }
    }

    /// <summary>
    /// Picks the selected team from the DefaultTeamId setting, but only for an authenticated user;
    /// ReadDefaultTeamSetting is called twice, once to test and once to assign.
    /// </summary>
    void SetDefaultSelectedTeam()
    {
      if (_currentUserInfoHandler.ItsUser == null)
      {
        return;
      }

      _currentUserInfoHandler.ItsUser.UpdateUserForDraneTo();

      if (_currentUserInfoHandler.ItsUser.ItsAuthenticatedFlag && ReadDefaultTeamSetting() != null)
      {
        _currentUserInfoHandler.ItsUser.ItsSelectedTeam = ReadDefaultTeamSetting();
      }
    }

    /// <summary>
    /// Rebuilds the team submenu from the settings service, storing each team id in the item's Tag
    /// so Item_Activated and UpdateTeamMenu can match items back to teams.
    /// </summary>
    void SetupTeamMenu()
    {
      _selectTeamManyItem.RemoveAllItems();

      var teams = _userTeamSettings.GetUserTeamList();

      foreach (var team in teams)
      {
        var item = new NSMenuItem(team.ItsName);
        item.Tag = (nint)team.ItsId;
        item.Activated += Item_Activated;
        _selectTeamManyItem.AddItem(item);
      }
    }

    /// <summary>
    /// Makes the menu act like a radio group: every other item is unchecked and the clicked one
    /// checked.
    /// </summary>
    void Item_Activated(object sender, EventArgs e)
    {
      var senderMenuItem = sender as NSMenuItem;

      // If clicking the item that is already selected, do nothing
      if (senderMenuItem.State == NSCellStateValue.On)
      {
        return;
      }

      var items = _selectTeamManyItem.Items;

      foreach (var item in items)
      {
        if (item.Tag != senderMenuItem.Tag)
        {
          item.State = NSCellStateValue.Off;
        }
      }

      // Because an item already On returns early above, this toggle always sets the clicked item
      // On.
      senderMenuItem.State = senderMenuItem.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
      try
      {
        // The Tag is narrowed to uint for the lookup; with no matching team, newTeam is null and
        // is still passed on.
        var newTeam = _currentUserInfoHandler.ItsUser.ItsTeams.Where(x => x.ItsId == (uint)senderMenuItem.Tag).FirstOrDefault();
        _userTeamSettings.UpdateSelectedTeam(newTeam);
        // Listeners receive the same user object so they can refresh for the new team.
        _eventAggregator.GetEvent<RefreshUserEvent>().Publish(_currentUserInfoHandler.ItsUser);
      }
      catch (Exception exception)
      {
        Debug.WriteLine($"AppDelegate Item_Activated caused the following error: {exception.Message}");
      }
    }

    void DisplayRouter()
    {
      if (_currentUserInfoHandler.ItsUser.ItsAuthenticatedFlag)
      {
        SetupTeamMenu();
        UpdateTeamMenu();
      }
    }

    void UpdateTeamMenu()
    {
      var selectedTeam = _currentUserInfoHandler.ItsUser.ItsSelectedTeam;

      // With zero or one team, or no selection, the team submenu is hidden; e.g. a user with a
      // single team never sees it.
      if (_selectTeamManyItem.Items.Length <= 1 || selectedTeam == null)
      {
        ShowMenuForTeamSelection = false;
        return;
      }

      ShowMenuForTeamSelection = true;

      var items = _selectTeamManyItem.Items;

      foreach (var item in items)
      {
        // Checks the first item whose Tag equals the selected team id and stops; if none matches,
        // the submenu shows with nothing checked.
        if (item.Tag == selectedTeam.ItsId)
        {
          item.State = NSCellStateValue.On;
          return;
        }
      }
    }

    /// <summary>
    /// Run comes before Satisfy so the bootstrapper has composed its parts before this object's
    /// imports are filled, which in turn triggers OnImportsSatisfied.
    /// </summary>
    void LoginSuccessful(BaseBootstrapper bootstrapper)
    {
      SetDefaultSelectedTeam();

      _currentBootstrapper = bootstrapper;
      _currentBootstrapper.Run();
      _currentBootstrapper.Satisfy(this);
    }

    void DisplayAuthenticationView()
    {
      // A separate bootstrapper supplies the login view controller's dependencies while no product
      // bootstrapper exists.
      var authenticationBootstrapper = new AuthenticationBootstrapper(_authenticatedUserService, _currentUserInfoHandler);

      authenticationBootstrapper.Run();
      authenticationBootstrapper.Satisfy(_authenticationWindowController.ContentViewController);
    }

    void InvokeApplicationShuttingDownEvent()
    {
      _eventAggregator?.GetEvent<ApplicationShuttingDownEvent>().Publish(EventArgs.Empty);
    }

    /// <summary>
    /// Called after an interactive login: stores the user, starts the product flow, builds the team
    /// menu and moves the window to the router.
    /// </summary>
    public void LoginSuccess(User user, BaseBootstrapper bootstrapper)
    {
      _currentUserInfoHandler.ItsUser = user;
      LoginSuccessful(bootstrapper);
      DisplayRouter();
      PerformSegueWithSegueName("ShowRouter");
    }

    /// <summary>
    /// Notifies subscribers, disposes the product flow, then swaps in a fresh login view and an
    /// empty user before rerunning authentication.
    /// </summary>
    public void SignOut()
    {
      _eventAggregator?.GetEvent<ApplicationShuttingDownEvent>().Publish(EventArgs.Empty);
      _currentBootstrapper?.Dispose();

      _authenticationWindowController.ContentViewController = _authenticationStoryboard.InstantiateControllerWithIdentifier("LoginViewController") as LoginViewController;
      _currentUserInfoHandler = new UserInfoHandler { ItsUser = new User() };

      DisplayAuthenticationView();

      ShowMenuForAuthenticateUserFlag = false;
      ShowMenuForTeamSelection = false;
    }

    void PerformSegueWithSegueName(string segueName)
    {
      // Segues are always performed from the login window's current content controller.
      _authenticationWindowController.ContentViewController.PerformSegue(segueName, this);
    }

    public void SatisfyViewController(NSViewController viewController)
    {
      // Lets view controllers created later by segues receive their imports from the current
      // product bootstrapper.
      _currentBootstrapper.Satisfy(viewController);
    }

    void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // The handler only removes itself, so it takes part in at most one unhandled exception.
      AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
    }

    public void ShowMenuForAuthenticateUser()
    {
      ShowMenuForAuthenticateUserFlag = true;
    }

    void SendUserInteractionEvent(string label)
    {
      _unilyticsLogger?.LogAsync(
        eventLabel: UserInteraction,
        extendedAttributes: new Dictionary<string, string>
        {
          {"action_name", label}
        }
      );
    }

    /// <summary>
    /// Handles RefreshUserTokenRequestEvent and always forces a refresh.
    /// </summary>
    async void OnRefreshUserTokenRequest(EventArgs _)
    {
      await RefreshUserTokenAsync(true).ConfigureAwait(false);
    }

    /// <summary>
    /// After the token refresh, the user is rebuilt from the new token, the team selection is
    /// re-applied, and RefreshUserEvent announces the new user object.
    /// </summary>
    async Task RefreshUserTokenAsync(bool forceRefresh = false)
    {
      var token = await GetUserTokenAsync(forceRefresh);
      _eventAggregator.GetEvent<RefreshUserTokenCompletedEvent>().Publish(EventArgs.Empty);
      _currentUserInfoHandler.ItsUser = GetNewUserFromToken(token);
      SetDefaultSelectedTeam();
      RefreshTeamMenu();
      _eventAggregator.GetEvent<RefreshUserEvent>().Publish(_currentUserInfoHandler.ItsUser);
    }

    /// <summary>
    /// Parses the raw token as a JWT against a new AuthServer built from the same settings used at
    /// launch, then builds a User from its claims.
    /// </summary>
    static User GetNewUserFromToken(string token)
    {
      return new UserFactory<User>().FromToken(
        JwtSecurityTokenHandlerExtension.ToJwtToken(
          token,
          new AuthServer(ApplicationConfiguration.AuthServerUrl, GetCurrentEnvironment(), ApplicationConfiguration.ClientId)
        )
      );
    }

    void SubscribeToEvents()
    {
      _eventAggregator.GetEvent<RefreshUserTokenRequestEvent>().Subscribe(OnRefreshUserTokenRequest);
      // Sign-out and first-run handlers run on the UI thread because they touch windows and menus.
      _eventAggregator.GetEvent<SignOutRequestEvent>().SubscribeOnUIThread(OnSignOut);
      _eventAggregator.GetEvent<UpdateFirstRunFlagEvent>().SubscribeOnUIThread(OnUpdateFirstRunFlag);
    }

    void OnSignOut(EventArgs _)
    {
      SignOut();
    }

    void OnUpdateFirstRunFlag(EventArgs _)
    {
      SaveChangesToAppSettings();
    }

    void SaveChangesToAppSettings()
    {
      // Writes only when the first-run flag is still true, so it is cleared once and later calls
      // do nothing.
      if (_appSettings != null && _appSettings.ReadDefaultSetting<bool>(AppSettingsConstants.FirstRunSettingName))
      {
        _appSettings.WriteDefaultSetting(AppSettingsConstants.FirstRunSettingName, false);
      }
    }

    /// <summary>
    /// Looks up DefaultTeamId first in user defaults, then in the app bundle's Info.plist; the
    /// value is parsed as a JSON number, e.g. "42" gives team id 42.
    /// </summary>
    public Team ReadDefaultTeamSetting()
    {
      try
      {
        var defaultTeamString = new NSString("DefaultTeamId");
        var defaultTeamId = NSUserDefaults.StandardUserDefaults.ValueForKey(defaultTeamString)
                            ?? NSBundle.MainBundle.InfoDictionary.ValueForKey(defaultTeamString);

        if (defaultTeamId != null)
        {
          var teamId = JsonConvert.DeserializeObject<ulong>(defaultTeamId.ToString());
          var team = _currentUserInfoHandler.ItsUser.ItsTeams?.Where(x => x.ItsId == teamId).FirstOrDefault();
          if (team != null)
          {
            return team;
          }
        }
      }
      catch (Exception exc)
      {
        Debug.WriteLine($"AppDelegate.ReadDefaultTeamSettings raised an exception: {exc.Message}");
      }

      // A missing key, an unparsable value or an id matching none of the user's teams falls back
      // to the user's own default team.
      return _currentUserInfoHandler.ItsUser.GetUserDefaultSelectedTeam();
    }

    public void SettingInitialOptInState()
    {
      _optInStatusConfirmer?.DetermineInitialOptInState(_currentUserInfoHandler, _isPlan);
    }

    void StartInitialNetworkScan()
    {
      _scanner.ScanAllChannels();
    }

    /// <summary>
    /// Waits for the token updater, then reads whatever token the repository now holds.
    /// </summary>
    async Task<string> GetUserTokenAsync(bool forceRefresh = false)
    {
      await _userTokenUpdater.StartAsync(forceRefresh);
      return _tokenRepository.ReadToken();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    /// <summary>
    /// Runs once imports are set: subscribes to events, builds the team menu, starts a full channel
    /// scan and enables automatic scanning.
    /// </summary>
    public void OnImportsSatisfied()
    {
      SubscribeToEvents();
      RefreshTeamMenu();
      StartInitialNetworkScan();
      _autoScan.Subscribe();
      _isPlan = _wifiAuditService.ItsIsWelteniaSubscriberFlag;
    }

    [Action("CheckForUpdates:")]
    void CheckForUpdates(NSObject sender)
    {
      SUUpdater.SharedUpdater.CheckForUpdates(sender);
    }

    [Action("ManageAccountButtonPressed:")]
    void ManageAccountPressed(NSObject sender)
    {
      SendUserInteractionEvent(ManageAccount);
      ApplicationConfiguration.ManageAccountUrl.Browse();
    }

    [Action("SignOutPressed:")]
    void SignOutButtonPressed(NSObject sender)
    {
      SendUserInteractionEvent(SignOutAction);

      // The stored token is deleted before sign-out is requested, so the next launch starts at the
      // login view.
      _tokenRepository?.DeleteToken();

      // The actual sign-out happens in OnSignOut on the UI thread.
      _eventAggregator.GetEvent<SignOutRequestEvent>().Publish(EventArgs.Empty);
    }


    [Action("UserGuideButtonPressed:")]
    void UserGuideButtonPressed(NSObject sender)
    {
      SendUserInteractionEvent(UserGuide);
      ApplicationConfiguration.UserGuideUrl.Browse();
    }

    [Action("VisitForumButtonPressed:")]
    void VisitForm(NSObject sender)
    {
      SendUserInteractionEvent(CommunityForum);
      ApplicationConfiguration.CommunityForumUrl.Browse();
    }

    [Action("VisitTrainingButtonPressed:")]
    void VistTraining(NSObject sender)
    {
      SendUserInteractionEvent(WifiTraining);
      ApplicationConfiguration.TrainingUrl.Browse();
    }

    /// <summary>
    /// Disposes each connected outlet and nulls it so a second call does nothing.
    /// </summary>
    void ReleaseDesignerOutlets()
    {
      if (_checkForUpdatesMenu != null)
      {
        _checkForUpdatesMenu.Dispose();
        _checkForUpdatesMenu = null;
      }

      if (_signOutMenu != null)
      {
        _signOutMenu.Dispose();
        _signOutMenu = null;
      }

      if (_selectTeamManyItem != null)
      {
        _selectTeamManyItem.Dispose();
        _selectTeamManyItem = null;
      }
    }
  }
}
