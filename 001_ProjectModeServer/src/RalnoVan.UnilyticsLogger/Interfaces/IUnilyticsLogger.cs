namespace RalnoVan.UnilyticsLogger.Interfaces
{
    /// <summary>
    /// Logs usage events to the analytics service
    /// </summary>
    public interface IUnilyticsLogger
    {
    }
}
