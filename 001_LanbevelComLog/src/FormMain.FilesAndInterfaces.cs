/*
 * Implements the main window's handlers for scripts, exporting and printing the active grid,
 * loading and saving log files, the rolling text log, and turning serial and TCP traffic into log
 * entries. Most export and print paths first write the active data form to a file (DevExpress grid
 * export, PDF through a printing link, or custom HTML) and then hand that file to Excel or the
 * default browser. Sent and received traffic from _serialIO and _tcpIO is decoded into LogMessage
 * objects. Received messages go through CheckResponse, which can drop them, before AddDataLog
 * stores them. The active form's " *" title marker, IsModified flag and IsLogEventPage flag are
 * shared between the load and save handlers.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Lanbevel.ComLog.Connection;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using Lanbevel.ComLog.Scripting;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using System.Reflection;
using log4net;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.IcxEditor.UI;
using Lanbevel.IcxMessageStorage;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using static Lanbevel.ComLog.Connection.SerialIO;
using Lanbevel.ComLog.MessageBoxExLib;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;

#endregion

namespace Lanbevel.ComLog
{
    public partial class FormMain : XtraForm
    {
        #region Scripts
        private void barButtonItemScriptsOpenScriptWindow_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The script dock panel is made visible even when no script row is focused; a script
            // is loaded into it only when the focused row yields a path.
            dockPanelScriptWindow.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
            string scriptPath = GetFocusedScriptFileName();
            if (scriptPath != null)
            {
                dockPanelScriptWindow.LoadScript(scriptPath);
            }
        }

        private void barButtonItemScriptsEditScript_ItemClick(object sender, ItemClickEventArgs e)
        {
            string scriptPath = GetFocusedScriptFileName();
            if (scriptPath != null)
            {
                // Looks for a registered program in this order: one for the script extension, then
                // one for ".txt". If neither is found, the file itself is started so the shell's
                // default association opens it. The path is quoted so that spaces do not split it
                // into several arguments.
                string prg = GetDefaultProgramForFileExt(ScriptsExtension);
                if (prg == null)
                {
                    prg = GetDefaultProgramForFileExt(".txt");
                }
                if (prg != null)
                    Process.Start(prg, "\"" + scriptPath + "\"");
                else
                    Process.Start(scriptPath);
            }
        }

        private string GetFocusedScriptFileName()
        {
            // GetRow returns whatever object backs the focused row. When there are no rows or the
            // row is not a ScriptFile, the "as" cast yields null and the method returns null.
            var row = gridViewScripts.GetRow(gridViewScripts.FocusedRowHandle);
            var scriptFile = row as ScriptFile;
            if (scriptFile != null)
            {
                return Path.Combine(scriptFile.Path, scriptFile.Name);
            }
            return null;
        }

        /// <summary>
        /// queries the registry to find default program for extension passed
        /// </summary>
        /// <param name="ext">including leading dot (fe ".exe")</param>
        private string GetDefaultProgramForFileExt(string ext)
        {
            // Stays null when the OpenWithList key is missing, so callers must handle a null
            // result.
            string defaultProg = null;

            Microsoft.Win32.RegistryKey userChoiceKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + ext + @"\OpenWithList");
            if (userChoiceKey != null)
            {
                // MRUList holds value names as single letters, most recent first. For example,
                // "cba" makes the method read value "c". Without an MRUList the first entry, "a",
                // is used as a fallback.
                string likelyProg = (string)userChoiceKey.GetValue("MRUList");
                if (likelyProg != null)
                    defaultProg = (string)userChoiceKey.GetValue(likelyProg[0].ToString());
                else
                    defaultProg = (string)userChoiceKey.GetValue("a");
            }

            return defaultProg;
        }
        #endregion

        private void barButtonItem4_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        private void popupMenuExportExcel_ItemClick(object sender, ItemClickEventArgs e)
        {
            string fileName = Misc.GetSaveFileName("xls files (*.xls)|*.xls", null);
            if (fileName != null)
            {
                ((GridView)_ActiveDataForm.GridControl.DefaultView).OptionsPrint.AutoWidth = false;
                _ActiveDataForm.GridControl.DefaultView.ExportToXls(fileName);
            }
        }

        private void popupMenuText_ItemClick(object sender, ItemClickEventArgs e)
        {
            string fileName = Misc.GetSaveFileName("txt files (*.txt)|*.txt", null);
            if (fileName != null)
            {
                _ActiveDataForm.GridControl.DefaultView.ExportToText(fileName);
            }
        }

        private void popupMenuPdf_ItemClick(object sender, ItemClickEventArgs e)
        {
            string fileName = Misc.GetSaveFileName("pdf files (*.pdf)|*.pdf", null);
            if (fileName != null)
            {
                ((GridView)_ActiveDataForm.GridControl.DefaultView).OptionsPrint.AutoWidth = false;
                // Prints the grid control through a fresh PrintingSystem in landscape with equal
                // margins. The document must be built by CreateDocument before AutoFitToPagesWidth
                // can scale it to one page wide and ExportToPdf can write it.
                PrintableComponentLink link = new PrintableComponentLink(new PrintingSystem());
                link.Component = _ActiveDataForm.GridControl;
                link.Landscape = true;
                link.Margins = new System.Drawing.Printing.Margins(40, 40, 40, 40); // left, right, top, bottom margins

                link.CreateDocument(link.PrintingSystem);
                link.PrintingSystem.Document.AutoFitToPagesWidth = 1;
                link.PrintingSystem.ExportToPdf(fileName);
            }
        }

        private void popupMenuHtml_ItemClick(object sender, ItemClickEventArgs e)
        {
            string fileName = Misc.GetSaveFileName("html files (*.html)|*.html", null);
            if (fileName != null)
            {
                // False exports every row; PrintGrid passes true to limit the output to the
                // selected rows.
                _ActiveDataForm.PrintCustomHtml(fileName, false);
            }
        }

        /// <summary>
        /// uses excel to save the grid to file
        /// </summary>
        private void popupMenuExcelViaHtml_ItemClick(object sender, ItemClickEventArgs e)
        {
            string file = Misc.GetSaveFileName("Excel Version 2007 Files (*.xlsx)|*.xlsx|Excel Version 95 & 97 Files(*.xls)|*.xls", null);
            if (file != null)
            {
                Microsoft.Office.Interop.Excel.Application excel = null;
                _Workbook excelWorkbook = null;
                // The thread culture is switched to en-US only for the Excel interop calls. It is
                // restored in finally, so it comes back even when the export fails.
                var prevCul = Thread.CurrentThread.CurrentCulture;
                try
                {
                    Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-us");

                    // GetTempFileName creates an empty temp file, and ".html" is added to its name
                    // so Excel opens the HTML written by PrintCustomHtml as a web page.
                    string tempHtmlFile = Path.GetTempFileName() + ".html";
                    _ActiveDataForm.PrintCustomHtml(tempHtmlFile, false);

                    excel = new ApplicationClass();

                    // Excel opens the HTML grid and converts it, so the saved workbook contains
                    // the same layout as the HTML print.
                    excelWorkbook = excel.Workbooks.Open(tempHtmlFile, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

                    object saveFileFormat = XlFileFormat.xlExcel9795;
                    // A name ending in ".xlsx" is saved as xlOpenXMLWorkbook. Every other name is
                    // saved as xlExcel9795.
                    if (file.EndsWith(".xlsx"))
                    {
                        saveFileFormat = XlFileFormat.xlOpenXMLWorkbook;
                    }

                    excelWorkbook.SaveAs(file, saveFileFormat, Missing.Value, Missing.Value, false, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlLocalSessionChanges, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

                    // This delete runs only after SaveAs succeeds; if an exception is thrown
                    // earlier, the temp HTML file is left in place.
                    File.Delete(tempHtmlFile);
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.Message, "Error exporting to Excel");
                }
                finally
                {
                    // The cleanup runs in this order: close the workbook, then quit Excel and
                    // release the COM object. Without Quit and ReleaseComObject, an Excel process
                    // could keep running in the background after the export.
                    if (excelWorkbook != null)
                    {
                        excelWorkbook.Close(Missing.Value, file, Missing.Value);
                    }

                    if (excel != null)
                    {
                        excel.Quit();
                        Marshal.ReleaseComObject(excel);
                        excel = null;
                    }
                    Thread.CurrentThread.CurrentCulture = prevCul;
                }
            }
        }

        private void barButtonPrint_ItemClick(object sender, ItemClickEventArgs e)
        {
            PrintGrid(false);
            // The hint is placed at the centre of the clicked bar link, converted to screen
            // coordinates. For example, bounds X=100, Width=40, Y=10 and Height=20 give the client
            // point (120, 20).
            toolTipController.ShowHint("Please use the browser's print function to print the document...", this.PointToScreen(new System.Drawing.Point(e.Link.Bounds.X + e.Link.Bounds.Width / 2, e.Link.Bounds.Y + e.Link.Bounds.Height / 2)));
        }

        private void barButtonItemPrintSelectedRows_ItemClick(object sender, ItemClickEventArgs e)
        {
            PrintGrid(true);
            toolTipController.ShowHint("Please use the browser's print function to print the document...", this.PointToScreen(new System.Drawing.Point(e.Link.Bounds.X + e.Link.Bounds.Width / 2, e.Link.Bounds.Y + e.Link.Bounds.Height / 2)));
        }

        /// <summary>
        /// Writes the grid as HTML to a temp file and opens it in the default browser, where the
        /// user prints it. The printSelectedOnly flag is passed straight to PrintCustomHtml.
        /// </summary>
        private void PrintGrid(bool printSelectedOnly)
        {
            var prevCul = Thread.CurrentThread.CurrentCulture;

            try
            {
                string tempHtmlFile = Path.GetTempFileName() + ".html";

                _ActiveDataForm.PrintCustomHtml(tempHtmlFile, printSelectedOnly);

                Process p = new Process();
                p.StartInfo.FileName = HtmlHelp.GetDefaultBrowser();
                p.StartInfo.Arguments = "\"" + tempHtmlFile + "\"";
                p.Start();
                // Waits up to 5000 ms for the browser to reach an idle state. A timeout only shows
                // a message. Exceptions such as a process without a window are caught below and
                // shown.
                bool started = p.WaitForInputIdle(5000);
                if (!started)
                {
                    XtraMessageBox.Show("Could not start default browser within given timeout", "Error printing via Browser");
                }

                // The temp path is stored even after a timeout, because the browser may still have
                // been started.
                _prevTempHtml = tempHtmlFile;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, "Error printing via Browser");
            }
        }

        private void barBILoadData_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Returns "Cancel" when the user aborts. It returns "Append" or "NewTab" from the
                // dialog, or "NewTab" directly when the grid is empty.
                string openFileMode = GetOpenFileMode();

                if (openFileMode == "Cancel")
                {
                    return;
                }

                string fileName = Misc.GetOpenFileName("ComLOG log files (*.comlog)|*.comlog");

                if (!string.IsNullOrEmpty(fileName))
                {
                    OpenFile(fileName, openFileMode);

                    //mark the page as modified after appending data to a log event page
                    if (!ActiveDataForm.IsModified && ActiveDataForm.IsLogEventPage && openFileMode == "Append") {
                        ActiveDataForm.IsModified = true;
                        ActiveDataForm.Text = ActiveDataForm.Text + " *";
                        xtraTabbedMdiManager.SelectedPage.Text = ActiveDataForm.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"barBILoadData_ItemClick\": " + ex);
            }
        }

        /// <summary>
        /// Asks only when the main view is a GridView that already has rows. An empty grid or any
        /// other view type goes straight to a new tab without a prompt.
        /// </summary>
        private string GetOpenFileMode()
        {
            GridView gridView = (ActiveDataForm.GridControl.MainView as GridView);
            if (gridView != null && gridView.RowCount != 0)
            {
                // The box is registered under a fixed name, so any earlier instance is deleted
                // first and the name can be reused for a new box on every call.
                MessageBoxExManager.DeleteMessageBox("LoadDataMessageBox");
                var messageBox = MessageBoxExManager.CreateMessageBox("LoadDataMessageBox");
                messageBox.AddButton("Append new data", "Append");
                messageBox.AddButton("Load data in new tab", "NewTab");
                messageBox.AddButton("Cancel", "Cancel");
                messageBox.Icon = MessageBoxExIcon.Warning;
                messageBox.Caption = "Warning";
                messageBox.Text = string.Format("There is already some logged data...\r\nHow should the new data be loaded?");
                messageBox.TopMost = true;
                return messageBox.Show(this);
            }
            else
            {
                return "NewTab";
            }
        }

        /// <summary>
        /// open file in active or new form
        /// </summary>
        private void OpenFile(string fileName, string openFileMode)
        {
            if (fileName != null)
            {
                // "Clear" reloads into the current form and renames its tab. "Append" adds to the
                // current form's data. "NewTab" creates a page first, and LoadData then goes to
                // whichever form is _ActiveDataForm after AddMdiPage. An unknown mode loads
                // nothing.
                switch (openFileMode)
                {
                    case "Clear":
                        _ActiveDataForm.LoadData(fileName, false);
                        xtraTabbedMdiManager.SelectedPage.Text = Path.GetFileNameWithoutExtension(fileName);
                        break;
                    case "Append":
                        _ActiveDataForm.LoadData(fileName, true);
                        break;
                    case "NewTab":
                        AddMdiPage(Path.GetFileNameWithoutExtension(fileName), true);
                        _ActiveDataForm.LoadData(fileName, false);
                        break;
                }
                // Reached for every mode, including an unknown one, so the active form is always
                // marked as a log-event page after an open.
                _ActiveDataForm.IsLogEventPage = true;
            }
        }

        private void barBISaveData_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveToComlogFile();
        }

        private void SaveEventLogDataToComlogFile(string outputPath)
        {
            try
            {
                // The checks return early in this order, each with its own message: empty path,
                // missing directory, no eventLogHandler, and an empty generated name.
                if (string.IsNullOrEmpty(outputPath))
                {
                    DisplayInfo("Logdata not saved! Outputpath is null or empty.", false, false);
                    return;
                }
                if (!Directory.Exists(outputPath))
                {
                    DisplayInfo("Logdata not saved! The path doesn't exist.", true, false);
                    return;
                }
                if (eventLogHandler == null)
                {
                    DisplayInfo("Logdata not saved! Eventloghandler is null.", true, false);
                    return;
                }

                // The file name is built from the handler's LogEventClass and IntercomServer and
                // is then placed inside outputPath.
                string fileName = ComLog.EventLog.EventLogUtils.CreateOutputFileName(eventLogHandler.LogEventClass, eventLogHandler.IntercomServer);
                if (string.IsNullOrEmpty(fileName))
                {
                    DisplayInfo("Logdata not saved! Filename is invalid (empty or null).", true, false);
                    return;
                }

                fileName = Path.Combine(outputPath, fileName);
                _ActiveDataForm.SaveData(fileName);

                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                // The tab and the form title both take the saved name without its extension.
                xtraTabbedMdiManager.SelectedPage.Text = fileNameWithoutExtension;
                ActiveDataForm.Text = fileNameWithoutExtension;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"SaveEventLogDataToComlogFile\": " + e);
            }
        }

        private void SaveToComlogFile()
        {
            try
            {
                string name = ActiveDataForm.Text;
                // Strips the modified marker before suggesting the name. For example, "Trace *"
                // becomes "Trace". A title that is exactly " *" is kept as it is, because its
                // length is not greater than 2.
                if (name.Length > 2 && name.Substring(name.Length - 2) == " *") {
                    name = name.Substring(0, name.Length - 2);
                }
                string fileName = Misc.GetSaveFileName("ComLOG log files (*.comlog)|*.comlog", name);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                // SaveData reports failure through its return value; in that case titles and
                // IsModified stay unchanged.
                if (!_ActiveDataForm.SaveData(fileName))
                {
                    XtraMessageBox.Show("The log could not be saved.", "Error saving log", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                xtraTabbedMdiManager.SelectedPage.Text = fileNameWithoutExtension;
                ActiveDataForm.Text = fileNameWithoutExtension;
                // Clearing IsModified, together with the new title that has no " *", lets the next
                // append in barBILoadData_ItemClick mark the page again.
                ActiveDataForm.IsModified = false;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"SaveToComlogFile\": " + e);
            }
        }

        private void barBIClearData_ItemClick(object sender, ItemClickEventArgs e)
        {
            ClearDataLog();
        }

        /// <summary>
        /// clears data log
        /// </summary>
        private void ClearDataLog()
        {
            try
            {
                // Does nothing unless there are entries and an active form. A clear resets the
                // shared _activeDataLog, the form's counter and its file-data list together, so
                // the status bar counts stay consistent.
                if (_activeDataLog != null && _activeDataLog.Count > 0 && ActiveDataForm != null) {
                    _activeDataLog.Clear();
                    ActiveDataForm.MessageCount = 0;
                    if (ActiveDataForm.dataLogForFileData != null) {
                        ActiveDataForm.dataLogForFileData.Clear();
                    }
                }
            }
            catch (Exception e) {
                Logger.Error("Exception in method \"ClearDataLog\": " + e);
            }
        }

        private void barCILogToFile_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (barCILogToFile.Checked)
            {
                // Each activation resets _LogFileCount and starts a new timestamped file instead
                // of reopening the previous one.
                _LogFileCount = 0;
                SetCurrentLogFile(false);
            }
            else if (_CurrentLogFile != null)
            {
                _CurrentLogFile.Close();
                _CurrentLogFile = null;
            }
            // The checked state is saved to the settings in both branches.
            Settings.Current.General.LogToFileActive = barCILogToFile.Checked;
        }

        /// <summary>
        /// With isSubFile false, starts a new base file named log&lt;yyyyMMdd_HHmmss&gt;.log under
        /// the app-data "logs" folder and resets the sub-file index. With true, closes the current
        /// file and opens the next numbered file beside the base file.
        /// </summary>
        private void SetCurrentLogFile(bool isSubFile)
        {
            string logDir = Path.Combine(Utils.Misc.ApplicationEnvironment.ApplicationAppDataPath, "logs");
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            string path = string.Empty;
            // A sub file requires an open file. If _CurrentLogFile is null, path stays empty and
            // the StreamWriter constructor throws.
            if (isSubFile)
            {
                if (_CurrentLogFile != null)
                {
                    _CurrentLogFile.Close();
                    _CurrentLogFileSubFileIndex++;
                    // The index is zero-padded to four digits and placed before the extension. For
                    // example, index 3 turns log<stamp>.log into log<stamp>_0003.log.
                    path = Path.Combine(Path.GetDirectoryName(_CurrentLogFileName), Path.GetFileNameWithoutExtension(_CurrentLogFileName)) + "_" + _CurrentLogFileSubFileIndex.ToString("0000") + Path.GetExtension(_CurrentLogFileName);
                }
            }
            else
            {
                path = logDir + "\\log" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
                _CurrentLogFileName = path;
                _CurrentLogFileSubFileIndex = 0;
            }
            // The per-file message counter restarts with every new file, whether it is a base file
            // or a sub file.
            _CurrentLogFileMessageCount = 0;

            if (_CurrentLogFile != null)
            {
                _CurrentLogFile.Close();
            }
            // Opened in append mode with AutoFlush on, so every write reaches the disk
            // immediately.
            _CurrentLogFile = new StreamWriter(path, true);
            _CurrentLogFile.AutoFlush = true;
        }

        private void barButtonItem10_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A single highlighting window is reused. A new one, with its own DataChanged
            // subscription, is created only after the old one is gone or disposed.
            if (_formHighlighting == null || _formHighlighting.IsDisposed)
            {
                _formHighlighting = new FormHighlighting();
                _formHighlighting.DataSource = Settings.Current.ColorRules.Entries;
                _formHighlighting.DataChanged += form_DataChanged;
            }
            _formHighlighting.Show(this);
        }

        private void form_DataChanged(object source, FormHighlighting.DataChangedEventArgs e)
        {
            // Only the active grid is refreshed after the colour rules change.
            _ActiveDataForm.GridControl.Refresh();
        }

        private void barCheckItem2_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Applies the scroll-to-end setting to every open MDI page. The cast assumes that
            // every page hosts an XtraMdiChild.
            foreach (DevExpress.XtraTabbedMdi.XtraMdiTabPage page in xtraTabbedMdiManager.Pages)
            {
                ((XtraMdiChild)page.MdiChild).ScrollToEnd = barCheckItem2.Checked;
            }
        }

        private void barStaticItemConnectionInfo_ItemClick(object sender, ItemClickEventArgs e)
        {
            EditInterface();
        }

        private void EditInterface()
        {
            // Opens the properties dialog on index 0 when the connection info in the status bar is
            // clicked.
            ShowProperties(0);
        }

        private void ShowCurrentInterfaceInfo()
        {
            Interfaces.Interface activeInterface = Settings.Current.Interfaces.ActiveInterface;
            
            // Each interface sets the status text and state. Only the toggle that applies to it is
            // shown: close-when-idle for Serial and auto-reconnect for TCP. None and ComAdapter
            // hide both toggles.
            switch (activeInterface)
            {
                case Interfaces.Interface.None:
                    SetConnectionInfo("No interface selected", StatusE.Unknown);
                    barCheckItemCloseWhenIdle.Visibility = BarItemVisibility.Never;
                    barCheckItemTCPAutoReconnect.Visibility = BarItemVisibility.Never;
                    break;
                case Interfaces.Interface.Serial:
                    string strPort = "";
                    // Open, Receiving and Sending are all shown as [OPEN].
                    switch (_serialIO.Status)
                    {
                        case SerialIO.ComStatus.Open:
                        case SerialIO.ComStatus.Receiving:
                        case SerialIO.ComStatus.Sending:
                            strPort = "Serial: " + _serialIO.PortName + " - [OPEN]";
                            break;
                        case SerialIO.ComStatus.Closed:
                            strPort = "Serial: " + _serialIO.PortName + " - [CLOSED]";
                            break;
                        case SerialIO.ComStatus.Disabled:
                            strPort = "Serial: " + _serialIO.PortName + " - [DISABLED]: ";
                            break;
                        case SerialIO.ComStatus.Unknown:
                            strPort = "Serial: " + _serialIO.PortName + " - [???]: ";
                            break;
                    }
                    if (string.IsNullOrEmpty(_serialIO.PortName))
                    {
                        SetConnectionInfo(strPort, StatusE.Unknown);
                    }
                    else
                    {
                        // The status state comes from SerialPort.IsOpen, not from
                        // _serialIO.Status, so the text and the state can differ for a moment.
                        SetConnectionInfo(strPort, _serialIO.SerialPort.IsOpen ? StatusE.OK : StatusE.Error);
                    }
                    barCheckItemCloseWhenIdle.Visibility = BarItemVisibility.Always;
                    barCheckItemTCPAutoReconnect.Visibility = BarItemVisibility.Never;
                    break;
                case Interfaces.Interface.Tcp:
                    // Without a server name the text reads just "TCP: " with an Unknown state.
                    // Otherwise the state follows _tcpIO.Connected.
                    if (string.IsNullOrEmpty(_tcpIO.Server))
                    {
                        SetConnectionInfo("TCP: ", StatusE.Unknown);
                    }
                    else {
                        SetConnectionInfo("TCP: " + _tcpIO.Server + ":" + _tcpIO.Port, _tcpIO.Connected ? StatusE.OK : StatusE.Error);
                    }
                        
                    barCheckItemCloseWhenIdle.Visibility = BarItemVisibility.Never;
                    barCheckItemTCPAutoReconnect.Visibility = BarItemVisibility.Always;
                    break;
                case Interfaces.Interface.ComAdapter:
                    SetConnectionInfo("ComAdapter: ", StatusE.Unknown);
                    barCheckItemCloseWhenIdle.Visibility = BarItemVisibility.Never;
                    barCheckItemTCPAutoReconnect.Visibility = BarItemVisibility.Never;
                    break;
            }
        }

        private void SerialDataSentEventHandler(object source, SerialIO.MsgSentEventArgs e)
        {
            try
            {
                // Outgoing serial messages are logged as ToIS. The last two characters are cut off
                // before the hex text is turned into bytes. A message shorter than two characters
                // throws, and the exception is logged below.
                var msg = new LogMessage
                {
                    IsLogEventPage = ActiveDataForm.IsLogEventPage,
                    Timestamp = e.Timestamp,
                    Data = DataConverter.GetBytesFromHexString(e.Msg.Substring(0, e.Msg.Length - 2)), //remove cr of the packet
                    Status = MessageStatus.ToIS,
                    Source = "serial"
                };
                AddDataLog(msg, false);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"SerialDataSentEventHandler\": " + ex);
            }
        }

        private void SerialDataReceivedEventHandler(object source, SerialIO.NewMsgEventArgs e)
        {
            try
            {
                if (e.Msg == null)
                {
                    return;
                }

                // The same two trailing characters are removed as for sent data. The message is
                // logged only if CheckResponse keeps it.
                byte[] msgBytes = DataConverter.GetBytesFromHexString(e.Msg.Substring(0, e.Msg.Length - 2));
                if (!CheckResponse(msgBytes, "serial"))
                {
                    return;
                }

                var msg = new LogMessage
                {
                    IsLogEventPage = ActiveDataForm.IsLogEventPage,
                    Timestamp = e.Timestamp,
                    Data = msgBytes,
                    Status = MessageStatus.FromIS,
                    Source = "serial"
                };

                AddDataLog(msg, false);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"SerialDataReceivedEventHandler\": " + ex);
            }
        }

        private void TcpDataSentEventHandler(object sender, TcpIO.NewDataEventArgs e) {
            try {
                //NOTE: Filter out TcpIO
                if (e.Data[0] == (byte)TcpIO.IpDataType.Idle)
                {
                    return;
                }

                LogMessage logMessage = new LogMessage {
                    IsLogEventPage = ActiveDataForm.IsLogEventPage,
                    Timestamp = DateTime.Now,
                    Status = MessageStatus.ToIS,
                    Source = "tcp"
                };
                
                //NOTE: Strip away two byte (sequence) header and one byte (terminator) footer
                byte[] msgData = new byte[e.Data.Length - 3];
                System.Buffer.BlockCopy(e.Data, 2, msgData, 0, e.Data.Length - 3);

                logMessage.Data = DataConverter.ToAscii(msgData);

                AddDataLog(logMessage, false);
            }
            catch (Exception ex) {
                Logger.Error("Exception in method \"TcpDataSentEventHandler\": " + ex);
            }
        }

        private void TcpDataReceivedEventHandler(object sender, TcpIO.NewDataEventArgs e)
        {
            try
            {
                if (e.Data == null) {
                    return;
                }

                // Unlike the sent path, received TCP data is converted whole, with no header or
                // footer removed.
                byte[] msgBytes = DataConverter.ToAscii(e.Data);
                if (!CheckResponse(msgBytes, "tcp"))
                {
                    return;
                }

                var msg = new LogMessage {
                    IsLogEventPage = ActiveDataForm.IsLogEventPage,
                    Timestamp = DateTime.Now,
                    Status = MessageStatus.FromIS,
                    Source = "tcp",
                    Data = msgBytes
                };

                AddDataLog(msg, false);
            } catch (Exception ex) {
                Logger.Error("Exception in method \"TcpDataReceivedEventHandler\": " + ex);
            }
        }

        /// <summary>
        /// Returns false when the message should not be logged. It checks for a null array, then
        /// the challenge-response test, then the error-log handler, then the event-log handler. An
        /// exception is logged, and the message is kept.
        /// </summary>
        private bool CheckResponse(byte[] data, string dataSource)
        {
            try
            {
                // Because && binds tighter than ||, this reads as: null data, or
                // (challenge-response checking is enabled and CheckChallengeResponse returns
                // true). The check is skipped entirely when DisableChallengeResponse is set.
                if (data == null || !Settings.Current.Interfaces.DisableChallengeResponse && CheckChallengeResponse(data)) {
                    return false;
                }

                if (errorLogHandler != null) {
                    // The handler always receives the data as a hex string. Its result drops the
                    // message only when hideErrInLog is set; otherwise the event-log handler below
                    // still runs.
                    if (errorLogHandler.CheckEventLogResponse(dataSource, DataConverter.GetHexString(data, data.GetLength(0), false)) && hideErrInLog) {
                        return false;
                    }
                }

                if (eventLogHandler != null) {
                    if (eventLogHandler.CheckEventLogResponse(dataSource, DataConverter.GetHexString(data, data.GetLength(0), false)) && hideErrInLog) {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e) {
                Logger.Error("Exception in method \"CheckResponse\": " + e);
            }

            return true;
        }

        private void _tcpIO_ClientError(object sender, TcpIO.ClientErrorEventArgs e)
        {
            // The Error text is shown first. When the client is no longer connected, it is
            // overwritten by the Disconnected text.
            SetConnectionInfo("TCP: Error (" + e.Error + ")", StatusE.Error);
            if (!e.IsConnected)
            {
                SetConnectionInfo("TCP: Disconnected (" + e.Error + ")", StatusE.Error);
            }
        }

        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            ShowPacketInfo();
        }

        private void ShowPacketInfo()
        {
            if (_ActiveDataForm != null)
            {
                try
                {
                    // For example, this produces "Captured=120, Shown=50/1000, Selected=2". The
                    // values are the form's message count, the visible rows over MaxEntries, and
                    // the selected rows.
                    string hint = string.Format("Captured={0}, Shown={1}/{2}, Selected={3}",
                        ActiveDataForm.MessageCount, ActiveDataForm.GridControl.MainView.RowCount, _ActiveDataForm.MaxEntries, ((GridView)ActiveDataForm.GridControl.MainView).SelectedRowsCount
                        );
                    SetStatusBarPacketInfo(hint);
                }
                catch (Exception e)
                {
                    Logger.Error("Exception in method \"ShowPacketInfo\": " + e);
                }
            }
        }

        private void icxEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move the focused row of the active grid while typing stays in the
            // editor. Enter validates and sends the editor text.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (((GridView)ActiveDataForm.GridControl.MainView).FocusedRowHandle > 0)
                    {
                        ((GridView)ActiveDataForm.GridControl.MainView).FocusedRowHandle--;
                    }
                    break;
                case Keys.Down:
                    if (((GridView)ActiveDataForm.GridControl.MainView).FocusedRowHandle < ActiveDataForm.GridControl.MainView.RowCount)
                    {
                        ((GridView)ActiveDataForm.GridControl.MainView).FocusedRowHandle++;
                    }
                    break;
                case Keys.Enter:
                    // Nothing is sent while no interface is selected.
                    if (Settings.Current.Interfaces.ActiveInterface == Interfaces.Interface.None)
                    {
                        XtraMessageBox.Show("Please select a Interfaces.Interface first...", "No Interfaces.Interface selected");
                    }
                    else
                    {
                        if (icxEditor.ValidateMessage(true, true, true))
                        {
                            SendCommand(icxEditor.Text);
                            // The sent text is added to the history with the message storage at
                            // index 0.
                            icxEditor.AddHistory(new Editor.HistoryItem(DateTime.Now, icxEditor.Text, ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage, false));
                        }
                    }
                    break;
            }
        }

        private void barCheckItemCloseWhenIdle_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (barCheckItemCloseWhenIdle.Checked)
            {
                barCheckItemCloseWhenIdle.Glyph = imageListCloseWhenIdle.Images[0];
                barCheckItemCloseWhenIdle.Hint = "Close when idle: ON";
                // Turning the option on sets a 3000 ms idle timeout before enabling it. Turning it
                // off only disables the timeout. The glyph and hint use image index 0 for on and 1
                // for off.
                _serialIO.PortIdleTimeout = 3000;
                _serialIO.PortIdleTimeoutEnabled = true;
            }
            else
            {
                barCheckItemCloseWhenIdle.Glyph = imageListCloseWhenIdle.Images[1];
                barCheckItemCloseWhenIdle.Hint = "Close when idle: OFF";
                _serialIO.PortIdleTimeoutEnabled = false;
            }
            Settings.Current.Interfaces.Serial.CloseWhenIdle = barCheckItemCloseWhenIdle.Checked;
            // The setting is saved, and the status bar is refreshed so the serial status text
            // matches the new state.
            ShowCurrentInterfaceInfo();
        }
    }
}
