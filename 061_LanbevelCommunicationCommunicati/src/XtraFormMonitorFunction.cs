/*
 * Shows a modal progress dialog while the monitor-function message group queries intercom servers.
 * Load subscribes to the group's events and starts the run. OnOnlineISs sets the progress range,
 * each OnMonitorFunctionIS advances it and buffers the entry, and a successful OnFinished turns
 * the buffer into the result collection and closes with OK. Events may arrive on other threads, so
 * every handler re-enters itself on the UI thread through Invoke before touching controls or
 * lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Lanbevel.Communication.MessageLayer;
using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT {
	public class XtraFormMonitorFunction : XtraForm {
		private delegate void OnOnlineISsDelegate( int intercomServers );
		private delegate void OnMonitorFunctionISDelegate( IMonitorFunctionIS monitorFunctionIS );
		private delegate void OnFinishedDelegate( bool successful );
		private MonitorFunction monitorFunction;
		private IMonitorFuncMsgs monitorFunctionMsgs;
		private List<IMonitorFunctionIS> monitorFunctionISs;
		private CCTMonitorFunctionISs cctMonitorFunctionISs;
		/// <summary>
		/// Set only on a successful finish. FormClosing uses it to choose OK, or else to cancel the
		/// query that is still running.
		/// </summary>
		private bool finished;
		private IContainer components;
		private ProgressBarControl progressCheck;
		private SimpleButton bttnCancel;
		private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;

		public XtraFormMonitorFunction( MonitorFunction monitorFunction ) {			
			InitializeComponent();
			MultiLang.Translate( this );
			this.monitorFunction = monitorFunction;
			this.monitorFunctionMsgs = monitorFunction.MonitorFunctionMsgs;
		}

		/// <summary>
		/// Handlers are attached and the buffer is created before Exec, so events raised right
		/// after the run starts are neither lost nor added to a null list.
		/// </summary>
		private void XtraFormMonitorFunction_Load( object sender, EventArgs e ) {
			CurrencyDataController.DisableThreadingProblemsDetection = true;
			SkinManager.EnableFormSkins();
			SkinManager.Default.RegisterAssembly( typeof( LanbevelBlack ).Assembly );
			monitorFunctionMsgs.OnOnlineISs += new OnlineISsHandler( monitorFunctionMsgs_OnOnlineISs );
			monitorFunctionMsgs.OnMonitorFunctionIS += new MonitorFunctionISHandler( monitorFunctionMsgs_OnMonitorFunctionIS );
			monitorFunctionMsgs.OnFinished += new FinishedEventHandler( monitorFunctionMsgs_OnFinished );
			finished = false;
			monitorFunctionISs = new List<IMonitorFunctionIS>();
			monitorFunction.Exec();
			this.Text = MultiLang.Text( "XtraFormMonitorFunction.Text" );
			bttnCancel.Text = MultiLang.Text( "XtraFormMonitorFunction.bttnCancel.Text" );
		}

		internal ICCTMonitorFuncISs CCTMonitorFunctionISs {
			get { return cctMonitorFunctionISs; }
		}

		/// <summary>
		/// On failure the bar is reset and the result is cleared. Because finished stays false, the
		/// closing handler cancels the run and returns Cancel, and the caller gets null.
		/// </summary>
		private void monitorFunctionMsgs_OnFinished( bool successful ) {
			if ( InvokeRequired ) {
				OnFinishedDelegate onFinishedDelegate = new OnFinishedDelegate( monitorFunctionMsgs_OnFinished );
				Invoke( onFinishedDelegate, new object[] { successful } );
				return;
			}
			if ( !successful ) {
				progressCheck.Position = progressCheck.Properties.Minimum;
				cctMonitorFunctionISs = null;
				Close();
				return;
			}
			finished = true;
			progressCheck.Position = progressCheck.Properties.Maximum;
			// Wraps each buffered entry in arrival order. If no entries arrived, the collection is
			// empty rather than null.
			cctMonitorFunctionISs = new CCTMonitorFunctionISs();
			foreach ( IMonitorFunctionIS monitorFunctionIS in monitorFunctionISs ) {
				cctMonitorFunctionISs.Add( new CCTMonitorFunctionIS( monitorFunctionIS ) );
			}
			Close();
		}

		private void monitorFunctionMsgs_OnMonitorFunctionIS( IMonitorFunctionIS monitorFunctionIS ) {
			if ( InvokeRequired ) {
				OnMonitorFunctionISDelegate onMonitorFunctionISDelegate = new OnMonitorFunctionISDelegate( monitorFunctionMsgs_OnMonitorFunctionIS );
				Invoke( onMonitorFunctionISDelegate, new object[] { monitorFunctionIS } );
				return;
			}
			// Steps by one per server. If OnOnlineISs set Maximum to 4, four entries fill the bar.
			progressCheck.Position++;
			monitorFunctionISs.Add( monitorFunctionIS );
		}

		private void monitorFunctionMsgs_OnOnlineISs( int intercomServers ) {
			if ( InvokeRequired ) {
				OnOnlineISsDelegate onOnlineISsDelegate = new OnOnlineISsDelegate( monitorFunctionMsgs_OnOnlineISs );
				Invoke( onOnlineISsDelegate, new object[] { intercomServers } );
				return;
			}
			progressCheck.Properties.Maximum = intercomServers;
			progressCheck.Position = progressCheck.Properties.Minimum;
		}

		/// <summary>
		/// Runs on every close path: the success path, the failure path and the Cancel button. It
		/// detaches all three events and the communication-error handler so that no callback
		/// reaches a closed form.
		/// </summary>
		private void XtraFormMonitorFunction_FormClosing( object sender, FormClosingEventArgs e ) {
			if ( !finished ) {
				monitorFunctionMsgs.Cancel();
				DialogResult = System.Windows.Forms.DialogResult.Cancel;
			} else {
				DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			monitorFunction.UnRegisterCommunicationError();
			monitorFunctionMsgs.OnOnlineISs -= new OnlineISsHandler( monitorFunctionMsgs_OnOnlineISs );
			monitorFunctionMsgs.OnMonitorFunctionIS -= new MonitorFunctionISHandler( monitorFunctionMsgs_OnMonitorFunctionIS );
			monitorFunctionMsgs.OnFinished -= new FinishedEventHandler( monitorFunctionMsgs_OnFinished );
		}

		/// <summary>
		/// Only asks the group to stop. The form closes through the button's Cancel DialogResult,
		/// which is set in InitializeComponent.
		/// </summary>
		private void bttnCancel_Click( object sender, EventArgs e ) {
			monitorFunctionMsgs.Cancel();
		}

		protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( XtraFormMonitorFunction ) );
			this.progressCheck = new DevExpress.XtraEditors.ProgressBarControl();
			this.bttnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
			( ( System.ComponentModel.ISupportInitialize )( this.progressCheck.Properties ) ).BeginInit();
			this.SuspendLayout();
			// 
			// progressCheck
			// 
			resources.ApplyResources( this.progressCheck, "progressCheck" );
			this.progressCheck.Name = "progressCheck";
			this.progressCheck.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.progressCheck.Properties.ShowTitle = true;
			// 
			// bttnCancel
			// 
			this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources( this.bttnCancel, "bttnCancel" );
			this.bttnCancel.Name = "bttnCancel";
			this.bttnCancel.Click += new System.EventHandler( this.bttnCancel_Click );
			// 
			// XtraFormMonitorFunction
			// 
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.bttnCancel );
			this.Controls.Add( this.progressCheck );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "XtraFormMonitorFunction";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.XtraFormMonitorFunction_FormClosing );
			this.Load += new System.EventHandler( this.XtraFormMonitorFunction_Load );
			( ( System.ComponentModel.ISupportInitialize )( this.progressCheck.Properties ) ).EndInit();
			this.ResumeLayout( false );

		}
	}
}
