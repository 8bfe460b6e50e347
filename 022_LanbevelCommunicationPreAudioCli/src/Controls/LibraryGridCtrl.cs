using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using log4net;

using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils;

using Lanbevel.MultiLanguage;

using Lanbevel.Communication.PreAudioClient.Data;
using Lanbevel.Communication.PreAudioClient.Support;

using Lanbevel.Communication.PreAudioClient.Dialogs;

namespace Lanbevel.Communication.PreAudioClient.Controls
{
	/// <summary>
	/// Library panel that shows the shared library table in a grid with a preview player above it.
	/// File operations such as import, rename and remove go to the parent control; this control
	/// only picks the rows and refreshes the view.
	/// </summary>
	public class LibraryGridCtrl : XtraUserControl
	{
		#region Private Members

		/// <summary>
		/// Logging
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		/// <summary>
		/// Used to Store Grid down information for drag handling
		/// </summary>
		private GridHitInfo _gridGlobalDownHitInfo = null;

		/// <summary>
		/// Handle to parent control that owns library
		/// </summary>
		private IParentControl _parentControl;

		/// <summary>
		/// Lookup for Library Status Messages
		/// </summary>
		private Dictionary<LibraryStatus, string> _libraryMessages;

		/// <summary>
		/// Handle to Library
		/// </summary>
		private DSPreAudio.PreAudioLibraryDataTable _library;

		/// <summary>
		/// Has the library been checked for existence of files and crc32
		/// </summary>
		private Boolean _isChecked;

		/// <summary>
		/// Handle to embedded player
		/// </summary>
		private PreAudioPlayerCtrl _player;

		#endregion Private Members

		#region Designer Members

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private DevExpress.XtraGrid.GridControl gridLibrary;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewLibrary;
		private DevExpress.XtraEditors.PanelControl panelBottom;
		private DevExpress.XtraGrid.Columns.GridColumn colLinkName;
		private DevExpress.XtraGrid.Columns.GridColumn colFileType;
		private DevExpress.XtraGrid.Columns.GridColumn colSamples;
		private DevExpress.XtraGrid.Columns.GridColumn colBits;
		private DevExpress.XtraGrid.Columns.GridColumn colLength;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.Bar bar2;
		private DevExpress.XtraBars.Bar bar3;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.Utils.ToolTipController toolTipController;
		private DevExpress.XtraGrid.Columns.GridColumn colStatus;
		private DevExpress.XtraBars.BarButtonItem cmdBarRemoveFile;
		private DevExpress.XtraEditors.GroupControl groupControlLibrary;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.LabelControl labelFileCount;
		private DevExpress.XtraBars.BarButtonItem cmdBarRenameFile;
		private DevExpress.XtraGrid.Columns.GridColumn colSize;
		private DevExpress.XtraGrid.Columns.GridColumn colPCMSize;
		private DevExpress.XtraEditors.PanelControl panelTop;
		private DevExpress.XtraEditors.PanelControl panelControl2;

		#endregion Designer Members

		#region Public Properties

		/// <summary>
		/// Represents the parent control and is used to invoke calls
		/// which this control can not access otherwise
		/// </summary>
		internal IParentControl ParentControl
		{
			get { return _parentControl; }
			set { _parentControl = value; }
		}

		#endregion Public Properties

		#region Constructor

		public LibraryGridCtrl()
			: base()
		{
			InitializeComponent();

			this.Init();
		}

		#endregion Constructor

		#region Public Members

		/// <summary>
		/// Loads the cue and library data into this control
		/// </summary>
		/// <param name="table"></param>
		public void LoadData(DSPreAudio.PreAudioLibraryDataTable table)
		{
			Logger.Debug("PreAudioClient :: Start LibraryGridCtrl.LoadData()");

			// store library handle
			_library = table;

			// bind the data
			this.gridLibrary.DataSource = table;

			// check crc of existing library files
			// if not already checked
			if (_isChecked == false)
			{
				// The check runs only while _isChecked is false. CheckFiles sets it to true only
				// once some row passes both the existence and the checksum test. A library in
				// which every row fails, or which is empty, is checked again on every LoadData.
				CheckFiles();
			}

			// Setting -1 leaves no row focused, so the player loads nothing until the user picks a
			// row.
			this.gridViewLibrary.FocusedRowHandle = -1;
		}

		public void Save()
		{
			SaveInternal();
		}

		/// <summary>
		/// Returns a list of file keys that match the
		/// currently selected rows in the file list control
		/// </summary>
		/// <returns>List of Guids (File Keys)</returns>
		public List<Guid> GetSelectedKeys()
		{
			List<Guid> retVal = new List<Guid>();

			// Keys are returned in the order the view reports its selected rows. Group rows give
			// no DataRow and are skipped.
			int[] rowHandles = this.gridViewLibrary.GetSelectedRows();
			DataRow row = null;
			foreach (int rowHandle in rowHandles)
			{
				row = this.gridViewLibrary.GetDataRow(rowHandle);
				if (row != null)
				{
					// DataRow lookup by name falls back to a case-insensitive match, so "key" here
					// and "Key" elsewhere reach the same column. A value that is not GUID text
					// makes the Guid constructor throw.
					retVal.Add(new Guid(row["key"].ToString()));
				}
			}

			return retVal;
		}

