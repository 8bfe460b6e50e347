/*
 * Base for log message distributors. It holds the distributor definition and links the distributor
 * to a MsgDistributorHandler, whose Started and Stopped events reach the protected virtual hooks.
 * Destroy and Dispose handle teardown. Subclasses override HandlerStarted, HandlerStopped,
 * DestroyInternal and Dispose(bool) to add their own behaviour.
 */
using System;
using Lanbevel.Utils.Log.Configuration;

namespace Lanbevel.Utils.Log.Distributor
{
    public abstract class AbstractMsgDistributor: IDisposable
    {
        #region Fields

        private MsgDistributorHandler handler;
        private bool isDisposed;

        #endregion

        #region Constructor

        public AbstractMsgDistributor(MsgDistributorDefinition distrDef)
        {
            DistributorDefinition = distrDef;
        }

        #endregion

        #region Properties

        /// <summary>
        /// MsgDistributorFactory sets this when a distributor is requested with an errorOnFail
        /// flag.
        /// </summary>
        public bool ErrorOnFail { get; set; }

        public MsgDistributorHandler Handler
        {
            get
            {
                return handler;
            }
            set
            {
                // Detaches from the old handler before attaching to the new one, so reassigning
                // never leaves two subscriptions. Removal works with a new delegate because
                // delegates compare by target and method.
                if (Handler != null)
                {
                    Handler.Stopped -= new EventHandler(Handler_Stopped);
                    Handler.Started -= new EventHandler(Handler_Started);
                }
                handler = value;
                if (handler != null)
                {
                    handler.Stopped += new EventHandler(Handler_Stopped);
                    handler.Started += new EventHandler(Handler_Started);
                }
            }
        }

        protected MsgDistributorDefinition DistributorDefinition { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Unsubscribes from the handler events but keeps the Handler reference; DestroyInternal
        /// then runs for subclass cleanup.
        /// </summary>
        public void Destroy()
        {
            if (Handler != null)
            {
                Handler.Stopped -= new EventHandler(Handler_Stopped);
                Handler.Started -= new EventHandler(Handler_Started);
            }
            DestroyInternal();
        }

        protected virtual void DestroyInternal()
        {
        }

        protected virtual void HandlerStarted()
        {
        }

        protected virtual void HandlerStopped()
        {
        }

        void Handler_Started(object sender, EventArgs e)
        {
            HandlerStarted();
        }

        void Handler_Stopped(object sender, EventArgs e)
        {
            HandlerStopped();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // Disposing a distributor also disposes its attached handler.
                // MsgDistributorHandler attaches itself to each of its distributors, so that
                // handler may be shared by several of them.
                if (disposing)
                {
                    if (handler != null)
                    {
                        handler.Dispose();
                        handler = null;
                    }
                }
                isDisposed = true;
            }
        }

        #endregion
    }
}
