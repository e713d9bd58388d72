namespace RalnoVan.DraneTo.Cloud.Interfaces
{
    /// <summary>
    /// Holds the topology of the connected site
    /// </summary>
    public interface ISiteTopologyService
    {
    }
}
