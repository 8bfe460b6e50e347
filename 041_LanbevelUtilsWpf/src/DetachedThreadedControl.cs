namespace Lanbevel.Utils.Wpf
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Lanbevel.Utils.ExtensionMethods;
    using log4net;

    public class DetachedThreadedControl : FrameworkElement, IDisposable
    {
        /// <summary>
        ///     Callback for handling control creation, guarantees proper threading when operating on the created control.
        /// </summary>
        public delegate FrameworkElement CreateChild();

        private static readonly ILog Logger = LogManager.GetLogger(typeof (DetachedThreadedControl));

        private readonly AutoResetEvent startedEvent = new AutoResetEvent(false);

        private Func<FrameworkElement> createChildCallback;

        private ContentPresenter hostedElement;
        private Thread uiThread;
        private Visual visualHost;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DetachedThreadedControl" /> class.
        /// </summary>
        public DetachedThreadedControl()
        {
            this.Loaded += this.PanelLoaded;
            this.Unloaded += this.PanelUnloaded;
            this.SizeChanged += this.PanelSizeChanged;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DetachedThreadedControl" /> class.
        /// </summary>
        /// <param name="createChildCallback"> Callback for creating the child control, runs on UI thread. </param>
        public DetachedThreadedControl(Func<FrameworkElement> createChildCallback) : this()
        {
            this.createChildCallback = createChildCallback;
        }

        /// <summary>
        ///     Gets the number of visual child elements within this element.
        /// </summary>
        protected override int VisualChildrenCount => this.visualHost == null ? 0 : 1;

        /// <summary>
        ///     Sets the hosted FrameworkElement on the thread, defaults to the creation callback.
        /// </summary>
        /// <param name="callback"> The callback creating the child control. </param>
        public void SetChild(Func<FrameworkElement> callback)
        {
            // Once the worker is running, content has to be created on its dispatcher, so the
            // callback is marshalled there instead of invoked here.
            if(this.hostedElement != null)
            {
                this.hostedElement.Dispatcher.BeginInvoke(new Action<Func<FrameworkElement>>(this.SetHostElementContent), callback);
            }
            else
            {
                this.createChildCallback = callback;
            }

            // Queued so the new content picks up the current RenderSize after it is placed.
            this.Dispatcher.BeginInvoke(new Action(this.SetHostSize));
        }

        /// <summary>
        ///     Returns the child at the specified index.
        /// </summary>
        /// <returns>
        ///     The child <see cref="T:System.Windows.Media.Visual" /> at the specified index.
        /// </returns>
        /// <param name="index"> The 0-based index of the child <see cref="T:System.Windows.Media.Visual" /> that is being requested. </param>
        protected override Visual GetVisualChild(int index)
        {
            if(this.visualHost != null &&
               index == 0)
            {
                return this.visualHost;
            }

            throw new ArgumentOutOfRangeException(nameof(index));
        }

        private HostVisual CreateChildOnWorkerThread()
        {
            var newVisualHost = new HostVisual();

            this.uiThread =
                new Thread(this.StartPanel)
                {
                    Name = $"{nameof(DetachedThreadedControl)}"
                };
            // STA is required for a WPF dispatcher and its elements; IsBackground keeps this
            // thread from holding the process open.
            this.uiThread.SetApartmentState(ApartmentState.STA);
            this.uiThread.IsBackground = true;
            // The HostVisual is handed to the worker so its VisualTargetPresentationSource
            // connects to the host from that thread; the host then stays on this thread's visual
            // tree.
            this.uiThread.Start(newVisualHost);

            // Wait for the panel to actually start, so that we get a valid hwnd etc.
            this.startedEvent.WaitOne();

            return newVisualHost;
        }

        private void PanelLoaded(object sender, RoutedEventArgs e)
        {
            HostVisual newHost = this.CreateChildOnWorkerThread();
            this.AddVisualChild(newHost);
            this.visualHost = newHost;
        }

        private void PanelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetHostSize();
        }

        private void PanelUnloaded(object sender, RoutedEventArgs e)
        {
            // Only the hosted dispatcher is shut down here; the worker thread ends when
            // Dispatcher.Run returns. A later Loaded starts a fresh thread and HostVisual.
            this.uiThread.Do(
                uit =>
                {
                    try
                    {
                        // If the worker has not yet stored hostedElement, no shutdown is posted
                        // and that dispatcher keeps running on its background thread.
                        this.hostedElement.Do(
                            he => { he.Dispatcher.BeginInvoke(new Action(this.hostedElement.Dispatcher.InvokeShutdown)); });
                        this.hostedElement = null;
                    }
                    finally
                    {
                        this.uiThread = null;
                    }
                });
        }

        private void ResizeChild(double width, double height)
        {
            this.hostedElement.Do(
                he =>
                {
                    he.Content.DoAs<object, FrameworkElement>(
                        child =>
                        {
                            // Width and Height are set explicitly because the child sits in a
                            // separate visual tree and gets no layout size from this element.
                            child.Width = width;
                            child.Height = height;
                        });
                });
        }

        private void RunDispatcher()
        {
            try
            {
                // The handler marks every dispatcher exception handled, so a failing child is
                // logged and the worker keeps running.
                Dispatcher.CurrentDispatcher.UnhandledException += this.UnhandledException;
                Dispatcher.Run();
            }
            catch(Exception ex)
            {
                // Reached only by exceptions that escape Dispatcher.Run itself, since
                // UnhandledException already handles those raised during dispatch.
                Logger.Error($"Dispatcher.Run() thrown exception.", ex);
            }
            finally
            {
                Dispatcher.CurrentDispatcher.UnhandledException -= this.UnhandledException;
            }
        }

        /// <summary>
        /// Runs on the hosted thread, so the callback builds the control on the thread that will
        /// own it.
        /// </summary>
        private void SetHostElementContent(Func<FrameworkElement> callback)
        {
            FrameworkElement control = callback.Invoke();
            this.hostedElement.Do(
                he =>
                {
                    he.Content = control;
                });
        }

        private void SetHostSize()
        {
            // This may get executed only a few times :( because of
            // the Dispatcher's priority, but there is no workaround
            // since these async operations must happen after OnRender()
            this.hostedElement?.Dispatcher.BeginInvoke(
                new Action<double, double>(this.ResizeChild),
                this.RenderSize.Width,
                this.RenderSize.Height);
        }

        private void StartPanel(object arg)
        {
            try
            {
                // The main thread blocks on startedEvent until this signal, so it is raised even
                // when creating the presentation source throws.
                VisualTargetPresentationSource source;
                try
                {
                    source = new VisualTargetPresentationSource((HostVisual)arg);
                }
                finally
                {
                    // Signal the main thread it can continue.
                    this.startedEvent.Set();
                }

                // Create FrameworkElement on the fly
                var hostElement = new ContentPresenter();
                source.RootVisual = hostElement;

                // Size to conform to host
                hostElement.VerticalAlignment = VerticalAlignment.Stretch;

                this.createChildCallback.Do(
                    cb =>
                    {
                        hostElement.Content = cb.Invoke();
                    });

                // Until this assignment SetChild only stores the callback, which StartPanel reads
                // above; a callback set after that read and before this line is not applied.
                this.hostedElement = hostElement;

                // Size is pushed from the owner's dispatcher because RenderSize belongs to the
                // owner thread; the resize itself runs back on this thread.
                this.Dispatcher.BeginInvoke(new Action(this.SetHostSize));

                // Start the dispatcher, this call returns only after shutdown.
                this.RunDispatcher();
            }
            catch(Win32Exception ex)
            {
                Logger.Error("StartPanel Win32Exception. Thread/Handlelimit reached.", ex);
            }
        }

        private void UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Error("UnhandledException", e.Exception);
            e.Handled = true;
        }
        #region IDisposable members

        private bool isDisposed;

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only the wait handle is released; the worker thread is stopped by Unloaded, not by
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!this.isDisposed)
            {
                if(disposing)
                {
                    this.startedEvent?.Dispose();
                }

                this.isDisposed = true;
            }
        }

        #endregion
    }
}
