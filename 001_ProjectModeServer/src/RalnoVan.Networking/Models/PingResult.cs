namespace RalnoVan.Networking.Models
{
    /// <summary>
    /// The result of pinging an address
    /// </summary>
    public class PingResult
    {
    }
}
