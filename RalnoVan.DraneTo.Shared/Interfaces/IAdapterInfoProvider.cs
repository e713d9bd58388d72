/*
 * Contract for obtaining a network adapter's name as a string.
 */
namespace RalnoVan.DraneTo.Shared.Interfaces
{
    public interface IAdapterInfoProvider
    {
        string GetAdapterName();
    }
}
