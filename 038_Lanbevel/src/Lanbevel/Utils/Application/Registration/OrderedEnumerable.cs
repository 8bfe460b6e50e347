/*
 * Sorts Autofac components with metadata by an integer "sortOrder" value, so that an enumerable of
 * them can be injected in a fixed order.
 */
namespace Lanbevel.Utils.Application.Registration
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using global::Autofac.Features.Metadata;

    public class OrderedEnumerable<T> : IEnumerable<T>
    {
        public const string SortOrderMetaKey = "sortOrder";
        private readonly IEnumerable<Meta<T>> items;

        public OrderedEnumerable(IEnumerable<Meta<T>> items)
        {
            this.items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Items without the key sort as 0; the value must be a boxed int or the cast throws.
            // OrderBy is stable, so after Reverse, items with equal order come last-registered
            // first.
            return (from r in items.Reverse()
                select new { SortOrder = r.Metadata.TryGetValue(SortOrderMetaKey, out var o) ? (int)o : 0, Item = r.Value } into result
                orderby result.SortOrder
                select result.Item).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
