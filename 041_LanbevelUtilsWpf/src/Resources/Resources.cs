using System;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Wpf.Resources
{
    /// <summary>
    /// The dictionary of shared resources an application merges into its resources.
    /// </summary>
    public static class Resources
    {
        public static readonly Uri GenericResourcesPath = "Resources/GenericResources.xaml".ToLocalUri();
    }
}
