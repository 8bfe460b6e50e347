/*
 * Lists the log message classes and LogMessageTextParam in one place for code that needs their
 * Type objects.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Utils.Log;

namespace Lanbevel.Utils.Log
{
    public static class LogMessageTypes
    {
        public static List<Type> GetTypes()
        {
            // A new list is built on every call, so a caller may change its copy without affecting
            // others.
            return new List<Type>()
                       {
                           typeof (LogMessage),
                           typeof (LogMessageRegex),
                           typeof (LogMessageOpc),
                           typeof (LogMessageText),
                           typeof (LogMessageTextParam),
                           typeof (ProtocolMessage),
                           typeof (UserActivityMessage),
                           typeof(CallActivityMessage),
                           typeof(DataActivityMessage)                           
                       };
        }
    }
}
