using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;


namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Error methode der ISPassword Klasse.
    /// </summary>
    /// <param name="isNr">Master BackOffice-Station</param>
    /// <param name="passwordError">Fehler des ISPassword-Moduls</param>
    public delegate void PasswordErrorEventHandler(IISNr isNr, ISPasswordError passwordError);

    /// <summary>
    /// Gibt Daten ueber Passwort der Backoffice IS zurueck.
    /// </summary>
    /// <param name="isNr">Master BackOffice-Station</param>
    /// <param name="blockNr">Block des Passwort IS Datentyps</param>
    /// <param name="password">Das Passwort fuer den Block</param>
    /// <param name="comment">Kommentar des Passwortes</param>
    public delegate void ISPasswordInfoEventHandler(IISNr isNr, Lanbevel.Communication.Common.DataTypes.IBlockNr blockNr, UInt16 password, string comment);

    /// <summary>
    /// Informationsmethode des ISPassword Moduls an die AddIns.
    /// </summary>
    /// <param name="samePasswdISs">Liste aller BackOffice-StationsNr. die alle dassselbe Passwort haben</param>
    /// <returns>Das alte/neue anzuzeigende Backoffice-Passwort</returns>
    public delegate IPasswdOldNew RequestNewPasswdEventHandler(IList<IISNr> samePasswdISs);
}
