/*
 * Holds a list of filter columns plus optional time, full-text search and language columns, and
 * produces a priority-ordered view of the columns that sort. Merge matches two sets by each
 * column's Member value and combines them in one of several modes. The merge modes edit the
 * primary set in place and return it. SortableColumns returns clones, but it also writes any
 * shifted sort priorities back onto the original columns. Clone builds a new instance and copies
 * each part by calling that part's own Clone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanbevel.Utils.ExtensionMethods;
namespace Lanbevel.Utils.Data
{
    [Serializable()]
    public class FilterColumns : ICloneable
    {
        /// <summary>
        /// The Columns setter turns a null assignment into an empty list, so the loops in Merge,
        /// Clone and SortableColumns can iterate without null checks.
        /// </summary>
        private IList<FilterColumn> columns = new List<FilterColumn>();
        private FilterColumn fullTextSearch;
        private TimeFilterColumn timeFilterColumn;
        /// <summary>
        /// No time column is set here; the second constructor is the way to supply one up front.
        /// </summary>
        public FilterColumns()
        {
            timeFilterColumn = null;
        }

        public FilterColumns(TimeFilterColumn timeFilterColumn)
        {
            this.timeFilterColumn = timeFilterColumn;
        }

        public IList<FilterColumn> Columns 
        {
            get { return columns; }
            set 
            {
                // A null value becomes an empty list instead of being stored.
                if (value == null)
                {
                    columns = new List<FilterColumn>();
                    return;
                }
                columns = value;
            }
        }

        /// <summary>
        /// This property is write-only and stores only the culture's Name on each column present.
        /// Because the lambda reads value.Name per column, a null culture throws only when at least
        /// one column exists to update.
        /// </summary>
        public CultureInfo Culture
        {
            set 
            {
                Columns.ForEach(column => column.CurrentCulture = value.Name);
                if (TimeFilterColumn != null)
                    TimeFilterColumn.CurrentCulture = value.Name;
                if (FullTextSearchColumn!=null)
                    FullTextSearchColumn.CurrentCulture = value.Name;
            }
        }

        public FilterColumn FullTextSearchColumn
        {
            get { return fullTextSearch; }
            set { fullTextSearch = value; }
        }

        public LanguageFilterColumn LanguageFilterColumn{get;set;}

        /// <summary>
        /// A SortedList keyed by priority makes enumeration run in ascending priority. Only columns
        /// whose direction is not NoSorting are included. The time column keeps its priority; the
        /// full-text column and then each list column move up to the next free key on collision.
        /// Example: time priority 1, full-text priority 1 and a column with priority 2 become keys
        /// 1, 2 and 3.
        /// </summary>
        public IDictionary<int, FilterColumn> SortableColumns
        {
            get 
            {
                SortedList<int, FilterColumn> sortableColumns = new SortedList<int, FilterColumn>();
                if(TimeFilterColumn != null && TimeFilterColumn.SortDirection != SortingDirection.NoSorting)
                {
                    // The list is still empty at this point, so no collision check is needed.
                    sortableColumns.Add(TimeFilterColumn.SortPriority, (FilterColumn)TimeFilterColumn.Clone());
                }

                if (FullTextSearchColumn != null && FullTextSearchColumn.SortDirection != SortingDirection.NoSorting)
                {
                    int fullTextPriority = FullTextSearchColumn.SortPriority;
                    while (sortableColumns.ContainsKey(fullTextPriority))
                    {
                        fullTextPriority++;
                    }
                    // The shifted priority is written back to the original column, so repeated
                    // reads give the same keys.
                    FullTextSearchColumn.SortPriority = fullTextPriority;
                    sortableColumns.Add(fullTextPriority, (FilterColumn)FullTextSearchColumn.Clone());
                }

                foreach(FilterColumn fc in columns)
                {
                    if(fc.SortDirection != SortingDirection.NoSorting)
                    {
                        int i = fc.SortPriority;
                        while(sortableColumns.ContainsKey(i)) 
                        {
                            i++;
                        }
                        fc.SortPriority = i;
                        // A clone is stored, so callers can change entries of the returned
                        // dictionary without touching this instance's columns.
                        sortableColumns.Add(i, (FilterColumn)fc.Clone());
                    }
                }

                return sortableColumns;
            }
        }

        public TimeFilterColumn TimeFilterColumn 
        { 
            get { return timeFilterColumn; } 
            set { timeFilterColumn = value; }
        }

        public static FilterColumns Merge(FilterColumns primary, FilterColumns secondary, FilterColumnMerge merge)
        {
            // If either argument is null, primary is returned as it is, even when primary is the
            // null one.
            if (primary == null || secondary == null) return primary;

            switch (merge)
            { 
                case FilterColumnMerge.AddNotExistingEntries:
                    return AddNotExistingEntries(primary, secondary);
                case FilterColumnMerge.RemoveDoubleEntries:
                    return RemoveDoubleEntries(primary, secondary);
                case FilterColumnMerge.RemoveNotExistingEntries:
                    return RemoveNotExistingEntries(primary, secondary);
                // Takes the time column's sorting and the language column from secondary. It then
                // removes primary columns whose Member secondary lacks, and adds secondary columns
                // whose Member primary lacks. Afterwards primary holds the same Members as
                // secondary, and for shared Members it keeps its own column objects and their
                // settings.
                case FilterColumnMerge.TimePrimaryColumnsSecondary:
                    if (primary.TimeFilterColumn != null && secondary.TimeFilterColumn != null)
                    {
                        primary.TimeFilterColumn.SortDirection = secondary.TimeFilterColumn.SortDirection;
                        primary.TimeFilterColumn.SortPriority = secondary.TimeFilterColumn.SortPriority;
                    }
                    primary.LanguageFilterColumn = secondary.LanguageFilterColumn;
                    primary = Merge(primary, secondary, FilterColumnMerge.RemoveNotExistingEntries);
                    return Merge(primary, secondary, FilterColumnMerge.AddNotExistingEntries);
                // An unrecognised mode leaves primary unchanged.
                default:
                    return primary;
            }

            
        }

        /// <summary>
        /// Appends each secondary column whose Member does not match any primary column, using
        /// CompareTo returning 0 as the match test. The column object from secondary is added
        /// directly, without Clone.
        /// </summary>
        private static FilterColumns AddNotExistingEntries(FilterColumns primary, FilterColumns secondary)
        {
            foreach (FilterColumn column in secondary.Columns)
            {
                    bool exists = false;
                    foreach (FilterColumn column_primary in primary.Columns)
                    {
                        if (column_primary.Member.CompareTo(column.Member)==0)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        primary.Columns.Add(column);
                    }
                
            }
            return primary;
        }

        /// <summary>
        /// Removes from primary every column whose Member also appears in secondary.
        /// </summary>
        private static FilterColumns RemoveDoubleEntries(FilterColumns primary, FilterColumns secondary)
        {
            List<FilterColumn> columns = new List<FilterColumn>();
            foreach (FilterColumn column_primary in primary.Columns)
            {
                    foreach (FilterColumn column_secondary in secondary.Columns)
                    {
                        if (column_primary.Member.CompareTo(column_secondary.Member)==0)
                        {
                            columns.Add(column_primary);
                            break;
                        }
                    }
            }
            // Matches are collected first and removed afterwards, because removing from
            // primary.Columns while enumerating it would invalidate the enumerator.
            foreach (FilterColumn column in columns)
            {
                    primary.Columns.Remove(column);
            }
            return primary;
        }

        /// <summary>
        /// Keeps only the primary columns whose Member appears somewhere in secondary.
        /// </summary>
        private static FilterColumns RemoveNotExistingEntries(FilterColumns primary, FilterColumns secondary)
        {
            List<FilterColumn> columns = new List<FilterColumn>();
            foreach (FilterColumn column_primary in primary.Columns)
            {
                bool exists = false;
                foreach (FilterColumn column_secondary in secondary.Columns)
                    {
                        if (column_primary.Member.CompareTo(column_secondary.Member)==0)
                        {
                            exists = true;
                            break;
                        }
                    }
                if (!exists)
                {
                    columns.Add(column_primary);
                }
            
            }
            // Removal is deferred until after the loop for the same enumerator reason as in
            // RemoveDoubleEntries.
            foreach (FilterColumn column in columns)
            {
                primary.Columns.Remove(column);
            }
            return primary;
        }


        public object Clone()
        {
            // The default constructor starts the copy with no time column and an empty list. The
            // time, language and full-text parts are set only when present on this instance.
            FilterColumns clonedFilterColumns = new FilterColumns();
            if (TimeFilterColumn != null)
            {
                clonedFilterColumns.TimeFilterColumn = (TimeFilterColumn)TimeFilterColumn.Clone();
            }

            foreach (FilterColumn fc in Columns)
            {
                clonedFilterColumns.Columns.Add((FilterColumn)fc.Clone());
            }

            if (LanguageFilterColumn != null)
            {
                clonedFilterColumns.LanguageFilterColumn = (LanguageFilterColumn)LanguageFilterColumn.Clone();
            }

            if (FullTextSearchColumn != null)
            {
                clonedFilterColumns.FullTextSearchColumn = (FilterColumn)FullTextSearchColumn.Clone();
            }

            return clonedFilterColumns;
        }
    }
}
