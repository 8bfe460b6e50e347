/*
 * Lets the user edit a list of ColorRule entries in a grid, loaded from and saved to an XML file
 * with XmlSerializer. The grid's bound BindingList is the shared state: the Up and Down buttons
 * reorder it through MoveRows, and edits or checkbox changes raise DataChanged for subscribers.
 * Window location and size are kept in static fields, so a later instance reopens where the last
 * one closed. The grid layout is kept in the registry under layoutPath. OK calls Settings.Save and
 * closes the form.
 */
namespace Lanbevel.ComLog
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using DevExpress.Data;
    using DevExpress.LookAndFeel;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;

    public class FormHighlighting : XtraForm
    {
        /// <summary>
        /// Static, so the value outlives the form instance; Point.Empty means no form has closed
        /// yet in this process, and the Load handler then keeps the designer position.
        /// </summary>
        private static Point lastLocation = Point.Empty;

        private static Size lastSize = Size.Empty;

        private IContainer components;

        private GridControl gridControl1;

        private GridView gridView1;

        private GridColumn gridColumn1;

        private GridColumn gridColumn2;

        private GridColumn gridColumn3;

        private GridColumn gridColumn4;

        private RepositoryItemColorEdit repositoryItemColorEdit1;

        private GridColumn gridColumn5;

        private GridColumn gridColumn6;

        private SimpleButton simpleButtonUp;

        private SimpleButton simpleButtonDown;

        private SimpleButton simpleButtonOK;

        private RepositoryItemCheckEdit repositoryItemCheckEdit1;

        private string lastFilename = string.Empty;

        public FormHighlighting()
        {
            this.InitializeComponent();
        }

        // Events ---------------------------------------------------------------------------
        public event DataChangedEventHandler DataChanged;

        // Delegates ---------------------------------------------------------------------------
        public delegate void DataChangedEventHandler(object source, DataChangedEventArgs e);

        /// <summary>
        /// Registry path used both by SaveLayoutToRegistry on closing and by
        /// RestoreLayoutFromRegistry on load, so the two must stay equal.
        /// </summary>
        private string layoutPath = "Lanbevel\\ComLOG\\GridLayoutHighlighting";

        public object DataSource
        {
            get { return gridControl1.DataSource; }
            set { gridControl1.DataSource = value; }
        }

        /// <summary>
        /// A missing file binds the grid to a new empty list but returns null, so callers get null
        /// while the grid already holds an empty list. Read or deserialization errors are not
        /// caught and reach the caller.
        /// </summary>
        public BindingList<ColorRule> LoadRules(string fileName)
        {
            this.lastFilename = fileName;
            if (!File.Exists(fileName))
            {
                gridControl1.DataSource = new BindingList<ColorRule>();
                return null;
            }

            using (StreamReader reader = new StreamReader(fileName))
            {
                XmlSerializer xml = new XmlSerializer(typeof(BindingList<ColorRule>));
                BindingList<ColorRule> list = xml.Deserialize(reader) as BindingList<ColorRule>;
                gridControl1.DataSource = list;

                return list;
            }
        }

        public void SaveRules(string fileName)
        {
            // If the grid is not bound to a BindingList<ColorRule>, the cast gives null and the
            // overload below writes nothing.
            this.SaveRules(fileName, this.gridControl1.DataSource as BindingList<ColorRule>);
        }

        public void SaveRules(string fileName, BindingList<ColorRule> colorRules)
        {
            // Returning before the StreamWriter is created leaves any existing file untouched.
            if (colorRules == null)
            {
                return;
            }

            using (StreamWriter write = new StreamWriter(fileName))
            {
                XmlSerializer xml = new XmlSerializer(typeof(BindingList<ColorRule>));
                xml.Serialize(write, colorRules);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void FormColorRules_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saved here so the next instance's Load handler can reapply them.
            lastLocation = this.Location;
            lastSize = this.Size;
            this.gridView1.SaveLayoutToRegistry(this.layoutPath);
        }

        private void FormHighlighting_Load(object sender, EventArgs e)
        {
            if (lastLocation != Point.Empty)
            {
                this.Location = lastLocation;
            }

            if (lastSize != Size.Empty)
            {
                this.Size = lastSize;
            }

            // Runs after the size is set, so column widths are restored into the final window
            // size.
            this.gridView1.RestoreLayoutFromRegistry(this.layoutPath);
        }

        private void gridView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only checks that something is selected; MoveRows itself rejects moves past the first
            // or last row.
            this.simpleButtonUp.Enabled = gridView1.SelectedRowsCount > 0;
            this.simpleButtonDown.Enabled = gridView1.SelectedRowsCount > 0;
        }

        private void GridView1CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Commits the edited row to the bound list before notifying, so DataChanged handlers
            // read the new value.
            this.gridView1.UpdateCurrentRow();

            this.RaiseDataChanged();
        }

        private void GridView1CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// Columns bind by FieldName to ColorRule properties (IsActive, Merrit, Name, RegexString,
        /// BackColor, ForeColor), and the Merrit column is not made visible. Sorting, grouping and
        /// filtering are turned off in the UI, which keeps the displayed order equal to the list
        /// order that MoveRows works on.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormHighlighting));
            this.gridControl1 = new GridControl();
            this.gridView1 = new GridView();
            this.gridColumn6 = new GridColumn();
            this.repositoryItemCheckEdit1 = new RepositoryItemCheckEdit();
            this.gridColumn1 = new GridColumn();
            this.gridColumn2 = new GridColumn();
            this.gridColumn3 = new GridColumn();
            this.gridColumn4 = new GridColumn();
            this.repositoryItemColorEdit1 = new RepositoryItemColorEdit();
            this.gridColumn5 = new GridColumn();
            this.simpleButtonUp = new SimpleButton();
            this.simpleButtonDown = new SimpleButton();
            this.simpleButtonOK = new SimpleButton();
            ((ISupportInitialize)this.gridControl1).BeginInit();
            ((ISupportInitialize)this.gridView1).BeginInit();
            ((ISupportInitialize)this.repositoryItemCheckEdit1).BeginInit();
            ((ISupportInitialize)this.repositoryItemColorEdit1).BeginInit();
            this.SuspendLayout();

            // gridControl1
            this.gridControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridControl1.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridControl1.Location = new Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new RepositoryItem[] { this.repositoryItemColorEdit1, this.repositoryItemCheckEdit1 });
            this.gridControl1.Size = new Size(547, 332);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.UseEmbeddedNavigator = true;
            this.gridControl1.ViewCollection.AddRange(new BaseView[] { this.gridView1 });

            // gridView1
            this.gridView1.Columns.AddRange(new GridColumn[] { this.gridColumn6, this.gridColumn1, this.gridColumn2, this.gridColumn3, this.gridColumn4, this.gridColumn5 });
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowGroup = false;
            this.gridView1.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsMenu.EnableFooterMenu = false;
            this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.SelectionChanged += new SelectionChangedEventHandler(this.gridView1_SelectionChanged);
            this.gridView1.CellValueChanged += new CellValueChangedEventHandler(this.GridView1CellValueChanged);
            this.gridView1.CellValueChanging += new CellValueChangedEventHandler(this.GridView1CellValueChanging);

            // gridColumn6
            this.gridColumn6.Caption = "Active";
            this.gridColumn6.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumn6.FieldName = "IsActive";
            this.gridColumn6.Name = "gridColumn6";
            this.gridColumn6.Visible = true;
            this.gridColumn6.VisibleIndex = 0;
            this.gridColumn6.Width = 20;

            // repositoryItemCheckEdit1
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.CheckedChanged += new EventHandler(this.repositoryItemCheckEdit1_CheckedChanged);

            // gridColumn1
            this.gridColumn1.Caption = "Merrit";
            this.gridColumn1.FieldName = "Merrit";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Width = 71;

            // gridColumn2
            this.gridColumn2.Caption = "Name";
            this.gridColumn2.FieldName = "Name";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            this.gridColumn2.Width = 149;

            // gridColumn3
            this.gridColumn3.Caption = "Regex";
            this.gridColumn3.FieldName = "RegexString";
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 2;
            this.gridColumn3.Width = 142;

            // gridColumn4
            this.gridColumn4.Caption = "Back Colour";
            this.gridColumn4.ColumnEdit = this.repositoryItemColorEdit1;
            this.gridColumn4.FieldName = "BackColor";
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.OptionsColumn.FixedWidth = true;
            this.gridColumn4.ToolTip = "Back Color";
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 3;
            this.gridColumn4.Width = 66;

            // repositoryItemColorEdit1
            this.repositoryItemColorEdit1.AutoHeight = false;
            this.repositoryItemColorEdit1.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.repositoryItemColorEdit1.Name = "repositoryItemColorEdit1";

            // gridColumn5
            this.gridColumn5.Caption = "Fore Colour";
            this.gridColumn5.ColumnEdit = this.repositoryItemColorEdit1;
            this.gridColumn5.FieldName = "ForeColor";
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.OptionsColumn.FixedWidth = true;
            this.gridColumn5.ToolTip = "Fore Color";
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 4;
            this.gridColumn5.Width = 66;

            // simpleButtonUp
            this.simpleButtonUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.simpleButtonUp.Enabled = false;
            this.simpleButtonUp.Image = (Image)resources.GetObject("simpleButtonUp.Image");
            this.simpleButtonUp.Location = new Point(553, 12);
            this.simpleButtonUp.Name = "simpleButtonUp";
            this.simpleButtonUp.Size = new Size(63, 23);
            this.simpleButtonUp.TabIndex = 1;
            this.simpleButtonUp.Text = "&Up";
            this.simpleButtonUp.Click += new EventHandler(this.SimpleButtonUpClick);

            // simpleButtonDown
            this.simpleButtonDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.simpleButtonDown.Enabled = false;
            this.simpleButtonDown.Image = (Image)resources.GetObject("simpleButtonDown.Image");
            this.simpleButtonDown.Location = new Point(553, 41);
            this.simpleButtonDown.Name = "simpleButtonDown";
            this.simpleButtonDown.Size = new Size(63, 23);
            this.simpleButtonDown.TabIndex = 2;
            this.simpleButtonDown.Text = "&Down";
            this.simpleButtonDown.Click += new EventHandler(this.SimpleButtonDownClick);

            // simpleButtonOK
            this.simpleButtonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.simpleButtonOK.Location = new Point(553, 297);
            this.simpleButtonOK.Name = "simpleButtonOK";
            this.simpleButtonOK.Size = new Size(63, 23);
            this.simpleButtonOK.TabIndex = 3;
            this.simpleButtonOK.Text = "&OK";
            this.simpleButtonOK.Click += new EventHandler(this.SimpleButtonOKClick);

            // FormHighlighting
            this.AcceptButton = this.simpleButtonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(621, 332);
            this.Controls.Add(this.simpleButtonOK);
            this.Controls.Add(this.simpleButtonDown);
            this.Controls.Add(this.simpleButtonUp);
            this.Controls.Add(this.gridControl1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "FormHighlighting";
            this.Text = "Highlighting";
            this.FormClosing += new FormClosingEventHandler(this.FormColorRules_FormClosing);
            this.Load += new EventHandler(this.FormHighlighting_Load);
            ((ISupportInitialize)this.gridControl1).EndInit();
            ((ISupportInitialize)this.gridView1).EndInit();
            ((ISupportInitialize)this.repositoryItemCheckEdit1).EndInit();
            ((ISupportInitialize)this.repositoryItemColorEdit1).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shifts every selected rule one place in the bound list. The whole move is refused if any
        /// selected row is already at the edge, so the selected rows keep their spacing. Example
        /// with up: [A,B,C,D] with B and D selected becomes [B,A,D,C].
        /// </summary>
        private void MoveRows(bool down)
        {
            var source = gridView1.DataSource as BindingList<ColorRule>;
            if (source == null)
            {
                return;
            }

            int[] selectedRowHandles = gridView1.GetSelectedRows();
            if (selectedRowHandles.Length == 0) // no rows selected
            {
                return;
            }

            if (down)
            {
                if (selectedRowHandles.Max() >= gridView1.RowCount - 1) // if last row selected
                {
                    return;
                }
            }
            else
            {
                if (selectedRowHandles.Min() < 1) // if first row selected
                {
                    return;
                }
            }

            // Captured before reordering so focus follows the rule rather than its old position.
            var currentRecord = gridView1.GetRow(gridView1.FocusedRowHandle) as ColorRule;
            // Rules are collected first because row handles point at different rules once the list
            // changes.
            var records = new ColorRule[selectedRowHandles.Length];
            for (int i = 0; i < selectedRowHandles.Length; i++)
            {
                var record = gridView1.GetRow(selectedRowHandles[i]) as ColorRule;
                records[i] = record;
            }

            // --------------------------------------------------
            // Move
            // --------------------------------------------------
            if (down)
            {
                // Walks from the bottom up so that adjacent selected rows do not undo each other.
                // For [A,B,C] with A and B selected, B moves first to give [A,C,B], then A moves
                // to give [C,A,B]; moving A first would swap it back.
                for (int i = records.Length - 1; i >= 0; i--)
                {
                    ColorRule record = records[i];
                    if (record != null)
                    {
                        var index = source.IndexOf(record);
                        if (index < gridView1.RowCount - 1)
                        {
                            // After Remove, Insert at index+1 places the rule just after the item
                            // that followed it; for example, C at index 2 in [A,B,C,D] yields
                            // [A,B,D,C].
                            source.Remove(record);
                            source.Insert(index + 1, record);
                        }
                    }
                }
            }
            else
            {
                // Top-down order for the same reason the down loop goes bottom-up.
                for (int i = 0; i < records.Length; i++)
                {
                    var record = records[i];
                    if (record != null)
                    {
                        var index = source.IndexOf(record);
                        if (index > 0)
                        {
                            source.Remove(record);
                            source.Insert(index - 1, record);
                        }
                    }
                }
            }

            // --------------------------------------------------
            // Make selection
            // --------------------------------------------------
            for (int i = 0; i < records.Length; i++)
            {
                // Selects each moved rule at its new index, converted back to a row handle.
                this.gridView1.SelectRow(this.gridView1.GetRowHandle(source.IndexOf(records[i])));
            }

            this.gridView1.FocusedRowHandle = this.gridView1.GetRowHandle(source.IndexOf(currentRecord));
        }

        /// <summary>
        /// DataChanged carries empty args; nothing happens when there are no subscribers.
        /// </summary>
        private void RaiseDataChanged()
        {
            DataChangedEventArgs eventArgs = new DataChangedEventArgs();
            if (this.DataChanged != null)
            {
                this.DataChanged(this, eventArgs);
            }
        }

        private void repositoryItemCheckEdit1_CheckedChanged(object sender, EventArgs e)
        {
            // Posts the checkbox value to the row at once instead of waiting for the editor to
            // close, so listeners see the new IsActive.
            this.gridView1.PostEditor();
            this.RaiseDataChanged();
        }

        private void SimpleButtonDownClick(object sender, EventArgs e)
        {
            this.MoveRows(true);
        }

        private void SimpleButtonOKClick(object sender, EventArgs e)
        {
            // Close then fires FormClosing, which stores the window bounds and grid layout.
            Settings.Save();
            this.Close();
        }

        private void SimpleButtonUpClick(object sender, EventArgs e)
        {
            this.MoveRows(false);
        }

        public class DataChangedEventArgs : EventArgs
        {
            public DataChangedEventArgs()
            {
            }
        }
    }
}
