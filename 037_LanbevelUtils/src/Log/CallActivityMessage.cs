/*
 * Logs a call activity. The public constructor passes a four-slot format string to
 * ActivityMessage. It then appends the activity type, both calls and the alarm flag as parameters
 * with placeholders and orders 1 to 4, after the time stamp at order 0. Each property setter
 * writes its field and, when a parameter with the matching order exists, rewrites that parameter's
 * text so the rendered message follows later changes.
 */
using System;
using System.Xml.Serialization;
using System.Linq;

namespace Lanbevel.Utils.Log
{
    public class CallActivityMessage : ActivityMessage
    {
        /// <summary>
        /// These backing fields are mirrored by the order 1 to 4 parameters; the properties keep
        /// both in step, so writing these fields directly would leave the parameter texts stale.
        /// </summary>
        CallActivityType activityType;
        string call1;
        string call2;
        bool isAlarm;

        private const String LongCallActivitiyMessage = "CallActivityMessage: {0}, {1}, {2}, {3}, {4}, {5}";
        private const String ShortCallActivityMessage = "CallActivityMessage: {0}, {1}, {2}, {3}";

        /// <summary>
        /// Always passes ShortCallActivityMessage as the message text; only the private overload
        /// accepts a different format string.
        /// </summary>
        public CallActivityMessage(DateTime timeStamp, string source, string workstation, string user, PriorityType priority, CallActivityType activityType, 
                    string call1, string call2, bool isAlarm)
            : this(timeStamp, source, workstation, user, priority, activityType, call1, call2, isAlarm, ShortCallActivityMessage)            
        {
        }

        protected internal CallActivityMessage()
            : base()
        {
        }

        private CallActivityMessage(DateTime timeStamp, string source, string workstation, string user, PriorityType priority, CallActivityType activityType, 
                    string call1, string call2, bool isAlarm, String messageText)
            : base(timeStamp, source, workstation, user, priority, messageText)
        {
            // order is post-incremented, so the four params get placeholder and order "1"/1,
            // "2"/2, "3"/3 and "4"/4, and the last call omits ++ because nothing follows;
            // placeholders must stay unique, since AddParam throws ArgumentNullException on a
            // duplicate such as a second "1".
            var order = 1;

            this.activityType = activityType;
            this.call1 = call1;
            this.call2 = call2;
            this.isAlarm = isAlarm;

            this.AddParam(new LogMessageTextParam(string.Format("{0}", order), activityType.ToString(), order++));
            this.AddParam(new LogMessageTextParam(string.Format("{0}", order), call1, order++));
            this.AddParam(new LogMessageTextParam(string.Format("{0}", order), call2, order++));
            this.AddParam(new LogMessageTextParam(string.Format("{0}", order), isAlarm.ToString(), order));
        }

        #region Properties


        public CallActivityType ActivityType
        {
            get
            {
                return activityType;
            }
            set
            {
                activityType = value;
                // An instance from the parameterless constructor has no params, so only the field
                // changes there.
                var param = this.Params.FirstOrDefault(p => p.Order == 1);
                if (param != null)
                {
                    param.Text = activityType.ToString();
                }
            }
        }

        public string Call1
        {
            get
            {
                return call1;
            }
            set
            {
                call1 = value;
                var param = this.Params.FirstOrDefault(p => p.Order == 2);
                if (param != null)
                {
                    param.Text = call1;
                }
            }
        }

        public string Call2
        {
            get
            {
                return call2;
            }
            set
            {
                call2 = value;
                var param = this.Params.FirstOrDefault(p => p.Order == 3);
                if (param != null)
                {
                    param.Text = call2;
                }
            }
        }

        public bool IsAlarm
        {
            get
            {
                return isAlarm;
            }
            set
            {
                isAlarm = value;
                var param = this.Params.FirstOrDefault(p => p.Order == 4);
                if (param != null)
                {
                    param.Text = isAlarm.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the same four-slot format the public constructor passes; ActivityMessage uses it
        /// only when it is given a null message text.
        /// </summary>
        protected override string MessageText
        {

            get
            {
                return ShortCallActivityMessage;
            }
        }
        #endregion
    }
}
