/*
 * Talks to a remote host over SFTP, using password authentication built from the supplied
 * settings. The constructor makes a trial connection that only records ConnectionState. Upload
 * opens a new connection on each call and pushes a local file to the settings' upload path.
 * Download transfers nothing itself: it asks the message layer to start a download on the station,
 * using the settings' download path and credentials.
 */
using System;

using log4net;

using Renci.SshNet;
using Renci.SshNet.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Contract;

namespace Lanbevel.Communication.MessageLayer
{
	public class SftpDownload
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");
		public ISftpDownloadSettings SftpSettings { get; private set; }

		public SftpDownload(ISftpDownloadSettings sftpSettings)
		{
			SftpSettings = sftpSettings;
			Connect();
		}

		public ConnectionState ConnectionState { get; private set; }

		public void Connect()
		{
			try
			{
				ConnectionInfo connectionInfo = GetConnectionInfo();
				using (SftpClient sftpClient = new SftpClient(connectionInfo))
				{
					sftpClient.Connect();
					ConnectionState = ConnectionState.Ok;
					sftpClient.Disconnect();
				}
			}
			catch (SshAuthenticationException ex)
			{
				// Authentication failures are caught ahead of the general handler so they get
				// their own state; every other exception maps to Error.
				Logger.Warn("Failed to connect to VirtuoSIS master: SSH Authorization failed.", ex);
				ConnectionState = ConnectionState.AuthenticationFailed;
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to connect to VirtuoSIS master.", ex);
				ConnectionState = ConnectionState.Error;
			}
		}

		public bool Upload(string fileName)
		{
			bool sftpUploadOk = false;
			try
			{
				// A missing local file returns false without connecting.
				if (!System.IO.File.Exists(fileName))
				{
					return sftpUploadOk;
				}

				ConnectionInfo connectionInfo = GetConnectionInfo();
				using (SftpClient sftpClient = new SftpClient(connectionInfo))
				{
					sftpClient.Connect();
					using (System.IO.FileStream fileStream = System.IO.File.OpenRead(fileName))
					{
						string uploadPath = SftpSettings.UploadPath;
						// The third argument allows an existing remote file to be overwritten; the
						// result turns true only after UploadFile returns without throwing.
						sftpClient.UploadFile(fileStream, uploadPath, true);
						sftpUploadOk = true;
					}
					sftpClient.Disconnect();
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to upload file to VirtuoSIS master.", ex);
			}

			return sftpUploadOk;
		}

		internal bool Download(IMessageLayer msgLayer, IISNr isNr)
		{
			try
			{
				// Any exception is logged and reported as false, the same result as the message
				// layer refusing to start.
				return msgLayer.SisMsgs.StartSftpDownload(isNr, SftpSettings.DownloadPath, SftpSettings.UserName, SftpSettings.Password);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to download file from VirtuoSIS master.", ex);
			}

			return false;
		}

		private ConnectionInfo GetConnectionInfo()
		{
			return new ConnectionInfo(SftpSettings.Host, SftpSettings.Port, SftpSettings.UserName,
				new PasswordAuthenticationMethod(SftpSettings.UserName, SftpSettings.Password));
		}
	}
}
