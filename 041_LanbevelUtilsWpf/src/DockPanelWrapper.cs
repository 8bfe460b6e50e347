/*
 * Exposes a docking layout panel through a set of bindable dependency properties and keeps the
 * panel in step with them. A property change runs a static callback that copies the value onto the
 * panel, sometimes mapping one flag onto several panel flags. Events from the dock manager flow
 * back the other way, updating the wrapper's Visibility, IsFloating and IsHidden and raising the
 * wrapper's own closing, closed and visibility events. Layout serializer hooks stop the panel's
 * permission and caption values from being saved or restored, then reapply the wrapper's values
 * afterwards. The constructor wires all of this up and Remove undoes it, so every wrapper must be
 * paired with a Remove call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.Wpf.ExtensionMethods;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace Lanbevel.Utils.Wpf {
    public sealed class DockPanelWrapper : DependencyObject {

        #region static stuff
        /// <summary>
        /// Read-only key for IsFloating; only the private setter can write it, and only
        /// FloatGroupsCollectionChanged calls that setter.
        /// </summary>
        private static readonly DependencyPropertyKey IsFloatingPropertyKey = DependencyProperty.RegisterReadOnly(nameof(IsFloating), typeof(bool), typeof(DockPanelWrapper), new UIPropertyMetadata(false));
        /// <summary>
        /// Property-changed callbacks run only when a value differs from its current one, so
        /// default values reach the panel only through RefreshAllowProperties or
        /// LayoutManagerEndDeserializing, not at construction.
        /// </summary>
        public static readonly DependencyProperty AllowCloseProperty =
            DependencyProperty.Register(nameof(AllowClose), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty AllowContextMenuProperty =
            DependencyProperty.Register(nameof(AllowContextMenu), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty AllowMaximizeProperty =
            DependencyProperty.Register(nameof(AllowMaximize), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty AllowMinimizeProperty =
            DependencyProperty.Register(nameof(AllowMinimize), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty AllowMoveProperty =
            DependencyProperty.Register(nameof(AllowMove), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty AllowResizeProperty =
            DependencyProperty.Register(nameof(AllowResize), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty AllowVisibleProperty =
            DependencyProperty.Register(nameof(AllowVisible), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(string), typeof(DockPanelWrapper),
                new UIPropertyMetadata(default(string), LayoutPropertyChanged));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(DockPanelWrapper),
                new PropertyMetadata(null, LayoutPropertyChanged));

        public static readonly DependencyProperty HeaderBarContainerControlNameProperty =
            DependencyProperty.Register(nameof(HeaderBarContainerControlName), typeof(string),
                typeof(DockPanelWrapper), new PropertyMetadata(null, LayoutPropertyChanged));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register(nameof(Height), typeof(GridLength), typeof(DockPanelWrapper),
                new UIPropertyMetadata(GridLength.Auto, LayoutPropertyChanged));

        /// <summary>
        /// Has no callback, so writing it does not touch the panel; UpdateIsHiddenProperty computes
        /// its value from the panel's actual size and visibility.
        /// </summary>
        public static readonly DependencyProperty IsHiddenProperty =
            DependencyProperty.Register(nameof(IsHidden), typeof(bool), typeof(DockPanelWrapper));

        public static DependencyProperty IsFloatingProperty {
            get { return IsFloatingPropertyKey.DependencyProperty; }
        }

        public static readonly DependencyProperty MinimumSizeProperty =
            DependencyProperty.Register(nameof(MinimumSize), typeof(Size), typeof(DockPanelWrapper),
                new UIPropertyMetadata(Size.Empty, LayoutPropertyChanged));

        public static readonly DependencyProperty ShowBorderProperty =
            DependencyProperty.Register(nameof(ShowBorder), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty ShowCaptionProperty =
            DependencyProperty.Register(nameof(ShowCaption), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        public static readonly DependencyProperty ShowCloseButtonProperty =
            DependencyProperty.Register(nameof(ShowCloseButton), typeof(bool), typeof(DockPanelWrapper),
                new UIPropertyMetadata(BooleanBoxes.True, LayoutPropertyChanged));

        /// <summary>
        /// Uses VisibilityChanged rather than LayoutPropertyChanged, so a change can close or
        /// restore the panel through the dock controller. The Collapsed default matches the
        /// constructor, which closes the panel unless doNotClose is set.
        /// </summary>
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register(nameof(Visibility), typeof(Visibility), typeof(DockPanelWrapper),
                new UIPropertyMetadata(Visibility.Collapsed, VisibilityChanged));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register(nameof(Width), typeof(GridLength), typeof(DockPanelWrapper),
                new UIPropertyMetadata(GridLength.Auto, LayoutPropertyChanged));

        /// <summary>
        /// Pushes all permission flags onto the panel at once, for values that were never changed
        /// and so never ran a callback. A null wrapper is ignored.
        /// </summary>
        public static void RefreshAllowProperties(DockPanelWrapper wrapper) {
            if (wrapper == null) {
                return;
            }
            wrapper.wrappedPanel.AllowClose = wrapper.AllowClose;
            wrapper.wrappedPanel.AllowMaximize = wrapper.AllowMaximize;
            wrapper.wrappedPanel.ShowCloseButton = wrapper.ShowCloseButton;
            // One wrapper flag drives several panel flags. Moving also covers dragging and
            // floating on double-click.
            wrapper.wrappedPanel.AllowMove = wrapper.wrappedPanel.AllowDrag = wrapper.wrappedPanel.FloatOnDoubleClick = wrapper.AllowMove;
            // Minimizing also covers hiding and restoring.
            wrapper.wrappedPanel.AllowHide = wrapper.wrappedPanel.AllowRestore = wrapper.wrappedPanel.AllowMinimize = wrapper.AllowMinimize;
            wrapper.wrappedPanel.AllowSizing = wrapper.AllowResize;
            // The context menu is offered only when all four flags are true. For example,
            // AllowMove false turns it off even if AllowContextMenu is true.
            wrapper.wrappedPanel.AllowContextMenu = wrapper.AllowContextMenu && wrapper.AllowMove && wrapper.AllowClose && wrapper.AllowMinimize;
            // Docking stays allowed if either flag is true. For example, move false and minimize
            // true still gives AllowDock true.
            wrapper.wrappedPanel.AllowDock = wrapper.AllowMove | wrapper.AllowMinimize;
        }

        #endregion static stuff

        #region non-static stuff

        /// <summary>
        /// The manager the panel belongs to. The constructor subscribes to its events and
        /// serializer hooks, and Remove releases them.
        /// </summary>
        private readonly DockLayoutManagerEx dockManager;
        private readonly LayoutPanel wrappedPanel;

        /// <summary>
        /// The wrapper is mapped to the panel before anything else is set up. Unless doNotClose is
        /// true, the panel is closed right away. This happens after the ClosedPanels subscription
        /// and before the DockItemClosing subscription, so it updates Visibility but does not raise
        /// DockPanelClosing.
        /// </summary>
        public DockPanelWrapper(LayoutPanel wrappedPanel, DockLayoutManagerEx dockManager, bool doNotClose = false) {
            this.wrappedPanel = wrappedPanel;
            this.dockManager = dockManager;

            this.dockManager.ClosedPanels.CollectionChanged += ClosedPanelsCollectionChanged;

            this.dockManager.MapPanel(wrappedPanel, this);
            DXSerializer.AddAllowPropertyHandler(this.dockManager, LayoutManagerAllowProperty);
            DXSerializer.AddEndDeserializingHandler(this.dockManager, LayoutManagerEndDeserializing);
            DXSerializer.AddStartSerializingHandler(this.dockManager, LayoutManagerStartSerializing);
            DXSerializer.AddEndSerializingHandler(this.dockManager, LayoutManagerEndSerializing);
            this.dockManager.FloatGroups.CollectionChanged += FloatGroupsCollectionChanged;
            if (!doNotClose) {
                this.dockManager.DockController.Close(this.wrappedPanel);
            }
            this.dockManager.DockItemClosing += DockManagerDockItemClosing;
            this.dockManager.DockItemClosed += DockManagerDockItemClosed;
            this.dockManager.DockItemHiding += DockManagerDockItemHiding;
            this.wrappedPanel.SizeChanged += WrappedPanelSizeChanged;
            // Only an extended panel type offers ChangingPropertyValue; for other panels this step
            // is skipped.
            this.wrappedPanel.DoAs<LayoutPanel, DockPanelEx>(
                panelEx => {
                    panelEx.ChangingPropertyValue += PanelExChangingPropertyValue;
                });
        }

        /// <summary>
        /// Marks the caption, size minimums and all permission properties as not allowed for the
        /// layout serializer, so a saved layout does not carry them. The wrapper's own values are
        /// reapplied in LayoutManagerEndDeserializing. Because the handler is static, every wrapper
        /// on a manager registers the same method.
        /// </summary>
        private static void LayoutManagerAllowProperty(object sender, AllowPropertyEventArgs e) {
            if (Equals(e.DependencyProperty, BaseLayoutItem.CaptionProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowCloseProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.ShowCloseButtonProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowMaximizeProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowMoveProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowMinimizeProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowRestoreProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowDockProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowSizingProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.ShowCaptionProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.AllowContextMenuProperty) ||
                Equals(e.DependencyProperty, FrameworkElement.MinHeightProperty) ||
                Equals(e.DependencyProperty, FrameworkElement.MinWidthProperty) ||
                Equals(e.DependencyProperty, BaseLayoutItem.FloatOnDoubleClickProperty)) {
                e.Allow = false;
            }
        }

        /// <summary>
        /// Dispatches on which property changed and writes the new value onto the panel. Senders
        /// that are not a wrapper are ignored.
        /// </summary>
        private static void LayoutPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            var wrapper = sender as DockPanelWrapper;
            if (wrapper == null) {
                return;
            }
            if (e.Property == AllowCloseProperty) {
                wrapper.wrappedPanel.AllowClose = (bool) e.NewValue;
            } else if (e.Property == AllowMinimizeProperty) {
                // Mirrors RefreshAllowProperties: minimize drives restore, hide and minimize
                // together, and docking is recomputed as minimize OR move.
                wrapper.wrappedPanel.AllowRestore = wrapper.wrappedPanel.AllowHide = wrapper.wrappedPanel.AllowMinimize = (bool) e.NewValue;
                wrapper.wrappedPanel.AllowDock = (bool) e.NewValue | wrapper.AllowMove;
            } else if (e.Property == AllowMoveProperty) {
                // Unlike RefreshAllowProperties, this branch also sets AllowFloat.
                wrapper.wrappedPanel.AllowMove = wrapper.wrappedPanel.AllowDrag = wrapper.wrappedPanel.AllowFloat = wrapper.wrappedPanel.FloatOnDoubleClick = (bool) e.NewValue;
                wrapper.wrappedPanel.AllowDock = (bool) e.NewValue | wrapper.AllowMinimize;
                // FloatOnDoubleClick was just set to the new value, so turning move off also
                // clears the context menu. Turning it back on leaves the context menu as it was.
                wrapper.wrappedPanel.AllowContextMenu &= wrapper.wrappedPanel.FloatOnDoubleClick;
            } else if (e.Property == AllowResizeProperty) {
                wrapper.wrappedPanel.AllowSizing = (bool) e.NewValue;
            } else if (e.Property == AllowMaximizeProperty) {
                wrapper.wrappedPanel.AllowMaximize = (bool) e.NewValue;
            } else if (e.Property == AllowVisibleProperty) {
                // Hiding the panel while AllowVisible is false uses Collapsed. Re-allowing it
                // copies the wrapper's current Visibility back onto the panel.
                wrapper.wrappedPanel.Visibility = (bool) e.NewValue ? wrapper.Visibility : Visibility.Collapsed;
            } else if (e.Property == CaptionProperty) {
                wrapper.wrappedPanel.Caption = (string) e.NewValue;
            } else if (e.Property == ShowCaptionProperty) {
                wrapper.wrappedPanel.ShowCaption = (bool) e.NewValue;
            } else if (e.Property == AllowContextMenuProperty) {
                wrapper.wrappedPanel.AllowContextMenu = (bool) e.NewValue;
            } else if (e.Property == ShowBorderProperty) {
                wrapper.wrappedPanel.ShowBorder = (bool) e.NewValue;
            } else if (e.Property == ContentProperty) {
                wrapper.wrappedPanel.Content = e.NewValue;
            } else if (e.Property == HeightProperty) {
                wrapper.wrappedPanel.ItemHeight = (GridLength) e.NewValue;
            } else if (e.Property == MinimumSizeProperty) {
                // Size.Height maps to MinHeight and Size.Width maps to MinWidth.
                wrapper.wrappedPanel.MinHeight = ((Size) e.NewValue).Height;
                wrapper.wrappedPanel.MinWidth = ((Size) e.NewValue).Width;
            } else if (e.Property == VisibilityProperty) {
                wrapper.wrappedPanel.Visibility = (Visibility) e.NewValue;
            } else if (e.Property == WidthProperty) {
                wrapper.wrappedPanel.ItemWidth = (GridLength) e.NewValue;
            } else if (e.Property == ShowCloseButtonProperty) {
                wrapper.wrappedPanel.ShowCloseButton = (bool) e.NewValue;
            } else if (e.Property == HeaderBarContainerControlNameProperty) {
                wrapper.wrappedPanel.HeaderBarContainerControlName = (string) e.NewValue;
            }
        }

        /// <summary>
        /// Acts only while AllowVisible is true; otherwise Visibility is just stored. A change to
        /// Visible reopens the panel, and any other change, including Visible to Hidden, closes it
        /// through the dock controller.
        /// </summary>
        private static void VisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            var wrapper = sender as DockPanelWrapper;
            var oldValue = (Visibility) e.OldValue;
            var newValue = (Visibility) e.NewValue;

            if (wrapper?.AllowVisible == true) {
                if (oldValue != Visibility.Visible && newValue == Visibility.Visible) {
                    wrapper.wrappedPanel.AllowRestore = wrapper.wrappedPanel.AllowDock = wrapper.wrappedPanel.AllowClose = true;
                    if (wrapper.wrappedPanel.Visibility != Visibility.Visible) {
                        wrapper.wrappedPanel.Visibility = Visibility.Visible;
                    }
                    // Restore is called only for a panel that sits in ClosedPanels. A panel that
                    // is merely not visible needs only its Visibility changed.
                    if (wrapper.dockManager.ClosedPanels.Contains(wrapper.wrappedPanel)) {
                        wrapper.dockManager.DockController.Restore(wrapper.wrappedPanel);
                    }
                    wrapper.wrappedPanel.AllowDock = wrapper.wrappedPanel.AllowRestore = wrapper.AllowMove | wrapper.AllowMinimize;
                    wrapper.wrappedPanel.AllowClose = wrapper.AllowClose;
                } else {
                    wrapper.dockManager.DockController.Close(wrapper.wrappedPanel);
                }
            }
        }

        /// <summary>
        /// Cancels any change to the panel's Caption property whose new value differs from the
        /// wrapper's Caption, so the wrapper is the only way to change the title.
        /// LayoutPropertyChanged writes the new wrapper value, which already equals Caption, so its
        /// own change passes.
        /// </summary>
        private void PanelExChangingPropertyValue(object s, PropertyChangingEventArgs args) {
            args.Cancel = args.Property != null && string.Equals(args.Property.Name, CaptionProperty.Name, StringComparison.Ordinal) && Caption != (string) args.NewValue;
        }

        /// <summary>
        /// Raised both when the panel is about to close and when it is about to hide; a handler
        /// that sets Cancel stops either action.
        /// </summary>
        public event EventHandler<CancelEventArgs> DockPanelClosing;
        public event EventHandler<EventArgs> DockPanelClosed;
        /// <summary>
        /// Raised when this panel enters or leaves the manager's ClosedPanels collection, after
        /// IsHidden has been refreshed.
        /// </summary>
        public event EventHandler PanelVisibilityChanged;

        public bool AllowClose {
            get { return (bool) GetValue(AllowCloseProperty); }
            set { SetValue(AllowCloseProperty, value); }
        }

        public bool AllowContextMenu {
            get { return (bool) GetValue(AllowContextMenuProperty); }
            set { SetValue(AllowContextMenuProperty, value); }
        }

        public bool AllowMaximize {
            get { return (bool) GetValue(AllowMaximizeProperty); }
            set { SetValue(AllowMaximizeProperty, value); }
        }

        public bool AllowMinimize {
            get { return (bool) GetValue(AllowMinimizeProperty); }
            set { SetValue(AllowMinimizeProperty, value); }
        }

        public bool AllowMove {
            get { return (bool) GetValue(AllowMoveProperty); }
            set { SetValue(AllowMoveProperty, value); }
        }

        public bool AllowResize {
            get { return (bool) GetValue(AllowResizeProperty); }
            set { SetValue(AllowResizeProperty, value); }
        }

        public bool AllowVisible {
            get { return (bool) GetValue(AllowVisibleProperty); }
            set { SetValue(AllowVisibleProperty, value); }
        }

        public string Caption {
            get { return (string) GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public object Content {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public string HeaderBarContainerControlName {
            get { return (string) GetValue(HeaderBarContainerControlNameProperty); }
            set { SetValue(HeaderBarContainerControlNameProperty, value); }
        }

        public GridLength Height {
            get { return (GridLength) GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Reflects whether the panel's parent float group is floating. It is updated only when the
        /// float groups collection changes.
        /// </summary>
        public bool IsFloating {
            get { return (bool) GetValue(IsFloatingProperty); }
            private set { SetValue(IsFloatingPropertyKey, value); }
        }

        public bool IsHidden {
            get { return (bool) GetValue(IsHiddenProperty); }
            set { SetValue(IsHiddenProperty, value); }
        }

        public Size MinimumSize {
            get { return (Size) GetValue(MinimumSizeProperty); }
            set { SetValue(MinimumSizeProperty, value); }
        }

        /// <summary>
        /// Returns false for a panel that is not the extended panel type, and setting it on such a
        /// panel does nothing.
        /// </summary>
        public bool NavigationControllerEnabled {
            get {
                var panel = wrappedPanel as DockPanelEx;
                return panel != null && panel.NavigationControllerEnabled;
            }
            set {
                wrappedPanel.DoAs<object, DockPanelEx>(panel => { panel.NavigationControllerEnabled = value; });
            }
        }

        public bool ShowBorder {
            get { return (bool) GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }

        public bool ShowCaption {
            get { return (bool) GetValue(ShowCaptionProperty); }
            set { SetValue(ShowCaptionProperty, value); }
        }

        public bool ShowCloseButton {
            get { return (bool) GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }

        public Visibility Visibility {
            get { return (Visibility) GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public GridLength Width {
            get { return (GridLength) GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        internal string PanelName {
            get { return wrappedPanel.Name; }
        }

        public void Activate() {
            dockManager.Activate(wrappedPanel);
        }

        /// <summary>
        /// For a floating panel, moves every item of its float group into a newly added FloatGroup,
        /// closes the old group, and carries over its location and size. Items are listed first
        /// with ToList because removing them while enumerating ft.Items would change the
        /// collection. If no parent group is found, an empty new group is added at 0,0 with its own
        /// default size.
        /// </summary>
        public void Hack() {
            if (wrappedPanel.IsFloating) {
                var p = new Point(0, 0);
                var s = Size.Empty;
                var ft = DockLayoutManagerEx.FindParentFloatGroup(wrappedPanel);

                if (ft != null) {
                    p = ft.FloatLocation;
                    s = ft.FloatSize;
                }

                var nft = new FloatGroup();
                dockManager.FloatGroups.Add(nft);
                var cachedItems = new List<BaseLayoutItem>();

                if (ft != null) {
                    cachedItems = ft.Items.ToList();
                    cachedItems.ForEach(item => ft.Remove(item));
                }
                cachedItems.ForEach(nft.Add);

                if (ft != null) {
                    dockManager.DockController.Close(ft);
                }

                ft = nft;
                ft.FloatLocation = p;
                // The size is copied only if the old group supplied one; Size.Empty means no old
                // group was found.
                ft.FloatSize = s != Size.Empty ? s : ft.FloatSize;
            }
        }

        /// <summary>
        /// When AllowVisible is false, the panel is hidden directly and the wrapper's Visibility is
        /// left alone. Otherwise Visibility is set from membership in ClosedPanels: closed means
        /// Collapsed, open means Visible. The value is written only when it differs, since a write
        /// runs VisibilityChanged.
        /// </summary>
        public void RefreshVisibility() {
            if (!AllowVisible) {
                wrappedPanel.Visibility = Visibility.Hidden;
                return;
            }
            if (dockManager.ClosedPanels.Contains(wrappedPanel) && Visibility != Visibility.Collapsed) {
                Visibility = Visibility.Collapsed;
            } else if (!dockManager.ClosedPanels.Contains(wrappedPanel) && Visibility != Visibility.Visible) {
                Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// With no parent float group, IsFloating is false. Otherwise it is refreshed only when
        /// this panel's group was added or removed; a reset carries no item lists and leaves it
        /// unchanged.
        /// </summary>
        private void FloatGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var pg = DockLayoutManagerEx.FindParentFloatGroup(wrappedPanel);
            if (pg == null) {
                IsFloating = false;
                return;
            }
            if ((e.NewItems != null && e.NewItems.Contains(pg)) ||
                (e.OldItems != null && e.OldItems.Contains(pg))) {
                IsFloating = wrappedPanel.IsFloating;
            }
        }

        private void OnPanelVisibilityChanged(EventArgs args) {
            UpdateIsHiddenProperty();
            PanelVisibilityChanged?.Invoke(this, args);
        }

        /// <summary>
        /// When the panel enters ClosedPanels, the wrapper's Visibility is set to Collapsed before
        /// the event is raised. When it leaves, only the event is raised, because reopening goes
        /// through VisibilityChanged, which sets Visibility itself.
        /// </summary>
        private void ClosedPanelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null && e.NewItems.Contains(wrappedPanel)) {
                Visibility = Visibility.Collapsed;
                OnPanelVisibilityChanged(EventArgs.Empty);
            } else if (e.OldItems != null && e.OldItems.Contains(wrappedPanel)) {
                OnPanelVisibilityChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reacts only to this wrapper's panel. The Cancel flag left on the shared CancelEventArgs
        /// after the handlers run is copied back to the manager's event.
        /// </summary>
        private void DockManagerDockItemClosing(object sender, ItemCancelEventArgs e) {
            if (ReferenceEquals(e.Item, wrappedPanel)) {
                DockPanelClosing.Do(handler => {
                    var args = new CancelEventArgs();
                    handler(this, args);
                    e.Cancel = args.Cancel;
                });
            }
        }

        private void DockManagerDockItemClosed(object sender, DockItemClosedEventArgs e) {
            if (ReferenceEquals(e.Item, wrappedPanel)) {
                DockPanelClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hiding is reported to subscribers as DockPanelClosing too, so the same handlers can veto
        /// both.
        /// </summary>
        private void DockManagerDockItemHiding(object sender, ItemCancelEventArgs e) {
            if (ReferenceEquals(e.Item, wrappedPanel)) {
                DockPanelClosing.Do(handler => {
                    var args = new CancelEventArgs();
                    handler(this, args);
                    e.Cancel = args.Cancel;
                });
            }
        }

        /// <summary>
        /// Undoes the constructor: removes the panel from the controller and the manager, unmaps
        /// it, and removes every event and serializer subscription the constructor added. After
        /// this the wrapper no longer follows the panel.
        /// </summary>
        internal void Remove() {
            dockManager.Do(mng => {
                mng.DockController?.RemovePanel(wrappedPanel);
                mng.UnMap(wrappedPanel);
                mng.RemovePanel(wrappedPanel);
                mng.FloatGroups.CollectionChanged -= FloatGroupsCollectionChanged;
                mng.ClosedPanels.CollectionChanged -= ClosedPanelsCollectionChanged;
                mng.DockItemClosing -= DockManagerDockItemClosing;
                mng.DockItemClosed -= DockManagerDockItemClosed;
                mng.DockItemHiding -= DockManagerDockItemHiding;
                DXSerializer.RemoveAllowPropertyHandler(mng, LayoutManagerAllowProperty);
                DXSerializer.RemoveEndDeserializingHandler(mng, LayoutManagerEndDeserializing);
                DXSerializer.RemoveStartSerializingHandler(mng, LayoutManagerStartSerializing);
                DXSerializer.RemoveEndSerializingHandler(mng, LayoutManagerEndSerializing);
            });
            wrappedPanel.Do(wp => { wrappedPanel.SizeChanged -= WrappedPanelSizeChanged; });
            wrappedPanel.DoAs<LayoutPanel, DockPanelEx>(
                panelEx => {
                    panelEx.ChangingPropertyValue -= PanelExChangingPropertyValue;
                });
            this.Detach();
        }

        /// <summary>
        /// After a layout is restored, the wrapper's caption, size minimums and permission flags
        /// are written back with the same combining rules as RefreshAllowProperties, plus
        /// AllowFloat. When AllowVisible is false, the panel's restored Visibility is saved into
        /// the wrapper and the panel is then hidden. That write does not run VisibilityChanged's
        /// logic, because that logic requires AllowVisible.
        /// </summary>
        private void LayoutManagerEndDeserializing(object sender, EndDeserializingEventArgs e) {
            wrappedPanel.Caption = Caption;
            wrappedPanel.MinHeight = MinimumSize.Height;
            wrappedPanel.MinWidth = MinimumSize.Width;
            wrappedPanel.AllowClose = AllowClose;
            wrappedPanel.AllowMaximize = AllowMaximize;
            wrappedPanel.ShowCloseButton = ShowCloseButton;
            wrappedPanel.AllowMove = wrappedPanel.AllowDrag = wrappedPanel.AllowFloat = wrappedPanel.FloatOnDoubleClick = AllowMove;
            wrappedPanel.AllowHide = wrappedPanel.AllowRestore = wrappedPanel.AllowMinimize = AllowMinimize;
            wrappedPanel.AllowSizing = AllowResize;
            wrappedPanel.ShowCaption = ShowCaption;
            wrappedPanel.ShowBorder = ShowBorder;
            wrappedPanel.AllowContextMenu = AllowContextMenu && AllowMove && AllowClose && AllowMinimize;
            wrappedPanel.AllowDock = AllowMove | AllowMinimize;
            if (!AllowVisible) {
                Visibility = wrappedPanel.Visibility;
                wrappedPanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Once saving is done, hides again a panel that LayoutManagerStartSerializing made visible
        /// for the save.
        /// </summary>
        private void LayoutManagerEndSerializing(object s, RoutedEventArgs e) {
            if (!AllowVisible) {
                wrappedPanel.Visibility = Visibility.Hidden;
                DispatcherHelper.UpdateLayoutAndDoEvents(dockManager);
            }
        }

        /// <summary>
        /// Before saving, a panel that is suppressed by AllowVisible false is given the wrapper's
        /// intended Visibility, so the saved layout records that state instead of Hidden. The
        /// layout is then updated through DispatcherHelper before serialization goes on.
        /// </summary>
        private void LayoutManagerStartSerializing(object s, RoutedEventArgs e) {
            if (AllowVisible == false && wrappedPanel.Visibility != Visibility) {
                wrappedPanel.Visibility = Visibility;
                DispatcherHelper.UpdateLayoutAndDoEvents(dockManager);
            }
        }

        /// <summary>
        /// The panel counts as hidden when it has zero height, zero width, or is not visible. For
        /// example, a panel shrunk to 0 by 300 is hidden even though IsVisible is true.
        /// </summary>
        private void UpdateIsHiddenProperty() {
            IsHidden = wrappedPanel.ActualHeight == 0d || wrappedPanel.ActualWidth == 0d || !wrappedPanel.IsVisible;
        }

        private void WrappedPanelSizeChanged(object sender, SizeChangedEventArgs e) {
            UpdateIsHiddenProperty();
        }
    }
    #endregion non-static stuff
}
