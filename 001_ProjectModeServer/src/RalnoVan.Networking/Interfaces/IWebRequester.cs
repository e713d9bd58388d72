namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Sends web calls to the cloud
    /// </summary>
    public interface IWebRequester
    {
    }
}
