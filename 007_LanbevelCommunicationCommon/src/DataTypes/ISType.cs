/*
 * Turns an intercom server type into display text: Canna and GE700U get fixed names,
 * GEIntercomServer gets the MultiLang text for key CCT.IS, and every other value falls back to its
 * enum name.
 */
using Lanbevel.MultiLanguage;
using Lanbevel.Common.Defines;

namespace Lanbevel.Communication.Common.DataTypes
{
    public static class ISType
    {
        #region Public Method

        public static string GetISTypeText(IntercomServerTypes isType)
        {
            switch (isType)
            {
                case IntercomServerTypes.Canna:
                    return "G8-IP-32";
                case IntercomServerTypes.GEIntercomServer:
                    return MultiLang.Text("CCT.IS");
                case IntercomServerTypes.GE700U:
                    return "GE700U";
            }

            return isType.ToString();
        }

        #endregion Public Method
    }
}
