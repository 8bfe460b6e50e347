/*
 * Renders one comparison between a date field and a fixed DateTime as filter text, such as Field
 * >= 'value'. AndFilterExpression and OrFilterExpression can combine this text with other
 * expressions.
 */
namespace Lanbevel.Utils.Log.Filter.FilterExpression
{
	#region Using directives

	using System;
	using System.Globalization;
	using System.Text;

	#endregion

	/// <summary>
	/// Summary description for DateTimeFilterExpression.
	/// </summary>
	public class DateTimeFilterExpression : IFilterExpression
	{
		/// <summary>
		/// Written at the start of the text exactly as given, without quoting.
		/// </summary>
		private readonly String fieldName;
		private readonly DateTime itemValue;
		private readonly FilterItemDateTimeOperator itemOperator;

		/// <summary>
		/// DateTimeFilterExpression constructor.
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="itemValue"></param>
		/// <param name="itemOperator"></param>
		public DateTimeFilterExpression(String fieldName, DateTime itemValue, FilterItemDateTimeOperator itemOperator)
		{
			this.fieldName = fieldName;
			this.itemValue = itemValue;
			this.itemOperator = itemOperator;
		}

		/// <summary>
		/// Default Contrucor
		/// </summary>
		public DateTimeFilterExpression()
		{
		}

		#region IFilterExpression Members ------------------------

		/// <summary>
		/// Gets the filter expression string.
		/// </summary>
		public string GetExpressionString()
		{
			// Starts with the field name, then appends the operator and the value as a quoted date
			// string.
			StringBuilder filterString = new StringBuilder(this.fieldName);
			switch(this.itemOperator)
			{
				case FilterItemDateTimeOperator.Equal: 
					// The standard format s with the invariant culture gives yyyy-MM-ddTHH:mm:ss
					// whatever the thread culture, without fractions of a second or a time zone.
					filterString.Append(" = '").Append(this.itemValue.ToString("s", System.Globalization.CultureInfo.InvariantCulture)).Append("'"); 
					break;
				case FilterItemDateTimeOperator.Greaterequal: 
					filterString.Append(" >= '").Append(this.itemValue.ToString("s", System.Globalization.CultureInfo.InvariantCulture)).Append("'"); 
					break;
				case FilterItemDateTimeOperator.Greaterthan: 
					filterString.Append(" > '").Append(this.itemValue.ToString("s", System.Globalization.CultureInfo.InvariantCulture)).Append("'"); 
					break;
				case FilterItemDateTimeOperator.Lessequal: 
					filterString.Append(" <= '").Append(this.itemValue.ToString("s", System.Globalization.CultureInfo.InvariantCulture)).Append("'"); 
					break;
				case FilterItemDateTimeOperator.Lessthan: 
					filterString.Append(" < '").Append(this.itemValue.ToString("s", System.Globalization.CultureInfo.InvariantCulture)).Append("'"); 
					break;
				case FilterItemDateTimeOperator.Notequal: 
					filterString.Append(" != '").Append(this.itemValue.ToString("s", System.Globalization.CultureInfo.InvariantCulture)).Append("'"); 
					break;
			}
			// An operator matching none of the cases appends nothing, leaving just the field name.
			return filterString.ToString();
		}

		/// <summary>
		/// Returns the state of the expression.
		/// </summary>
		/// <returns></returns>
		public bool IsValidExpression()
		{
			// Always valid, so And/Or combinations always include it; the default constructor
			// leaves fieldName null and itemValue at DateTime.MinValue.
			return true;
		}

		#endregion // IFilterExpression Members
	}
}
