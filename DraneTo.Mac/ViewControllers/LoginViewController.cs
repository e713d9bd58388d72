/*
 * Runs the Mac login screen: MEF supplies a view model and a lazily created proxy configuration
 * service, and OnImportsSatisfied then fills labels, finds the app delegate and sets the starting
 * states. Properties exported to Objective-C raise will/did change notifications for themselves
 * and for the keys derived from them, so bindings for the login, proxy and progress views stay in
 * step. Text-field handlers check the email and the active password field to enable the login
 * button. A login press copies the password into a SecureString and awaits the view model, then
 * either passes the user to the app delegate or shows the error. Proxy buttons load and save
 * settings through the proxy service.
 */
using System;
using System.ComponentModel.Composition;
using System.Security;
using System.Security.Authentication;
using AppKit;
using CoreGraphics;
using Foundation;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Infrastructure.Mac.Helpers;
using RalnoVan.DraneTo.Shared.Enums;
using DraneTo.Mac.Helpers;
using DraneTo.Mac.ViewModels;

namespace DraneTo.Mac
{
    public partial class LoginViewController : NSViewController, IPartImportsSatisfiedNotification
    {
        [Import]
        private LoginViewModel _loginViewModel;
        [Import]
        private Lazy<IProxyConfigurationService> _proxyConfig;
        /// <summary>
        /// Used both for the preferred content size and for the frames of the three boxes, so they
        /// stay the same height.
        /// </summary>
        private const int DEFAULT_WINDOW_HEIGHT = 500;
        /// <summary>
        /// Holds the last IsValidEmail result and is reset to false on each appearance until the
        /// email field changes.
        /// </summary>
        private bool _emailValidated;
        private AppDelegate _appDelegate;
        private LoginResultState _loginResultState;
        private LoginState _loginState;
        private bool _showProxyViewFlag;
        private NSTimer _onResizeTimer;
        private bool _loginButtonEnabledFlag;

        #region Class properties

        /// <summary>
        /// True when _showPasswordTextField is hidden; the handlers then treat
        /// _hidePasswordTextField as the field holding the password.
        /// </summary>
        public bool ShowPasswordFlag => _showPasswordTextField.Hidden;

        [Export("IsUserAuthenticating")]
        public bool IsUserAuthenticating => ItsLoginState == LoginState.InProgress;

        [Export("IsShowProxyView")]
        public bool IsShowProxyView
        {
            get => _showProxyViewFlag;
            // IsShowLoginView is computed from this flag, so its observers are notified too.
            set
            {
                WillChangeValue("IsShowProxyView");
                WillChangeValue("IsShowLoginView");
                _showProxyViewFlag = value;
                DidChangeValue("IsShowProxyView");
                DidChangeValue("IsShowLoginView");
            }
        }

        [Export("IsShowLoginView")]
        public bool IsShowLoginView => !IsUserAuthenticating && !IsShowProxyView;

        [Export("ItsLoginResultState")]
        public LoginResultState ItsLoginResultState
        {
            get => _loginResultState;
            // SetErrorMode recolours the field borders between the will and did calls, and the
            // status icon is derived from this state, so it is notified as well.
            set
            {
                WillChangeValue("ItsLoginResultState");
                WillChangeValue("ItsAuthenticationStatusIcon");

                _loginResultState = value;
                SetErrorMode(_loginResultState);

                DidChangeValue("ItsLoginResultState");
                DidChangeValue("ItsAuthenticationStatusIcon");
            }
        }

        public LoginState ItsLoginState
        {
            get => _loginState;
            // Not exported itself, but it notifies the exported keys that depend on it:
            // IsUserAuthenticating and IsShowLoginView.
            set
            {
                WillChangeValue("ItsLoginState");
                WillChangeValue("IsUserAuthenticating");
                WillChangeValue("IsShowLoginView");

                _loginState = value;

                DidChangeValue("ItsLoginState");
                DidChangeValue("IsUserAuthenticating");
                DidChangeValue("IsShowLoginView");
            }
        }

