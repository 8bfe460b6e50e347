/*
 * Recursively turns a DevExpress filter tree into readable text. The public entry walks a
 * GroupNode's children and joins them with the group's localized operator. It recurses into nested
 * GroupNodes and hands each ClauseNode to the private overload, which writes the caption, the
 * localized operator and the operands. Operator text comes from the active XtraLocalizer, and enum
 * values without a mapping fall back to their enum name. Nested groups with more than one child
 * are wrapped in parentheses; the root group never is.
 */
using System.Collections.Generic;
using System.Linq;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.Data;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils.Localization;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Filtering;

namespace Lanbevel.Utils.Wpf
{
  /// <summary>
  /// Takes a filter tree and returns string representation of it
  /// Code based on DevExpress.Xpf.Editors.Filtering.FilterNodeToStringProcessor
  /// </summary>
  public static class FilterNodeToStringProcessor
  {
    /// <summary>
    /// Formats the filter nodes specified to a readable format.
    /// Based on DevExpress FilterNodeToStringProcessor class
    /// </summary>
    /// <param name="filterColumns">The filter columns - this is used to lookup the actual name of the columns from the bind name</param>
    /// <param name="groupNode">The group node.</param>
    /// <returns></returns>
    public static string FormatFilterNodes( IList<FilterColumn> filterColumns, GroupNode groupNode )
    {
      // Defaults to single-line output, with group operators separated by spaces.
      return FormatFilterNodes( filterColumns, groupNode, false );
    }

    /// <summary>
    /// Formats the filter nodes specified to a readable format.
    /// Based on DevExpress FilterNodeToStringProcessor class
    /// </summary>
    /// <param name="filterColumns">The filter columns - this is used to lookup the actual name of the columns from the bind name</param>
    /// <param name="groupNode">The group node.</param>
    /// <param name="columnsInNewLine"></param>
    /// <returns></returns>
    public static string FormatFilterNodes( IList<FilterColumn> filterColumns, GroupNode groupNode, bool columnsInNewLine )
    {
      // The active localizer is fetched on each call, so a change of the active localizer shows on
      // the next formatting.
      XtraLocalizer<EditorStringId> localizer = XtraLocalizer<EditorStringId>.Active;

      var currentCulture = MultiLang.Culture.Name;

      // Resolved before the empty check, even though an empty group never uses it.
      string groupOperatorName = GetGroupOperatorName( localizer, groupNode.NodeType );
      string result = string.Empty;

      // An empty group yields an empty string, without parentheses even when it is nested.
      if (groupNode.SubNodes.Count < 1)
        return result;

      // Parentheses only for nested groups (ParentNode set) with at least two children. Example:
      // root And with clause A and a nested Or of clauses B and C gives "A… And (B… Or C…)", with
      // And/Or being the localized texts.
      if ( groupNode.SubNodes.Count > 1 && groupNode.ParentNode != null )
        result += "(";

      bool firstSubNode = true;
      foreach ( var node in groupNode.SubNodes )
      {
        if ( !firstSubNode )
        {
          // On one line the operator follows a space; in new-line mode it starts a new line with
          // "\r\n", and the next clause still gets its leading space.
          if ( !columnsInNewLine )
            result += string.Format( " {0}", groupOperatorName );
          else
            result += $"\r\n{groupOperatorName}";
        }

        // Clauses get a separating space only after the first child, while a nested group always
        // receives a leading space, also as the first child.
        if (node is ClauseNode)
        {
          if (!firstSubNode)
            result += " ";
          result += FormatFilterNodes( filterColumns, node as ClauseNode );
        }
        else if (node is GroupNode)
        {
          // columnsInNewLine is passed down so nested groups use the same layout as their parent.
          result += " " + FormatFilterNodes( filterColumns, node as GroupNode, columnsInNewLine );
        }

        // Cleared after every child, whatever its type, so the operator is written before each
        // later child.
        firstSubNode = false;
      }

      if (groupNode.SubNodes.Count > 1 && groupNode.ParentNode != null)
        result += ")";

      return result;
    }

