using System.Windows;
using System.Windows.Media;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// The presentation source of a visual tree that runs on its own thread and is shown in a
    /// HostVisual of another thread's tree.
    /// </summary>
    public class VisualTargetPresentationSource : PresentationSource
    {
        private readonly VisualTarget visualTarget;

        public VisualTargetPresentationSource(HostVisual hostVisual)
        {
            visualTarget = new VisualTarget(hostVisual);
        }

        public override Visual RootVisual
        {
            get { return visualTarget.RootVisual; }
            set
            {
                var oldRoot = visualTarget.RootVisual;
                visualTarget.RootVisual = value;
                RootChanged(oldRoot, value);

                // Nothing lays out a tree without a window, so the root is measured and arranged
                // here at its desired size.
                var rootElement = value as UIElement;
                if (rootElement != null)
                {
                    rootElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    rootElement.Arrange(new Rect(rootElement.DesiredSize));
                }
            }
        }

        public override bool IsDisposed
        {
            get { return false; }
        }

        protected override CompositionTarget GetCompositionTargetCore()
        {
            return visualTarget;
        }
    }
}