        [Export("ItsAuthenticationStatusIcon")]
        public NSAttributedString ItsAuthenticationStatusIcon => Utilities.GetFontAttributedText(ItsLoginResultState == LoginResultState.Successful ? "success" : "fail");

        [Export("IsLoginButtonEnabled")]
        public bool IsLoginButtonEnabled
        {
            get => _loginButtonEnabledFlag;
            set
            {
                WillChangeValue("IsLoginButtonEnabled");
                _loginButtonEnabledFlag = value;
                DidChangeValue("IsLoginButtonEnabled");
            }
        }

        [Export("RalnovanFontIcon")]
        public NSFont RalnovanFont => NSFont.FromFontName("RalnoVanConnect", 12);

        private string proxyHttp;
        [Export("ItsProxyHttp")]
        public string ItsProxyHttp
        {
            get => proxyHttp;
            set
            {
                WillChangeValue("ItsProxyHttp");
                proxyHttp = value;
                DidChangeValue("ItsProxyHttp");
            }
        }

        private string proxyPort;
        [Export("ItsProxyPort")]
        public string ItsProxyPort
        {
            get => proxyPort;
            set
            {
                WillChangeValue("ItsProxyPort");
                proxyPort = value;
                DidChangeValue("ItsProxyPort");
            }
        }

        private string proxyUser;
        [Export("ItsProxyUser")]
        public string ItsProxyUser
        {
            get => proxyUser;
            set
            {
                WillChangeValue("ItsProxyUser");
                proxyUser = value;
                DidChangeValue("ItsProxyUser");
            }
        }

        private string proxyPass;
        [Export("ItsProxyPass")]
        public string ItsProxyPass
        {
            get => proxyPass;
            set
            {
                WillChangeValue("ItsProxyPass");
                proxyPass = value;
                DidChangeValue("ItsProxyPass");
            }
        }

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public LoginViewController(IntPtr handle) : base(handle)
        {
        }

        public LoginViewController()
        {
        }

        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Same 500 by DEFAULT_WINDOW_HEIGHT size that ConfigureViewSize gives the boxes.
            PreferredContentSize = new CGSize(500, DEFAULT_WINDOW_HEIGHT);
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            ConfigureViewSize();

            _emailValidated = false;

            // Subscriptions are paired with the removals in ViewWillDisappear, so showing the view
            // again does not attach the handlers twice.
            _emailTextField.Changed += EmailTextFieldOnChanged;
            // Both password fields share one handler, which checks ShowPasswordFlag to know which
            // field to read.
            _showPasswordTextField.Changed += ShowPasswordTextFieldOnChanged;
            _hidePasswordTextField.Changed += ShowPasswordTextFieldOnChanged;
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            _emailTextField.Changed -= EmailTextFieldOnChanged;
            _showPasswordTextField.Changed -= ShowPasswordTextFieldOnChanged;
            _hidePasswordTextField.Changed -= ShowPasswordTextFieldOnChanged;
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
        }

        public override bool ShouldPerformSegue(string identifier, NSObject sender)
        {
            return base.ShouldPerformSegue(identifier, sender);
        }

        private void ConfigureViewSize()
        {
            // All three boxes get the same frame, so whichever is shown fills the same area.
            var viewFrame = new CGRect(0, 0, 500, DEFAULT_WINDOW_HEIGHT);
            _loginView.Frame = viewFrame;
            _proxyView.Frame = viewFrame;
            _authenticationView.Frame = viewFrame;
        }

        private void SetErrorMode(LoginResultState loginResultState)
        {
            // Only Failed gives red borders; NotDetermined and Successful both reset them to gray.
            if (loginResultState == LoginResultState.Failed)
            {
                SetInvalidTokenMode();
            }
            else
            {
                SetValidTokenMode();
            }
        }

