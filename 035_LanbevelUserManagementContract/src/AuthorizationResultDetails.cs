/*
 * Carries the result of a logon attempt across a data contract: result code, user id and name, a
 * logged-on flag and an optional message. HintText derives a display string from the result, using
 * MultiLang.Text for known failures and falling back to Message otherwise.
 */
using System;
using System.Runtime.Serialization;
using Lanbevel.MultiLanguage;

namespace Lanbevel.UserManagement.Contract
{
    [DataContract]
    public class AuthorizationResultDetails
    {
        #region Constructors

        /// <summary>
        /// Message is not a parameter, so it stays null until a caller assigns it.
        /// </summary>
        public AuthorizationResultDetails(AuthorizationResult logonResult, Guid userId, string name, bool isLoggedOn)
        {
            IsLoggedOn = isLoggedOn;
            UserId = userId;
            UserName = name;
            LogonResult = logonResult;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// HintText has no DataMember, so it is not serialized; a receiver gets it by evaluating
        /// the property on its own copy.
        /// </summary>
        public string HintText
        {
            get
            {
                // Success yields null. UnauthorizedAccess, DirectoryDisabled and
                // UserNotFoundInDirectory reach the default branch and, like UnknownError, return
                // Message, which is null unless set.
                switch (LogonResult)
                {
                    case AuthorizationResult.UnknownError:
                        return Message;
                    case AuthorizationResult.Success:
                        return null;
                    case AuthorizationResult.InvalidUsernameOrPassword:
                        return
                            MultiLang.Text("Lanbevel_UserManagmentSystem_UserNameOrPassword_Invalid",
                                "Invalid username or password");
                    case AuthorizationResult.UserDisabled:
                        return MultiLang.Text("Lanbevel_UserManagmentSystem_UserDisabled", "User disabled");
                    case AuthorizationResult.MaxLogonRetries:
                        return MultiLang.Text("Lanbevel_UserManagmentSystem_TooManyInvalidPasswords",
                            "Too many invalid passwords entered");
                    default:
                        return Message;
                }
            }
        }

        [DataMember]
        public bool IsLoggedOn
        {
            get;
            set;
        }

        [DataMember]
        public AuthorizationResult LogonResult
        {
            get;
            set;
        }

        [DataMember]
        public string Message
        {
            get;
            set;
        }

        [DataMember]
        public Guid UserId
        {
            get;
            set;
        }

        [DataMember]
        public string UserName
        {
            get;
            set;
        }

        #endregion Properties
    }
}
