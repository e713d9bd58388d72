using Foundation;

namespace DraneTo.Mac
{
    [Register("LoginViewController")]
    partial class LoginViewController
    {
        [Outlet]
        AppKit.NSBox _authenticationView { get; set; }

        [Outlet]
        AppKit.NSButton _buttonEmailValidate { get; set; }

        [Outlet]
        AppKit.NSButton _cancelProxyButton { get; set; }

        [Outlet]
        AppKit.NSButton _configureProxyButton { get; set; }

        [Outlet]
        AppKit.NSTextField _createNewAccountTextField { get; set; }

        [Outlet]
        AppKit.NSTextField _emailTextField { get; set; }

        [Outlet]
        AppKit.NSTextField _errorMessageLabel { get; set; }

        [Outlet]
        AppKit.NSTextField _forgotPasswordTextField { get; set; }

        [Outlet]
        AppKit.NSButton _hidePasswordButton { get; set; }

        [Outlet]
        AppKit.NSTextField _hidePasswordTextField { get; set; }

        [Outlet]
        AppKit.NSBox _loginView { get; set; }

        [Outlet]
        GrayTextField _privacyPolicyTextField { get; set; }

        [Outlet]
        AppKit.NSBox _proxyView { get; set; }

        [Outlet]
        AppKit.NSButton _showPasswordButton { get; set; }

        [Outlet]
        AppKit.NSTextField _showPasswordTextField { get; set; }

        [Outlet]
        AppKit.NSBox ViewLoginControls { get; set; }

        [Outlet]
        AppKit.NSView ViewProxySettings { get; set; }

        [Action("CancelProxyButtonPressed:")]
        partial void CancelProxyButtonPressed(Foundation.NSObject sender);

        [Action("ConfigureProxyButtonPressed:")]
        partial void ConfigureProxyButtonPressed(Foundation.NSObject sender);

        [Action("HidePasswordButtonPressed:")]
        partial void HidePasswordButtonPressed(Foundation.NSObject sender);

        [Action("LoginButtonPressed:")]
        partial void LoginButtonPressed(Foundation.NSObject sender);

        [Action("SaveProxySettingsButtonPressed:")]
        partial void SaveProxySettingsButtonPressed(Foundation.NSObject sender);

        [Action("ShowPasswordButtonPressed:")]
        partial void ShowPasswordButtonPressed(Foundation.NSObject sender);

        [Action("StartFreeTrialButttonPressed:")]
        partial void StartFreeTrialButttonPressed(Foundation.NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (_authenticationView != null)
            {
                _authenticationView.Dispose();
                _authenticationView = null;
            }

            if (_buttonEmailValidate != null)
            {
                _buttonEmailValidate.Dispose();
                _buttonEmailValidate = null;
            }

            if (_cancelProxyButton != null)
            {
                _cancelProxyButton.Dispose();
                _cancelProxyButton = null;
            }

            if (_configureProxyButton != null)
            {
                _configureProxyButton.Dispose();
                _configureProxyButton = null;
            }

            if (_createNewAccountTextField != null)
            {
                _createNewAccountTextField.Dispose();
                _createNewAccountTextField = null;
            }

            if (_emailTextField != null)
            {
                _emailTextField.Dispose();
                _emailTextField = null;
            }

            if (_errorMessageLabel != null)
            {
                _errorMessageLabel.Dispose();
                _errorMessageLabel = null;
            }

            if (_forgotPasswordTextField != null)
            {
                _forgotPasswordTextField.Dispose();
                _forgotPasswordTextField = null;
            }

            if (_hidePasswordButton != null)
            {
                _hidePasswordButton.Dispose();
                _hidePasswordButton = null;
            }

            if (_hidePasswordTextField != null)
            {
                _hidePasswordTextField.Dispose();
                _hidePasswordTextField = null;
            }

            if (_loginView != null)
            {
                _loginView.Dispose();
                _loginView = null;
            }

            if (_privacyPolicyTextField != null)
            {
                _privacyPolicyTextField.Dispose();
                _privacyPolicyTextField = null;
            }

            if (_proxyView != null)
            {
                _proxyView.Dispose();
                _proxyView = null;
            }

            if (_showPasswordButton != null)
            {
                _showPasswordButton.Dispose();
                _showPasswordButton = null;
            }

            if (_showPasswordTextField != null)
            {
                _showPasswordTextField.Dispose();
                _showPasswordTextField = null;
            }

            if (ViewLoginControls != null)
            {
                ViewLoginControls.Dispose();
                ViewLoginControls = null;
            }

            if (ViewProxySettings != null)
            {
                ViewProxySettings.Dispose();
                ViewProxySettings = null;
            }
        }
    }
}
