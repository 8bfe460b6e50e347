/*
 * Loads a ResourceDictionary from source and returns the entry for key cast to T. It returns
 * default(T) when loading or the cast throws.
 */
namespace Lanbevel.Utils.Wpf
{
    using System;
    using System.Windows;

    public static class ResourcesHelper
    {
        public static T GetResourceByName<T>(Uri source, object key)
        {
            try
            {
                return (T)new ResourceDictionary { Source = source }[key];
            }
            catch (Exception)
            {
                return default (T);
            }
        }
    }
}
