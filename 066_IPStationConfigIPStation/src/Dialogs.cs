using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Lanbevel.Communication.IPCommunication;

namespace IPStationConfig.IPStation
{
	/// <summary>
	/// Asks for the new station password twice; OK only when both entries match.
	/// </summary>
	public class SetPasswordForm : XtraForm
	{
		private readonly TextEdit tePassword = new TextEdit { Location = new Point(130, 12), Width = 150 };
		private readonly TextEdit teConfirm = new TextEdit { Location = new Point(130, 40), Width = 150 };
		/// <summary>
		/// Starts disabled and closes the form with DialogResult.OK; only the two EditValueChanged
		/// handlers enable it.
		/// </summary>
		private readonly SimpleButton btOk = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(124, 72), Enabled = false };
		private readonly SimpleButton btCancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(205, 72) };

		public SetPasswordForm()
		{
			Text = "Set password";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(292, 106);
			tePassword.Properties.PasswordChar = '*';
			teConfirm.Properties.PasswordChar = '*';
			tePassword.Name = "tePassword";
			teConfirm.Name = "teConfirm";
			// Either field re-runs the same comparison; two empty fields also count as matching
			// once one of them has been edited.
			tePassword.EditValueChanged += (s, e) => btOk.Enabled = tePassword.Text == teConfirm.Text;
			teConfirm.EditValueChanged += (s, e) => btOk.Enabled = tePassword.Text == teConfirm.Text;
			Controls.Add(new Label { Text = "New password:", Location = new Point(12, 15), AutoSize = true });
			Controls.Add(new Label { Text = "Confirm password:", Location = new Point(12, 43), AutoSize = true });
			Controls.AddRange(new Control[] { tePassword, teConfirm, btOk, btCancel });
			// Enter triggers OK only while the button is enabled, and Escape always cancels.
			AcceptButton = btOk;
			CancelButton = btCancel;
		}

		/// <summary>
		/// Returns the first field's text; read it after ShowDialog returns DialogResult.OK, when
		/// both entries matched.
		/// </summary>
		public string Password
		{
			get { return tePassword.Text; }
		}
	}

	/// <summary>
	/// Product, version and copyright of the program.
	/// </summary>
	public class AboutForm : XtraForm
	{
		public AboutForm()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			var copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
			Text = "About IPStationConfig";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 120);
			Controls.Add(new Label
			{
				Dock = DockStyle.Fill,
				TextAlign = ContentAlignment.MiddleCenter,
				Text = "IPStationConfig\r\nVersion " + assembly.GetName().Version + "\r\n\r\n" + (copyright == null ? "" : copyright.Copyright)
			});
		}
	}

	/// <summary>
	/// Sends a message typed as hex bytes (UDP payload: type, info, length, data) to the station of
	/// the focused grid row.
	/// </summary>
	public class SendCustomMessageForm : XtraForm
	{
		private readonly IPLibrary _ipLib;
		private Station _myStation;
		private readonly Label labStation = new Label { Location = new Point(12, 12), AutoSize = true };
		private readonly TextEdit teMessage = new TextEdit { Location = new Point(12, 36), Width = 300, Name = "teMessage" };
		private readonly SimpleButton sbSend = new SimpleButton { Text = "Send", Location = new Point(318, 34), Name = "sbSend" };

		public SendCustomMessageForm(IPLibrary ipLib)
		{
			_ipLib = ipLib;
			Text = "Send custom message";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ClientSize = new Size(400, 70);
			sbSend.Click += sbSend_Click;
			Controls.AddRange(new Control[] { labStation, teMessage, sbSend });
		}

		/// <summary>
		/// Setting null shows "no station" and disables Send, so the button never sends to a
		/// missing station.
		/// </summary>
		public Station MyStation
		{
			get { return _myStation; }
			set
			{
				_myStation = value;
				labStation.Text = value == null ? "no station" : value.MacAddress + "  " + value.IPAddressOld;
				sbSend.Enabled = value != null;
			}
		}

		public void Send(string hexBytes)
		{
			// Splits on spaces, commas and hyphens and drops empty entries, so "00 05,,1A" gives
			// {0x00, 0x05, 0x1A}; a token that is not hex throws FormatException, and one above FF
			// throws OverflowException.
			byte[] data = hexBytes.Split(new[] { ' ', ',', '-' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(b => byte.Parse(b, NumberStyles.HexNumber)).ToArray();
			// The first two bytes form the message type high byte first: 0x00, 0x05 gives 0x0005,
			// and the rest becomes the data. Fewer than two bytes throws IndexOutOfRangeException.
			// The target IP is the station's IPAddressOld.
			byte[] packet = IPPackets.BuildDataPacket(_ipLib.MyMac, Station.StringToMac(_myStation.MacAddress), _ipLib.MyIP, Station.StringToIP(_myStation.IPAddressOld),
				(IPPackets.MessageType)(data[0] << 8 | data[1]), data.Skip(2).ToArray());
			_ipLib.Pcap.SendPacket(packet, "custom message");
		}

		private void sbSend_Click(object sender, EventArgs e)
		{
			// Every failure from parsing, building or sending ends in a message box, and the form
			// stays open with the text unchanged.
			try
			{
				Send(teMessage.Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Cannot send message!");
			}
		}
	}
}
