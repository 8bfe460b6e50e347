/*
 * Renders one text comparison as filter text, using = or != for exact matches and LIKE or NOT LIKE
 * with % wildcards for prefix, suffix and substring tests. The value is quoted, and embedded
 * single quotes are doubled first by EscapedValue. A null value marks the item as unset through
 * IsValidExpression.
 */
namespace Lanbevel.Utils.Log.Filter.FilterExpression
{
	#region Using directives

	using System;
	using System.Text;

	#endregion

	/// <summary>
	/// Summary description for StringFilterExpression.
	/// </summary>
	public class StringFilterExpression : IFilterExpression
	{
		private readonly string fieldName;
		private readonly string itemValue;
		private readonly FilterItemStringOperator itemOperator;

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="itemValue"></param>
		/// <param name="itemOperator"></param>
		public StringFilterExpression(string fieldName, string itemValue, FilterItemStringOperator itemOperator)
		{
			this.fieldName = fieldName;
			this.itemValue = itemValue;
			this.itemOperator = itemOperator;
		}

		/// <summary>
		/// Value with quotes doubled for use inside a string literal.
		/// </summary>
		private string EscapedValue
		{
			// Doubles each single quote so the value stays inside one quoted literal. For example,
			// it's becomes it''s; null stays null.
			get { return this.itemValue == null ? null : this.itemValue.Replace("'", "''"); }
		}

		#region IFilterExpression Members ------------------------

		/// <summary>
		/// Expression String
		/// </summary>
		/// <returns></returns>
		public string GetExpressionString()
		{
			// Field name first, then the operator text, the escaped value and the closing quote
			// with any wildcard.
			StringBuilder filterString = new StringBuilder(this.fieldName);
			switch(this.itemOperator)
			{
				case FilterItemStringOperator.Equal: 
					filterString.Append(" = '");
					filterString.Append(this.EscapedValue);
					filterString.Append("'"); break;
				// Example: field Name with value ab gives Name LIKE 'ab%' for Beginswith, Name
				// LIKE '%ab%' for Contains and Name LIKE '%ab' for Endswith.
				case FilterItemStringOperator.Beginswith: 
					filterString.Append(" LIKE '");
					filterString.Append(this.EscapedValue);
					filterString.Append("%'"); break;
				case FilterItemStringOperator.Contains: 
					filterString.Append(" LIKE '%");
					filterString.Append(this.EscapedValue);
					filterString.Append("%'"); break;
				case FilterItemStringOperator.Endswith: 
					filterString.Append(" LIKE '%");
					filterString.Append(this.EscapedValue);
					filterString.Append("'"); break;
				case FilterItemStringOperator.NotContains: 
					filterString.Append(" NOT LIKE '%");
					filterString.Append(this.EscapedValue);
					filterString.Append("%'"); break;
				case FilterItemStringOperator.NotEqual: 
					filterString.Append(" != '");
					filterString.Append(this.EscapedValue);
					filterString.Append("'"); break;
				default:
					// Unlike the number and date expressions, an unknown operator throws instead
					// of returning only the field name.
					throw new ArgumentException("Unsupported operator "+this.itemOperator);
			}
			return filterString.ToString();
		}

		/// <summary>
		/// Returns true, if a value is set.
		/// </summary>
		/// <returns></returns>
		public bool IsValidExpression()
		{
			// And/Or combinations skip the item when this is false, so a null value never reaches
			// GetExpressionString through them.
			return this.itemValue != null;
		}

		#endregion // IFilterExpression Members
	}
}
