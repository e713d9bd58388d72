using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace RalnoVan.Infrastructure.Events
{
    /// <summary>
    /// Event aggregator shared by every part of the application
    /// </summary>
    [Export(typeof(IEventAggregator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EventAggregator : IEventAggregator
    {
        #region Member Variables
        /// <summary>
        /// This holds one instance per event type, made on first request. The lock covers both the
        /// lookup and the insert, so two threads never create two instances.
        /// </summary>
        private readonly Dictionary<Type, IEventBase> itsEvents = new Dictionary<Type, IEventBase>();
        #endregion

        #region Properties
        /// <summary>
        /// Runs an action on the UI thread; set by the host. Where none is set the action runs inline.
        /// </summary>
        public static Action<Action> ItsUIDispatcher { get; set; }
        #endregion

        #region Methods
        public TEventType GetEvent<TEventType>() where TEventType : IEventBase, new()
        {
            lock (itsEvents)
            {
                if (!itsEvents.TryGetValue(typeof(TEventType), out IEventBase existing))
                {
                    existing = new TEventType();
                    itsEvents[typeof(TEventType)] = existing;
                }
                // The key is typeof(TEventType), so this cast always holds.
                return (TEventType)existing;
            }
        }
        #endregion
    }
}
