// Stand-in for DevExpress Data and Data.Filtering (not served): sort and unbound-column enums, the
// selection-changed event of the grid views, and the criteria operators the code builds, which
// print as criteria text.
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum CacheRowValuesMode { CacheAll, Disabled }

    public class CurrencyDataController
    {
        /// <summary>Set by the code once at start; the views here do no threading checks.</summary>
        public static bool DisableThreadingProblemsDetection { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, int.MinValue) { }
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like }

    /// <summary>A filter condition; ToString gives its criteria text, e.g. [Name] = 'x'.</summary>
    public abstract class CriteriaOperator
    {
        public static string ToString(CriteriaOperator op) => ReferenceEquals(op, null) ? "" : op.ToString();
        internal static CriteriaOperator Wrap(object value) => value as CriteriaOperator ?? new OperandValue(value);
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
        public override string ToString() => "[" + PropertyName + "]";
        public override bool Equals(object obj) => obj is OperandProperty o && o.PropertyName == PropertyName;
        public override int GetHashCode() => (PropertyName ?? "").GetHashCode();
        public static BinaryOperator operator ==(OperandProperty left, object right) => new BinaryOperator(left, Wrap(right), BinaryOperatorType.Equal);
        public static BinaryOperator operator !=(OperandProperty left, object right) => new BinaryOperator(left, Wrap(right), BinaryOperatorType.NotEqual);
        public static BinaryOperator operator >(OperandProperty left, object right) => new BinaryOperator(left, Wrap(right), BinaryOperatorType.Greater);
        public static BinaryOperator operator <(OperandProperty left, object right) => new BinaryOperator(left, Wrap(right), BinaryOperatorType.Less);
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString()
        {
            switch (Value)
            {
                case null: return "null";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case bool b: return b ? "True" : "False";
                case DateTime d: return "#" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#";
                case Guid g: return "{" + g + "}";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return "'" + Value.ToString().Replace("'", "''") + "'";
            }
        }
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator() { }
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value) : this(new OperandProperty(propertyName), Wrap(value), BinaryOperatorType.Equal) { }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }
        public override string ToString()
        {
            string op = OperatorType == BinaryOperatorType.Equal ? "=" : OperatorType == BinaryOperatorType.NotEqual ? "<>" : OperatorType == BinaryOperatorType.Greater ? ">"
                : OperatorType == BinaryOperatorType.Less ? "<" : OperatorType == BinaryOperatorType.LessOrEqual ? "<=" : OperatorType == BinaryOperatorType.GreaterOrEqual ? ">=" : "Like";
            return ToString(LeftOperand) + " " + op + " " + ToString(RightOperand);
        }
    }
}

namespace DevExpress.Data.Filtering.Helpers { internal static class NamespaceMarker { } }

namespace DevExpress.Data.ExpressionEditor { internal static class NamespaceMarker { } }
