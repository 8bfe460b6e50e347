using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Lanbevel.Common.Contracts;
using System.Collections.Generic;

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
}