        private void SetInvalidTokenMode()
        {
            _emailTextField.Layer.BorderColor = SignifiColorBrushesMac._red100Brush.CGColor;
            _showPasswordTextField.Layer.BorderColor = SignifiColorBrushesMac._red100Brush.CGColor;
            _hidePasswordTextField.Layer.BorderColor = SignifiColorBrushesMac._red100Brush.CGColor;
        }

        private void SetValidTokenMode()
        {
            _emailTextField.Layer.BorderColor = SignifiColorBrushesMac._gray100Brush.CGColor;
            _showPasswordTextField.Layer.BorderColor = SignifiColorBrushesMac._gray100Brush.CGColor;
            _hidePasswordTextField.Layer.BorderColor = SignifiColorBrushesMac._gray100Brush.CGColor;
        }

        private void EmailTextFieldOnChanged(object sender, EventArgs e)
        {
            _emailValidated = _loginViewModel.IsValidEmail(_emailTextField.StringValue);
            // The validate button appears only while the text passes the view model's email check.
            _buttonEmailValidate.Hidden = !_emailValidated;
            UpdateLoginButtonEnableState();
        }

        private void ShowPasswordTextFieldOnChanged(object sender, EventArgs e)
        {
            // The toggle button beside the active field is shown only when that field has text.
            if (ShowPasswordFlag)
                UpdateTextField(_hidePasswordTextField, _showPasswordButton);
            else
                UpdateTextField(_showPasswordTextField, _hidePasswordButton);

            UpdateLoginButtonEnableState();
        }

        private void UpdateLoginButtonEnableState()
        {
            // The button is enabled when the email is valid and either toggle button is visible.
            // For example, a valid email with "ab" typed in the active field shows its button, so
            // login is enabled; clearing the field hides the button and disables login.
            IsLoginButtonEnabled = _emailValidated && (!_showPasswordButton.Hidden || !_hidePasswordButton.Hidden);
        }

        private void UpdateTextField(NSTextField source, NSButton button)
        {
            // An empty field hides the button; any text shows it.
            button.Hidden = source.StringValue.Length == 0;
        }

        async void LoginButtonPressed()
        {
            // Setting InProgress hides the login view through IsShowLoginView while the request
            // runs.
            ItsLoginResultState = LoginResultState.NotDetermined;
            ItsLoginState = LoginState.InProgress;

            
            var emailAddress = _emailTextField.StringValue;
            
            // When the plain field is the active one, its text is copied over, so
            // _hidePasswordTextField always holds the current password before it is read.
            if (!ShowPasswordFlag)
                _hidePasswordTextField.StringValue = _showPasswordTextField.StringValue;

            SecureString passwordToken = new SecureString();
            var passString = _hidePasswordTextField.StringValue;
            // Characters are appended one by one because SecureString offers no constructor that
            // takes a string.
            for (int i = 0; i < passString.Length; i++)
            {
                char c = passString[i];
                passwordToken.AppendChar(c);
            }

            var isValidAuth = await _loginViewModel.AttemptLoginAsync(emailAddress, passwordToken);
            if (isValidAuth)
            {
                ItsLoginResultState = LoginResultState.Successful;

                // Leaves the success icon on screen for two seconds before the app delegate takes
                // over.
                await System.Threading.Tasks.Task.Delay(2000);

                _appDelegate.LoginSuccess(_loginViewModel.ItsUser, _loginViewModel.ItsProduct);
            }
            else
            {
                ItsLoginResultState = LoginResultState.Failed;

                _errorMessageLabel.StringValue = _loginViewModel.LastMessage;
                _errorMessageLabel.Hidden = false;

                // The two-second pause keeps the progress state until the error has been shown.
                await System.Threading.Tasks.Task.Delay(2000);

            }
            
            // Reached on both outcomes, so the login view returns after a failure and the state is
            // cleared after a success.
            ItsLoginState = LoginState.Idle;
        }

