/*
 * Lets a WPF TreeView drag one of its items onto another item and report the move to the
 * application. Setting DoDragDrop to true on a TreeView hooks its preview mouse and drag events to
 * one shared, lazily created instance, so every such tree uses the same drag state fields. A left
 * press records the tree, the pointer position and the TreeViewItem under it. Moving more than 10
 * units with the button held starts a Move drag. The drop handler stores the item under the cursor
 * as target. If the drag returns Move and the target differs from the dragged item, a bubbling
 * TreeViewProcessDrop event carrying both items is raised from the source tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Lanbevel.Utils.Misc;

namespace Lanbevel.Utils.Wpf.DragDrop {
    public class TreeViewDragDrop {

        #region Fields

        /// <summary>
        /// Defaults to false. Changes run DoDragDropChanged, which ignores any object that is not a
        /// TreeView.
        /// </summary>
        public static readonly DependencyProperty DoDragDropProperty = DependencyProperty.RegisterAttached(
            "DoDragDrop", typeof(bool),
            typeof(TreeViewDragDrop), new UIPropertyMetadata(BooleanBoxes.False, DoDragDropChanged));

        /// <summary>
        /// Bubbles from the source TreeView, so a handler on that tree or on any ancestor receives
        /// it. Its args are TreeViewProcessDropEventArgs.
        /// </summary>
        public static readonly RoutedEvent TreeViewProcessDropEvent = EventManager.RegisterRoutedEvent(
         "TreeViewProcessDrop", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeViewDragDrop));

        /// <summary>
        /// All handlers are bound to this single object, so unsubscribing with Instance removes
        /// exactly the delegates that were added.
        /// </summary>
        private static TreeViewDragDrop instance;
        private object draggedItem;
        private Point lastMouseDown;

        // Only the source ItemsControl fires the event, 
        // remember who he is to return him
        private TreeView sourceItemsControl = null;
        /// <summary>
        /// Set by DropTargetPreviewDrop while the drag is running. It is cleared only after the
        /// drop event has been raised.
        /// </summary>
        private object target = null;

        #endregion

        #region Constructors and Destructor

        private TreeViewDragDrop() {
        }

        #endregion

        #region Properties

        // This static instance of our class
        private static TreeViewDragDrop Instance {
            get {
                return instance ?? (instance = new TreeViewDragDrop());
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Objects that are not UIElements are ignored silently.
        /// </summary>
        public static void AddTreeViewProcessDropHandler(DependencyObject d, RoutedEventHandler handler) {
            var uie = d as UIElement;
            if (uie != null) {
                uie.AddHandler(TreeViewProcessDropEvent, handler);
            }
        }

        // Get the attached property
        public static bool GetDoDragDrop(DependencyObject obj) {
            return (bool)obj.GetValue(DoDragDropProperty);
        }

        // Remove a handler of the drop event
        // This event tells our application we are done with dragging and dropping
        public static void RemoveTreeViewProcessDropHandler(DependencyObject d, RoutedEventHandler handler) {
            var uie = d as UIElement;
            if (uie != null) {
                uie.RemoveHandler(TreeViewProcessDropEvent, handler);
            }
        }

        // Set the attached property
        public static void SetDoDragDrop(DependencyObject obj, bool value) {
            obj.SetValue(DoDragDropProperty, value);
        }

        /// <summary>
        /// The callback fires only when the value actually changes, so setting true again does not
        /// subscribe the handlers twice.
        /// </summary>
        private static void DoDragDropChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            var element = obj as TreeView;
            if (element == null) {
                return;
            }
            element.AllowDrop = (bool)e.NewValue;
            if (element.AllowDrop) {
                element.PreviewMouseLeftButtonDown += Instance.DragSourcePreviewMouseLeftButtonDown;
                element.PreviewMouseMove += Instance.DragSourcePreviewMouseMove;
                element.PreviewDrop += Instance.DropTargetPreviewDrop;
                element.PreviewDragOver += Instance.DropTargetPreviewDragOver;
            } else {
                element.PreviewMouseLeftButtonDown -= Instance.DragSourcePreviewMouseLeftButtonDown;
                element.PreviewMouseMove -= Instance.DragSourcePreviewMouseMove;
                element.PreviewDrop -= Instance.DropTargetPreviewDrop;
                element.PreviewDragOver -= Instance.DropTargetPreviewDragOver;
            }
        }

        // Helper to search up the VisualTree
        private static TObject FindVisualParent<TObject>(UIElement child) where TObject : UIElement {
            // The walk starts at the parent, so the child itself is never returned even when it
            // matches.
            if (child == null) {
                return null;
            }
            UIElement parent = VisualTreeHelper.GetParent(child) as UIElement;
            while (parent != null) {
                var found = parent as TObject;
                if (found != null) {
                    return found;
                }
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }


        /// <summary>
        /// Walks up the visual tree to the nearest tree view item
        /// </summary>
        private static TreeViewItem GetNearestContainer(UIElement element) {
            // Walk up the element tree to the nearest tree view item.
            var container = element as TreeViewItem;
            // Unlike FindVisualParent, this checks the element itself first. The walk stops with
            // null once a parent is not a UIElement or the root is passed.
            while ((container == null) && element != null) {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }

        #endregion

        private void DragSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // A press outside any item leaves draggedItem null, and that later stops the drag from
            // starting.
            if (e.ChangedButton == MouseButton.Left) {
                sourceItemsControl = sender as TreeView;
                lastMouseDown = e.GetPosition(sourceItemsControl);
                draggedItem = GetNearestContainer(e.OriginalSource as UIElement);
            }
        }

        private void DragSourcePreviewMouseMove(object sender, MouseEventArgs e) {
            try {
                if (e.LeftButton == MouseButtonState.Pressed) {
                    var mousPos = e.GetPosition(sourceItemsControl);
                    // Example: a press at (5,5) followed by a move to (16,5) gives 11 > 10, so the
                    // drag starts. A move of exactly 10 does not start it.
                    if (Math.Abs(mousPos.X - lastMouseDown.X) > ((10D))
                       || Math.Abs(mousPos.Y - lastMouseDown.Y) > ((10D))) {
                        // DragDrop.DoDragDrop blocks until the drop finishes, and
                        // DropTargetPreviewDrop sets target during that call. The data carried is
                        // the tree's SelectedValue, not draggedItem.
                        if (draggedItem != null && System.Windows.DragDrop.DoDragDrop(sourceItemsControl, sourceItemsControl.SelectedValue, DragDropEffects.Move) == DragDropEffects.Move) {
                            // A drop onto the dragged item itself raises nothing, and the stored
                            // state stays as it is until the next press.
                            if (target != null && draggedItem != target) {
                                var ntArgs = new TreeViewProcessDropEventArgs(draggedItem, target) {
                                    RoutedEvent = TreeViewProcessDropEvent
                                };
                                sourceItemsControl.RaiseEvent(ntArgs);
                                target = null;
                                draggedItem = null;
                                sourceItemsControl = null;
                            }
                        }
                    }
                }
            } catch (Exception) {
            }

        }
        private void DropTargetPreviewDragOver(object sender, DragEventArgs e) {

            try {
                // The position is measured against the source tree, the same reference as the
                // press, so no feedback is set while the pointer is within 10 units of the start
                // point.
                var mousPos = e.GetPosition(sourceItemsControl);
                if (Math.Abs(mousPos.X - lastMouseDown.X) > ((10D))
                    || Math.Abs(mousPos.Y - lastMouseDown.Y) > ((10D))) {

                    var container = GetNearestContainer(e.OriginalSource as UIElement);
                    if (container == null) {
                        return;
                    }
                    // Hovering over the dragged item shows no effect, and any other item shows
                    // Move.
                    e.Effects = draggedItem != container ? DragDropEffects.Move : DragDropEffects.None;
                }
                // This is skipped when no item is under the cursor, because the early return
                // leaves the event unhandled.
                e.Handled = true;
            } catch (Exception) {
            }

        }

        private void DropTargetPreviewDrop(object sender, DragEventArgs e) {
            try {
                // The effect starts as None so a drop outside any item reports nothing. Only a
                // drop on an item while a dragged item is recorded becomes Move, and DoDragDrop
                // returns that value to the mouse-move handler.
                e.Effects = DragDropEffects.None;
                e.Handled = true;

                // Verify that this is a valid drop and then store the drop target
                var tviTarget = GetNearestContainer(e.OriginalSource as UIElement);
                if (tviTarget != null && draggedItem != null) {
                    target = tviTarget;
                    e.Effects = DragDropEffects.Move;
                }

            } catch (Exception) {
            }

        }


    }
}
