using System.Collections.Generic;
using Lanbevel.Common.DataTypes;


namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// MessageLayer AddIn-Interface für die ISPassword Funktionalität.
    /// </summary>
    public interface IISPasswordMsgs : IAddInBaseISEvents, IAddInBase, IMessageGroup
    {
        /// <summary>Errors event</summary>
        event PasswordErrorEventHandler OnPasswordError;

        /// <summary>Fail password event</summary>
        event ISEventHandler OnISFailPassword;

        /// <summary>Password info event</summary>
        event ISPasswordInfoEventHandler OnPasswordInfo;

        /// <summary>
        /// Requests the new password for stations sharing the same password.
        /// </summary>
        event RequestNewPasswdEventHandler OnRequestNewPassword;
        
        /// <summary>
        /// Liest Daten der Backoffice IS mit Passwortzugriff - asynchrone Ausführung.
        /// </summary>
        /// <param name="passwordISs">Liste der Backoffice-StationsNr. für die Daten gelesen werden sollen</param>
        void ExecGetData(IList<IISNr> passwordISs);

        /// <summary>
        /// Setzt Passwörter der Backoffice IS - asynchrone Ausführung.
        /// </summary>
        /// <param name="passwordISs">Liste der zu ändernden Passwörter</param>
        void ExecSetPassword(List<IISPasswd> passwordISs);
    }

    /// <summary>
    /// Enthält das alte und das neue Passwort.
    /// </summary>
    public interface IPasswdOldNew
    {
        /// <summary>Liefert das alte Passwort der Backoffice-Messagegruppe</summary>
        IPasswd PasswordOld { get; }

        /// <summary>Liefert das neue Passwort der Backoffice-Messagegruppe</summary>
        IPasswd PasswordNew { get; }
    }
}
