/*
 * Handles the station configuration form's menu, grid and timer events. These cover the blinking
 * network status icon and grid editing with port validation, mouse-wheel suppression and old-value
 * capture for logging. They also cover printing, bulk call number or description edits through
 * placeholders, and adapter selection, which reopens the pcap capture and sets myMac and myIP. The
 * password and factory-default commands build raw packets from myIP and the selected stations' MAC
 * and old IP. They send the packets through _ipLib.Pcap and then track progress through each
 * station's Status, which the grid shows after a refresh.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.ViewInfo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using IPStationConfig.IPStation.Controls;
using IPCommunication = Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.WinPcap;

namespace IPStationConfig.IPStation
{
	public partial class IPStationConfigForm : XtraForm
	{
		#region Methoden
		/// <summary>
		/// Each tick flips _blinkIconOn, so the Unknown, Broken and Error states alternate between
		/// their two icons on every tick while Ok keeps one steady icon; a NetStatus value outside
		/// these four cases leaves the status item as it is.
		/// </summary>
		private void timerNetStatusIcon_Tick(object sender, EventArgs e)
		{
			_blinkIconOn = !_blinkIconOn;

			switch(NetStatus)
			{
				case NetStatusE.Ok:
					SetBarStaticItemNet(iconNetStatusOK, "Net: OK");
					break;
				case NetStatusE.Unknown:
					if(_blinkIconOn) SetBarStaticItemNet(iconNetStatusUnknown1, "Net: ???");
					else SetBarStaticItemNet(iconNetStatusUnknown2, "Net: ???");
					break;
				case NetStatusE.Broken:
					if(_blinkIconOn) SetBarStaticItemNet(iconNetStatusBroken1, "Net: Broken");
					else SetBarStaticItemNet(iconNetStatusBroken2, "Net: Broken");
					break;
				case NetStatusE.Error:
					if(_blinkIconOn) SetBarStaticItemNet(iconNetStatusError1, "Net: Error");
					else SetBarStaticItemNet(iconNetStatusError2, "Net: Error");
					break;
			}
		}

		private void btnFileMru_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The cast throws if the clicked item's Tag is not an MruItem.
			var filename = ((MruItem)e.Item.Tag).FileName;
			LoadSettings(filename);
		}

		private void gvStations_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
		{
			var view = sender as GridView;
			// Negative row handles are accepted without a range check.
			if(view.FocusedRowHandle < 0)
			{
				e.Valid = true;
				return;
			}
			if(view.FocusedColumn == colPort || view.FocusedColumn == colPort2 || view.FocusedColumn == colPort3)
			{
				try
				{
					// Only the three port columns are checked: "0" or "70000" fail the range test,
					// "abc" makes Convert throw and lands in the catch, and a null value converts
					// to 0 and so fails the range test.
					if(Convert.ToInt32(e.Value) < 1 || Convert.ToInt32(e.Value) > 65535)
					{
						e.Valid = false;
						e.ErrorText = "valid range: 1..65535";
					}
				}
				catch
				{
					e.Valid = false;
					e.ErrorText = "invalid entry! valid range: 1..65535";
				}
			}
		}

		private void bbiResetGridLayout_ItemClick(object sender, ItemClickEventArgs e)
		{
			string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + "Lanbevel" + "\\" + "IPStationConfig";
			try
			{
				// The restart message is shown even if the delete failed.
				File.Delete(appDataFolder + "\\" + "gridLayout.xml");
			}
			catch(Exception ex)
			{
				MessageBox.Show("couldn't reset layout: " + ex.Message);
			}
			MessageBox.Show("please restart the application for the changes to take effect...");
		}

		private void bbiResetMenuLayout_ItemClick(object sender, ItemClickEventArgs e)
		{
			string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + "Lanbevel" + "\\" + "IPStationConfig";
			try
			{
				// A failed delete is ignored here and the restart message still follows.
				File.Delete(appDataFolder + "\\" + "menuLayout.xml");
			}
			catch(Exception)
			{
			}
			MessageBox.Show("please restart the application for the changes to take effect...");
		}

		// Note: Mouse wheel inside a cell's editor (if the cell is being edited) does not change cell values
		// This method subscribes to the Spin event of any spin editor that is the active editor
		// (even if editing has just started).
		private void gvStations_MouseWheel(object sender, MouseEventArgs e)
		{
			// ActiveEditor is null when no cell is being edited; then only the key press is sent.
			var spinEdit = (sender as GridView).ActiveEditor as TextEdit;
			if(spinEdit != null)
				spinEdit.Spin += TextEdit_Spin;
			// Wheel down sends a Down key press and wheel up an Up key press, so the wheel moves
			// like the arrow keys; a Delta of zero sends nothing.
			if(e.Delta < 0)
				SendKeys.Send("{DOWN}");
			else if(e.Delta > 0)
				SendKeys.Send("{UP}");
			// Marking the wheel event handled stops the grid from also handling it itself.
			DXMouseEventArgs.GetMouseArgs(e).Handled = true;
		}

		private void TextEdit_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
		{
			// Disable mouse wheel spin for any spin editor
			e.Handled = true;
		}

		private void bbiPrint_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				// Print grid
				// DevExpress.XtraGrid v15.2 doesn't automatically refresh grid after printing (when BeginUpdate()/EndUpdate() was used)
				// -> manually begin gridupdate, do print, end gridupdate
				gvStations.BeginUpdate();
				// Focus and selection are saved and then cleared so that the printout carries no
				// highlighted rows; the status column is hidden for the same print and shown again
				// after the preview.
				int focusedRowHandle = gvStations.FocusedRowHandle;
				int[] selectedRows = gvStations.GetSelectedRows();
				gvStations.FocusedRowHandle = GridControl.InvalidRowHandle;
				gvStations.ClearSelection();
				colStatus.Visible = false;
				var link = new PrintableComponentLink(new PrintingSystem())
				{
					Component = gcStations
				};
				gvStations.OptionsPrint.AutoWidth = false;
				// A landscape page with a page number in the footer; AutoWidth off keeps the
				// grid's column widths rather than fitting them to the page.
				link.Margins.Left = 25;
				link.Margins.Right = 25;
				link.Landscape = true;
				PageFooterArea footer = new PageFooterArea();
				footer.Content.Add("[Page #]");
				footer.LineAlignment = BrickAlignment.Near;
				link.PageHeaderFooter = new PageHeaderFooter(null, footer);
				link.CreateDocument();
				link.ShowPreview();
				colStatus.Visible = true;
				gvStations.FocusedRowHandle = focusedRowHandle;
				// Each previously selected row is selected again, so the selection looks as it did
				// before printing.
				if(selectedRows != null && selectedRows.Length != 0)
				{
					foreach(var selectedRow in selectedRows)
					{
						gvStations.SelectRow(selectedRow);
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Error while printing...", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// EndUpdate runs in finally so that it pairs with the BeginUpdate above even when
				// printing throws.
				gvStations.EndUpdate();
			}
		}

		private void btSetDefaultCallNr_Click(object sender, EventArgs e)
		{
			// Edit grid
			if(gvStations.SelectedRowsCount <= 0)
				return;
			int placeholderValue, increment;
			// The placeholder counter starts at the start value and steps by the increment. With
			// start 100 and increment 1, successive stations could get 100, 101 and so on in
			// selection order. With non-numeric text in either box the counter is left as it is.
			if(int.TryParse(tbPlaceholderStart.Text, out placeholderValue) && int.TryParse(tbPlaceholderIncrement.Text, out increment))
				IPCommunication.Misc.SetPlaceholderValues(placeholderValue, increment, 0);
			foreach(var gridRowHandle in gvStations.GetSelectedRows())
			{
				// Only data rows with non-negative handles are edited; rows whose object is not a
				// Station are skipped.
				if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
				{
					var station = gvStations.GetRow(gridRowHandle) as IPCommunication.Station;
					if(station != null)
						station.CallNr = IPCommunication.Misc.ReplaceAllPlaceholders(station, tbDefaultCallNr.Text, true);
				}
			}
			// The grid is refreshed once after all selected stations were changed, so the new call
			// numbers show up.
			RefreshDataSource();
		}

		private void btSetDefaultDesc_Click(object sender, EventArgs e)
		{
			// Edit grid
			if(gvStations.SelectedRowsCount <= 0)
				return;
			// Works like the call number routine, but writes the placeholder-expanded text of
			// tbDefaultDesc into each selected station's Description.
			int placeholderValue, increment;
			if(int.TryParse(tbPlaceholderStart.Text, out placeholderValue) && int.TryParse(tbPlaceholderIncrement.Text, out increment))
				IPCommunication.Misc.SetPlaceholderValues(placeholderValue, increment, 0);
			foreach(var gridRowHandle in gvStations.GetSelectedRows())
			{
				if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
				{
					var station = gvStations.GetRow(gridRowHandle) as IPCommunication.Station;
					if(station != null)
						station.Description = IPCommunication.Misc.ReplaceAllPlaceholders(station, tbDefaultDesc.Text, true);
				}
			}
			RefreshDataSource();
		}

		private void barListItem_ListItemClick(object sender, ListItemClickEventArgs e)
		{
			if(e.Index < 0)
				return;
			// An open capture is stopped and closed first and the status set to Broken; the
			// station list is cleared before the new adapter is opened.
			barListItemAdapters.ItemIndex = e.Index;
			if(pcap != null && pcap.IsOpen)
			{
				pcap.StopListen();
				pcap.Close();
				NetStatus = NetStatusE.Broken;
			}
			_allStationsReceived = true;
			ClearStations();
			
			if(pcap == null)
			{
				pcap = new dotnetWinpCap();
			}

			if(!pcap.IsOpen)
			{
				// If opening fails, the status becomes Error and the method returns before myMac
				// and myIP are read, so they keep their previous values.
				bool success = pcap.Open(adapterList[e.Index].Name, 65536, 1, 0);
				if(success)
				{
					NetStatus = NetStatusE.Ok;
				}
				else
				{
					NetStatus = NetStatusE.Error;
					MessageBox.Show(this, "Cannot open adapter " + barListItemAdapters.Strings[e.Index]);
					return;
				}
			}

			// The MAC is looked up by the adapter's GUID name.
			myMac = IPCommunication.IPLibrary.GetMacAddress(adapterList[e.Index].NameGuid);
			
			try
			{
				// The IP is taken from the adapter GUID first; if that throws, the adapter's
				// Address string is parsed; if that also throws, four zero bytes are used.
				myIP = IPCommunication.IPLibrary.GetIPAddress(adapterList[e.Index].NameGuid);
			}
			catch(Exception exception)
			{
				log.Warn("couldn't determine ip-addr using GetIPAddress: " + exception.Message);
				try
				{
					myIP = IPCommunication.Station.StringToIP(adapterList[e.Index].Address);
				}
				catch(Exception ex)
				{
					log.Warn("couldn't determine ip-addr using adapterList[].Address: " + ex.Message);
					myIP = new byte[4];
				}
			}

			// The library only switches to the adapter when a MAC was found.
			if(myMac != null)
				_ipLib.ChangeAdapter();

			barListItemAdapters.Caption = barListItemAdapters.Strings[e.Index];
			labAdapter.Text = $"&Adapter (MAC={IPCommunication.Station.MacToString(myMac)})";
		}

		private void gvStations_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			// Evenhandler to save the old IP-Address from edited cell when the user changes it
			// Needed for logging
			try
			{
				// Columns are matched by caption, so a renamed caption stops the capture of old
				// values; the first change of a row adds its editor's OldEditValue, later changes
				// overwrite it, and a null OldEditValue throws and is only logged.
				if(e.Column.Caption == "Port")
                {
                    if (!_dicOldFirstPort.ContainsKey(e.RowHandle))
                    {
						string oldValue = gvStations.ActiveEditor.OldEditValue.ToString();
						_dicOldFirstPort.Add(e.RowHandle, oldValue);
					}
					else
					{
						_dicOldFirstPort[e.RowHandle] = gvStations.ActiveEditor.OldEditValue.ToString();
                    }
				}
				else if(e.Column.Caption == "IP-Address")
                {
                    if (!_dicOldIPAddress.ContainsKey(e.RowHandle))
                    {
						string oldValue = gvStations.ActiveEditor.OldEditValue.ToString();
						_dicOldIPAddress.Add(e.RowHandle, oldValue);
					}
					else
					{
						_dicOldIPAddress[e.RowHandle] = gvStations.ActiveEditor.OldEditValue.ToString();
                    }
				}
			}
			catch(Exception exception)
			{
				log.Error("Exeption im method IPStationConfigForm.gvStations_CellValueChanging: " + exception);
			}
		}

		private void gvStations_HiddenEditor(object sender, EventArgs e)
		{
			// Force validation (and saving the edited value) after leaving the cell edit mode of the MarkColor column
			var view = sender as GridView;
			// For the MarkColor column, leaving the editor validates it at once, which saves the
			// chosen value.
			if(view.FocusedColumn.FieldName == "MarkColor")
				view.ValidateEditor();
		}

		private void defaultToolTipController_DefaultController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
		}

		/// <summary>
		/// Get station by current row handle if with a valid value - otherwise return null
		/// </summary>
		/// <param name="rowHandle"></param>
		/// <returns></returns>
		private IPCommunication.Station GetStationByRowHandle(int rowHandle)
		{
			// The row is mapped to a StationList key through GetDictionaryKey; negative handles
			// and unknown keys give null, and unknown keys are also logged.
			if(rowHandle < 0)
				return null;
		    string key = GetDictionaryKey(gvStations, rowHandle);
			if(!_ipLib.StationList.ContainsKey(key))
			{
				log.Error("Method IPStationConfigForm.GetStationByRowHandle: UNKNOWN dictionary key!");
				return null;
			}
			return _ipLib.StationList[key];
		}

		/// <summary>
		/// Get old station (with values read out of station) by current row handle if with a valid value - otherwise return null
		/// </summary>
		/// <param name="rowHandle"></param>
		/// <returns></returns>
		private IPCommunication.Station GetStationOldByRowHandle(int rowHandle)
		{
			// Returns the entry for the same key from StationListOld, which holds the values read
			// from the station.
			if(rowHandle >= 0)
			{
				string key = GetDictionaryKey(gvStations, rowHandle);
				if(!_ipLib.StationList.ContainsKey(key))
				{
					log.Error("Method IPStationConfigForm.GetStationOldByRowHandle: UNKNOWN dictionary key!");
					return null;
				}
				return _ipLib.StationListOld[key];
			}
			return null;
		}

		private void bbiSetPassword_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Runs in two passes. The first marks every selected station WaitSetPassword and then
			// verifies each password, moving matching ones to WaitSetPasswordDo. RefreshData and
			// DoEvents make the grid show these states before the second pass sends packets.
			if(gvStations.SelectedRowsCount <= 0)
				return;
			var passwordForm = new SetPasswordForm();
			if(passwordForm.ShowDialog() != DialogResult.OK)
				return;
			try
			{
				Cursor = Cursors.WaitCursor;
				foreach(var gridRowHandle in gvStations.GetSelectedRows())
				{
					if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
						GetStationByRowHandle(gridRowHandle).Status = IPCommunication.Station.StatusE.WaitSetPassword;
				}
				foreach(var gridRowHandle in gvStations.GetSelectedRows())
				{
					if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
					{
						var station = GetStationByRowHandle(gridRowHandle);
						_ipLib.VerifyPassword(station);
						if(station.PasswordMatches)
							station.Status = IPCommunication.Station.StatusE.WaitSetPasswordDo;
					}
				}
				gvStations.RefreshData();
				Application.DoEvents();
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			// The dialog's password is read only after the verify pass, and only when the dialog
			// returned OK.
			string newPassword = passwordForm.Password;
			
			try
			{
				Cursor = Cursors.WaitCursor;
				foreach(var gridRowHandle in gvStations.GetSelectedRows())
				{
					if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
					{
						var station = GetStationByRowHandle(gridRowHandle);
						// Stations whose password matched get a write packet with the new password
						// as UTF-16 bytes, addressed to their MAC and IPAddressOld, and then a
						// query packet after a 500 ms pause. Others are marked WrongPassword.
						if(station.PasswordMatches)
						{
							log.Info($"--- writing Password to {station.MacAddress} (IP={station.IPAddress})---");
							var packet = IPCommunication.IPPackets.BuildWriteInfoPacket(_myMac, IPCommunication.Station.StringToMac(station.MacAddress), myIP, IPCommunication.Station.StringToIP(station.IPAddressOld), IPCommunication.IPPackets.InfoType.Password, new UnicodeEncoding().GetBytes(newPassword), IPCommunication.IPLibrary.SendRawEther);
							_ipLib.Pcap.SendPacket(packet, "write password");
							station.StoredPassword = newPassword;
							station.Password = newPassword;
							// The pause runs once for each matching station on the UI thread, so
							// four matching stations block the form for about 2 seconds.
							Thread.Sleep(500);
							packet = IPCommunication.IPPackets.BuildQueryInfoPacket(_myMac, IPCommunication.Station.StringToMac(station.MacAddress), myIP, IPCommunication.Station.StringToIP(station.IPAddressOld), IPCommunication.IPPackets.InfoType.Password, IPCommunication.IPLibrary.SendRawEther);
							_ipLib.Pcap.SendPacket(packet, "query password");
							station.Status = IPCommunication.Station.StatusE.WaitQuerySettings;
						}
						else
						{
							station.Status = IPCommunication.Station.StatusE.WrongPassword;
						}
					}
				}
			}
			finally
			{
				// The refresh and cursor reset run in finally, so they also happen when a send
				// throws.
				RefreshDataSource();
				Cursor = Cursors.Default;
			}
		}

		private void bbiSetFactoryDefault_ItemClick(object sender, ItemClickEventArgs e)
		{
			if(gvStations.SelectedRowsCount <= 0)
				return;
			try
			{
				// The question defaults to No, and answering No leaves the stations untouched.
				if(MessageBox.Show("Do you really want to reset the selected stations to the Factory-Defaults?", "Set Factory-Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					return;
				// The reset runs on a background thread because it sleeps for at least 10 seconds.
				// This finally block runs right after the thread starts and resets the cursor,
				// which the thread then sets to the wait cursor again.
				var threadSetFactoryDefault = new Thread(SetFactoryDefaultThread)
				{
					Name = "threadSetFactoryDefault", 
					IsBackground = true
				};
				threadSetFactoryDefault.Start();
			}
			finally
			{
				RefreshDataSource();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Sends the factory-default command only to selected stations whose OnlineStatusReal is
		/// false and lists the IP of each skipped online station in one message. After a 10 s wait
		/// it queries the stations' settings again in up to 20 rounds of 1 s, so the follow-up can
		/// take about 30 s plus query time.
		/// </summary>
		private void SetFactoryDefaultThread()
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				string message = "Factory reset could not be executed for the following stations because they are online: \n"; ;
				bool showMessage = false;
				bool sentSet = false;

				foreach(var gridRowHandle in gvStations.GetSelectedRows())
				{
					// Set stationtypes to default including isvalid-in all selected stations
					if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
					{
						var station = GetStationByRowHandle(gridRowHandle);
						if(station.OnlineStatusReal == false)
						{
							station.Status = IPCommunication.Station.StatusE.WaitSetFactoryDefault;
							log.Info($"--- setting factory defaults for {station.MacAddress} (IP={station.IPAddress})---");
							var packet = IPCommunication.IPPackets.BuildWritePacket(_myMac, IPCommunication.Station.StringToMac(station.MacAddress), myIP, IPCommunication.Station.StringToIP(station.IPAddressOld), IPCommunication.IPPackets.MessageType.SetFactoryDefault, IPCommunication.IPPackets.InfoType.Free, new byte[]{}, IPCommunication.IPLibrary.SendRawEther);
							_ipLib.Pcap.SendPacket(packet, "set factory default");
							sentSet = true;
						}
						else
						{
							showMessage = true;
							message += $"IP-Address: {station.IPAddressReal}\n";
						}
					}
				}
				
				if(showMessage)
				{
					MessageBox.Show(this, message, " Factory reset", MessageBoxButtons.OK, MessageBoxIcon.Information);
					// When every selected station was online, nothing was sent, so the method
					// stops after the message.
					if(!sentSet)
					{
						return;
					}
				}
				
				// Now wait some seconds for the stations to reboot and then query the new read stationtypes (including isvalid-in)
				Thread.Sleep(10000);
				for(int i = 0; i < 20; i++)
				{
					foreach(var gridRowHandle in gvStations.GetSelectedRows())
					{
						if(gridRowHandle >= 0 && gridRowHandle != int.MinValue)
						{
							var station = GetStationByRowHandle(gridRowHandle);
							// Stations marked NoResponse or NewStation are not queried again. The
							// others get a fixed IPAddress and an empty password before each
							// query, and each round repeats the query for all of them.
							if(station != null && station.Status != IPCommunication.Station.StatusE.NoResponse && station.Status != IPCommunication.Station.StatusE.NewStation)
							{
								station.Status = IPCommunication.Station.StatusE.WaitAll;
								station.IPAddress = "192.168.001.021";
								station.Password = string.Empty;
								IPCommunication.IPLibrary.QuerySettingsDo(_ipLib.Pcap, station, _ipLib.MyMac, _ipLib.MyIP);
							}
						}
					}
					Thread.Sleep(1000);
					// The rounds stop early once the library reports that no settings query is
					// still running.
					if(!_ipLib.AtLeastOneQuerySettingsRunning) break;
				}
			}
			catch(Exception ex)
			{
				log.Error("Exception in method \"SetFactoryDefaultThread()\": " + ex);
			}
			finally
			{
			    // The cursor is reset and SetGui called in every case, whether the thread returned
			    // early, finished or logged an exception.
			    Cursor = Cursors.Default;
			    SetGui();
			}
		}
		#endregion
	}
}
