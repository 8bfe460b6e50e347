/*
 * Delivers domain events to their subscribers asynchronously through a queue. Publish only
 * enqueues; the queue's callback later resolves the consumers for the event type and hands the
 * event to each of them. The event type is captured as the generic argument at the call site and
 * restored through reflection, because the queue stores events as plain DomainEvent.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using log4net;
using log4net.Util;
using Lanbevel.Utils.Collections.Generic;
namespace Lanbevel.Utils.Application
{
    public class EventPublisher : IEventPublisher, IDisposable
    {
        #region Fields

        /// <summary>
        /// Looked up by name once. Renaming PublishInternal would leave this null and make every
        /// delivery fail.
        /// </summary>
        private static readonly MethodInfo PublishMethod = typeof(EventPublisher).GetMethod("PublishInternal", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly IServiceDependencies services;
        private readonly ILog logger;
        private readonly DecouplingActionQueue<DomainEventInfo> eventQueue;

        private bool isDisposed;

        #endregion

        #region (De-)Construction

        public EventPublisher(IServiceDependencies services, ILog logger)
        {
            this.services = services;
            this.logger = logger;

            eventQueue = new DecouplingActionQueue<DomainEventInfo>(PublishCallback, GetType().Name);
        }

        #endregion

        #region Methods

        public void Publish<TEvent>(TEvent domainEvent) where TEvent : DomainEvent
        {
            var info = new DomainEventInfo
                       {
                           Event = domainEvent,
                           EventType = typeof(TEvent)
                       };
            eventQueue.Enqueue(info);
        }

        private void PublishCallback(DomainEventInfo info)
        {
            logger.DebugFormatExt("Publish event async '{0}'", info.EventType.Name);
            // MakeGenericMethod rebuilds PublishInternal<EventType> so that subscriptions are
            // resolved for the recorded type.
            PublishMethod.MakeGenericMethod(info.EventType).Invoke(this, new object[] { info.Event });
        }

        private void PublishInternal<TEvent>(TEvent domainEvent) where TEvent : DomainEvent
        {
            logger.DebugFormatExt("Publish event '{0}'", typeof(TEvent).Name);
            // ToList takes the full set of consumers before any of them is called.
            services.SubscriptionService.GetSubscriptions<TEvent>().ToList().ForEach(consumer => PublishToConsumer(consumer, domainEvent));
        }

        private void PublishToConsumer<TEvent>(IEventConsumer<TEvent> consumer, TEvent domainEvent) where TEvent : DomainEvent
        {
            try
            {
                consumer.Handle(domainEvent);
            }
            catch (Exception e)
            {
                // A failing consumer is logged and skipped, so the remaining consumers still
                // receive the event.
                logger.Error(string.Format("Error publishing event '{0}' to consumer '{1}'", typeof(TEvent).Name, consumer.GetType().Name), e);
            }
            finally
            {
                // The publisher owns each resolved consumer and disposes it after its single
                // delivery, whether or not Handle threw.
                var disposable = consumer as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    eventQueue.Dispose();
                }

                isDisposed = true;
            }
        }
        #endregion

        #region helper classes
        private class DomainEventInfo
        {
            public DomainEvent Event { get; set; }
            public Type EventType { get; set; }
        }

        public interface IServiceDependencies
        {
            IEventSubscriptionService SubscriptionService { get; }
        }
        #endregion
    }
}
