/*
 * Balloon help window showing a bold caption, a body text label and an optional icon; the
 * constructor builds these child controls before setting the balloon to move with its target
 * without a shadow.
 */
using Lanbevel.Controls.BalloonHelp;
using System.Drawing;
using System.Windows.Forms;

namespace IPStationConfig.IPStation.Controls
{
	public class MyBalloonWindow : Lanbevel.Controls.BalloonHelp.BalloonWindow
	{
		private Label labCaption;
		private Label labText;
		private PictureBox pbIcon;

		private void InitializeComponent()
		{
			this.labCaption = new System.Windows.Forms.Label();
			this.labText = new System.Windows.Forms.Label();
			this.pbIcon = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// labCaption
			// 
			this.labCaption.BackColor = System.Drawing.Color.Transparent;
			this.labCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labCaption.Location = new System.Drawing.Point(50, 30);
			this.labCaption.Name = "labCaption";
			this.labCaption.Size = new System.Drawing.Size(320, 16);
			this.labCaption.TabIndex = 1;
			this.labCaption.Text = "Caption";
			// 
			// labText
			// 
			this.labText.BackColor = System.Drawing.Color.Transparent;
			this.labText.Location = new System.Drawing.Point(10, 60);
			this.labText.Name = "labText";
			this.labText.Size = new System.Drawing.Size(380, 72);
			this.labText.TabIndex = 2;
			this.labText.Text = "Text";
			// 
			// pbIcon
			// 
			this.pbIcon.BackColor = System.Drawing.Color.Transparent;
			this.pbIcon.Location = new System.Drawing.Point(5, 25);
			this.pbIcon.Name = "pbIcon";
			this.pbIcon.Size = new System.Drawing.Size(24, 24);
			this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbIcon.TabIndex = 2;
			this.pbIcon.TabStop = false;
			this.pbIcon.Visible = false;
			// 
			// MyBalloonWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 150);
			this.Controls.Add(this.pbIcon);
			this.Controls.Add(this.labCaption);
			this.Controls.Add(this.labText);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "MyBalloonWindow";
			this.ResumeLayout(false);
		}

		public MyBalloonWindow() : base()
		{
			InitializeComponent();
			this.MoveWithTarget = true;
			this.Shadow = false;
		}

		/// <summary>
		/// 获取或设置窗口标题
		/// </summary>
		public string Caption
		{
			get { return labCaption.Text; }
			set { labCaption.Text = value; }
		}

		/// <summary>
		/// 获取或设置窗口文本
		/// </summary>
		public string InfoText
		{
			get { return labText.Text; }
			set { labText.Text = value; }
		}

		/// <summary>
		/// 获取或设置窗口图标
		/// </summary>
		public Image InfoImage
		{
			get { return pbIcon.Image; }
			set
			{
				pbIcon.Image = value;
				// The icon box starts hidden and is shown only while an image is set, so clearing
				// the image hides it again.
				pbIcon.Visible = pbIcon.Image != null;
			}
		}
	}
}
