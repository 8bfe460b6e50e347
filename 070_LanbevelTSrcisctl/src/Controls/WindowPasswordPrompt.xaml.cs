/*
 * Password dialog: OK with a nonempty entry copies it into the public Password field and sets
 * DialogResult to true.
 */
using System.Windows;

namespace Lanbevel.TS.rcis_ctl.Controls
{
	/// <summary>
	/// Interaction logic for WindowPasswordPrompt.xaml
	/// </summary>
	public partial class WindowPasswordPrompt
	{
		public string Password = string.Empty;

		public WindowPasswordPrompt()
		{
			InitializeComponent();
		}

		private void ButtonOk_Click(object sender, RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(password.Password))
			{
				this.Password = password.Password;
				this.DialogResult = true;
				return;
			}
			// An empty entry leaves the dialog open and shows the OK button's tooltip instead.
			okToolTip.IsOpen = true;
		}
	}
}
