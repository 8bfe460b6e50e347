/*
 * Finds the subscribers for an event type by resolving every IEventConsumer<TEvent> registration
 * from an injected Autofac lifetime scope.
 */
using System.Collections.Generic;
using Autofac;
using log4net;
using log4net.Util;
namespace Lanbevel.Utils.Application
{
    public class EventSubscriptions : IEventSubscriptionService
    {
        #region Fields
        private readonly IServiceDependencies services;
        private readonly ILog logger;
        #endregion

        #region (De-)Construction

        public EventSubscriptions(IServiceDependencies services, ILog logger)
        {
            this.services = services;
            this.logger = logger;
        }

        #endregion

        #region Methods

        public IEnumerable<IEventConsumer<TEvent>> GetSubscriptions<TEvent>() where TEvent : DomainEvent
        {
            logger.DebugFormatExt("Get subscription for event '{0}'", typeof(TEvent).Name);
            // Resolution happens on each call. Autofac returns an empty sequence when nothing is
            // registered, so an event without consumers is simply delivered to nobody.
            return services.Scope.Resolve<IEnumerable<IEventConsumer<TEvent>>>();
        }
        #endregion

        #region Helper classes
        public interface IServiceDependencies
        {
            ILifetimeScope Scope { get; }
        }
        #endregion
    }
}
