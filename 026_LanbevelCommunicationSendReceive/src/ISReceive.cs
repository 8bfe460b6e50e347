/*
 * Receives data from intercom servers. Execute connects, shows a modal receive form bound to this
 * object, and records whether the form asked for the stored file to be loaded; it disconnects in
 * every case. Receive passes the server list, the storage and the CCT version from the settings to
 * the receive message group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class ISReceive : ISBase, IISReceiveDetails, IISReceive
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");
		private bool appLoadFile;

		public ISReceive()
		{
			appLoadFile = false;
		}

		public void Execute(string fileName)
		{
			// Reset at the start of every run, so a failed connection or an exception reports
			// false rather than a previous run's result.
			appLoadFile = false;
			try
			{
				if (Connect.Connect())
				{
					// Show Form with all Connected IS
					XtraFormISReceive isReceiveForm = new XtraFormISReceive(this);
					isReceiveForm.FileName = fileName;
					isReceiveForm.ShowDialog();
					// Read only after the modal dialog has closed; ApplicationLoadFile exposes it
					// to the caller.
					appLoadFile = isReceiveForm.SaveStorage;
				}
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in ISReceive.Execute.", exception);
			}
			finally
			{
				Connect.Disconnect();
			}
		}

		public bool ApplicationLoadFile
		{
			get
			{
				return appLoadFile;
			}
		}

		/// <summary>
		/// Exposes the inherited SettingsCCT through the interface. Receive reads CCTVersion from
		/// it, so it must be set before Receive runs.
		/// </summary>
		ISettingsCCT IISReceiveDetails.SettingsCCT
		{
			get { return this.SettingsCCT; }
			set
			{
				this.SettingsCCT = value;
			}
		}

		internal IISReceiveMsgs ISReceiveMsgs
		{
			get
			{
				return (IISReceiveMsgs)MessageLayer.GetMessageGroup(typeof(IISReceiveMsgs));
			}
		}

		internal void Receive(List<IISPasswd> intercomServers, CCTStorage storageFile, bool ignoreDiffPasswords, string cctFilePath)
		{
			try
			{
				// Exceptions are logged and swallowed, so callers get no failure signal from
				// Receive.
				ISReceiveMsgs.Execute(intercomServers, storageFile, ignoreDiffPasswords, SettingsCCT.CCTVersion, cctFilePath);
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in ISReceive.Receive.", exception);
			}
		}
	}

}
