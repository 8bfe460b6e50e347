// Stand-in for DevExpress Data's ExpressionEvaluator (DevExpress.Data.Filtering.Helpers): whether an
// object fits a criteria built from the operators of Data.cs, its properties read through property
// descriptors (a dotted name follows references). Used by the user-management client's grid filter and
// by the XPO stand-in's FindObject/GetObjects.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers
{
    public class ExpressionEvaluator
    {
        private readonly PropertyDescriptorCollection properties;
        private readonly CriteriaOperator criteria;
        private readonly bool caseSensitive;

        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria, bool caseSensitive)
        {
            this.properties = properties;
            this.criteria = criteria;
            this.caseSensitive = caseSensitive;
        }

        /// <summary>True when the object fits the criteria (always for no criteria).</summary>
        public bool Fit(object theObject)
        {
            return ReferenceEquals(criteria, null) || Evaluate(criteria, theObject) is true;
        }

        private object Evaluate(CriteriaOperator operand, object theObject)
        {
            switch (operand)
            {
                case OperandProperty property:
                    return property.PropertyName.Split('.').Aggregate(
                        theObject,
                        (o, name) => o == null ? null : (o == theObject ? properties.Find(name, false) : TypeDescriptor.GetProperties(o).Find(name, false))?.GetValue(o));
                case OperandValue value:
                    return value.Value;
                case BinaryOperator binary:
                    var left = Evaluate(binary.LeftOperand, theObject);
                    var right = Evaluate(binary.RightOperand, theObject);
                    if (binary.OperatorType == BinaryOperatorType.Like)
                    {
                        return left != null && right != null && Like(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
                    }

                    int? comparison = Compare(left, right);
                    switch (binary.OperatorType)
                    {
                        case BinaryOperatorType.Equal:
                            return comparison == 0;
                        case BinaryOperatorType.NotEqual:
                            return comparison != 0;
                        case BinaryOperatorType.Greater:
                            return comparison > 0;
                        case BinaryOperatorType.Less:
                            return comparison < 0;
                        case BinaryOperatorType.LessOrEqual:
                            return comparison <= 0;
                        default:
                            return comparison >= 0;
                    }

                default:
                    throw new NotSupportedException("Criteria not supported: " + operand);
            }
        }

        /// <summary>Numbers compare as numbers, a string with anything as text, else by the values' own order; null only equals null.</summary>
        private int? Compare(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null && right == null ? 0 : (int?)null;
            }

            if (IsNumber(left) && IsNumber(right))
            {
                return Convert.ToDecimal(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(right, CultureInfo.InvariantCulture));
            }

            if (left is string || right is string)
            {
                return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            }

            if (left.GetType() == right.GetType() && left is IComparable comparable)
            {
                return comparable.CompareTo(right);
            }

            return Equals(left, right) ? 0 : (int?)null;
        }

        /// <summary>SQL LIKE: % any text, _ one character.</summary>
        private bool Like(string text, string pattern)
        {
            var regex = "^" + string.Concat(pattern.Select(c => c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()))) + "$";
            return Regex.IsMatch(text, regex, caseSensitive ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
        }

        private static bool IsNumber(object value)
        {
            if (value is Enum)
            {
                return false;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
