using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Lanbevel.Common.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace Lanbevel.Communication.Contract {
    /// <summary>
    /// Supplies the concrete types OnQueryState may carry in its object value.
    /// </summary>
    public static class KnownTypes
    {
        /// <summary>
        /// The provider argument is required by the ServiceKnownType signature and is not read.
        /// </summary>
        public static IList<Type> GetQueryStateTypes(ICustomAttributeProvider provider)
        {
            var result = new List<Type>();
            result.Add(typeof(IPServerDetails));
            result.Add(typeof(IPServerDetail));
            return result;
        }
    }

    /// <summary>
    /// Mono's message formatter hands an operation's known types to the serializer only for
    /// asynchronous operations, so OnQueryState could not carry its IPServerDetails: the callback
    /// failed half-written and left the duplex channel's binary session dictionary out of step
    /// (the next reply failed with "XmlDictionaryString ID n not defined"). This passes them on.
    /// </summary>
    public class OperationKnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operation;

        public OperationKnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, (knownTypes ?? new Type[0]).Union(this.operation.KnownTypes).ToList());
        }

        /// <summary>Puts the behavior on the operations of the contract that declare known types.</summary>
        public static void ApplyTo(ContractDescription contract)
        {
            foreach (var operation in contract.Operations.Where(o => o.KnownTypes.Count > 0))
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new OperationKnownTypesBehavior(operation));
            }
        }
    }
}
