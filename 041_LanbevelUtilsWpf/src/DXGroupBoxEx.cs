/*
 * Turns the DevExpress group box into a collapsible section: clicking anywhere in its header flips
 * IsExpanded, and the property callback animates the content's height and the box's padding to or
 * from zero while rotating a double-chevron glyph through ExpanderAngle. EndInit builds the header
 * and content templates in code and records the starting padding. OnApplyTemplate locates the
 * header LayoutGroup, hides the maximize and minimize elements, resets the state to Normal, then
 * applies the current expanded state. The fields lastHeight and lastPadding are shared by the
 * collapse and expand paths, so an expand returns the content to the size it had before
 * collapsing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.Wpf.ExtensionMethods;
using DevExpress.Xpf.LayoutControl;

namespace Lanbevel.Utils.Wpf
{
    public class DXGroupBoxEx : DevExpress.Xpf.LayoutControl.GroupBox
    {
        /// <summary>
        /// Defaults to 180, the chevron angle of the expanded state; collapse animates it to 0 and
        /// expand back to 180, and the header's RotateTransform is bound to it.
        /// </summary>
        public static readonly DependencyProperty ExpanderAngleProperty = DependencyProperty.Register("ExpanderAngle",
                                                                                                    typeof(double),
                                                                                                    typeof(DXGroupBoxEx),
                                                                                                    new UIPropertyMetadata(180d));
        /// <summary>
        /// Defaults to true, so content starts visible; every change runs IsExpandChanged, which
        /// starts the matching animation.
        /// </summary>
        private static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded",
                                                                                            typeof(bool),
                                                                                            typeof(DXGroupBoxEx),
                                                                                            new UIPropertyMetadata(BooleanBoxes.True, IsExpandChanged));

        /// <summary>
        /// Content height recorded at the last collapse that began with no animation running; it is
        /// the target of the expand animation and stays 0 until the first such collapse.
        /// </summary>
        private double lastHeight;
        /// <summary>
        /// Padding captured in EndInit, before any animation touches it; collapse animates from it
        /// and expand restores it.
        /// </summary>
        private Thickness lastPadding;

        public double ExpanderAngle
        {
            get { return (double)GetValue(ExpanderAngleProperty); }
            set { SetValue(ExpanderAngleProperty, value); }
        }

        /// <summary>
        /// Get/Set the internally created header item. For testing purposes.
        /// </summary>
        public LayoutGroup HeaderItem { get; private set; }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, BooleanBoxes.Box(value)); }
        }

        /// <summary>
        /// Only sets the property; the animation is started by the property-changed callback, so
        /// calling this when already collapsed raises no change and does nothing.
        /// </summary>
        public void Collapse()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// Templates are assigned before base.EndInit is called, and lastPadding is read first so
        /// it holds the padding set in XAML before any animation changes it.
        /// </summary>
        public override void EndInit()
        {
            lastPadding = Padding;

            // create the header template
            var headerTemplate = new FrameworkElementFactory(typeof(StackPanel));
            var headerContentControl = new FrameworkElementFactory(typeof(ContentControl));
            var expanderPath = new FrameworkElementFactory(typeof(Path));

            headerTemplate.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            // A transparent rather than null background makes the whole header strip hit-testable,
            // so clicks between the chevron and the header text still reach the toggle handler.
            headerTemplate.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
            headerTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            headerTemplate.AppendChild(expanderPath);
            headerTemplate.AppendChild(headerContentControl);
            // Registered for PreviewMouseDown, so any mouse button toggles, and the tunneling
            // event fires before children of the header can handle the click.
            headerTemplate.AddHandler(PreviewMouseDownEvent, new MouseButtonEventHandler(HeaderItemPreviewMouseLeftButtonDown));
            // Tooltip follows IsExpanded through the converter, switching between the expanded and
            // collapsed texts.
            headerTemplate.SetBinding(ToolTipProperty, new Binding("IsExpanded")
                                                        {
                                                            Source = this,
                                                            Converter = new BooleanToToolTipConverter()
                                                        });

            // Binds to this box's Header directly via Source, so the template shows the header
            // regardless of the data context it is instantiated with.
            headerContentControl.SetBinding(ContentControl.ContentProperty, new Binding("Header") {Source = this});
            headerContentControl.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            expanderPath.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            expanderPath.SetValue(Path.StrokeProperty, Brushes.DarkGray);
            expanderPath.SetValue(Shape.StrokeEndLineCapProperty, PenLineCap.Round);
            expanderPath.SetValue(Shape.StrokeLineJoinProperty, PenLineJoin.Round);
            expanderPath.SetValue(Shape.StrokeStartLineCapProperty, PenLineCap.Round);
            expanderPath.SetValue(Shape.StrokeThicknessProperty, 1.5);
            expanderPath.SetValue(WidthProperty, 15.0);
            expanderPath.SetValue(HeightProperty, 15.0);
            expanderPath.SetValue(MarginProperty, new Thickness(0, 0, 10, 0));
            // Two stacked V strokes inside the 15 by 15 path, pointing down at angle 0 and up
            // after the 180 degree rotation.
            expanderPath.SetValue(Path.DataProperty, TypeDescriptor.GetConverter(typeof(Geometry)).ConvertFrom("M 3,2.5 L 7.5,7.5 L 12,2.5 M 3,7.5 L7.5,12.5 L12,7.5") as Geometry);

            // The center 7.5,7.5 is the middle of the 15 by 15 path, so the glyph turns in place
            // instead of swinging around its corner.
            var rotateTransform = new RotateTransform {CenterX = 7.5, CenterY = 7.5};
            BindingOperations.SetBinding(rotateTransform, RotateTransform.AngleProperty, new Binding("ExpanderAngle") { Source = this });
            expanderPath.SetValue(RenderTransformProperty, rotateTransform);

            HeaderTemplate = new DataTemplate
                             {
                                 VisualTree = headerTemplate
                             };

            // create the content template
            headerContentControl = new FrameworkElementFactory(typeof(ContentControl));
            // The content template likewise binds to this box's own Content, independent of the
            // data context.
            headerContentControl.SetBinding(ContentControl.ContentProperty, new Binding("Content") { Source = this });
            ContentTemplate = new DataTemplate
                                    {
                                        VisualTree = headerContentControl
                                    };

            base.EndInit();
        }

        public void Expand()
        {
            IsExpanded = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // find header item
            HeaderItem = this.TryFindChild<LayoutGroup>();

            if (HeaderItem != null)
            {
                // turn off all the buttons that might be in the header
                MaximizeElementVisibility =
                MinimizeElementVisibility = Visibility.Collapsed;

                // A box left in another state is reset to Normal, so collapsing is driven only
                // through IsExpanded.
                if (State != GroupBoxState.Normal)
                    State = GroupBoxState.Normal;

                // Reapplies the current state on each template application; with the default true
                // and no prior collapse, content Height is NaN, so ExpandContent animates from 0
                // to lastHeight 0 and its Completed handler then restores automatic height.
                if (!IsExpanded)
                    CollapseContent();
                else
                    ExpandContent();

                // turn off everything else of the header that could be used for resizing
                HeaderItem.SetValue(Panel.ZIndexProperty, int.MaxValue);
            }
        }

        /// <summary>
        /// Static callback for IsExpandedProperty; DoAs hands the changed object to the lambda as a
        /// DXGroupBoxEx, which starts the collapse or expand animation.
        /// </summary>
        private static void IsExpandChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            s.DoAs<DependencyObject, DXGroupBoxEx>(devexpressGroupBoxEx =>
            {
                if (!devexpressGroupBoxEx.IsExpanded)
                    devexpressGroupBoxEx.CollapseContent();
                else
                    devexpressGroupBoxEx.ExpandContent();
            });
        }

        /// <summary>
        /// Acts only when Content is a FrameworkElement; content is hidden at once, then height and
        /// padding shrink over 100 ms while the chevron turns from 180 to 0 over 200 ms.
        /// </summary>
        void CollapseContent()
        {
            Content.DoAs<object, FrameworkElement>(delegate(FrameworkElement content)
                                                {
                                                    // Height is recorded only when nothing is animating,
                                                    // so collapsing in the middle of an expand keeps the
                                                    // earlier full height instead of a partial one.
                                                    if (!content.HasAnimatedProperties)
                                                        lastHeight = content.ActualHeight;

                                                    content.Visibility = Visibility.Hidden;
                                                    // Passing null removes any height and padding
                                                    // animation still running from a previous toggle.
                                                    content.BeginAnimation(HeightProperty, null);
                                                    BeginAnimation(PaddingProperty, null);

                                                    var animation = new DoubleAnimation
                                                                    {
                                                                        From = lastHeight,
                                                                        To = 0,
                                                                        Duration = new Duration(TimeSpan.FromMilliseconds(100)),
                                                                    };
                                                    var paddingAnimation = new ThicknessAnimation
                                                                           {
                                                                               From = lastPadding,
                                                                               To = new Thickness(0, 0, 0, 0),
                                                                               Duration = new Duration(TimeSpan.FromMilliseconds(100))
                                                                           };
                                                    var angleAnimation = new DoubleAnimation
                                                                         {
                                                                             From = 180,
                                                                             To = 0d,
                                                                             Duration = new Duration(TimeSpan.FromMilliseconds(200))
                                                                         };

                                                    // Removing the animation and writing Height as a
                                                    // local value of 0 keeps the content collapsed once
                                                    // the animation's clock is gone.
                                                    animation.Completed += (s, e) =>
                                                                           {
                                                                               content.BeginAnimation(HeightProperty, null);
                                                                               content.Height = 0;
                                                                           };

                                                    paddingAnimation.Completed += (s, e) =>
                                                                                  {
                                                                                      BeginAnimation(PaddingProperty, null);
                                                                                      Padding = new Thickness(0, 0, 0, 0);
                                                                                  };

                                                    // SnapshotAndReplace replaces whatever animation is
                                                    // on each property; the angle animation has no
                                                    // Completed handler, so it keeps holding 0 as the
                                                    // animated value.
                                                    content.BeginAnimation(HeightProperty, animation, HandoffBehavior.SnapshotAndReplace);
                                                    BeginAnimation(PaddingProperty, paddingAnimation, HandoffBehavior.SnapshotAndReplace);
                                                    BeginAnimation(ExpanderAngleProperty, angleAnimation, HandoffBehavior.SnapshotAndReplace);
                                                });
        }

        void ExpandContent()
        {
            Content.DoAs<object, FrameworkElement>(delegate(FrameworkElement content)
                                                {
                                                    // Runs only when Height is 0 or negative, NaN, or
                                                    // something is still animating; a content with a
                                                    // fixed positive Height and no animation is left as
                                                    // it is. After a finished collapse Height is 0, so
                                                    // the expand proceeds.
                                                    if (!(content.Height > 0) || double.IsNaN(content.Height) || content.HasAnimatedProperties)
                                                    {
                                                        content.Visibility = Visibility.Visible;
                                                        content.BeginAnimation(HeightProperty, null);
                                                        BeginAnimation(PaddingProperty, null);
                                                        var animation = new DoubleAnimation
                                                                        {
                                                                            From = 0,
                                                                            To = lastHeight,
                                                                            Duration = new Duration(TimeSpan.FromMilliseconds(100)),
                                                                        };
                                                        var paddingAnimation = new ThicknessAnimation()
                                                                               {
                                                                                   To = lastPadding,
                                                                                   From = new Thickness(0, 0, 0, 0),
                                                                                   Duration = new Duration(TimeSpan.FromMilliseconds(100))
                                                                               };
                                                        animation.Completed += (s, e) =>
                                                                               {
                                                                                   content.BeginAnimation(HeightProperty, null);
                                                                                   // NaN returns the content to automatic sizing, so it
                                                                                   // can resize later instead of staying fixed at
                                                                                   // lastHeight.
                                                                                   content.Height = double.NaN;
                                                                               };

                                                        paddingAnimation.Completed += (s, e) =>
                                                                                      {
                                                                                          BeginAnimation(PaddingProperty, null);
                                                                                          // Restores the padding captured in EndInit as a
                                                                                          // local value after the animation is removed.
                                                                                          Padding = lastPadding;
                                                                                      };

                                                        var angleAnimation = new DoubleAnimation
                                                                             {
                                                                                 From = 0,
                                                                                 To = 180,
                                                                                 Duration = new Duration(TimeSpan.FromMilliseconds(200))
                                                                             };

                                                        content.BeginAnimation(HeightProperty, animation, HandoffBehavior.SnapshotAndReplace);
                                                        BeginAnimation(PaddingProperty, paddingAnimation, HandoffBehavior.SnapshotAndReplace);
                                                        BeginAnimation(ExpanderAngleProperty, angleAnimation, HandoffBehavior.SnapshotAndReplace);
                                                    }
                                                });
        }

        /// <summary>
        /// Each press in the header flips IsExpanded; the animations are started by the property
        /// callback, not here.
        /// </summary>
        void HeaderItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsExpanded = !IsExpanded;
        }

        /// <summary>
        /// Picks the localized tooltip text for the header from the bound IsExpanded value.
        /// </summary>
        private class BooleanToToolTipConverter : IValueConverter
        {

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Any failure, such as a value that is not a bool or a failing text lookup, yields
                // null and so no tooltip text.
                try
                {
                    return (bool)value? Lanbevel.MultiLanguage.MultiLang.Text("Lanbevel_Utils_Wpf_DXGroupBoxEx_Expanded_ToolTip") : Lanbevel.MultiLanguage.MultiLang.Text("Lanbevel_Utils_Wpf_DXGroupBoxEx_Collapsed_ToolTip");
                }
                catch
                {
                    return null;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }

        }
    }
}
