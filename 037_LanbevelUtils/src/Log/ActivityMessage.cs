/*
 * Base for activity log entries whose text is a format string with numbered parameters; each entry
 * is tagged with the current culture's two-letter language and keeps the activity time as
 * parameter "0", order 0, leaving orders 1 and up to derived classes.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Globalization;

namespace Lanbevel.Utils.Log
{
    public abstract class ActivityMessage : LogMessageText
    {
        protected const int OrderOffset = 1;

        private DateTime activityTimeStamp;

        protected internal ActivityMessage() : base()
        {
        }

        /// <summary>
        /// Passing Id 0, which is UnknownMessageId, makes LogMessageText.AllowedToAddToMSMQ skip
        /// its id range check.
        /// </summary>
        protected ActivityMessage(DateTime timeStamp, string source, string workstation, string user, PriorityType priority, string messageText = null)
            :base(0, source, workstation, user, priority, string.Empty)
        {
            Message = messageText ?? MessageText;
            LanguageText = messageText ?? MessageText;
            Language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            ActivityTimeStamp = timeStamp;
            // ActivityTimeStamp was set before this param existed, so its setter changed nothing;
            // this first text uses the current culture, while later sets use the culture named by
            // Language.
            AddParam(new LogMessageTextParam("0", ActivityTimeStamp.ToString(), 0));
        }

        protected abstract String MessageText { get; }

        #region Properties

        public DateTime ActivityTimeStamp
        {
            get
            {
                return this.activityTimeStamp;
            }

            set
            {
                activityTimeStamp = value;
                var param = Params.FirstOrDefault(po => po.Order == 0);
                if (param != null)
                {
                    param.Text = ActivityTimeStamp.ToString(CultureInfo.GetCultureInfo(this.Language));
                }
            }
        }

        #endregion
    }
}