    /// <summary>
    /// Builds "caption operator operands"; the localizer is again the active one at call time.
    /// </summary>
    private static string FormatFilterNodes(IList<FilterColumn> filterColumns, ClauseNode clauseNode)
    {
      XtraLocalizer<EditorStringId> localizer = XtraLocalizer<EditorStringId>.Active;

      // The shown column name is the clause's ColumnHeaderCaption turned into text.
      string result = clauseNode.ColumnHeaderCaption.ToString();
      string operatorName = GetOperatorName(localizer, clauseNode.Operation);
      result += " " + operatorName;

      // When the operator expects operands but none are set, a " ? " placeholder stands in for the
      // value.
      if ( clauseNode.AdditionalOperands.Count == 0 && clauseNode.SecondOperandsCount != OperandsCount.None )
        result += " ? ";

      else if ( clauseNode.AdditionalOperands.Count > 0 )
      {
        // Operands are joined with " ," and prefixed with a space; operands 1 and 2 give " 1 ,2".
        var additionalOperandStrings = string.Format( " {0}", string.Join( " ,", clauseNode.AdditionalOperands.Select( o => o.ToString() ).ToArray() ) );
        // Several operands are parenthesised: " ( 1 ,2)". A single operand 5 becomes "  5",
        // because the prefix space and this format's space add up.
        if ( clauseNode.AdditionalOperands.Count > 1 )
          result += string.Format( " ({0})", additionalOperandStrings );
        else
          result += string.Format( " {0}", additionalOperandStrings );
      }

      return result;
    }

    /// <summary>
    /// Maps the four GroupType values to their localized filter group texts.
    /// </summary>
    private static string GetGroupOperatorName( XtraLocalizer<EditorStringId> localizer, GroupType nodeType )
    {
      switch ( nodeType )
      {
        case GroupType.And:
          return localizer.GetLocalizedString( EditorStringId.FilterGroupAnd );
        case GroupType.Or:
          return localizer.GetLocalizedString( EditorStringId.FilterGroupOr );
        case GroupType.NotAnd:
          return localizer.GetLocalizedString( EditorStringId.FilterGroupNotAnd );
        case GroupType.NotOr:
          return localizer.GetLocalizedString( EditorStringId.FilterGroupNotOr );
        default:
          // Any other group type shows its enum name rather than a localized text.
          return nodeType.ToString();
      }
    }

    /// <summary>
    /// Maps each ClauseType to the EditorStringId of the same name, so the text follows the active
    /// localizer.
    /// </summary>
    private static string GetOperatorName( XtraLocalizer<EditorStringId> localizer, ClauseType operation )
    {
      switch ( operation )
      {
        case ClauseType.Equals:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseEquals );
        case ClauseType.DoesNotEqual:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseDoesNotEqual );
        case ClauseType.Greater:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseGreater );
        case ClauseType.GreaterOrEqual:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseGreaterOrEqual );
        case ClauseType.Less:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseLess );
        case ClauseType.LessOrEqual:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseLessOrEqual );
        case ClauseType.Between:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseBetween );
        case ClauseType.NotBetween:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseNotBetween );
        case ClauseType.Contains:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseContains );
        case ClauseType.DoesNotContain:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseDoesNotContain );
        case ClauseType.BeginsWith:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseBeginsWith );
        case ClauseType.EndsWith:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseEndsWith );
        case ClauseType.Like:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseLike );
        case ClauseType.NotLike:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseNotLike );
        case ClauseType.IsNull:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsNull );
        case ClauseType.IsNotNull:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsNotNull );
        case ClauseType.AnyOf:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseAnyOf );
        case ClauseType.NoneOf:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseNoneOf );
        case ClauseType.IsNullOrEmpty:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsNullOrEmpty );
        case ClauseType.IsNotNullOrEmpty:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsNotNullOrEmpty );
        case ClauseType.IsBeyondThisYear:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsBeyondThisYear );
        case ClauseType.IsLaterThisYear:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsLaterThisYear );
        case ClauseType.IsLaterThisMonth:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsLaterThisMonth );
        case ClauseType.IsNextWeek:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsNextWeek );
        case ClauseType.IsLaterThisWeek:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsLaterThisWeek );
        case ClauseType.IsTomorrow:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsTomorrow );
        case ClauseType.IsToday:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsToday );
        case ClauseType.IsYesterday:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsYesterday );
        case ClauseType.IsEarlierThisWeek:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsEarlierThisWeek );
        case ClauseType.IsLastWeek:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsLastWeek );
        case ClauseType.IsEarlierThisMonth:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsEarlierThisMonth );
        case ClauseType.IsEarlierThisYear:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsEarlierThisYear );
        case ClauseType.IsPriorThisYear:
          return localizer.GetLocalizedString( EditorStringId.FilterClauseIsPriorThisYear );
        default:
          // Clause types without a case here show their enum name unlocalized.
          return operation.ToString();
      }
    }
  }
}
