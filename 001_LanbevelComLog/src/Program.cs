/*
 * Starts the desktop application. It logs the start, sets up WinForms rendering and the skin, and
 * copies script templates into the per-user Scripts folder. It then blocks in the message loop of
 * the main form, which receives the command-line arguments.
 */
using DevExpress.Data;
using DevExpress.LookAndFeel;
using log4net;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Lanbevel.ComLog
{
    public static class Program
    {
        #region Variables

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Variables

        /// <summary>
        /// Creates the per-user Scripts folder on first access, so callers always get an existing
        /// directory.
        /// </summary>
        public static string ScriptsPath
        {
            get
            {
                var scriptsPath = System.IO.Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationAppDataPath, "Scripts");
                if (System.IO.Directory.Exists(scriptsPath) == false)
                    System.IO.Directory.CreateDirectory(scriptsPath);

                return scriptsPath;
            }
        }

        #region Methods

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Logger.Info("Program started");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // A skin that cannot be set is only logged, and startup goes on with the default
                // look.
                UserLookAndFeel.Default.SetSkinStyle("Black");
            }
            catch (Exception e)
            {
                Program.Logger.Error("could not set custom skin: " + e.Message);
            }

            CurrencyDataController.DisableThreadingProblemsDetection = true;

            // Runs before the main form opens. Templates are copied only when the Scripts folder
            // does not exist yet, so files the user has edited are kept.
            Misc.CopyScriptsFromTemplates();

            Application.Run(new FormMain(args));

            Logger.Info("Program ended");
        }

        #endregion Methods
    }
}