        private void TogglePasswordTextFields()
        {
            // Each toggle flips both controls, so if exactly one of the pair is visible
            // beforehand, that stays true afterwards.
            _showPasswordTextField.Hidden = !_showPasswordTextField.Hidden;
            _hidePasswordTextField.Hidden = !_hidePasswordTextField.Hidden;
        }

        private void TogglePasswordButtons()
        {
            _showPasswordButton.Hidden = !_showPasswordButton.Hidden;
            _hidePasswordButton.Hidden = !_hidePasswordButton.Hidden;
        }
        
        /// <summary>
        /// MEF calls this after the imports are set, so this is the first point where
        /// _loginViewModel can be used.
        /// </summary>
        public void OnImportsSatisfied()
        {
            _forgotPasswordTextField.AttributedStringValue = _loginViewModel.GetForgotPasswordAttributesString();
            _privacyPolicyTextField.AttributedStringValue = _loginViewModel.GetPrivacyMessageAttributedString();
            _configureProxyButton.AttributedTitle = _loginViewModel.GetConfigureButtonTittleAttributes();
            _buttonEmailValidate.Title = "\uF128";
            _showPasswordButton.Title = "\uF131";
            _hidePasswordButton.Title = "\uF132";
            _errorMessageLabel.Layer.BackgroundColor = SignifiColorBrushesMac._red100Brush.CGColor;

            _appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;

            // These setters also apply the gray borders and raise the initial binding
            // notifications.
            ItsLoginResultState = LoginResultState.NotDetermined;
            ItsLoginState = LoginState.Idle;

            // Gives the fields a border width, so the red or gray colours set by SetErrorMode can
            // be seen.
            _emailTextField.Layer.BorderWidth = _showPasswordTextField.Layer.BorderWidth = _hidePasswordTextField.Layer.BorderWidth = 1;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposed only if a timer was ever created.
                _onResizeTimer?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Actions

        partial void CancelProxyButtonPressed(NSObject sender)
        {
            IsShowProxyView = false;
        }

        partial void ConfigureProxyButtonPressed(NSObject sender)
        {
            // The first .Value access creates the service; ConfigureProxy runs before the current
            // settings are copied into the bound properties.
            _proxyConfig.Value.ConfigureProxy();
            ItsProxyHttp = _proxyConfig.Value.ItsProxyHttp;
            ItsProxyPort = _proxyConfig.Value.ItsProxyPort;
            ItsProxyUser = _proxyConfig.Value.ItsCredentials.ItsUser;
            ItsProxyPass = _proxyConfig.Value.ItsCredentials.ItsPass;
            // The form is filled before it is shown, so the bound fields open with the loaded
            // values.
            IsShowProxyView = true;
        }

        partial void HidePasswordButtonPressed(NSObject sender)
        {
            TogglePasswordTextFields();
            TogglePasswordButtons();
            // Copies the plain text into the masked field so the password carries over when the
            // fields are swapped.
            _hidePasswordTextField.StringValue = _showPasswordTextField.StringValue;
        }

        partial void LoginButtonPressed(NSObject sender)
        {
            LoginButtonPressed();
        }

        partial void SaveProxySettingsButtonPressed(NSObject sender)
        {
            IsShowProxyView = false;
            // Saves the bound property values, which hold whatever the user entered in the proxy
            // form.
            _proxyConfig.Value.Save(ItsProxyHttp, ItsProxyPort, ItsProxyUser, ItsProxyPass);
        }

        partial void ShowPasswordButtonPressed(NSObject sender)
        {
            TogglePasswordTextFields();
            TogglePasswordButtons();
            // The reverse copy, so the plain field shows what was typed while masked.
            _showPasswordTextField.StringValue = _hidePasswordTextField.StringValue;
        }

        partial void StartFreeTrialButttonPressed(NSObject sender)
        {
            "https://trial.example/".Browse();
        }

        #endregion
    }
}
