using System;
using System.Data;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
	/// <summary>
	/// Errors a dialog collects per intercom server; Show lists them in XtraFormErrorInfo.
	/// </summary>
	public class ErrorInfo
	{
		private readonly DataSetErrorInfo.ErrorsDataTable errors = new DataSetErrorInfo().Errors;

		public bool AllowShowErrorInfoButton { get; set; } = true;

		public void Add(IISNr isNr, string errorText)
		{
			this.errors.Rows.Add(DateTime.Now, isNr.Number, errorText);
		}

		public void Clear()
		{
			this.errors.Clear();
		}

		public bool IsEmpty()
		{
			return this.errors.Rows.Count == 0;
		}

		public void Show()
		{
			using (XtraFormErrorInfo form = new XtraFormErrorInfo())
			{
				form.DataSource = this.errors;
				form.ShowDialog();
			}
		}
	}

	/// <summary>
	/// Typed DataSet of the error list (its designer file is missing): the Errors table the grid shows.
	/// </summary>
	public class DataSetErrorInfo : DataSet
	{
		public DataSetErrorInfo()
		{
			this.Errors = new ErrorsDataTable();
			this.Tables.Add(this.Errors);
		}

		public ErrorsDataTable Errors { get; }

		public class ErrorsDataTable : DataTable
		{
			public ErrorsDataTable() : base("Errors")
			{
				this.Columns.Add("Occurs", typeof(DateTime));
				this.Columns.Add("ISNr", typeof(byte));
				this.Columns.Add("ErrorText", typeof(string));
			}
		}
	}
}
