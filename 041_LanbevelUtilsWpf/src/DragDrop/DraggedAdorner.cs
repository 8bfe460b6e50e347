namespace Lanbevel.Utils.Wpf.DragDrop
{
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Lanbevel.Utils.ExtensionMethods;

    /// <summary>
    /// Extends <see cref="Adorner"/> to render a <see cref="IList"/>.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        // General adorner
        private readonly AdornerLayer adornerLayer;

        // Adorner container
        private readonly ContentControl contentPresenter;

        // Left absolute
        private double left;

        // Top absolute
        private double top;

        /// <summary>
        /// Initializes a new instance of the <see cref="DraggedAdorner"/> class.
        /// </summary>
        /// <param name="dragDropData">The drag drop data.</param>
        /// <param name="dragDropTemplate">The drag drop template.</param>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adornerLayer">The adorner layer.</param>
        public DraggedAdorner(IList dragDropData, DataTemplate dragDropTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            // The adorner adds itself to the layer when it is constructed, and Detach is the
            // matching removal. Each instance should be added and removed exactly once.
            this.adornerLayer = adornerLayer;

            // The dragged items are shown as a list at 70% opacity, so the elements beneath stay
            // partly visible during the drag.
            this.contentPresenter = new ContentControl
            {
                Content = new ListBox { ItemsSource = dragDropData, ItemTemplate = dragDropTemplate },
                Opacity = 0.7,
            };

            this.adornerLayer.Add(this);
        }

        /// <summary>
        /// When overridden in a derived class, returns the number
        /// of visual child elements for this element.
        /// </summary>
        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// Detaches the specified drag drop data.
        /// </summary>
        public void Detach()
        {
            this.adornerLayer.Remove(this);
        }

        /// <summary>
        /// Get the transformation to render the adorner at the appropiate position.
        /// </summary>
        /// <param name="transform">The transformation to transform the places element to.</param>
        /// <returns>A <see cref="GeneralTransformGroup"/> instance containing the transformation.</returns>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            // The base transform is applied first, and then the stored offset. This places the
            // adorner at (left, top) relative to the adorned element rather than the layer.
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(this.left, this.top));
            return result;
        }

        /// <summary>
        /// Sets the adorner position and relative of the AdornedElement.
        /// </summary>
        /// <param name="left">left absolute</param>
        /// <param name="top">top absolute</param>
        public void SetPosition(double left, double top)
        {
            this.left = left;
            this.top = top;

            // Update makes the layer ask for GetDesiredTransform again, so the new left and top
            // take effect without a full layout pass.
            this.adornerLayer.Do(al => al.Update(this.AdornedElement));
        }

        /// <summary>
        /// When overridden in a derived class, positions child
        /// elements and determines a size for a
        /// <see cref="T:System.Windows.FrameworkElement" />
        /// derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The child is arranged at the origin with the full size given. Positioning comes only
            // from the transform, not from arrangement.
            this.contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Returns the <see cref="ContentControl"/> that represents the dragged elements
        /// </summary>
        /// <param name="index">Index of the element</param>
        /// <returns>The content control wrapping the dragged elements</returns>
        protected override Visual GetVisualChild(int index)
        {
            return this.contentPresenter;
        }

        /// <summary>
        /// When overridden in a derived class, measures the size in layout
        /// required for child elements and determines a size for the
        /// <see cref="T:System.Windows.FrameworkElement" />-derived class.
        /// </summary>
        /// <param name="constraint">An upper limit <see cref="T:System.Windows.Size" /> that should not be exceeded.</param>
        /// <returns>
        /// The <see cref="T:System.Windows.Size" /> that represents the size that is required to arrange child content.
        /// </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The adorner reports the list's desired size, so it grows with the number of dragged
            // items up to the constraint.
            this.contentPresenter.Measure(constraint);
            return this.contentPresenter.DesiredSize;
        }
    }
}
