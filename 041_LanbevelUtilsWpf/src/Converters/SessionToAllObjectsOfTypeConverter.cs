/*
 * Turns an XPO Session into a ListCollectionView of the non-deleted objects of one type, filtered
 * and optionally sorted, for binding lists. The binding parameter is an object array of type,
 * include-null flag, wrap flag, sort property names and an extra predicate; fewer than two entries
 * yields null. When wrapping, each object sits in an ObjectWrapper, and ObjectComparer unwraps it
 * before comparing the named properties by reflection. Deleted objects are dropped when the list
 * is built, and the view's Filter repeats that check with the extra predicate on each refresh.
 */
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.Data.ExtensionMethods;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace Lanbevel.Utils.Wpf.Converters
{
    public class SessionToAllObjectsOfTypeConverter : IValueConverter
    {
        private class ObjectComparer : IComparer
        {
            public ObjectComparer(string[] sortDescriptions, bool wrap)
            {
                SortDescriptions = sortDescriptions;
                Wraped = wrap;
            }


            private string[] SortDescriptions { get; }
            private bool Wraped { get; }


            public int Compare(object x, object y)
            {
                return CompareInternal(x, y, Wraped);
            }


            private int CompareInternal(object x, object y, bool wrap)
            {
                if (x == y) return 0;
                // A null sorts before anything, so the null option, whose wrapper holds a null
                // Object, stays first once unwrapped.
                if (x == null) return -1;
                if (y == null) return 1;

                if (wrap)
                {
                    var xWrapper = x as ObjectWrapper;
                    var yWrapper = y as ObjectWrapper;
                    if (x == y) return 0;
                    if (x == null) return -1;
                    if (y == null) return 1;
                    // Compares the wrapped objects themselves; wrap is passed as false so the
                    // recursion stops after one level.
                    return CompareInternal(xWrapper.Object, yWrapper.Object, false);
                }
                else
                {
                    // Keys apply in order and the first non-zero result decides; with {"Name",
                    // "Code"}, two objects with equal Name are ordered by Code, and 0 is returned
                    // if all keys tie or fail.
                    foreach (var sortDescription in SortDescriptions)
                    {
                        try
                        {
                            // Looked up on each runtime type separately, so a key missing on
                            // either object is skipped for that pair.
                            var xPropertyInfo = x.GetType().GetProperty(sortDescription);
                            var yPropertyInfo = y.GetType().GetProperty(sortDescription);

                            if (xPropertyInfo != null && yPropertyInfo != null)
                            {
                                var result = Comparer.Default.Compare(
                                    xPropertyInfo.GetValue(x, null),
                                    yPropertyInfo.GetValue(y, null));

                                if (result != 0) return result;
                            }
                        }
                        catch { }
                    }

                    return 0;
                }
            }
        }

        private class ObjectWrapper
        {
            public ObjectWrapper(object obj)
            {
                Object = obj;
            }


            public object Object { get; }


            /// <summary>
            /// Lists that show items by ToString display this localized placeholder for the null
            /// entry.
            /// </summary>
            public override string ToString()
            {
                return Object == null
                    ? MultiLang.Text("Comwin_PropertiesEditor_NoElementSelected_Text")
                    : Object.ToString();
            }
        }



        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var session     = value     as Session;
            var paramsArray = parameter as object[];

            if (session == null || paramsArray == null || paramsArray.Length < 2) return null;


            var            objectType       = paramsArray[0] as Type;
            var            includeNullOption = false;
            var            wrap = true;
            Func<object, bool> extraFilter = obj => true;

            // Each optional entry is read in its own try, so a missing or wrongly typed value
            // keeps its default: no null option, wrapping on, no sort and an accept-all filter.
            try { includeNullOption = (bool)paramsArray[1]; } catch { }
            try { if(paramsArray.Length > 2) wrap = (bool)paramsArray[2]; } catch { }

            string[] sortDescriptions = null;
            try { if(paramsArray.Length > 3) sortDescriptions = (string[])paramsArray[3]; } catch { }

            try { if (paramsArray.Length > 4) extraFilter     = ((Func<object, bool>)paramsArray[4]) ?? extraFilter; } catch { }


            IList objects;
            if (!wrap)
            {
                objects = new List<object>();
                session.GetAllObjects(objectType).Cast<XPBaseObject>().Where(x => !x.IsDeleted).ForEach(x => objects.Add(x));
            }
            else
            {
                objects = new List<ObjectWrapper>();

                // The null option exists only in wrapped mode; unwrapped lists ignore the flag.
                if (includeNullOption) objects.Add(new ObjectWrapper(null));
                session.GetAllObjects(objectType).Cast<XPBaseObject>().Where(x => !x.IsDeleted).Select(x => new ObjectWrapper(x)).ForEach(x => objects.Add(x));
            }

            // With CustomSort null the items stay in the order they were added.
            return new ListCollectionView(objects)
            {
                Filter = obj =>
                {
                    if (wrap)
                    {
                        var objWrapper = obj as ObjectWrapper;
                        // The null entry passes regardless of extraFilter; the deletion check is
                        // repeated here so it applies on every refresh of the view.
                        return objWrapper != null
                                  && (objWrapper.Object == null
                                      || (objWrapper.Object is XPBaseObject && !((XPBaseObject)objWrapper.Object).IsDeleted && extraFilter((XPBaseObject)objWrapper.Object)));
                    }

                    return (obj is XPBaseObject && !((XPBaseObject)obj).IsDeleted && extraFilter((XPBaseObject)obj));
                },
                CustomSort = (sortDescriptions != null ? new ObjectComparer(sortDescriptions, wrap) : null)
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
