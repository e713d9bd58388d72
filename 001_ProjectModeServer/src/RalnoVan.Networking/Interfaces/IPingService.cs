namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Pings an address
    /// </summary>
    public interface IPingService
    {
    }
}
