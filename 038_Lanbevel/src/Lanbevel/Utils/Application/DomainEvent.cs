/*
 * Abstract base for every event that EventPublisher queues and delivers to IEventConsumer
 * subscribers.
 */
namespace Lanbevel.Utils.Application
{
    public abstract class DomainEvent
    {
        protected DomainEvent()
        {
        }
    }
}
