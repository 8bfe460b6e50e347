/*
 * Pairs a network device with a per-server map of query properties to string values, so both can
 * be passed as one argument.
 */
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.Contract;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lanbevel.ISQuery
{
    internal class WritePropertiesThreadParams
    {
        /// <summary>
        /// The dictionary reference is stored as given, so later changes the caller makes to it
        /// show through ParamList.
        /// </summary>
        internal WritePropertiesThreadParams(NetDevice curNetDevice, IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> paramList)
        {
            CurNetDevice = curNetDevice;
            ParamList = paramList;
        }

        internal NetDevice CurNetDevice { get; set; }
        /// <summary>
        /// ParamList is a field rather than a property, which this attribute exempts from the
        /// private-field style rule.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", 
            Justification = "Reviewed. Suppression is OK here.")]
        internal IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> ParamList;
    }
}
