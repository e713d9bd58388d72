namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Runs a system command
    /// </summary>
    public interface ICommandExcecuteService
    {
    }
}
