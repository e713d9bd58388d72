namespace RalnoVan.Infrastructure.Events
{
    /// <summary>
    /// Hands out the one instance of each event type, through which publishers and subscribers meet
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Repeated calls with the same type answer the same instance, created with its
        /// parameterless constructor.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : IEventBase, new();
    }

    /// <summary>
    /// Marker of the events the aggregator hands out
    /// </summary>
    public interface IEventBase
    {
    }
}