		/// <summary>
		/// Forces the Library File Count to USpdate itself
		/// </summary>
		public void UpdateSummary()
		{
			UpdateFooterInfo();
		}

		/// <summary>
		/// Saves the current layout of the gridview (columns etc)
		/// </summary>
		/// <param name="toFile">Filepath to store layout</param>
		public void SaveLayout(string toFile)
		{
			this.gridViewLibrary.SaveLayoutToXml(toFile);
		}

		/// <summary>
		/// Restores the Layout of the gridview from a previously stored
		/// layout file on disk (columns etc)
		/// </summary>
		/// <param name="fromFile">The filepath to the stored layout file</param>
		public void RestoreLayoutFromFile(string fromFile)
		{
			// A missing layout file leaves the designer layout in place instead of throwing.
			if (File.Exists(fromFile) == true)
			{
				this.gridViewLibrary.RestoreLayoutFromXml(fromFile);
			}
		}

		#endregion Public Members

		#region Private Methods

		/// <summary>
		/// Sets up control after loading
		/// </summary>
		private void Init()
		{
            // Translation runs before the explicit caption assignments below, so those assignments
            // have the final say.
            MultiLang.Translate(this);

			// enable drag and drop to grid
			this.gridLibrary.AllowDrop = true;

			// don't need this as we want to see the "+" symbol
			// which identifies this as a master-detail grid
			// but don't actually show the multiple relations

			this.gridViewLibrary.MasterRowGetRelationCount += new MasterRowGetRelationCountEventHandler(gridViewLibrary_MasterRowGetRelationCount);

			// setup hint messages
			_libraryMessages = new Dictionary<LibraryStatus, string>();

			// setup repseitory items for special columns
			this.InitCoumnEditors();

			// setup file status messages
			this.LoadStatusMessages();

			// create and customize popup menu
			this.InitPopupMenu();

			// set toolip properties
			// skin controller takes care of colors
			toolTipController.Rounded = true;
			toolTipController.ShowBeak = true;

			_isChecked = false;

			// load player
			this.LoadPlayer();

            // These captions overwrite the values that InitializeComponent applied from resources,
            // so the translated texts win.
            bar1.Text = MultiLang.Text("LibraryGridCtrl.bar1.Text");
            bar2.Text = MultiLang.Text("LibraryGridCtrl.bar2.Text");
            bar3.Text = MultiLang.Text("LibraryGridCtrl.bar3.Text");
            cmdBarRemoveFile.Caption = MultiLang.Text("LibraryGridCtrl.cmdBarRemoveFile.Caption");
            cmdBarRenameFile.Caption = MultiLang.Text("LibraryGridCtrl.cmdBarRenameFile.Caption");
            colBits.Caption = MultiLang.Text("LibraryGridCtrl.colBits.Caption");
            colFileType.Caption = MultiLang.Text("LibraryGridCtrl.colFileType.Caption");
            colLength.Caption = MultiLang.Text("LibraryGridCtrl.colLength.Caption");
            colLinkName.Caption = MultiLang.Text("LibraryGridCtrl.colLinkName.Caption");
            colPCMSize.Caption = MultiLang.Text("LibraryGridCtrl.colPCMSize.Caption");
            colSamples.Caption = MultiLang.Text("LibraryGridCtrl.colSamples.Caption");
            colSize.Caption = MultiLang.Text("LibraryGridCtrl.colSize.Caption");
            colStatus.Caption = MultiLang.Text("LibraryGridCtrl.colStatus.Caption");
            groupControlLibrary.Text = MultiLang.Text("LibraryGridCtrl.groupControlLibrary.Text");
            labelFileCount.Text = MultiLang.Text("LibraryGridCtrl.labelFileCount.Text");
        }

		/// <summary>
		/// The column editors are used to dictate whether a TextEdit Control
		/// is shown when the user clicks the cell or if the data if just shown
		/// on the grid without such a control.
		/// </summary>
		private void InitCoumnEditors()
		{
		}

		/// <summary>
		/// Load a lookup table to contain all the different 
		/// status messages for the files
		/// </summary>
		private void LoadStatusMessages()
		{
			// Dictionary.Add throws on a duplicate key, so this must run only once. Init calls it
			// once from the constructor.
			_libraryMessages.Add(LibraryStatus.None, string.Empty);
			_libraryMessages.Add(LibraryStatus.OK, string.Empty);
			_libraryMessages.Add(LibraryStatus.SameCRC, "Same CRC");
			_libraryMessages.Add(LibraryStatus.FileNotExists, "File Not Exists physically");
			_libraryMessages.Add(LibraryStatus.ChangedCRC, "Checksum has changed");
		}

		/// <summary>
		/// Load embedded player
		/// </summary>
		private void LoadPlayer()
		{
			// create player
			_player = new PreAudioPlayerCtrl();
			_player.Dock = DockStyle.Fill;
			panelTop.Controls.Add(_player);
		}

		/// <summary>
		/// Handles command events for popup menu items
		/// </summary>
		private void InitPopupMenu()
		{
			// store events
			cmdBarRemoveFile.ItemClick += new ItemClickEventHandler(cmdBarRemoveFile_ItemClick);
			cmdBarRenameFile.ItemClick += new ItemClickEventHandler(cmdBarRenameFile_ItemClick);
		}

