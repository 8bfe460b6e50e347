/*
 * Lists the concrete types registered in a component context and in every ancestor lifetime scope,
 * filtered to those assignable to a given type. Enumeration is lazy, walking the current registry
 * first and then each parent up to the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Core;

namespace Autofac
{
    public static class IComponentContextExtensions
    {
        public static IEnumerable<Type> GetRegisteredTypesAssignableTo<T>(this IComponentContext context)
        {
            var t = typeof (T);
            // Distinct drops repeats, since one limit type can appear in several registrations or
            // in both a scope and its parent.
            return Enumerable.Distinct(
                       Enumerable.Where(context.GetRegisteredTypes(),
                                        t.IsAssignableFrom));
        }

        static IEnumerable<Type> GetRegisteredTypes(this IComponentContext context)
        {
            foreach (var registration in context.ComponentRegistry.Registrations)
            {
                yield return registration.Activator.LimitType;
            }

            // Only sharing lifetime scopes expose a parent chain; any other context yields just
            // its own registrations.
            var lifetimeScope = context as ISharingLifetimeScope;
            if (lifetimeScope != null)
            {
                var parent = lifetimeScope.ParentLifetimeScope;
                while (parent != null)
                {
                    foreach (var registration in parent.ComponentRegistry.Registrations)
                    {
                        yield return registration.Activator.LimitType;
                    }

                    parent = parent.ParentLifetimeScope;
                }
            }
        }
    }
}
