#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;

namespace Lanbevel.Communication.IPCommunication
{
    /// <summary>
    /// This attribute queries a modifications before deployment.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    public class CheckModifiedAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckModifiedAttribute"/> class.
        /// </summary>
        public CheckModifiedAttribute()
        {
        }
    }
}
