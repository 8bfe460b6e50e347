
/*
 * Settings for SFTP transfers. Host and port come from the constructor; the other values come from
 * fixed defaults. UploadPath joins the directory prefix with FileName, which is empty until set,
 * and DownloadPath puts a file URI scheme in front of it.
 */
namespace Lanbevel.Communication.MessageLayer
{
	public class SftpDownloadSettings : ISftpDownloadSettings
	{
		public SftpDownloadSettings(string host, int port)
		{
			Host = host;
			Port = port;
			Uri = @"/tmp/";
			UserName = "lanbevel";
			Password = "PASSWORD_PLACEHOLDER";
			FileName = string.Empty;
		}

		public string Host { get; private set; }

		public int Port { get; private set; }

		public string Uri { get; private set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public string FileName { get; set; }

		public string UploadPath
		{
			get
			{
				return Uri + FileName;
			}
		}

		public string DownloadPath
		{
			get { return @"file://" + UploadPath; }
		}
	}
}
