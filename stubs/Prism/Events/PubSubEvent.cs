// Stand-in for Prism's Prism.Events.PubSubEvent<TPayload> (Prism is not served by the package registry).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// Event with a payload. Subscribers are held by strong reference.
    /// </summary>
    public class PubSubEvent<TPayload>
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action ?? throw new ArgumentNullException(nameof(action)));
            }
        }
    }
}
