// Stand-in for the sign-in server. POST /test/subscription answers only when the server was started with --test-mode.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DraneTo.Cloud.Stub.SignIn
{
    /// <summary>
    /// POST /auth/token {email, password, clientId?} → {token} or 401 {message};
    /// POST /auth/refresh {token} → {token} or 401 {message};
    /// POST /test/subscription {email, offering, days, teamId?, term?} (test mode only) → the team
    /// </summary>
    public static class SignInEndpoints
    {
        #region Constants

        public const string WrongCredentialsMessage = "The e-mail or password is incorrect.";
        public const string InvalidTokenMessage = "The token is not valid or has expired.";

        #endregion

        #region Methods

        public static void Map(WebApplication app, AccountStore accounts, TokenIssuer issuer, bool testMode)
        {
            app.MapPost("/auth/token", (SignInRequest request, HttpRequest http) =>
            {
                var account = accounts.SignIn(request?.Email, request?.Password);
                return account == null
                    ? Results.Json(new { message = WrongCredentialsMessage }, statusCode: StatusCodes.Status401Unauthorized)
                    : Results.Json(new { token = issuer.Issue(account, IssuerOf(http), request.ClientId) });
            });

            app.MapPost("/auth/refresh", (RefreshRequest request, HttpRequest http) =>
            {
                var old = string.IsNullOrEmpty(request?.Token) ? null : issuer.Validate(request.Token, IssuerOf(http));
                var account = old != null && int.TryParse(old.Subject, out int id) ? accounts.Find(id) : null;
                return account == null
                    ? Results.Json(new { message = InvalidTokenMessage }, statusCode: StatusCodes.Status401Unauthorized)
                    : Results.Json(new { token = issuer.Issue(account, IssuerOf(http), old.Audiences.FirstOrDefault()) });
            });

            app.MapPost("/test/subscription", (SubscriptionRequest request) =>
            {
                if (!testMode)
                {
                    return Results.NotFound();
                }
                var team = accounts.SetSubscription(request?.Email, request?.TeamId, request?.Offering ?? "Signifi", request?.Term ?? "Monthly", request?.Days ?? 30);
                return team == null ? Results.NotFound(new { message = "No such account or team." }) : Results.Json(team);
            });
        }

        /// <summary>
        /// The issuer of this server's tokens: the scheme, host and port it was called at
        /// </summary>
        private static string IssuerOf(HttpRequest request)
        {
            return $"{request.Scheme}://{request.Host}";
        }

        #endregion

        #region Types

        public record SignInRequest(string Email, string Password, string ClientId);

        public record RefreshRequest(string Token);

        public record SubscriptionRequest(string Email, string Offering, int? Days, long? TeamId, string Term);

        #endregion
    }
}
