using System;
using System.Diagnostics.Contracts;
using Lanbevel.Common;
using Com = Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// SIS master setup state and countdown, read from a 6-byte block that starts with the error
    /// code.
    /// </summary>
    public class SisMasterState: SisErrorCode, ISisMasterState
    {
        #region Contructors and destructor.

        internal const int Length = 6;

        public SisMasterState(Com.IISNr isNr, byte[] bytes)
            : this(isNr, bytes, 0)
        {
        }

        /// <summary>
        /// Parse a sis master state from bytes.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="bytes"></param>
        /// <param name="index">
        /// Start index of sis master state in byte array.
        /// For generic implementation the first byte is error code, the second byte is setup state, the 
        /// third and fourth byte is countdown in seconds. So overall length must be 6 bytes.
        /// </param>
        public SisMasterState(Com.IISNr isNr, byte[] bytes, int index)
            : base(bytes, index)
        {
            this.ISNr = isNr;
            // Shorter input keeps only the error code, leaving SetupState at its default and the
            // countdown at zero.
            if ((bytes.Length >= index + SisMasterState.Length))
            {
                byte setupState = bytes[index + 1];
                // Bytes that are not SisSetupState values map to Unknown instead of an undefined
                // enum value.
                if (Enum.IsDefined(typeof(SisSetupState), (int)setupState))
                {
                    this.SetupState = (SisSetupState)setupState;
                }
                else
                {
                    this.SetupState = SisSetupState.Unknown;
                }

                // The countdown bytes begin two bytes after the error code.
                CountdownTime = SisCountdownTime.BytesToTimeSpan(bytes, index + 2);
            }
        }

        #endregion

        #region ISisMasterState implementation.

        public Com.IISNr ISNr { get; private set; }

        public SisSetupState SetupState { get; private set; }

        public TimeSpan CountdownTime { get; private set; }

        #endregion
    }
}
