/*
 * Extends the docking layout manager with magnetic snapping of floating groups, name-unique panel
 * creation and a background poll that enforces per-panel permissions. While a floating group is
 * dragged with Ctrl held, its location snaps to the screen, the owner window and other floating
 * groups. Once a second while loaded, a task on the thread pool runs work on the UI dispatcher
 * that recomputes move, maximize and close permissions for every floating group from the
 * DockPanelWrapper objects in panelMappings. A nested serialization controller customises layout
 * restore: it keeps registered panels, creates DockPanelEx and tabbed groups through this manager,
 * and flattens or drops redundant floating groups.
 */
namespace Lanbevel.Utils.Wpf
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Lanbevel.Utils.ExtensionMethods;
    using Lanbevel.Utils.Wpf.ExtensionMethods;

    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Core.Serialization;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Docking.Base;
    using DevExpress.Xpf.Docking.Platform;
    using DevExpress.Xpf.Docking.VisualElements;
    using DevExpress.Xpf.Layout.Core;

    using log4net;

    /// <summary>
    /// Docking manager whose panels are DockPanelEx instances and whose floating groups snap and
    /// obey wrapper permissions; the constructor wires all events and the polling loop.
    /// </summary>
    public sealed class DockLayoutManagerEx : DockLayoutManager
    {
        /// <summary>
        /// Name given to a root group created during deserialization when no existing LayoutGroup
        /// can serve as the root.
        /// </summary>
        public const string LayoutRootName = "rootLayoutGroup";
        /// <summary>
        /// Names of panels created through AddPanel or AddFloatPanel. The list is static, so it is
        /// shared by every instance in the process. Within this class, a name is released only
        /// through the RemovePanel overloads. The restore controller also reads it to decide which
        /// panels to keep.
        /// </summary>
        private static readonly List<string> KnownNames = new List<string>();
        /// <summary>
        /// Holds the value DockingRootMargin had just before the constructor zeroed it. The snap
        /// computations add or subtract it to place a floating group against a screen or window
        /// edge.
        /// </summary>
        private readonly Thickness origDockRootMargin;

        /// <summary>
        /// Links each wrapped panel to its DockPanelWrapper. It is read by the polling loop, the
        /// docking check and IsMaximizable. Panels without an entry are ignored by those permission
        /// checks, so they never restrict anything.
        /// </summary>
        private readonly IDictionary<BaseLayoutItem, DockPanelWrapper> panelMappings =
            new Dictionary<BaseLayoutItem, DockPanelWrapper>();

        /// <summary>
        /// Cancels the current polling task. It is replaced on each Loaded and cleared on Unloaded,
        /// so at most one loop per instance is meant to be live.
        /// </summary>
        private CancellationTokenSource pollingCts;

        public DockLayoutManagerEx()
        {
            // DockingRootMargin is a static parameter, so its previous value has to be captured
            // before it is set to zero for all managers.
            this.origDockRootMargin = DockLayoutManagerParameters.DockingRootMargin;
            DockLayoutManagerParameters.DockingRootMargin = new Thickness(0);
            // Docking is vetoed for locked panels, and dragging is used to apply snapping.
            this.DockItemDocking += this.DockLayoutManagerExDockItemDocking;
            this.DockItemDragging += this.DockLayoutManagerExDockItemDragging;
            // Excludes the properties listed in DxSerializerPropertyAllowed from layout save and
            // restore.
            DXSerializer.AddAllowPropertyHandler(this, DxSerializerPropertyAllowed);

            // After a layout is restored, the manager needs a root group and a consistent tab
            // header layout.
            DXSerializer.AddEndDeserializingHandler(
              this, 
              (s, e) =>
                {
                    // Prefer the current root, then the first LayoutGroup among the restored
                    // items. Only if both are missing is a fresh root created and named.
                    if (this.LayoutRoot == null)
                    {
                        this.LayoutRoot = this.GetItems().OfType<LayoutGroup>().FirstOrDefault();
                    }

                    if (this.LayoutRoot == null)
                    {
                        this.EnsureLayoutRoot();
                        this.LayoutRoot.Name = LayoutRootName;
                    }
                    // Reapplies the same tab header layout value that CreateTabbedGroup sets,
                    // because restored tabbed groups may carry a different one.
                    this.GetItems().OfType<TabbedGroup>().ForEach(x => { x.TabHeaderLayoutType = (TabHeaderLayoutType)3; });
                });

            // Polling body. It loops until the token is cancelled, doing one synchronous
            // dispatcher pass per iteration and then sleeping one second. Cancellation is seen
            // only at the top of the loop, so a pass already queued or a sleep already started
            // still finishes.
            Action<CancellationToken> poll =
              token =>
                {
                  // A floating group allows an action only if every mapped panel inside it, found
                  // recursively, allows it. Unmapped panels are skipped, and a group with no
                  // mapped panels yields true because All on an empty sequence is true.
                  Func<LayoutGroup, Func<DockPanelWrapper, bool>, bool> allowedFunc =
                    (fg, allowed) => this.GetItems(fg).Where(this.panelMappings.ContainsKey).All(item => allowed(this.panelMappings[item]));
                  while (!token.IsCancellationRequested)
                    {
                        // Invoke blocks this worker thread until the UI work is done, so passes
                        // never overlap or pile up on the dispatcher.
                        this.Dispatcher.Invoke(
                          (Action)(() =>
                            {
                              // Collects one hit-test decision per header element for this pass.
                              // It is applied only after all groups are processed.
                              Dictionary<UIElement, bool> hitTestVisibleMap = new Dictionary<UIElement, bool>();
                              // Refreshes wrapper permissions first so the checks below see
                              // current values.
                              this.RefreshAllowProperties();

                              this.FloatGroups.ForEach(
                                fg =>
                                  {
                                    try
                                        {
                                            // A null wrapper in the map counts as allowing the
                                            // action, the same default IsMaximizable uses.
                                            bool allowMove = allowedFunc(fg, pw => pw?.AllowMove ?? true);
                                            bool allowMax =
                                                allowedFunc(fg, pw => pw?.AllowMaximize ?? true);
                                            bool allowClose =
                                                allowedFunc(fg, pw => pw?.AllowClose ?? true);

                                            // Pane headers become non-clickable when moving is
                                            // disallowed. If the same header is reached from more
                                            // than one group, the values are ANDed, so a single
                                            // refusal wins.
                                            fg.Items.Select(item => item.TryFindChild<DockPaneHeaderPresenter>())
                                                .Where(hp => hp != null)
                                                .ForEach(
                                                           hp =>
                                                               {
                                                                   if (!hitTestVisibleMap.ContainsKey(hp))
                                                                   {
                                                                        hitTestVisibleMap[hp] = allowMove;
                                                                   }
                                                                   else
                                                                   {
                                                                        hitTestVisibleMap[hp] &= allowMove;
                                                                   }
                                                               });
                                            // Also locks the drag widget of the floating window
                                            // that hosts the group's first item with such a
                                            // window. It is combined with the same AND rule as the
                                            // pane headers.
                                            fg.Items.Select(item => item.TryFindParent<FloatingPaneWindow>()).Where(p => p != null)
                                                .Select(p => p.TryFindChild<FloatingDragWidget>()).Where(
                                                  h => h != null).FirstOrDefault().Do(header => { if (!hitTestVisibleMap.ContainsKey(header)) hitTestVisibleMap[header] = allowMove; else hitTestVisibleMap[header] &= allowMove;});
                                            // allowMove drives move, drag, dock and activate;
                                            // allowMax drives sizing, maximize, minimize, restore
                                            // and expand; allowClose drives only close.
                                            fg.AllowMove = fg.AllowDrag = fg.AllowDock = fg.AllowActivate = allowMove;
                                            fg.AllowSizing = fg.AllowMaximize = fg.AllowMinimize = fg.AllowRestore = fg.AllowExpand = allowMax;
                                            fg.AllowClose = allowClose;
                                        }
                                        catch (Exception e)
                                    {
                                      // A failure on one group is logged and that group's flags
                                      // are left unchanged. Headers it already put in the map are
                                      // still applied.
                                      LogManager.GetLogger(typeof(DockLayoutManagerEx)).Error(e);
                                    }
                                  });

                              // Applied after the loop so that a header reached from several
                              // groups ends with the ANDed result, not whichever group came last.
                              hitTestVisibleMap.ForEach(pair => pair.Key.IsHitTestVisible = pair.Value);
                            }));
                    // Sets the poll interval. A permission change shows up within about a second.
                    Thread.Sleep(1000);
                    }
                };
            this.Loaded += (s, e) =>
                {
                    // Cancels any earlier loop before starting a new one, so repeated Loaded
                    // events do not leave two loops running. The token passed to StartNew only
                    // stops a task that has not started yet.
                    this.pollingCts?.Cancel();
                    this.pollingCts = new CancellationTokenSource();
                    var pollToken = this.pollingCts.Token;
                    Task.Factory.StartNew(() => poll(pollToken), pollToken);
                };
            this.Unloaded += (s, e) =>
                {
                    // The running loop ends on its next check of the token.
                    this.pollingCts?.Cancel();
                    this.pollingCts = null;
                };
        }

        /// <summary>
        /// Creates a floating panel at point (100, 100) with size 250×250. It throws if the name is
        /// already registered in any instance.
        /// </summary>
        public LayoutPanel AddFloatPanel(string name)
        {
            if (KnownNames.Contains(name))
            {
                throw new InvalidOperationException(string.Format("A panel with the same name \"{0}\" already exists.", name));
            }
            // The name is registered only after the controller has created the panel, so a failed
            // creation leaves the name free.
            var layoutPanel = this.DockController.AddPanel(new Point(100, 100), new Size(250, 250));
            layoutPanel.Name = name;
            KnownNames.Add(name);
            return layoutPanel;
        }

        /// <summary>
        /// Same duplicate-name rule as AddFloatPanel, but the panel is docked on the given side.
        /// </summary>
        public LayoutPanel AddPanel(DockType dock, string name)
        {
            if (KnownNames.Contains(name))
            {
                throw new InvalidOperationException(string.Format("A panel with the same name \"{0}\" already exists.", name));
            }
            var layoutPanel = this.DockController.AddPanel(dock);
            layoutPanel.Name = name;
            KnownNames.Add(name);
            return layoutPanel;
        }

        /// <summary>
        /// Frees the name before removal, so it can be reused at once. If DockController is null,
        /// the name is still freed.
        /// </summary>
        public void RemovePanel(LayoutPanel panel)
        {
            KnownNames.Remove(panel.Name);
            this.DockController?.RemovePanel(panel);
        }

        /// <summary>
        /// Uses the wrapper's PanelName as the registered name and delegates removal to the wrapper
        /// itself.
        /// </summary>
        public void RemovePanel(DockPanelWrapper panelWrapper)
        {
            KnownNames.Remove(panelWrapper.PanelName);
            panelWrapper.Remove();
        }

        /// <summary>
        /// The search starts at the item's parent, not the item itself. A FloatGroup passed in is
        /// therefore not returned; its own ancestors are searched instead. It returns null when the
        /// chain ends without a floating group.
        /// </summary>
        internal static FloatGroup FindParentFloatGroup(BaseLayoutItem baseLayoutItem)
        {
            while (baseLayoutItem != null)
            {
                baseLayoutItem = baseLayoutItem.Parent;

                FloatGroup fg = baseLayoutItem as FloatGroup;
                if (fg != null)
                {
                    return fg;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the snapping logic for the item's enclosing floating group at that group's current
        /// location. The private overload acts only when Ctrl is held.
        /// </summary>
        internal void HandleItemSizeChanged(BaseLayoutItem item)
        {
            FindParentFloatGroup(item).Do(p => this.HandleItemSizeChanged(p, p.FloatLocation));
        }

        internal void MapPanel(LayoutPanel wrappedPanel, DockPanelWrapper dockPanelWrapper)
        {
            wrappedPanel.Do(wp => { this.panelMappings[wp] = dockPanelWrapper; });
        }

        internal void UnMap(LayoutPanel wrappedPanel)
        {
            wrappedPanel.Do(wp => this.panelMappings.Remove(wp));
        }

        /// <summary>
        /// Returns true unless the panel is mapped to a wrapper that forbids maximizing.
        /// </summary>
        internal bool IsMaximizable(DockPanelEx dockPanel)
        {
            if (this.panelMappings.ContainsKey(dockPanel))
            {
                return this.panelMappings[dockPanel]?.AllowMaximize ?? true;
            }
            return true;
        }

        /// <summary>
        /// Makes every panel the base class creates a DockPanelEx, which the serializer and
        /// Ctrl+Tab handling depend on.
        /// </summary>
        protected override LayoutPanel CreateLayoutPanel()
        {
            return new DockPanelEx();
        }

        /// <summary>
        /// Switches layout restore to the nested controller below.
        /// </summary>
        protected override ISerializationController CreateSerializationController()
        {
            return new CustomSerializationController(this);
        }

        /// <summary>
        /// Every new tabbed group gets the same header layout value that the end-of-deserialization
        /// handler applies.
        /// </summary>
        protected override TabbedGroup CreateTabbedGroup()
        {
            var result = base.CreateTabbedGroup();
            result.TabHeaderLayoutType = (TabHeaderLayoutType)3;
            return result;
        }

        /// <summary>
        /// When Ctrl+Tab is pressed and the focused DockPanelEx has navigation disabled, the base
        /// handler is skipped, so no pane switch happens. The event is not marked handled. All
        /// other keys go to the base handler.
        /// </summary>
        protected override void OwnerWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                DockPanelEx retriever = this.GetItems().OfType<DockPanelEx>().FirstOrDefault(d => d.IsKeyboardFocusWithin);
                if (retriever != null && !retriever.NavigationControllerEnabled)
                {
                    return;
                }
            }
            base.OwnerWindowPreviewKeyDown(sender, e);
        }

        /// <summary>
        /// Any property except these three is saved and restored.
        /// </summary>
        private static void DxSerializerPropertyAllowed(object sender, AllowPropertyEventArgs e)
        {
            e.Allow = e.DependencyProperty != ClosedPanelsBarVisibilityProperty && e.DependencyProperty != LayoutPanel.ShowBorderProperty
                     && e.DependencyProperty != AllowAeroSnapProperty;
        }

        private static DockPanelEx CreateCustomPanel()
        {
            return new DockPanelEx();
        }

        /// <summary>
        /// Snaps a floating group while Ctrl is held. It returns true only when at least one axis
        /// was moved. Non-floating items, items that are not FloatGroups, and drags without Ctrl
        /// always return false.
        /// </summary>
        private bool HandleItemSizeChanged(BaseLayoutItem item, Point location)
        {
            var result = false;
            if (item.IsFloating)
            {
                double newX = double.NaN;
                bool setNewX = false;
                double newY = double.NaN;
                bool setNewY = false;
                FloatGroup f = item as FloatGroup;
                if (f != null)
                {
                    // Either Ctrl key counts.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        // Snap sources are tried in a fixed order: screen edges, then the owner
                        // window, then other floating groups. Each later step only fills an axis
                        // not already set, so a screen edge wins over a window edge, which wins
                        // over another panel.
                        Point screenPoint = this.PointToScreen(location);
                        var screenBounds = screenPoint.GetScreenBounds(true);
                        this.HandleScreenBounds(ref newX, ref setNewX, ref newY, ref setNewY, f, screenBounds, screenPoint);
                        this.HandleOwnerBounds(ref newX, ref setNewX, ref newY, ref setNewY, f, screenPoint);
                        this.HandleOtherPanels(location, ref newX, ref setNewX, ref newY, ref setNewY, f);

                        // An axis that was not snapped keeps the incoming coordinate. For example,
                        // snapping only X to 40 from (55, 300) gives (40, 300).
                        if (setNewX || setNewY)
                        {
                            result = true;
                            f.FloatLocation = new Point(
                              setNewX ? newX : location.X,
                              setNewY ? newY : location.Y);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lets each wrapper recompute its Allow flags before the poll reads them.
        /// </summary>
        private void RefreshAllowProperties()
        {
            this.panelMappings.Values.ForEach(DockPanelWrapper.RefreshAllowProperties);
        }

        /// <summary>
        /// Collects panels depth-first: a group's direct panels come first, then panels of nested
        /// groups, with each nested group expanded recursively.
        /// </summary>
        private IEnumerable<LayoutPanel> GetItems(LayoutGroup fg)
        {
            return fg.Items.OfType<LayoutPanel>().Concat(fg.Items.OfType<LayoutGroup>().SelectMany(this.GetItems));
        }

        /// <summary>
        /// Blocks docking for an item that cannot be dragged. For a group, docking is also blocked
        /// if any mapped panel inside it forbids moving.
        /// </summary>
        private void DockLayoutManagerExDockItemDocking(object sender, DockItemDockingEventArgs e)
        {
            e.Cancel = !e.Item.AllowDrag;
            if (!e.Cancel)
            {
                LayoutGroup lg = e.Item as LayoutGroup;

                if (lg != null)
                {
                    e.Cancel = this.GetItems(lg).Where(this.panelMappings.ContainsKey).Any(item => !this.panelMappings[item].AllowMove);
                }
            }

            // Always marked handled, whether or not the dock is cancelled.
            e.Handled = true;
        }

        /// <summary>
        /// The screen point is converted to this control's coordinates before snapping. When a snap
        /// is applied, the default drag is cancelled and handled, so the snapped FloatLocation is
        /// kept.
        /// </summary>
        private void DockLayoutManagerExDockItemDragging(object sender, DockItemDraggingEventArgs e)
        {
            e.Item.Do(item => { e.Cancel = e.Handled = this.HandleItemSizeChanged(item, this.PointFromScreen(e.ScreenPoint)); });
        }

        /// <summary>
        /// Aligns against other floating groups within a 20 unit threshold. The first group that
        /// matches an axis decides it, and the loop stops once both axes are set.
        /// </summary>
        private void HandleOtherPanels(Point location, ref double newX, ref bool setNewX, ref double newY, ref bool setNewY, FloatGroup f)
        {
            foreach (FloatGroup otherFloatGroup in this.FloatGroups.Where(x => x != f))
            {
                if (setNewX && setNewY)
                {
                    break;
                }
                if (!setNewX)
                {
                    // Left edges align. For example, location.X 105 against another group at 100
                    // gives |5| < 20, so newX becomes 100.
                    if (Math.Abs(location.X - otherFloatGroup.FloatLocation.X) < 20)
                    {
                        newX = otherFloatGroup.FloatLocation.X;
                        setNewX = true;
                    }
                    else
                    {
                        // This group sits left of the other and its right edge is near the other's
                        // left edge. For example, width 200 at X 0 with the other at 210 gives
                        // |210 − 200| = 10, so newX = 210 − 200 − group interval + item interval.
                        if (location.X < otherFloatGroup.FloatLocation.X
                            && Math.Abs(otherFloatGroup.FloatLocation.X - (location.X + f.FloatSize.Width)) < 20)
                        {
                            newX = otherFloatGroup.FloatLocation.X - f.FloatSize.Width - f.ActualLayoutGroupInterval + f.ActualLayoutItemInterval;
                            setNewX = true;
                        }
                        else if (Math.Abs(location.X + f.FloatSize.Width - otherFloatGroup.FloatLocation.X - otherFloatGroup.FloatSize.Width) < 20)
                        {
                            // Right edges align: newX puts this group's right edge at the other's
                            // right edge.
                            newX = otherFloatGroup.FloatLocation.X + otherFloatGroup.FloatSize.Width - f.FloatSize.Width;
                            setNewX = true;
                        }
                        else if (location.X > otherFloatGroup.FloatLocation.X
                                 && Math.Abs(location.X - (otherFloatGroup.FloatLocation.X + otherFloatGroup.FloatSize.Width)) < 20)
                        {
                            // This group starts just right of the other's right edge, so it is
                            // placed there, offset by the interval difference.
                            newX = otherFloatGroup.FloatLocation.X + otherFloatGroup.FloatSize.Width - f.ActualLayoutItemInterval + f.ActualLayoutGroupInterval;
                            setNewX = true;
                        }
                    }
                }

                // Same four checks on the vertical axis, using heights and the Y coordinate.
                if (!setNewY)
                {
                    if (Math.Abs(location.Y - otherFloatGroup.FloatLocation.Y) < 20)
                    {
                        newY = otherFloatGroup.FloatLocation.Y;
                        setNewY = true;
                    }
                    else
                    {
                        if (location.Y < otherFloatGroup.FloatLocation.Y
                            && Math.Abs(otherFloatGroup.FloatLocation.Y - (location.Y + f.FloatSize.Height)) < 20)
                        {
                            newY = otherFloatGroup.FloatLocation.Y - f.FloatSize.Height - f.ActualLayoutGroupInterval + f.ActualLayoutItemInterval;
                            setNewY = true;
                        }
                        else if (Math.Abs(location.Y + f.FloatSize.Height - otherFloatGroup.FloatLocation.Y - otherFloatGroup.FloatSize.Height) < 20)
                        {
                            newY = otherFloatGroup.FloatLocation.Y + otherFloatGroup.FloatSize.Height - f.FloatSize.Height;
                            setNewY = true;
                        }
                        else if (location.Y > otherFloatGroup.FloatLocation.Y
                                 && Math.Abs(location.Y - (otherFloatGroup.FloatLocation.Y + otherFloatGroup.FloatSize.Height)) < 20)
                        {
                            newY = otherFloatGroup.FloatLocation.Y + otherFloatGroup.FloatSize.Height - f.ActualLayoutItemInterval + f.ActualLayoutGroupInterval;
                            setNewY = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Snaps against the owner window's edges. It compares in screen coordinates, then converts
        /// each target back with PointFromScreen and corrects it by the group margin and the
        /// captured root margin. Axes already set by screen-edge snapping are skipped.
        /// </summary>
        private void HandleOwnerBounds(ref double newX, ref bool setNewX, ref double newY, ref bool setNewY, FloatGroup f, Point screenPoint)
        {
            if (!setNewX)
            {
                // handle owner window snapping 
                if (Math.Abs(screenPoint.X - this.OwnerWindow.Left) < 20)
                {
                    newX = this.PointFromScreen(
                      new Point((this.OwnerWindow.Left - f.ActualMargin.Left) - this.origDockRootMargin.Left,
                                0)).X;
                    setNewX = true;
                }
                else
                {
                    // The group's right edge is near the window's left edge from outside. The same
                    // four cases are checked as for other groups.
                    if (screenPoint.X < this.OwnerWindow.Left
                        && Math.Abs(this.OwnerWindow.Left - (screenPoint.X + f.FloatSize.Width)) < 20)
                    {
                        newX = this.PointFromScreen(new Point(
                                                      (this.OwnerWindow.Left - f.FloatSize.Width
                                                       + f.ActualMargin.Right) + this.origDockRootMargin.Right,
                                                      0)).X;
                        setNewX = true;
                    }
                    else if (Math.Abs(screenPoint.X + f.FloatSize.Width - this.OwnerWindow.Left - this.OwnerWindow.Width) < 20)
                    {
                        newX = this.PointFromScreen(new Point(
                                                      (this.OwnerWindow.Left + this.OwnerWindow.Width - f.FloatSize.Width
                                                       + f.ActualMargin.Left) + this.origDockRootMargin.Left,
                                                      0)).X;
                        setNewX = true;
                    }
                    else if (screenPoint.X > this.OwnerWindow.Left
                             && Math.Abs(screenPoint.X - (this.OwnerWindow.Left + this.OwnerWindow.Width)) < 20)
                    {
                        // For example, owner Left 500 and Width 800, group width 200 at screen X
                        // 1290. The first three checks miss, but |1290 − 1300| = 10, so the
                        // group's left edge goes to the window's right edge minus the margins.
                        newX = this.PointFromScreen(new Point(
                                                      (this.OwnerWindow.Left + this.OwnerWindow.Width - f.ActualMargin.Right)
                                                      - this.origDockRootMargin.Right,
                                                      0)).X;
                        setNewX = true;
                    }
                }
            }

            // Vertical counterpart, using Top, Height and the top and bottom margins.
            if (!setNewY)
            {
                if (Math.Abs(screenPoint.Y - this.OwnerWindow.Top) < 20)
                {
                    newY = this.PointFromScreen(new Point(0, (this.OwnerWindow.Top - f.ActualMargin.Top) - this.origDockRootMargin.Top))
                      .Y;
                    setNewY = true;
                }
                else
                {
                    if (screenPoint.Y < this.OwnerWindow.Top
                        && Math.Abs(this.OwnerWindow.Top - (screenPoint.Y + f.FloatSize.Height)) < 20)
                    {
                        newY = this.PointFromScreen(new Point(0,
                                                       this.OwnerWindow.Top - f.FloatSize.Height + f.ActualMargin.Bottom
                                                       + this.origDockRootMargin.Bottom)).Y;
                        setNewY = true;
                    }
                    else if (Math.Abs(screenPoint.Y + f.FloatSize.Height - this.OwnerWindow.Top - this.OwnerWindow.Height) < 20)
                    {
                        newY = this.PointFromScreen(new Point(0,
                                                       this.OwnerWindow.Top + this.OwnerWindow.Height - f.FloatSize.Height
                                                       + f.ActualMargin.Top + this.origDockRootMargin.Top)).Y;
                        setNewY = true;
                    }
                    else if (screenPoint.Y > this.OwnerWindow.Top
                             && Math.Abs(screenPoint.Y - (this.OwnerWindow.Top + this.OwnerWindow.Height)) < 20)
                    {
                        newY = this.PointFromScreen(new Point(0,
                                                       this.OwnerWindow.Top + this.OwnerWindow.Height - f.ActualMargin.Bottom
                                                       - this.origDockRootMargin.Bottom)).Y;
                        setNewY = true;
                    }
                }
            }
        }

        /// <summary>
        /// Snaps to the bounds of the screen containing the point. Only left-to-left and
        /// right-to-right alignment is tried, with a 20 unit threshold. For example, bounds Right
        /// 1920, width 300 at X 1610 gives |1610 + 300 − 1920| = 10, so the right edges align.
        /// </summary>
        private void HandleScreenBounds(
          ref double newX,
          ref bool setNewX,
          ref double newY,
          ref bool setNewY,
          FloatGroup f,
          Rect screenBounds,
          Point screenPoint)
        {
            if (Math.Abs(screenPoint.X - screenBounds.X) < 20)
            {
                newX = this.PointFromScreen(new Point((screenBounds.X - f.ActualMargin.Left) - this.origDockRootMargin.Left, 0)).X;
                setNewX = true;
            }
            else if (Math.Abs(screenPoint.X + f.FloatSize.Width - screenBounds.Right) < 20)
            {
                newX = this.PointFromScreen(new Point((screenBounds.Right - f.FloatSize.Width + f.ActualMargin.Right) + this.origDockRootMargin.Right, 0)).X;
                setNewX = true;
            }

            // The vertical axis uses top-to-top and bottom-to-bottom with the same threshold.
            if (Math.Abs(screenPoint.Y - screenBounds.Y) < 20)
            {
                newY = this.PointFromScreen(new Point(0, (screenBounds.Y - f.ActualMargin.Top) - this.origDockRootMargin.Top)).Y;
                setNewY = true;
            }
            else if (Math.Abs(screenPoint.Y + f.FloatSize.Height - screenBounds.Bottom) < 20)
            {
                newY = this.PointFromScreen(new Point(0, screenBounds.Bottom - f.FloatSize.Height + f.ActualMargin.Bottom + this.origDockRootMargin.Bottom)).Y;
                setNewY = true;
            }
        }

        /// <summary>
        /// Restore controller that works together with KnownNames and the manager's factory
        /// methods.
        /// </summary>
        private class CustomSerializationController : SerializationController
        {
            public CustomSerializationController(DockLayoutManager container)
              : base(container)
            {
            }

            protected override bool CanRemoveOldItem(DevExpress.Utils.Serializing.Helpers.XtraPropertyInfo info, string typeStr)
            {
                if (string.Equals(typeStr, typeof(DockPanelEx).Name, StringComparison.Ordinal))
                {
                    // A saved DockPanelEx whose value matches a registered name is not removed
                    // during restore, so panels created through AddPanel survive loading a layout.
                    return !KnownNames.Contains(info.Value as string);
                }
                return base.CanRemoveOldItem(info, typeStr);
            }

            /// <summary>
            /// After the base check, empty floating groups are dropped. A floating group holding
            /// exactly one LayoutGroup that itself holds exactly one item is flattened, so the item
            /// sits directly in the floating group.
            /// </summary>
            protected override void CheckRestoredItems(List<ISerializableItem> restored)
            {
                base.CheckRestoredItems(restored);
                // ToList takes a snapshot before FloatGroups is modified, which avoids changing a
                // collection while enumerating it.
                var toRemove = restored.OfType<FloatGroup>().Where(x => x.Items.Count == 0).ToList();
                toRemove.ForEach(x => { this.Container.FloatGroups.Remove(x); });
                foreach (var floatGroup in restored.OfType<FloatGroup>().Where(x => x.Items.Count == 1 && x.Items[0] is LayoutGroup).ToList())
                {
                    var grp = (LayoutGroup)floatGroup.Items[0];
                    if (grp.Items.Count == 1)
                    {
                        var item = grp.Items[0];
                        // The item is detached from its old group before it is added to the
                        // floating group, so it never has two parents. The emptied wrapper group
                        // is then removed.
                        grp.Items.RemoveAt(0);
                        floatGroup.Items.Add(item);
                        floatGroup.Items.Remove(grp);
                    }
                }
            }

            /// <summary>
            /// Saved DockPanelEx entries are recreated as DockPanelEx. Saved tabbed groups go
            /// through the manager's CreateTabbedGroup so they get the same header layout. Any
            /// other type falls back to the base.
            /// </summary>
            protected override BaseLayoutItem CreateItemByType(DevExpress.Utils.Serializing.Helpers.XtraPropertyInfo info, string typeStr)
            {
                if (string.Equals(typeStr, typeof(DockPanelEx).Name, StringComparison.Ordinal))
                {
                    return CreateCustomPanel();
                }
                if (string.Equals(typeStr, typeof(TabbedGroup).Name, StringComparison.Ordinal))
                {
                    return ((DockLayoutManagerEx)this.Container).CreateTabbedGroup();
                }
                return base.CreateItemByType(info, typeStr);
            }
        }
    }
}
