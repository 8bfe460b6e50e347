/*
 * Builds, at runtime, a sealed class that implements a given interface by forwarding each of its
 * members to a component resolved from an Autofac context, and returns a delegate that creates
 * instances of it. GetFactory caches one delegate per interface. On a miss, CreateFactory runs a
 * fresh generator in a fixed order: define the type, open the static and instance constructors,
 * emit the static Create method, then walk the members. Each member adds IL to both shared
 * constructor generators, so their closing Ret instructions can only be emitted after all members
 * are generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using Autofac;
using Autofac.Core;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Application.Registration
{
    /// <summary>
    /// Single-use: each instance holds builder state for one type in its fields, so every interface
    /// needs a new instance.
    /// </summary>
    internal class AggregateServiceGenerator
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AggregateServiceRegistrationSource));

        /// <summary>
        /// Maps each interface type to its generated Create delegate; it is only read and written
        /// inside the lock on Builder.
        /// </summary>
        private static readonly Dictionary<Type, Func<IComponentContext, object>> FactoryCache =
            new Dictionary<Type, Func<IComponentContext, object>>();

        /// <summary>
        /// Looks up ResolutionExtensions.ResolveService(IComponentContext, Service) by its exact
        /// parameter list; the emitted instance constructor calls it to fetch each member's
        /// component.
        /// </summary>
        private static readonly MethodInfo ResolveServiceMethod = typeof(ResolutionExtensions).GetMethod(
            "ResolveService", BindingFlags.Public | BindingFlags.Static, null,
            new[] { typeof(IComponentContext), typeof(Service) }, null);

        /// <summary>
        /// All generated types go into this one run-only dynamic module, which is also the lock
        /// object for type creation and the cache.
        /// </summary>
        private static readonly ModuleBuilder Builder = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName("DynamicServiceReferences"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("default");

        private static readonly ConstructorInfo TypedServiceCtor =
            typeof(TypedService).GetConstructor(new[] { typeof(Type) });

        private static readonly MethodInfo GetTypeFromHandleMethod = typeof(Type).GetMethod("GetTypeFromHandle");

        /// <summary>
        /// Builder state for the type under construction; set by CreateFactory, GenConstructor and
        /// GenStaticConstructor, then appended to by each member generator.
        /// </summary>
        private TypeBuilder typeBuilder;
        private ConstructorBuilder constructor;
        private ILGenerator constructorGenerator;
        private ILGenerator cctorGenerator;

        private AggregateServiceGenerator()
        {
        }

        /// <summary>
        /// Returns the cached factory for the interface and generates the type on the first
        /// request; the lookup and add run under one lock, so two threads asking for the same
        /// interface do not both emit a type with the same name.
        /// </summary>
        public static Func<IComponentContext, object> GetFactory(Type interfaceType)
        {
            lock (Builder)
            {
                Func<IComponentContext, object> factory;
                if (!FactoryCache.TryGetValue(interfaceType, out factory))
                {
                    factory = new AggregateServiceGenerator().CreateFactory(interfaceType);
                    FactoryCache.Add(interfaceType, factory);
                }

                return factory;
            }
        }

        /// <summary>
        /// Lowercases only the first character, e.g. "Items" becomes "items"; used to name the
        /// generated fields.
        /// </summary>
        private static string PascalCase(string text)
        {
            return $"{char.ToLowerInvariant(text[0])}{text.Substring(1)}";
        }

        private Func<IComponentContext, object> CreateFactory(Type interfaceType)
        {
            lock (Builder)
            {
                // Drops the first character of the interface name and appends Impl, e.g. interface
                // A.B.IFoo yields type A.B.FooImpl.
                var name = interfaceType.Name.Substring(1);
                var newName = interfaceType.FullName.Replace(interfaceType.Name, name) + "Impl";
                try
                {
                    Logger.DebugFormatExt("Define type '{0}'", newName);
                    typeBuilder = Builder.DefineType(newName, TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.BeforeFieldInit);
                }
                catch (Exception)
                {
                    Logger.ErrorFormat("Failed to define type '{0}'", newName);
                    throw;
                }


                // These steps must keep this order: the constructor builder and both generators
                // must exist before GenCreateMethod and GenMembers use them, and Ret comes last so
                // every member's initialisation lands inside both constructors.
                typeBuilder.AddInterfaceImplementation(interfaceType);
                GenStaticConstructor();
                GenConstructor();
                GenCreateMethod();
                GenMembers(interfaceType);
                constructorGenerator.Emit(OpCodes.Ret);
                cctorGenerator.Emit(OpCodes.Ret);

                // CreateType bakes the type; after this no more members or IL can be added.
                var type = typeBuilder.CreateType();

                // The delegate binds directly to the static Create method, so each call builds a
                // new instance from the given context.
                var createMethod = type.GetMethod("Create", BindingFlags.Static | BindingFlags.Public);
                return (Func<IComponentContext, object>)Delegate.CreateDelegate(typeof(Func<IComponentContext, object>),
                    createMethod);
            }
        }

        /// <summary>
        /// Only defines the static constructor; GenServiceField fills its body and CreateFactory
        /// closes it.
        /// </summary>
        private void GenStaticConstructor()
        {
            var cctorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Static, CallingConventions.Standard,
                Type.EmptyTypes);
            cctorGenerator = cctorBuilder.GetILGenerator();
        }

        private void GenMembers(Type interfaceType)
        {
            // Adds the members of inherited interfaces, because GetMembers on an interface type
            // does not return them.
            var members = new[] { interfaceType }.Concat(interfaceType.GetInterfaces()).SelectMany(t => t.GetMembers());
            foreach (var member in members)
            {
                switch (member.MemberType)
                {
                    case MemberTypes.Method:
                    {
                        var method = (MethodInfo)member;
                        // Skips special-name methods such as property accessors, which GenProperty
                        // handles through their properties.
                        if (!method.IsSpecialName)
                            GenMethod(method);
                        break;
                    }
                    case MemberTypes.Property:
                        GenProperty((PropertyInfo)member);
                        break;
                }
            }
        }

        /// <summary>
        /// Implements a method by forwarding it to a resolved Func delegate: e.g. string Format(int
        /// n) gets a field format of type Func&lt;int, string&gt;, resolved as
        /// TypedService(Func&lt;int, string&gt;) and invoked with the method's arguments.
        /// </summary>
        private void GenMethod(MethodInfo method)
        {
            var parameterInfos = method.GetParameters();
            var paramTypes = parameterInfos.Select(p => p.ParameterType).ToArray();
            var funcType = Expression.GetFuncType(paramTypes.Concat(new[] { method.ReturnType }).ToArray());
            var name = PascalCase(method.Name);
            var serviceField = GenServiceField(name + "Service", funcType);
            var compField = GenInstanceCompField(name, funcType);
            GenConstructorServiceResolution(serviceField, compField);

            // VtableLayoutMask has the same bit as NewSlot, so the method takes a new vtable slot
            // and is tied to the interface method by DefineMethodOverride.
            var methodAttributes = MethodAttributes.Final |
                                   MethodAttributes.HideBySig |
                                   MethodAttributes.Virtual |
                                   MethodAttributes.VtableLayoutMask;

            var methodBuilder = typeBuilder.DefineMethod(method.Name, methodAttributes, method.ReturnType, paramTypes);
            var generator = methodBuilder.GetILGenerator();
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldfld, compField);
            for (int i = 0; i < parameterInfos.Length; i++)
            {
                // Argument 0 is this, so interface parameter i is argument i + 1.
                generator.Emit(OpCodes.Ldarg, (short)(i + 1));
            }

            generator.Emit(OpCodes.Callvirt, funcType.GetMethod("Invoke"));
            generator.Emit(OpCodes.Ret);

            typeBuilder.DefineMethodOverride(methodBuilder, method);
        }

        /// <summary>
        /// Implements the property by returning a component of the property's type, resolved once
        /// in the constructor.
        /// </summary>
        private void GenProperty(PropertyInfo property)
        {
            var propName = PascalCase(property.Name);
            var serviceField = GenServiceField(propName + "Service", property.PropertyType);
            var compField = GenInstanceCompField(propName, property.PropertyType);
            GenConstructorServiceResolution(serviceField, compField);
            GenPropertyGetter(property, compField);
        }

        /// <summary>
        /// Adds to the instance constructor: this.comp = ResolveService(context, serviceField),
        /// where the context is constructor argument 1.
        /// </summary>
        private void GenConstructorServiceResolution(FieldInfo serviceField, FieldInfo compField)
        {
            var generator = constructorGenerator;

            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldarg_1);
            generator.Emit(OpCodes.Ldsfld, serviceField);
            generator.Emit(OpCodes.Call, ResolveServiceMethod);
            generator.Emit(OpCodes.Stfld, compField);
        }

        private void GenPropertyGetter(PropertyInfo property, FieldInfo compField)
        {
            var methodAttributes = MethodAttributes.Final |
                                   MethodAttributes.HideBySig |
                                   MethodAttributes.Virtual |
                                   MethodAttributes.VtableLayoutMask |
                                   MethodAttributes.SpecialName;

            // Only a getter is emitted, named get_ plus the property name to match the interface
            // accessor it overrides.
            var getter = typeBuilder.DefineMethod("get_" + property.Name, methodAttributes, property.PropertyType,
                Type.EmptyTypes);
            var generator = getter.GetILGenerator();
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldfld, compField);
            generator.Emit(OpCodes.Ret);

            typeBuilder.DefineMethodOverride(getter, property.GetGetMethod());
        }

        private FieldInfo GenInstanceCompField(string name, Type type)
        {
            return typeBuilder.DefineField(name, type, FieldAttributes.Private | FieldAttributes.InitOnly);
        }

        /// <summary>
        /// Creates a static Service field and adds to the static constructor code that sets it to
        /// new TypedService(typeof(type)), so the Service object is built once per generated type
        /// rather than per instance.
        /// </summary>
        private FieldInfo GenServiceField(string name, Type type)
        {
            var field = typeBuilder.DefineField(name, typeof(Service),
                FieldAttributes.Private | FieldAttributes.Static | FieldAttributes.InitOnly);
            var generator = cctorGenerator;
            generator.Emit(OpCodes.Ldtoken, type);
            generator.Emit(OpCodes.Call, GetTypeFromHandleMethod);
            generator.Emit(OpCodes.Newobj, TypedServiceCtor);
            generator.Emit(OpCodes.Stsfld, field);
            return field;
        }

        private void GenConstructor()
        {
            // FamANDAssem and Family together give the Public access value, so this constructor
            // taking the IComponentContext is public.
            constructor = typeBuilder.DefineConstructor(
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig |
                MethodAttributes.SpecialName | MethodAttributes.RTSpecialName, CallingConventions.HasThis,
                new[] { typeof(IComponentContext) });
            var generator = constructor.GetILGenerator();
            constructorGenerator = generator;
        }

        private void GenCreateMethod()
        {
            // Same access bits as the constructor, so Create is public static; it returns new
            // Impl(context) as object for the delegate CreateFactory builds.
            var method = typeBuilder.DefineMethod("Create",
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static,
                typeof(object), new[] { typeof(IComponentContext) });
            var generator = method.GetILGenerator();
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Newobj, constructor);
            generator.Emit(OpCodes.Ret);
        }
    }
}
