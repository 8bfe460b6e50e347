using System.Reflection;
using System.Windows;
using Lanbevel.Support.Logging;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// The GUI's start: sets up logging as the console does, then opens the main window
    /// (StartupUri).
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Log.Init("log4net.config", "log4net_template.config");
        }

        /// <summary>
        /// The product name, shown in the window title.
        /// </summary>
        public static string GetName()
        {
            return Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyProductAttribute>().Product;
        }

        public static string GetInformationalVersion()
        {
            return Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        }
    }
}
