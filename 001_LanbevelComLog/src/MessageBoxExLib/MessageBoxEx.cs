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
				form.AutoSize = true;
				form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
				Label label = new Label { Text = this.Text, AutoSize = true, Margin = new Padding(3, 3, 3, 12) };
				if (this.Icon != MessageBoxExIcon.None)
				{
					label.Image = this.GetIcon().ToBitmap();
					label.ImageAlign = ContentAlignment.MiddleLeft;
					label.Padding = new Padding(36, 0, 0, 0);
				}
				panel.Controls.Add(label);
				FlowLayoutPanel buttonPanel = new FlowLayoutPanel { AutoSize = true };
				foreach (KeyValuePair<string, string> button in this.buttons)
				{
					string value = button.Value;
					Button control = new Button { Text = button.Key, AutoSize = true };
					control.Click += (s, e) => { result = value; form.Close(); };
					buttonPanel.Controls.Add(control);
				}
				panel.Controls.Add(buttonPanel);
				form.Controls.Add(panel);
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
