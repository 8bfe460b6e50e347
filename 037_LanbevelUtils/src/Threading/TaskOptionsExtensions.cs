/*
 * True only when every flag bit in optionsToCompare is also set in options.
 */
using System;

namespace Lanbevel.Utils.Threading
{
    internal static class TaskOptionsExtensions
    {
        public static Boolean IsSet(this TaskOptions options, TaskOptions optionsToCompare)
        {
            return (options & optionsToCompare) == optionsToCompare;
        }
    }
}
