/*
 * Represents one translatable resource entry: a control name and property path parsed from a
 * resource name, plus its text per culture. Create parses the name and namespace and stores the
 * first value. AddValue adds further cultures and keeps the first value given for each, and
 * GetValueByCultures reads the first match in a fallback order. Equality rests on namespace, name
 * and the full set of values, so Key, ControlName and PropertyNames take no part in it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using log4net;
using log4net.Util;

namespace Lanbevel.MultiLanguage
{
    internal class Translation : IEquatable<Translation>
    {
        #region Fields
        /// <summary>
        /// Maps each culture to its text; legacy Chinese cultures are stored under their parent, as
        /// done in AddValue.
        /// </summary>
        private readonly Dictionary<CultureInfo, string> values;

        private const string ResXDefaultKeyword = ">>";
        private const string ResXThisAccessKeyword = "$this";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(Translation));
        #endregion
        #region construction
        private Translation()
        {
            values = new Dictionary<CultureInfo, string>();
        }
        #endregion
        #region properties
        public string Namespace { get; private set; }

        public string FullName { get; private set; }

        public string Key { get; private set; }

        public string ControlName { get; private set; }

        public string[] PropertyNames { get; private set; }

        public Dictionary<CultureInfo, string> Values
        {
            get
            {
                return values;
            }
        }

        /// <summary>
        /// Returns a new list of the cultures on each call, so changes to that list do not reach
        /// the dictionary.
        /// </summary>
        public List<CultureInfo> AvailableLanguages
        {
            get
            {
                return values.Keys.ToList();
            }
        }

        private String Name { get; set; }
        #endregion

        #region methods

        /// <summary>
        /// Example: baseName "App.MainForm.de", name "lblTitle.Text" and culture de give Namespace
        /// "App.MainForm", ControlName "lblTitle", PropertyNames ["Text"], Key "lblTitle.Text" and
        /// FullName "App.MainForm.lblTitle.Text".
        /// </summary>
        public static Translation Create(string baseName, string name, string value, CultureInfo culture)
        {
            var translation = new Translation();
            var propertyPath = string.Empty;

            //split name in control and property path parts ("lblTitle.Text.Text")
            string[] controlAndPropertyNames = name.Split('.');

            if (controlAndPropertyNames.Length == 0)
                throw new ArgumentException("empty name");

            if (controlAndPropertyNames[0].StartsWith(ResXDefaultKeyword))
            {
                // leading >> is ignored because this indicates there is a default value for not neutral cultures
                controlAndPropertyNames[0] = controlAndPropertyNames[0].Substring(ResXDefaultKeyword.Length);
            }

            // namespace is the base name without the culture info at the end
            if (baseName.EndsWith(string.Format(".{0}", culture.Name)))
            {
                // For "App.MainForm.de" this keeps 15 - 2 - 1 = 12 characters, "App.MainForm".
                translation.Namespace = baseName.Substring(0, baseName.Length - culture.Name.Length - 1);
            }
            else
            {
                translation.Namespace = baseName;
            }

            // A name with no dot becomes a control without a property path. An empty name gives
            // empty ControlName, Name and Key, and ComponentTranslator writes nothing for such
            // entries.
            if (controlAndPropertyNames.Length == 1)
            {
                // there is no property path -> a control is linked to a translation
                translation.Name = name;
                translation.ControlName = controlAndPropertyNames[0];
                translation.PropertyNames = new string[] {};
                propertyPath = string.Empty;
            }
            else if (controlAndPropertyNames.Length == 2)
            {
                // there is one level on the property path -> we find the assignment .Text
                translation.ControlName = controlAndPropertyNames[0];
                translation.Name = controlAndPropertyNames[0];
                translation.PropertyNames = new[] {controlAndPropertyNames[1]};
                propertyPath = controlAndPropertyNames[1];

                // For "$this.Text" under Namespace "App.MainForm", ControlName becomes "MainForm",
                // which ComponentTranslator matches against the type name of the context object
                // itself.
                if (controlAndPropertyNames[0].Equals(ResXThisAccessKeyword))
                {
                    // $this addresses the class itself -> the control name is the class name
                    var classParts = translation.Namespace.Split('.');
                    if (classParts.Length > 0)
                    {
                        translation.ControlName = classParts[classParts.Length - 1];
                    }
                }
            }
            else if (controlAndPropertyNames.Length > 2)
            {
                // there is more than one layer on the property path
                translation.ControlName = controlAndPropertyNames[0];
                translation.Name = controlAndPropertyNames[0];
                // For "pnl.Header.Text", PropertyNames is ["Header", "Text"] and the property path
                // is "Header.Text", so the Key is "pnl.Header.Text".
                translation.PropertyNames = name.Substring(controlAndPropertyNames[0].Length + 1)
                                                .Split('.');
                propertyPath = name.Substring(controlAndPropertyNames[0].Length + 1);
            }

            translation.Key = string.Format(string.IsNullOrEmpty(propertyPath) ? "{0}" : "{0}.{1}",
                                                  translation.Name,
                                                  propertyPath);

            var nameParts = new List<string>();

            var fullName = new StringBuilder();
            if (!translation.Namespace.Equals(string.Empty))
            {
                nameParts.Add(translation.Namespace);
            }
            if (!translation.Name.Equals(string.Empty) && !translation.Name.Contains(ResXThisAccessKeyword))
            {
                nameParts.Add(translation.Name);
            }
            // For $this entries the Key repeats the class name, e.g. "MainForm.MainForm.Text".
            // FullName uses the class name instead of "$this", giving
            // "App.MainForm.MainForm.Text".
            if(translation.Name.Contains(ResXThisAccessKeyword))
            {
                var classNamespaceParts = translation.Namespace.Split('.');
                if (classNamespaceParts.Length > 0)
                {
                    nameParts.Add(classNamespaceParts[classNamespaceParts.Length - 1]);
                    translation.Key = string.Format("{0}.{0}.{1}", classNamespaceParts[classNamespaceParts.Length - 1], propertyPath);
                }
            }
            nameParts.AddRange(translation.PropertyNames);

            // Joins the parts with dots; an empty namespace or name was never added, so no leading
            // or doubled dot appears.
            for (var i = 0; i < nameParts.Count; i++)
            {
                fullName.Append(nameParts[i]);
                if (i < nameParts.Count - 1)
                {
                    fullName.Append(".");
                }
            }

            translation.FullName = fullName.ToString();
            // Stores the first value through AddValue so the newline and Chinese-culture
            // normalization apply to it as well.
            translation.AddValue(value, culture);

            return translation;
        }

        /// <summary>
        /// The list order decides priority: with [de-CH, de, en] and values for de and en, the de
        /// text is returned. No match or an empty list gives an empty string.
        /// </summary>
        public string GetValueByCultures(List<CultureInfo> cultures)
        {
            foreach (var culture in cultures)
            {
                if (values.ContainsKey(culture))
                    return values[culture];
            }

            return string.Empty;
        }

        /// <summary>
        /// Values must match in both directions: the same count, and every culture present in each
        /// dictionary with an equal string. Key, ControlName and PropertyNames are not compared.
        /// </summary>
        public bool Equals(Translation comparator)
        {
            var valuesEqual = true;

            valuesEqual = comparator.values.Count == values.Count;

            if (valuesEqual)
            {
                foreach (var value in comparator.values)
                {
                    if (!values.ContainsKey(value.Key) || !values[value.Key].Equals(value.Value))
                    {
                        valuesEqual = false;
                        break;
                    }
                }
                foreach (var value in values)
                {
                    if (!comparator.values.ContainsKey(value.Key) || !comparator.values[value.Key].Equals(value.Value))
                    {
                        valuesEqual = false;
                        break;
                    }
                }
            }

            return comparator.Namespace == Namespace && comparator.Name == Name && valuesEqual;
        }

        public override int GetHashCode()
        {
            // The hash uses namespace and name, which equal translations always share.
            unchecked
            {
                // Starts at 17 and multiplies by 31 before adding each part; unchecked lets the
                // product wrap on overflow instead of throwing.
                var hash = 17;
                hash = hash * 31 + (Namespace == null ? 0 : Namespace.GetHashCode());
                hash = hash * 31 + (Name == null ? 0 : Name.GetHashCode());
                return hash;
            }
        }

        public override bool Equals(object comparator)
        {
            // Any argument that is not a Translation, including null, is unequal.
            if (!(comparator is Translation)) return false;

            return Equals((Translation) comparator);
        }

        /// <summary>
        /// The text may contain a literal backslash-r-backslash-n sequence, which is turned into
        /// Environment.NewLine before storing.
        /// </summary>
        public void AddValue(string value, CultureInfo culture)
        {
            CultureInfo linkedCulture = LanguageMapper.MapOldToNewChinese(culture);

            // The first value for a culture is kept. A later identical value is ignored silently,
            // and a differing one is only logged as a warning.
            if (!this.values.ContainsKey(linkedCulture))
            {
                this.values.Add(linkedCulture, value.Replace("\\r\\n", Environment.NewLine));
            }
            else
            {
                var newOne = value.Replace("\\r\\n", Environment.NewLine);
                var orginalOne = this.values[linkedCulture];
                if(orginalOne != newOne)
                    Logger.WarnFormatExt("Duplicate language entry: FullName = {0}, value in dictionary = {1}, differeing value {2} wont be set in translation dictionary.", this.FullName, orginalOne, newOne);
            }
        }
        #endregion
    }
}
