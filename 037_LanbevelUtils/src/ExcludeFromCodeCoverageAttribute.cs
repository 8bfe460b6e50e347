using System;
using System.Linq;

namespace Lanbevel.Utils
{
    /// <summary>
    /// Marks an item that should be excluded from code coverage testing
    /// 
    /// Since you can annotate a member with this attribute, it solves the coverage testing 
    /// issue of covering the catch components that are too hard to test in this framework.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ExcludeFromCodeCoverageAttribute : Attribute
    {
    }
}
