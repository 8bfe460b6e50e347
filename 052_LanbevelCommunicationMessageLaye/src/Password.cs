using System;
using log4net;

using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    static class Password
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Password));

        const int MIN_PWD_LENGTH = 4;
        const int MAX_PWD_LENGTH = 8;

        /// <summary>
        /// prüft das Passwort mit den ISContext
        /// </summary>
        /// <param name="cpuObject"></param>
        /// <param name="passwd"></param>
        /// <returns></returns>
        public static bool Check(ICPUObject cpuObject, IPasswd passwd)
        {
            // cpuObject must not be null; it is dereferenced directly.
            return Password.Check(cpuObject.Password, passwd);
        }

        /// <summary>
        /// prüft das Passwort mit den WANRegionContext
        /// </summary>
        /// <param name="wanRegion"></param>
        /// <param name="passwd"></param>
        /// <returns></returns>
        public static bool Check(IWANRegion wanRegion, IPasswd passwd)
        {
            return Password.Check(wanRegion.Password, passwd);
        }

        /// <summary>
        /// prüft das übergebene Passwort
        /// </summary>
        /// <param name="passwdFromObj"></param>
        /// <param name="passwd"></param>
        /// <returns></returns>
        private static bool Check(ushort passwdFromObj, IPasswd passwd)
        {
            // A password object with only a numeric value passes IsEmpty but has a null Password;
            // its numeric value is the password as the object holds it.
            if (passwd != null && !passwd.IsEmpty())
            {
                var passwdFromAddInClient = passwd.Password;

                if (passwdFromAddInClient == null)
                    return passwdFromObj == 0 || passwd.PasswordAsUInt == passwdFromObj;

                // Passwd drueber -> muss zwischen 4 und 8 Ziffern enthalten
                if (passwdFromAddInClient.Length < MIN_PWD_LENGTH || passwdFromAddInClient.Length > MAX_PWD_LENGTH)
                    return false;

                // A stored value of 0 means no password on the object, so any password of valid
                // length is accepted.
                if (passwdFromObj != 0)
                {
                    //PasswordAsUInt kann bei routing nicht berechnet werden
                    if (CalculatePassword(passwdFromAddInClient, true) == passwdFromObj)
                        return true;
                    else
                        return false;
                }

                return true;
            }
            else
            {
                // Passwd im Client nicht angegeben
                if (passwdFromObj == 0)
                    return true;

                return false;
            }
        }

        static internal UInt16 CalculatePassword(string password, bool newPwd)
        {
            return Lanbevel.Utils.Security.Cryptography.IntercomServerPassword.CalculatePassword(password, newPwd);
        }
    }
}
