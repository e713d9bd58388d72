/*
 * Carries a payload of type T from publishers to subscribers. Subscribe and SubscribeOnUIThread
 * both go through Add, which stores the action, the optional filter and the thread choice under a
 * new token. Unsubscribe removes the subscription by that token. Publish copies the list under the
 * lock and then runs each matching action outside it, so a handler may subscribe or unsubscribe
 * while a publish is running without changing which handlers that publish runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalnoVan.Infrastructure.Events
{
    /// <summary>
    /// An event carrying a payload of type T from its publishers to its subscribers
    /// </summary>
    public class BaseEvent<T> : IEventBase
    {
        #region Member Variables
        private readonly List<Subscription> itsSubscriptions = new List<Subscription>();
        #endregion

        #region Methods
        public SubscriptionToken Subscribe(Action<T> action, bool keepSubscriberReferenceAlive = false, Predicate<T> filter = null)
        {
            return Add(action, filter, false);
        }

        public SubscriptionToken SubscribeOnUIThread(Action<T> action, bool keepSubscriberReferenceAlive = false, Predicate<T> filter = null)
        {
            return Add(action, filter, true);
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (itsSubscriptions)
            {
                // Tokens are compared by reference, and each Add creates a new one, so this
                // removes just that subscription. An unknown token removes nothing.
                itsSubscriptions.RemoveAll(s => s.ItsToken == token);
            }
        }

        public void Publish(T payload)
        {
            Subscription[] subscriptions;
            lock (itsSubscriptions)
            {
                // Copying lets handlers run without holding the lock and keeps the list from
                // changing under the loop.
                subscriptions = itsSubscriptions.ToArray();
            }
            // A null filter accepts every payload. The filter runs on the publishing thread, even
            // for UI subscriptions.
            foreach (Subscription subscription in subscriptions.Where(s => s.ItsFilter == null || s.ItsFilter(payload)))
            {
                // With no dispatcher set, UI subscriptions run inline on the publishing thread,
                // like the others.
                Action<Action> dispatcher = EventAggregator.ItsUIDispatcher;
                if (subscription.ItsOnUIThreadFlag && dispatcher != null)
                {
                    dispatcher(() => subscription.ItsAction(payload));
                }
                else
                {
                    // An exception from a handler stops the handlers after it in this publish.
                    subscription.ItsAction(payload);
                }
            }
        }

        private SubscriptionToken Add(Action<T> action, Predicate<T> filter, bool onUIThread)
        {
            var subscription = new Subscription { ItsAction = action, ItsFilter = filter, ItsOnUIThreadFlag = onUIThread, ItsToken = new SubscriptionToken() };
            lock (itsSubscriptions)
            {
                itsSubscriptions.Add(subscription);
            }
            return subscription.ItsToken;
        }
        #endregion

        private class Subscription
        {
            public Action<T> ItsAction;
            public Predicate<T> ItsFilter;
            public bool ItsOnUIThreadFlag;
            public SubscriptionToken ItsToken;
        }
    }
}
