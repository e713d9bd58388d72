namespace RalnoVan.DraneTo.Cloud.Interfaces
{
    /// <summary>
    /// Translates the network topology to the site survey request format
    /// </summary>
    public interface INetworkTopologyTranslationService
    {
    }
}
