/*
 * Shows a live log of LogMessage items in a DevExpress grid inside an MDI child form, and loads,
 * saves and exports that log. The bound list dataLog is also the lock used by the grid callbacks.
 * Every ListChanged event calls BeginDataUpdate, which restarts a one-shot timeout timer. From the
 * sixth call in a burst it freezes the grid behind a screen snapshot. When the timer runs out,
 * EndDataUpdate unfreezes the grid and moves focus to the end. Unbound columns get their values
 * from CustomUnboundColumnData, and CustomDrawCell draws the hex column with its own spacing and
 * colour highlights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

using Lanbevel.Utils.Misc;
using Lanbevel.IcxMessageStorage;

using System.Text.RegularExpressions;
using System.Reflection;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using DevExpress.Printing;
using System.Threading;

namespace Lanbevel.ComLog
{
    public partial class XtraMdiChild : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The logger is named after the declaring type, which is found through reflection, so this
        /// line needs no type literal.
        /// </summary>
        private static log4net.ILog Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region public classes

        /// <summary>
        /// Marks a run of characters in the space-free hex text of a Cmd_Msg cell, together with
        /// the brush and text colour to draw it with. Start and Length count characters, not
        /// pixels.
        /// </summary>
        public class HighlightSection
        {
            /// <summary>
            /// The second argument is stored as Length. Every call in this class passes a character
            /// count there, for example (TaskPos * 2, 2) for one byte's two hex digits.
            /// </summary>
            public HighlightSection(int start, int end, Brush backBrush, Color foreColor)
            {
                Start   = start;
                Length  = end;
                BackBrush = backBrush;
                ForeColor = foreColor;
            }

            public Brush BackBrush { get; set; }
            public Color ForeColor { get; set; }
            public int Length { get; set; }
            public int Start { get; set; }
        }

        #endregion

        #region public delegate event handlers

        /// <summary>
        /// Carries the focused message, plus whether the grid was frozen for a batch update when
        /// focus moved.
        /// </summary>
        public class FocusedRowChangedEventArgs : EventArgs
        {
            public bool DataUpdatePending { get; set; }
            public LogMessage Message { get; set; }
        }

        public delegate void FocusedRowChangedEventHandler(object source, FocusedRowChangedEventArgs e);
        /// <summary>
        /// Raised only when the row handle resolves to a LogMessage, either after a focus change or
        /// when the in-place editor closes.
        /// </summary>
        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public class ScrollToEndChangedEventArgs : EventArgs
        {
            public bool ScrollToEnd;
        }

        public delegate void ScrollToEndChangedEventHandler(object source, ScrollToEndChangedEventArgs e);
        /// <summary>
        /// Raised only by the ScrollToEnd setter, and only when the value actually changes.
        /// </summary>
        public event ScrollToEndChangedEventHandler ScrollToEndChanged;

        #endregion

        #region public properties

        /// <summary>
        /// Passes straight through to the grid. Setting it rebinds the grid but leaves the dataLog
        /// field and its ListChanged subscription as they are.
        /// </summary>
        public object DataSource
        {
            get { return gridControl1.DataSource; }
            set { gridControl1.DataSource = value; }
        }

        /// <summary>
        /// True while BeginDataUpdate has frozen the grid for a burst of changes. EndDataUpdate
        /// clears it on the UI thread.
        /// </summary>
        public bool DataUpdatePending
        {
            get { return dataUpdatePending; }
            set { dataUpdatePending = value; }
        }

        public GridControl GridControl
        {
            get { return gridControl1; }
        }

        public string LocalDateFormat { get; set; }

        /// <summary>
        /// Only this getter reads maxEntries in this class.
        /// </summary>
        public int MaxEntries
        {
            get { return maxEntries; }
            set { maxEntries = value; }
        }

        /// <summary>
        /// LoadData sets this to the number of loaded messages. BeginDataUpdate reads it to decide
        /// when the progress label is refreshed.
        /// </summary>
        public int MessageCount { get; set; }

        /// <summary>
        /// Backed directly by the grid's AutoFocusNewRow option. InitializeComponent turns that
        /// option on, so ScrollToEnd starts as true.
        /// </summary>
        public bool ScrollToEnd
        {
            get { return gridView1.OptionsNavigation.AutoFocusNewRow; }
            set
            {
                // The setter does nothing when the value is unchanged, so assigning the same value
                // raises no event and moves no focus.
                if (gridView1.OptionsNavigation.AutoFocusNewRow != value)
                {
                    gridView1.OptionsNavigation.AutoFocusNewRow = value;
                    RaiseScrollToEndChanged(value);
                    if (value && dataLog != null)
                    {
                        lock (dataLog)
                        {
                            // Turning the option on moves focus to the row handle for list index
                            // dataLog.Count, one past the last list index.
                            gridView1.FocusedRowHandle = gridView1.GetRowHandle(dataLog.Count);
                        }
                    }
                }
            }
        }


        public bool ShowDate
        {
            set
            {
                // Write-only. True puts LocalDateFormat in front of the time, for example
                // "dd.MM.yyyy HH:mm:ss.fff". False shows the time only. If LocalDateFormat is
                // null, the concatenation yields " HH:mm:ss.fff".
                gridColumnTimestamp.DisplayFormat.FormatString = value ? (LocalDateFormat + " HH:mm:ss.fff") : "HH:mm:ss.fff";
                gridControl1.Update();
            }
        }

        /// <summary>
        /// FormClosing checks this flag to decide whether to offer a save. It is cleared by Load,
        /// by a successful save and by a No answer.
        /// </summary>
        public bool IsModified { get; set; }

        public bool IsLogEventPage { get; set; }

        public bool DataFromFile { get; set; }

       #endregion

        #region private members
        /// <summary>
        /// Counts BeginDataUpdate calls since the last EndDataUpdate. On the sixth call the grid is
        /// frozen.
        /// </summary>
        private int dataReceivedCount  = 0;
        private bool dataUpdatePending = false;

        /// <summary>
        /// The list bound to the grid, and the lock object for every grid callback here. LoadData
        /// without append replaces this instance.
        /// </summary>
        private BindingList<LogMessage> dataLog = new BindingList<LogMessage>();
        /// <summary>
        /// SaveData serializes this list, not dataLog. LoadData points it at the list it just
        /// loaded or appended to.
        /// </summary>
        public  BindingList<LogMessage> dataLogForFileData = new BindingList<LogMessage>();

        /// <summary>
        /// Together with dataUpdatePendingImage, holds a screen capture of the grid taken when it
        /// is frozen. gridControl1_Paint draws the capture over the grid while the update is
        /// pending.
        /// </summary>
        private Graphics dataUpdatePendingGraphics;
        private Bitmap dataUpdatePendingImage;
        /// <summary>
        /// Screen position of the grid, updated on every paint. It stays Point.Empty until the
        /// first paint, and while it is empty the snapshot is not drawn.
        /// </summary>
        private Point gridControlLocation = Point.Empty;

        /// <summary>
        /// Set in Load from ParentForm. BeginDataUpdate and EndDataUpdate use it without a null
        /// check, so Load must have run before data arrives.
        /// </summary>
        FormMain parentForm;

        /// <summary>
        /// A one-shot timer restarted by each BeginDataUpdate. It has no SynchronizingObject, so
        /// its Elapsed event and EndDataUpdate run on a pool thread, which is why they marshal
        /// through Invoke.
        /// </summary>
        private System.Timers.Timer timerDataUpdateTimeout  = null;
        /// <summary>
        /// A 250 ms one-shot timer restarted on each list change. While it runs and ScrollToEnd is
        /// on, the Decoded and Ascii columns are left empty.
        /// </summary>
        private System.Timers.Timer timerIsIdle             = null;

        private int maxEntries = 1000;

        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnTimestamp;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraPrinting.PrintingSystem printingSystem;
        private DevExpress.XtraEditors.LabelControl labelProcessing;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn10;
        private Button btnProgressCancel;

        #endregion

        public XtraMdiChild()
        {
            InitializeComponent();
            // The grid is bound before ListChanged is hooked.
            gridControl1.DataSource = dataLog;

            ProgressCancelled = false;

            dataLog.ListChanged += new System.ComponentModel.ListChangedEventHandler(_dataLog_ListChanged);
        }

        /// <summary>
        /// Freezes the grid directly, with no timer and no snapshot. It must be paired with
        /// EndData.
        /// </summary>
        public void BeginData()
        {
            this.gridView1.BeginDataUpdate();
        }

        /// <summary>
        /// Debounces grid refreshes. Each call restarts the timeout, so EndDataUpdate runs only
        /// after GridRefreshInterval ms pass with no further call. While already frozen, a call
        /// only updates the progress display. Otherwise it counts the call, and the sixth call
        /// since the last EndDataUpdate captures the grid and freezes it.
        /// </summary>
        public void BeginDataUpdate()
        {
            if (this.timerDataUpdateTimeout == null)
            {
                this.timerDataUpdateTimeout = new System.Timers.Timer(Settings.Current.General.GridRefreshInterval);
                // AutoReset false makes the timer fire once per Start.
                this.timerDataUpdateTimeout.AutoReset = false;
                this.timerDataUpdateTimeout.Elapsed += new System.Timers.ElapsedEventHandler(_timerDataUpdateTimeout_Elapsed);
            }
            // Stop followed by Start resets the elapsed time. The interval is re-read from the
            // settings on every call, so a changed setting takes effect on the next burst.
            this.timerDataUpdateTimeout.Stop();
            if (this.timerDataUpdateTimeout.Interval != Settings.Current.General.GridRefreshInterval)
            {
                this.timerDataUpdateTimeout.Interval = Settings.Current.General.GridRefreshInterval;
            }
            this.timerDataUpdateTimeout.Start();

            if (dataUpdatePending)
            {
                int messageCount = this.MessageCount;
                this.Invoke(new MethodInvoker(delegate
                {
                    // Updates only when the count is a multiple of 10. For example, a MessageCount
                    // of 120 shows " receiving... #000120 ", while 121 changes nothing.
                    if ((messageCount % 10) == 0)
                    {
                        parentForm.SetStatusInfo(" receiving... ", FormMain.StatusE.Busy);

                        labelProcessing.Visible = true;
                        labelProcessing.Text = " receiving... #" + messageCount.ToString("D6") + " ";
                        btnProgressCancel.Visible = true;
                    }
                }));
            }
            else
            {
                dataReceivedCount++;
                // More than 5 means the sixth consecutive call starts the freeze.
                if (dataReceivedCount > 5)
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        try
                        {
                            this.dataUpdatePendingImage = new Bitmap(this.gridControl1.Width, this.gridControl1.Height);
                            this.dataUpdatePendingGraphics = Graphics.FromImage(this.dataUpdatePendingImage);
                            // CopyFromScreen copies whatever is on screen at gridControlLocation,
                            // including any window that covers the grid. If the capture fails, the
                            // error is only logged and the freeze still happens.
                            this.dataUpdatePendingGraphics.CopyFromScreen(gridControlLocation, new Point(0, 0), this.gridControl1.Size);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Exception in methode \"BeginDataUpdate\": " + ex);
                        }
                        // The flag is set before freezing, so any later calls in the burst take
                        // the progress branch above.
                        this.dataUpdatePending = true;
                        lock (dataLog)
                        {
                            gridView1.BeginDataUpdate();
                            gridView1.UnselectRow(gridView1.FocusedRowHandle);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Ends a freeze started by BeginData and clears the selection on the focused row.
        /// </summary>
        public void EndData()
        {
            this.gridView1.EndDataUpdate();

            gridView1.UnselectRow(gridView1.FocusedRowHandle);
        }

        /// <summary>
        /// Called from the timeout timer's pool thread. It resets the burst counter and, if the
        /// grid was frozen, unfreezes it on the UI thread. It then always hides the progress label
        /// and Cancel button, sets the status to Ready and, with ScrollToEnd on, moves focus to the
        /// end. Each step has its own try/catch so one failure does not skip the others.
        /// </summary>
        public void EndDataUpdate()
        {
            dataReceivedCount = 0;
            if (this.dataUpdatePending)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    this.dataUpdatePending = false;
                    try
                    {
                        lock (dataLog)
                        {
                            gridView1.EndDataUpdate();
                            gridView1.UnselectRow(gridView1.FocusedRowHandle);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("EX in EndDataUpdate: " + ex.Message);
                    }
                }));
            }
            
            try
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    try
                    {
                        labelProcessing.Visible = false;

                        btnProgressCancel.Visible = false;

                        parentForm.SetStatusInfo("Ready!", FormMain.StatusE.OK);

                        lock (dataLog)
                        {
                            try
                            {
                                // Focus moves only when auto-focus is on and the focused handle is
                                // not already the last visible row.
                                if (gridView1.OptionsNavigation.AutoFocusNewRow && gridView1.FocusedRowHandle != gridView1.RowCount - 1 && dataLog != null)
                                {
                                    gridView1.FocusedRowHandle = gridView1.GetRowHandle(dataLog.Count);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("EX in EndDataUpdate: " + ex.Message);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("EX in EndDataUpdate: " + ex.Message);
                    }
                }));
            }
            catch(Exception ex)
            {
                Logger.Error("EX in EndDataUpdate: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the grid control around the existing gridView1 and dataLog. The old control is
        /// removed first because GridControl reads the field that is about to be replaced. The new
        /// control copies the dock, font, repository item and Paint hook from InitializeComponent,
        /// but it gets no explicit Size.
        /// </summary>
        public void FixRCOD()
        {
            this.Controls.Remove(this.GridControl);

            this.gridControl1.Paint -= new System.Windows.Forms.PaintEventHandler(this.gridControl1_Paint);

            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { this.repositoryItemCheckEdit1 });
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView1 });
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.gridControl1_Paint);
            this.gridView1.GridControl = this.gridControl1;

            this.Controls.Add(this.GridControl);
            gridControl1.DataSource = dataLog;
        }

        /// <summary>
        /// Works on UTF-16 code units, so a character outside the Basic Multilingual Plane comes
        /// out as two entities, one for each surrogate.
        /// </summary>
        public string HTMLEncodeSpecialChars(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                // Every character above 127 becomes a numeric entity, for example 'ä' (228)
                // becomes "&#228;". ASCII characters, including markup characters, are passed
                // through unchanged.
                if (c > 127) // special Chars
                {
                    sb.Append(string.Format("&#{0};", (int)c));
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads a file written by SaveData. Without append, the whole file replaces dataLog and
        /// sets MessageCount. With append, the file is read into a temporary list first, then its
        /// items are added one by one to the existing list. Either way the grid and
        /// dataLogForFileData end up pointing at the result. Errors are shown in a message box.
        /// Because deserialization happens before any assignment, a failed read leaves dataLog
        /// unchanged.
        /// </summary>
        public void LoadData(string fileName, bool append)
        {
            try
            {
                if (append == false)
                {
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(BindingList<LogMessage>));
                        lock (dataLog)
                        {
                            dataLog = (BindingList<LogMessage>)ser.Deserialize(sr);
                            this.MessageCount = dataLog.Count;
                        }
                    }
                }
                else
                {
                    BindingList<LogMessage> tempDataLog = new BindingList<LogMessage>();
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(BindingList<LogMessage>));
                        tempDataLog = (BindingList<LogMessage>)ser.Deserialize(sr);
                    }
                    this.SuspendLayout();
                    lock (dataLog)
                    {
                        foreach (LogMessage newMessage in tempDataLog)
                        {
                            // Each Add raises ListChanged, which calls BeginDataUpdate. An append
                            // of more than five items therefore freezes the grid until the timeout
                            // ends.
                            dataLog.Add(newMessage);
                        }
                    }
                    this.ResumeLayout();
                    tempDataLog = null;
                }
                this.gridControl1.DataSource = dataLog;
                this.dataLogForFileData = dataLog;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, "Error loading log", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // Writes the grid rows as an HTML table into the given file
        public void PrintCustomHtml(string fileName, bool selectedRowsOnly)
        {
            // Header cells follow the order of the Columns collection, not VisibleIndex, so a
            // column the user has moved keeps its original position here. The row loop walks the
            // view's row handles 0 to RowCount - 1, in the current sort and filter order.
            TextWriter tw = new StreamWriter(fileName);
            tw.WriteLine("<head>");
            tw.WriteLine("<style type='text/css'>");
            tw.WriteLine(".rowheader td{background-color:#c0c0c0; font-size:12px; font-weight:bold;border-color:#000000;border-color:#000000;border-width:1px 1px 0 0;border-style:solid}");
            tw.WriteLine(".rowinput td{background-color:#a0a0ff; font-size:12px; font-weight:normal;border-color:#000000;border-color:#000000;border-width:1px 1px 0 0;border-style:solid}");
            tw.WriteLine(".rowoutput td{background-color:#a0ffa0; font-size:12px; font-weight:normal;border-color:#000000;border-color:#000000;border-width:1px 1px 0 0;border-style:solid}");
            tw.WriteLine(".rowerror td{background-color:#ffa0a0; font-size:12px; font-weight:normal;border-color:#000000;border-color:#000000;border-width:1px 1px 0 0;border-style:solid}");
            tw.WriteLine(".rowlog td{background-color:#a0a0a0; font-size:12px; font-weight:normal;border-color:#000000;border-color:#000000;border-width:1px 1px 0 0;border-style:solid}");
            tw.WriteLine(".rowinput td div{white-space:nowrap; overflow:hidden}");
            tw.WriteLine(".rowoutput td div{white-space:nowrap; overflow:hidden}");
            tw.WriteLine(".rowerror td div{white-space:nowrap; overflow:hidden}");
            tw.WriteLine(".rowlog td div{white-space:nowrap; overflow:hidden}");
            tw.WriteLine("</style>");
            tw.WriteLine("</head>");
            tw.WriteLine("");
            tw.WriteLine("<body>");
            tw.WriteLine("<table style='font-family:Lucida Console, Courier New; width:100%;border-color:#000000;border-width:1px 1px 1px 1px;border-style:solid;border-spacing:0;border-collapse:collapse'>");

            GridView view = this.gridControl1.DefaultView as GridView;

            tw.WriteLine("<tr class='rowheader'>");

            for (int ic = 0; ic < view.Columns.Count; ic++)
            {
                if (view.Columns[ic].Visible)
                {
                    tw.WriteLine("<td style='width:10%'>" + view.Columns[ic].Caption + "</td>");
                }
            }
            tw.WriteLine("</tr>");

            for (int i = 0; i < this.gridControl1.DefaultView.RowCount; i++)
            {
                if ((view.IsRowVisible(i) != RowVisibleState.Hidden) && (selectedRowsOnly != false && view.IsRowSelected(i)) || !selectedRowsOnly)
                {
                    // The Status value is lower-cased and mapped to one of the four row classes in
                    // the style block. Any other value writes no opening tag.
                    string strRowStatus = view.GetRowCellValue(i, "Status").ToString().ToLowerInvariant();
                    switch (strRowStatus)
                    {
                        case "tois":  tw.WriteLine("<tr class='rowoutput'>"); break;
                        case "fromis":tw.WriteLine("<tr class='rowinput'>");  break;
                        case "error": tw.WriteLine("<tr class='rowerror'>");  break;
                        case "log":   tw.WriteLine("<tr class='rowlog'>");    break;
                        default: break;
                    }
                    for (int ic = 0; ic < view.Columns.Count; ic++)
                    {
                        if (view.Columns[ic].Visible)
                        {
                            var colInfo = view.Columns[ic].FieldName.ToLowerInvariant();
                            object rowcelldata;
                            switch (colInfo)
                            {
                                // The Status cell is written as its raw value. ASCII text is
                                // HTML-encoded because decoded bytes can contain characters such
                                // as < or &. All other cells use the grid's display text as it is.
                                case "status": rowcelldata = view.GetRowCellValue(i, view.Columns[ic]); break;
                                case "ascii":  rowcelldata = HttpUtility.HtmlEncode(view.GetRowCellDisplayText(i, view.Columns[ic])); break;
                                default:       rowcelldata = view.GetRowCellDisplayText(i, view.Columns[ic]); break;
                            }

                            // The Id and DeltaMs columns are right-aligned so their digits line
                            // up.
                            if (colInfo == "id" || colInfo == "deltams")
                            {
                                tw.WriteLine("<td align='right'><div>" + rowcelldata + "</div></td>");
                            }
                            else
                            {
                                tw.WriteLine("<td><div>" + rowcelldata + "</div></td>");
                            }
                        }
                    }
                    tw.WriteLine("</tr>");
                }
            }
            tw.WriteLine("</body>");
            tw.Close();
        }

        public void PrintGrid()
        {
            // Writes all rows to test.html, which is resolved against the current working
            // directory.
            PrintCustomHtml("test.html", false);
        }

        /// <summary>
        /// Loads the column layout from gridlayout.xml in the application data folder, the same
        /// file SaveLayout writes. A missing or unreadable file is only logged, and the designer
        /// layout stays in place.
        /// </summary>
        public void RestoreLayout()
        {
            string filename = Path.Combine(ApplicationEnvironment.ApplicationAppDataPath, "gridlayout.xml");
            if (File.Exists(filename))
            {
                Logger.Debug("Loading DockManager-Layout from: " + filename);

                try
                {
                    gridView1.RestoreLayoutFromXml(filename);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error loading DockManager-Layout: " + ex.Message);
                }
            }
            else
            {
                Logger.Error(String.Format("Cannot load DockManager-Layout. File '{0}' does not exist", filename));
            }
        }

        /// <summary>
        /// Serializes dataLogForFileData with the same BindingList&lt;LogMessage&gt; type that
        /// LoadData deserializes, so the files round-trip. Any exception is logged and returns
        /// false, and FormClosing uses that result to cancel the close.
        /// </summary>
        public bool SaveData(string fileName)
        {
            try
            {
                using (StreamWriter strm = new StreamWriter(fileName))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(BindingList<LogMessage>));
                    ser.Serialize(strm, dataLogForFileData);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"SaveData\": " + ex);
                return false;
            }
        }

        public  void SaveLayout()
        {
            // gridView1_Layout calls this on every layout change, so the file always holds the
            // latest layout.
            gridView1.SaveLayoutToXml(Path.Combine(ApplicationEnvironment.ApplicationAppDataPath, "gridlayout.xml"));
        }

        public void Sort(string columnName, ColumnSortOrder sortOrder)
        {
            // Clearing first also removes the Id ascending sort set up in InitializeComponent, so
            // only the named column stays sorted.
            gridView1.ClearSorting();
            gridView1.Columns[columnName].SortOrder = sortOrder;
        }

        /// <summary>
        /// Changes only the flag, without freezing or unfreezing the grid. It decides which branch
        /// the next BeginDataUpdate call takes.
        /// </summary>
        internal void SetDataUpdatePending(bool dataUpdatePending)
        {
            this.dataUpdatePending = dataUpdatePending;
        }

        /// <summary>
        /// Every kind of list change counts as incoming data. This handler runs on whatever thread
        /// changes the list, which is why BeginDataUpdate uses Invoke. The idle timer is restarted
        /// on each change, so it fires only after 250 ms without any change.
        /// </summary>
        private void _dataLog_ListChanged(object sender, ListChangedEventArgs e)
        {
            lock (dataLog)
            {
                BeginDataUpdate();
                if (this.timerIsIdle == null)
                {
                    this.timerIsIdle = new System.Timers.Timer(250);
                    this.timerIsIdle.AutoReset = false;
                    // SynchronizingObject makes the timer raise Elapsed on the form's UI thread.
                    this.timerIsIdle.SynchronizingObject = this;
                    this.timerIsIdle.Elapsed += this._timerIsIdle_Elapsed;
                }
                this.timerIsIdle.Stop();
                this.timerIsIdle.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when a burst has been quiet for the refresh interval. It
        /// writes a timestamp to the console and then ends the pending update.
        /// </summary>
        private void _timerDataUpdateTimeout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Console.WriteLine("Update@"+DateTime.Now.ToString("HHmmss.fff"));

            timerDataUpdateTimeout.Stop();
            EndDataUpdate();
        }

        private void _timerIsIdle_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.timerIsIdle.Stop();

            try
            {
                // Re-evaluates the unbound columns, so the Decoded and Ascii values skipped during
                // the burst are now filled in.
                gridView1.RefreshData();
            }
            catch(Exception ex)
            {
                Logger.Error("EX in _timerIsIdle_Elapsed: " + ex.Message);
            }
        }

        private void bar_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing the vertical scroll bar switches off auto-scroll, which raises
            // ScrollToEndChanged.
            this.ScrollToEnd = false;
        }

        private void gridControl1_Paint(object sender, PaintEventArgs e)
        {
            // While frozen, the captured image is drawn over the grid's own painting. Nothing is
            // drawn before the first paint has recorded a location.
            if (gridControlLocation != Point.Empty &&
                dataUpdatePending && dataUpdatePendingImage != null)
            {
                e.Graphics.DrawImage(dataUpdatePendingImage, 0, 0);
            }
            // The docked grid sits at (0,0), so this gives the grid's own top-left corner on
            // screen. BeginDataUpdate uses it for the next capture.
            gridControlLocation = gridControl1.PointToScreen(gridControl1.Location);
        }

        /// <summary>
        /// Draws Cmd_Msg cells of data rows itself. All other cells, and any cell where an
        /// exception occurs, get Handled false so the grid draws them normally. It re-spaces the
        /// hex text, collects highlight sections, fills the gaps between them with plain black
        /// sections, and then paints each section at an x offset measured from the text in front of
        /// it.
        /// </summary>
        private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.RowHandle < 0)
            {
                return;
            }
            lock (dataLog)
            {
                if (e.Column.FieldName == "Cmd_Msg")
                {
                    LogMessage message = gridView1.GetRow(e.RowHandle) as LogMessage;
                    if (message == null || message.Data == null || message.Data.Length == 0)
                    {
                        return;
                    }

                    try
                    {
                        float charWidth = TextRenderer.MeasureText("5", e.Appearance.Font).Width;
                        float spaceWidth = TextRenderer.MeasureText("55", e.Appearance.Font).Width - charWidth;
                        // TextRenderer adds padding to every measured width. For example, if "5"
                        // measures 13 px and "55" measures 20 px, one character advances 7 px and
                        // the adjustment is 6 px, which is subtracted from each measured offset.
                        float adjustment = charWidth - spaceWidth;

                        MessageDefinition messageDefinition = null;
                        if (message.Data != null)
                        {
                            messageDefinition = message.GetIcxMessageMatch(ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage);
                        }
                        string strNewData = string.Empty;
                        if (messageDefinition != null)
                        {
                            // When a message definition matches, the decoded text replaces the raw
                            // hex display.
                            MessageDefinition.DecodeData(e.DisplayText, out strNewData, messageDefinition, message.ChecksumBytes > 0);
                            strNewData = FormatDisplayMessage(strNewData);
                            e.DisplayText = strNewData;
                        }
                        else
                        {
                            // When no definition matches, spaces are stripped first, then single
                            // spaces are placed around the task byte and the type byte when their
                            // positions are known.
                            StringBuilder tempString = new StringBuilder(e.DisplayText.Replace(" ", ""));
                            if (message.TaskPos >= 0)
                            {
                                tempString.Insert(message.TaskPos * 2, ' ');
                                tempString.Insert((message.TaskPos + 1) * 2 + 1, ' ');
                            }
                            if (message.TypePos >= 0)
                            {
                                tempString.Insert(message.TypePos * 2 + 2, ' ');
                                tempString.Insert((message.TypePos + 1) * 2 + 3, ' ');
                            }
                            // Adds a space at position 8 and then one after every further four
                            // characters. For example, "0102030405060708" becomes "01020304 0506
                            // 0708".
                            for (int pos = 8; pos < tempString.Length; pos = pos + 5)
                            {
                                tempString.Insert(pos, ' ');
                            }
                            // Collapses double spaces left behind where two of the inserted spaces
                            // met.
                            e.DisplayText = tempString.ToString().Replace("  ", " ");
                        }

                        List<HighlightSection> highlightSections = new List<HighlightSection>();

                        BindingList<ColorRule> colorRules = Settings.Current.ColorRules.Entries;
                        for (int i = 0; i < colorRules.Count; i++)
                        {
                            ColorRule rule = colorRules[i];
                            if (rule.IsActive && rule.Regex != null)
                            {
                                // Rules are matched against the text with its spaces removed, so
                                // match positions are character indexes into the bare hex string.
                                // Every match of every active rule adds a gradient section that
                                // runs from the rule's back colour to white.
                                Match match = rule.Regex.Match(e.DisplayText.Replace(" ", ""));
                                while (match.Success)
                                {
                                    int beginPos = match.Index;
                                    int length = match.Length;

                                    highlightSections.Add(new HighlightSection(match.Index, match.Length, new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, rule.BackColor, Color.White, 90, false), rule.ForeColor));

                                    match = match.NextMatch();
                                }
                            }
                        }
                        // Both positions must be above zero. The two hex digits of the task byte
                        // and the type byte are drawn in red, and with a checksum the last two
                        // characters are drawn in silver.
                        if (message.TaskPos > 0 && message.TypePos > 0)
                        {
                            if (message.ChecksumBytes > 0)
                            {
                                highlightSections.Add(new HighlightSection((message.TaskPos * 2), 2, Brushes.Transparent, Color.Red));
                                highlightSections.Add(new HighlightSection((message.TypePos * 2), 2, Brushes.Transparent, Color.Red));
                                highlightSections.Add(new HighlightSection(e.DisplayText.Length - 2, 2, Brushes.Transparent, Color.Silver));
                            }
                            else
                            {
                                highlightSections.Add(new HighlightSection((message.TaskPos * 2), 2, Brushes.Transparent, Color.Red));
                                highlightSections.Add(new HighlightSection((message.TypePos * 2), 2, Brushes.Transparent, Color.Red));
                            }
                        }

                        StringFormat sf = new StringFormat();
                        sf.Trimming = StringTrimming.EllipsisCharacter;
                        sf.FormatFlags = StringFormatFlags.NoWrap;

                        if (highlightSections != null)
                        {
                            // One flag per hex character of the spaceless text. A section that
                            // runs past the end throws, and the catch below falls back to default
                            // drawing.
                            bool[] highlighted = new bool[e.DisplayText.Replace(" ", "").Length];
                            for (int n = 0; n < highlightSections.Count; n++)
                            {
                                HighlightSection section = highlightSections[n];
                                for (int i = 0; i < section.Length; i++)
                                {
                                    highlighted[section.Start + i] = true;
                                }
                            }

                            int insertPos = 0;
                            // Collects the runs that no section covers and inserts them at the
                            // front, in order. The extra start++ steps over a covered character.
                            // For example, with 10 characters and only 2–3 covered, the gaps are
                            // (0,2) and (4,6).
                            for (int start = 0; start < highlighted.Length; )
                            {
                                int lstart = start;
                                int length = 0;
                                while (start < highlighted.Length && highlighted[start] == false)
                                {
                                    length++;
                                    start++;
                                }
                                start++;
                                if (length > 0)
                                {
                                    highlightSections.Insert(insertPos, new HighlightSection(lstart, length, Brushes.Transparent, Color.Black));
                                    insertPos++;
                                }
                            }

                            // Sections are painted in list order: gaps first, then rule matches,
                            // then the task, type and checksum colours, so later sections paint
                            // over earlier ones.
                            for (int i = 0; i < highlightSections.Count; i++)
                            {
                                HighlightSection highlight = highlightSections[i];

                                string sectionText = Misc.GetStringWithSpaces(e.DisplayText, highlight.Start, highlight.Length, false);
                                float startLength = TextRenderer.MeasureText(Misc.GetStringWithSpaces(e.DisplayText, 0, highlight.Start, true), e.Appearance.Font).Width;
                                // The offset is clamped at 0 so the first section does not start
                                // left of the cell.
                                startLength -= adjustment;
                                if (startLength < 0)
                                {
                                    startLength = 0;
                                }

                                float length = TextRenderer.MeasureText(sectionText, e.Appearance.Font).Width;
                                e.Graphics.FillRectangle(highlight.BackBrush, e.Bounds.X + startLength + 2, e.Bounds.Y + 1, length - 5, e.Bounds.Height);
                                TextRenderer.DrawText(e.Graphics, sectionText, e.Appearance.Font, new System.Drawing.Rectangle((int)(e.Bounds.X + startLength), (int)(e.Bounds.Y + 2), (int)(e.Bounds.Width - startLength), e.Bounds.Height), highlight.ForeColor.IsEmpty ? Color.Black : highlight.ForeColor, TextFormatFlags.WordEllipsis);
                            }
                        }
                        e.Handled = true;
                        return;
                    }
                    catch (Exception)
                    {
                        e.Handled = false;
                        return;
                    }
                }
                e.Handled = false;
            }
        }

        /// <summary>
        /// Supplies values for the three unbound string columns. Cmd_Msg shows the text message
        /// when there is no binary data and the hex string otherwise. Decoded and Ascii stay empty
        /// while a burst is in progress with auto-scroll on. The idle timer's RefreshData fills
        /// them in afterwards.
        /// </summary>
        private void gridView1_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (!e.IsGetData)
            {
                return;
            }
            lock (dataLog)
            {
                switch (e.Column.FieldName)
                {
                    case "Cmd_Msg":
                        {
                            if (e.ListSourceRowIndex >= 0)
                            {
                                LogMessage message = e.Row as LogMessage;
                                if (message != null && message.Data == null)
                                {
                                    e.Value = message.TextMessage;
                                    return;
                                }
                                else
                                {
                                    e.Value = DataConverter.GetHexString(message.Data, message.Data.Length, false);
                                }
                            }
                            else
                            {
                                e.Value = null;
                            }
                            break;
                        }
                    case "Decoded":
                        {
                            // The idle timer is still running only within 250 ms of the last list
                            // change.
                            if (timerIsIdle != null && timerIsIdle.Enabled && this.ScrollToEnd)
                            {
                                break;
                            }
                            try
                            {
                                LogMessage message = e.Row as LogMessage;
                                if (message != null && message.Data != null)
                                {
                                    MessageDefinition messageDefinition = null;
                                    messageDefinition = message.GetIcxMessageMatch(ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage);

                                    if (messageDefinition != null)
                                    {
                                        string parameterDescription;
                                        // Decodes using message and help storage 0. With no
                                        // matching definition the cell stays empty, and decode
                                        // errors go only to the console.
                                        e.Value = MessageDefinition.DecodeData(DataConverter.GetHexString(message.Data), out parameterDescription, messageDefinition, message.ChecksumBytes > 0);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("EX: " + ex.Message);
                            }
                            break;
                        }
                    case "Ascii":
                        {
                            if (timerIsIdle != null && timerIsIdle.Enabled && this.ScrollToEnd)
                            {
                                break;
                            }
                            LogMessage message = e.Row as LogMessage;
                            if (message != null && message.Data != null)
                            {
                                e.Value = DataConverter.ToAsciiString(message.Data);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Takes decoded text of at least 22 characters with "5B" at index 3–4, "60" or "61" at
        /// index 20–21, and "949" at index 14–16 followed by a space at 17. For such text it
        /// removes that one space, so "949" joins the following characters. Other text is returned
        /// unchanged, and an exception returns an empty string.
        /// </summary>
        private string FormatDisplayMessage(string strData)
        {
            try
            {
                if (strData.Length >= 22 && strData.Substring(3, 2) == "5B")
                {
                    if (strData.Substring(20, 2) == "60" || strData.Substring(20, 2) == "61")
                    {
                        if (strData.Substring(14, 3) == "949" && strData.Substring(17, 1) == " ")
                        {
                            strData = strData.Substring(0, 17) + strData.Substring(18);
                        }

                    }
                }
                return strData;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"FormatDisplayMessage\": " + ex);
            }
            return string.Empty;
        }

        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
            // The cursor position is hit-tested at the moment of the double-click, so only a click
            // inside a row sends that message's hex data and checksum flag to the main form's
            // editor.
            GridHitInfo info = gridView1.CalcHitInfo(gridControl1.PointToClient(Cursor.Position));
            if (info.InRow)
            {
                LogMessage message = gridView1.GetRow(info.RowHandle) as LogMessage;
                if (message != null)
                {
                    parentForm.SetIcxEditorValue(DataConverter.GetHexString(message.Data), message.ChecksumBytes > 0, true);
                }
            }
        }

        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            LogMessage message = gridView1.GetRow(e.FocusedRowHandle) as LogMessage;
            if (message != null)
            {
                RaiseFocusedRowChanged(message);
            }
        }

        private void gridView1_HiddenEditor(object sender, EventArgs e)
        {
            // Re-raises the event for the focused row when the in-place editor closes, so
            // subscribers see any value the user edited.
            LogMessage message = gridView1.GetRow(gridView1.FocusedRowHandle) as LogMessage;
            if (message != null)
            {
                RaiseFocusedRowChanged(message);
            }
        }

        private void gridView1_Layout(object sender, EventArgs e)
        {
            lock (dataLog)
            {
                // Saves the layout to disk on every layout change, under the same lock as the
                // other grid callbacks.
                this.SaveLayout();
            }
        }

        private void gridView1_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            lock (dataLog)
            {
                try
                {
                    // Each cell's border uses the complementary colour of its text colour.
                    e.Appearance.BorderColor = Misc.GetComplementaryColor(e.Appearance.ForeColor);
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in methode \"gridView1_RowCellStyle\": " + ex);
                }
            }
        }

        private void gridView1_RowStyle(object sender, RowStyleEventArgs e)
        {
            lock (dataLog)
            {
                try
                {
                    if (e.RowHandle >= 0)
                    {
                        LogMessage message = gridView1.GetRow(e.RowHandle) as LogMessage;
                        if (message == null)
                        {
                            return;
                        }
                        // Chooses a vertical gradient from the status colour to the second colour.
                        // Incoming statuses use blue, outgoing statuses green, log entries gray
                        // and errors red to coral. Other statuses keep the default colours.
                        switch (message.Status)
                        {
                            case MessageStatus.ICXFromIS:
                            case MessageStatus.FromIS:
                                e.Appearance.BackColor = Color.LightSkyBlue;
                                e.Appearance.BackColor2 = Color.White;
                                break;

                            case MessageStatus.ICXToIS:
                            case MessageStatus.ToIS:
                                e.Appearance.BackColor = Color.LightGreen;
                                e.Appearance.BackColor2 = Color.White;
                                break;

                            case MessageStatus.Log:
                                e.Appearance.BackColor = Color.LightGray;
                                e.Appearance.BackColor2 = Color.White;
                                break;

                            case MessageStatus.Error:
                                e.Appearance.BackColor = Color.Red;
                                e.Appearance.BackColor2 = Color.Coral;
                                e.Appearance.ForeColor = Color.White;
                                break;
                        }
                        e.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
                    }
                    else if (e.RowHandle == GridControl.NewItemRowHandle)
                    {
                        // The auto-filter row, and other negative handles equal to
                        // NewItemRowHandle, get a light yellow background.
                        e.Appearance.BackColor = Color.LightYellow;
                    }
                    e.Appearance.ForeColor = Color.Black;
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in methode \"gridView1_RowStyle\": " + ex);
                }
            }
        }

        private void gridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
        }

        private void RaiseFocusedRowChanged(LogMessage message)
        {
            FocusedRowChangedEventArgs e = new FocusedRowChangedEventArgs();
            e.Message = message;
            // Copies the pending flag at the moment the event is raised.
            e.DataUpdatePending = this.dataUpdatePending;
            if (FocusedRowChanged != null)
            {
                FocusedRowChanged(this, e);
            }
        }

        private void RaiseScrollToEndChanged(bool scrollToEnd)
        {
            ScrollToEndChangedEventArgs e = new ScrollToEndChangedEventArgs();
            e.ScrollToEnd = scrollToEnd;
            if (ScrollToEndChanged != null)
            {
                ScrollToEndChanged(this, e);
            }
        }

        private void XtraMdiChild_Load(object sender, EventArgs e)
        {
            // This hard cast requires the MDI parent to be a FormMain.
            parentForm = (FormMain)this.ParentForm;

            // The Layout handler is attached here rather than in InitializeComponent, so layout
            // changes made during construction do not overwrite the saved layout file.
            this.gridView1.Layout += new EventHandler(this.gridView1_Layout);
            // Assumes the grid's second child control is the vertical scroll bar. If it is not,
            // the "as" cast gives null and no hook is attached.
            DevExpress.XtraEditors.VScrollBar scroll = gridControl1.Controls[1] as DevExpress.XtraEditors.VScrollBar;
            if (scroll != null)
            {
                scroll.MouseDown += this.bar_MouseDown;
            }
            this.IsModified = false;
        }

        /// <summary>
        /// Set by the Cancel button next to the progress label. In this class it is reset only in
        /// the constructor.
        /// </summary>
        public bool ProgressCancelled { get; set; }
        private void btnProgressCancel_Click(object sender, EventArgs e)
        {
            ProgressCancelled = true;
        }

        /// <summary>
        /// First marks the main form as closing. If the log is modified, it asks whether to save:
        /// Yes opens a save dialog, a null file name cancels the close, and a failed save cancels
        /// the close and clears CloseMainForm. A successful save renames the tab to the file name
        /// without its extension. No just clears IsModified, and Cancel cancels the close and
        /// clears CloseMainForm. An empty file name from the dialog saves nothing and lets the
        /// close go on.
        /// </summary>
        private void XtraMdiChild_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (parentForm != null)
            {
                parentForm.CloseMainForm = true;
            }
            if (IsModified)
            {
                // The title drops the last two characters of the tab caption, on the assumption
                // that it ends in the " *" modified marker.
                DialogResult result = MessageBox.Show("Save tab \"" + this.Text.Substring(0, this.Text.Length - 2) + "\" ?", "Save Event Log data", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    string FileName = this.Text;
                    if (FileName.Length > 2 && FileName.Substring(FileName.Length - 2) == " *")
                    {
                        FileName = FileName.Substring(0, FileName.Length - 2);
                    }
                    string SaveFileName = Misc.GetSaveFileName("ComLOG log files (*.comlog)|*.comlog", FileName);
                    if (SaveFileName == null)
                    {
                        e.Cancel = true;
                    }
                    else if (!DevExpress.XtraPrinting.Native.Helper.IsEmpty(SaveFileName))
                    {
                        if (!SaveData(SaveFileName))
                        {
                            XtraMessageBox.Show("The log could not be saved.", "Error saving log", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (parentForm != null)
                            {
                                parentForm.CloseMainForm = false;
                            }
                            e.Cancel = true;
                        }
                        else
                        {
                            string TabCaption = Path.GetFileNameWithoutExtension(SaveFileName);
                            this.Text = TabCaption;
                            this.IsModified = false;
                        }
                    }
                }
                else if (result == DialogResult.No)
                {
                    this.IsModified = false;
                }
                else if (result == DialogResult.Cancel)
                {
                    if (parentForm != null)
                    {
                        parentForm.CloseMainForm = false;
                    }
                    e.Cancel = true;
                }
            }
        }



        protected override void Dispose(bool disposing)
        {
            // The components container holds the printing system, so disposing it releases that
            // too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated setup. The grid is sorted by Id ascending, focuses new rows
        /// automatically, allows multi-selection and shows the auto-filter row. Cmd_Msg, Decoded
        /// and Ascii are unbound string columns filled by CustomUnboundColumnData, and Cmd_Msg
        /// filters on its display text. Value caching during row updates is turned off.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraMdiChild));
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn9 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnTimestamp = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumn10 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem(this.components);
            this.labelProcessing = new DevExpress.XtraEditors.LabelControl();
            this.btnProgressCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridControl1.Size = new System.Drawing.Size(781, 356);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.gridControl1_Paint);
            // 
            // gridView1
            // 
            this.gridView1.Appearance.Row.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridView1.Appearance.Row.Options.UseFont = true;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn9,
            this.gridColumnTimestamp,
            this.gridColumn4,
            this.gridColumn5,
            this.gridColumn6,
            this.gridColumn8,
            this.gridColumn7,
            this.gridColumn2,
            this.gridColumn10});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.CacheValuesOnRowUpdating = DevExpress.Data.CacheRowValuesMode.Disabled;
            this.gridView1.OptionsNavigation.AutoFocusNewRow = true;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsView.ShowAutoFilterRow = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridColumn1, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            this.gridView1.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView1_RowCellStyle);
            this.gridView1.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.gridView1_RowStyle);
            this.gridView1.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView1_SelectionChanged);
            this.gridView1.HiddenEditor += new System.EventHandler(this.gridView1_HiddenEditor);
            this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            this.gridView1.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gridView1_CustomUnboundColumnData);
            this.gridView1.DoubleClick += new System.EventHandler(this.gridView1_DoubleClick);
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "#";
            this.gridColumn1.FieldName = "Id";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.OptionsColumn.AllowEdit = false;
            this.gridColumn1.OptionsColumn.AllowFocus = false;
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            this.gridColumn1.Width = 42;
            // 
            // gridColumn9
            // 
            this.gridColumn9.Caption = "Type";
            this.gridColumn9.FieldName = "Status";
            this.gridColumn9.Name = "gridColumn9";
            this.gridColumn9.OptionsColumn.AllowEdit = false;
            this.gridColumn9.OptionsColumn.AllowFocus = false;
            this.gridColumn9.Visible = true;
            this.gridColumn9.VisibleIndex = 1;
            this.gridColumn9.Width = 61;
            // 
            // gridColumnTimestamp
            // 
            this.gridColumnTimestamp.Caption = "Time";
            this.gridColumnTimestamp.DisplayFormat.FormatString = "HH:mm:ss.fff";
            this.gridColumnTimestamp.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColumnTimestamp.FieldName = "Timestamp";
            this.gridColumnTimestamp.Name = "gridColumnTimestamp";
            this.gridColumnTimestamp.OptionsColumn.AllowEdit = false;
            this.gridColumnTimestamp.OptionsColumn.AllowFocus = false;
            this.gridColumnTimestamp.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.gridColumnTimestamp.Visible = true;
            this.gridColumnTimestamp.VisibleIndex = 2;
            this.gridColumnTimestamp.Width = 91;
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = "+ms";
            this.gridColumn4.FieldName = "DeltaMs";
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.OptionsColumn.AllowEdit = false;
            this.gridColumn4.OptionsColumn.AllowFocus = false;
            this.gridColumn4.Width = 45;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "Cmd/Msg";
            this.gridColumn5.FieldName = "Cmd_Msg";
            this.gridColumn5.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.OptionsColumn.AllowEdit = false;
            this.gridColumn5.OptionsColumn.AllowFocus = false;
            this.gridColumn5.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 3;
            this.gridColumn5.Width = 220;
            // 
            // gridColumn6
            // 
            this.gridColumn6.Caption = "Decoded";
            this.gridColumn6.FieldName = "Decoded";
            this.gridColumn6.Name = "gridColumn6";
            this.gridColumn6.OptionsColumn.AllowEdit = false;
            this.gridColumn6.OptionsColumn.AllowFocus = false;
            this.gridColumn6.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColumn6.Visible = true;
            this.gridColumn6.VisibleIndex = 4;
            this.gridColumn6.Width = 192;
            // 
            // gridColumn8
            // 
            this.gridColumn8.Caption = "Info";
            this.gridColumn8.FieldName = "Info";
            this.gridColumn8.Name = "gridColumn8";
            this.gridColumn8.Visible = true;
            this.gridColumn8.VisibleIndex = 5;
            // 
            // gridColumn7
            // 
            this.gridColumn7.Caption = "ASCII";
            this.gridColumn7.FieldName = "Ascii";
            this.gridColumn7.Name = "gridColumn7";
            this.gridColumn7.OptionsColumn.AllowEdit = false;
            this.gridColumn7.OptionsColumn.AllowFocus = false;
            this.gridColumn7.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColumn7.Visible = true;
            this.gridColumn7.VisibleIndex = 6;
            this.gridColumn7.Width = 241;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "IO";
            this.gridColumn2.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumn2.FieldName = "IsIncomming";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.OptionsColumn.AllowEdit = false;
            this.gridColumn2.OptionsColumn.AllowFocus = false;
            this.gridColumn2.Width = 25;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.PictureChecked = ((System.Drawing.Image)(resources.GetObject("repositoryItemCheckEdit1.PictureChecked")));
            this.repositoryItemCheckEdit1.PictureUnchecked = ((System.Drawing.Image)(resources.GetObject("repositoryItemCheckEdit1.PictureUnchecked")));
            // 
            // gridColumn10
            // 
            this.gridColumn10.Caption = "Via";
            this.gridColumn10.FieldName = "Source";
            this.gridColumn10.Name = "gridColumn10";
            this.gridColumn10.Visible = true;
            this.gridColumn10.VisibleIndex = 7;
            // 
            // labelProcessing
            // 
            this.labelProcessing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelProcessing.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.labelProcessing.Appearance.Font = new System.Drawing.Font("Tahoma", 15.75F);
            this.labelProcessing.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelProcessing.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelProcessing.Location = new System.Drawing.Point(30, 292);
            this.labelProcessing.Name = "labelProcessing";
            this.labelProcessing.Size = new System.Drawing.Size(206, 27);
            this.labelProcessing.TabIndex = 1;
            this.labelProcessing.Text = " receiving... #000000 ";
            this.labelProcessing.Visible = false;
            // 
            // btnProgressCancel
            // 
            this.btnProgressCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProgressCancel.Location = new System.Drawing.Point(237, 293);
            this.btnProgressCancel.Name = "btnProgressCancel";
            this.btnProgressCancel.Size = new System.Drawing.Size(75, 23);
            this.btnProgressCancel.TabIndex = 2;
            this.btnProgressCancel.Text = "Cancel";
            this.btnProgressCancel.UseVisualStyleBackColor = true;
            this.btnProgressCancel.Visible = false;
            this.btnProgressCancel.Click += new System.EventHandler(this.btnProgressCancel_Click);
            // 
            // XtraMdiChild
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(781, 356);
            this.Controls.Add(this.btnProgressCancel);
            this.Controls.Add(this.labelProcessing);
            this.Controls.Add(this.gridControl1);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.Name = "XtraMdiChild";
            this.Text = "XtraMdiChild";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraMdiChild_FormClosing);
            this.Load += new System.EventHandler(this.XtraMdiChild_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
