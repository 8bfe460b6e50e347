using System;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
	public class MonitorFuncMsgs : AddInBase, IMonitorFuncMsgs, IMessageGroupInternals, IDisposable
	{
		static readonly ILog Logger = LogManager.GetLogger(typeof(MonitorFuncMsgs));

		#region Respond events

		#region OnMonitorFunctionIS

		public event MonitorFunctionISHandler OnMonitorFunctionIS;

		#endregion

		#region OnOnlineISs

		public event OnlineISsHandler OnOnlineISs;

		#endregion

		#endregion Respond events

		#region Methods

		#region Execute

		private System.Threading.Thread thread;

		public void Execute()
		{
			// start thread
			this.CancelEvent.Reset();
			// Runs on its own thread so Execute returns at once; results arrive only through the
			// events and FireOnFinished.
			thread = new Thread(RunExecute);
			thread.Name = "MonitorFunctionAddIn Execute thread";
			thread.Start();
		}

		#endregion

		#region RunExecute

		private void RunExecute()
		{
			try
			{

				#region Get ISServer list

			// Cloned so later changes to the connected number do not alter which server the
			// further-execution checks refer to.
			IISNr destination = (IISNr)MessageLayer.ConnectedISNumber.Clone();

			// delete possible further execution references
			this.ClearFurtherExecution();

			// get ISServer list
			IOnlineIntercomServers isServers = this.MessageLayer.ISMessages.GetOnlineIntercomServers();
			if (isServers == null)
			{
				this.Error = this.MessageLayer.ISMessages.Error;
			}

			// check if further execution is required
			FurtherExecution furtherEx = this.GetFurtherExecution(destination,true);
			if ( furtherEx == FurtherExecution.furtherExecutionPossible )
			{
				// try to reconnect because connection to ISServer failed, try to establish again and get the ISServer list
				isServers = this.MessageLayer.ISMessages.GetOnlineIntercomServers();
				if (isServers == null)
				{
					this.Error = this.MessageLayer.ISMessages.Error;
				}

				// again check if further execution is required
				furtherEx = this.GetFurtherExecution(destination, true);
			}

			// execution of the task is required or not necessary any more => stop attempt
			if (furtherEx != FurtherExecution.nextMethodCanBeExecuted)
			{
				this.FireOnFinished(false);
				return;
			}

#endregion
				// Counted in a separate pass so the online count is reported before any per-server
				// event.
				int onlineCount = 0;
				foreach (IOnlineIntercomServer onlineIS in isServers)
				{
					if (onlineIS.IsOnline)
						onlineCount++;
				}

				this.FireOnOnlineISs(onlineCount);

				// The loop only runs after the list check yields nextMethodCanBeExecuted; a null
				// list with that result would throw here and be logged in the catch, which then
				// reports an unsuccessful finish.
				foreach (IOnlineIntercomServer onlineIS in isServers)
				{
					if (onlineIS.IsOnline)
					{

						#region GetMonitorFunctionData

						IMonitorFunctionData data = this.MessageLayer.MonitorFunctionMsgs.GetMonitorFunctionData(onlineIS.ISNr);
						if (data == null)
						{
							this.Error = this.MessageLayer.MonitorFunctionMsgs.Error;
						}

						// check if further execution is required
						furtherEx = this.GetFurtherExecution(onlineIS.ISNr, true);
						// At most one retry per server; a second failure is decided by the next
						// GetFurtherExecution result alone.
						if (furtherEx == FurtherExecution.furtherExecutionPossible)
						{
							// try to reconnect because connection to ISServer failed
							data = this.MessageLayer.MonitorFunctionMsgs.GetMonitorFunctionData(onlineIS.ISNr);
							if (data == null)
							{
								this.Error = this.MessageLayer.MonitorFunctionMsgs.Error;
							}

							// again check if further execution is required
							furtherEx = this.GetFurtherExecution(onlineIS.ISNr, true);
						}

						// execution of the task is required or not necessary any more => stop attempt
						if (furtherEx == FurtherExecution.nextISIsToHandle)
						{
							// continue with the next online IS
							continue;
						}
						else if (furtherEx != FurtherExecution.nextMethodCanBeExecuted)
						{
							this.FireOnFinished(false);
							return;
						}

						// it wasnt a mistake: always fire event because potential inquiry of help does not happen on all ISs
						FireMonitorFunctionIS(new MonitorFunctionIS(onlineIS.ISNr, data));

						#endregion
					}
				}

				this.FireOnFinished(true);

			}
			catch (Exception e)
			{
				Logger.Error("Exception in MonitorFuncMsgs.RunExecute.", e);
				this.FireOnFinished(false);
			}
		}
		#endregion

		#region FireOnOnlineISs

		private void FireOnOnlineISs(int count)
		{
			// Single read of the delegate is not atomic; unsubscribing between the check and the
			// call can throw.
			if (this.OnOnlineISs != null)
			{
				this.OnOnlineISs(count);
			}
		}
		#endregion

		#region FireMonitorFunctionIS
		private void FireMonitorFunctionIS(IMonitorFunctionIS monitorFunctionIS)
		{
			if (this.OnMonitorFunctionIS != null)
			{
				this.OnMonitorFunctionIS(monitorFunctionIS);
			}
		}
		#endregion

		#region IMessageGroup Members

		/// <summary>
		/// This group takes no incoming data; false leaves received messages to other handlers.
		/// </summary>
		public bool DataReceiveEvent(IDataReceived dataReceived)
		{
			return false;
		}

		public IThreadSafeReceiveConditions ReceiveConditions
		{
			get { return null; }
		}

		public IMessage GetInterfaceDefinitionMessage(string methodName)
		{
			return null;
		}

		#endregion

		#region IMessageGroupInternals Members

		IMessageLayerEx IMessageGroupInternals.MessageLayer
		{
			set { base.MessageLayer = value; }
		}

		#endregion

		// Needed if there is a field of a class which implements IDisposable
		public void Dispose() { }

		#endregion Methods
	}   //end class

	public class MonitorFunctionIS : IMonitorFunctionIS
	{
		IISNr isNr;
		IMonitorFunctionData data;
		/// <summary>
		/// Blocks creation without a server number and data.
		/// </summary>
		private MonitorFunctionIS() { }

		internal MonitorFunctionIS(IISNr isNr, IMonitorFunctionData data)
		{
			this.data = data;
			this.isNr = isNr;
		}

		#region IMonitorFunctionIS Members

		public IISNr IsNr
		{
			get { return this.isNr; }
		}

		public IMonitorFunctionData MonitorFunctionData
		{
			get { return this.data; }
		}

		#endregion
	}

}
