using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.Communication.IPCommunication;

namespace IPStationConfig.IPStation
{
	/// <summary>
	/// Form members the other parts call that no file of the repository holds.
	/// </summary>
	public partial class IPStationConfigForm
	{
		/// <summary>
		/// The grid's data source: the stations of a station dictionary.
		/// </summary>
		private List<Station> StationsToList(Dictionary<string, Station> stations)
		{
			return stations.Values.ToList();
		}

		/// <summary>
		/// The StationList key of the station shown in a grid row ("" when the row holds none):
		/// the MAC address, or MAC, IP and port after a remote query.
		/// </summary>
		private string GetDictionaryKey(ColumnView view, int rowHandle)
		{
			var station = view.GetRow(rowHandle) as Station;
			return _ipLib.StationList.FirstOrDefault(entry => entry.Value == station).Key ?? string.Empty;
		}

		/// <summary>
		/// Queries one remote station, given as "ip" or "ip:port", over UDP; its reply comes back
		/// through SetDatasource.
		/// </summary>
		private void GetStationData(string ipAddress)
		{
			string[] parts = ipAddress.Split(':');
			_lastRemoteIp = parts[0];
			_lastRemoteFirstPort = parts.Length > 1 ? int.Parse(parts[1]) : StationsDefaultPort;
			_ipLib.SetUdpSocket(_lastRemoteIp, _lastRemoteFirstPort);
			_ipLib.QueryStations(int.Parse(tbPlaceholderStart.Text), int.Parse(tbPlaceholderIncrement.Text), IPAddress.Parse(_lastRemoteIp).GetAddressBytes());
			_ipLib.QuerySettings(true);
		}

		/// <summary>
		/// Paints a cell whose value differs from the one last read from the station in the
		/// changed colour; IsStationParamModified finds edited rows by the same test.
		/// </summary>
		private void gvStations_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			var station = gvStations.GetRow(e.RowHandle) as Station;
			var stationOld = station == null ? null : GetStationOldByRowHandle(e.RowHandle);
			if (stationOld != null && station.FieldChanged(e.Column.FieldName, stationOld))
			{
				e.Appearance.BackColor = _changedColor;
			}
		}

		private void bbiDownloadFirmware_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (gvStations.SelectedRowsCount <= 0)
				return;
			var openFileDialog = new OpenFileDialog { Filter = "firmware files (*.geh)|*.geh|All files (*.*)|*.*" };
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				DownloadFirmware(openFileDialog.FileName);
			}
		}

		/// <summary>
		/// Uploads a firmware file to the selected stations; the library reboots and queries them
		/// again when done.
		/// </summary>
		private void DownloadFirmware(string fileName)
		{
			try
			{
				var download = new Download(DownloadStationType.DOWNLOAD_STATION_BLACKFIN);
				download.ReadFile(fileName);
				Station[] stations = gvStations.GetSelectedRows().Where(row => row >= 0).Select(GetStationByRowHandle).Where(station => station != null).ToArray();
				SetEnableStateOfMenuButtons(false);
				_ipLib.FirmwareUpload(stations, download, (s, args) => RefreshDataSource());
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Cannot download firmware!");
			}
		}

		/// <summary>
		/// Stops a running firmware download or query: stations still waiting for their turn are
		/// marked Aborted, which the library's download and query loops skip.
		/// </summary>
		private void bbiAbort_ItemClick(object sender, ItemClickEventArgs e)
		{
			foreach (Station station in _ipLib.StationList.Values)
			{
				if (station.Status == Station.StatusE.DownloadFirmware || station.Status == Station.StatusE.Querying)
					station.Status = Station.StatusE.Aborted;
			}
		}

		private void bbiShowSendCustomCommand_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (sendCustomMessageForm == null || sendCustomMessageForm.IsDisposed)
			{
				sendCustomMessageForm = new SendCustomMessageForm(_ipLib);
			}
			sendCustomMessageForm.MyStation = GetStationByRowHandle(gvStations.FocusedRowHandle);
			sendCustomMessageForm.Show(this);
		}
	}
}
