namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// Which entries of a window's system menu are enabled.
    /// </summary>
    public class SystemMenuOptions
    {
        /// <summary>
        /// Every entry enabled.
        /// </summary>
        public static SystemMenuOptions Default => new SystemMenuOptions();

        public bool ShowClose { get; set; } = true;

        public bool ShowMaximize { get; set; } = true;

        public bool ShowMinimize { get; set; } = true;

        public bool ShowMove { get; set; } = true;

        public bool ShowRestore { get; set; } = true;

        public bool ShowSize { get; set; } = true;
    }
}
