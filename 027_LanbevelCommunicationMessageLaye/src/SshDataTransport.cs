/*
 * Runs one remote command over SSH with the SSH.NET library. Request fetches the command's output
 * into a local file, and Transmit streams a local file into the command. Each public call first
 * probes the server banner over plain TCP, then starts a task that opens a fresh SshClient,
 * creates the command and begins it asynchronously. The completion callback ends the command,
 * tears down command and client, sets dtrResult and signals an AutoResetEvent, which the caller
 * waits on for up to 15 seconds, tearing the connection down itself on timeout. Client, command,
 * file path and result are instance fields shared by caller, task and callback, so one instance
 * handles one transfer at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Lanbevel.Communication.Common.DataTypes;
using log4net;
using Renci.SshNet;

namespace Lanbevel.Communication.MessageLayer
{
    public class SshDataTransport : IDataTransport
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Signalled by DoRequestCompletion and waited on by Request; as an auto-reset event, one
        /// wait consumes one signal.
        /// </summary>
        private readonly System.Threading.AutoResetEvent requestTerminated = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Transmit counterpart of requestTerminated, signalled by DoTransmitCompletion.
        /// </summary>
        private readonly System.Threading.AutoResetEvent transmitTerminated = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// Guard disposal in DisposeSshClient and DisposeSshCommand, which run from the caller, the
        /// task and SSH callbacks.
        /// </summary>
        private readonly object lockSshClient = new object();
        private readonly object lockSshCmd = new object();

        /// <summary>
        /// 15 000 ms cap on a request, used both for the caller's wait and for the callback's wait
        /// on the async handle.
        /// </summary>
        private readonly int timeoutPeriodForRequest = 15 * 1000;   //timeout for the whole file transfer (e.g. since Release 1.9 R1: could be transferring new certificate to LCA; ca. 1000 KB;  SSH speed is < 100 kB/sec)  
        /// <summary>
        /// 15 000 ms cap on the caller's wait for a transmit to be signalled.
        /// </summary>
        private readonly int timeoutPeriodForTransmit = 15 * 1000;  //timeout for the whole file transfer (e.g. since Release 1.9 R1: could be transferring new certificate to LCA; ca. 1000 KB;  SSH speed is < 100 kB/sec)

        /// <summary>
        /// Replaced by every connection attempt and set to null by DisposeSshClient; the callbacks
        /// reach the client only through this field.
        /// </summary>
        private Renci.SshNet.SshClient sshClient;
        private SshCommand sshCmd;
        /// <summary>
        /// Target file for DoRequestCompletion, which receives only the async result and reads the
        /// path from here.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Result of the latest operation, written by the caller, the task and the callbacks and
        /// read by the caller after its wait.
        /// </summary>
        private DataTransportResult dtrResult;

        /// <summary>
        /// Returns OkSsh when the callback wrote the output, or the probe's result when the banner
        /// check fails. RequestFailed covers null details, an exception or a positive exit status,
        /// and RequestTimeout means no signal arrived within 15 s.
        /// </summary>
        public DataTransportResult Request(IConnectionDetails connDetails, string command, string filePath) 
        //Connects and returns file read by the latest command, or the appropriate error code, before a timeout.
        {
            if (connDetails == null || connDetails.GetConnectionDetailsServer() == null)
                return DataTransportResult.RequestFailed;

            // Request stops on anything but OkSsh, including InvalidConnection, unlike Transmit.
            dtrResult = CheckIfValidSshConnection(connDetails);
            if (dtrResult != DataTransportResult.OkSsh) return dtrResult;

            try
            {
                // Clears any stale signal so the wait below only sees the callback of this
                // request.
                requestTerminated.Reset();
                this.filePath = filePath;

                var task = new System.Threading.Tasks.Task(() =>
                {
                    DoRequest(connDetails, command, filePath);
                });
                task.Start();

                dtrResult = DataTransportResult.RequestInProgress;
                logger.InfoFormat("SshDataTransport.Request: the task to request data has been started");
                
                // True only when DoRequestCompletion signalled; the value returned is whatever the
                // task or callback last stored.
                if (requestTerminated.WaitOne(timeoutPeriodForRequest)) //iff task finished    
                    return dtrResult;
                else //iff task timed out
                {
                    // Caller-side teardown on timeout; the helpers set the fields to null, so a
                    // callback arriving later finds sshCmd null and does nothing.
                    DisposeSshCommand();
                    CloseSshConnection();
                    DisposeSshClient();
                    
                    // we get a timeout if we get this far after a request for a non-existent cert
                    dtrResult = DataTransportResult.RequestTimeout;
                    logger.WarnFormat("SshDataTransport.Request: the task to request data has timed out - period of timeout: {0} ms", timeoutPeriodForRequest);
                }
            }
            catch (Exception e)
            {
                dtrResult = DataTransportResult.RequestFailed;
                logger.ErrorFormat("Exception in SshDataTransport.Request: {0}", e);
                DisposeSshCommand();
                CloseSshConnection();
                DisposeSshClient();
                return dtrResult;
            }

            return dtrResult;
        }


        /// <summary>
        /// Returns OkSsh when the remote command exits with status 0. TransmitFailed covers null
        /// details, exceptions and a positive exit status, TimeoutConnect comes from the probe, and
        /// TransmitTimeout means 15 s passed without a signal.
        /// </summary>
        public DataTransportResult Transmit(IConnectionDetails connDetails, string command, string filePath) 
        {
            if (connDetails?.GetConnectionDetailsServer() == null)
                return DataTransportResult.TransmitFailed;
             
            dtrResult = CheckIfValidSshConnection(connDetails);
            // Unlike Request, a reachable server whose banner lacks openssh (InvalidConnection)
            // still gets the transfer; only TimeoutConnect, or any other probe result, ends it
            // here.
            if (dtrResult != DataTransportResult.OkSsh && dtrResult != DataTransportResult.InvalidConnection) return dtrResult;

            try
            {
                // Clears a stale signal before the task can set it again.
                transmitTerminated.Reset();
                dtrResult = DataTransportResult.TransmitInProgress;
                logger.InfoFormat("SshDataTransport.Transmit: the task to transmit data has been started");

                var t = new System.Threading.Tasks.Task(() => { DoTransmit(connDetails, command, filePath); });
                t.Start();
            }
            catch (Exception e)
            {
                dtrResult = DataTransportResult.TransmitFailed;
                logger.ErrorFormat("Exception in SshDataTransport.Transmit: {0}", e);
                DisposeSshCommand();
                CloseSshConnection();
                DisposeSshClient();
                return dtrResult;
            }

            // Waits outside the try, so the catch above only covers creating and starting the
            // task.
            if (transmitTerminated.WaitOne(timeoutPeriodForTransmit)) //iff task finished    
                return dtrResult;
            else //iff task timed out
            {
                DisposeSshCommand();
                CloseSshConnection();
                DisposeSshClient();
                dtrResult = DataTransportResult.TransmitTimeout;
                logger.WarnFormat("SshDataTransport.Transmit: the task to transmit data has timed out - period of timeout: {0} ms", timeoutPeriodForTransmit);
                return dtrResult;
            }
        }


        /// <summary>
        /// Plain TCP probe: connect within 1000 ms, read once into a buffer the size of the
        /// socket's receive buffer, and look case-insensitively for openssh in the greeting.
        /// Returns OkSsh on a match and TimeoutConnect when the connect does not finish in time.
        /// Any other outcome, including an exception such as a host that IPAddress.Parse rejects,
        /// returns InvalidConnection, so Host must be an IP literal.
        /// </summary>
        private DataTransportResult CheckIfValidSshConnection(IConnectionDetails connDetails)
        {
            DataTransportResult dtrResult = DataTransportResult.InvalidConnection;
            TcpClient tcpClient = null;
            NetworkStream readStream = null;
            try
            {
                var ipAddress = IPAddress.Parse(connDetails.GetConnectionDetailsServer().Host);
                // The socket's address family is taken from the parsed address, so IPv4 and IPv6
                // hosts each get a matching socket.
                tcpClient = new TcpClient(new IPEndPoint(ipAddress, connDetails.GetConnectionDetailsServer().Port).AddressFamily);
                if (tcpClient.ConnectAsync(ipAddress, connDetails.GetConnectionDetailsServer().Port).Wait(1000 /*ms*/))
                {
                    readStream = tcpClient.GetStream();
                    if (readStream.CanRead)
                    {
                        // A single Read returns whatever has arrived so far; for an SSH server
                        // that starts with its identification line.
                        byte[] readData = new byte[tcpClient.ReceiveBufferSize];
                        readStream.Read(readData, 0, tcpClient.ReceiveBufferSize);
                        if (System.Text.Encoding.UTF8.GetString(readData).ToLower().Contains("openssh"))
                            dtrResult = DataTransportResult.OkSsh;
                    }
                }
                else
                {
                    // Returns before the finally block, which closes the client and stream on this
                    // path too.
                    tcpClient?.Close();
                    return DataTransportResult.TimeoutConnect;
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SSHDataTransport.CheckIfValidSshConnection: {0}", e);
            }
            finally
            {
                tcpClient?.Close();
                readStream?.Close();
                readStream?.Dispose();
            }
            return dtrResult;
        }


        /// <summary>
        /// Runs on the task: connects a new client, creates the command with UTF-8 and begins it,
        /// while result and signal come from DoRequestCompletion. A failed connection or an
        /// exception here leaves the event unsignalled, so Request ends with RequestTimeout after
        /// 15 s.
        /// </summary>
        private void DoRequest(IConnectionDetails connDetails, string command, string filePath)
        {
            try
            {
                if (EstablishConnection(connDetails))
                {
                    // Disposes any command left from an earlier call before the field is replaced.
                    DisposeSshCommand();
                    sshCmd = sshClient.CreateCommand(command, System.Text.Encoding.UTF8);
                    if (sshCmd != null)
                    {
                        // The command runs once, asynchronously; its callback checks ExitStatus
                        // and writes the file.
                        sshCmd.BeginExecute(DoRequestCompletion);
                        if (sshCmd.ExitStatus > 0)
                        {
                            logger.ErrorFormat($"SshCommand.ExitStatus in DoRequest from command '{sshCmd.ToString()}' is: {sshCmd.ExitStatus}; ErrorText: {sshCmd.Error}");
                            dtrResult = DataTransportResult.RequestFailed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.DoRequest: {0}", e);
                dtrResult = DataTransportResult.RequestFailed;
            }
        }


        /// <summary>
        /// Runs on the task: begins the command, then for configuration or certificate writes sends
        /// the whole local file as the command's input. It then sends EOF, so the remote side sees
        /// the end of its input and the command can finish.
        /// </summary>
        private void DoTransmit(IConnectionDetails connDetails, string command, string filePath)
        {
            try
            {
                if (EstablishConnection(connDetails))
                {
                    DisposeSshCommand();
                    sshCmd = sshClient.CreateCommand(command, System.Text.Encoding.UTF8);
                    if (sshCmd != null)
                    {
                        sshCmd.BeginExecute(DoTransmitCompletion);
                        if (sshCmd.ExitStatus > 0)
                        {
                            logger.ErrorFormat($"SshCommand.ExitStatus in DoTransmit from command '{sshCmd.ToString()}' is: {sshCmd.ExitStatus}; ErrorText: {sshCmd.Error}");
                            dtrResult = DataTransportResult.TransmitFailed;
                            return;
                        }

                        bool requiresSendData = false;
                        BinaryReader sourceDataReader = null;
                        // Only these two commands take input; any other command, such as a delete,
                        // gets EOF with no data.
                        if ((command.IndexOf(DataTransportConstants.CisCctWriteConfig) > -1) || //< we write a config file
                            (command.IndexOf(DataTransportConstants.CisCctFileWrite) > -1))     //< we write a certificate file
                        {
                            requiresSendData = true;
                            logger.InfoFormat("SshDataTransport.DoTransmit - next step: data from {0} will be sent via command '{1}'", filePath, sshCmd.CommandText);
                            sourceDataReader = new BinaryReader(new FileStream(filePath, FileMode.Open));
                            // Reads the whole file into memory; Convert.ToInt32 throws for files
                            // longer than int.MaxValue bytes, and the catch turns that into
                            // TransmitFailed.
                            sshCmd.SendData(sourceDataReader.ReadBytes(Convert.ToInt32(sourceDataReader.BaseStream.Length)));
                        }

                        logger.Info("SshDataTransport.DoTransmit - next step: Send EOF");
                        // Sent for every command, with or without data.
                        sshCmd.SendEof();

                        if (requiresSendData && sourceDataReader != null)
                        {
                            sourceDataReader.Close();
                            sourceDataReader.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.DoTransmit: {0}", e);
                dtrResult = DataTransportResult.TransmitFailed;
            }
        }

        /// <summary>
        /// Completion for the request command. It copies standard output into filePath, ends the
        /// command, tears down the SSH objects, sets OkSsh and signals Request. A positive exit
        /// status instead sets RequestFailed and signals at once, leaving the file untouched.
        /// </summary>
        private void DoRequestCompletion(IAsyncResult ar)
        {
            if (sshCmd != null)
            {
                if (sshCmd.ExitStatus > 0)
                {
                    sshCmd.EndExecute(ar);
                    dtrResult = DataTransportResult.RequestFailed;
                    requestTerminated.Set();
                    return;
                }

                try
                {
                    // Waits up to 15 000 ms for the operation to complete before its output is
                    // read.
                    ar.AsyncWaitHandle.WaitOne(timeoutPeriodForRequest); // Add a timeout wait
                    // Empty output leaves the file as it was, existing or not, and still ends with
                    // OkSsh.
                    if (sshCmd.OutputStream.Length > 0)
                    {
                        FileStream outputStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                        if (outputStream.Length > 0)
                        {
                            // Truncates an existing file so a shorter result leaves no old bytes
                            // behind; for example, 4 new bytes over a 10-byte file would otherwise
                            // leave bytes 5 to 10.
                            outputStream.SetLength(0); // clear the file
                        }

                        BinaryWriter writer = new BinaryWriter(outputStream);
                        writer.Write(sshCmd.OutputStream.ReadToEnd());
                        writer.Flush();
                        writer.Close();
                    }

                    logger.InfoFormat("SshDataTransport.DoRequestCompletion: after sshCmd.EndExecute of cmd '{0}'", sshCmd.CommandText);
                    sshCmd.EndExecute(ar); 
                    DisposeSshCommand();
                    CloseSshConnection(); 
                    DisposeSshClient();

                    dtrResult = DataTransportResult.OkSsh;
                    requestTerminated.Set(); //indicates task is finished
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Exception in SshDataTransport.DoRequestCompletion: {0}", e);
                    dtrResult = DataTransportResult.RequestFailed;
                }
            }
        }

        /// <summary>
        /// Sets TransmitFailed on a positive exit status and otherwise turns TransmitInProgress
        /// into OkSsh, signalling Transmit in both cases. An exception skips the signal, so
        /// Transmit then ends at its timeout.
        /// </summary>
        private void DoTransmitCompletion(IAsyncResult ar) //sshCmd.Execute() returns here directly, transmit is asynchron - that's why sshCmd.EndExecute() is needed here!
        {
            try
            {
                if (sshCmd != null)
                {
                    sshCmd.EndExecute(ar);
                    logger.InfoFormat("SshDataTransport.DoTransmitCompletion: after sshCmd.EndExecute of cmd '{0}'", sshCmd.CommandText);

                    if (sshCmd.ExitStatus > 0)
                    {
                        logger.ErrorFormat("SshDataTransport.DoTransmitCompletion: Transmission ERROR: Exit value:'{0}'   Errortext: '{1}'", sshCmd.ExitStatus, sshCmd.Error);
                        dtrResult = DataTransportResult.TransmitFailed;
                    }

                    DisposeSshCommand();
                    CloseSshConnection();
                    DisposeSshClient();
                    // Only the in-progress value is upgraded, so a TransmitFailed stored above or
                    // by DoTransmit is kept.
                    if (dtrResult == DataTransportResult.TransmitInProgress) dtrResult = DataTransportResult.OkSsh;
                    transmitTerminated.Set();
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.DoTransmitCompletion: {0}", e);
                dtrResult = DataTransportResult.TransmitFailed;
            }
        }

        /// <summary>
        /// Handler for errors the client raises in the background: it logs and tears down command
        /// and client without signalling either event.
        /// </summary>
        private void SshClientErrorOccurred(object sender, Renci.SshNet.Common.ExceptionEventArgs excEvArgs)
        {
            try
            {
                logger.ErrorFormat("SshDataTransport.SshClientErrorOccurred: SSH client {0}; error: {1} ", sshClient.ConnectionInfo.Host, excEvArgs.Exception);
                DisposeSshCommand(); CloseSshConnection(); DisposeSshClient();
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.SshClientErrorOccurred: {0}", e);
                dtrResult = DataTransportResult.TransmitFailed;
            }
        }

        /// <summary>
        /// Returns exactly what TryEstablishConnection returns.
        /// </summary>
        private bool EstablishConnection(IConnectionDetails connDetails)
        {
            if (!TryEstablishConnection(connDetails))
                return false;
            return true;
        }


        /// <summary>
        /// Builds a new client from host, port, user and password after closing and disposing the
        /// old one. ErrorOccurred is attached before Connect and removed again in DisposeSshClient;
        /// any failure is logged and reported as false.
        /// </summary>
        private bool TryEstablishConnection(IConnectionDetails connectionDetails)
        {
            bool connected = false;
            try
            {
                CloseSshConnection();
                DisposeSshClient();

                sshClient = new Renci.SshNet.SshClient(connectionDetails.GetConnectionDetailsServer().Host, connectionDetails.GetConnectionDetailsServer().Port,
                                                                connectionDetails.GetUser(), connectionDetails.GetPassword());
                sshClient.ErrorOccurred += SshClientErrorOccurred;
                sshClient.Connect();

                logger.InfoFormat("SSH client {0} connected successfully", sshClient.ConnectionInfo.Host);
                connected = true;
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.EstablishConnection: {0}", e);
                connected = false;
            }

            return connected;
        }

        /// <summary>
        /// Disconnects only a connected client and keeps the object for DisposeSshClient; errors
        /// are logged and swallowed so teardown sequences continue.
        /// </summary>
        private void CloseSshConnection()
        {
            try
            {
                if (sshClient != null)
                {
                    lock (sshClient)
                    {
                        if (sshClient.IsConnected)
                        {
                            logger.WarnFormat("SSH client {0} will be disconnected", sshClient.ConnectionInfo.Host);
                            sshClient.Disconnect();
                            logger.WarnFormat("SSH client {0} has been disconnected", sshClient.ConnectionInfo.Host);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.CloseSshConnection(): {0}", e);
            }
        }

        /// <summary>
        /// Unhooks the error handler, disposes the client and sets the field to null, so later
        /// helpers and callbacks see null and skip it.
        /// </summary>
        private void DisposeSshClient()
        {
            try
            {
                if (sshClient != null)
                {
                    lock (lockSshClient)
                    {
                        logger.WarnFormat("SSH client {0} is being disposed", sshClient.ConnectionInfo.Host);
                        sshClient.ErrorOccurred -= SshClientErrorOccurred;
                        sshClient.Dispose();
                        sshClient = null;
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.DisposeSshClient: {0}", e);
            }
        }

        /// <summary>
        /// Disposes the command and sets the field to null; the completion callbacks check for
        /// null, so after this they do nothing.
        /// </summary>
        private void DisposeSshCommand()
        {
            try
            {
                if (sshCmd != null)
                {
                    lock (lockSshCmd)
                    {
                        logger.WarnFormat("SSH command {0} is being disposed", sshCmd.CommandText);
                        sshCmd.Dispose();
                        sshCmd = null;
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in SshDataTransport.DisposeSshCommand: {0}", e);
            }
        }
    }
}
