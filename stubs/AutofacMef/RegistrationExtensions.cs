// Stands in for the Autofac MEF integration (Autofac.Integration.Mef), which is not served here.
// Only what the project calls: each part of a MEF catalog is registered as its exported types.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;

namespace Autofac.Integration.Mef
{
    public static class RegistrationExtensions
    {
        public static void RegisterComposablePartCatalog(this ContainerBuilder builder, ComposablePartCatalog catalog)
        {
            foreach (var part in catalog.Parts)
            {
                var type = ReflectionModelServices.GetPartType(part).Value;
                var exported = new[] { type }.Concat(type.GetInterfaces())
                    .Where(t => part.ExportDefinitions.Any(e => e.ContractName == AttributedModelServices.GetContractName(t)))
                    .ToArray();
                if (exported.Length > 0)
                {
                    builder.RegisterType(type).As(exported);
                }
            }
        }
    }
}