		/// <summary>
		/// Gets a tooltip message string for a particular status
		/// </summary>
		/// <param name="status">Status to get message for</param>
		/// <returns>Message String</returns>
		private string GetMessageForStatus(LibraryStatus status)
		{
			if (_libraryMessages.ContainsKey(status))
			{
				return _libraryMessages[status];
			}
			// Codes not in the lookup, for example a byte value with no matching LibraryStatus
			// entry, fall back to this text rather than throwing.
			return "Unknown Status";
		}

		/// <summary>
		/// Handle Copy Paste or Drag import of audio files into library
		/// </summary>
		/// <param name="files"></param>
		private void HandleCopyPasteDragFiles(string[] files)
		{
			List<string> selectedFilePaths = new List<string>();
			// This starts as an empty array so that an empty drop leaves nothing to import.
			string[] fileArray = new string[0];

			// construct a list of full paths to all files
			// that have been dropped onto the library
			// for directories drag all files within
			foreach (string file in files)
			{
				// path might be directory need to handle this
				if (Directory.Exists(file) == true)
				{
					// get all files in directory
					// recursively
					string[] filesInDirectory =
						Directory.GetFiles(file, "*", SearchOption.AllDirectories);
					// Every file found in the folder tree is passed on, whatever its type. Any
					// filtering is left to ImportFiles.
					foreach (string fileInDir in filesInDirectory)
					{
						selectedFilePaths.Add(fileInDir);
					}
				}
				else
				{
					selectedFilePaths.Add(file);
				}
			}

			// construct array of filepaths
			fileArray = new string[selectedFilePaths.Count];
			// When files and folders are dropped together, loose files and folder contents stay in
			// the order they were dropped.
			selectedFilePaths.CopyTo(fileArray);

			// if there are any files to import then do it
			// and select all the new files
			// then add each file to the lib and reselect
			if (fileArray.Length > 0)
			{
				// ImportFiles is not called when the list is empty, for example when only empty
				// folders were dropped.
				_parentControl.ImportFiles(fileArray, true, true, true);
			}
		}

		/// <summary>
		/// Check Library files and update status indicators
		/// </summary>
		private void CheckFiles()
		{
			Logger.Debug("PreAudioClient :: LibraryGridCtrl.CheckFiles()");
			// _library is null until LoadData has stored a table.
			if (_library == null)
				return;

			// An exception stops the loop part way through. Rows already visited keep their new
			// status, and later rows keep whatever status they had stored. The finally block still
			// refreshes the grid, so the colours match the stored values.
			try
			{
				// build path to files
				string filesPath = Path.Combine(_parentControl.Config.LibRootPath, _parentControl.Config.FilesDirName);

				// iterate over all files in the file list and check for existance and CRC
				foreach (DSPreAudio.PreAudioLibraryRow row in _library.Rows)
				{
					// Each row is reset to OK first. Each failing check then overwrites the status
					// and skips the rest, so a missing file is never hashed and a row carries at
					// most one problem status.
					row.FileStatus = (byte)LibraryStatus.OK;

					// combine filename to file path
					string filePath = Path.Combine(filesPath, row.FileName);

					// check existence of file
					if (File.Exists(filePath) == false)
					{
						row.FileStatus = (byte)LibraryStatus.FileNotExists;
						continue;
					}

					// check CRC32
					if (_parentControl.Crc32Creator.GetCRC32(filePath) != row.CheckSum)
					{
						row.FileStatus = (byte)LibraryStatus.ChangedCRC;
						continue;
					}

					// show that checks have been made
					_isChecked = true;
				}
			}
			catch (Exception ex)
			{
				Logger.Debug("PreAudioClient :: LibraryGridCtrl.CheckFiles() : Error = " + ex.Message);
				// unable to check files
				// continue to fill last known file status
				// used for the colored items in the list
			}
			finally
			{
				// enforce updating of status code colors
				gridViewLibrary.RefreshData();
			}

			// update footer info
			UpdateFooterInfo();
		}

		/// <summary>
		/// Updates footer status items with file counts, etc
		/// </summary>
		private void UpdateFooterInfo()
		{
			// This requires _library to have been set by LoadData. The count covers every table
			// row, including rows hidden by a grid filter.
			this.labelFileCount.Text = string.Format("{0}: {1}", MultiLang.Text("LibraryGridCtrl.TextFileCount"), _library.Rows.Count.ToString());
		}

		/// <summary>
		/// Displays PopupMenu for the browsing file grid
		/// </summary>
		/// <param name="mousePosition">The coordinates of the users mouse.</param>
		private void ShowGridPopupMenu(Point mousePosition)
		{
			PopupMenu menu = new PopupMenu();

			menu.Manager = barManager;
			menu.AddItem(cmdBarRemoveFile);
			menu.AddItem(cmdBarRenameFile);

			menu.ShowPopup(mousePosition);
		}

