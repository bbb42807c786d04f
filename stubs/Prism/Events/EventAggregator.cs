// Stand-in for Prism's Prism.Events.EventAggregator (Prism is not served by the package registry).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        /// <summary>
        /// The same instance for every call with the same type.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : class, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out object existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }
}
