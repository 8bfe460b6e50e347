using Autofac;

namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// A module found in the container: the host registers its application components in the root
    /// scope, its module components in a child scope, and then initializes it with that scope.
    /// </summary>
    public interface IApplicationModule
    {
        void RegisterApplicationComponents(ContainerBuilder builder);

        void RegisterModuleComponents(ContainerBuilder builder);

        void Initialize(ILifetimeScope scope);
    }
}
