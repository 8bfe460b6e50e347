using System.Windows;
using MahApps.Metro.Controls;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// Edits one saved session of the settings; Save adds a new one to them, Delete removes an
    /// existing one. Cancel leaves the session as it was.
    /// </summary>
    public partial class SavedSessionEditWindow : MetroWindow
    {
        private readonly SavedSession session;
        private readonly bool addInsteadEdit;

        public SavedSessionEditWindow(SavedSession session, bool addInsteadEdit)
        {
            InitializeComponent();
            this.session = session;
            this.addInsteadEdit = addInsteadEdit;

            textBoxDescription.Text = session.Description;
            textBoxHost.Text = session.Host;
            textBoxUsername.Text = session.UsernameCrypt;
            passwordBox.Password = session.PasswordCrypt;
            // A new session is not in the list yet, so there is nothing to delete.
            buttonDelete.Visibility = addInsteadEdit ? Visibility.Collapsed : Visibility.Visible;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            session.Description = textBoxDescription.Text;
            session.Host = textBoxHost.Text;
            session.UsernameCrypt = textBoxUsername.Text;
            session.PasswordCrypt = passwordBox.Password;
            if (addInsteadEdit)
            {
                Settings.Data.SavedSessions.Add(session);
            }
            DialogResult = true;
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            Settings.Data.SavedSessions.Remove(session);
            DialogResult = true;
        }
    }
}
