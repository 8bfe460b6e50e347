/*
 * Describes one key to transfer between an intercom server and a storage: the callback that
 * executes it, its source and destination, whether it is extended data, and a restart flag that
 * the executor can set.
 */
using System;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;

namespace Lanbevel.Communication.MessageLayer
{
    public class SendRecCommand
    {
        #region properties

        public ExecuteCmdCallback ExecCmd
        {
            get { return execCmd; }
        }

        public CommandSource CmdSource
        {
            get { return cmdSource; }
        }

        public CommandDestination CmdDestination
        {
            get { return cmdDestination; }
        }

        public uint Key
        {
            get { return key; }
        }

        public bool IsExData
        {
            get { return isExData; }
        }

        public bool RestartNeeded
        {
            get { return restartNeeded; }
            set { restartNeeded = value; }
        }

        #endregion
        /// <summary>
        /// Private so that every instance gets its values through the public constructor.
        /// </summary>
        private SendRecCommand()
        {
        }

        public SendRecCommand
            (ExecuteCmdCallback execCmd, CommandSource cmdSource, CommandDestination cmdDestination,
            uint key, bool isExData)
        {
            this.execCmd = execCmd;
            this.cmdSource = cmdSource;
            this.cmdDestination = cmdDestination;
            this.key = key;
            this.isExData = isExData;
            // Each command starts without needing a restart. SendRecCommands.Execute ORs this flag
            // into its own after the command runs.
            restartNeeded = false;
        }
        /// <summary>
        /// This function will be used to set the RestartNeeded property.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="dataWritten"></param>
        internal void CheckAndUpdateRestartNeeded(byte tag, string dataWritten)
        {
            // Both arguments are ignored, so any call marks the key as needing a restart.
            RestartNeeded = true;
        }

        private string NoExclusiveComment
        {
            // Converts the bracket character to a byte and passes it to ByteToHexString.
            get { return Lanbevel.Utils.Functions.Conversions.ByteToHexString(Convert.ToByte(noExclusiveCommentChar)); }
        }

        private const char noExclusiveCommentChar = '[';

        private ExecuteCmdCallback execCmd; // The callback
        private CommandSource cmdSource; // From block or from IS
        private CommandDestination cmdDestination; // From network or from storage file
        private uint key; // Which key to handle
        private bool isExData;
        private bool restartNeeded; // RestartNeeded for this key
    }
}
