/*
 * Whether a scan was started manually or automatically.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
    public enum ScanType
    {
        Manual,
        Automatic
    }
}
