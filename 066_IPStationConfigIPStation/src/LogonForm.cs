/*
 * Logon dialog. OK raises ValidatePassword and acts on the Result a subscriber puts into the event
 * args: OK closes the dialog with OK, Retry warns and reselects the password, and any other value
 * reports too many attempts and cancels. Load swaps an empty user name for "admin", and the first
 * activation puts focus in the password box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IPStationConfig.IPStation.Controls;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace IPStationConfig.IPStation
{
	public class LogonForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.SimpleButton sbOK;
		private DevExpress.XtraEditors.SimpleButton sbCancel;
		private DevExpress.XtraEditors.TextEdit teUserName;
		private DevExpress.XtraEditors.TextEdit tePassword;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private DevExpress.XtraEditors.PictureEdit pictureEdit1;
		private DevExpress.XtraEditors.TextEdit textEdit1;
		private IPStationConfig.IPStation.Controls.TextEditIP tbDefaultIP;
		private System.Windows.Forms.Label label3;
		private IPStationConfig.IPStation.Controls.MaskEdit maskEdit1;
		private IPStationConfig.IPStation.Controls.TextEditIP textEditIP1;
		
		private System.ComponentModel.Container components = null;

    /// <summary>
    /// Makes the Activated handler focus the password only once, so focus isn't yanked back each
    /// time the dialog is reactivated.
    /// </summary>
    private bool bIsFirstActivation = true;
    
		public LogonForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogonForm));
			this.sbOK = new DevExpress.XtraEditors.SimpleButton();
			this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
			this.teUserName = new DevExpress.XtraEditors.TextEdit();
			this.tePassword = new DevExpress.XtraEditors.TextEdit();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
			this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
			this.label3 = new System.Windows.Forms.Label();
			this.tbDefaultIP = new IPStationConfig.IPStation.Controls.TextEditIP();
			this.maskEdit1 = new IPStationConfig.IPStation.Controls.MaskEdit();
			this.textEditIP1 = new IPStationConfig.IPStation.Controls.TextEditIP();
			((System.ComponentModel.ISupportInitialize)(this.teUserName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tePassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDefaultIP.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditIP1.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// sbOK
			// 
			this.sbOK.Location = new System.Drawing.Point(136, 184);
			this.sbOK.Name = "sbOK";
			this.sbOK.Size = new System.Drawing.Size(80, 23);
			this.sbOK.TabIndex = 2;
			this.sbOK.Text = "&OK";
			this.sbOK.Click += new System.EventHandler(this.sbOK_Click);
			// 
			// sbCancel
			// 
			this.sbCancel.Location = new System.Drawing.Point(224, 184);
			this.sbCancel.Name = "sbCancel";
			this.sbCancel.Size = new System.Drawing.Size(72, 23);
			this.sbCancel.TabIndex = 3;
			this.sbCancel.Text = "&Cancel";
			this.sbCancel.Click += new System.EventHandler(this.sbCancel_Click);
			// 
			// teUserName
			// 
			this.teUserName.EditValue = "guest";
			this.teUserName.Location = new System.Drawing.Point(115, 80);
			this.teUserName.Name = "teUserName";
			this.teUserName.Size = new System.Drawing.Size(181, 20);
			this.teUserName.TabIndex = 0;
			// 
			// tePassword
			// 
			this.tePassword.EditValue = "";
			this.tePassword.Location = new System.Drawing.Point(115, 120);
			this.tePassword.Name = "tePassword";
			// 
			// tePassword.Properties
			// 
			this.tePassword.Properties.MaxLength = 252;
			this.tePassword.Properties.PasswordChar = '•';
			this.tePassword.Size = new System.Drawing.Size(181, 20);
			this.tePassword.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 82);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "&User name:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 122);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 23);
			this.label2.TabIndex = 5;
			this.label2.Text = "&Password:";
			// 
			// pictureEdit1
			// 
			this.pictureEdit1.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureEdit1.EditValue = ((object)(resources.GetObject("pictureEdit1.EditValue")));
			this.pictureEdit1.Location = new System.Drawing.Point(0, 0);
			this.pictureEdit1.Name = "pictureEdit1";
			// 
			// pictureEdit1.Properties
			// 
			this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pictureEdit1.Size = new System.Drawing.Size(314, 56);
			this.pictureEdit1.TabIndex = 6;
			// 
			// textEdit1
			// 
			this.textEdit1.EditValue = "123.123.123.124";
			this.textEdit1.Location = new System.Drawing.Point(46, 148);
			this.textEdit1.Name = "textEdit1";
			// 
			// textEdit1.Properties
			// 
			this.textEdit1.Properties.Mask.EditMask = "###.###.###.###";
			this.textEdit1.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Simple;
			this.textEdit1.Properties.MaxLength = 252;
			this.textEdit1.Size = new System.Drawing.Size(181, 20);
			this.textEdit1.TabIndex = 7;
			this.textEdit1.EditValueChanged += new System.EventHandler(this.textEdit1_EditValueChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(107, 102);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(8, 23);
			this.label3.TabIndex = 13;
			this.label3.Text = ".";
			// 
			// tbDefaultIP
			// 
			this.tbDefaultIP.EditMask = "000.000.000.000";
			this.tbDefaultIP.EditValue = "192.168.111.1";
			this.tbDefaultIP.Location = new System.Drawing.Point(46, 174);
			this.tbDefaultIP.Name = "tbDefaultIP";
			// 
			// tbDefaultIP.Properties
			// 
			this.tbDefaultIP.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbDefaultIP.Properties.Appearance.Options.UseFont = true;
			this.tbDefaultIP.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			this.tbDefaultIP.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			this.tbDefaultIP.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.None;
			this.tbDefaultIP.Properties.Mask.IgnoreMaskBlank = false;
			this.tbDefaultIP.Properties.Name = "fProperties";
			this.tbDefaultIP.Size = new System.Drawing.Size(104, 20);
			this.tbDefaultIP.TabIndex = 8;
			this.tbDefaultIP.ToolTip = "preset ip-address ";
			// 
			// maskEdit1
			// 
			this.maskEdit1.ErrorMessage = "Please enter a valid IP-address";
			this.maskEdit1.IsRequired = false;
			this.maskEdit1.Location = new System.Drawing.Point(46, 200);
			this.maskEdit1.Name = "maskEdit1";
			this.maskEdit1.RegExPatternMode = IPStationConfig.IPStation.Controls.RegularExpressionModes.CustomRegExPattern;
			this.maskEdit1.ShowErrorIcon = true;
			this.maskEdit1.Size = new System.Drawing.Size(104, 21);
			this.maskEdit1.TabIndex = 14;
			this.maskEdit1.Text = "___.___.___.___";
			this.maskEdit1.TextInputMode = IPStationConfig.IPStation.Controls.InputMode.Numeric;
			this.maskEdit1.UseEnterAsTab = false;
			this.maskEdit1.ValidationMode = IPStationConfig.IPStation.Controls.ValidationModes.RegExPattern;
			this.maskEdit1.ValidationText = "XXX.XXX.XXX.XXX";
			// 
			// textEditIP1
			// 
			this.textEditIP1.EditMask = "000.000.000.000";
			this.textEditIP1.EditValue = "    0.    0.    0.";
			this.textEditIP1.Location = new System.Drawing.Point(55, 63);
			this.textEditIP1.Name = "textEditIP1";
			// 
			// textEditIP1.Properties
			// 
			this.textEditIP1.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			this.textEditIP1.Properties.Name = "fProperties";
			this.textEditIP1.Size = new System.Drawing.Size(110, 20);
			this.textEditIP1.TabIndex = 15;
			// 
			// LogonForm
			// 
			this.AcceptButton = this.sbOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(314, 226);
			this.Controls.Add(this.textEditIP1);
			this.Controls.Add(this.maskEdit1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tbDefaultIP);
			this.Controls.Add(this.textEdit1);
			this.Controls.Add(this.pictureEdit1);
			this.Controls.Add(this.teUserName);
			this.Controls.Add(this.tePassword);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.sbCancel);
			this.Controls.Add(this.sbOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LogonForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Please enter password";
			this.Activated += new System.EventHandler(this.LogonForm_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.LogonForm_Closing);
			this.Load += new System.EventHandler(this.LogonForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.teUserName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tePassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDefaultIP.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditIP1.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public string UserName
		{
			get { return this.teUserName.Text; }
			set { this.teUserName.Text = value; }
		}

		public string Password
		{
			get { return this.tePassword.Text; }
			set { this.tePassword.Text = value; }
		}

		/// <summary>
		/// The local starts as None, so if no subscriber changes Result the final else branch runs.
		/// </summary>
		private void sbOK_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.None;
			this.FireValidatePassword(UserName, Password, ref result);
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else if (result == System.Windows.Forms.DialogResult.Retry)
			{
				MessageBox.Show(this, "Invalid password!", "Invalid Password",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.tePassword.Focus();
				this.tePassword.SelectAll();
			}
			else
			{
				// This branch catches every result other than OK and Retry, including None when
				// nothing is subscribed; setting DialogResult on a modal form closes it.
				MessageBox.Show(this, "Too many invalid login attempts!\r\nProgram will now exit!",
					"Invalid Password", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
		}

		private void sbCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// teUserName is preset to "guest", so this only applies when a caller cleared UserName
		/// before showing the dialog.
		/// </summary>
		private void LogonForm_Load(object sender, System.EventArgs e)
		{
			if (UserName.Length == 0)
			{
				this.teUserName.Text = "admin";
			}
		}

		/// <summary>
		/// Subscribers read UserName and Password from the args and must set Result; OK, Retry and
		/// anything else each lead to a different path in sbOK_Click.
		/// </summary>
		public event EventHandler<ValidatePasswordEventArgs> ValidatePassword;

		public class ValidatePasswordEventArgs : EventArgs
		{
			public string UserName;
			public string Password;
			public System.Windows.Forms.DialogResult Result;
		}

		/// <summary>
		/// The handler is copied to a local before the null check, so a subscriber removed between
		/// the check and the call can't cause a null invocation.
		/// </summary>
		private void FireValidatePassword(string userName, string password, ref DialogResult result)
		{
			EventHandler<ValidatePasswordEventArgs> handler = ValidatePassword;

			ValidatePasswordEventArgs e = new ValidatePasswordEventArgs();
			e.UserName = userName;
			e.Password = password;

			if (handler != null)
			{
				handler(this, e);
			}
			// The handler returns its verdict through the shared args object; with no handler this
			// stays at the default, None.
			result = e.Result;
		}

		private void LogonForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Activated fires on every return to the window; the flag limits the focus move to the
		/// first one.
		/// </summary>
		private void LogonForm_Activated(object sender, EventArgs e)
		{
			if (bIsFirstActivation)
			{
				this.bIsFirstActivation = false;
				this.tePassword.Focus();
				this.tePassword.SelectAll();
			}
		}


		private void textEdit1_EditValueChanged(object sender, EventArgs e)
		{

		}

	}
}