		private void SaveInternal()
		{
			Logger.Debug("PreAudioClient :: LibraryGridCtrl : SaveInternal()");

			// force grid updates so that it commits any edits it is doing
			// this will post back to us over local events as to the 
			// new values it has based on the user's settings
			this.gridViewLibrary.FocusedColumn = null;
			this.gridViewLibrary.BeginUpdate();
			// The refresh and the current-row commit are wrapped in Begin/EndUpdate so that the
			// grid repaints only once.
			this.gridViewLibrary.RefreshData();
			this.gridViewLibrary.UpdateCurrentRow();
			this.gridViewLibrary.EndUpdate();
		}

		/// <summary>
		/// Renames current selected item
		/// </summary>
		private void RenameSelectedFile()
		{
			// let user rename it (as long as its not multiple renames)
			int[] rowHandles = this.gridViewLibrary.GetSelectedRows();
			DataRow row = null;
			if (rowHandles.Length > 0)
			{
				// Only the first selected row is renamed, even when several rows are selected.
				row = this.gridViewLibrary.GetDataRow(rowHandles[0]);
			}

			if (row != null)
			{
				// row.Key implies the source or link library item

				RenameFileDlg dlg = new RenameFileDlg(row["LinkName"].ToString());
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// apply changes
					Guid key = new Guid(row["Key"].ToString());
                    // The new name is written by the parent. The refresh below makes the grid show
                    // it.
                    _parentControl.RenameLinkFile(key, dlg.FileName);

					// update grid (fullsync)
					this.gridViewLibrary.RefreshData();
				}
			}
		}

		/// <summary>
		/// Performs file removal from file list on selected rows
		/// </summary>
		private void RemoveSelectedFiles()
		{

			// get guids from linkid
			List<Guid> itemsToRemove = new List<Guid>();
			int[] rowHandles = this.gridViewLibrary.GetSelectedRows();
			DataRow row = null;
			foreach (int rowHandle in rowHandles)
			{
				row = this.gridViewLibrary.GetDataRow(rowHandle);
				if (row != null)
				{
					// row.Key implies the source or link library item
					itemsToRemove.Add(new Guid(row["Key"].ToString()));
				}
			}

			// remove from view and filesystem
			_parentControl.RemoveFiles(itemsToRemove);

			// update status info
			UpdateFooterInfo();
		}
		#endregion Private Methods

		#region Events
		/// <summary>
		/// This method is called whenever the gridview needs to know
		/// the number of details relations per row.
		/// We must set it to 0 as we are using the group expansion
		/// button/plus sign just for grid group expanding
		/// and we don't want to force the user to show special
		/// detail/master grid relationships
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_MasterRowGetRelationCount(object sender, MasterRowGetRelationCountEventArgs e)
		{
			// Zero relations keep the plus sign from opening a detail view.
			e.RelationCount = 0;
		}

