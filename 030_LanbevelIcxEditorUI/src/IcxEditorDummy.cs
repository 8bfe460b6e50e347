/*
 * Replaces this ButtonEdit with an Editor overlay while the control is visible, such as when it
 * opens as an in-place grid editor. On becoming visible, it puts the overlay over itself in the
 * same parent and copies in the repository item's wildcard and variable settings and the current
 * value. It then disables itself and gives the overlay focus. On becoming hidden, it writes the
 * overlay's text into the grid's focused cell and hides the overlay. The overlay belongs to this
 * control and is disposed with it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;

namespace Lanbevel.IcxEditor.UI
{
    public class IcxEditorDummy : ButtonEdit
    {
        /// <summary>
        /// Returns the same literal as RepositoryItemIcxEditor.EditorName, which is the name under
        /// which Register pairs this control with that repository item.
        /// </summary>
        public override string EditorTypeName { get { return "IcxEditor"; } }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public new RepositoryItemIcxEditor Properties
        {
            get
            {
                // The as cast yields null when the assigned repository item is of any other type.
                return base.Properties as RepositoryItemIcxEditor;
            }
        }
        /// <summary>
        /// Created once per control and reused across every show and hide cycle.
        /// </summary>
        Editor icxEditorOverlay = new Lanbevel.IcxEditor.UI.Editor();
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            Console.WriteLine("Visible=" + this.Visible);
            if (this.Visible)
            {
                icxEditorOverlay.ShowDecodeBox = false;
                icxEditorOverlay.ShowDecodeTooltip = false;
                icxEditorOverlay.ShowHistoryCombo = false;
                icxEditorOverlay.ShowDecodeAsDisplayText = true;
                // Copying this control's size and location, and adding the overlay to the same
                // parent, makes it cover this control; this requires Parent to be non-null.
                icxEditorOverlay.Size = this.Size;
                icxEditorOverlay.Location = this.Location;
                this.Parent.Controls.Add(icxEditorOverlay);
                icxEditorOverlay.Show();
                icxEditorOverlay.BringToFront();
                
                icxEditorOverlay.AllowWildCard = Properties.AllowWildCards;
                icxEditorOverlay.AllowedVariables = Properties.AllowedVariables;
                // A null EditValue leaves the overlay's Text null rather than an empty string.
                icxEditorOverlay.Text = (this.EditValue!=null)?this.EditValue.ToString():null;
                // Disabling the underlying ButtonEdit leaves all input to the overlay.
                this.Enabled = false;
                icxEditorOverlay.Focus();
                icxEditorOverlay.ValidateMessage(false,true,false);
                
            }
            else
            {
                try
                {
                    icxEditorOverlay.AllowWildCard = Properties.AllowWildCards;
                    icxEditorOverlay.AllowedVariables = Properties.AllowedVariables;
                    
                    // This assumes the container is a GridControl whose focused view is a
                    // GridView; any failure is swallowed by the empty catch, and the overlay is
                    // still hidden.
                    var gridView = ((DevExpress.XtraGrid.GridControl)this.EditorContainer).FocusedView as DevExpress.XtraGrid.Views.Grid.GridView;
                    gridView.SetFocusedRowCellValue(gridView.FocusedColumn, icxEditorOverlay.Text);
                }
                catch 
                {}
                icxEditorOverlay.Hide();
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Setting the field to null after disposing stops a second Dispose call from disposing
            // the overlay again.
            if (disposing && icxEditorOverlay != null)
            {
                icxEditorOverlay.Dispose();
                icxEditorOverlay = null;
            }
            base.Dispose(disposing);
        }
    }
}
