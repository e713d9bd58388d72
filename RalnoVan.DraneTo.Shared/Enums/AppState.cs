/*
 * Lists the application's screens and flows, from authentication to permissions.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
    public enum AppState
    {
        Authenticate,
        WiFiAudit,
        LiveStats,
        About,
        SelectSiteType,
        ReplaceHomeSite,
        LocationPermission
    }
}
