namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Keeps the site maps of this machine
    /// </summary>
    public interface ISiteMapService
    {
    }
}
