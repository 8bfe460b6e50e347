/*
 * Shows a marker control as an adorner over one row element during drag and drop, and takes it off
 * again. ShowDropMarker and HideDropMarker share the adorner and its layer fields, so this control
 * has at most one marker attached at a time. DragIndicatorPosition holds the top or bottom choice,
 * which callers can set, for example from DropMarkerHelper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Utils;

namespace Lanbevel.Utils.Wpf.DragDrop
{
    public class DropMarkerControl : Control
    {
        public static readonly DependencyProperty DragIndicatorPositionProperty =
            DependencyPropertyManager.Register(
                "DragIndicatorPosition",
                typeof(DragIndicatorPosition),
                typeof(DropMarkerControl),
                new UIPropertyMetadata(DragIndicatorPosition.None));

        private AdornerContainer dropMarkerAdorner;
        private AdornerLayer dropMarkerAdornerLayer;

        public DropMarkerControl()
        {
            var resources = new ResourceDictionary
            {
                Source = new System.Uri("/Lanbevel.Wpf;component/Themes/Templates.xaml", System.UriKind.Relative)
            };

            Template = (ControlTemplate)resources["dropMarkerControlTemplate"];

            // With hit testing off, hit tests under the pointer pass through the marker to the row
            // it covers.
            IsHitTestVisible = false;
        }

        public DragIndicatorPosition DragIndicatorPosition
        {
            get { return (DragIndicatorPosition)GetValue(DragIndicatorPositionProperty); }
            set { SetValue(DragIndicatorPositionProperty, value); }
        }

        public void HideDropMarker()
        {
            if (dropMarkerAdornerLayer == null) return;
            // Both fields are cleared so the next ShowDropMarker builds a new adorner.
            dropMarkerAdornerLayer.Remove(dropMarkerAdorner);
            dropMarkerAdorner = null;
            dropMarkerAdornerLayer = null;
        }

        public void ShowDropMarker(UIElement rowElement)
        {
            // A new marker is built only when there is none or the current one adorns another
            // element. A repeat call for the same row does nothing, and a null row leaves any
            // current marker in place.
            if (dropMarkerAdorner == null || dropMarkerAdorner.AdornedElement != rowElement)
                if (rowElement != null)
                {
                    HideDropMarker();
                    dropMarkerAdorner = new AdornerContainer(rowElement, this);
                    dropMarkerAdornerLayer = AdornerLayer.GetAdornerLayer(rowElement);
                    dropMarkerAdornerLayer.Add(dropMarkerAdorner);
                }
        }
    }
}
