namespace Lanbevel.Utils.Log.Filter.FilterExpression
{
	#region Using directives

	using System.Text;

	#endregion

	/// <summary>
	/// Summary description for OrFilterExpression.
	/// </summary>
	public class OrFilterExpression : IFilterExpression
	{
		private readonly IFilterExpression[] expressions;

		/// <summary>
		/// OrFilterExpression constructor.
		/// </summary>
		/// <param name="expressions"></param>
		public OrFilterExpression(IFilterExpression[] expressions)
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
			// Same layout as the AND variant, e.g. "( a = 1 ) OR ( b = 2 )". Invalid children are
			// skipped, and no valid children gives an empty string.
			StringBuilder expressionString = new StringBuilder();
			int appended = 0;
			for(int i=0; i<this.expressions.Length; i++)
			{
				if(this.expressions[i].IsValidExpression())
				{
					if(appended > 0) expressionString.Append(" OR ");
					expressionString.Append("( ").Append(this.expressions[i].GetExpressionString()).Append(" )");
					appended++;
				}
			}
			return expressionString.ToString();
		}

		#endregion // GetExpressionString

		#region IsValidExpression -------------------------------
		
		/// <summary>
		/// returns true, if expression is valid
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
