using System;
using System.Windows.Forms;
using Lanbevel.ComLog.Connection;

namespace Lanbevel.ComLog
{
	/// <summary>
	/// Settings dialog: the interface to use with its serial and TCP settings, and the general and
	/// log-file settings. It edits Settings.Changed; Apply and OK copy it to Settings.Current and raise
	/// OnApply, Cancel leaves Settings.Current as it was.
	/// </summary>
	public class FormProperties : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// When a new log file is begun: after MaxLogEntriesPerFile entries, or at the hours in NewLogFileAtHours.
		/// </summary>
		public enum LogFileMode
		{
			MaxEntries,
			PerHour
		}

		public class OnApplyEventArgs : EventArgs
		{
			public OnApplyEventArgs(bool apply)
			{
				this.Apply = apply;
			}

			public bool Apply { get; private set; }
		}

		public event EventHandler<OnApplyEventArgs> OnApply;

		public EditInterfaceControl editInterfaceControl;
		private readonly TabControl tabControl = new TabControl();

		public FormProperties()
		{
			Settings.CopyToChanged();
			// The password is not serialized, so the copy does not carry it.
			Settings.Changed.Interfaces.Tcp.Password = Settings.Current.Interfaces.Tcp.Password;

			this.Text = "Properties";
			this.Width = 460;
			this.Height = 480;
			this.StartPosition = FormStartPosition.CenterParent;
			this.editInterfaceControl = new EditInterfaceControl { Dock = DockStyle.Fill };
			this.AddPage("Interface", this.editInterfaceControl);
			this.AddPage("General / Log file", new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Settings.Changed.General, ToolbarVisible = false });
			this.tabControl.Dock = DockStyle.Fill;

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			buttons.Controls.Add(this.NewButton("Cancel", DialogResult.Cancel));
			buttons.Controls.Add(this.NewButton("Apply", DialogResult.None));
			buttons.Controls.Add(this.NewButton("OK", DialogResult.OK));
			this.Controls.Add(this.tabControl);
			this.Controls.Add(buttons);
		}

		public int TabCount
		{
			get { return this.tabControl.TabCount; }
		}

		public int SelectedTabPageIndex
		{
			get { return this.tabControl.SelectedIndex; }
			set { this.tabControl.SelectedIndex = value; }
		}

		/// <summary>
		/// Takes the edited settings over (as the OK and Apply buttons do).
		/// </summary>
		public void Apply()
		{
			string password = Settings.Changed.Interfaces.Tcp.Password;
			Settings.CopyToCurrent();
			Settings.Current.Interfaces.Tcp.Password = password;
			if (this.OnApply != null)
			{
				this.OnApply(this, new OnApplyEventArgs(true));
			}
		}

		private void AddPage(string text, Control control)
		{
			TabPage page = new TabPage(text);
			page.Controls.Add(control);
			this.tabControl.TabPages.Add(page);
		}

		private Button NewButton(string text, DialogResult result)
		{
			Button button = new Button { Text = text };
			button.Click += (s, e) =>
			{
				if (result != DialogResult.Cancel)
				{
					this.Apply();
				}
				if (result != DialogResult.None)
				{
					this.DialogResult = result;
					this.Close();
				}
			};
			return button;
		}
	}

	/// <summary>
	/// Chooses the interface ("none", "serial", "tcp", "comadapter") and shows the settings of the chosen one.
	/// </summary>
	public class EditInterfaceControl : UserControl
	{
		private readonly ComboBox comboInterface = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

		public EditInterfaceControl()
		{
			this.comboInterface.Items.AddRange(new object[] { "none", "serial", "tcp", "comadapter" });
			this.comboInterface.SelectedIndexChanged += (s, e) =>
			{
				switch (this.SelectedInterface)
				{
					case "serial":
						this.propertyGrid.SelectedObject = Settings.Changed.Interfaces.Serial;
						break;
					case "tcp":
						this.propertyGrid.SelectedObject = Settings.Changed.Interfaces.Tcp;
						break;
					default:
						this.propertyGrid.SelectedObject = null;
						break;
				}
			};
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.comboInterface);
		}

		public SerialIO MySerialIO { get; set; }

		public TcpIO MyTcpIO { get; set; }

		public string SelectedInterface
		{
			get { return this.comboInterface.SelectedItem as string; }
			set { this.comboInterface.SelectedItem = value; }
		}
	}
}
