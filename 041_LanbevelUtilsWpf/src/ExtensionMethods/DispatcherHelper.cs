using System.Windows;
using System.Windows.Threading;

namespace Lanbevel.Utils.Wpf.ExtensionMethods
{
    /// <summary>
    /// Lets pending layout and dispatcher work run before the caller goes on.
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// Updates the element's layout, then runs the dispatcher until everything queued above
        /// background priority (rendering and input included) has been processed.
        /// </summary>
        public static void UpdateLayoutAndDoEvents(UIElement element)
        {
            element.UpdateLayout();
            DoEvents(element.Dispatcher);
        }

        private static void DoEvents(Dispatcher dispatcher)
        {
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
