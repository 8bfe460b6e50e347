/*
 * Hosts a KiTTY SSH client inside this WPF window by starting the portable executable and
 * reparenting its main window into a WinForms panel. When the native window is created, it copies
 * a default session file into the user's application data folder, builds the command line from the
 * public Username, Password, Host, Port and Cmd fields, and launches the process, so those fields
 * must be set before the window is shown. Size changes keep the embedded window fitted to the
 * panel. The client's exit closes this window, and closing this window kills the client and
 * deletes the copied session file.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Threading;
using System.IO;
using System.ComponentModel;
using Lanbevel.Support.Logging;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Interaction logic for PuttyWindow.xaml
    /// </summary>
    public partial class PuttyWindow : MetroWindow
    {
        /// <summary>
        /// Resolved from the folder of the executing assembly, in a KiTTY subfolder.
        /// </summary>
        public static string KittyExe = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"KiTTY", "kitty_portable.exe");
        private static string kittyDefaultSessionFile = "kittyDefault.ktx";
        /// <summary>
        /// Per-user copy location under application data, with a folder named after the entry
        /// assembly.
        /// </summary>
        private static string kittyDefaultSessionFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Lanbevel", "TS", Assembly.GetEntryAssembly().GetName().Name, kittyDefaultSessionFile);

        public string Username;
        public string Password;
        public string Host;
        /// <summary>
        /// Defaults to the standard SSH port when the caller does not set it.
        /// </summary>
        public int Port = 22;
        public string Cmd;

        /// <summary>
        /// Assigned in RunApplication; it stays null until then, which ResizeEmbeddedApp and
        /// OnClosing check.
        /// </summary>
        private Process m_Process;

        const int SWP_NOZORDER = 0x0004;
        const int SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Style bits that are later cleared so the embedded window has no title bar and no
        /// resizable frame.
        /// </summary>
        const int GWL_STYLE = (-16);
        const int WS_CAPTION = 0x00C00000; /* WS_BORDER | WS_DLGFRAME  */
        const int WS_BORDER = 0x00800000;
        const int WS_THICKFRAME = 0x00040000;

        const int SW_MAXIMIZE = 3;


        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32")]
        private static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);

        [DllImport("user32")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// WinForms panel whose native handle becomes the parent of the client's window, since WPF
        /// elements have no window handle of their own.
        /// </summary>
        System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();

        public PuttyWindow()
        {
            InitializeComponent();

            windowsFormsHost.Child = panel;
        }

        /// <summary>
        /// Runs once this window has a native handle, so the panel's handle is available when the
        /// client window is reparented.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Overwrites any earlier copy with the session file shipped beside the entry assembly;
            // exceptions here are not caught.
            File.Copy(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Kitty", kittyDefaultSessionFile), kittyDefaultSessionFilePath, true);

            // For example, Port 22, Username root and Host server1 give -ssh, then -pw with the
            // password, -kload with the quoted session path, and -P 22 root@server1.
            string arguments = string.Format("-ssh -pw {0} -kload \"{1}\" -P {2} {3}@{4}", Password, kittyDefaultSessionFilePath, Port, Username, Host);
            if (!string.IsNullOrEmpty(Cmd))
            {
                // The command is wrapped in double quotes so it reaches KiTTY as one argument.
                arguments += string.Format(" -cmd \"{0}\"", Cmd);
            }

            RunApplication(KittyExe, arguments);
        }

        private void RunApplication(string fileName, string arguments)
        {
            try
            {
                // EnableRaisingEvents must be true for Exited to fire; the working directory is
                // the executable's own folder.
                m_Process = new Process
                {
                    EnableRaisingEvents = true,
                    StartInfo = {
                        FileName = fileName,
                        WorkingDirectory = Path.GetDirectoryName(fileName),
                        Arguments = arguments,
                    }
                };
                m_Process.Exited += Process_Exited;
                m_Process.Start();
                // Blocks the UI thread until the client is idle. If no main window is reported
                // yet, it polls every 50 ms for up to 10 seconds, calling Refresh because
                // MainWindowHandle is cached.
                m_Process.WaitForInputIdle();

                if (m_Process.MainWindowHandle == IntPtr.Zero)
                {
                    DateTime before = DateTime.Now;

                    while ((DateTime.Now - before).TotalSeconds < 10)
                    {
                        System.Threading.Thread.Sleep(50);
                        m_Process.Refresh();

                        if (m_Process.MainWindowHandle != IntPtr.Zero)
                            break;
                    }
                }

                // If no window appeared within the wait, nothing is embedded and the client keeps
                // its own top-level window.
                if (m_Process.MainWindowHandle != IntPtr.Zero)
                {
                    SetParent(m_Process.MainWindowHandle, panel.Handle);
                    ShowWindow(m_Process.MainWindowHandle, SW_MAXIMIZE);

                    int style = GetWindowLong(m_Process.MainWindowHandle, GWL_STYLE);
                    // Clears only the caption and thick-frame bits and keeps every other style bit
                    // read from GetWindowLong.
                    style &= ~(WS_CAPTION | WS_THICKFRAME);
                    SetWindowLong(m_Process.MainWindowHandle, GWL_STYLE, style);

                    ResizeEmbeddedApp();
                    // Setting Topmost on and then off brings this window to the front without
                    // leaving it pinned above other windows.
                    Topmost = true;
                    Topmost = false;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the window stays open.
                Log.Exception(this, ex);
            }
        }

        /// <summary>
        /// Exited is raised off the UI thread, so Close is marshalled to the window's dispatcher.
        /// </summary>
        void Process_Exited(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() => { Close(); }));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Refresh updates HasExited before the kill decision. The session file is deleted only
            // when a process was created, and any exception is logged without cancelling the
            // close.
            base.OnClosing(e);
            try
            {
                if (m_Process != null)
                {
                    m_Process.Refresh();
                    if (!m_Process.HasExited)
                        m_Process.Kill();
                    File.Delete(kittyDefaultSessionFilePath);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(this, ex);
            }
        }

        private void MetroWindow_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            ResizeEmbeddedApp();
        }

        /// <summary>
        /// Moves the embedded window to 0,0 and sizes it to the panel's client area, without
        /// activating it or changing its z-order.
        /// </summary>
        private void ResizeEmbeddedApp()
        {
            if (m_Process == null)
                return;

            SetWindowPos(m_Process.MainWindowHandle, IntPtr.Zero, 0, 0, panel.ClientSize.Width, panel.ClientSize.Height, SWP_NOACTIVATE | SWP_NOZORDER);
        }
    }
}
