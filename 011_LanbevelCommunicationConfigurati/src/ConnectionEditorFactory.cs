/*
 * Builds the matching editor for a connection configuration and translates its texts. A
 * TcpConnectionElement gets the TCP editor and a SerialConnectionElement the serial one; any other
 * type, or null, yields null and skips translation.
 */
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.Configuration.Editor
{
	public static class ConnectionEditorFactory
	{
		public static ConnectionEditor FromConfiguration(ConnectionElement configuration, IComAdapterInformationProvider informationProvider)
		{
			var res = FromConfigurationInternal(configuration, informationProvider);
			if (null != res) MultiLang.Translate(res);
			return res;
		}

		private static ConnectionEditor FromConfigurationInternal(ConnectionElement configuration, IComAdapterInformationProvider informationProvider)
		{
			// The as casts let a null configuration fall through to the null result.
			var tcpConnection = configuration as TcpConnectionElement;
			if (null != tcpConnection) return TcpConnectionEditor.FromConfiguration(tcpConnection, informationProvider);
			var serialConnection = configuration as SerialConnectionElement;
			if (null != serialConnection) return SerialConnectionEditor.FromConfiguration(serialConnection, informationProvider);
			return null;
		}
	}
}
