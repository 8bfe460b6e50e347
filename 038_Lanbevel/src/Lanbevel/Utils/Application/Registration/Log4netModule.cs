/*
 * Hooks every Autofac component registration so that, when a component is prepared, an extra
 * parameter supplies any ILog constructor argument with a log4net logger named after the type that
 * declares that constructor.
 */
namespace Lanbevel.Utils.Application.Registration
{
    using log4net;

    using System;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Autofac;
    using Autofac.Core;

    using Module = global::Autofac.Module;

    internal partial class Log4netModule : Module
    {
        protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
        {
            registration.Preparing += new EventHandler<PreparingEventArgs>(OnComponentPreparing);
        }

        /// <summary>
        /// Supplies an ILog named after the type whose constructor takes it.
        /// </summary>
        private static void OnComponentPreparing(object sender, PreparingEventArgs e)
        {
            // Union adds the ILog parameter next to the ones already given; the match is on the
            // exact ILog type, and p.Member.DeclaringType is the type whose constructor is called.
            e.Parameters = e.Parameters.Union(new[]
            {
                new ResolvedParameter(
                    (p, c) => p.ParameterType == typeof(ILog),
                    (p, c) => GetLogger(p.Member.DeclaringType))
            });
        }

        private static ILog GetLogger(Type type)
        {
            // Generic types get a readable name in place of the raw FullName, which holds a
            // backtick and assembly-qualified arguments.
            return type.IsGenericType ? LogManager.GetLogger(type.Assembly, GetPrettyGenericName(type)) : LogManager.GetLogger(type);
        }

        private static string GetPrettyGenericName(Type type, bool fullName = true)
        {
            // Non-generic types, including type arguments, use their short Name.
            if (!type.IsGenericType) return type.Name;
            var name = fullName ? type.FullName : type.Name;
            // Cuts the name at the backtick, so a Dictionary of string and int gives
            // "System.Collections.Generic.Dictionary<String, Int32>", with arguments in short form
            // and nested generics expanded the same way.
            var format = new StringBuilder(name.Substring(0, name.IndexOf('`')));
            format.Append("<");
            for (var index = 0; index < type.GenericTypeArguments.Length; index++)
            {
                if (index > 0) format.Append(", ");
                format.Append(GetPrettyGenericName(type.GenericTypeArguments[index], false));
            }
            format.Append(">");

            return format.ToString();
        }
    }
}
