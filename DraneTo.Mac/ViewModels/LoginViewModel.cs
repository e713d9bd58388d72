/*
 * Validates an email address, signs the user in through the imported authentication service and
 * turns the signed-in user into a product bootstrapper. It keeps the user, the bootstrapper and
 * the last error text for the login window to read after each attempt. The remaining methods build
 * fixed link and button texts with Utilities.
 */
using System;
using System.ComponentModel.Composition;
using System.Security;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using RalnoVan.Infrastructure;
using RalnoVan.Provisioning.Models;
using RalnoVan.Provisioning.Services;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac.ViewModels
{
    /// <summary>
    /// Signs the user in through the authentication service and keeps the result for the login window
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public class LoginViewModel
    {
        #region Member Variables
        private const string CONNECTION_FAILED_MESSAGE = "The sign-in server could not be reached.";

        private static readonly Regex itsEmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        [Import]
        private AuthenticationService<User> itsAuthenticationService;
        #endregion

        #region Properties
        public User ItsUser { get; private set; }

        /// <summary>
        /// The bootstrapper of the product the signed-in user gets
        /// </summary>
        public BaseBootstrapper ItsProduct { get; private set; }

        public string LastMessage { get; private set; }
        #endregion

        #region Methods
        public bool IsValidEmail(string email)
        {
            // Null returns false before the regex runs; the regex is never given null.
            return email != null && itsEmailRegex.IsMatch(email);
        }

        /// <summary>
        /// Returns true only when sign-in succeeds and a bootstrapper is created.
        /// AuthenticationException becomes false with LastMessage set; any other exception
        /// propagates to the caller.
        /// </summary>
        public async Task<bool> AttemptLoginAsync(string email, SecureString password)
        {
            try
            {
                // ItsUser is set before the bootstrapper is made, so if CreateBootstrapper returns
                // null, the user stays set while the method returns false.
                ItsUser = await itsAuthenticationService.SignInAsync(email, password);
                ItsProduct = new UserInfoHandler { ItsUser = ItsUser }.CreateBootstrapper();
                // A success clears any message left by an earlier failed attempt.
                LastMessage = null;
                return ItsProduct != null;
            }
            catch (AuthenticationException exception)
            {
                // An exception with an empty message is shown as the connection-failed text.
                LastMessage = string.IsNullOrEmpty(exception.Message) ? CONNECTION_FAILED_MESSAGE : exception.Message;
                return false;
            }
        }

        public NSAttributedString GetForgotPasswordAttributesString()
        {
            return Utilities.GetFontAttributedText("Forgot password?", 12);
        }

        public NSAttributedString GetPrivacyMessageAttributedString()
        {
            return Utilities.GetFontAttributedText("By signing in you agree to the privacy policy.", 11);
        }

        public NSAttributedString GetConfigureButtonTittleAttributes()
        {
            return Utilities.GetFontAttributedText("Configure proxy", 12);
        }
        #endregion
    }
}
