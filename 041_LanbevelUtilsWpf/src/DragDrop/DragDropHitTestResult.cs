using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Utils;

namespace Lanbevel.Utils.Wpf.DragDrop
{
    public class DragDropHitTestResult
    {
        public UIElement Element { get; private set; }

        /// <summary>
        /// Hit-test callback that stops at the first visible, hit-testable UIElement and passes
        /// over every other visual.
        /// </summary>
        public HitTestResultBehavior CallBack(HitTestResult result)
        {
            // Element is set only after the checks pass, so it holds the accepted visual or null.
            var element = result.VisualHit as UIElement;
            if (element == null || !UIElementHelper.IsVisibleInTree(element as FrameworkElement) ||
                !element.IsHitTestVisible)
                return HitTestResultBehavior.Continue;
            Element = element;
            return HitTestResultBehavior.Stop;
        }
    }
}
