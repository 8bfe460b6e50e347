/*
 * Creates a ContainerBuilder preloaded with the log4net module and the IServiceDependencies
 * aggregate source.
 */
using Autofac;

namespace Lanbevel.Utils.Application
{
    public static class ApplicationContainerBuilder
    {
        public static ContainerBuilder CreateBuilder()
        {
            var result = new ContainerBuilder();
            result.RegisterLog4netModule();
            result.RegisterServiceDependenciesSource();
            return result;
        }
    }
}
