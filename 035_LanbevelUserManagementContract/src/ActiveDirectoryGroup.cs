/*
 * Serializable data contract for a directory group, holding its name, Guid, description, two
 * import flags and a list of member users. All members are plain auto-properties with no logic, so
 * Users stays null until a caller assigns a list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Lanbevel.UserManagement.Contract
{
    [DataContract]
    [DebuggerDisplay("Name: {Name}, Guid: {Guid}, Imported: {IsAllreadyImported}")]
    public class ActiveDirectoryGroup
    {
        #region Members

        public ActiveDirectoryGroup()
        {
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public Guid Guid
        {
            get;
            set;
        }

        [DataMember]
        public bool IsAllreadyImported
        {
            get;
            set;
        }

        /// <summary>
        /// Independent of IsAllreadyImported; nothing here links the two flags, so each must be set
        /// on its own.
        /// </summary>
        [DataMember]
        public bool ImportGroup
        {
            get;
            set;
        }

        [DataMember]
        public string Description
        {
            get;
            set;
        }

        [DataMember]
        public List<ActiveDirectoryUser> Users
        {
            get;
            set;
        }

        #endregion Members
    }
}
