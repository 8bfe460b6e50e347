/*
 * Lifetime scope helpers that stop every resolved IStoppable not yet stopped, and open a child
 * scope carrying the standard application registrations plus optional caller ones.
 */
using System;
using System.Linq;
using Autofac;
using Autofac.Core;
using Lanbevel.Utils.Application;
using Lanbevel.Utils.Application.Registration;

namespace Autofac
{
    public static class ILifetimeScopeExtensions
    {
        public static void Stop(this ILifetimeScope scope)
        {
            // Resolving IEnumerable yields every visible IStoppable registration, and the
            // IsStopped check skips those already stopped.
            foreach (var stoppable in scope.Resolve<System.Collections.Generic.IEnumerable<IStoppable>>().Where(s => !s.IsStopped))
            {
                stoppable.Stop();
            }
        }

        public static ILifetimeScope BeginApplicationLifetimeScope(this ILifetimeScope scope, Action<ContainerBuilder> configurationAction = null)
        {
            var result = scope.BeginLifetimeScope();

            var builder = ApplicationContainerBuilder.CreateBuilder();
            if (configurationAction != null) configurationAction(builder);
            // The standard and caller registrations are written into the new child scope's
            // registry.
            builder.Update(result.ComponentRegistry);

            return result;
        }
    }
}
