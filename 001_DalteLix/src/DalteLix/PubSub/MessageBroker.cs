/*
 * Routes struct messages from publishers to subscribers, keyed by the message's static type. Each
 * type maps to one multicast delegate, which Subscribe and Unsubscribe rebuild and store back.
 * Publish wraps the data and its sender in a MessagePayload and invokes that delegate once, so
 * handlers run in the order they were added. Subscribe returns a handle whose Dispose unsubscribes
 * the same handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DalteLix.Singleton;

using Logger = DalteLix.Debug.Logger;


namespace DalteLix.PubSub {
    public class MessageBroker : Singleton.Singleton<MessageBroker> {
        public delegate void MessageDelegate<T>(in T arg);

        /// <summary>
        /// Each value is either null or a MessageDelegate&lt;MessagePayload&lt;T&gt;&gt; for its
        /// key type T.
        /// </summary>
        private Dictionary<Type, Delegate> subscribers = new Dictionary<Type, Delegate>();
        private Logger logger = new Logger(nameof(MessageBroker));

        private class Subscription<T> : IDisposable where T : struct {
            private MessageBroker broker;
            MessageDelegate<MessagePayload<T>> subscription;

            public Subscription(MessageBroker broker, MessageDelegate<MessagePayload<T>> subscription) {
                this.broker = broker;
                this.subscription = subscription;
            }

            public void Dispose() {
                broker.Unsubscribe(subscription);
            }
        }

        public void Publish<T>(object source, in T data) where T : struct {
            var subscriptions = GetDelegateForType<T>();
            // With no handler for this type, no payload is built at all.
            if(subscriptions is null) {
                return;
            }
            MessagePayload<T> messagePayload = new MessagePayload<T>(source, data);
            subscriptions(messagePayload);
        }
        public IDisposable Subscribe<T>(MessageDelegate<MessagePayload<T>> subscription) where T : struct {
            if(subscription == null) {
                throw new ArgumentNullException(nameof(subscription));
            }
            var newSubscription = GetDelegateForType<T>();
            newSubscription += subscription;

            // Delegates are immutable, so the combined delegate made by += has to be stored back
            // here to take effect.
            subscribers[typeof(T)] = newSubscription;

            return new Subscription<T>(this, subscription);
        }

        public void Unsubscribe<T>(MessageDelegate<MessagePayload<T>> subscription) where T : struct {
            if(subscription == null) {
                throw new ArgumentNullException(nameof(subscription));
            }
            var newSubscription = GetDelegateForType<T>();
            newSubscription -= subscription;

            // Removing a handler that was never added leaves the delegate unchanged, and removing
            // the last one stores null.
            subscribers[typeof(T)] = newSubscription;
        }

        private MessageDelegate<MessagePayload<T>> GetDelegateForType<T>() where T : struct {
            if(!subscribers.TryGetValue(typeof(T), out var subscription)) {
                subscribers.Add(typeof(T), null);
            }
            return subscription as MessageDelegate<MessagePayload<T>>;
        }
    }
}
