/*
 * Which variant of the replace-home-site view to show.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
    public enum ReplaceHomeSiteViewState
    {
        ReplaceExistingHomeSite,
        SiteLimitReached,
        RefreshSite
    }
}
