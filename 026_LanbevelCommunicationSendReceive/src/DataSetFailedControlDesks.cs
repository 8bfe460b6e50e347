using System.Collections.Generic;
using System.Data;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// Typed DataSet of the control desks that failed while sending or receiving (its designer file
	/// is missing): one row per intercom server and call number.
	/// </summary>
	public class DataSetFailedControlDesks : DataSet
	{
		public DataSetFailedControlDesks()
		{
			this.FailedControlDesks = new DataTable("FailedControlDesks");
			this.FailedControlDesks.Columns.Add("ISNr", typeof(byte));
			this.FailedControlDesks.Columns.Add("CallNr", typeof(string));
			this.Tables.Add(this.FailedControlDesks);
		}

		public DataTable FailedControlDesks { get; }

		public void AddFailedControlDesks(IISNr isNr, IList<ICallNr> failedControlDesks)
		{
			foreach (ICallNr callNr in failedControlDesks)
			{
				this.FailedControlDesks.Rows.Add(isNr.Number, callNr.ToString());
			}
		}
	}
}
