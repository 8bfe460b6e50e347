/*
 * Renders one comparison between a numeric field and a value as filter text, with the value left
 * unquoted. Field name, operator and value are fixed at construction, and GetExpressionString only
 * joins them.
 */
namespace Lanbevel.Utils.Log.Filter.FilterExpression
{
	#region Using directives

	using System.Text;

	#endregion

	/// <summary>
	/// Summary description for NumberFilterExpression.
	/// </summary>
	public class NumberFilterExpression : IFilterExpression
	{
		private readonly string fieldName;
		/// <summary>
		/// Kept as text and appended verbatim without quotes or parsing, so the caller must supply
		/// the literal exactly as it should appear.
		/// </summary>
		private readonly string itemValue;
		private readonly FilterItemNumericOperator itemOperator;

		/// <summary>
		/// NumberFilterExpression Constructor
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="itemValue"></param>
		/// <param name="itemOperator"></param>
		public NumberFilterExpression(string fieldName, string itemValue, FilterItemNumericOperator itemOperator)
		{
			this.fieldName = fieldName;
			this.itemValue = itemValue;
			this.itemOperator = itemOperator;
		}

		#region IFilterExpression Members ------------------------

		/// <summary>
		/// Expression String anlegen.
		/// </summary>
		/// <returns></returns>
		public string GetExpressionString()
		{
			StringBuilder filterString = new StringBuilder(this.fieldName);
			switch(this.itemOperator)
			{
				// Example: field Level, operator Greaterequal and value 3 give Level >= 3.
				case FilterItemNumericOperator.Equal: filterString.Append(" = ").Append(this.itemValue); break;
				case FilterItemNumericOperator.Greaterequal: filterString.Append(" >= ").Append(this.itemValue); break;
				case FilterItemNumericOperator.Greaterthan: filterString.Append(" > ").Append(this.itemValue); break;
				case FilterItemNumericOperator.Lessequal: filterString.Append(" <= ").Append(this.itemValue); break;
				case FilterItemNumericOperator.Lessthan: filterString.Append(" < ").Append(this.itemValue); break;
				case FilterItemNumericOperator.Notequal: filterString.Append(" != ").Append(this.itemValue); break;
			}
			// An operator outside the six cases leaves just the field name.
			return filterString.ToString();
		}

		/// <summary>
		/// Returning a valid expression.
		/// </summary>
		/// <returns></returns>
		public bool IsValidExpression()
		{
			// Always valid, so And/Or combinations always include this comparison.
			return true;
		}

		#endregion // IFilterExpression Members
	}
}
