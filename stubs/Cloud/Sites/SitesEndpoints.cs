// Stand-in for the DraneTo cloud's team settings, sites and subscription calls: each team's "settings" and "sites" in accounts.json, changes kept in memory.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using DraneTo.Cloud.Stub.SignIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DraneTo.Cloud.Stub.Sites
{
    /// <summary>
    /// GET /teams/{id}/settings → {ItsTestCriteria: {ItsTestThresholds: {ItsMinimumSignal, ItsMinimumSecurity}}};
    /// GET /teams/{id}/sites → [{ItsSiteId, ItsSiteName, ItsSiteType}];
    /// GET /teams/{id}/subscription → {ItsOffering (the token's, for the team), ItsCanCreateHomeSite (false while the team has a HOME site)};
    /// POST /sites/home?teamId={id} {ItsSiteName} → makes the team's HOME site and answers it (409 when it has one);
    /// DELETE /sites/home?teamId={id} → removes the team's HOME site and answers it, or null (no teamId: the caller's first team with one).
    /// Each needs a Bearer token from this server: 401 without a valid one, 404 for a team not the caller's.
    /// </summary>
    public static class SitesEndpoints
    {
        #region Methods

        public static void Map(WebApplication app, string accountsFile, TokenIssuer issuer)
        {
            var accounts = JsonNode.Parse(File.ReadAllText(accountsFile), null,
                new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })["accounts"].AsArray();
            var gate = new object();

            IResult Answer(HttpRequest http, long? teamId, Func<JsonNode, JwtSecurityToken, IResult> answer)
            {
                string header = http.Headers.Authorization.ToString();
                var jwt = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                    ? issuer.Validate(header.Substring(7).Trim(), $"{http.Scheme}://{http.Host}")
                    : null;
                if (jwt == null)
                {
                    return Results.Json(new { message = SignInEndpoints.InvalidTokenMessage }, statusCode: StatusCodes.Status401Unauthorized);
                }
                lock (gate)
                {
                    var teams = accounts.FirstOrDefault(a => a?["id"]?.ToString() == jwt.Subject)?["teams"]?.AsArray();
                    var team = teamId != null
                        ? teams?.FirstOrDefault(t => (long?)t?["id"] == teamId)
                        : teams?.FirstOrDefault(t => HomeSite(t) != null) ?? teams?.FirstOrDefault();
                    return team == null ? Results.NotFound(new { message = "No such team." }) : answer(team, jwt);
                }
            }

            app.MapGet("/teams/{id:long}/settings", (long id, HttpRequest http) => Answer(http, id, (team, jwt) => Json(team["settings"])));
            app.MapGet("/teams/{id:long}/sites", (long id, HttpRequest http) => Answer(http, id, (team, jwt) => Json(team["sites"] ?? new JsonArray())));
            app.MapGet("/teams/{id:long}/subscription", (long id, HttpRequest http) => Answer(http, id, (team, jwt) => Json(new JsonObject
            {
                ["ItsOffering"] = OfferingOf(jwt, id),
                ["ItsCanCreateHomeSite"] = HomeSite(team) == null
            })));
            app.MapPost("/sites/home", async (long? teamId, HttpRequest http) =>
            {
                string text = await new StreamReader(http.Body).ReadToEndAsync();
                string name = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text)?["ItsSiteName"]?.ToString();
                return Answer(http, teamId, (team, jwt) =>
                {
                    if (HomeSite(team) != null)
                    {
                        return Results.Conflict(new { message = "The team has a home site." });
                    }
                    long id = accounts.SelectMany(a => a["teams"].AsArray()).SelectMany(t => t["sites"]?.AsArray() ?? new JsonArray())
                        .Select(site => (long)site["ItsSiteId"]).DefaultIfEmpty(1000).Max() + 1;
                    var site = new JsonObject { ["ItsSiteId"] = id, ["ItsSiteName"] = name ?? "Home", ["ItsSiteType"] = "HOME" };
                    (team["sites"] ??= new JsonArray()).AsArray().Add(site);
                    return Json(site);
                });
            });
            app.MapDelete("/sites/home", (long? teamId, HttpRequest http) => Answer(http, teamId, (team, jwt) =>
            {
                var site = HomeSite(team);
                team["sites"]?.AsArray().Remove(site);
                return Json(site);
            }));
        }

        private static IResult Json(JsonNode node)
        {
            return Results.Content(node?.ToJsonString() ?? "null", "application/json");
        }

        private static JsonNode HomeSite(JsonNode team)
        {
            return team?["sites"]?.AsArray().FirstOrDefault(s => s?["ItsSiteType"]?.ToString() == "HOME");
        }

        /// <summary>
        /// The team's offering as the token holds it (a JSON claim "teams", whole or one claim per team)
        /// </summary>
        private static string OfferingOf(JwtSecurityToken jwt, long teamId)
        {
            foreach (var claim in jwt.Claims.Where(c => c.Type == "teams"))
            {
                var value = JsonNode.Parse(claim.Value);
                var team = (value as JsonArray ?? new JsonArray(value)).FirstOrDefault(t => (long?)t?["id"] == teamId);
                if (team != null)
                {
                    return team["offering"]?.ToString();
                }
            }
            return null;
        }

        #endregion
    }
}
