/*
 * Carries a notification's message, identifier and data, plus flags for unhandled exceptions and
 * app termination.
 */
using Lanbevel.Utils;

namespace Lanbevel.Utils.Application
{
    public class NotificationInfo
    {
        public string Message { get; set; }

        public string MessageId { get; set; }

        public object Data { get; set; }

        public System.Exception Exception
        {
            // Returns null unless Data holds an exception.
            get { return Data as System.Exception; }
        }

        public bool IsUnhandledException { get; set; }

        public bool IsAppTerminating { get; set; }
    }
}
