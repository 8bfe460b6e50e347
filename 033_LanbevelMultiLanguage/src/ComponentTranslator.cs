/*
 * Applies resource translations to the members of a component by reflection. Translate fetches the
 * translations registered for the runtime type of TranslationContext and resolves each ControlName
 * to a non-public field value, or to the context object itself when the name matches one of its
 * type names. SetProperty then walks the translation's property path and writes the text picked
 * from the culture fallback list. With the two-argument constructor only the member that is the
 * same object as ComponentToTranslate is written; with the one-argument constructor every resolved
 * member is.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Lanbevel.MultiLanguage
{
    internal class ComponentTranslator : IDisposable
    {
        #region Fields
        /// <summary>
        /// True only when built by the two-argument constructor; it limits writes to
        /// ComponentToTranslate.
        /// </summary>
        private readonly bool singleComponentTranslation;
        private bool isDisposed;
        #endregion

        #region Construction
        /// <summary>
        /// Whole-context mode: every member found in the component is translated, and
        /// ComponentToTranslate stays null.
        /// </summary>
        public ComponentTranslator(Component component)
        {
            ComponentToTranslate = null;
            TranslationContext = component;
            this.singleComponentTranslation = false;
        }

        public ComponentTranslator(Component translationContext, Component component)
        {
            ComponentToTranslate = component;
            TranslationContext = translationContext;
            this.singleComponentTranslation = true;
        }
        #endregion

        #region Properties
        public Component ComponentToTranslate { get; private set; }

        public Component TranslationContext { get; private set; }
        #endregion

        #region Methods
        public void Translate()
        {
            Translate(MultiLang.CultureFallback);
        }

        /// <summary>
        /// cultureFallback must hold at least one culture, because its first entry is read for
        /// every translation; each written value comes from the first culture in the list that has
        /// one.
        /// </summary>
        public void Translate(List<CultureInfo> cultureFallback)
        {
            // get all translations from this type
            List<Translation> translations = MultiLang.TranslationManager.GetTranslationByType(TranslationContext.GetType());

            // only translate controls once (controls are double declared)
            List<string> translatedKeys = new List<string>();

            foreach (Translation translation in translations)
            {
                // find the controls by name
                object controlInstance = GetFieldInstance(TranslationContext, translation.ControlName);

                // if the main language is not available we have to translate every control
                bool mainTranslationIsMissing = !translation.AvailableLanguages.Contains(cultureFallback[0]);

                // translate the control with the translation
                if (controlInstance != null && !translatedKeys.Contains(translation.Key))
                {
                    // We may only set the properties of the control we are currently to translate
                    Boolean okayToSetProperty;
                    // The == here compares references, so in single mode only the field whose
                    // value is the very ComponentToTranslate object is written.
                    if (this.singleComponentTranslation)
                    {
                        okayToSetProperty = this.ComponentToTranslate == controlInstance;
                    }
                    else
                    {
                        okayToSetProperty = true;
                    }

                    if (okayToSetProperty)
                    {
                        SetProperty(controlInstance, translation, cultureFallback);
                        // A key is marked done only when its translation has the main culture. A
                        // later declaration of the same key that does have it can still overwrite
                        // the fallback text written earlier, while one after a complete entry is
                        // skipped.
                        if (!mainTranslationIsMissing)
                        {
                            translatedKeys.Add(translation.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches non-public instance fields up the base-type chain, because GetField with
        /// NonPublic does not return private fields declared in a base class. Public fields are not
        /// searched, and null comes back when no type declares the name.
        /// </summary>
        private FieldInfo GetFieldInfo(Type type, string fieldName)
        {
            FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);

            if (fieldInfo == null && type.BaseType != null)
            {
                return GetFieldInfo(type.BaseType, fieldName);
            }

            return fieldInfo;
        }

        private object GetFieldInstance(object instance, string fieldName)
        {
            FieldInfo fieldInfo = GetFieldInfo(instance.GetType(), fieldName);
            // With no such field, the name may refer to the object itself: a ControlName of
            // "MainForm" on an instance of a type named MainForm, as produced for $this entries,
            // returns the instance. The loop stops once the next type derives directly from
            // object, so that type is not compared.
            if (fieldInfo == null)
            {
                Type basetype = instance.GetType();

                do
                {
                    if (fieldName.Equals(basetype.Name))
                    {
                        // The name of the translated element has to have the same name as the object
                        return instance;
                    }
                    else
                    {
                        basetype = basetype.BaseType;
                    }
                } while (!(basetype.BaseType.Equals(typeof(Object))));

                return null;
            }
            else
            {
                return fieldInfo.GetValue(instance);
            }
        }

        /// <summary>
        /// Resolves each name in PropertyNames against the object produced by the previous one,
        /// then writes into the last property. A translation with an empty PropertyNames array
        /// finds no property and writes nothing.
        /// </summary>
        private void SetProperty(object instance, Translation translation, List<CultureInfo> cultureFallback)
        {
            const BindingFlags BINDING_FLAGS = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty;
            PropertyInfo propertyInfo = null;
            object resultInstance = instance;

            // find the property to set
            for (int i = 0; i < translation.PropertyNames.Length; i++)
            {
                string propertyName = translation.PropertyNames[i];

                try
                {
                    propertyInfo = resultInstance.GetType().GetProperty(propertyName, BINDING_FLAGS);
                }
                catch (AmbiguousMatchException)
                {
                    //find declaring type implementing property   
                    Type type = resultInstance.GetType();
                    // GetProperty throws when several public properties share the name, such as
                    // one hidden with new in a derived type; this walk takes the declaration
                    // nearest to the runtime type.
                    do
                    {
                        propertyInfo = type.GetProperty(propertyName, BINDING_FLAGS | BindingFlags.DeclaredOnly);
                        type = type.BaseType;
                    } while (propertyInfo == null && type != null && type != typeof (object));
                }

                // result is not the instance it can still be a property that is located under another control (e.g. lblLayout.Text)
                if (propertyInfo != null && i < translation.PropertyNames.Length - 1)
                {
                    // get the underlying instance
                    resultInstance = propertyInfo.GetValue(resultInstance, null);
                    if (resultInstance == null)
                    {
                        return;
                    }
                }
            }

            // set the property
            if (propertyInfo != null && propertyInfo.CanWrite && propertyInfo.PropertyType.Equals(typeof(string)))
            {
                // A null intermediate property value ends the walk before this line is reached.
                Type resultType = resultInstance.GetType();
                if (resultType.IsSubclassOf(propertyInfo.DeclaringType) || propertyInfo.DeclaringType.Equals(resultType))
                {
                    // GetValueByCultures returns an empty string when no listed culture has a
                    // value, so the property is then set to empty text.
                    propertyInfo.SetValue(resultInstance, translation.GetValueByCultures(cultureFallback), null);
                }
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.isDisposed)
            {
                this.isDisposed = true;
            }
        }
        #endregion
    }
}
