/*
 * Runs a monitor-function query as a modal step. Execute opens the connection and shows
 * XtraFormMonitorFunction, which calls Exec to start the message group and
 * UnRegisterCommunicationError when it closes; Execute then returns the collected results.
 * MessageLayer and Connect must be set before Execute, because the form and the error handler read
 * them.
 */
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT {
	public class MonitorFunction : IMonitorFunctionDetails, IMonitorFunction {
		private IMessageLayer msgLayer;
		private IConnect connect;

		public MonitorFunction() {
		}

		/// <summary>
		/// Looks the group up again on each read. The same instance must come back for the handler
		/// removal in UnRegisterCommunicationError to match the subscription.
		/// </summary>
		internal IMonitorFuncMsgs MonitorFunctionMsgs {
			get { return (IMonitorFuncMsgs)this.MessageLayer.GetMessageGroup( typeof( IMonitorFuncMsgs ) ); }
		}

		internal void Exec() {
			IMonitorFuncMsgs monitorFuncMsgs = MonitorFunctionMsgs;
			// The handler is attached before Execute so that errors raised during the run reach
			// Reconnect.
			monitorFuncMsgs.OnCommunicationError += new CommunicationErrorEventHandler( monitorFuncMsgs_OnCommunicationError );
			monitorFuncMsgs.Execute();
		}

		internal void UnRegisterCommunicationError() {
			MonitorFunctionMsgs.OnCommunicationError -= new CommunicationErrorEventHandler( monitorFuncMsgs_OnCommunicationError );
		}

		/// <summary>
		/// Passes the failing server to Connect.Reconnect and casts its result straight to the
		/// response type the message group expects.
		/// </summary>
		private CommunicationErrorResponse monitorFuncMsgs_OnCommunicationError( IISNr isNr ) {
			return (CommunicationErrorResponse)connect.Reconnect( isNr );
		}

		#region IMonitorFunctionDetails Members

		public IMessageLayer MessageLayer {
			get {
				return msgLayer;
			}
			set {
				msgLayer = value;
			}
		}

		public IConnect Connect {
			get {
				return connect;
			}
			set {
				connect = value;
			}
		}

		#endregion

		#region IMonitorFunction Members

		/// <summary>
		/// Returns null when Connect fails or when the dialog ends with anything but OK. The
		/// finally block disconnects in every case, including exceptions.
		/// </summary>
		public ICCTMonitorFuncISs Execute() {
			ICCTMonitorFuncISs cctMonitorFunctionISs = null;
			try {
				if ( connect.Connect() ) {
					XtraFormMonitorFunction xtraFormMonitorFunction = new XtraFormMonitorFunction( this );
					if ( xtraFormMonitorFunction.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
						cctMonitorFunctionISs = xtraFormMonitorFunction.CCTMonitorFunctionISs;
					}
				}
			} finally {
				connect.Disconnect();
			}
			return cctMonitorFunctionISs;
		}

		#endregion				
	}
}
