namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Tells what is known of the connected LAN
    /// </summary>
    public interface ILanInfoService
    {
    }
}
