using System;
using System.Reflection;
using System.Windows.Forms;

namespace Lanbevel.Communication.CommunicationCCT
{
    public static class ControlInvokeExtensions
    {
        /// <summary>
        /// Calls the control's own method on the control's UI thread and returns its result.
        /// </summary>
        public static object Invoke(this Control control, MethodBase method, params object[] args)
        {
            return control.Invoke(new Func<object>(() => method.Invoke(control, args)));
        }
    }
}
