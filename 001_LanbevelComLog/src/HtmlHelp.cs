/*
 * Opens a bookmark in the local HTML help by building a file URL under the application folder. It
 * starts the browser named by the registry's HTTP open command, with that URL as the argument. Any
 * failure is reported in a message box.
 */
namespace Lanbevel.ComLog
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// Shows the local HTML help in the default browser.
    /// </summary>
    internal class HtmlHelp
    {
        private static string htmlRoot;

        static HtmlHelp()
        {
            htmlRoot = "file:///" + Application.StartupPath.Replace('\\', '/') + "/doc/ComLog_EN.htm#";
        }

        public static void ShowHelp(string bookmark)
        {
            try
            {
                string url = htmlRoot + bookmark;
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = GetDefaultBrowser();
                // Encodes spaces so a path with spaces stays a single argument.
                process.StartInfo.Arguments = url.Replace(" ", "%20");
                process.Start();
                if (!process.WaitForInputIdle(5000))
                {
                    MessageBox.Show("Could not start default browser within given timeout", "Error printing via Browser");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot show help for: '" + bookmark + "'\r\n" + ex.Message, "Error");
            }
        }

        public static string GetDefaultBrowser()
        {
            string browser = string.Empty;
            RegistryKey key = null;
            try
            {
                // If the key or value is missing, the call below throws; the exception is not
                // caught here and is caught by ShowHelp.
                key = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);

                //trim off quotes
                browser = key.GetValue(null).ToString().ToLower().Replace("\"", string.Empty);
                // For example, "c:\app\browser.exe" -- "%1" becomes c:\app\browser.exe -- %1 once
                // lowercased and stripped of quotes. Cutting after the last ".exe" then leaves
                // c:\app\browser.exe.
                if (!browser.EndsWith("exe"))
                {
                    //get rid of everything after the ".exe"
                    browser = browser.Substring(0, browser.LastIndexOf(".exe") + 4);
                }
            }
            finally
            {
                if (key != null) key.Close();
            }

            return browser;
        }
    }
}
