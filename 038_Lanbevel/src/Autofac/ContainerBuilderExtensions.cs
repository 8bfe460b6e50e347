/*
 * Extension methods on Autofac's ContainerBuilder that register application parts under shared
 * service types. They cover console settings, startables, stoppables, command-line options, a
 * log4net module, an aggregate-service source and MEF parts found in a directory. Each typed
 * helper returns the registration builder so callers can chain more configuration.
 */
using System;
using System.IO;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Integration.Mef;
using Lanbevel.Utils.Application;
using Lanbevel.Utils.Application.Console;
using Lanbevel.Utils.Application.Registration;

namespace Autofac
{
    public static class ContainerBuilderExtensions
    {
        public static IRegistrationBuilder<TSettings, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterConsoleSettings<TSettings>
            (this ContainerBuilder builder) where TSettings: ConsoleSettings
        {
            // Exposed only as ConsoleSettings, not as TSettings itself, and kept as a single
            // instance so every consumer shares one settings object.
            return builder.RegisterType<TSettings>().As<ConsoleSettings>().SingleInstance();
        }

        public static void RegisterLog4netModule(this ContainerBuilder builder)
        {
            builder.RegisterModule<Log4netModule>();
        }

        public static void RegisterServiceDependenciesSource(this ContainerBuilder builder)
        {
            // The predicate limits this source to public nested types named exactly
            // IServiceDependencies.
            builder.RegisterSource(
                new AggregateServiceRegistrationSource(
                    t => t.IsNestedPublic && t.Name == "IServiceDependencies"));
        }

        public static IRegistrationBuilder<TStartable, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterStartable<TStartable>
            (this ContainerBuilder builder, bool singleInstance = false) where TStartable: IStartable
        {
            var result = builder.RegisterType<TStartable>().As<IStartable>();
            // Otherwise the registration keeps Autofac's default per-dependency lifetime, giving a
            // new instance on each resolve.
            if (singleInstance) result.SingleInstance();
            return result;
        }

        public static IRegistrationBuilder<TOptions, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterCommandLineOptions<TOptions>
            (this ContainerBuilder builder) where TOptions: ICommandLineOptions
        {
            // Exposed only as ICommandLineOptions, with the default per-dependency lifetime.
            return builder.RegisterType<TOptions>().As<ICommandLineOptions>();
        }

        public static IRegistrationBuilder<TStoppable, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterStoppable<TStoppable>
            (this ContainerBuilder builder) where TStoppable: IStoppable
        {
            // Exposed only as IStoppable, which lets the lifetime scope Stop extension find it
            // through IEnumerable<IStoppable>.
            return builder.RegisterType<TStoppable>().As<IStoppable>();
        }

        public static void RegisterDirectoryCatalog(this ContainerBuilder builder, string searchPattern, string partsPath = null)
        {
            // A relative partsPath such as "plugins" becomes BaseDirectory\plugins, and an
            // absolute one is used as is. Null, empty or whitespace means the base directory
            // itself.
            var path = String.IsNullOrWhiteSpace(partsPath)
                           ? AppDomain.CurrentDomain.BaseDirectory
                           : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, partsPath);

            // A missing directory is skipped, so no catalog is registered for it.
            if (Directory.Exists(path))
            {
                var catalog = new System.ComponentModel.Composition.Hosting.DirectoryCatalog(path, searchPattern);
                builder.RegisterComposablePartCatalog(catalog);
            }
        }
    }
}
