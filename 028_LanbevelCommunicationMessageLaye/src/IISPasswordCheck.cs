using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;


namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface der MessageLayer (AddIn-Interface) für die Backoffice IS (SR).
    /// </summary>
    public interface IISPasswordCheck : IAddInBaseISEvents, IAddInBase, IMessageGroup, IPasswordCheck
    {
        /// <summary>
        /// Prüft ein einzelnes Passwort.
        /// </summary>
        /// <param name="passwordIS">Daten des zu prüfenden Passwortes.</param>
        /// <param name="asyncExecution">true falls in einem Extra-Thread das durchgeführt werden soll.</param>
        void ExecCheckPassword(IISPasswd passwordIS, bool asyncExecution);
   }
}
