/*
 * Logs a data activity. The constructor passes no message text, so ActivityMessage falls back to
 * the MessageText format "DataActivityMessage: {0}, {1}, {2}". It then appends the activity type
 * and the data as parameters "1" and "2", after the time stamp at "0". The ActivityType and Data
 * setters update the matching parameter when it exists.
 */
using System;
using System.Linq;

namespace Lanbevel.Utils.Log
{
    public class DataActivityMessage : ActivityMessage
    {
        private DataActivityType activityType;
        private String data;
        public DataActivityMessage(DateTime timeStamp, string source, string workstation, string user, PriorityType priority, DataActivityType activityType, String data)
            :
            base(timeStamp, source, workstation, user, priority)
        {
            this.data = data;
            this.activityType = activityType;

            // Post-increment gives the params orders 1 and 2, matching the lookups in ActivityType
            // (order 1) and Data (order 2); the final increment leaves order at 3, which nothing
            // reads.
            var order = 1;
            this.AddParam(new LogMessageTextParam(string.Format("{0}", order), activityType.ToString(), order++));
            this.AddParam(new LogMessageTextParam(string.Format("{0}", order), data, order++));
        }

        protected internal DataActivityMessage() : base()
        {
            
        }
        #region Properties
        
        public DataActivityType ActivityType
        {
            get
            {
                return this.activityType;
            }

            set
            {
                activityType = value;
                var param = Params.FirstOrDefault(po => po.Order == 1);
                if (param != null)
                {
                    param.Text = activityType.ToString();
                }
            }
        }

        public String Data
        {
            get
            {
                return data;
            }

            set
            {
                // The value, null included, is stored unchanged as the parameter text.
                data = value;
                var param = Params.FirstOrDefault(po => po.Order == 2);
                if (param != null)
                {
                    param.Text = data;
                }
            }
        }

        #endregion

        protected override string MessageText
        {
            get
            {
                return "DataActivityMessage: {0}, {1}, {2}";
            }
        }
    }
}
