using System.Collections.Generic;

namespace Lanbevel.Utils.ExtensionMethods
{
    public static class IntegerExtensions
    {
        /// <summary>
        /// The values from start to end, both included, counting down when end is below start:
        /// 2.To(4) gives 2,3,4 and 4.To(2) gives 4,3,2.
        /// </summary>
        public static IEnumerable<int> To(this int start, int end)
        {
            int step = start <= end ? 1 : -1;
            for (int i = start; i != end; i += step)
            {
                yield return i;
            }
            yield return end;
        }
    }
}
