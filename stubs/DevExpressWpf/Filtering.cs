// Stand-in for the DevExpress WPF filter editor's node tree (DevExpress.Xpf.Editors.Filtering and the
// clause types of DevExpress.Data.Filtering.Helpers, not served): group and clause nodes as 041's
// FilterNodeToStringProcessor reads them.
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering.Helpers
{
    public enum ClauseType
    {
        Equals, DoesNotEqual, Greater, GreaterOrEqual, Less, LessOrEqual, Between, NotBetween, Contains,
        DoesNotContain, BeginsWith, EndsWith, Like, NotLike, IsNull, IsNotNull, AnyOf, NoneOf, IsNullOrEmpty,
        IsNotNullOrEmpty, IsBeyondThisYear, IsLaterThisYear, IsLaterThisMonth, IsNextWeek, IsLaterThisWeek,
        IsTomorrow, IsToday, IsYesterday, IsEarlierThisWeek, IsLastWeek, IsEarlierThisMonth, IsEarlierThisYear,
        IsPriorThisYear
    }

    public enum GroupType { And, Or, NotAnd, NotOr }

    public enum OperandsCount { None, One, Two, Several }
}

namespace DevExpress.Xpf.Editors
{
    public enum EditorStringId
    {
        FilterGroupAnd, FilterGroupOr, FilterGroupNotAnd, FilterGroupNotOr,
        FilterClauseEquals, FilterClauseDoesNotEqual, FilterClauseGreater, FilterClauseGreaterOrEqual,
        FilterClauseLess, FilterClauseLessOrEqual, FilterClauseBetween, FilterClauseNotBetween,
        FilterClauseContains, FilterClauseDoesNotContain, FilterClauseBeginsWith, FilterClauseEndsWith,
        FilterClauseLike, FilterClauseNotLike, FilterClauseIsNull, FilterClauseIsNotNull, FilterClauseAnyOf,
        FilterClauseNoneOf, FilterClauseIsNullOrEmpty, FilterClauseIsNotNullOrEmpty, FilterClauseIsBeyondThisYear,
        FilterClauseIsLaterThisYear, FilterClauseIsLaterThisMonth, FilterClauseIsNextWeek,
        FilterClauseIsLaterThisWeek, FilterClauseIsTomorrow, FilterClauseIsToday, FilterClauseIsYesterday,
        FilterClauseIsEarlierThisWeek, FilterClauseIsLastWeek, FilterClauseIsEarlierThisMonth,
        FilterClauseIsEarlierThisYear, FilterClauseIsPriorThisYear
    }
}

namespace DevExpress.Xpf.Editors.Filtering
{
    public abstract class FilterControlNode
    {
        public GroupNode ParentNode { get; internal set; }
    }

    /// <summary>A group of clauses joined by And/Or.</summary>
    public class GroupNode : FilterControlNode
    {
        public GroupType NodeType { get; set; }

        public IList<FilterControlNode> SubNodes { get; } = new SubNodeList();

        private sealed class SubNodeList : System.Collections.ObjectModel.Collection<FilterControlNode>
        {
        }

        public void Add(FilterControlNode node)
        {
            node.ParentNode = this;
            SubNodes.Add(node);
        }
    }

    /// <summary>A column, an operation and its operands.</summary>
    public class ClauseNode : FilterControlNode
    {
        public object ColumnHeaderCaption { get; set; }

        public ClauseType Operation { get; set; }

        /// <summary>
        /// Starts empty, and nothing in this stub fills it; in DevExpress the filter control fills
        /// a clause's operands from its criteria.
        /// </summary>
        public IList<CriteriaOperator> AdditionalOperands { get; } = new List<CriteriaOperator>();

        public OperandsCount SecondOperandsCount
        {
            get
            {
                switch (Operation)
                {
                    case ClauseType.IsNull:
                    case ClauseType.IsNotNull:
                    case ClauseType.IsNullOrEmpty:
                    case ClauseType.IsNotNullOrEmpty:
                        return OperandsCount.None;
                    case ClauseType.Between:
                    case ClauseType.NotBetween:
                        return OperandsCount.Two;
                    case ClauseType.AnyOf:
                    case ClauseType.NoneOf:
                        return OperandsCount.Several;
                    default:
                        return Operation >= ClauseType.IsBeyondThisYear ? OperandsCount.None : OperandsCount.One;
                }
            }
        }
    }
}
