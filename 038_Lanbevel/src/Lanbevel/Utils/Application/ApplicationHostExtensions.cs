/*
 * Runs a callback on each registered application module of a given type. The modules are resolved
 * from the host's root Autofac scope, and each call is isolated so that one module's exception
 * does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
namespace Lanbevel.Utils.Application
{
    public static class ApplicationHostExtensions
    {
        public static void PerformModulesAction<TModule>(this IApplicationHost host, Action<TModule> action, Action<TModule, Exception> onError = null) where TModule : IApplicationModule
        {
            // Resolves all IApplicationModule registrations and keeps those assignable to TModule.
            // With none, the loop does nothing.
            IEnumerable<TModule> modules = host.RootScope.Resolve<IEnumerable<IApplicationModule>>().OfType<TModule>();
            foreach (var module in modules)
            {
                try
                {
                    action(module);
                }
                catch (Exception e)
                {
                    // Without an onError handler the exception is swallowed silently. An exception
                    // thrown by onError itself propagates and ends the loop.
                    if (onError != null)
                    {
                        onError(module, e);
                    }
                }
            }
        }

        public static void PerformModulesFunction<TModule>(this IApplicationHost host, Func<TModule, bool> fn, Action<TModule, Exception> onError = null) where TModule : IApplicationModule
        {
            IEnumerable<TModule> modules = host.RootScope.Resolve<IEnumerable<IApplicationModule>>().OfType<TModule>();
            foreach (var module in modules)
            {
                try
                {
                    // Returning true stops the walk and skips later modules. A module that throws
                    // counts as false, so the next one still runs.
                    if (fn(module))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    if (onError != null)
                    {
                        onError(module, e);
                    }
                }
            }
        }
    }
}
