/*
 * Fixed paths on the remote Linux host; each current path has an Old counterpart under /root or
 * /var/log.
 */
namespace Lanbevel.TS.rcis_ctl
{
	public class Symphony
	{
		public const string DcsFolderPath = "/home/lanbevel/dcs-folder";

		public const string DcsFolderPathOld = "/root/dcs-folder";

		public const string IssFolderPath = "/home/lanbevel/iss";

		public const string IssFolderPathOld = "/root/iss";

		public const string IssLogPath = "/var/volatile/log/iss.log";

		public const string IssLogPathOld = "/var/log/iss.log";
	}
}
