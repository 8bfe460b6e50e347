/*
 * Outcomes of a logon attempt, each marked EnumMember; UnknownError is first, so a default value
 * of this type is UnknownError.
 */
using System.Runtime.Serialization;


namespace Lanbevel.UserManagement.Contract
{
    public enum AuthorizationResult
    {
        [EnumMember]
        UnknownError,

        [EnumMember]
        Success,

        [EnumMember]
        InvalidUsernameOrPassword,

        [EnumMember]
        UserDisabled,

        [EnumMember]
        UnauthorizedAccess,

        [EnumMember]
        MaxLogonRetries,

        [EnumMember]
        DirectoryDisabled,

        [EnumMember]
        UserNotFoundInDirectory
    }
}
