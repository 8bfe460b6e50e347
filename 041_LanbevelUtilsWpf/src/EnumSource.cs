/*
 * Attached EnumType property that, via reflection, fills the ItemsSource property of the object it
 * is set on with all values of the given enum type. Setting the property to null clears
 * ItemsSource.
 */
using System;
using System.Reflection;
using System.Windows;

namespace Lanbevel.Utils.Wpf
{
    public class EnumSource : DependencyObject
    {
        public static readonly DependencyProperty EnumTypeProperty = DependencyProperty.RegisterAttached(
            "EnumType", typeof (Type), typeof (EnumSource),
            new UIPropertyMetadata(null, EnumTypeChanged));

        public static Type GetEnumType(DependencyObject obj)
        {
            return (Type) obj.GetValue(EnumTypeProperty);
        }

        public static void SetEnumType(DependencyObject obj, Type value)
        {
            obj.SetValue(EnumTypeProperty, value);
        }

        private static void EnumTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Type type = GetEnumType(sender);

            // A null type is allowed and clears the source; a non-enum type throws before
            // ItemsSource is touched.
            if(type != null && !type.IsEnum)
            {
                throw new ArgumentException(string.Format("{0} is not an enum type", type));
            }

            // The property is looked up by name at run time, so this works on any object that has
            // a public ItemsSource property.
            PropertyInfo property = sender.GetType().GetProperty("ItemsSource");

            if(property == null)
            {
                throw new InvalidOperationException(string.Format("{0} has no ItemsSource property", sender));
            }

            // Enum.GetValues returns the values sorted by their underlying value; for example,
            // DayOfWeek gives Sunday through Saturday.
            property.SetValue(sender, type == null ? null : Enum.GetValues(type), null);
        }
    }
}
