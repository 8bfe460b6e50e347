/*
 * Handles the station grid's keyboard shortcuts, its editor setup, status-bar and menu state, the
 * network poll, XML save/load/merge of the station list, first activation of the form, and
 * validation of the default first port. The grid KeyDown handler stores the last key and text
 * selection, which ShownEditor and Activated read later to restore the caret. Undo works by
 * copying values back from the _ipLib.StationListOld snapshot, so CopyStationsToStationsOld has to
 * run after every load or merge. Load and save pass the XML through CSCrypto's Decrypt and
 * Encrypt, so the Password and LogonPassword elements are encrypted in the file. Methods that
 * change controls marshal to the UI thread with BeginInvoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using CSCrypto;
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using IPStationConfig.IPStation.Controls;
using log4net;
using Program = CSCrypto.Program;
using ThreadState = System.Threading.ThreadState;
using Timer = System.Windows.Forms.Timer;

namespace IPStationConfig.IPStation
{
	public partial class IPStationConfigForm : XtraForm
	{
		private void gvStations_KeyDown(object sender, KeyEventArgs e)
		{
			// ShownEditor checks this key to tell whether the editor was opened by moving with Up
			// or Down.
			lastKeyCode = e.KeyCode;

			var textEdit = gvStations.ActiveEditor as TextEdit;
			if(textEdit != null)
			{
				// The selection is remembered so it can be put back on the editor of the next row;
				// -1 in both fields means no text editor was active, and ShownEditor and Activated
				// test for that before restoring.
				lastTextEditSelectionStart = textEdit.SelectionStart;
				lastTextEditSelectionLength = textEdit.SelectionLength;
			}
			else
			{
				lastTextEditSelectionStart = -1;
				lastTextEditSelectionLength = -1;
			}

			// undo all changes in current row
			if(e.Modifiers == (Keys.Control | Keys.Shift) && e.KeyCode == Keys.Z)
			{
				// Ctrl+Shift+Z restores every public writable property marked with
				// CheckModifiedAttribute from the old snapshot, matched by property name.
				// Properties without the attribute keep their current values.
				var station = GetStationByRowHandle(gvStations.FocusedRowHandle);
				var stationOld = GetStationOldByRowHandle(gvStations.FocusedRowHandle);

				foreach(PropertyInfo property in station.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty))
				{
					foreach(var attribute in property.GetCustomAttributes(false))
					{
						if(attribute.GetType() == typeof(CheckModifiedAttribute) && property.CanWrite)
						{
							property.SetValue(station, stationOld.GetType().GetProperty(property.Name).GetValue(stationOld, null), null);
						}
					}
				}
				// This suppresses the key so the Z does not reach an open editor as typed text.
				e.SuppressKeyPress = true;
				gvStations.RefreshRow(gvStations.FocusedRowHandle);
			}

			// undo change in current cell
			if(e.Modifiers == (Keys.Control) && e.KeyCode == Keys.Z)
			{
				// Modifiers is compared for equality, so Ctrl+Shift+Z does not also enter this
				// block. The focused column's FieldName must match a Station property name, and
				// only a property marked CheckModified is reverted.
				var station = GetStationByRowHandle(gvStations.FocusedRowHandle);
				var stationOld = GetStationOldByRowHandle(gvStations.FocusedRowHandle);


				var property = station.GetType().GetProperty(gvStations.FocusedColumn.FieldName);

				foreach(var attribute in property.GetCustomAttributes(false))
				{
					if(attribute.GetType() == typeof(CheckModifiedAttribute))
					{
						property.SetValue(station, stationOld.GetType().GetProperty(property.Name).GetValue(stationOld, null), null);
					}
				}
				e.Handled = true;
				e.SuppressKeyPress = true;
				gvStations.RefreshRow(gvStations.FocusedRowHandle);
				// The editor is closed after the refresh so the cell is shown from the restored
				// value.
				gvStations.CloseEditor();
			}

			// Paste in GridView
			if(e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
			{
				// paste
				var clipboardContent = Clipboard.GetText();
				// Carriage returns are removed so CRLF text splits into lines on LF alone.
				clipboardContent = clipboardContent.Replace("\r", "");

				// for now we only allow to copy everything
				var line = clipboardContent.Split('\n')[0];
				var fields = line.Split('\t');

				// The first line must have exactly one more field than there are visible columns,
				// which means it ends in a tab. For example, 5 visible columns need 6
				// tab-separated fields, or nothing is pasted.
				if(fields.GetLength(0) - 1 == gvStations.VisibleColumns.Count)
				{
					// Line l is written to row FocusedRowHandle + l, and field f goes to visible
					// column f.
					var lines = clipboardContent.TrimEnd('\n').Split('\n');

					for(var l = 0; l < lines.GetLength(0); l++)
					{
						try
						{
							// Only the first line's field count is checked. A later line with more
							// fields than columns throws at the extra index, and the empty catch
							// drops only the rest of that line.
							fields = lines[l].Split('\t');
							for(var f = 0; f < fields.GetLength(0); f++)
							{
								// Columns that are not editable, columns that are read-only, and
								// the Password column are skipped.
								if(gvStations.VisibleColumns[f].OptionsColumn.AllowEdit &&
								    gvStations.VisibleColumns[f].OptionsColumn.ReadOnly == false && 
								    gvStations.VisibleColumns[f].FieldName != "Password"
								)
								{
									object value = fields[f];
									// MarkColor text is expected as "R, G, B" in decimal. For
									// example, "255, 0, 0" becomes Color.FromArgb(255, 255, 0,
									// 0).ToArgb() = -65536. If parsing fails, continue skips only
									// this field.
									if(gvStations.VisibleColumns[f].FieldName == "MarkColor")
									{
										// special treatment for "MarkColor" -> change color from string to number
										var rgb = fields[f].Split(',');
										try
										{
											var r = int.Parse(rgb[0].Trim());
											var g = int.Parse(rgb[1].Trim());
											var b = int.Parse(rgb[2].Trim());
											// ReSharper disable PossibleNullReferenceException
											value = Color.FromArgb(255, r, g, b).ToArgb();
										}
										catch
										{
											continue;
										}
									}
									gvStations.SetRowCellValue(l + gvStations.FocusedRowHandle, gvStations.VisibleColumns[f], value);
								}
							}
						}
						catch
						{
						}
					}
				}
			}


			// Copy in GridView
			if(e.Modifiers == Keys.Control && e.KeyCode == Keys.C)
			{
				// Only the focused cell is copied, and its value is read from the Station property
				// named by the column's FieldName.
				var station = GetStationByRowHandle(gvStations.FocusedRowHandle);
				// Copies the focused cell's property as text; a null or empty property value clears
				// the clipboard.
				var cellText = station.GetType().GetProperty(gvStations.FocusedColumn.FieldName).GetValue(station, null)?.ToString();
				if(!string.IsNullOrEmpty(cellText))
				{
					Clipboard.SetText(cellText);
				}
				else
				{
					Clipboard.Clear();
				}
				// The key press is suppressed once the clipboard has been set.
				e.SuppressKeyPress = true;
			}

		}

		/// <summary>
		/// A disabled active editor returns at once, which skips both the boot-mode list and the
		/// selection adjustments.
		/// </summary>
		void gvStations_ShownEditor(object sender, EventArgs e)
		{
			var view = sender as MyBandedGridView;

			var activeEditor = view.ActiveEditor;
			if(activeEditor != null)
			{
				if(activeEditor.Enabled == false)
				{
					return;
				}
			}

			// The auto-filter row has no station behind it, so the dictionary lookup runs only for
			// data rows.
			if(view.IsFilterRow(view.FocusedRowHandle) == false)
			{
				var key = GetDictionaryKey(view, view.FocusedRowHandle);

				if(_ipLib.StationList.ContainsKey(key))
				{
					Station station = _ipLib.StationList[key];
					// some special additions in list box
					if(view.FocusedColumn == this.colBootMode)
					{

						// When BootMode is 1 or 2, the combo box list is replaced with the two
						// boot choices. For any other value, the editor keeps its configured
						// items.
						if(station.BootMode == 1 || station.BootMode == 2)
						{
							var comboBox = (ComboBoxEdit)view.ActiveEditor;
							// ReSharper disable PossibleNullReferenceException
							// ReSharper disable once AssignNullToNotNullAttribute
							comboBox.Properties.Items.Clear();
							comboBox.Properties.Items.AddRange(new object[] { "Boot as IoIP", "Boot as SIP" });
						}
					}
				}
				else
				{
					log.Error("Method IPStationConfigForm.gvStations_ShownEditor: UNKNOWN dictionary key!");
				}
			}

			#region fix selected text in target edit box after up/down keys
			// After Up or Down, the previous selection is applied again as start+length with a
			// negated length. For example, start 2 and length 3 gives Select(5, -3), which
			// describes the same span from its end backwards.
			if(lastKeyCode == Keys.Down || lastKeyCode == Keys.Up)
			{
				try
				{
					if(lastTextEditSelectionStart >= 0 && lastTextEditSelectionLength >= 0)
					{
						((TextEdit)view.ActiveEditor).Select(lastTextEditSelectionStart + lastTextEditSelectionLength, -lastTextEditSelectionLength);
					}
				}
				catch(Exception ex)
				{
					log.Error("Exception in IPStationConfigForm.gvStations_ShownEditor 1: " + ex);
				}
			}
			else if(activeEditor is TextEditIP)
			{
				try
				{
					var iSelStartPos = 0;
					var iSelEndPos = ((TextEditIP)activeEditor).Text.IndexOf('.', iSelStartPos + 1);
					((TextEditIP)activeEditor).Select(0, iSelEndPos - iSelStartPos);
				}
				catch(Exception ex)
				{
					log.Error("Exception in IPStationConfigForm.gvStations_ShownEditor 2: " + ex);
				}
			}
			#endregion

		}

		/// <summary>
		/// The GUI is refreshed only when the value actually changes. Assigning the same value
		/// again stores it and does nothing else.
		/// </summary>
		public bool IsNetOk
		{
			get
			{
				return _IsNetOk;
			}
			set
			{
				var changed = _IsNetOk != value;
				_IsNetOk = value;
				if(changed)
				{
					SetGui();
				}
			}
		}


		/// <summary>
		/// BeginInvoke queues SetGui_Impl on the UI thread and returns at once, so the update can
		/// run after the caller continues.
		/// </summary>
		private void SetGui()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(SetGui_Impl));
				return;
			}
			SetGui_Impl();
		}


		/// <summary>
		/// This uses the same marshalling as SetGui, calling itself again on the UI thread with the
		/// same argument.
		/// </summary>
		private void SetPingButton (bool enabled)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new UpdateSetPingButton(SetPingButton), new object[] {enabled});
				return;
			}
			btPing.Enabled = enabled;
		}


		private void SetEnableStateOfMenuButtons(bool state)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new UpdateEnableStateOfMenuButtons(SetEnableStateOfMenuButtons), new object[] { state });
				return;
			}
			SetEnableStateOfMenuButtonsImpl(state);
		}
		/// <summary>
		/// The nine load, save, adapter, query, settings, password and factory-default items are
		/// enabled or disabled together.
		/// </summary>
		private void SetEnableStateOfMenuButtonsImpl(bool state)
		{
			bbiLoad.Enabled = state;
			bbiSave.Enabled = state;
			barListItemAdapters.Enabled = state;
			bbiQueryStations.Enabled = state;
			bbiQueryRemoteStation.Enabled = state;
			bbiReadSettings.Enabled = state;
			bbiWriteSettings.Enabled = state;
			bbiSetPassword.Enabled = state;
			bbiSetFactoryDefault.Enabled = state;
		}

		/// <summary>
		/// Abort is enabled while any write, query or download runs. The caption follows a fixed
		/// priority: write, then broadcast, then query, then download, then ready. For example, a
		/// broadcast during a query shows "broadcast...". Only the ready state resets the cursor.
		/// </summary>
		private void SetGui_Impl()
		{
			bbiAbort.Enabled = _ipLib.AtLeastOneWriteSettingsRunning || _ipLib.AtLeastOneQuerySettingsRunning || _ipLib.AtLeastOneDownloadRunning;
			var oldState = barStaticItemInfo.Caption;
			if(_ipLib.AtLeastOneWriteSettingsRunning)
			{
				barStaticItemInfo.Caption = "writing config...";
				barStaticItemInfo.Glyph = bbiWriteSettings.Glyph;
			}
			else if(_ipLib.BroadcastSent)
			{
				barStaticItemInfo.Caption = "broadcast...";
				barStaticItemInfo.Glyph = bbiQueryStations.Glyph;
			}
			else if(_ipLib.AtLeastOneQuerySettingsRunning)
			{
				barStaticItemInfo.Caption = "querying config...";
				barStaticItemInfo.Glyph = bbiQueryStations.Glyph;
			}
			else if(_ipLib.AtLeastOneDownloadRunning)
			{
				barStaticItemInfo.Caption = "uploading firmware...";
				barStaticItemInfo.Glyph = bbiWriteSettings.Glyph;
			}
			else
			{
				barStaticItemInfo.Caption = "ready!";
				barStaticItemInfo.Glyph = (Image)resources.GetObject("barStaticItemInfo.Glyph");
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The poll maps pcap.IsOpen to NetStatus. An exception while reading it gives Unknown, and
		/// the outer catch swallows anything thrown by the setter inside the catch.
		/// </summary>
		void timerUpdate_Tick(object sender, EventArgs e)
		{
			try
			{
				try
				{
					if (pcap.IsOpen)
					{
						NetStatus = NetStatusE.Ok;
					}
					else
					{
						NetStatus = NetStatusE.Error;
					}
				}
				catch (Exception)
				{
					NetStatus = NetStatusE.Unknown;
				}
			}
			catch(Exception)
			{
			}
		}

		#region save/load
		/// <summary>
		/// The serializer is built for ArrayList with Station as an extra type, so the stations are
		/// copied into an ArrayList first. The XML is then loaded into a document so the password
		/// elements can be encrypted before writing. On failure, a message is shown and no
		/// recent-file entry is added.
		/// </summary>
		void SaveFile()
		{
			var saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";

			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string filename = saveFileDialog1.FileName;

				try
				{
					// save xml
					var serializer = new XmlSerializer(typeof(ArrayList), new Type[] { typeof(Station) });
					var stream = new MemoryStream();
					var stations = new ArrayList();
					foreach(Station station in _ipLib.StationList.Values)
					{
						stations.Add(station);
					}
					serializer.Serialize(stream, stations);
					// The stream is rewound because serializing leaves its position at the end,
					// where Load would read nothing.
					stream.Seek(0, SeekOrigin.Begin);

					var doc = new XmlDocument { PreserveWhitespace = true };
					doc.Load(stream);
					stream.Close();

					Program.Encrypt(doc, "Password");
					Program.Encrypt(doc, "LogonPassword");

					doc.Save(filename);
					Global.Settings.MruRecentSettings.AddEntry(filename);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, "Cannot save data!");
				}
			}
		}

		/// <summary>
		/// This follows the same flow as SaveFile, except that StationList.Values is handed to the
		/// serializer directly instead of being copied into an ArrayList.
		/// </summary>
		void SaveFile1()
		{
			var saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";

			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string filename = saveFileDialog1.FileName;

				try
				{
					// save xml
					var serializer = new XmlSerializer(typeof(ArrayList), new Type[] { typeof(Station) });
					var stream = new MemoryStream();
					serializer.Serialize(stream, _ipLib.StationList.Values);
					stream.Seek(0, SeekOrigin.Begin);

					var doc = new XmlDocument { PreserveWhitespace = true };
					doc.Load(stream);
					stream.Close();

					Program.Encrypt(doc, "Password");
					Program.Encrypt(doc, "LogonPassword");

					doc.Save(filename);
					Global.Settings.MruRecentSettings.AddEntry(filename);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, "Cannot save data!");
				}
			}
		}

		void OpenFile()
		{
			var openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";

			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string filename = openFileDialog1.FileName;
				LoadSettings(filename);
			}
		}

		/// <summary>
		/// Yes merges, No replaces, and Cancel does nothing. When the list is null or empty, the
		/// file is loaded without asking.
		/// </summary>
		void LoadSettings(string filename)
		{
			if(_ipLib.StationList != null && _ipLib.StationList.Count > 0)
			{
				var answer =
					MessageBox.Show("Some station-data is already loaded...\r\nWould you like to merge the existing data with the data stored in the file?",
						"Merge Data?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if(answer == DialogResult.Yes)
				{
					LoadSettingsMerge(filename);
				}
				else if(answer == DialogResult.No)
				{
					LoadSettingsLoad(filename);
				}
			}
			else
			{
				LoadSettingsLoad(filename);
			}
		}


		/// <summary>
		/// The file is decrypted as a document and then saved into a memory stream, because
		/// XmlSerializer reads the decrypted XML from that stream rather than from the file.
		/// </summary>
		void LoadSettingsLoad(string filename)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				var doc = new XmlDocument();
				doc.Load(filename);
				Program.Decrypt(doc);


				var stream = new MemoryStream();
				doc.Save(stream);
				stream.Seek(0, SeekOrigin.Begin);

				// Deserialize from xml file
				var serializer = new XmlSerializer(typeof(ArrayList), new Type[] { typeof(Station) });
				var stations = serializer.Deserialize(stream) as ArrayList;


				try
				{
					// The list becomes a new dictionary keyed by MacAddress. A duplicate MAC makes
					// Add throw, and the empty catch ends the loop with the stations added so far
					// kept.
					_ipLib.StationList = new Dictionary<string, Station>();
					_ipLib.StationList.Clear();
					foreach(Station station in stations)
					{
						_ipLib.StationList.Add(station.MacAddress, station);
						station.SettingsRead = true;
						// The displayed and old IP addresses both start from IPAddressReal, and
						// the password read from the file is kept as StoredPassword.
						station.IPAddress = station.IPAddressReal;
						station.IPAddressOld = station.IPAddressReal;
						#region Load -Requested password warning
						station.StoredPassword = station.Password;
						#endregion
					}
				}
				catch
				{
				}

				stream.Close();

				// The snapshot is taken after loading so that undo compares against the values
				// from the file.
				CopyStationsToStationsOld();

				gcStations.DataSource = StationsToList(_ipLib.StationList);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Cannot load data!");
			}
			finally
			{
				RefreshDataSource();
				Cursor = Cursors.Default;
			}
			// This line sits outside the try, so a file that failed to load still enters the
			// recent list.
			Global.Settings.MruRecentSettings.AddEntry(filename);
		}

		/// <summary>
		/// The station dictionary is deep-copied into StationListOld. During a remote-station
		/// query, stations are paired with snapshot entries by their position in enumeration order.
		/// Each station then gets a private one-entry dictionary keyed by MAC + IP + FirstPort, and
		/// entries carrying the default MAC are skipped.
		/// </summary>
		private void CopyStationsToStationsOld()
		{
			try
			{
				_ipLib.StationListOld = (Dictionary<string, Station>)Misc.DeepCopy(_ipLib.StationList);

				if(_currentQueryAction == CurrentQueryAction.QueryRemoteStations)
				{
					// we've got another station
					for(int i = 0; i < _ipLib.StationList.Count; i++)
					{
						var station = _ipLib.StationList.Values.ElementAt(i);
						if(station != null && _ipLib.StationListOld.Values.Count > 0)
						{
							var stationOld = _ipLib.StationListOld.Values.ElementAt(i);
							// set old setting for the other station
							if(stationOld != null && stationOld.MacAddress.CompareTo(LanbevelDefaultMac) != 0)
							{
								if(station.StationListOld == null)
								{
									station.StationListOld = new Dictionary<string, Station>();
								}
								// we give another connection a unique key, to be able to find it again ..
								var key = stationOld.MacAddress + stationOld.IPAddress + stationOld.FirstPort;
								// A different key clears the dictionary first, so each station
								// holds at most one old entry.
								if(!station.StationListOld.ContainsKey(key))
								{
									station.StationListOld.Clear();
									station.StationListOld.Add(key, stationOld);
								}
							}
						}
					}
				}
				else
				{
					// PROBLEM is, that the Dictionary is indexed by Mac and usually for  two identical Stations (UPS and Idle) 

					foreach(var station in _ipLib.StationList.Values)
					{
						// Outside remote queries, every station shares the whole snapshot
						// dictionary.
						station.StationListOld = _ipLib.StationListOld;
					}
				}
			}
			catch(Exception ex)
			{
				log.Error("Exception in IPStationConfigForm.CopyStationsToStationsOld: " + ex);
			}
		}

		/// <summary>
		/// The snapshot is taken first so StationListOld keeps the state from before the merge. The
		/// lookups into StationListOld below depend on it containing every MAC that was already
		/// present.
		/// </summary>
		void LoadSettingsMerge(string filename)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				CopyStationsToStationsOld();

				// Deserialize from xml file
				var doc = new XmlDocument();
				doc.Load(filename);

				// ReSharper disable once AssignNullToNotNullAttribute
				Program.Decrypt(doc);

				var stream = new MemoryStream();
				// ReSharper disable once PossibleNullReferenceException
				doc.Save(stream);
				stream.Seek(0, SeekOrigin.Begin);

				var serializer = new XmlSerializer(typeof(ArrayList), new Type[] { typeof(Station) });
				var stations = serializer.Deserialize(stream) as ArrayList;

				// For example, 7 stations in the file against 5 loaded asks about "2 stations
				// more". Answering anything but Yes returns with nothing changed, and the finally
				// block still resets the cursor.
				var cntDiff = stations.Count - _ipLib.StationList.Count;
				if(cntDiff > 0)
				{
					if(
						MessageBox.Show(String.Format("The configuration you're about to merge contains {0} {1} more than the current configuration.\r\nDo you want to continue?", cntDiff, (cntDiff == 1 ? "station" : "stations")), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes
					)
					{
						return;
					}
				}
				if(cntDiff < 0)
				{
					if(
						MessageBox.Show(String.Format("The configuration you're about to merge contains {0} {1} less than the current configuration.\r\nDo you want to continue?", -cntDiff, (cntDiff == -1 ? "station" : "stations")), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes
					)
					{
						return;
					}
				}

				// merge into _ipLib.StationList
				foreach(Station station in stations)
				{
					// A station with a known MAC replaces the current object, shares the snapshot,
					// and takes StoredPassword from it. It also keeps the snapshot's password when
					// PasswordMatches is true.
					if(_ipLib.StationList.ContainsKey(station.MacAddress))
					{
						_ipLib.StationList[station.MacAddress] = station;
						_ipLib.StationList[station.MacAddress].StationListOld = _ipLib.StationListOld;
						#region Load -Requested password warning
						_ipLib.StationList[station.MacAddress].StoredPassword = _ipLib.StationListOld[station.MacAddress].StoredPassword;
						#endregion
						// if passwords match, let's keep it 
						if(_ipLib.StationListOld[station.MacAddress].PasswordMatches)
						{
							_ipLib.StationList[station.MacAddress].Password = _ipLib.StationListOld[station.MacAddress].Password;
						}
						else
						{
							_ipLib.StationList[station.MacAddress].Password = station.Password;
						}
					}
					else
					{
						// A station with a new MAC is added as read from the file, without
						// StationListOld or StoredPassword set.
						_ipLib.StationList.Add(station.MacAddress, station);
					}
					station.SettingsRead = true;
					station.IPAddress = station.IPAddressReal;
					station.IPAddressOld = station.IPAddressReal;
				}

				// set all /real/ attributes ..
				foreach(Station station in _ipLib.StationList.Values)
				{
					// For stations present before the merge, the version, interface, type, class
					// and online status come from the snapshot's Real properties, so the file
					// cannot override them.
					if(_ipLib.StationListOld.ContainsKey(station.MacAddress))
					{
						station.SubVersion = _ipLib.StationListOld[station.MacAddress].SubVersionReal;
						station.Version = _ipLib.StationListOld[station.MacAddress].VersionReal;
						station.EBInterface = _ipLib.StationListOld[station.MacAddress].EBInterfaceReal;
						station.StationType = _ipLib.StationListOld[station.MacAddress].StationTypeReal;
						station.StationClass = _ipLib.StationListOld[station.MacAddress].StationClassReal;
						station.OnlineStatus = _ipLib.StationListOld[station.MacAddress].OnlineStatusReal;
					}
				}

				// Reset datasource
				gcStations.DataSource = null;
				// The data source is set to null first so the grid rebinds to the merged
				// dictionary.
				SetDatasource(_ipLib.StationList);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Cannot load/merge data!");
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			Global.Settings.MruRecentSettings.AddEntry(filename);
		}
		#endregion

		/// <summary>
		/// Each band's Tag names a bar item "barCheckItemShowBand_" + Tag. If that item is missing
		/// or is not a BarCheckItem, only that band is skipped.
		/// </summary>
		void UpdateShowBandToolbarButtons()
		{
			try
			{
				foreach(GridBand gridBand in gvStations.Bands)
				{
					if(gridBand.Tag != null)
					{
						try
						{
							((BarCheckItem)barManager.Items["barCheckItemShowBand_" + gridBand.Tag]).Checked = gridBand.Visible;
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
		}

		private void IPStationConfigForm_Activated(object sender, EventArgs e)
		{
			// The flag limits this setup to the first activation, while the selection restore at
			// the end runs on every activation.
			if(!m_bActivatedCalled)
			{
				m_bActivatedCalled = true;

				// Bring our mainform to the top:
				if (SplashScreen.SplashForm != null)
				{
					// Cross-thread checks are switched off only while the splash form's Owner is
					// assigned, then switched back on.
					CheckForIllegalCrossThreadCalls = false;
					SplashScreen.SplashForm.Owner = this;
					CheckForIllegalCrossThreadCalls = true;
				}

				BringToFront();
				Activate();
				SplashScreen.CloseForm();

				// A saved Hidden state is turned into AutoHide, so the dock panel never starts
				// fully hidden.
				if(Global.Settings.DockPanelVisibility == DockVisibility.Hidden)
				{
					Global.Settings.DockPanelVisibility = DockVisibility.AutoHide;
				}
				dockPanel1.Visibility = Global.Settings.DockPanelVisibility;

				Invalidate();

				var layoutFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Lanbevel\\IPStationConfig";
				// load saved layout
				try
				{
					var runningVersion = new Version(Assembly.GetExecutingAssembly().GetVersion(VersionType.Simple));
					var savedVersion = new Version(Global.Settings.ProgramVersion);
					// The saved grid layout is restored only when the major and minor versions
					// match. For example, a layout saved by 3.2 is ignored when running 3.4.
					if(savedVersion.Major == runningVersion.Major && savedVersion.Minor == runningVersion.Minor)
					{
						gvStations.RestoreLayoutFromXml(layoutFolder + "\\gridLayout.xml");
						UpdateShowBandToolbarButtons();
					}
				}
				catch(Exception ex)
				{
					log.Error("Error loading layout: " + ex.Message);
				}

				// clear all filter conditions
				gvStations.ClearColumnsFilter();

				// init Extended CI Menu -> turn off "group by subscriber"
				btnGroupBySubscriber.Checked = true;
				btnGroupBySubscriber.Checked = false;

				bciShowLoginCredentials.Checked = true;
				bciShowLoginCredentials.Checked = false;
			}



			var textEdit = gvStations.ActiveEditor as TextEdit;
			if(textEdit != null && lastTextEditSelectionStart != -1)
			{
				textEdit.SelectionStart = lastTextEditSelectionStart;
				textEdit.SelectionLength = lastTextEditSelectionLength;
			}

		}

		void ClearStations()
		{
			if(_ipLib.StationList != null)
			{
				_ipLib.StationList.Clear();
			}

			SetDatasource(null);
		}

		private static string GetExportFilename(string filter)
		{
			var saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter = filter;

			// The method returns null when the dialog is cancelled.
			return saveFileDialog1.ShowDialog() == DialogResult.OK ? saveFileDialog1.FileName : null;
		}

		private void IPStationConfigForm_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Control && e.Shift)
			{
				// With Ctrl+Shift held, letter and digit keys are appended. Any key pressed
				// without both modifiers clears the buffer. When the buffer equals
				// easterEggCIMenu, the CI submenu toggles between shown and hidden.
				if(char.IsLetterOrDigit((char)e.KeyCode))
				{
					easterEggString += ((char)e.KeyCode).ToString();
				}
				if(easterEggString == easterEggCIMenu)
				{
					// show or hide extended ci menu
					if(subCI.Visibility == BarItemVisibility.Always)
					{
						subCI.Visibility = BarItemVisibility.Never;
					}
					else
					{
						subCI.Visibility = BarItemVisibility.Always;
					}
					easterEggString = "";
				}
			}
			else
			{
				easterEggString = "";
			}

			switch (e.KeyCode)
			{
				case Keys.F9:
					gvStations.FocusedColumn = colColor;
					gvStations.ShowEditor();
					break;

				case Keys.Delete:
					// Delete clears the color column's filter only when the focus is on that
					// column in the auto-filter row.
					if(gvStations.FocusedColumn == colColor && gvStations.FocusedRowHandle == GridControl.AutoFilterRowHandle)
					{
						colColor.FilterInfo = new ColumnFilterInfo("");
					}
					break;
			}
		}

		private void tbDefaultFirstPort_Validating(object sender, CancelEventArgs e)
		{
			try
			{
				// The port is clamped to 0..65535. For example, 70000 becomes 65535 and -5 becomes
				// 0. Text that is not a number or does not fit an Int32 cancels validation, which
				// keeps focus on the box.
				var port = Int32.Parse(tbDefaultFirstPort.Text);
				if(port >= Math.Pow(2, 16))
				{
					port = (int)Math.Pow(2, 16) - 1;
				}
				if(port < 0)
				{
					port = 0;
				}
				tbDefaultFirstPort.Text = port.ToString();
			}
			catch
			{
				e.Cancel = true;
			}
		}
	}
}
