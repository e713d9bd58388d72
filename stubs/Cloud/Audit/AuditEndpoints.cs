// Stand-in for the DraneTo cloud's audit calls: the speed test, the caller's address, and snapshots whose issues are
// counted from the posted data against the thresholds it carries (the team's, as the app read them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using DraneTo.Cloud.Stub.SignIn;

namespace DraneTo.Cloud.Stub.Audit
{
    /// <summary>
    /// With a Bearer token of /auth/token: GET /speedtest/download?bytes=N (random bytes), POST /speedtest/upload (answers the byte count),
    /// GET /ip (the caller's address), POST /sites/{siteId}/snapshots → {ItsIssuesDetected, ItsSiteVisitUrl}
    /// </summary>
    public static class AuditEndpoints
    {
        private const int MaxDownloadBytes = 50_000_000;
        private static int itsVisitCount;

        public static void Map(WebApplication app, TokenIssuer issuer)
        {
            var group = app.MapGroup("/").AddEndpointFilter(async (context, next) =>
                Authorized(context.HttpContext.Request, issuer) ? await next(context)
                    : Results.Json(new { message = SignInEndpoints.InvalidTokenMessage }, statusCode: StatusCodes.Status401Unauthorized));

            group.MapGet("/speedtest/download", (int? bytes) =>
            {
                var data = new byte[Math.Clamp(bytes ?? 0, 0, MaxDownloadBytes)];
                Random.Shared.NextBytes(data);
                return Results.Bytes(data, "application/octet-stream");
            });

            group.MapPost("/speedtest/upload", async (HttpRequest request) =>
            {
                long count = 0;
                var buffer = new byte[81920];
                for (int read; (read = await request.Body.ReadAsync(buffer)) > 0;)
                {
                    count += read;
                }
                return Results.Json(count);
            });

            group.MapGet("/ip", (HttpContext context) => Results.Json(context.Connection.RemoteIpAddress?.MapToIPv4().ToString()));

            group.MapPost("/sites/{siteId}/snapshots", (long siteId, Snapshot snapshot, HttpRequest request) =>
            {
                var audit = snapshot?.ItsAuditResult;
                int issues = (audit?.ItsGatewayTestSuccessFlag == false ? 1 : 0)
                    + (audit?.ItsSiteStatuses?.Count(site => !site.ItsSiteReachableFlag) ?? 0)
                    + (snapshot?.ItsRssi < snapshot?.ItsTestThresholds?.ItsMinimumSignal ? 1 : 0)
                    + (audit?.ItsAvailableBandwidth?.ItsUploadSpeed < audit?.ItsRequiredBandwidth?.ItsUploadSpeed ? 1 : 0)
                    + (audit?.ItsAvailableBandwidth?.ItsDownloadSpeed < audit?.ItsRequiredBandwidth?.ItsDownloadSpeed ? 1 : 0);
                string url = $"{request.Scheme}://{request.Host}/sites/{siteId}/visits/{Interlocked.Increment(ref itsVisitCount)}";
                return Results.Json(new { ItsIssuesDetected = issues, ItsSiteVisitUrl = url });
            });
        }

        private static bool Authorized(HttpRequest request, TokenIssuer issuer)
        {
            string header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) &&
                   issuer.Validate(header.Substring(7).Trim(), $"{request.Scheme}://{request.Host}") != null;
        }

        public record Snapshot(AuditData ItsAuditResult, int? ItsRssi, Thresholds ItsTestThresholds);

        public record AuditData(bool? ItsGatewayTestSuccessFlag, List<SiteData> ItsSiteStatuses, Speeds ItsAvailableBandwidth, Speeds ItsRequiredBandwidth);

        public record SiteData(bool ItsSiteReachableFlag);

        public record Speeds(double? ItsUploadSpeed, double? ItsDownloadSpeed);

        public record Thresholds(double? ItsMinimumSignal);
    }
}
