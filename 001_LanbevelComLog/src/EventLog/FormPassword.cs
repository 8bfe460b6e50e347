/*
 * Modal password prompt whose Password holds the last entry of at least four characters; OK stays
 * disabled below that length.
 */
namespace Lanbevel.ComLog.EventLog
{
    using System;

    public partial class FormPassword : System.Windows.Forms.Form
    {
        #region Member

        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger("ComLOG.EventLog60");

        public string Password { get; private set; }

        #endregion Member

        #region Base class mambers

        public FormPassword()
        {
            InitializeComponent();
        }

        #endregion Base class mambers

        #region UI events

        private void OnPwdEditValueChanged(object sender, EventArgs e)
        {
            // Example: typing "abcde" and deleting back to "abc" disables OK, while Password keeps
            // "abcd".
            if (txtPwd.Text.Length < 4)
            {
                btnOK.Enabled = false;
            }
            else
            {
                btnOK.Enabled = true;
                Password = txtPwd.Text;
            }
        }

        private void OnFormPasswordLoad(object sender, EventArgs e)
        {
            // Each load clears Password and the text box and disables OK, so a reopened dialog
            // does not show the previous entry.
            btnOK.Enabled = false;
            Password = string.Empty;
            txtPwd.Text = Password;
            txtPwd.Select(0, 0);
        }

        #endregion UI events
    }
}
