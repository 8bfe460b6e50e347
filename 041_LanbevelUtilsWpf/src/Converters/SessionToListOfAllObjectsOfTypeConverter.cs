/*
 * Returns all objects of one type from an XPO Session for binding, either as the session's
 * collection unchanged or as a new list of ObjectWrapper items led by an optional null entry.
 * Parameters are checked by type rather than cast, so a wrongly typed entry keeps its default; no
 * filter or sort is applied.
 */
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.Data.ExtensionMethods;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Lanbevel.Utils.Wpf.Converters
{
    public class SessionToListOfAllObjectsOfTypeConverter : IValueConverter
    {
        private class ObjectWrapper
        {
            private const string NoElementSelectedText = "Comwin_PropertiesEditor_NoElementSelected_Text";


            public ObjectWrapper(object obj, string nullMultiLanguageKey = null)
            {
                Object = obj;
                NullMultiLanguageKey = nullMultiLanguageKey;
            }


            public string NullMultiLanguageKey { get; set; }
            public object Object { get; }


            public override string ToString()
            {
                var nullKey = NullMultiLanguageKey ?? NoElementSelectedText;
                return Object == null ? MultiLang.Text(nullKey) : Object.ToString();
            }
        }



        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var session     = value     as Session;
            var paramsArray = parameter as object[];

            if (session == null || paramsArray == null || paramsArray.Length < 2) return null;


            var objectType       = paramsArray[0] as Type;
            var includeNullOption = false;
            var wrap = true;

            string sortDescription = null;
            if (paramsArray[1] is bool) includeNullOption = (bool)paramsArray[1];
            if (paramsArray.Length > 2 && paramsArray[2] is bool) wrap = (bool)paramsArray[2];
            // Despite its name, sortDescription only becomes the text key of the null entry; a
            // string array gives its first element, so {"KeyA", "KeyB"} yields "KeyA".
            if (paramsArray.Length > 3 && paramsArray[3] is string) sortDescription = (string)paramsArray[3];
            if (paramsArray.Length > 3 && paramsArray[3] is string[]) sortDescription = ((string[])paramsArray[3]).FirstOrDefault();


            if (!wrap)
            {
                // Returned as is, so the include-null flag has no effect here.
                return session.GetAllObjects(objectType);
            }
            else
            {
                var resultList = new List<ObjectWrapper>();

                // Only the null entry gets the key; without one, ToString falls back to the
                // default placeholder key.
                if (includeNullOption) resultList.Add(new ObjectWrapper(null, sortDescription));
                session.GetAllObjects(objectType).Cast<object>()
                       .Select(x => new ObjectWrapper(x))
                       .ForEach(resultList.Add);

                return resultList;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
