/*
 * Exercises EventAggregator directly: one event object per event type, filtered subscriptions,
 * unsubscribing by token, and UI-thread delivery through the static ItsUIDispatcher hook.
 */
using System;
using System.Collections.Generic;
using RalnoVan.Infrastructure.Events;
using Xunit;

namespace DraneTo.Tests
{
    public class EventAggregatorTests
    {
        private class NumberEvent : BaseEvent<int> { }

        [Fact]
        public void OneEventPerTypeDeliversThroughFilterUntilUnsubscribed()
        {
            var aggregator = new EventAggregator();
            var received = new List<int>();
            // The filter n > 1 drops 1, so only 2 arrives. 3 is published after Unsubscribe and
            // never arrives either.
            SubscriptionToken token = aggregator.GetEvent<NumberEvent>().Subscribe(received.Add, true, n => n > 1);

            aggregator.GetEvent<NumberEvent>().Publish(1);
            aggregator.GetEvent<NumberEvent>().Publish(2);
            aggregator.GetEvent<NumberEvent>().Unsubscribe(token);
            aggregator.GetEvent<NumberEvent>().Publish(3);

            Assert.Same(aggregator.GetEvent<NumberEvent>(), aggregator.GetEvent<NumberEvent>());
            Assert.Equal(new[] { 2 }, received);
        }

        [Fact]
        public void SubscribeOnUIThreadGoesThroughTheDispatcher()
        {
            var aggregator = new EventAggregator();
            var dispatched = new List<Action>();
            int received = 0;
            aggregator.GetEvent<NumberEvent>().SubscribeOnUIThread(n => received = n);
            // Set after subscribing. Publish then only queues the call in dispatched, and running
            // the queue delivers 5.
            EventAggregator.ItsUIDispatcher = dispatched.Add;
            try
            {
                aggregator.GetEvent<NumberEvent>().Publish(5);
                Assert.Equal(0, received);
                dispatched.ForEach(action => action());
                Assert.Equal(5, received);
            }
            finally
            {
                // The dispatcher is static, so it is cleared even when the test fails; otherwise
                // later tests would still queue their calls.
                EventAggregator.ItsUIDispatcher = null;
            }
        }
    }
}
