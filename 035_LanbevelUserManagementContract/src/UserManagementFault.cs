/*
 * Serializable fault detail for service errors, pairing a reason code with an optional message and
 * the full exception text. The static Create methods wrap it in a WCF
 * FaultException<UserManagementFault> whose fault text mirrors the detail. Properties have private
 * setters, so values come only from the four constructors.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Lanbevel.UserManagement.Contract
{
    [DataContract]
    public class UserManagementFault
    {
        #region Constructors

        /// <summary>
        /// Only the reason is set; Message and Details remain null.
        /// </summary>
        public UserManagementFault(UserManagementFaultReason reason)
        {
            FaultReason = reason;
        }

        /// <summary>
        /// The reason is always Unknown here. Details keeps ex.ToString(), which includes the stack
        /// trace, and that text travels with the fault.
        /// </summary>
        public UserManagementFault(Exception ex)
        {
            Message = ex.Message;
            FaultReason = UserManagementFaultReason.Unknown;
            Details = ex.ToString();
        }

        public UserManagementFault(UserManagementFaultReason reason, Exception ex)
        {
            FaultReason = reason;
            Message = ex.Message;
            Details = ex.ToString();
        }

        /// <summary>
        /// Details stays null because no exception is given.
        /// </summary>
        public UserManagementFault(UserManagementFaultReason reason, string message)
        {
            Message = message;
            FaultReason = reason;
        }

        #endregion Constructors

        #region Properties

        [DataMember]
        public string Message
        {
            get;
            private set;
        }

        [DataMember]
        public string Details
        {
            get;
            private set;
        }

        [DataMember]
        public UserManagementFaultReason FaultReason
        {
            get;
            private set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates User Management Fault Exception.
        /// </summary>
        /// <returns>Newly created FaultException</returns>
        public static FaultException<UserManagementFault> Create(Exception ex)
        {
            // The fault text equals ex.Message, matching the detail's Message.
            return new FaultException<UserManagementFault>(new UserManagementFault(ex), ex.Message);
        }

        /// <summary>
        /// Creates User Management Fault Exception.
        /// </summary>
        /// <returns>Newly created FaultException</returns>
        public static FaultException<UserManagementFault> Create(UserManagementFaultReason reason)
        {
            // The enum name becomes the fault text, so DatabaseNotAvailable yields
            // "DatabaseNotAvailable", while the detail's Message stays null.
            return new FaultException<UserManagementFault>(new UserManagementFault(reason), reason.ToString());
        }

        /// <summary>
        /// Creates User Management Fault Exception.
        /// </summary>
        /// <returns>Newly created FaultException</returns>
        public static FaultException<UserManagementFault> Create(UserManagementFaultReason reason, string message)
        {
            // The same message string is used both as the fault text and as the detail's Message.
            return new FaultException<UserManagementFault>(new UserManagementFault(reason, message), message);
        }

        #endregion Methods
    }
}
