/*
 * Shows a topmost tool window that lists header rows from an XML string in a grid, with a bar and
 * label for how much of a flash total is allocated. Callers push data through the write-only
 * properties and open the window with Show, which arms a thread-pool timer. After 5 s, and then
 * every 500 ms, the timer asks the UI thread to hide the dialog once the cursor has left it.
 * Closing never disposes the form: it is hidden and the timer stopped, so the same instance can be
 * shown again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using log4net;
using log4net.Config;
using Lanbevel.Communication.PreAudioClient.Support;
using System.Collections;
using DevExpress.XtraGrid;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    public partial class HeaderInfoDlg : XtraForm
    {
        private static readonly ILog Logger = LogManager.GetLogger("HeaderInfoDlg");
        /// <summary>
        /// Created without a due time, so it does not tick until StartTimer calls Change; its
        /// callback runs off the UI thread.
        /// </summary>
        private System.Threading.Timer _timer = null;
        /// <summary>
        /// One DataSet is reused for every load and bound as the grid's source; each load clears
        /// its rows and reads the new XML into it.
        /// </summary>
        private DataSet _sourceDS = new DataSet();

        /// <summary>
        /// Both sizes start at 0; -1 marks an unknown value that UpdateAllocation skips.
        /// </summary>
        private int _flashTotalSize = 0;
        private int _flashAllocationSize = 0;
        /// <summary>
        /// Counts timer ticks, only for the console trace in HandleTimer.
        /// </summary>
        private int _tmpCount = 0;

        public HeaderInfoDlg()
        {
            Logger.Info("HeaderInfoDlg()");
            InitializeComponent();
            // Clears the designer text so no label shows until CardText is set.
            lblCardText.Text = string.Empty;
            InitProgressBar();
            _timer = new System.Threading.Timer(HandleTimer);
        }

        public string CardText
        {
            set
            {
                lblCardText.Text = value;
            }
        }

        public int FlashTotalSize
        {
            set
            {
                _flashTotalSize = value;
                // Recomputes with the latest value of the other size, so the two setters can be
                // called in either order.
                UpdateAllocation();
            }
        }

        public int FlashAllocationSize
        {
            set
            {
                _flashAllocationSize = value;
                UpdateAllocation();
            }
        }

        public string XMLDataSetStr
        {
            set
            {
                // Null or empty XML hides the dialog instead of loading it.
                LoadDataset(value);
            }
        }

        public void Hide()
        {
            HandleHide();
        }

        public void Show()
        {
            Logger.Info("Show()");            
            // Each Show restarts the 5 s grace period before the auto-hide checks begin.
            StartTimer();
            Visible = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {            
            Visible = false;
            StopTimer();        
            // Cancelling keeps the form and its timer alive; the window is only hidden, so later
            // Show calls reuse it.
            e.Cancel = true;
        }

        public void ResetTimer()
        {
            // Pushes the first hide check back to 5 s from now, keeping the popup up longer.
            StartTimer();
        }

        private void HandleTimer(object state)
        {
            // Runs on a thread-pool thread; HandleHide moves the work to the UI thread.
            Console.WriteLine("HandleTimer " + _tmpCount++);            
            HandleHide();
        }

        private void InitProgressBar()
        {
            Logger.Info("InitProgressBar()");
            progressFlashAlloc.Properties.StartColor = Color.Red;
            progressFlashAlloc.Properties.EndColor = Color.Red;
            progressFlashAlloc.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            progressFlashAlloc.Properties.PercentView = true;
            progressFlashAlloc.Properties.ShowTitle = true;
            progressFlashAlloc.Properties.Minimum = 0;
            progressFlashAlloc.Properties.Maximum = 100;
        }

        private void LoadDataset(string xmlData)
        {
            try
            {
                Logger.Info("LoadDataset xmlData = " + xmlData);
                // Clear drops rows but keeps the tables and columns read earlier, so the new XML
                // is read into the existing schema.
                _sourceDS.Clear();
                if (!string.IsNullOrEmpty(xmlData))
                {
                    Logger.Info("LoadDataset Load");
                    StringReader strReader = new StringReader(xmlData); 

                    _sourceDS.ReadXml(strReader);
                    strReader.Close();

                    // If the XML holds no HeaderInformation table, this lookup yields null, the
                    // access throws, and the catch below hides the dialog.
                    Logger.Info("LoadDataset Rows.Count =" + _sourceDS.Tables["HeaderInformation"].Rows.Count);

                    gridHeaderInfo.BeginUpdate();                    
                    gridHeaderInfo.DataSource = _sourceDS.Tables["HeaderInformation"];
                    // Columns exist only after binding, so the layout must follow setting
                    // DataSource.
                    SetGridLayout();
                    gridHeaderInfo.EndUpdate();
                }
                else
                {
                    this.Hide();
                }
            }
            catch (Exception ex)
            {
                Hide();
                Logger.Error("LoadDataset Exception!" + ex);
            }
        }

        private void StartTimer()
        {
            Logger.Info("StartTimer()");

            //First time delay 5000 ms, then update ever 500 ms
            _timer.Change(5000, 500);
        }

        private delegate void HandleHideDelegate();

        private void HandleHide()
        {
            try
            {
                //checking for InvokeRequired because this method can be invoked by timerthread and also manually.
                if (this.InvokeRequired)
                {
                    // Invoke blocks the timer thread until the UI thread has run the check.
                    this.Invoke(new HandleHideDelegate(HandleHide));
                    return;
                }

                Point clientPoint = this.PointToClient(Cursor.Position);
                //Extra verification to fix a problem when mouse focus over HeaderInfoDlg at bottom left
                clientPoint.Y += 20;
                // Shifting Y down by 20 makes the bottom 20 px count as outside and 20 px above
                // the top count as inside. With a height of 200, a cursor at y 190 becomes 210 and
                // the dialog hides; one at y -15 becomes 5 and it stays.
                if (!this.DisplayRectangle.Contains(clientPoint))
                {
                    StopTimer();                    
                    this.Visible = false;
                }
            }
            catch (Exception)
            {                
            }
        }

        private void StopTimer()
        {
            // Passing -1 for both the due time and the period disables the timer until StartTimer
            // arms it again.
            _timer.Change(-1, -1);
        }

        private void UpdateAllocation()
        {
            //Valid values must be bigger than -1
            if (_flashTotalSize != -1 && _flashAllocationSize != -1)
            {
                // With 250 allocated of 1000 total this gives 25. With 5 of 1000 it gives 0.5,
                // which is raised to 1 below so some bar always shows. The cast truncates, so 25.9
                // becomes 25.
                double percent = ((double)_flashAllocationSize / _flashTotalSize) * 100;
                if (percent < 1)
                    percent = 1;
                //Update Progress bar
                progressFlashAlloc.Position = (int)percent;

                //Update lbSize
                lbSize.Text = string.Format("{0} / {1}", FormatHelper.GetFileSizeString(_flashAllocationSize), FormatHelper.GetFileSizeString(_flashTotalSize));
            }
        }
        private void Init()
        {
            Logger.Info("Init()");
            // Marks both sizes unknown, so UpdateAllocation leaves the bar and label unchanged
            // until both are set.
            _flashTotalSize = -1;
            _flashAllocationSize = -1;
        }

        private void SetGridLayout()
        {
            Logger.Info("SetGridLayout()");
            // Expects the bound table to have ID, Client and Size columns; a missing one throws,
            // and LoadDataset's catch hides the dialog.
            gridViewHeaderInfo.Columns["ID"].Width = 50;
            gridViewHeaderInfo.Columns["Client"].Width = 90;
            gridViewHeaderInfo.Columns["Size"].Width = 70;

            // Custom mode routes ID and Size comparisons to gridViewHeaderInfo_CustomColumnSort,
            // while Client sorts by its shown text.
            gridViewHeaderInfo.Columns["ID"].SortMode = ColumnSortMode.Custom;
            gridViewHeaderInfo.Columns["Client"].SortMode = ColumnSortMode.DisplayText;
            gridViewHeaderInfo.Columns["Size"].SortMode = ColumnSortMode.Custom;
        }

        private void gridViewHeaderInfo_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                if (e.Column.FieldName == "ID")
                {
                    e.Handled = true;
                    // IDs compare as numbers, so 9 sorts before 10 rather than after it as text
                    // would.
                    int id1 = int.Parse(e.Value1.ToString());
                    int id2 = int.Parse(e.Value2.ToString());
                    e.Result = Comparer.Default.Compare(id1, id2);
                }
                else if (e.Column.FieldName == "Size")
                {
                    e.Handled = true;
                    // Only the number before the first space is compared, so "12.5 MB" yields
                    // 12.5; the text after the space is ignored.
                    double size1 = double.Parse(e.Value1.ToString().Split(' ')[0]);
                    double size2 = double.Parse(e.Value2.ToString().Split(' ')[0]);
                    e.Result = Comparer.Default.Compare(size1, size2);
                }
            }
            catch (Exception ex)
            {
                 // A value that does not parse is only logged here.
                 Logger.Error("Sorting Exception!" + ex);
            }
        }
    }
}
