using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Start-up splash of the programs (ComLog, IPStationConfig) and their About box: product name and
    /// version, a status line, copyright and trademark. The splash is a plain top-most window of the
    /// thread that shows it (Mono's WinForms does not share windows between UI threads); it stays at
    /// least MinDisplayTime milliseconds.
    /// </summary>
    public static class SplashScreen
    {
        private static DateTime shownAt;
        private static string copyright = string.Empty;
        private static string trademark = string.Empty;
        private static string status = string.Empty;

        public static int MinDisplayTime { get; set; }

        public static Form SplashForm { get; private set; }

        public static void ShowSplashScreen()
        {
            if (SplashForm != null)
            {
                return;
            }
            shownAt = DateTime.Now;
            SplashForm = CreateForm(false);
            SplashForm.FormClosed += (s, e) => SplashForm = null;
            SplashForm.Show();
            SplashForm.Refresh();
        }

        public static void SetCopyright(string text)
        {
            copyright = text;
            Refresh();
        }

        public static void SetTrademark(string text)
        {
            trademark = text;
            Refresh();
        }

        public static void SetStatus(string text)
        {
            status = text;
            Refresh();
        }

        public static void CloseForm()
        {
            if (SplashForm != null)
            {
                SplashForm.Close();
            }
        }

        /// <summary>
        /// Closes the splash once it has been shown MinDisplayTime, without waiting for that.
        /// </summary>
        public static void CloseFormAsync()
        {
            int wait = MinDisplayTime - (int)(DateTime.Now - shownAt).TotalMilliseconds;
            if (wait <= 0)
            {
                CloseForm();
                return;
            }
            var timer = new System.Windows.Forms.Timer { Interval = wait };
            timer.Tick += (s, e) => { timer.Dispose(); CloseForm(); };
            timer.Start();
        }

        /// <summary>
        /// Shows the About box (the splash contents) modal to owner; a click or a key closes it.
        /// </summary>
        public static void ShowAboutScreen(IWin32Window owner)
        {
            using (Form form = CreateForm(true))
            {
                form.ShowDialog(owner);
            }
        }

        private static void Refresh()
        {
            if (SplashForm != null)
            {
                Fill(SplashForm);
                SplashForm.Refresh();
            }
        }

        private static Form CreateForm(bool about)
        {
            Form form = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedSingle,
                ControlBox = about,
                Text = about ? "About " + ApplicationHelper.ProductDisplayName : string.Empty,
                StartPosition = about ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen,
                ShowInTaskbar = !about,
                Size = new Size(420, 200),
                BackColor = Color.Black,
                ForeColor = Color.White,
                TopMost = !about,
                KeyPreview = true
            };
            Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 10) };
            form.Controls.Add(label);
            if (about)
            {
                label.Click += (s, e) => form.Close();
                form.KeyDown += (s, e) => form.Close();
            }
            Fill(form);
            return form;
        }

        private static void Fill(Form form)
        {
            form.Controls[0].Text = ApplicationHelper.ProductDisplayName + Environment.NewLine + "Version " + ApplicationHelper.VersionFull
                + Environment.NewLine + Environment.NewLine + status
                + Environment.NewLine + Environment.NewLine + copyright + Environment.NewLine + trademark;
        }
    }
}
