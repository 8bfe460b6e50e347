/*
 * Asks the user to confirm a restart and lists every server whose licenses are both deactivated.
 * On load, matching rows are copied from IntercomServers into the TempISs table and bound to the
 * grid. Rows with DeactivationsDone set are shown in orange and get a tooltip. Closing the form
 * without choosing Restart asks for confirmation, and answering No keeps the form open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanbevel.MultiLanguage;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormAskRestart : XtraForm
    {
        /// <summary>
        /// Skin used for the confirmation message box shown on closing.
        /// </summary>
        DefaultLookAndFeel lookAndFeel;

        /// <summary>
        /// Shared data set; its TempISs table is rebuilt each time the form loads.
        /// </summary>
        DataSetLicenseAdmin dsLicenses;

        XtraFormLicenseAdmin myParent;

        public XtraFormAskRestart(XtraFormLicenseAdmin myParent, DataSetLicenseAdmin dsLicenses, DefaultLookAndFeel lookAndFeel)
        {
            InitializeComponent();
            this.lookAndFeel = lookAndFeel;
            // Translate runs before the explicit text assignments below, so those specific keys
            // override what it sets.
            MultiLang.Translate(this);
            this.dsLicenses = dsLicenses;
            this.myParent = myParent;

            this.Text = MultiLang.Text("XtraFormAskRestart.Text");
            this.btnCancel.Text = MultiLang.Text("XtraFormAskRestart.btnCancel.Text");
            this.btnRestart.Text = MultiLang.Text("XtraFormAskRestart.btnRestart.Text");
            this.colDeactivationsDone.Caption = MultiLang.Text("colDeactivationsDone.Caption");
            this.colISNr.Caption = MultiLang.Text("XtraFormAskRestart.colISNr.Caption");
            this.colName.Caption = MultiLang.Text("XtraFormAskRestart.colName.Caption");
            this.gridISList.DataMember = MultiLang.Text("XtraFormAskRestart.gridISList.DataMember");
            this.labelHint.Text = MultiLang.Text("XtraFormAskRestart.labelHint.Text");
        }

        private void XtraFormAskRestart_Load(object sender, EventArgs e)
        {
            /*
             * Because picture "EditModeRowIndicator_Image", "MouseOverRowIndicator_Image" can not be created in create thread
             * this will cause a exception. Therefore the threading problems detection is disabled to avoid the exception.
             */
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            // TempISs is cleared first, so loading the form again does not add duplicate rows.
            dsLicenses.TempISs.Clear();
            foreach (DataSetLicenseAdmin.IntercomServersRow row in dsLicenses.IntercomServers.Rows)
            {
                // Only servers in StatusBothLicensesDeactivated are offered for restart; all other
                // rows are skipped.
                if (row.State == (int)IntercomServerState.StatusBothLicensesDeactivated)
                {
                    dsLicenses.TempISs.AddTempISsRow(row.ISNr, row.Name, row.DeactivationsDone);
                }
            }

            // BeginUpdate and EndUpdate wrap the rebinding, so the grid refreshes once.
            gridISList.BeginUpdate();
            gridISList.DataSource = dsLicenses.TempISs;
            gridISList.EndUpdate();

            // Matches cells in the DeactivationsDone column that equal true. ApplyToRow colours
            // the whole row, and the null second value plays no part in an Equal test.
            var condition = new DevExpress.XtraGrid.StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.colDeactivationsDone, null, true);
            condition.Appearance.BackColor = Color.Orange;
            condition.ApplyToRow = true;
            gridViewISList.FormatConditions.Add(condition);
        }

        private void XtraFormAskRestart_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close not made through Restart (OK) asks for confirmation, including Cancel and
            // the window's close button. Answering Yes lets the form close with a non-OK result.
            if (DialogResult != DialogResult.OK)
            {
                if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskCancelRestart1") + "\n" +
                                                MultiLang.Text("LICADM.AskCancelRestart2") + "\n" +
                                                MultiLang.Text("LICADM.AskCancelRestart3"),
                                                MultiLang.Text("LICADM.AskRestart"),
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Question) == DialogResult.No)
                {
                    // Cancelling the event keeps the dialog open, so the user can still choose
                    // Restart.
                    e.Cancel = true;
                    return;
                }

            }
        }

        private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips are provided only for the server grid.
            if (e.SelectedControl != gridISList) return;

            // info stays null unless a qualifying row is hit, and null means no tooltip.
            ToolTipControlInfo info = null;
            //Get the view at the current mouse position
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = gridISList.GetViewAt(e.ControlMousePosition) as DevExpress.XtraGrid.Views.Grid.GridView;
                if (view == null) return;
                //Get the info at the current mouse position
                GridHitInfo hi = view.CalcHitInfo(e.ControlMousePosition);
                if (hi.InRow)
                {
                    DataSetLicenseAdmin.TempISsRow is_info = view.GetDataRow(hi.RowHandle) as DataSetLicenseAdmin.TempISsRow;
                    // The tooltip appears only on rows with DeactivationsDone set, which are the
                    // same rows coloured orange.
                    if ((is_info != null) && is_info.DeactivationsDone)
                    {
                        info = new ToolTipControlInfo(hi.HitTest, MultiLang.Text("LICADM.ARDeactDone"));
                    }
                }
            }
            finally
            {
                // Assigning in finally makes every exit set e.Info, including the early return
                // when no view is found.
                e.Info = info;
            }
        }

    }
}
