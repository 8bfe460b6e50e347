using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    /// <summary>
    /// Mathematics: A set is any collection of different things;
    /// The things are the members or "elements" of the set.
    /// The only restriction is that a member of a set must be distinguishable from every other.
    /// You cannot have single entity with identical representation appearing more than once in a set.
    /// So,Given a set such as {1, 2, 2, 3, 2, 3},you have to reject repeated occurrences of 2 and 3.
    /// In this way, you only get one copy of each element; ie, the set has single element 1,2 and 3.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Set<T> : IEnumerable<T>
    {
        #region Class variables

        // We use a dictionary to make membership lookups efficient.
        private Dictionary<T, T> items = new Dictionary<T, T>();

        #endregion

        #region Properties

        /// <summary>
        /// Provides an empty set
        /// </summary>
        public static Set<T> EmptySet
        {
            // Every read returns a fresh instance, so adding to it never changes later results.
            get
            {
                return new Set<T>();
            }
        }

        /// <summary>
        /// Set[int index] -> Retrive a element from set stored at index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            // Get the first index value. If the index cannot be found, return the default value
            get
            {
                // Negative and too large indexes both give default(T), so a missing element cannot
                // be told apart from a stored default value.
                if (index < items.Keys.Count)
                {
                    // Walks the keys each time, so reading by index costs time proportional to the
                    // index.
                    IEnumerator<T> enumerator = items.Keys.GetEnumerator() as IEnumerator<T>;
                    // Reset is called straight after creation, so the enumerator is already at the
                    // start.
                    enumerator.Reset();

                    for (int i = 0; i < items.Keys.Count; i++)
                    {
                        enumerator.MoveNext();
                        if (i == index)
                        {
                            return enumerator.Current;
                        }
                    }
                }
                // Element order follows the dictionary's key order, which is not guaranteed after
                // removals.
                return default(T);
            }
        }

        #endregion

        #region Operator overloads

        //SET without element - Remove element from existing set
        public static Set<T> operator -(Set<T> set, T element)
        {
            // The result is a new set; the original is never changed.
            try
            {
                Set<T> newSet = new Set<T>();

                // Create a copy
                newSet = (Set<T>)set.MemberwiseClone();
                // The dictionary is copied so that removing from the result does not remove from
                // the original.
                newSet.items = new Dictionary<T, T>(set.items);
                //Exclude 'element'
                newSet.items.Remove(element);

                return newSet;
            }
            catch (Exception ex)
            {
                // A null set, or a null element for a reference type, ends up wrapped in a generic
                // Exception.
                throw new Exception("Set<T> - EXCLUDE operation : Error while excluding element from set", ex);
            }
        }

        // Perform the "DIFFERENCE" operation.
        // Ex. A {1,2,4} - B{1,2,4,6,7,9}={6,7,9} 
        public static Set<T> operator -(Set<T> setA, Set<T> setB)
        {
            // The result is a new set with zero elements.
            Set<T> difference = new Set<T>();
            // Despite the operator, this builds the symmetric difference: elements found in
            // exactly one set, e.g. {1,2,4} and {1,2,4,6,7,9} give {6,7,9}, and {1,3} and {3,5}
            // give {1,5}.
            IEnumerator<T> curr = null;

            // Add those members of SetA for which a like SetB member cannot be found.
            try
            {
                curr = setA.items.Keys.GetEnumerator() as IEnumerator<T>;
                curr.Reset();
                while (curr.MoveNext())
                {
                    if (!setB.items.ContainsKey(curr.Current))
                    {
                        // Only the keys hold elements; the values are always default(T).
                        difference.items[curr.Current] = default(T);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Set<T> - DIFFERENCE operation : Error while forward comparing two sets for difference", ex);
            }

            // Add those members of SetB for which a like SetA member cannot be found.
            try
            {
                curr = setB.items.Keys.GetEnumerator() as IEnumerator<T>;
                curr.Reset();
                while (curr.MoveNext())
                {
                    if (!setA.items.ContainsKey(curr.Current))
                    {
                        difference.items[curr.Current] = default(T);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Set<T> - DIFFERENCE operation : Error while backward comparing two sets for difference", ex);
            }

            // Return the result of the operation.
            return difference;
        }

        // Indicate whether a set does not consist of the single element.
        public static bool operator !=(Set<T> set, T element)
        {
            // Delegates to the single-element equality, so it is true for any set not equal to
            // exactly {element}.
            return !(set == element);
        }

        // Indicate whether two sets are not equal.
        public static bool operator !=(Set<T> setA, Set<T> setB)
        {
            // Null operands are handled by ==, which treats only two nulls as equal.
            return !(setA == setB);
        }

        // Perform the "INTERSECTION" operation.
        public static Set<T> operator *(Set<T> setA, Set<T> setB)
        {
            // The result is a new set with zero elements.
            Set<T> intersection = new Set<T>();
            // Only members of setA are walked, so the result never has elements from setB alone.
            IEnumerator<T> curr = null;

            // Add those members of SetA for which a like SetB member is found.
            try
            {
                curr = setA.items.Keys.GetEnumerator() as IEnumerator<T>;
                curr.Reset();
                while (curr.MoveNext())
                {
                    if (setB.items.ContainsKey(curr.Current))
                    {
                        intersection.items[curr.Current] = default(T);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Set<T> - INTERSECTION operation : Error while comparing two sets for intersection", ex);
            }

            // Return the result of the operation.
            return intersection;
        }

        //SET with element - Add element to existing set
        public static Set<T> operator +(Set<T> set, T element)
        {
            // Leaves the original set unchanged; adding an element already present gives an equal
            // copy.
            try
            {
                Set<T> union = new Set<T>();
                // Create a copy of SetA
                union = (Set<T>)set.MemberwiseClone();
                union.items = new Dictionary<T, T>(set.items);
                // The indexer, unlike Add, does not throw for an existing key, so duplicates
                // collapse into one.
                union.items[element] = default(T);
                return union;
            }
            catch (Exception ex)
            {
                throw new Exception("Set<T> - UNION operation : Error while building union", ex);
            }
        }

        // Compute the "Union" of two sets.
        public static Set<T> operator +(Set<T> setA, Set<T> setB)
        {
            // The result is a new set with zero elements.
            Set<T> union = new Set<T>();
            // The result is a new set; neither operand is changed.
            IEnumerator<T> curr = null;

            // Add all members of SetA to the union set.
            try
            {
                curr = setA.items.Keys.GetEnumerator() as IEnumerator<T>;
                curr.Reset();
                while (curr.MoveNext())
                {
                    union.items[curr.Current] = default(T);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Set<T> - UNION operation : Error while building union", ex);
            }

            // Add all missing members of SetB to the union set.
            try
            {
                curr = setB.items.Keys.GetEnumerator() as IEnumerator<T>;
                curr.Reset();
                while (curr.MoveNext())
                {
                    // This check only skips keys already added; the indexer would overwrite them
                    // anyway.
                    if (!setA.items.ContainsKey(curr.Current))
                    {
                        union.items[curr.Current] = default(T);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Set<T> - UNION operation : Error while building union", ex);
            }

            // Return the union of the operation.
            return union;
        }

        // Indicate whether a set consists of the single element.
        public static bool operator ==(Set<T> set, T element)
        {
            // Builds {element} so this equality is true only for a set holding that one element.
            Set<T> item = new Set<T>();

            item += element;
            return (set == item);
        }

        // Indicate whether two sets are equal.
        public static bool operator ==(Set<T> setA, Set<T> setB)
        {
            // Equality ignores order and compares membership with the dictionary's default
            // comparer.
            IEnumerator<T> curr = null;

            if (ReferenceEquals(setA, setB))
                return true;
            if (ReferenceEquals(setA, null) || ReferenceEquals(setB, null))
                return false;

            // Two sets cannot be equal when they have a different number of members.
            if (setA.items.Count != setB.items.Count)
                return false;

            // Two sets cannot be equal when a member of one set lacks
            // a like member of the other set.
            curr = setA.items.Keys.GetEnumerator() as IEnumerator<T>;
            // Same count plus every setA member found in setB is enough, because keys are unique.
            curr.Reset();
            while (curr.MoveNext())
            {
                if (!setB.items.ContainsKey(curr.Current))
                    return false;
            }

            // The previous tests have failed; this means
            // that the sets are equal.
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a set from the specified elements
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static Set<T> Define(params T[] elements)
        {
            // Duplicate arguments are kept once, e.g. Define(1, 2, 2, 3) holds 1, 2 and 3.
            Set<T> newSet = new Set<T>();
            foreach (T element in elements)
            {
                // Each += copies the whole dictionary, so defining n elements costs time growing
                // with n squared.
                newSet += element;
            }
            return newSet;
        }

        #region IEnumerator implementation

        // Return the IEnumerator of the Keys property of this object's
        // Dictionary field if somebody requests an enumerator for this
        // class. 
        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates the live key collection; changing the dictionary during enumeration
            // throws.
            return items.Keys.GetEnumerator() as IEnumerator<T>;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.Keys.GetEnumerator();
        }

        #endregion

        #region Object overrides

        // Display the set using bracket notation.
        public override string ToString()
        {
            // Elements join with ", " and the trailing separator is trimmed, e.g. {1, 2, 3}; an
            // empty set gives {}.
            string set = string.Empty;
            IEnumerator<T> curr = null;

            // Build the string.
            curr = items.Keys.GetEnumerator() as IEnumerator<T>;
            curr.Reset();
            while (curr.MoveNext())
                set = (set + Convert.ToString(curr.Current) + ", ");

            // Return the string.
            return "{" + set.TrimEnd(new char[] { ' ', ',' }) + "}";
        }

        #endregion

        #endregion
    }
}
