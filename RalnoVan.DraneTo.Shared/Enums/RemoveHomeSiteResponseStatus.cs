/*
 * Result of removing a home site: ok or unauthenticated.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
    public enum RemoveHomeSiteResponseStatus
    {
        Ok,
        Unauthenticated
    }
}
