using System;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Generall used to show open source credits to 3rd party modules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class AssemblyCreditsAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple is false, so one credits string per assembly; ApplicationHelper sets
        /// HasCredits only when it is non-empty.
        /// </summary>
        public AssemblyCreditsAttribute(string credits)
        {
            Credits = credits;
        }

        public string Credits { get; set; }
    }
}
