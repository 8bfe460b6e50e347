/*
 * Builds message box identifiers by joining ApplicationHelper.ProductName, an optional kind word
 * and "MessageBox", and maps a MessageBoxImage to the matching identifier.
 */
using System.Windows;

using Lanbevel.Utils.Misc;

namespace Lanbevel.Utils.Wpf
{
    public static class CustomMessageBoxId
    {
        public static readonly string Default = string.Format(@"{0}{1}", ApplicationHelper.ProductName, MessageBox);
        public static readonly string Information = string.Format(@"{0}Information{1}", ApplicationHelper.ProductName, MessageBox);
        public static readonly string Question = string.Format(@"{0}Question{1}", ApplicationHelper.ProductName, MessageBox);
        public static readonly string Warning = string.Format(@"{0}Warning{1}", ApplicationHelper.ProductName, MessageBox);
        public static readonly string Error = string.Format(@"{0}Error{1}", ApplicationHelper.ProductName, MessageBox);
                                                    
        /// <summary>
        /// Asterisk shares its value with Information, Exclamation with Warning, and Error with
        /// Hand and Stop, so those map here too; None and any other value give Default.
        /// </summary>
        internal static string FromImage(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Asterisk:
                    return Information;
                case MessageBoxImage.Error:
                    return Error;
                case MessageBoxImage.Exclamation:
                    return Warning;
                case MessageBoxImage.Question:
                    return Question;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// A const, so the static initializers above can use it even though it is declared after
        /// them.
        /// </summary>
        private const string MessageBox = @"MessageBox";
    }
}
