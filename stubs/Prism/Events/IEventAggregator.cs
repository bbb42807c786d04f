// Stand-in for Prism's Prism.Events.IEventAggregator (Prism is not served by the package registry).
namespace Prism.Events
{
    /// <summary>
    /// Hands out one event instance per event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : class, new();
    }
}
