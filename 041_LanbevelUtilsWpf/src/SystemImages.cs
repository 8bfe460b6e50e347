/*
 * Exposes the Windows shield system icon as a WPF ImageSource, calling ToImageSource on every
 * read.
 */
namespace Lanbevel.Utils.Wpf
{
    using System.Windows.Media;
    using Lanbevel.Utils.Wpf.ExtensionMethods;

    public static class SystemImages
    {
        public static ImageSource Shield => System.Drawing.SystemIcons.Shield.ToImageSource();
    }
}
