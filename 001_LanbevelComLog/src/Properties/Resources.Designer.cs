namespace Lanbevel.ComLog.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The images of Resources.resx (the toolbar and tab images of the EventLOG dialog and the main form).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Lanbevel.ComLog.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static Bitmap change_password { get { return (Bitmap)ResourceManager.GetObject("change_password"); } }

        internal static Bitmap clear_event_log { get { return (Bitmap)ResourceManager.GetObject("clear_event_log"); } }

        internal static Bitmap connected { get { return (Bitmap)ResourceManager.GetObject("connected"); } }

        internal static Bitmap event_log { get { return (Bitmap)ResourceManager.GetObject("event_log"); } }

        internal static Bitmap read_event_log { get { return (Bitmap)ResourceManager.GetObject("read_event_log"); } }

        internal static Bitmap send { get { return (Bitmap)ResourceManager.GetObject("send"); } }
    }
}