		/// <summary>
		/// Called when the user is trying to drag a file onto the grid
		/// We just need to set the visual style to the right effect
		/// depending if the user is dragging something valid or not
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridLibrary_DragEnter(object sender, DragEventArgs e)
		{
			// check parameter for type of file droped
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Copy is offered for any file-drop payload. Folders and file types are sorted out
				// only after the drop.
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// User has dragged a file onto the file list, paste at current location
		/// The file list will be scrolled to the location, which is default behaviour
		/// of Winforms listviews.
		/// </summary>
		private void gridLibrary_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// get file names
				string[] dropFiles = (string[])e.Data.GetData(DataFormats.FileDrop, false);

				// process files
				HandleCopyPasteDragFiles(dropFiles);
			}
			catch(Exception ex)
			{
				// A failure here is logged and swallowed, so a bad drop never reaches the message
				// loop.
				Logger.Error("PreAudioClient :: LibraryGridCtrl.DragDrop()", ex);
			}
		}

		private void gridViewLibrary_MouseDown(Object sender, MouseEventArgs e)
		{
			// _gridGlobalDownHitInfo is cleared on every press, so a drag can start only from a
			// plain left press on a data row. Shift or Ctrl presses are left to multi-select.
			GridView view = sender as GridView;

			// initialize to null
			_gridGlobalDownHitInfo = null;

			// get hittest info
			GridHitInfo hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));

			// if the user has a key pressed, then cancel potential drag
			if (ModifierKeys != Keys.None)
				return;

			// if left button pressed and click was on a row and not multiple cells 
			// pressed then potential drag of cue
			if (e.Button == MouseButtons.Left && hitInfo.RowHandle >= 0)
				_gridGlobalDownHitInfo = hitInfo;

		}


		/// <summary>
		/// Handles the overall row drag from the grid
		/// Basically if the user has left the mouse down over a row
		/// and moves outside of a default area then assume its a drag
		/// and not a highlight of the item with the multiple select
		/// logic of the grid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_MouseMove(object sender, MouseEventArgs e)
		{
			// The drag starts only once the pointer leaves a box of SystemInformation.DragSize
			// centred on the press point. With a 4x4 size and a press at (100,50), the box spans
			// (98,48) to (102,52).
			GridView view = sender as GridView;

			// check if left button being pressed for potential drag
			// and if the initial hittest is not null
			// if it is, there's no point in even dealing with drag
			if (e.Button == MouseButtons.Left && _gridGlobalDownHitInfo != null)
			{
				// get window drag size boundary
				Size dragSize = SystemInformation.DragSize;

				// create boundary rectangle based on mouse multiplied by drag size
				Rectangle dragRect = new Rectangle(
					new Point(_gridGlobalDownHitInfo.HitPoint.X - dragSize.Width / 2, _gridGlobalDownHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);

				// check if the users mouse is outside the boundary rect
				// which is more of an indication that they are trying to exit
				// this grid to push onto another grid, ie potential drag of item
				if (!dragRect.Contains(new Point(e.X, e.Y)))
				{
					// get multiple selections count, and build up
					// drag objects with key/s
					int[] rowHandles = view.GetSelectedRows();
					// Only rows whose status is OK are put into the drag. Missing or changed files
					// are left out silently.
					DataRow row = null;
					DragObject dragObjects = new DragObject();
					foreach (int rowHandle in rowHandles)
					{
						row = view.GetDataRow(rowHandle);
						if (row != null && row["FileStatus"] != null)
						{
							// get and add each object to the drag object data holder
							int status = -1;
							// FileStatus is stored as a byte, so it is parsed back through its
							// text form rather than cast.
							if (int.TryParse(row["FileStatus"].ToString(), out status))
							{
								if (status == (int)LibraryStatus.OK)
								{
									dragObjects.Add(new Guid(row["Key"].ToString()));
								}
							}
						}
					}

					// If no selected row is OK, no drag starts and the mouse event is not marked
					// handled, so the grid keeps its normal selection behaviour.
					if (dragObjects.Count > 0)
					{
						// perform drag
						view.GridControl.DoDragDrop(dragObjects, DragDropEffects.Move);

						// set drag variables back to normal
						// not in use anymore, but kept just to be safe...
						_gridGlobalDownHitInfo = null;

						// handled completed, have finished drag with no errors
						DXMouseEventArgs.GetMouseArgs(e).Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Provides a tooltip with the status message
		/// of the row under the mouse
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			ToolTipControlInfo info = null;

			// Check the controller is hovering over a status row
			GridView view = gridLibrary.GetViewAt(e.ControlMousePosition) as GridView;
			if (view == null)
				return;

			GridHitInfo hi = view.CalcHitInfo(e.ControlMousePosition);
			if (hi.HitTest == GridHitTest.RowCell)
			{
				// get status of this row
				object key = hi.HitTest.ToString() + hi.RowHandle.ToString();

				// get row and get "Status" column
				int statusCode = 0;
				// The value is read from the row under the mouse, not from the focused row.
				object statusValue = gridViewLibrary.GetRowCellValue(hi.RowHandle, colStatus);
				if (statusValue != null)
				{
					int.TryParse(statusValue.ToString(), out statusCode);
					// Only codes above 1 get a tooltip. Lower codes show none, even though the
					// lookup holds empty texts for them.
					if (statusCode > 1)
					{
						// get message
						string msg = GetMessageForStatus((LibraryStatus)statusCode);

						info = new DevExpress.Utils.ToolTipControlInfo(key, msg);

						// Associate any tooltip you want
						e.Info = info;
					}
				}
			}

		}

		/// <summary>
		/// Convenience Method to provide display text implementation
		/// of Status column
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
		{
			UInt32 intVal = 0;
			int intValInt = 0;
			double doubleVal = 0;

			// length
			if (e.Column == colLength)
			{
				intValInt = 0;
				if (double.TryParse(e.Value.ToString(), out doubleVal) == true)
				{
					// Length is parsed as a double and formatted by FormatHelper. Values that fail
					// to parse keep the grid's default text.
					e.DisplayText = FormatHelper.GetPlaytimeString(doubleVal);
				}
			}
			// samples per second
			else if (e.Column == colSamples)
			{
				intVal = 0;
				if (UInt32.TryParse(e.Value.ToString(), out intVal) == true)
				{
					// Integer division truncates the rate: 44100 shows as "44 kHz" and 22050 as
					// "22 kHz".
					e.DisplayText = string.Format("{0} kHz", (intVal / 1000));
				}
			}
			// file type pcm/wav
			else if (e.Column == colFileType)
			{
				intVal = 0;
				if (UInt32.TryParse(e.Value.ToString(), out intVal) == true)
				{
					// A value with no PreAudioFileType member prints as its bare number, because
					// enum ToString falls back to the numeric value.
					e.DisplayText = ((PreAudioFileType)intVal).ToString();
				}
			}
			// sizes
			else if (e.Column == colSize)
			{
				intValInt = 0;
				if (int.TryParse(e.Value.ToString(), out intValInt) == true)
				{
					// Sizes above int.MaxValue fail int.TryParse and keep the default text.
					e.DisplayText = FormatHelper.GetFileSizeString(intValInt);
				}
			}
		}

		/// <summary>
		/// Handle losing focus in the file list control
		/// send any updates back
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridLibrary_Leave(object sender, EventArgs e)
		{
			// Leaving the grid commits any pending cell edit, the same as an explicit Save.
			SaveInternal();
		}

		/// <summary>
		/// Provides Keyboard data entry to library grid
		/// Allowing DEL to remove and F2 to rename
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_KeyDown(object sender, KeyEventArgs e)
		{
			// F2 for renaming the current item
			if (e.KeyCode == Keys.F2)
			{
				RenameSelectedFile();
				return;
			}
			// Removing the current Items
			if (e.KeyCode == Keys.Delete)
			{
				RemoveSelectedFiles();
				return;
			}
		}

		/// <summary>
		/// Handles custom drawing of the row indicator
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
		{
			DataRow row = this.gridViewLibrary.GetDataRow(e.RowHandle);

			if (row != null)
			{
				// check status
				uint status = 0;
				// The parsed status is not used yet. Row colours come from the format conditions
				// on colStatus.
				if (uint.TryParse(row["FileStatus"].ToString(), out status) == true)
				{
				}
			}
		}

		/// <summary>
		/// Update embedded player with current file
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			// A negative handle, such as -1 set by LoadData, yields no DataRow, so the player
			// keeps its current file.
			DataRow row = this.gridViewLibrary.GetDataRow(e.FocusedRowHandle);

			// load/play file
			if (row != null && row is DSPreAudio.PreAudioLibraryRow)
			{
				// build path to file
				string filePath = Path.Combine(_parentControl.Config.LibRootPath, _parentControl.Config.FilesDirName);
				filePath = Path.Combine(filePath, ((DSPreAudio.PreAudioLibraryRow)row).FileName);

				// pass file path to player
				// pass Index to player
				_player.LoadFile(filePath, ((DSPreAudio.PreAudioLibraryRow)row).LinkName);
				return;
			}
		}


		/// <summary>
		/// Used to rename selected file
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_DoubleClick(object sender, EventArgs e)
		{
			// check if click was on a row for the linkname column
			// if so rename file
			if (gridViewLibrary.CalcHitInfo(gridLibrary.PointToClient(Control.MousePosition)).InRowCell)
			{
				// This compares the column's Name string, so renaming colLinkName in the designer
				// disables double-click rename.
				if (gridViewLibrary.FocusedColumn.Name == "colLinkName")
				{
					RenameSelectedFile();
				}
			}
		}

		/// <summary>
		/// Used to handle keyboard input related to the 
		/// library grid. Copy and Paste facilities
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridLibrary_KeyDown(object sender, KeyEventArgs e)
		{
			// copy/paste audio between library and hardware
			// paste from disk files into current position in library
			if (e.Control == true && e.KeyCode == Keys.V)
			{
				HandleCopyPasteDragFiles(GetFilesFromClipboard());
				return;
			}
			// copy from library into hardware at current location
			if (e.Control == true && e.KeyCode == Keys.C)
			{
				// get keys of the selected library files
				List<Guid> items = GetSelectedKeys();

				// create data object holding the keys
				DataFormats.Format format = DataFormats.GetFormat("FileKeys");
				// The keys travel under the custom "FileKeys" format, so only code that asks for
				// that format can read them.
				DataObject copyDeposit = new DataObject();
				copyDeposit.SetData(format.Name, items);

				// Without the copy flag, the clipboard data is not kept once the application
				// exits.
				Clipboard.SetDataObject(copyDeposit);

				// suppress window beep like a list box would...
				e.Handled = true;
				return;
			}
		}

		/// <summary>
		/// Helper method used by copy/paste ops to take clipboard
		/// files from filesystem into library
		/// </summary>
		/// <returns>File List as string array</returns>
		private string[] GetFilesFromClipboard()
		{
			// get raw file paths from clipboard
			string[] files = new string[0];
			// GetFileDropList returns an empty collection when the clipboard holds no file list,
			// so plain text pastes import nothing.
			StringCollection items = Clipboard.GetFileDropList();

			// if thers files to take from clipboard then take them
			if (items.Count > 0)
			{
				files = new string[items.Count];
				items.CopyTo(files, 0);
			}

			// return files
			return files;
		}

		/// <summary>
		/// Command for removing file from bar
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmdBarRemoveFile_ItemClick(object sender, ItemClickEventArgs e)
		{
			RemoveSelectedFiles();
		}

		/// <summary>
		/// Command for renaming a file from the popup menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmdBarRenameFile_ItemClick(object sender, ItemClickEventArgs e)
		{
			RenameSelectedFile();
		}

		/// <summary>
		/// Handles popup menus and mouse rightclick selection changes
		/// across audio source grids
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridViewLibrary_MouseUp(object sender, MouseEventArgs e)
		{
			// get mouse position
			Point mousePos = Control.MousePosition;

			// determine click coordinates
			if (e.Button == MouseButtons.Right)
			{
				// determine mouse location on grid
				GridHitInfo info = gridViewLibrary.CalcHitInfo(new Point(e.X, e.Y));

				// A right click outside a data row gives no DataRow, so no menu opens and the
				// stored hit info stays as it was.
				DataRow row = this.gridViewLibrary.GetDataRow(info.RowHandle);
				if (row != null)
				{
					// store hit information
					_gridGlobalDownHitInfo = info;

					// show popup
					ShowGridPopupMenu(mousePos);
				}
			}
		}
		#endregion Events

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryGridCtrl));
			DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
			DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition2 = new DevExpress.XtraGrid.StyleFormatCondition();
			this.colStatus = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridLibrary = new DevExpress.XtraGrid.GridControl();
			this.gridViewLibrary = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colLinkName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colFileType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSamples = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colBits = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colLength = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSize = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colPCMSize = new DevExpress.XtraGrid.Columns.GridColumn();
			this.toolTipController = new DevExpress.Utils.ToolTipController();
			this.panelBottom = new DevExpress.XtraEditors.PanelControl();
			this.groupControlLibrary = new DevExpress.XtraEditors.GroupControl();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.labelFileCount = new DevExpress.XtraEditors.LabelControl();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.panelTop = new DevExpress.XtraEditors.PanelControl();
			this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.bar2 = new DevExpress.XtraBars.Bar();
			this.bar3 = new DevExpress.XtraBars.Bar();
			this.cmdBarRemoveFile = new DevExpress.XtraBars.BarButtonItem();
			this.cmdBarRenameFile = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.gridLibrary)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewLibrary)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
			this.panelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlLibrary)).BeginInit();
			this.groupControlLibrary.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
			this.panelControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			this.SuspendLayout();
			// 
			// colStatus
			// 
			resources.ApplyResources(this.colStatus, "colStatus");
			this.colStatus.FieldName = "FileStatus";
			this.colStatus.Name = "colStatus";
			this.colStatus.OptionsColumn.AllowMove = false;
			// 
			// gridLibrary
			// 
			resources.ApplyResources(this.gridLibrary, "gridLibrary");
			this.gridLibrary.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.gridLibrary.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridLibrary.MainView = this.gridViewLibrary;
			this.gridLibrary.Name = "gridLibrary";
			this.gridLibrary.ToolTipController = this.toolTipController;
			this.gridLibrary.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this.gridViewLibrary});
			this.gridLibrary.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridLibrary_DragDrop);
			this.gridLibrary.DragEnter += new System.Windows.Forms.DragEventHandler(this.gridLibrary_DragEnter);
			this.gridLibrary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridLibrary_KeyDown);
			this.gridLibrary.Leave += new System.EventHandler(this.gridLibrary_Leave);
			// 
			// gridViewLibrary
			// 
			this.gridViewLibrary.Appearance.SelectedRow.BorderColor = ((System.Drawing.Color)(resources.GetObject("gridViewLibrary.Appearance.SelectedRow.BorderColor")));
			this.gridViewLibrary.Appearance.SelectedRow.ForeColor = ((System.Drawing.Color)(resources.GetObject("gridViewLibrary.Appearance.SelectedRow.ForeColor")));
			this.gridViewLibrary.Appearance.SelectedRow.Options.UseBorderColor = true;
			this.gridViewLibrary.Appearance.SelectedRow.Options.UseForeColor = true;
			this.gridViewLibrary.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
				this.colLinkName,
				this.colFileType,
				this.colSamples,
				this.colBits,
				this.colLength,
				this.colStatus,
				this.colSize,
				this.colPCMSize});
			styleFormatCondition1.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("resource.BackColor")));
			styleFormatCondition1.Appearance.Options.UseBackColor = true;
			styleFormatCondition1.ApplyToRow = true;
			styleFormatCondition1.Column = this.colStatus;
			styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
			styleFormatCondition1.Value1 = "11";
			styleFormatCondition2.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("resource.BackColor1")));
			styleFormatCondition2.Appearance.Options.UseBackColor = true;
			styleFormatCondition2.ApplyToRow = true;
			styleFormatCondition2.Column = this.colStatus;
			styleFormatCondition2.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
			styleFormatCondition2.Value1 = 12;
			this.gridViewLibrary.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
				styleFormatCondition1,
				styleFormatCondition2});
			this.gridViewLibrary.GridControl = this.gridLibrary;
			this.gridViewLibrary.Name = "gridViewLibrary";
			this.gridViewLibrary.OptionsCustomization.AllowRowSizing = true;
			this.gridViewLibrary.OptionsSelection.MultiSelect = true;
			this.gridViewLibrary.OptionsView.ShowGroupedColumns = true;
			this.gridViewLibrary.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.gridViewLibrary_CustomDrawRowIndicator);
			this.gridViewLibrary.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewLibrary_FocusedRowChanged);
			this.gridViewLibrary.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gridViewLibrary_CustomColumnDisplayText);
			this.gridViewLibrary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridViewLibrary_KeyDown);
			this.gridViewLibrary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridViewLibrary_MouseDown);
			this.gridViewLibrary.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridViewLibrary_MouseUp);
			this.gridViewLibrary.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridViewLibrary_MouseMove);
			this.gridViewLibrary.DoubleClick += new System.EventHandler(this.gridViewLibrary_DoubleClick);
			// 
			// colLinkName
			// 
			resources.ApplyResources(this.colLinkName, "colLinkName");
			this.colLinkName.FieldName = "LinkName";
			this.colLinkName.Name = "colLinkName";
			this.colLinkName.OptionsColumn.AllowEdit = false;
			this.colLinkName.OptionsColumn.AllowMove = false;
			// 
			// colFileType
			// 
			resources.ApplyResources(this.colFileType, "colFileType");
			this.colFileType.FieldName = "FileType";
			this.colFileType.Name = "colFileType";
			this.colFileType.OptionsColumn.AllowEdit = false;
			this.colFileType.OptionsColumn.AllowFocus = false;
			this.colFileType.OptionsColumn.AllowMove = false;
			// 
			// colSamples
			// 
			resources.ApplyResources(this.colSamples, "colSamples");
			this.colSamples.FieldName = "SampleRate";
			this.colSamples.Name = "colSamples";
			this.colSamples.OptionsColumn.AllowEdit = false;
			this.colSamples.OptionsColumn.AllowFocus = false;
			this.colSamples.OptionsColumn.AllowMove = false;
			// 
			// colBits
			// 
			resources.ApplyResources(this.colBits, "colBits");
			this.colBits.FieldName = "Bits";
			this.colBits.Name = "colBits";
			this.colBits.OptionsColumn.AllowEdit = false;
			this.colBits.OptionsColumn.AllowFocus = false;
			this.colBits.OptionsColumn.AllowMove = false;
			// 
			// colLength
			// 
			resources.ApplyResources(this.colLength, "colLength");
			this.colLength.FieldName = "Length";
			this.colLength.Name = "colLength";
			this.colLength.OptionsColumn.AllowEdit = false;
			this.colLength.OptionsColumn.AllowFocus = false;
			this.colLength.OptionsColumn.AllowMove = false;
			// 
			// colSize
			// 
			resources.ApplyResources(this.colSize, "colSize");
			this.colSize.FieldName = "Size";
			this.colSize.Name = "colSize";
			this.colSize.OptionsColumn.AllowEdit = false;
			this.colSize.OptionsColumn.AllowMove = false;
			// 
			// colPCMSize
			// 
			resources.ApplyResources(this.colPCMSize, "colPCMSize");
			this.colPCMSize.FieldName = "PCMSize";
			this.colPCMSize.Name = "colPCMSize";
			this.colPCMSize.OptionsColumn.AllowMove = false;
			// 
			// toolTipController
			// 
			this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
			// 
			// panelBottom
			// 
			this.panelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelBottom.Controls.Add(this.groupControlLibrary);
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.Name = "panelBottom";
			// 
			// groupControlLibrary
			// 
			this.groupControlLibrary.Controls.Add(this.panelControl1);
			this.groupControlLibrary.Controls.Add(this.labelFileCount);
			resources.ApplyResources(this.groupControlLibrary, "groupControlLibrary");
			this.groupControlLibrary.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.groupControlLibrary.LookAndFeel.UseDefaultLookAndFeel = false;
			this.groupControlLibrary.Name = "groupControlLibrary";
			// 
			// panelControl1
			// 
			this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Name = "panelControl1";
			// 
			// labelFileCount
			// 
			resources.ApplyResources(this.labelFileCount, "labelFileCount");
			this.labelFileCount.Name = "labelFileCount";
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
			// 
			// panelTop
			// 
			this.panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.panelTop.LookAndFeel.UseDefaultLookAndFeel = false;
			this.panelTop.Name = "panelTop";
			// 
			// panelControl2
			// 
			this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl2.Controls.Add(this.gridLibrary);
			resources.ApplyResources(this.panelControl2, "panelControl2");
			this.panelControl2.Name = "panelControl2";
			// 
			// barManager
			// 
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				this.bar1,
				this.bar2,
				this.bar3});
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.cmdBarRemoveFile,
				this.cmdBarRenameFile});
			this.barManager.MainMenu = this.bar2;
			this.barManager.MaxItemId = 2;
			this.barManager.StatusBar = this.bar3;
			// 
			// bar1
			// 
			this.bar1.BarName = "Tools";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 1;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			resources.ApplyResources(this.bar1, "bar1");
			this.bar1.Visible = false;
			// 
			// bar2
			// 
			this.bar2.BarName = "Main menu";
			this.bar2.DockCol = 0;
			this.bar2.DockRow = 0;
			this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar2.OptionsBar.MultiLine = true;
			this.bar2.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.bar2, "bar2");
			this.bar2.Visible = false;
			// 
			// bar3
			// 
			this.bar3.BarName = "Status bar";
			this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.bar3.DockCol = 0;
			this.bar3.DockRow = 0;
			this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.bar3.OptionsBar.AllowQuickCustomization = false;
			this.bar3.OptionsBar.DrawDragBorder = false;
			this.bar3.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.bar3, "bar3");
			this.bar3.Visible = false;
			// 
			// cmdBarRemoveFile
			// 
			resources.ApplyResources(this.cmdBarRemoveFile, "cmdBarRemoveFile");
			this.cmdBarRemoveFile.Id = 0;
			this.cmdBarRemoveFile.Name = "cmdBarRemoveFile";
			// 
			// cmdBarRenameFile
			// 
			resources.ApplyResources(this.cmdBarRenameFile, "cmdBarRenameFile");
			this.cmdBarRenameFile.Id = 1;
			this.cmdBarRenameFile.Name = "cmdBarRenameFile";
			// 
			// LibraryGridCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl2);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.Name = "LibraryGridCtrl";
			((System.ComponentModel.ISupportInitialize)(this.gridLibrary)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewLibrary)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
			this.panelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlLibrary)).EndInit();
			this.groupControlLibrary.ResumeLayout(false);
			this.groupControlLibrary.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
			this.panelControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
