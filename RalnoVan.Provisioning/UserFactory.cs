/*
 * Builds a user object from a JWT's claims. The id, name and e-mail come from single claims, and
 * the teams come from one or more JSON claims, each JSON object becoming a Team with its
 * subscription. FromToken drives the helpers: ReadTeams parses the team claims, ToTeam maps one
 * object, and ToUtc turns its expiration into UTC. A team claim that fails to parse is logged and
 * the loop moves on to the next claim.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.Provisioning
{
    /// <summary>
    /// Makes a user from the claims of a sign-in server's token
    /// </summary>
    public class UserFactory<TUser> where TUser : User, new()
    {
        #region Methods

        /// <summary>
        /// The authenticated user the token describes, with the first team selected;
        /// a signed-out user (not authenticated) when the token is null
        /// </summary>
        public TUser FromToken(JwtSecurityToken token)
        {
            var user = new TUser();
            if (token == null)
            {
                // The fresh TUser is returned without any claims copied and without the
                // authenticated flag being set here.
                return user;
            }

            // A missing or non-numeric id claim gives 0 rather than an exception, for example
            // "abc" or a value beyond the int range.
            user.ItsUserId = int.TryParse(ClaimValue(token, ProvisioningClaimNames.UserId), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id) ? id : 0;
            user.ItsFullName = ClaimValue(token, ProvisioningClaimNames.FullName);
            user.ItsEmail = ClaimValue(token, ProvisioningClaimNames.Email);
            user.ItsTeams = ReadTeams(token);
            // Null when the token carries no readable team; otherwise the first team read, in
            // claim order.
            user.ItsSelectedTeam = user.ItsTeams.FirstOrDefault();
            user.ItsAuthenticatedFlag = true;
            return user;
        }

        private static string ClaimValue(JwtSecurityToken token, string type)
        {
            // The first claim of the given type wins; a missing claim gives null.
            return token.Claims.FirstOrDefault(claim => claim.Type == type)?.Value;
        }

        private static List<Team> ReadTeams(JwtSecurityToken token)
        {
            // A JSON array claim comes out of the token either whole or one claim per element.
            var teams = new List<Team>();
            // Each claim of the teams type is parsed on its own. For example, one claim
            // "[{...},{...}]" gives two teams, and two claims "{...}" give one each.
            foreach (var claim in token.Claims.Where(c => c.Type == ProvisioningClaimNames.Teams))
            {
                try
                {
                    JToken value = JToken.Parse(claim.Value);
                    // A non-array value is treated as a one-element sequence, and OfType drops
                    // strings, numbers and other items that are not objects.
                    IEnumerable<JToken> items = value is JArray array ? array : new[] { value };
                    teams.AddRange(items.OfType<JObject>().Select(ToTeam));
                }
                catch (Exception exception) when (exception is JsonException || exception is FormatException || exception is OverflowException)
                {
                    Debug.WriteLine($"UserFactory could not read a team claim: {exception.Message}");
                }
            }
            return teams;
        }

        private static Team ToTeam(JObject json)
        {
            // An id that is not an unsigned 32-bit number makes the conversion throw, for example
            // FormatException for "x" or OverflowException for -1, and ReadTeams catches both.
            return new Team
            {
                ItsId = json.Value<uint>("id"),
                ItsName = json.Value<string>("name"),
                ItsSubscription = new Subscription
                {
                    ItsOffering = json.Value<string>("offering"),
                    ItsTermString = json.Value<string>("term"),
                    ItsExpirationDate = ToUtc(json["expiration"])
                }
            };
        }

        private static DateTime? ToUtc(JToken value)
        {
            // A missing key or a JSON null means the subscription has no expiration.
            if (value == null || value.Type == JTokenType.Null)
            {
                return null;
            }
            // Json.NET may already have parsed a date string into a Date token; ToUniversalTime
            // treats a value of Unspecified kind as local time.
            if (value.Type == JTokenType.Date)
            {
                return value.Value<DateTime>().ToUniversalTime();
            }
            // A string with no offset is read as UTC, and one with an offset is converted to UTC.
            // An unparsable string throws FormatException, which ReadTeams catches.
            return DateTime.Parse(value.Value<string>(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        #endregion
    }
}
