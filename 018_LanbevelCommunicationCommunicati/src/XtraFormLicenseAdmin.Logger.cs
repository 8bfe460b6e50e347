/*
 * Holds the log4net logger for the license admin form, keyed by the form's type and shared by
 * every instance.
 */
using System.Windows.Forms;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.ProxyCCT;
using Lanbevel.MultiLanguage;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using log4net;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : XtraForm, ITextTranslation
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(XtraFormLicenseAdmin));
    }
}
