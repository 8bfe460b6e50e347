/*
 * Shows a table of playlists in a grid, tells listeners which playlist was picked and what status
 * the selected one has, and passes remove and export commands on to a parent control. LoadData
 * prepares and filters the table, binds it, then refreshes the footer count and raises the status
 * event. A right-click on a data row stores its hit info and opens a popup menu. The remove
 * command later reads that stored row, while export uses the current selection. Tooltips and
 * custom display text turn the numeric status, card type, size and length values into readable
 * strings.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.PreAudioClient.Data;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.MultiLanguage;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using log4net;

#endregion

namespace Lanbevel.Communication.PreAudioClient.Controls {
	public class PlaylistGridCtrl : XtraUserControl {
		#region "Delegates / Events"

		/// <summary>
		/// Raised on double-click with the key of the first selected row.
		/// </summary>
		public delegate void PlaylistSelectedHandler(object sender, Guid playlistKey);
		public event PlaylistSelectedHandler OnPlaylistSelected;

		/// <summary>
		/// Raised with the selected row's Details.Status after LoadData and whenever the focused
		/// row changes; nothing is raised when no row is selected.
		/// </summary>
		public delegate void PlaylistStatusChangedHandler(object sender, PlaylistStatus status);
		public event PlaylistStatusChangedHandler OnPlaylistStatusChanged;

		#endregion

		#region "Properties"

		#region "ParentControl"
		/// <summary>
		/// Must be set before either popup command runs, because both handlers call it without
		/// checking for null.
		/// </summary>
		internal IParentControl ParentControl {
			get {
				return _parentControl;
			}
			set {
				_parentControl = value;
			}
		}
		#endregion

		#endregion

		#region "Members"
		/// <summary>
		/// Hit info from the last right-click that landed on a data row; the remove command uses
		/// its row handle, so it removes the clicked row rather than the selection.
		/// </summary>
		GridHitInfo _gridGlobalDownHitInfo;
		IParentControl _parentControl;
		/// <summary>
		/// Filled once by LoadStatusMessages during Init and read by GetMessageForStatus for
		/// tooltips.
		/// </summary>
		Dictionary<PlaylistStatus, string> _playlistMessages;
		/// <summary>
		/// Set by LoadData; UpdateFooterInfo reads it, so the footer can only be refreshed after a
		/// table has been loaded.
		/// </summary>
		DSPreAudio.PreAudioPlaylistDataTable _playlists;

		readonly static ILog Logger = LogManager.GetLogger("Communication");
		#endregion

		#region "Designer members"
		IContainer components;
		GridControl gridPlaylist;
		GridView gridViewPlaylist;
		PanelControl panelTop;
		PanelControl panelBottom;
		GridColumn colName;
		GridColumn colDescription;
		BarManager barManager;
		Bar bar1;
		Bar bar2;
		Bar bar3;
		BarDockControl barDockControlTop;
		BarDockControl barDockControlBottom;
		BarDockControl barDockControlLeft;
		BarDockControl barDockControlRight;
		ToolTipController toolTipController;
		GridColumn colStatus;
		GridColumn colCardType;
		BarButtonItem cmdBarRemovePlaylist;
		GridColumn colKey;
		GroupControl groupControlPlaylist;
		PanelControl panelControl1;
		LabelControl labFileCount;
		GridColumn colTotalDestinationSize;
		GridColumn colFileCount;
		GridColumn colTotalLength;
		RepositoryItemProgressBar repositoryItemProgressBar1;
		BarButtonItem cmdBarExportPlaylist;
		#endregion

		#region "Constructor"

		/// <summary>
		/// InitializeComponent must run first because Init uses the designer fields it creates.
		/// </summary>
		public PlaylistGridCtrl() {

			InitializeComponent();
			Init();
		}

		/// <summary>
		/// Details are loaded before any filtering and binding; CheckPlaylists runs last so the
		/// footer count and the status event see the bound, filtered table.
		/// </summary>
		public void LoadData(DSPreAudio.PreAudioPlaylistDataTable table, Guid rootNodeKey) {
			table.LoadDetails();

			// Any exception from setting this row filter is ignored, and loading continues with
			// the view as it was.
			try {
				table.DefaultView.RowFilter = "IsOrgaNode = false";
			} catch (Exception) {
				// Nothing to do here...
			}

			table.SetParentKeyFilter(rootNodeKey);

			_playlists = table;

			gridPlaylist.DataSource = table;
			CheckPlaylists();
		}

		/// <summary>
		/// Passes Guid.Empty as the root node key.
		/// </summary>
		public void LoadData(DSPreAudio.PreAudioPlaylistDataTable table) {
			LoadData(table, Guid.Empty);
		}

		/// <summary>
		/// Commits the row being edited to the bound table.
		/// </summary>
		public void Save() {
			SaveInternal();
		}

		/// <summary>
		/// Reads the Key column of each selected row handle; handles without a data row are
		/// skipped, an empty selection gives an empty list, and a Key that is not a GUID string
		/// makes the Guid constructor throw.
		/// </summary>
		public List<Guid> GetSelectedKeys() {
			List<Guid> colKeys = new List<Guid>();
			int[] selectedRows = gridViewPlaylist.GetSelectedRows();
			DataRow row = null;
			foreach (int i in selectedRows) {
				row = gridViewPlaylist.GetDataRow(i);
				if (row != null)
					colKeys.Add(new Guid(row["Key"].ToString()));
			}
			return colKeys;
		}

		/// <summary>
		/// Returns only the first selected row, and only if it is a typed playlist row; otherwise
		/// it returns null.
		/// </summary>
		DSPreAudio.PreAudioPlaylistRow GetSelectedPlaylist() {
			int[] selectedRows = gridViewPlaylist.GetSelectedRows();
			// Nullpointer exception otherwise....
			if (selectedRows.Length > 0) {
				DataRow row = gridViewPlaylist.GetDataRow(selectedRows[0]);
				if (row != null && row is DSPreAudio.PreAudioPlaylistRow) {
					return ((DSPreAudio.PreAudioPlaylistRow)row);
				}
			}
			return null;
		}

		/// <summary>
		/// Saves the current layout
		/// </summary>
		/// <param name="toFile">The path and filename of the XML file</param>
		public void SaveLayout(string toFile) {
			gridViewPlaylist.SaveLayoutToXml(toFile);
		}

		/// <summary>
		/// Loads the saved grid layout from XML file
		/// </summary>
		/// <param name="fromFile">The path and filename of the XML file</param>
		public void RestoreLayoutFromFile(string fromFile) {
			// If the file does not exist, the current layout is left unchanged.
			if (File.Exists(fromFile)) {
				gridViewPlaylist.RestoreLayoutFromXml(fromFile);
			}
		}

		#endregion

		#region "General"

		#region "Init"

		void Init() {
			MultiLang.Translate(this);
			gridPlaylist.AllowDrop = true;
			// The handler reports zero relations, so master rows never offer detail views.
			gridViewPlaylist.MasterRowGetRelationCount += gridViewLibrary_MasterRowGetRelationCount;
			_playlistMessages = new Dictionary<PlaylistStatus, string>();
			InitCoumnEditors();
			// Must come after the dictionary is created on the line above it, and before any
			// tooltip lookup.
			LoadStatusMessages();
			InitPopupMenu();

			toolTipController.Rounded = true;
			toolTipController.ShowBeak = true;

			bar1.Text = MultiLang.Text("PlaylistGridCtrl.bar1.Text");
			bar2.Text = MultiLang.Text("PlaylistGridCtrl.bar2.Text");
			bar3.Text = MultiLang.Text("PlaylistGridCtrl.bar3.Text");
			cmdBarExportPlaylist.Caption = MultiLang.Text("PlaylistGridCtrl.cmdBarExportPlaylist.Caption");
			cmdBarRemovePlaylist.Caption = MultiLang.Text("PlaylistGridCtrl.cmdBarRemovePlaylist.Caption");
			colCardType.Caption = MultiLang.Text("PlaylistGridCtrl.colCardType.Caption");
			colDescription.Caption = MultiLang.Text("PlaylistGridCtrl.colDescription.Caption");
			colFileCount.Caption = MultiLang.Text("PlaylistGridCtrl.colFileCount.Caption");
			colKey.Caption = MultiLang.Text("PlaylistGridCtrl.colKey.Caption");
			colName.Caption = MultiLang.Text("PlaylistGridCtrl.colName.Caption");
			colStatus.Caption = MultiLang.Text("PlaylistGridCtrl.colStatus.Caption");
			colTotalDestinationSize.Caption = MultiLang.Text("PlaylistGridCtrl.colTotalDestinationSize.Caption");
			colTotalLength.Caption = MultiLang.Text("PlaylistGridCtrl.colTotalLength.Caption");
			groupControlPlaylist.Text = MultiLang.Text("PlaylistGridCtrl.groupControlPlaylist.Text");
			labFileCount.Text = MultiLang.Text("PlaylistGridCtrl.labFileCount.Text");
		}

		#endregion

		#region "InitCoumnEditors"

		void InitCoumnEditors() {
		}

		#endregion

		#region "LoadStatusMessages"

		/// <summary>
		/// Add throws on a duplicate key, so this may run only once per instance; None and OK map
		/// to empty text.
		/// </summary>
		void LoadStatusMessages() {
			_playlistMessages.Add(PlaylistStatus.None, string.Empty);
			_playlistMessages.Add(PlaylistStatus.OK, string.Empty);
			_playlistMessages.Add(PlaylistStatus.NoLinkFiles, MultiLang.Text("LinklistGridCtrl.Text.Status.NoLinkFiles"));
			_playlistMessages.Add(PlaylistStatus.ErrorInFiles, MultiLang.Text("LinklistGridCtrl.Text.Status.ErrorInFiles"));
			_playlistMessages.Add(PlaylistStatus.SizeToBig, MultiLang.Text("LinklistGridCtrl.Text.Status.SizeToBig"));
			_playlistMessages.Add(PlaylistStatus.TooManyFiles, MultiLang.Text("LinklistGridCtrl.Text.Status.TooManyFiles"));
		}

		#endregion

		#region "InitPopupMenu"

		void InitPopupMenu() {
			cmdBarRemovePlaylist.ItemClick += cmdBarRemovePlaylist_ItemClick;
			cmdBarExportPlaylist.ItemClick += cmdBarExportPlaylist_ItemClick;
		}

		#endregion

		#endregion

		#region "Helper"

		/// <summary>
		/// Covers status values with no dictionary entry.
		/// </summary>
		string GetMessageForStatus(PlaylistStatus status) {
			if (_playlistMessages.ContainsKey(status))
				return _playlistMessages[status];
			return "Unknown Status";
		}

		void CheckPlaylists() {
			UpdateFooterInfo();
			FireOnPlaylistStatusChanged();
		}

		/// <summary>
		/// Builds a new menu on each call; mousePosition is in screen coordinates.
		/// </summary>
		void ShowGridPopupMenu(Point mousePosition) {
			PopupMenu popupMenu = new PopupMenu { Manager = barManager };
			popupMenu.AddItem(cmdBarRemovePlaylist);
			popupMenu.AddItem(cmdBarExportPlaylist);
			popupMenu.ShowPopup(mousePosition);
		}

		/// <summary>
		/// Clearing the focused column and calling UpdateCurrentRow posts pending cell edits to the
		/// table; wrapping this in BeginUpdate/EndUpdate keeps the view from redrawing between
		/// steps.
		/// </summary>
		void SaveInternal() {
			Logger.Debug("PreAudioClient :: PlaylistGridCtrl : SaveInternal()");
			gridViewPlaylist.FocusedColumn = null;
			gridViewPlaylist.BeginUpdate();
			gridViewPlaylist.UpdateCurrentRow();
			gridViewPlaylist.EndUpdate();
		}

		void UpdateFooterInfo() {
			// The count is that of the filtered DefaultView; for example, 12 visible rows give the
			// localized label followed by ": 12".
			labFileCount.Text = string.Format("{0}: {1}", MultiLang.Text("PlaylistGridCtrl.TextFileCount"), _playlists.DefaultView.Count);
		}

		void FireOnPlaylistSelected(Guid playlistKey) {
			if (OnPlaylistSelected != null)
				OnPlaylistSelected(this, playlistKey);
		}

		/// <summary>
		/// The status is read from the selected row, which may differ from the focused row while
		/// several rows are selected.
		/// </summary>
		void FireOnPlaylistStatusChanged() {
			if (OnPlaylistStatusChanged != null) {
				DSPreAudio.PreAudioPlaylistRow row = GetSelectedPlaylist();
				if (row != null) {
					OnPlaylistStatusChanged(this, ((DSPreAudio.PreAudioPlaylistRow)row).Details.Status);
				}
			}
		}

		#endregion

		#region "Events"

		#region "Popupmenu commands"

		void cmdBarRemovePlaylist_ItemClick(object sender, ItemClickEventArgs e) {
			if (_gridGlobalDownHitInfo != null) {
				DataRow row = gridViewPlaylist.GetDataRow(_gridGlobalDownHitInfo.RowHandle);
				if (row != null) {
					_parentControl.RemovePlaylist(new Guid(row["Key"].ToString()));
				}
			}
		}

		/// <summary>
		/// Passes all selected keys, which may be several or none.
		/// </summary>
		void cmdBarExportPlaylist_ItemClick(object sender, ItemClickEventArgs e) {
			_parentControl.ExportPlaylist(GetSelectedKeys());
		}

		#endregion

		#region "Grid V"

		void gridViewLibrary_MasterRowGetRelationCount(object sender, MasterRowGetRelationCountEventArgs e) {
			e.RelationCount = 0;
		}

		/// <summary>
		/// Display tool tips on grid cells (only for status coloumn yet)
		/// </summary>
		void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e) {
			ToolTipControlInfo info = null;
			GridView view = gridPlaylist.GetViewAt(e.ControlMousePosition) as GridView;
			if (view == null) return;
			GridHitInfo gridHitInfo = view.CalcHitInfo(e.ControlMousePosition);
			if (gridHitInfo.HitTest == GridHitTest.RowCell) {
				// The key combines the hit test and the row handle, for example "RowCell5", so the
				// tooltip changes when the mouse moves to another row.
				object key = gridHitInfo.HitTest.ToString() + gridHitInfo.RowHandle.ToString();
				int status = 0;
				object statusValue = gridViewPlaylist.GetRowCellValue(gridHitInfo.RowHandle, colStatus);
				if (statusValue != null) {
					// A value that fails to parse leaves status at 0, so values 0 and 1 and bad
					// values get no tooltip.
					int.TryParse(statusValue.ToString(), out status);
					if (status > 1) {
						string text = GetMessageForStatus((PlaylistStatus)status);
						info = new ToolTipControlInfo(key, text);
						e.Info = info;
					}
				}
			}
		}

		void gridViewLibrary_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e) {

			int cellValue = 0;
			// Each value is parsed as Int32; when parsing fails, the grid's default text is kept.
			if (e.Column == colCardType) {
				cellValue = 0;
				if (Int32.TryParse(e.Value.ToString(), out cellValue)) {
					// The number is cast to PreAudioCardType, and the CardItem's ToString becomes
					// the shown text.
					CardItem item = new CardItem((PreAudioCardType)cellValue);
					e.DisplayText = item.ToString();
				}
			} else if (e.Column == colTotalDestinationSize) {
				if (Int32.TryParse(e.Value.ToString(), out cellValue)) {
					e.DisplayText = FormatHelper.GetFileSizeString(cellValue);
				}
			} else if (e.Column == colTotalLength) {
				if (Int32.TryParse(e.Value.ToString(), out cellValue)) {
					e.DisplayText = FormatHelper.GetPlaytimeString(cellValue);
				}
			}
		}

		/// <summary>
		/// Leaving the grid commits pending edits in the same way as Save.
		/// </summary>
		void gridPlaylist_Leave(object sender, EventArgs e) {
			SaveInternal();
		}

		/// <summary>
		/// Does nothing when no row is selected.
		/// </summary>
		void gridViewPlaylist_DoubleClick(object sender, EventArgs e) {
			List<Guid> keys = GetSelectedKeys();
			if (keys.Count > 0)
				FireOnPlaylistSelected(keys[0]);
		}

		void gridViewPlaylist_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
			FireOnPlaylistStatusChanged();
		}


		void gridViewLibrary_MouseUp(object sender, MouseEventArgs e) {
			// The popup position is taken in screen coordinates, while the hit test below uses the
			// view-relative e.X and e.Y.
			Point mousePosition = Control.MousePosition;

			if (e.Button == MouseButtons.Right) {
				GridHitInfo hitInfo = gridViewPlaylist.CalcHitInfo(new Point(e.X, e.Y));
				DataRow row = gridViewPlaylist.GetDataRow(hitInfo.RowHandle);
				// Clicks on empty space or on rows without a data row neither replace the stored
				// hit info nor show the menu.
				if (row != null) {
					_gridGlobalDownHitInfo = hitInfo;
					ShowGridPopupMenu(mousePosition);
				}
			}
		}

		#endregion
		#endregion

		#region "Designer"

		/// <summary>
		/// Disposes designer components only when called from Dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Format conditions colour a whole row by Status: one back colour for a value equal to 2,
		/// another for 3 and above, which matches the statuses that get tooltips.
		/// </summary>
		void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PlaylistGridCtrl));
			StyleFormatCondition styleFormatCondition1 = new StyleFormatCondition();
			StyleFormatCondition styleFormatCondition2 = new StyleFormatCondition();
			colStatus = new GridColumn();
			gridPlaylist = new GridControl();
			gridViewPlaylist = new GridView();
			colName = new GridColumn();
			colDescription = new GridColumn();
			colCardType = new GridColumn();
			colKey = new GridColumn();
			colTotalDestinationSize = new GridColumn();
			colFileCount = new GridColumn();
			colTotalLength = new GridColumn();
			repositoryItemProgressBar1 = new RepositoryItemProgressBar();
			toolTipController = new ToolTipController();
			panelTop = new PanelControl();
			panelBottom = new PanelControl();
			groupControlPlaylist = new GroupControl();
			panelControl1 = new PanelControl();
			labFileCount = new LabelControl();
			barDockControlTop = new BarDockControl();
			barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			barDockControlRight = new BarDockControl();
			barManager = new BarManager();
			bar1 = new Bar();
			bar2 = new Bar();
			bar3 = new Bar();
			cmdBarRemovePlaylist = new BarButtonItem();
			cmdBarExportPlaylist = new BarButtonItem();
			((ISupportInitialize)gridPlaylist).BeginInit();
			((ISupportInitialize)gridViewPlaylist).BeginInit();
			((ISupportInitialize)repositoryItemProgressBar1).BeginInit();
			((ISupportInitialize)panelTop).BeginInit();
			((ISupportInitialize)panelBottom).BeginInit();
			panelBottom.SuspendLayout();
			((ISupportInitialize)groupControlPlaylist).BeginInit();
			groupControlPlaylist.SuspendLayout();
			((ISupportInitialize)panelControl1).BeginInit();
			((ISupportInitialize)barManager).BeginInit();
			SuspendLayout();
			// colStatus
			resources.ApplyResources(colStatus, "colStatus");
			colStatus.FieldName = "Status";
			colStatus.Name = "colStatus";
			colStatus.OptionsColumn.AllowEdit = false;
			colStatus.OptionsColumn.AllowFocus = false;
			// gridPlaylist
			resources.ApplyResources(gridPlaylist, "gridPlaylist");
			gridPlaylist.MainView = gridViewPlaylist;
			gridPlaylist.Name = "gridPlaylist";
			gridPlaylist.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemProgressBar1 });
			gridPlaylist.ToolTipController = toolTipController;
			gridPlaylist.ViewCollection.AddRange(new BaseView[] { gridViewPlaylist });
			gridPlaylist.Leave += gridPlaylist_Leave;
			// gridViewPlaylist
			gridViewPlaylist.ActiveFilterEnabled = false;
			gridViewPlaylist.Columns.AddRange(new GridColumn[] { colName, colDescription, colCardType, colKey, colTotalDestinationSize, colFileCount, colTotalLength, colStatus });
			styleFormatCondition1.Appearance.BackColor = (Color)resources.GetObject("resource.BackColor");
			styleFormatCondition1.Appearance.Options.UseBackColor = true;
			styleFormatCondition1.ApplyToRow = true;
			styleFormatCondition1.Column = colStatus;
			styleFormatCondition1.Condition = FormatConditionEnum.Equal;
			styleFormatCondition1.Value1 = 2;
			styleFormatCondition2.Appearance.BackColor = (Color)resources.GetObject("resource.BackColor1");
			styleFormatCondition2.Appearance.Options.UseBackColor = true;
			styleFormatCondition2.ApplyToRow = true;
			styleFormatCondition2.Column = colStatus;
			styleFormatCondition2.Condition = FormatConditionEnum.GreaterOrEqual;
			styleFormatCondition2.Value1 = 3;
			gridViewPlaylist.FormatConditions.AddRange(new StyleFormatCondition[] { styleFormatCondition1, styleFormatCondition2 });
			gridViewPlaylist.GridControl = gridPlaylist;
			gridViewPlaylist.Name = "gridViewPlaylist";
			gridViewPlaylist.FocusedRowChanged += gridViewPlaylist_FocusedRowChanged;
			gridViewPlaylist.CustomColumnDisplayText += gridViewLibrary_CustomColumnDisplayText;
			gridViewPlaylist.MouseUp += gridViewLibrary_MouseUp;
			gridViewPlaylist.DoubleClick += gridViewPlaylist_DoubleClick;
			// colName
			resources.ApplyResources(colName, "colName");
			colName.FieldName = "Name";
			colName.Name = "colName";
			colName.OptionsColumn.AllowEdit = false;
			// colDescription
			resources.ApplyResources(colDescription, "colDescription");
			colDescription.FieldName = "Description";
			colDescription.Name = "colDescription";
			// colCardType
			resources.ApplyResources(colCardType, "colCardType");
			colCardType.FieldName = "CardType";
			colCardType.Name = "colCardType";
			colCardType.OptionsColumn.AllowEdit = false;
			colCardType.OptionsColumn.AllowFocus = false;
			// colKey
			resources.ApplyResources(colKey, "colKey");
			colKey.FieldName = "Key";
			colKey.Name = "colKey";
			colKey.OptionsColumn.AllowEdit = false;
			colKey.OptionsColumn.AllowFocus = false;
			// colTotalDestinationSize
			resources.ApplyResources(colTotalDestinationSize, "colTotalDestinationSize");
			colTotalDestinationSize.FieldName = "TotalDestinationSize";
			colTotalDestinationSize.Name = "colTotalDestinationSize";
			colTotalDestinationSize.OptionsColumn.AllowEdit = false;
			colTotalDestinationSize.OptionsColumn.AllowFocus = false;
			// colFileCount
			resources.ApplyResources(colFileCount, "colFileCount");
			colFileCount.FieldName = "FileCount";
			colFileCount.Name = "colFileCount";
			colFileCount.OptionsColumn.AllowEdit = false;
			colFileCount.OptionsColumn.AllowFocus = false;
			// colTotalLength
			resources.ApplyResources(colTotalLength, "colTotalLength");
			colTotalLength.FieldName = "TotalLength";
			colTotalLength.Name = "colTotalLength";
			colTotalLength.OptionsColumn.AllowEdit = false;
			colTotalLength.OptionsColumn.AllowFocus = false;
			// repositoryItemProgressBar1
			repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
			// toolTipController
			toolTipController.GetActiveObjectInfo += toolTipController_GetActiveObjectInfo;
			// panelTop
			panelTop.BorderStyle = BorderStyles.NoBorder;
			resources.ApplyResources(panelTop, "panelTop");
			panelTop.Name = "panelTop";
			// panelBottom
			panelBottom.BorderStyle = BorderStyles.NoBorder;
			panelBottom.Controls.Add(groupControlPlaylist);
			resources.ApplyResources(panelBottom, "panelBottom");
			panelBottom.Name = "panelBottom";
			// groupControlPlaylist
			groupControlPlaylist.Controls.Add(panelControl1);
			groupControlPlaylist.Controls.Add(labFileCount);
			resources.ApplyResources(groupControlPlaylist, "groupControlPlaylist");
			groupControlPlaylist.Name = "groupControlPlaylist";
			// panelControl1
			panelControl1.BorderStyle = BorderStyles.NoBorder;
			resources.ApplyResources(panelControl1, "panelControl1");
			panelControl1.Name = "panelControl1";
			// labFileCount
			resources.ApplyResources(labFileCount, "labFileCount");
			labFileCount.Name = "labFileCount";
			// barDockControls
			barDockControlTop.CausesValidation = false;
			resources.ApplyResources(barDockControlTop, "barDockControlTop");
			barDockControlBottom.CausesValidation = false;
			resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
			barDockControlLeft.CausesValidation = false;
			resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
			barDockControlRight.CausesValidation = false;
			resources.ApplyResources(barDockControlRight, "barDockControlRight");
			// barManager
			barManager.Bars.AddRange(new Bar[] { bar1, bar2, bar3 });
			barManager.DockControls.Add(barDockControlTop);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barManager.Items.AddRange(new BarItem[] { cmdBarRemovePlaylist, cmdBarExportPlaylist });
			barManager.MainMenu = bar2;
			barManager.MaxItemId = 5;
			barManager.StatusBar = bar3;
			// bar1
			bar1.BarName = "Tools";
			bar1.DockCol = 0;
			bar1.DockRow = 1;
			bar1.DockStyle = BarDockStyle.Top;
			resources.ApplyResources(bar1, "bar1");
			bar1.Visible = false;
			// bar2
			bar2.BarName = "Main menu";
			bar2.DockCol = 0;
			bar2.DockRow = 0;
			bar2.DockStyle = BarDockStyle.Top;
			bar2.OptionsBar.MultiLine = true;
			bar2.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(bar2, "bar2");
			bar2.Visible = false;
			// bar3
			bar3.BarName = "Status bar";
			bar3.CanDockStyle = BarCanDockStyle.Bottom;
			bar3.DockCol = 0;
			bar3.DockRow = 0;
			bar3.DockStyle = BarDockStyle.Bottom;
			bar3.OptionsBar.AllowQuickCustomization = false;
			bar3.OptionsBar.DrawDragBorder = false;
			bar3.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(bar3, "bar3");
			bar3.Visible = false;
			// cmdBarRemovePlaylist
			resources.ApplyResources(cmdBarRemovePlaylist, "cmdBarRemovePlaylist");
			cmdBarRemovePlaylist.Id = 1;
			cmdBarRemovePlaylist.Name = "cmdBarRemovePlaylist";
			// cmdBarExportPlaylist
			resources.ApplyResources(cmdBarExportPlaylist, "cmdBarExportPlaylist");
			cmdBarExportPlaylist.Id = 4;
			cmdBarExportPlaylist.Name = "cmdBarExportPlaylist";
			// PlaylistGridCtrl
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(gridPlaylist);
			Controls.Add(panelBottom);
			Controls.Add(panelTop);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControlTop);
			LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			LookAndFeel.UseDefaultLookAndFeel = false;
			Name = "PlaylistGridCtrl";
			((ISupportInitialize)gridPlaylist).EndInit();
			((ISupportInitialize)gridViewPlaylist).EndInit();
			((ISupportInitialize)repositoryItemProgressBar1).EndInit();
			((ISupportInitialize)panelTop).EndInit();
			((ISupportInitialize)panelBottom).EndInit();
			panelBottom.ResumeLayout(false);
			((ISupportInitialize)groupControlPlaylist).EndInit();
			groupControlPlaylist.ResumeLayout(false);
			groupControlPlaylist.PerformLayout();
			((ISupportInitialize)panelControl1).EndInit();
			((ISupportInitialize)barManager).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
