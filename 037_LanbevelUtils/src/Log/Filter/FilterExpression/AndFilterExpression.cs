namespace Lanbevel.Utils.Log.Filter.FilterExpression
{
	#region Using directives ---------------------------------

	using System.Text;

	#endregion

	/// <summary>
	/// Summary description for AndFilterExpression.
	/// </summary>
	public class AndFilterExpression : IFilterExpression
	{
		private readonly IFilterExpression[] expressions;

		/// <summary>
		/// AndFilterExpression constructor.
		/// </summary>
		/// <param name="expressions"></param>
		public AndFilterExpression(IFilterExpression[] expressions)
		{
			this.expressions = expressions;
		}

		#region GetExpressionString ------------------------------

		/// <summary>
		/// Creates the filter expression string.
		/// </summary>
		/// <returns></returns>
		public string GetExpressionString()
		{
			// Invalid children are skipped, and each valid child is wrapped in parentheses, e.g.
			// "( a = 1 ) AND ( b = 2 )". With no valid children the result is an empty string.
			StringBuilder expressionString = new StringBuilder();
			int appended = 0;
			for(int i=0; i<this.expressions.Length; i++)
			{
				if(this.expressions[i].IsValidExpression())
				{
					if(appended > 0) expressionString.Append(" AND ");
					expressionString.Append("( ").Append(this.expressions[i].GetExpressionString()).Append(" )");
					appended++;
				}
			}
			return expressionString.ToString();
		}

		#endregion // GetExpressionString

		#region IsValidExpression -------------------------------
		
		/// <summary>
		/// returns the state of the expression.
		/// </summary>
		/// <returns></returns>
		public bool IsValidExpression()
		{
			// Valid as soon as one child is valid, so an empty array is never valid.
			foreach(IFilterExpression exp in this.expressions)
			{
				if(exp.IsValidExpression()) return true;
			}
			return false;
		}

		#endregion // IsValidExpression

	}
}
