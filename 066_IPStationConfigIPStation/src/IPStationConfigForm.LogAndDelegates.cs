/*
 * Declares this part of the form's class: a static log4net logger plus private enum and delegate
 * types. The logger is named after the declaring type, and the enum and delegates are only
 * declared here.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Lanbevel.Utils;
using Lanbevel.Utils.Setup;

using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.IPStationCommunication;
using DevExpress.UserSkins;

using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraBars.Helpers;

using IPStationConfig.IPStation.Controls;
using System.Security.Principal;



namespace IPStationConfig.IPStation
{
	public partial class IPStationConfigForm : DevExpress.XtraEditors.XtraForm 
	{
		#region Logging
    /// <summary>
    /// GetCurrentMethod().DeclaringType evaluates to IPStationConfigForm, so log output is
    /// categorized under the form's full type name.
    /// </summary>
    private static readonly log4net.ILog log =
			log4net.LogManager.GetLogger
				(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion
		
		/// <summary>
		/// NoAction is fixed at 0, so a default-initialized field of this enum reads as NoAction;
		/// UnknwonAction is pinned at 99, apart from the implicitly numbered 1 and 2.
		/// </summary>
		private enum CurrentQueryAction
		{
			NoAction= 0,
			QueryRemoteStations,
			QueryStations,
			UnknwonAction = 99,
		}

		/// <summary>
		/// The flag travels with the station dictionary so one call can both bind the data and
		/// decide which rows get selected.
		/// </summary>
		private delegate void SetDatasourceDelegate(Dictionary<string, Lanbevel.Communication.IPCommunication.Station> stations, bool selectRowsWithPassword);

		private delegate void UpdateDataGridDelegate(object dataSource);

		/// <summary>
		/// Takes a single flag that enables or disables the menu buttons as a group.
		/// </summary>
		private delegate void UpdateEnableStateOfMenuButtons(bool enabled);

		private delegate void UpdateSetPingButton(bool enabled);
	}
}
