/*
 * Categories of service faults carried by UserManagementFault; Unknown is first, so it is the
 * default value and the one the exception-only constructor assigns.
 */
using System.Runtime.Serialization;


namespace Lanbevel.UserManagement.Contract
{
    [DataContract]
    public enum UserManagementFaultReason
    {
        [EnumMember]
        Unknown,

        [EnumMember]
        UnauthorizedAccess,

        [EnumMember]
        DatabaseNotAvailable,

        [EnumMember]
        ArgumentNull,

        [EnumMember]
        ArgumentException,

        [EnumMember]
        InvalidOperation
    }
}
