/*
 * Message filter that matches when a regular expression finds a hit anywhere in a message's
 * ToIcxString text; setting Pattern compiles the expression it uses.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// This class can be used to create RegexFilters
    /// </summary>
    [DataContract]
    public class RegexFilterItem : MessageFilterItem
    {
        private Regex regex;
        private string pattern;
        [DataMember]
        public string Pattern
        {
            get
            {
                return pattern;
            }
            set
            {
                pattern = value;
                // Rebuilt on every set; a null pattern makes the Regex constructor throw
                // ArgumentNullException and a malformed one ArgumentException.
                regex = new Regex(pattern, RegexOptions.Compiled | RegexOptions.Singleline);
            }
        }
        public override bool IsMatch(IMessage message)
        {
            // TextMessage.ToIcxString returns an empty string, so a TextMessage matches only
            // patterns that accept empty input, such as ".*".
            return regex.IsMatch(message.ToIcxString());
        }

        public override bool IsEqual(MessageFilterItem other)
        {
            RegexFilterItem filterItem = other as RegexFilterItem;
            return (filterItem != null && Pattern.Equals(filterItem.Pattern));
        }

        public override string ToString()
        {
            return "RegexFilterItem(Pattern=" + Pattern + "," + base.ToString() + ")";
        }
    }
}
