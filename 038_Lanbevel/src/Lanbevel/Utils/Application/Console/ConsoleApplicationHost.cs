/*
 * Starts a ConsoleApplication subclass in a new host. It can first register a single shared
 * ConsoleLoop, which is what turns on the application's loop mode, and it can add registrations
 * supplied by the caller.
 */
namespace Lanbevel.Utils.Application.Console
{
    using Autofac;

    using Lanbevel.Utils.Misc;

    using System;

    public class ConsoleApplicationHost : ApplicationHost
    {
        public ConsoleApplicationHost()
            : base(true)
        {
        }

        public static void Start<TApp>(Action<ContainerBuilder> onRegister = null) where TApp : ConsoleApplication
        {
            Start<TApp>(false, onRegister);
        }

        public static void Start<TApp>(bool withLoop, Action<ContainerBuilder> onRegister = null)
            where TApp : ConsoleApplication
        {
            var host = new ConsoleApplicationHost();

            Action<ContainerBuilder> action = builder =>
            {
                if (withLoop)
                {
                    // A single instance means the ConsoleLoop that ConsoleApplication resolves
                    // from the root scope is the same one throughout the run.
                    builder.RegisterType<ConsoleLoop>().SingleInstance();
                }
                // Caller registrations are added after the loop, and onRegister may be null.
                onRegister?.Invoke(builder);
            };

            host.Launch<TApp>(action, true);
        }

        protected override bool ApplyReleaseLogConfiguration()
        {
            // The debug log4net configuration is applied here as well.
            return Log4netConfiguration.ApplyDebugConfiguration(null, null);
        }
    }
}
