/*
 * Builds shell command text for the remote Linux host on the shared SSH connection and cleans up
 * terminal output. Sudo prefixes depend on whether that connection is root, and sudo rights are
 * probed remotely with sudo -l.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Lanbevel.Support.Logging;

namespace Lanbevel.TS.rcis_ctl
{
	public static class LinuxHelper
	{
		public static string TextWhenSudoCommandIsEmpty = "not enough privileges or sudo not installed";

		public static string CreateTimeStampIso8601()
		{
			// Format s gives yyyy-MM-ddTHH:mm:ss; dropping the colons leaves yyyy-MM-ddTHHmmss.
			return DateTime.Now.ToString("s", CultureInfo.InvariantCulture).Replace(":", string.Empty);
		}

		public static string Sudo
		{
			get
			{
				if (SshConnection.Instance.Root)
				{
					return string.Empty;
				}
				// -n makes sudo fail rather than prompt for a password.
				return "sudo -n ";
			}
		}

		public static async Task<string> SudoCommandAsync(string command, string optionalUser = "")
		{
			if (SshConnection.Instance.Root)
			{
				return command;
			}
			if (!string.IsNullOrEmpty(optionalUser))
			{
				// check if service account can be used
				if ((await SshConnection.Instance.RunCommandAsync(string.Format("sudo -l -u {0} {1} && echo TrUe", optionalUser, command))).EndsWith("TrUe"))
				{
					// The probe echoes TrUe only if sudo -l accepts the command for that user,
					// giving for example sudo -n -u svc ls.
					return string.Format("{0}-u {1} {2}", Sudo, optionalUser, command);
				}
			}
			// Falls back to plain sudo; an empty return means neither probe passed.
			if ((await SshConnection.Instance.RunCommandAsync(string.Format("sudo -l {0} && echo TrUe", command))).EndsWith("TrUe"))
			{
				return string.Format("{0}{1}", Sudo, command);
			}
			// don't make assumption wether or not to use empty or the service account
			return string.Empty;
		}

		public static string ConvertLinuxLineEnding(string text)
		{
			string result = text;
			try
			{
				result = result.Replace("\r\n\r\r\n\r", "\n");
				result = result.Replace("\r", string.Empty);
				result = result.Replace("\n", "\r\n");
				// One trailing break is dropped: a\n\n becomes a\r\n\r\n, then a\r\n.
				if (result.EndsWith("\r\n\r\n"))
				{
					result = result.Substring(0, result.Length - 2);
				}
			}
			catch (Exception exception)
			{
				Log.Exception(null, exception);
			}
			return result;
		}

		public static string RemoveTerminalCharacters(string text)
		{
			// Strips ANSI escape sequences such as ESC[1;32m, which set colours and move the
			// cursor.
			return Regex.Replace(text, "\\e\\[(\\d+;)*(\\d+)?[ABCDHJKfmsu]", string.Empty);
		}

		public static string TrimBackCharacters(string oldString)
		{
			string result = oldString;
			int backspaceIndex = result.IndexOf("\b");
			// Each backspace removes itself and the character before it, so ab\bc becomes ac; a
			// backspace at index 0 ends the loop and stays.
			while (backspaceIndex > 0)
			{
				result = result.Substring(0, backspaceIndex - 1) + result.Substring(backspaceIndex + 1);
				backspaceIndex = result.IndexOf("\b");
			}
			return result;
		}
	}
}
