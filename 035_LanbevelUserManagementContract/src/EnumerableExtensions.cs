using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.UserManagement.Contract
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Determines whether two sequences are equal by comparing the elements by using a specified 
        /// System.Func and by comparing the number of elements.
        /// </summary>
        /// <typeparam name="TSeq">type of the elements</typeparam>
        /// <typeparam name="TCriteria">Type of the obejct used to compare</typeparam>
        /// <param name="source">source sequence</param>
        /// <param name="target">target sequence</param>
        /// <param name="criteriaSelector">delegate to select the elements to compare</param>
        /// <returns>true if the two source sequences are of equal length and contain the same elements.</returns>
        /// <example>source.SequenceEqual(target, (t)=>t.Height)</example>
        public static bool SequenceEqual<TSeq, TCriteria>(this IEnumerable<TSeq> source, IEnumerable<TSeq> target, Func<TSeq, TCriteria> criteriaSelector)
        {
            // Both sequences are enumerated here and again below, so lazy sources run twice.
            if (source.Count() != target.Count())
                return false;

            // Keys are taken from both sides; which list is named source does not matter because
            // the check is symmetric.
            var sourceList = new List<TCriteria>(target.Select(criteriaSelector));
            var targetList = new List<TCriteria>(source.Select(criteriaSelector));


            // Except works on sets, so duplicates count once: with equal lengths, {a,a,b} and
            // {a,b,b} compare as equal. Keys use default equality for TCriteria.
            return !sourceList.Except(targetList).Any() && !targetList.Except(sourceList).Any();
        }
    }
}
