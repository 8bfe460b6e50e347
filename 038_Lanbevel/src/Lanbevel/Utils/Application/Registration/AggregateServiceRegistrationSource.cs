/*
 * Autofac registration source that supplies a registration on demand for any interface service the
 * given predicate accepts, backed by the type AggregateServiceGenerator emits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Autofac.Core;
using Autofac.Core.Activators.Delegate;
using Autofac.Core.Lifetime;
using Autofac.Core.Registration;
using log4net;

namespace Lanbevel.Utils.Application.Registration
{
    public class AggregateServiceRegistrationSource : IRegistrationSource
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AggregateServiceRegistrationSource));
        private readonly Func<Type, bool> isAggregateService;

        public AggregateServiceRegistrationSource(Func<Type, bool> isAggregateService)
        {
            this.isAggregateService = isAggregateService;
        }

        public bool IsAdapterForIndividualComponents => false;

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "By design of autofac that way")]
        public IEnumerable<IComponentRegistration> RegistrationsFor(Service service,
            Func<Service, IEnumerable<IComponentRegistration>> registrationAccessor)
        {
            // Only typed services on interfaces that pass the predicate get a registration; any
            // other service yields nothing, leaving it to other sources.
            var serviceWithType = service as IServiceWithType;
            if (serviceWithType == null)
                yield break;

            var type = serviceWithType.ServiceType;
            if (!type.IsInterface)
                yield break;

            if (!isAggregateService(type))
                yield break;

            // The factory is looked up on each activation, so the type is generated on the first
            // resolve rather than when the registration is made; failures are logged and rethrown.
            Func<IComponentContext, object> fn = ctx =>
            {
                try
                {
                    return AggregateServiceGenerator.GetFactory(type)(ctx);
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to get factory", ex);
                    throw;
                }
            };

            // Each resolve creates a new instance (InstanceSharing.None) owned and disposed by the
            // current lifetime scope; the registration exposes only the requested service.
            yield return new ComponentRegistration(
                Guid.NewGuid(), new DelegateActivator(type,
                    (ctx, args) => fn(ctx)), new CurrentScopeLifetime(), InstanceSharing.None,
                InstanceOwnership.OwnedByLifetimeScope, new[] { service }, new Dictionary<string, object>());
        }
    }
}
