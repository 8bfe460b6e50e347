namespace Lanbevel.Utils.Wpf.DragDrop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using Lanbevel.Utils.Misc;
    using DevExpress.Xpf.Core;
    using log4net;
    using System.Windows.Threading;

    /// <summary>
    /// Provides drag and drop functionality which renders a content control at the position of the mouse
    /// </summary>
    public class DragDropMouseAdorner : Control, IDisposable
    {
        /// <summary>
        /// The drag item template property.
        /// </summary>
        public static readonly DependencyProperty DragItemTemplateProperty = DependencyProperty.Register("DragItemTemplate", typeof(DataTemplate), typeof(DragDropMouseAdorner));

        /// <summary>
        /// The enabled property.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(DragDropMouseAdorner), new PropertyMetadata(true));

        /// <summary>
        /// The offset x property.
        /// </summary>
        public static readonly DependencyProperty OffsetXProperty = DependencyProperty.Register("OffsetX", typeof(int), typeof(DragDropMouseAdorner));

        /// <summary>
        /// The offset y property.
        /// </summary>
        public static readonly DependencyProperty OffsetYProperty = DependencyProperty.Register("OffsetY", typeof(int), typeof(DragDropMouseAdorner));

        /// <summary>
        /// The owner window property.
        /// </summary>
        public static readonly DependencyProperty OwnerWindowProperty = DependencyProperty.Register("OwnerWindow", typeof(Window), typeof(DragDropMouseAdorner));

        // General logger
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DragDropMouseAdorner));

        // Indicates whether the item is being dragged
        private bool isDragging;

        // Represents the window with the content template
        private FloatingWindowContainer mouseAdornerContainer;

        // Represents the mouse hook
        private MouseHook mouseHook;

        // Indicates whether the object has been disposed
        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropMouseAdorner"/> class. 
        /// </summary>
        public DragDropMouseAdorner()
        {
            Unloaded += DragDropMouseAdornerUnloaded;
        }

        /// <summary>
        /// Gets or sets the drag item template.
        /// </summary>
        /// <value>The drag item template.</value>
        public DataTemplate DragItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(DragItemTemplateProperty);
            }

            set
            {
                SetValue(DragItemTemplateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drag and drop functionality is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                return (bool)GetValue(EnabledProperty);
            }

            set
            {
                SetValue(EnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the offset x.
        /// </summary>
        /// <value>The offset x.</value>
        public int OffsetX
        {
            get
            {
                return (int)GetValue(OffsetXProperty);
            }

            set
            {
                SetValue(OffsetXProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the offset y.
        /// </summary>
        /// <value>The offset y.</value>
        public int OffsetY
        {
            get
            {
                return (int)GetValue(OffsetYProperty);
            }

            set
            {
                SetValue(OffsetYProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the owner window.
        /// </summary>
        /// <value>The owner window.</value>
        public Window OwnerWindow
        {
            get
            {
                return (Window)GetValue(OwnerWindowProperty);
            }

            set
            {
                SetValue(OwnerWindowProperty, value);
            }
        }

        /// <summary>
        /// Renders a content control at the position of the mouse pointer and allows the user to drag it.
        /// </summary>
        /// <param name="dataObject">The data.</param>
        public void DoDragDrop(object dataObject)
        {
            if (!Enabled)
            {
                return;
            }

            // Have not lazily initialzed AdornerContainer
            if (mouseAdornerContainer == null)
            {
                CreateMouseAdornerWindow();
            }

            // A new hook is created for every drag, so each drag subscribes its own handlers, and
            // EndDragDrop disposes that same instance.
            this.mouseHook = new MouseHook();

            SubscribeEvents();

            // Handlers are attached before the hook is installed, so no mouse event from the new
            // hook is raised without a listener.
            this.mouseHook.SetupHook();
            SetMouseAdornerWindowContent(dataObject);
            // The preview is placed at the current pointer before it is shown, so it does not open
            // at its previous location and then jump.
            SetAdornerWindowPosition(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            // IsOpen is changed on the container's dispatcher, because hook callbacks and callers
            // may not be on that window's thread.
            this.mouseAdornerContainer.Dispatcher.Invoke(new Action<bool>(SetMouseAdornerVisibility), true);
            // The flag is set last, so move and up events that arrive while setup is still running
            // are ignored by the handlers.
            this.isDragging = true;
        }

        #region mouse adorner window

        /// <summary>
        /// Initializes the mouse adorner window.
        /// </summary>
        private void CreateMouseAdornerWindow()
        {
            // The preview is a separate floating window rather than an in-window adorner, so it
            // can follow the pointer outside the owner window.
            this.mouseAdornerContainer = (FloatingWindowContainer)FloatingContainerFactory.Create(FloatingMode.Window);
            this.mouseAdornerContainer.Owner = OwnerWindow;
            // The window is not activated when shown, so focus stays with the window where the
            // drag started.
            this.mouseAdornerContainer.ShowActivated = false;
            this.mouseAdornerContainer.IsOpen = false;
            this.mouseAdornerContainer.ShowContentOnly = true;
            // The float size caps the preview area at 350 by 800 units, and content is aligned to
            // the top left inside it.
            this.mouseAdornerContainer.FloatSize = new Size(350, 800);
        }
        #endregion


        #region Helper methods
        private void DragDropMouseAdornerUnloaded(object sender, RoutedEventArgs e)
        {
            // An unload in the middle of a drag ends it first, so the preview window is closed and
            // not left open.
            if (this.isDragging)
            {
                EndDragDrop();
            }

            // The null check covers an unload before any drag has created a hook.
            this.mouseHook?.Dispose();
        }

        /// <summary>
        /// Ends the drag drop.
        /// </summary>
        private void EndDragDrop()
        {
            if (this.isDragging)
            {
                // The hook is disposed before the handlers are detached; UnsubscribeEvents still
                // reads this.mouseHook, so the field must not be cleared in between.
                this.mouseHook.Dispose();
                UnsubscribeEvents();
                this.isDragging = false;
                this.mouseAdornerContainer.Dispatcher.Invoke(new Action<bool>(SetMouseAdornerVisibility), false);
            }
        }

        /// <summary>
        /// Occurs when mouse hook mouse moves.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseHookEventArgs"/> instance containing the event data.</param>
        private void MouseHookMouseMove(object sender, MouseHookEventArgs e)
        {
            if (this.isDragging)
            {
                // Key code 0x01 is the left mouse button. GetKeyState returns a negative value
                // while the button is held. Only the sign is tested, so this branch runs whenever
                // the button is up, whatever the toggle bit.
                if (NativeMethods.GetKeyState(0x01) >= 0)
                {
                    // Force end of dragging if user releases mouse outside the application
                    EndDragDrop();
                }
                else
                {
                    // Hook coordinates are passed through as screen positions, the same source as
                    // Cursor.Position at the start of the drag.
                    SetAdornerWindowPosition(e.PositionX, e.PositionY);
                }
            }
        }

        /// <summary>
        /// Occurs when mouse hook mouse ups.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseHookEventArgs"/> instance containing the event data.</param>
        private void MouseHookMouseUp(object sender, MouseHookEventArgs e)
        {
            if (this.isDragging)
            {
                EndDragDrop();
            }
        }

        /// <summary>
        /// Sets the adorner window position.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        private void SetAdornerWindowPosition(int x, int y)
        {
            // Fix artifacts of last mouse position
            if (this.OffsetX < 1)
            {
                this.OffsetX = 1;
            }

            if (this.OffsetY < 1)
            {
                this.OffsetY = 1;
            }

            var point = new Point(x, y);
            point.Offset(this.OffsetX, this.OffsetY);

            this.mouseAdornerContainer.FloatLocation = point;
        }

        /// <summary>
        /// Sets the mouse adorner visibility.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void SetMouseAdornerVisibility(bool isVisible)
        {
            try
            {
                // Closing can race with disposal of the window, so an ObjectDisposedException is
                // logged and not rethrown.
                this.mouseAdornerContainer.IsOpen = isVisible;
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("ObjectDisposedException", e);
            }
        }

        /// <summary>
        /// Renders the content control with the specified data.
        /// </summary>
        /// <param name="dataObject">The data.</param>
        private void SetMouseAdornerWindowContent(object dataObject)
        {
            // Content is built on the container's dispatcher, because WPF elements must be created
            // on the thread that owns the window.
            this.mouseAdornerContainer.Dispatcher.Invoke((Action)(() =>
            {
                this.mouseAdornerContainer.Content = new ContentPresenter
                {
                    Content = dataObject,
                    ContentTemplate = DragItemTemplate,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                };

                // Window is read after Content is set. Topmost keeps the preview above other
                // windows while it follows the pointer across the screen.
                this.mouseAdornerContainer.Window.Topmost = true;
            }));
        }
        #endregion

        #region Attach / Detach handlers

        /// <summary>
        /// Subscribes the events.
        /// </summary>
        private void SubscribeEvents()
        {
            this.mouseHook.MouseMove += MouseHookMouseMove;
            this.mouseHook.MouseUp += MouseHookMouseUp;
        }

        /// <summary>
        /// Unsubscribes the events.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.mouseHook.MouseMove -= MouseHookMouseMove;
            this.mouseHook.MouseUp -= MouseHookMouseUp;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing, and only the hook is released here. The floating window
            // is not closed by Dispose.
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    if (this.mouseHook != null)
                    {
                        this.mouseHook.Dispose();
                    }
                }

                this.isDisposed = true;
            }
        }

        #endregion


        /// <summary>
        /// System Native methods
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// GetKeyState reads the key state as the calling thread last saw it in its message
            /// queue, not the live hardware state.
            /// </summary>
            [DllImport("user32.dll")]
            internal static extern short GetKeyState(int key);
        }
    }
}
