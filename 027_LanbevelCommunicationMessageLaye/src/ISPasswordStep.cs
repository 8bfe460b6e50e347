/*
 * Carries the state of one IS through the password steps. It holds the IS number, the inputs
 * shared by the whole run, and the values each step sets for the next: the CPU data read, the
 * chosen passwords, the value to write and the error.
 */
using Lanbevel.Common.DataTypes;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    class ISPasswordStep
    {
        private readonly IISNr isNr;

        private readonly IList<IISPasswd> passwordISs;

        /// <summary>
        /// The same dictionary instance is used for every IS in a run, so entries added here are
        /// seen by later ISs.
        /// </summary>
        private readonly Dictionary<ushort, IPasswd> passwordsChanged;

        private ICPUObject cpuObject;

        private string comment;

        private IPasswd passwordNew;

        private IPasswd passwordOld;

        /// <summary>
        /// Holds the old password value after CheckPassword, then the new value to write after
        /// CalculateNewPassword.
        /// </summary>
        private ushort password;

        private ISPasswordError passwordError;
        
        /// <summary>
        /// Used by the read-only run. The password list and dictionary stay null and passwordError
        /// keeps its default value, so only the read step suits a step built this way.
        /// </summary>
        public ISPasswordStep(IISNr isNr) 
        {
            this.isNr = isNr;
        }

        public ISPasswordStep(IISNr isNr, IList<IISPasswd> passwordISs, Dictionary<ushort, IPasswd> passwordsChanged)
        {
            this.isNr = isNr;
            this.passwordISs = passwordISs;
            this.passwordsChanged = passwordsChanged;

            this.passwordError = ISPasswordError.NoError;
        }

        #region properties
        public IISNr ISNr
        {
            get { return this.isNr; }
        }

        public IList<IISPasswd> PasswordISs
        {
            get { return this.passwordISs; }
        }

        public Dictionary<ushort, IPasswd> PasswordsChanged
        {
            get { return this.passwordsChanged; }
        }

        public ICPUObject CPUObject
        {
            get { return this.cpuObject; }
            set { this.cpuObject = value; }
        }

        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        public IPasswd PasswordNew
        {
            get { return this.passwordNew; }
            set { this.passwordNew = value; }
        }

        public IPasswd PasswordOld
        {
            get { return this.passwordOld; }
            set { this.passwordOld = value; }
        }

        public ushort Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        public ISPasswordError PasswordError
        {
            get { return this.passwordError; }
            set { this.passwordError = value; }
        }
        #endregion
    }
}
