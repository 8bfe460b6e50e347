/*
 * Holds one placeholder, its replacement text and a sort order for LogMessageText's parameter
 * list.
 */
namespace Lanbevel.Utils.Log
{
    public class LogMessageTextParam
    {
        public const int InvalidOrder = -1;

        #region Constructors & Destructors
        /// <summary>
        /// order defaults to InvalidOrder (-1), which UseParamOrder does not count as ordered.
        /// </summary>
        public LogMessageTextParam(string placeHolder, string text, int order = InvalidOrder, bool useBrace = true)
        {
            PlaceHolder = placeHolder;
            Text = text;
            Order = order;
            UseBrace = useBrace;
        }

        private LogMessageTextParam()
        {
        }
        #endregion

        #region Public Properties
        public string PlaceHolder { get; set; }

        public string Text { get; set; }

        public int Order { get; set; }

        public bool UseBrace { get; set; }
        #endregion
    }
}
