/*
 * Edits the machine-wide Path value in the registry and broadcasts a settings change so running
 * programs can reload their environment. AddToPath and RemoveFromPath both read the current value
 * through getOldPath and write through setNewPath. setNewPath stores the value as an expandable
 * string, then sends WM_SETTINGCHANGE with "Environment" to all top-level windows. Writing under
 * HKEY_LOCAL_MACHINE needs administrative rights.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace Lanbevel.TS.rcis_ctl
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Broadcast handle and message constants for SendMessageTimeout; SMTO_ABORTIFHUNG stops
        /// waiting on windows that are not responding.
        /// </summary>
        static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);
        const int WM_SETTINGCHANGE = 0x001A;
        const int SMTO_ABORTIFHUNG = 0x0002;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessageTimeout(
            IntPtr hWnd,
            int Msg,
            IntPtr wParam,
            string lParam,
            uint fuFlags,
            uint uTimeout,
            IntPtr lpdwResult
        );

        /// <summary>
        /// Appends the directory plus ';', adding a separating ';' only when the old value lacks a
        /// trailing one; e.g. "C:\A" becomes "C:\A;C:\tools;". Returns true only when the result is
        /// under 2048 characters. From 2048 to 4095 it still writes but returns false with a reboot
        /// notice, and at 4096 or more nothing is written.
        /// </summary>
        public static bool AddToPath(string directory, Action<string> progress = null)
        {
            progress?.Invoke(string.Format("Adding {0} to path...", directory));
            string oldPash = getOldPath();
            // A plain substring test, so text already present gives false without any write.
            if (!oldPash.Contains(directory))
            {
                string format = string.Empty;
                if (oldPash.EndsWith(";"))
                {
                    format = "{0}{1};";
                }
                else
                {
                    format = "{0};{1};";
                }

                string newPath = string.Format(format, oldPash, directory);
                if (newPath.Length >= 2048 && newPath.Length < 4096)
                {
                    progress?.Invoke("Path length exceeded 2048 bytes; reboot required!");
                    setNewPath(newPath);
                    return false;
                }
                else if (newPath.Length >= 4096)
                {
                    progress?.Invoke("Path length exceeded 4096 bytes; not adding to path");
                    return false;
                }
                else
                {
                    setNewPath(newPath);
                    return true;
                }
            }
            return false;
        }

        public static bool RemoveFromPath(string directory, Action<string> progress = null)
        {
            progress?.Invoke(string.Format("Removing {0} from path...", directory));
            // Deletes every occurrence of the directory text, then collapses doubled separators
            // twice, e.g. "C:\A;C:\tools;C:\B" becomes "C:\A;;C:\B" and then "C:\A;C:\B". It
            // returns true whether or not anything was removed.
            setNewPath(getOldPath().Replace(directory, string.Empty).Replace(";;", ";").Replace(";;", ";"));
            return true;
        }

        private static string getOldPath()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment");
            // DoNotExpandEnvironmentNames keeps %VAR% references unexpanded, so writing the value
            // back keeps them as references. A missing value reads as empty.
            string path = (string)key.GetValue("Path", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames);
            // Rewrites the value as ExpandString before any change, so its kind is expandable even
            // if the caller then writes nothing.
            key.SetValue("Path", path, RegistryValueKind.ExpandString);
            return path;
        }

        private static void setNewPath(string newPath)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment");
            key.SetValue("Path", newPath, RegistryValueKind.ExpandString);

            SendMessageTimeout(HWND_BROADCAST, WM_SETTINGCHANGE, IntPtr.Zero,
                "Environment", SMTO_ABORTIFHUNG, 5000, IntPtr.Zero);
        }
    }
}
