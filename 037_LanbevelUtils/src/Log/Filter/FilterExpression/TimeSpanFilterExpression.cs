/*
 * Builds a relative time filter: a count and a unit (hour, day, week, month or year) become a
 * cutoff that far back from the current local time, and the field is compared with it. The count
 * and unit come either directly or from a string of the form count;unit, read by ValueFromString
 * and ValueTypeFromString. DateTime.Now is read inside GetExpressionString, so the cutoff is
 * recomputed each time the text is built.
 */
namespace Lanbevel.Utils.Log.Filter.FilterExpression
{
	#region Using directives

	using System;
	using System.Text;

	#endregion

	/// <summary>
	/// Summary description for TimeSpanFilterExpression.
	/// </summary>
	public class TimeSpanFilterExpression : IFilterExpression
	{
		/// <summary>
		/// Separator between the count and the unit in the value string.
		/// </summary>
		private static readonly char[] valueDeliminator = { ';' };
		private readonly string fieldName;
		private readonly FilterItemTimeSpanOperator itemOperator;
		private readonly int timeSpanValue;
		private readonly TimeSpanValueType timeSpanValueType;

		/// <summary>
		/// TimeSpanFilterExpression constructor.
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="timeSpanValueString"></param>
		/// <param name="itemOperator"></param>
		public TimeSpanFilterExpression(string fieldName, string timeSpanValueString, FilterItemTimeSpanOperator itemOperator)
		{
			this.fieldName = fieldName;
			this.itemOperator = itemOperator;
			// Both parts come from the same string; a string without a second part yields type
			// Unknown, which makes IsValidExpression false.
			this.timeSpanValue = ValueFromString(timeSpanValueString);
			this.timeSpanValueType = ValueTypeFromString(timeSpanValueString);
		}

		/// <summary>
		/// TimeSpanFilterExpression constructor.
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="timeSpanValue"></param>
		/// <param name="timeSpanValueType"></param>
		/// <param name="itemOperator"></param>
		public TimeSpanFilterExpression(string fieldName, int timeSpanValue, TimeSpanValueType timeSpanValueType, FilterItemTimeSpanOperator itemOperator)
		{
			this.fieldName = fieldName;
			this.timeSpanValue = timeSpanValue;
			this.timeSpanValueType = timeSpanValueType;
			this.itemOperator = itemOperator;
		}

		/// <summary>
		/// Default Contrucor
		/// </summary>
		public TimeSpanFilterExpression()
		{
		}

		/// <summary>
		/// Value from string.
		/// </summary>
		/// <param name="valueString"></param>
		/// <returns></returns>
		public static int ValueFromString(string valueString)
		{
			// Null gives int.MaxValue. Otherwise the text before the first semicolon goes through
			// Convert.ToInt32, which throws FormatException for non-numeric text; for example,
			// 12;3 gives 12.
			if(valueString == null) return int.MaxValue;
			string[] values = valueString.Split(valueDeliminator);
			if(values.Length < 1) return int.MaxValue;
			return Convert.ToInt32(values[0]);
		}

		/// <summary>
		/// Value type from string.
		/// </summary>
		/// <param name="valueString"></param>
		/// <returns></returns>
		public static TimeSpanValueType ValueTypeFromString(string valueString)
		{
			if(valueString == null) return TimeSpanValueType.Unknown;
			string[] values = valueString.Split(valueDeliminator);
			if(values.Length < 2) return TimeSpanValueType.Unknown;
			// The integer after the first semicolon is cast to TimeSpanValueType; the cast itself
			// accepts any integer.
			return (TimeSpanValueType) Convert.ToInt32(values[1]);
		}

		#region GetExpressionString ------------------------------

		/// <summary>
		/// Create string.
		/// </summary>
		/// <returns></returns>
		public string GetExpressionString()
		{
			StringBuilder filterString = new StringBuilder(this.fieldName);
			// The cutoff is based on local time at the moment the text is built.
			DateTime dtFilter = DateTime.Now;
			switch(this.timeSpanValueType)
			{
				case TimeSpanValueType.Hour: dtFilter = DateTime.Now.AddHours(-this.timeSpanValue); break;
				case TimeSpanValueType.Day: dtFilter = DateTime.Now.AddDays(-this.timeSpanValue); break;
				// Weeks are converted to days, so a count of 2 subtracts 14 days.
				case TimeSpanValueType.Week: dtFilter = DateTime.Now.AddDays(-7 * this.timeSpanValue); break;
				case TimeSpanValueType.Month: dtFilter = DateTime.Now.AddMonths(-this.timeSpanValue); break;
				case TimeSpanValueType.Year: dtFilter = DateTime.Now.AddYears(-this.timeSpanValue); break;
				// An Unknown or unlisted type throws; And/Or combinations never reach this for
				// Unknown, because IsValidExpression excludes it first.
				default:throw new ArgumentException("Unknown timespan type");
			}
			switch(this.itemOperator) 
			{
				// IsPartof keeps rows at or after the cutoff, that is, inside the span, and
				// IsNotPartOf keeps older rows. Example: 3 days with IsPartof gives Field >=
				// 'cutoff', where cutoff is now minus 3 days in the s format.
				case FilterItemTimeSpanOperator.IsPartof: filterString.Append(" >= '").Append(dtFilter.ToString("s")).Append("'"); break;
				case FilterItemTimeSpanOperator.IsNotPartOf: filterString.Append(" < '").Append(dtFilter.ToString("s")).Append("'"); break;
				default:	throw new ArgumentException("Unknown timespan operator");
			}
			return filterString.ToString();
		}

		#endregion // GetExpressionString

		#region IsValidExpression ---------------------------------

		/// <summary>
		/// Is there a value range?
		/// </summary>
		/// <returns></returns>
		public bool IsValidExpression()
		{
			// Valid whenever a unit was set; the count is not checked here.
			return this.timeSpanValueType != TimeSpanValueType.Unknown;
		}

		#endregion // IsValidExpression
	}
}
