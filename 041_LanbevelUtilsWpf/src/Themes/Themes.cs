using System;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Wpf.Themes
{
    /// <summary>
    /// The theme dictionary an application merges into its resources.
    /// </summary>
    public static class Themes
    {
        public static readonly Uri GenericThemeResourcePath = "Themes/GenericTheme.xaml".ToLocalUri();
    }
}
