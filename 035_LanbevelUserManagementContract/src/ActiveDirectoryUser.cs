/*
 * Serializable data contract for one directory user, with name, description, Guid and an enabled
 * flag as plain auto-properties.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Lanbevel.UserManagement.Contract
{
    /// <summary>
    /// The debugger display labels the Enabled value as "Imported", so that text shows the enabled
    /// flag.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("Name: {Name}, Guid: {Guid}, Imported: {Enabled}")]
    public class ActiveDirectoryUser
    {
        #region Members

        public ActiveDirectoryUser()
        {
        }

        [DataMember]
        public string Name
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
        public Guid Guid
        {
            get;
            set;
        }

        [DataMember]
        public bool Enabled
        {
            get;
            set;
        }

        #endregion Members
    }
}
