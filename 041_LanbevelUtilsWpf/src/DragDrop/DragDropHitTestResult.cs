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
            // Element is set before the checks, so it always holds the last visual examined.
            Element = result.VisualHit as UIElement;
            if (Element == null || !UIElementHelper.IsVisibleInTree(Element as FrameworkElement) ||
                !Element.IsHitTestVisible)
                return HitTestResultBehavior.Continue;
            return HitTestResultBehavior.Stop;
        }
    }
}
