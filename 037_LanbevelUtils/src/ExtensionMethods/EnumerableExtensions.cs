using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;


namespace Lanbevel.Utils.ExtensionMethods {
	public static class EnumerableExtensions {

		/// <summary>
		/// Performs a runtime cast on the specified source to transform it from an IEnumerable to a generic ickList base on the given type.
		/// </summary>
		/// <typeparam name="TSource">Type of the objects in the source list.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <returns>
		/// An <see cref="List{T}">object list</see> containing the same items as the source, cast to the target type.
		/// </returns>
		public static IList ToList<TSource>(this IEnumerable<TSource> source, Type targetType) {
			// The element type is only known at run time, so Cast<targetType> and then
			// ToList<targetType> are built by reflection, and the result can only be typed as
			// the non-generic IList. Cast is lazy, so an item that is not a targetType only fails when ToList
			// runs. Through Invoke, that failure comes back wrapped in a
			// TargetInvocationException.
			MethodInfo method = typeof(Enumerable).GetMethod("Cast").MakeGenericMethod(targetType);
			return (IList)typeof(Enumerable).GetMethod("ToList").MakeGenericMethod(targetType).Invoke(null, new[] { method.Invoke(null, new object[] { source }) });
		}

		/// <summary>
		/// Creates a sequence of sub-sequences from the elements of the source list.
		/// </summary>
		/// <typeparam name="T">Type of item in the source list.</typeparam>
		/// <param name="source">The source list.</param>
		/// <param name="length">The length or number of groups to divide the source list into.</param>
		/// <param name="lengthAsNumberOfGroups">if set to <c>true</c> the <paramref name="length"/> argument specifies the number of groups to divide the source list into, otherwise the length of each sub-list.</param>
		/// <returns>a sequence of sub-lists created from the elements of the source list.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">if Length &lt;= 0</exception>
		/// <example>
		/// Given a list of: int source = {2,3,4,8,6,3,2,3,5,7,8} the following code splits the list into a new list of even and odd numbers:
		/// <code>
		/// var splitLists = from aList in source.Split(2, true)
		/// 	group item by ((item % 2 == 0)  "Even":"Odd") into aGroup
		/// 	select new {GroupName = aGroup.Key, Numbers = aGroup}
		/// And
		/// var splitLists = source.Split(3).Select(list => list.ToList()).ToList();
		/// The latter splitList become: [[2,3,4],[8,6,3],[2,3,5],[7,8]].
		/// </code>
		/// </example>
		public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> source, int length, bool lengthAsNumberOfGroups) {
			// Checked before any grouping is built, because a length of 0 would divide by zero
			// inside the key selector.
			if (length <= 0) {
				throw new ArgumentOutOfRangeException("length", length, "Length must be greater than 0");
			}
			// Each item's position in the order it is enumerated picks the group key, counted
			// from 0 on every enumeration. With 7 items and length 3 in group mode (i % 3) the
			// groups are {0,3,6},{1,4},{2,5}. In length mode (i / 3) they are {0,1,2},{3,4,5},{6}.
			return lengthAsNumberOfGroups ? source.Select((item, n) => new { Item = item, N = n }).GroupBy(x => x.N % length, x => x.Item) : source.Select((item, n) => new { Item = item, N = n }).GroupBy(x => x.N / length, x => x.Item);
		}
		#region UniqueElements
		/// <summary>
		/// Returns a sequence using deferred execution that is the Unique set of elements from the specified sequence.
		/// Uses the default equality comparison of the type of the items of the source list.
		/// </summary>
		/// <typeparam name="T">Type of the items in the supplied <paramref name="elements"/> list.</typeparam>
		/// <param name="elements">The elements.</param>
		/// <returns>A sequence that contains elements without equal elements.</returns>
		public static IEnumerable<T> UniqueElements<T>(this IEnumerable<T> elements) {
			// Keeps the first occurrence and preserves the source order. List.Contains is a linear
			// scan with the default equality, so n items cost up to n² comparisons.
			var found = new List<T>();
			foreach(var current in elements) {
				if(found.Contains(current)) {
					continue;
				}
				found.Add(current);
				yield return current;
			}
		}
		#endregion
		#region First Free Index
		/// <summary>
		/// Finds the first free index, starting at 1 to max value.
		/// </summary>
		/// <param name="elements">The elements.</param>
		/// <returns>The first free element, starting at 1 (and in range).</returns>
		public static int FirstFreeElement(this IEnumerable<int> elements) {
			return elements.FirstFreeElement(1);
		}
		/// <summary>
		/// Finds the first free index, starting at startValue to max value.
		/// </summary>
		/// <param name="elements">The elements.</param>
		/// <param name="startValue">The first value to try.</param>
		/// <returns>The first free element, starting at <paramref name="startValue"/> (and in range).</returns>
		public static int FirstFreeElement(this IEnumerable<int> elements, int startValue) {
			return elements.FirstFreeElement(startValue, int.MaxValue);
		}
		/// <summary>
		/// Finds the first free element.
		/// </summary>
		/// <param name="elements">The elements.</param>
		/// <param name="startValue">The first value to try.</param>
		/// <param name="endValue">Last value to try.</param>
		/// <returns>The first free element, starting at <paramref name="startValue"/>.</returns>
		/// <example>
		/// int[] indexes = {1,2,3,4,5,7,8,13,14,15,16,17,18,19}
		/// let nextValue = indexes.FirstFreeElement(6, 12) ==> 6
		/// let nextValue = indexes.FirstFreeElement() ==> 6
		/// let nextValue = indexes.FirstFreeElement(7) ==> 9
		/// let nextValue = indexes.FirstFreeElement(3,9) ==> 6
		/// let nextValue = indexes.FirstFreeElement(14) ==> 20
		/// </example>
		public static int FirstFreeElement(this IEnumerable<int> elements, int startValue, int endValue) {
			// Each candidate from IntegerExtensions.To is tested with Contains, which enumerates
			// elements again, so the cost is candidates times elements. If every candidate is
			// taken, First throws InvalidOperationException instead of returning a value.
			return IntegerExtensions.To(startValue, endValue).First(x => !elements.Contains(x));
		}
		/// <summary>
		/// Nexts the index of the free.
		/// </summary>
		/// <param name="elements">The elements.</param>
		/// <param name="minValue">The min value.</param>
		/// <param name="maxValue">The max value.</param>
		/// <param name="currentValue">The current value.</param>
		/// <param name="descending">if set to <c>true</c> [descending].</param>
		/// <param name="startAtCurrentValue">if set to <c>true</c> [start at current value].</param>
		/// <returns></returns>
		public static int NextFreeIndex(this IEnumerable<int> elements, int minValue, int maxValue, int currentValue, bool descending, bool startAtCurrentValue = false) {
			if(maxValue < minValue) {
				throw new ArgumentException("Maxvalue must be greater or equal to minvalue", "maxValue");
			}

			if(currentValue < minValue) {
				throw new ArgumentException("CurrentValue mus be greater or equal to minvalue", "currentValue");
			}

			if(currentValue > maxValue) {
				throw new ArgumentException("CurrentValue mus be less or equal to maxvalue", "currentValue");
			}

			// parameters are ok
			IEnumerable<int> values = null;
			// Candidates wrap around the range, starting just past currentValue and ending at
			// currentValue itself. With min 1, max 5 and current 3, descending tries 2,1,5,4,3.
			if(descending) {
				// Stepping current up by one makes the candidate list start at the original
				// currentValue. With current 3 the order becomes 3,2,1,5,4.
				currentValue = startAtCurrentValue ? currentValue + 1 : currentValue;
				if(currentValue != minValue)
					values = IntegerExtensions.To(currentValue - 1, minValue).Concat(IntegerExtensions.To(maxValue, currentValue));
				else
					values = IntegerExtensions.To(maxValue, minValue);
			} else {
				// With min 1, max 5 and current 3, ascending tries 4,5,1,2,3. With
				// startAtCurrentValue, current drops to 2 first, so the order becomes 3,4,5,1,2.
				currentValue = startAtCurrentValue ? currentValue - 1 : currentValue;
				// When current is already the maximum, there is nothing above it, so the whole
				// range is tried from the minimum.
				if(currentValue != maxValue)
					// Value was not last
					values = IntegerExtensions.To(currentValue + 1, maxValue).Concat(IntegerExtensions.To(minValue, currentValue));
				else
					// Value was last, return start of values
					values = IntegerExtensions.To(minValue, maxValue);
			}

			// If every value in the range is in elements, First throws InvalidOperationException.
			return values.First(x => !elements.Contains(x));
		}
		/// <summary>
		/// Firsts the free index.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="elements">The elements.</param>
		/// <param name="indexSelector">The index selector.</param>
		/// <param name="indexList">The index list.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static int FirstFreeIndex<T>(this IEnumerable<T> elements, Func<T, int> indexSelector, IEnumerable<int> indexList, int defaultValue) {
			// The Select is deferred, so indexSelector runs inside the try below, once per
			// candidate that is checked.
			var aList = elements.Select(indexSelector);
			try {
				// Any exception is caught, not only the one thrown when indexList is empty or
				// fully used. An exception thrown by indexSelector also yields defaultValue.
				return indexList.First(x => !aList.Contains(x));
			} catch {
				// list of index values was empty
				return defaultValue;
			}
		}
		#endregion
		#region Empty
		/// <summary>
		/// Determines whether the specified list is empty.
		/// </summary>
		/// <typeparam name="T">Type of object in the list.</typeparam>
		/// <param name="list">The list.</param>
		/// <returns>
		///   <c>true</c> if the specified list is empty; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>Fastest way to check if a list is empty.</remarks>
		public static bool Empty<T>(this IEnumerable<T> list) {
			if(list == null)
				return true;

			// Returns on the first element, so at most one item is pulled and the sequence is
			// never counted.
			foreach(var dummy in list) {
				return false;
			}

			return true;
		}
		#endregion
		#region Union operators
		/// <summary>
		/// Creates the a union list of all supplied enumerable lists maintaining original order and removing multiple list elements.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="enumeratedLists">The enumerated lists.</param>
		/// <returns>IEnumerable of the list union</returns>
		/// <remarks>
		/// Implemented through a balanced tree to reduce recursion depth.
		/// Constant reuse
		/// Runs in O(int.sqrt(int)) on unbalanced trees
		/// Runs in O(int.log(2, int)) on balanced trees
		/// Each edge is traversed once
		/// </remarks>
		public static IEnumerable<T> ListUnion<T>(this IEnumerable<IEnumerable<T>> enumeratedLists) {
			var asList = enumeratedLists.ToList();
			// The lists are merged as a balanced tree of pairwise unions over index ranges. For 5
			// lists, 0..4 splits into (0..2) ∪ (3..4), and 0..2 into (0..1) ∪ 2. This keeps the
			// nesting depth near log2 of the list count.
			return asList.Count <= 0 ? new List<T>() : asList.ListUnion(0, asList.Count - 1);
		}
		/// <summary>
		/// Creates the a union list of all supplied enumerable lists maintaining original order and removing multiple list elements.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="enumeratedLists">The enumerated lists.</param>
		/// <param name="comparer">The comparer.</param>
		/// <returns>IEnumerable of the list union</returns>
		/// <remarks>
		/// Implemented through a balanced tree to reduce recursion depth.
		/// Constant reuse
		/// Runs in O(int.sqrt(int)) on unbalanced trees
		/// Runs in O(int.log(2, int)) on balanced trees
		/// Each edge is traversed once
		/// </remarks>
		public static IEnumerable<T> ListUnion<T>(this IEnumerable<IEnumerable<T>> enumeratedLists, IEqualityComparer<T> comparer) {
			var asList = enumeratedLists.ToList();
			return asList.Count <= 0 ? new List<T>() : asList.ListUnion(0, asList.Count - 1, comparer);
		}
		/// <summary>
		/// Creates the a union list of all supplied enumerable lists maintaining original order and removing multiple list elements.
		/// </summary>
		/// <typeparam name="T">Type of items in the lists.</typeparam>
		/// <param name="enumeratedLists">The enumerated lists.</param>
		/// <param name="compareFunction">The compare function.</param>
		/// <param name="hashCodeFunction">Gets the hash code for item.</param>
		/// <returns>IEnumerable of the list union</returns>
		/// <remarks>
		/// Implemented through a balanced tree to reduce recursion depth.
		/// Constant reuse
		/// Runs in O(int.sqrt(int)) on unbalanced trees
		/// Runs in O(int.log(2, int)) on balanced trees
		/// Each edge is traversed once
		/// </remarks>
		public static IEnumerable<T> ListUnion<T>(this IEnumerable<IEnumerable<T>> enumeratedLists, Func<T, T, bool> compareFunction, Func<T, int> hashCodeFunction) {
			if (enumeratedLists == null) {
				return Enumerable.Empty<T>();
			}
			// build comparer
			return enumeratedLists.ListUnion(new GenericComparer<T>(compareFunction, hashCodeFunction));
		}
		// IMPLEMENTATION -----
		private static IEnumerable<T> ListUnion<T>(this List<IEnumerable<T>> asList, int left, int right) {
			// A range that runs past the end of the list yields an empty sequence instead of
			// indexing out of range.
			if(asList.Count <= right) return new List<T>();
			// A single list is returned as it is, so duplicates inside it are not removed on this
			// path.
			if(left == right) return asList[left];
			if(left+1 == right) return asList[left].Union(asList[right]);
			return asList.ListUnion(left, (left + right) / 2).Union(asList.ListUnion(((left + right) / 2) + 1, right));
		}
		private static IEnumerable<T> ListUnion<T>(this List<IEnumerable<T>> asList, int left, int right, IEqualityComparer<T> comparer) {
			if(asList.Count <= right) return new List<T>();
			// Unioning a list with itself runs it through the comparer, so duplicates inside a
			// single list are removed too. An empty list is returned unchanged.
			if(left == right) return asList[left].Count() > 0 ? asList[left].Union(asList[left], comparer) : asList[left];
			if(left+1 == right) return asList[left].Union(asList[right], comparer);
			// Union keeps first occurrences in order, so the left half's items always come before
			// new items from the right half.
			return asList.ListUnion(left, (left + right) / 2, comparer).Union(asList.ListUnion(((left + right) / 2) + 1, right, comparer), comparer);
		}

		/// <summary>
		/// Adapts two delegates to IEqualityComparer for Union. Items that compareFunction calls
		/// equal must get the same hash from hashCodeFunction, or Union will not match them.
		/// </summary>
		private class GenericComparer<T> : IEqualityComparer<T> {
			readonly Func<T, int> hashCodeFunction;
			readonly Func<T, T, bool> compareFunction;

			public GenericComparer(Func<T,T,bool> compareFunction, Func<T,int> hashCodeFunction) {
				// Both delegates are checked up front, so a missing one fails when the comparer is
				// built instead of in the middle of a union.
				if (compareFunction == null) throw new ArgumentNullException("compareFunction");
				if (hashCodeFunction == null) throw new ArgumentNullException("hashCodeFunction");
				this.compareFunction = compareFunction;
				this.hashCodeFunction = hashCodeFunction;
			}
			public bool Equals(T x, T y) { return compareFunction.Invoke(x, y); }
			public int GetHashCode(T obj) { return hashCodeFunction.Invoke(obj); }
		}
		#endregion
		#region SafeAggregate
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="aggregateFunction">The aggregate function.</param>
		/// <returns></returns>
		public static T SafeAggregate<T>(this IEnumerable<T> list, Func<T, T, T> aggregateFunction) {
			return list.SafeAggregate(default(T), aggregateFunction);
		}
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="T">Type value in the list</typeparam>
		/// <param name="list">The list.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="aggregateFunction">The aggregate function, applied to first and second item then re-applied to result and next item.</param>
		/// <returns>
		/// default value if empty, aggregate result if list is not empty
		/// </returns>
		public static T SafeAggregate<T>(this IEnumerable<T> list, T defaultValue, Func<T, T, T> aggregateFunction) {
			// Aggregate without a seed throws on an empty sequence, hence the check. Count()
			// enumerates the whole source and Aggregate enumerates it again, so the source is read
			// twice.
			return list.Count() > 0 ? list.Aggregate(aggregateFunction) : defaultValue;
		}
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="TValue">The type of the T value.</typeparam>
		/// <typeparam name="TKey">The type of the T key.</typeparam>
		/// <param name="list">The list.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="seed">The seed.</param>
		/// <param name="aggregateFunction">The aggregate function.</param>
		/// <returns></returns>
		public static TKey SafeAggregate<TValue, TKey>(this IEnumerable<TValue> list, TKey defaultValue, TKey seed, Func<TKey, TValue, TKey> aggregateFunction) {
			// On an empty list this returns defaultValue, not seed. Aggregate with a seed alone
			// would have returned seed.
			return list.Count() > 0 ? list.Aggregate(seed, aggregateFunction) : defaultValue;
		}
		#endregion
		#region SafeMin / SafeMax
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static T SafeMax<T>(this IEnumerable<T> list, T defaultValue) {
			// Max on an empty sequence of a non-nullable type throws, so emptiness is checked
			// first. The source is enumerated twice.
			return list.Count() > 0 ? list.Max() : defaultValue;
		}
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="TU"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="selector">The selector.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static TT SafeMax<TT, TU>(this IEnumerable<TU> list, Func<TU, TT> selector, TT defaultValue) {
			return list.Count() > 0 ? list.Max(selector) : defaultValue;
		}
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static T SafeMin<T>(this IEnumerable<T> list, T defaultValue) {
			// Same rule as SafeMax: Min on an empty non-nullable sequence throws, so the default
			// is returned instead.
			return list.Count() > 0 ? list.Min() : defaultValue;
		}
		/// <summary>
		/// Safely check for empty enumerables.
		/// </summary>
		/// <typeparam name="TU"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="selector">The selector.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static TT SafeMin<TT, TU>(this IEnumerable<TU> list, Func<TU, TT> selector, TT defaultValue) {
			return list.Count() > 0 ? list.Min(selector) : defaultValue;
		}
		#endregion
		#region ForEach
		/// <summary>
		/// Apply delegate action to each element of any enumerable
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">Source Enumerable</param>
		/// <param name="action">Delegate action</param>
		/// <returns></returns>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> list, Action<T> action) {
			ObjectExtensions.Do<IEnumerable<T>>(list, items => {
				foreach(T item in items) {
					action(item);
				}
			});

			// Returns the same list so calls can be chained. The action has already run on every
			// item by this point.
			return list;
		}
		#endregion
		#region Next/Previous element
		/// <summary>
		/// Nexts the specified element after the specified item
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="last">The current value.</param>
		/// <param name="boundless">if set to <c>true</c> the next value is the first value of the last value was not found in the list.</param>
		/// <returns>the next value</returns>
		/// <reamrk>Example: "Hello World!".Next('o') == ' '</reamrk>
		public static T Next<T>(this IEnumerable<T> list, T last, bool boundless) {
			var asList = list.ToList();
			// The loop stops before the last index, so a match in the last position falls through
			// to the fallback below. "abc".Next('c', true) gives 'a', and with false it gives
			// default(T).
			for(var index = 0; index < asList.Count - 1; index++) {
				var item = asList[index];
				// The first equal item wins, and the item right after it is returned.
				if(item.Equals(last)) return asList[index + 1];
			}

			// With boundless, the result wraps to the first item. On an empty list, FirstOrDefault
			// still gives default(T).
			return boundless ? asList.FirstOrDefault() : default(T);
		}
		/// <summary>
		/// Nexts the specified element after the specified item
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="next">The current value.</param>
		/// <param name="boundless">if set to <c>true</c> the next value is the first value of the last value was not found in the list.</param>
		/// <returns>the next value</returns>
		/// <reamrk>Example: "Hello World!".Previous('l') == 'r'</reamrk>
		public static T Previous<T>(this IEnumerable<T> list, T next, bool boundless) {
			// Reversing turns "the item after" into "the item before". "abc".Previous('a', true)
			// wraps to 'c'.
			return list.Reverse().Next(next, boundless);
		}
		#endregion

		/// <summary>
		/// Performs the specified delegate on each item in the source list.
		/// </summary>
		/// <typeparam name="T">The type of the T.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="action">The action.</param>
		/// <returns>the source list</returns>
		public static IEnumerable<T> Do<T>(this IEnumerable<T> source, Action<T> action) {
			if(source == null)
				return source;

			foreach(var item in source)
				action(item);

			return source;
		}

		/// <summary>
		/// Iterrates all items in the list.
		/// </summary>
		/// <typeparam name="T">The type of the T.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="action">The action and parameter actions to execute for each item with it's index within the collection.</param>
		/// <returns>the source list</returns>
		public static IEnumerable<T> Do<T>(this IEnumerable<T> source, Action<int, T> action) {
			// The null-conditional keeps a null source from throwing. The null source is returned
			// unchanged.
			var indexedItems = source?.Select((item, index) => new { Item = item, Index = index });
			if(indexedItems == null)  return source;

			foreach(var item in indexedItems)
				action(item.Index, item.Item);

			return source;
		}
		/// <summary>
		/// Projects each element of a sequence into a new form.
		/// Performs the action on the source only if the source is not null.
		/// </summary>
		/// <typeparam name="TResult">The type of the value returned by action for each element in the input sequence.</typeparam>
		/// <typeparam name="T">The type of the element.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="action">The action.</param>
		/// <returns>An IEnumerable whose elements are the result of invoking the action to each element of the source.</returns>
		public static IEnumerable<TResult> With<T, TResult>(this IEnumerable<T> source, Func<T, TResult> action) {
			return source == null ? null : source.Select(action);
		}

		/// <summary>
		/// Projects each element and its index of a sequence into a new form.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements of the source list.</typeparam>
		/// <typeparam name="TResult">The type of the values returned by the selector.</typeparam>
		/// <param name="source">The source list.</param>
		/// <param name="selector">The selector.</param>
		/// <param name="childsSelector">The childs selector.</param>
		/// <param name="preOrder">Indicates if pre order DFT or post order DFT is to be performed</param>
		/// <returns>
		/// An enumerator for the depth first list of items.
		/// </returns>
		public static IEnumerable<TResult> SelectDepthFirst<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, int, TResult> selector, Func<TSource, IEnumerable<TSource>> childsSelector, bool preOrder = true) {
			// One counter is shared by the whole traversal, so index numbers items in the order
			// they are visited, across all levels. It is only assigned when the result is
			// enumerated, counted from 0 on every enumeration.
			int index = 0;
			Func<IEnumerable<TSource>, int, IEnumerable<TResult>> depthFirstTraversal = null;
			if (preOrder) {
				// Pre-order emits the parent, then its children's subtree. For A with children B
				// and C, the order is A0,B1,C2.
				depthFirstTraversal = (items, planLevel) => ObjectExtensions.Recover(items, Enumerable.Empty<TSource>).SelectMany(
						item => new TResult[] { selector(item, planLevel, index++) }.Concat(depthFirstTraversal(childsSelector(item), planLevel + 1)));
			} else {
				// Post-order emits the children's subtree first. For A with children B and C, the
				// order is B0,C1,A2.
				depthFirstTraversal = (items, planLevel) => ObjectExtensions.Recover(items, Enumerable.Empty<TSource>).SelectMany(
						item => depthFirstTraversal(childsSelector(item), planLevel + 1).Concat(new TSource[] { item }.Select(x => selector(x, planLevel, index++))));
			}
			return ObjectExtensions.Recover(ObjectExtensions.With<IEnumerable<TSource>, IEnumerable<TResult>>(source, src => new[] { src }.SelectMany(s => { index = 0; return depthFirstTraversal(s, 0); })), Enumerable.Empty<TResult>);

		}
		/// <summary>
		/// Projects each element and its index of a sequence into a new form.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements of the source list.</typeparam>
		/// <typeparam name="TResult">The type of the values returned by the selector.</typeparam>
		/// <param name="source">The source list.</param>
		/// <param name="selector">The selector.</param>
		/// <param name="childsSelector">The childs selector.</param>
		/// <returns>
		/// An enumerator for the breadth first list of items.
		/// </returns>
		public static IEnumerable<TResult> SelectBreadthFirst<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, int, TResult> selector, Func<TSource, IEnumerable<TSource>> childsSelector) {
			var index = 0;
			Func<IEnumerable<TSource>, int, IEnumerable<TResult>> breadthFirstTraversal = null;
			breadthFirstTraversal = (items, planLevel) => {
				// Lazy: every item of a level is numbered before any item of the next level, so
				// indexes run level by level.
				var results = items.Select(item => selector(item, planLevel, index++));
				var nextItems = items
					.SelectMany(item => ObjectExtensions.With<IEnumerable<TSource>, IEnumerable<TSource>>(childsSelector(item), x => x, Enumerable.Empty<TSource>()));
				// Calls Empty to stop the recursion when a level has no children. This pulls the
				// first child, so childsSelector runs on at least one item here as well as again
				// during enumeration.
				if (!nextItems.Empty()) {
					results = results.Concat(breadthFirstTraversal(nextItems, planLevel + 1));
				}
				return results;
			};
			return ObjectExtensions.Recover(ObjectExtensions.With<IEnumerable<TSource>, IEnumerable<TResult>>(source, src => new[] { src }.SelectMany(s => { index = 0; return breadthFirstTraversal(s, 0); })), Enumerable.Empty<TResult>);
		}
	}
}
