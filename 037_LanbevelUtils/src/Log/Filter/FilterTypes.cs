namespace Lanbevel.Utils.Log.Filter
{
    /// <summary>
    /// Part of a filter; GetExpressionString gives its text for a row filter.
    /// </summary>
    public interface IFilterExpression
    {
        string GetExpressionString();

        bool IsValidExpression();
    }

    public enum FilterItemStringOperator
    {
        Equal,
        NotEqual,
        Beginswith,
        Endswith,
        Contains,
        NotContains
    }

    public enum FilterItemNumericOperator
    {
        Equal,
        Notequal,
        Greaterthan,
        Greaterequal,
        Lessthan,
        Lessequal
    }

    public enum FilterItemDateTimeOperator
    {
        Equal,
        Notequal,
        Greaterthan,
        Greaterequal,
        Lessthan,
        Lessequal
    }

    public enum FilterItemTimeSpanOperator
    {
        IsPartof,
        IsNotPartOf
    }

    /// <summary>
    /// Unit of a time span filter; stored as its number in "count;type".
    /// </summary>
    public enum TimeSpanValueType
    {
        Unknown,
        Hour,
        Day,
        Week,
        Month,
        Year
    }

    // The members are not known from the code.
    public enum FilterStoreLoadEventResult
    {
    }
}
