using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lanbevel.ComLog.MessageBoxExLib
{
	/// <summary>
	/// Icon shown in a MessageBoxEx.
	/// </summary>
	public enum MessageBoxExIcon
	{
		None,
		Information,
		Question,
		Warning,
		Error
	}

	/// <summary>
	/// Keeps named message boxes, so a caller can build one once and find it again by name.
	/// </summary>
	public static class MessageBoxExManager
	{
		private static readonly Dictionary<string, MessageBoxEx> messageBoxes = new Dictionary<string, MessageBoxEx>();

		public static MessageBoxEx CreateMessageBox(string name)
		{
			MessageBoxEx messageBox = new MessageBoxEx();
			messageBoxes[name] = messageBox;
			return messageBox;
		}

		public static void DeleteMessageBox(string name)
		{
			messageBoxes.Remove(name);
		}
	}

	/// <summary>
	/// A message box with buttons of the caller's choice; Show returns the value of the pressed button
	/// (null when the box is closed without one).
	/// </summary>
	public class MessageBoxEx
	{
		private readonly List<KeyValuePair<string, string>> buttons = new List<KeyValuePair<string, string>>();

		public string Caption { get; set; }

		public string Text { get; set; }

		public MessageBoxExIcon Icon { get; set; }

		public bool TopMost { get; set; }

		public void AddButton(string text, string value)
		{
			this.buttons.Add(new KeyValuePair<string, string>(text, value));
		}

		public string Show(IWin32Window owner)
		{
			string result = null;
			using (Form form = new Form())
			{
				form.Text = this.Caption;
				form.TopMost = this.TopMost;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
				// Laid out by hand: Mono's auto-sizing flow panels cut buttons off.
				int left = 12;
				if (this.Icon != MessageBoxExIcon.None)
				{
					form.Controls.Add(new PictureBox { Image = this.GetIcon().ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) });
					left = 56;
				}
				Label label = new Label { Text = this.Text, AutoSize = true, Location = new Point(left, 12) };
				form.Controls.Add(label);
				int top = 24 + System.Math.Max(32, label.PreferredHeight);
				int x = 12;
				foreach (KeyValuePair<string, string> button in this.buttons)
				{
					string value = button.Value;
					Button control = new Button { Text = button.Key, Location = new Point(x, top), Size = new Size(TextRenderer.MeasureText(button.Key, form.Font).Width + 24, 26) };
					control.Click += (s, e) => { result = value; form.Close(); };
					form.Controls.Add(control);
					x += control.Width + 6;
				}
				form.ClientSize = new Size(System.Math.Max(x + 6, left + label.PreferredWidth + 12), top + 38);
				form.ShowDialog(owner);
			}
			return result;
		}

		private Icon GetIcon()
		{
			switch (this.Icon)
			{
				case MessageBoxExIcon.Information: return SystemIcons.Information;
				case MessageBoxExIcon.Question: return SystemIcons.Question;
				case MessageBoxExIcon.Warning: return SystemIcons.Warning;
				default: return SystemIcons.Error;
			}
		}
	}
}
