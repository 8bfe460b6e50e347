using System;
using System.Runtime.InteropServices;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Used to specify a custom assembly product display name.  When using this attribute an assembly
    /// (normally the main entry assembly) must also be specified with the <seealso cref="AssemblyProductInfoAttribute"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    [ComVisible(true)]
    public class AssemblyProductDisplayAttribute : Attribute
    {
        /// <summary>
        /// The value is read back by ApplicationHelper through reflection, only from the assembly
        /// it picks as the product assembly.
        /// </summary>
        public AssemblyProductDisplayAttribute(string productDisplay)
        {
            ProductDisplay = productDisplay;
        }

        /// <summary>
        /// A null or whitespace value makes ApplicationHelper fall back to the product name.
        /// </summary>
        public string ProductDisplay { get; }
    }

    /// <summary>
    /// Used to specify the assembly (normally the main entry assemble) for product helper information.  An assembly
    /// (normally the main entry assemly) must be specified with 1 of these attributes when additional product information
    /// is specified (e.g. using the <seealso cref="AssemblyProductDisplayAttribute"/>) if the main entry assembly
    /// in the application isn't the first assembly in the list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    [ComVisible(true)]
    public class AssemblyProductInfoAttribute : Attribute
    {
        /// <summary>
        /// A marker with no data: ApplicationHelper takes the first loaded assembly that carries
        /// it, ahead of the entry assembly.
        /// </summary>
        public AssemblyProductInfoAttribute()
        {
        }
    }
}
