/*
 * Shows a fixed dialog with a read-only grid of failed control desks, one row per desk with its
 * server number and call number. The dataset comes in through the second constructor and is bound
 * to the grid only when the form loads. Captions are filled from MultiLang when the form is
 * constructed.
 */
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;
using System.Windows.Forms;
using System;
using Lanbevel.MultiLanguage;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
  public partial class XtraFormFailedControlDesks : DevExpress.XtraEditors.XtraForm
  {
    DataSetFailedControlDesks dsFailedControlDesks;

    public XtraFormFailedControlDesks()
    {
      InitializeComponent();
    }

    public XtraFormFailedControlDesks(DataSetFailedControlDesks dsFailedControlDesks)
    {
      InitializeComponent();

      this.dsFailedControlDesks = dsFailedControlDesks;
      Text                      = MultiLang.Text("XtraFormFailedControlDesks.Text");
      bttnClose.Text            = MultiLang.Text("XtraFormFailedControlDesks.bttnClose.Text");
      gridColCallNr.Caption     = MultiLang.Text("XtraFormFailedControlDesks.gridColCallNr.Caption");
      gridColISNr.Caption       = MultiLang.Text("XtraFormFailedControlDesks.gridColISNr.Caption");
      lblDescription.Text       = MultiLang.Text("XtraFormFailedControlDesks.lblDescription.Text");
    }

    //--------------------------------------------------------------------------------
    // --> XtraFormFailedControlDesks_Load
    //--------------------------------------------------------------------------------
    private void XtraFormFailedControlDesks_Load(object sender, EventArgs e)
    {
      // These calls change DevExpress settings for the whole process, not just this form, and they
      // run before the grid is bound.
      DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
      DevExpress.Skins.SkinManager.EnableFormSkins();
      DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);
      MultiLang.Translate(this);

      // The grid columns bind by FieldName to ISNr and CallNr, so the FailedControlDesks table
      // needs columns with those names.
      gridControlDesks.DataSource = dsFailedControlDesks.FailedControlDesks;
    }
  }
}
