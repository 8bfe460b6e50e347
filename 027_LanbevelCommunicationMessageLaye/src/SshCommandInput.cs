using System.Reflection;
using Renci.SshNet;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// SendData and SendEof, which SshDataTransport calls on a started command: SSH.NET keeps them
    /// on the command's session channel, which it does not expose. The data go to the command's
    /// standard input, EOF closes it.
    /// </summary>
    internal static class SshCommandInput
    {
        public static void SendData(this SshCommand command, byte[] data)
        {
            object channel = Channel(command);
            channel.GetType().GetMethod("SendData", new[] { typeof(byte[]) }).Invoke(channel, new object[] { data });
        }

        public static void SendEof(this SshCommand command)
        {
            object channel = Channel(command);
            channel.GetType().GetMethod("SendEof", System.Type.EmptyTypes).Invoke(channel, null);
        }

        private static object Channel(SshCommand command)
        {
            return typeof(SshCommand).GetField("_channel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(command);
        }
    }
}
