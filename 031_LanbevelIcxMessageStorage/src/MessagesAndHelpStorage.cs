/*
 * Holds one set of message definitions and HTML help entries, loaded from a message folder and a
 * help folder on a thread-pool thread that the constructor starts. When loading ends, successfully
 * or not, the private AllMessagesLoaded event is raised with the registry key, and two volatile
 * flags record whether a load is running and whether it succeeded; ManageMessagesAndHelpStorages
 * reads them to decide whether a late subscriber is notified at once. Loading and ClearStorage run
 * under the same lock, and handlers are added and removed through AddEventHandler and
 * RemoveEventHandler because the event itself is private.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;

using Lanbevel.Utils.ExtensionMethods;

using log4net;
using log4net.Util;

namespace Lanbevel.IcxMessageStorage
{
    public class MessagesAndHelpStorage
    {
        #region Constructors and Destructors

        public MessagesAndHelpStorage(string messagePath, string messageFilter, string helpPath, string helpFilter, AllMessagesLoadedEventHandler allMessagesLoaded)
        {
            this.messagePath = messagePath;
            this.messageFilter = messageFilter;
            this.helpPath = helpPath;
            this.helpFilter = helpFilter;

            // Subscribing before the load is queued ensures the background raise reaches this
            // handler.
            AllMessagesLoaded += allMessagesLoaded;

            if (!messagesAndHelpLoaded)
            {
                // Set before queuing so a caller checking LoadMessagesAndHelpInProgress right
                // after construction sees the load as running.
                loadMessagesAndHelpInProgress = true;

                Logger.Info("loading icx editor messages (and help).");
                ThreadPool.QueueUserWorkItem(unused => LoadMessagesAndHelpThread());
            }
            else
            {
                RaiseAllMessagesLoaded(string.Empty);
            }
        }

        ~MessagesAndHelpStorage()
        {
            CleanUp();
        }

        #endregion


        #region Protected, Private Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MessagesAndHelpStorage));

        private readonly string helpFilter;
        private readonly string helpPath;
        private readonly HtmlHelp helpStorage = new HtmlHelp();

        /// <summary>
        /// Shared by the load and ClearStorage; Monitor locks are reentrant, so ClearStorage can
        /// take it again from inside the load's catch block.
        /// </summary>
        private readonly object lockEditStorage = new object();
        private readonly string messageFilter;
        private readonly string messagePath;
        /// <summary>
        /// Filled on the pool thread during loading, and each Add raises ListChanged on that
        /// thread.
        /// </summary>
        private readonly BindingList<MessageDefinition> messageStorage = new BindingList<MessageDefinition>();

        /// <summary>
        /// Written on the pool thread and read from callers' threads; after a failed load both are
        /// false, and loaded becomes true only after a successful one.
        /// </summary>
        private volatile bool loadMessagesAndHelpInProgress;
        private volatile bool messagesAndHelpLoaded;

        #endregion


        #region Public Events

        public delegate void AllMessagesLoadedEventHandler(object source, AllMessagesLoadedEventArgs e);

        public class AllMessagesLoadedEventArgs : EventArgs
        {
            #region Constructors and Destructors

            public AllMessagesLoadedEventArgs(string key)
            {
                Key = key;
            }

            #endregion


            #region Public Properties

            public string Key { get; private set; }

            #endregion
        }

        #endregion


        #region Events

        private event AllMessagesLoadedEventHandler AllMessagesLoaded;

        #endregion


        #region Public Properties

        public string HelpFilter
        {
            get
            {
                return helpFilter;
            }
        }

        public string HelpPath
        {
            get
            {
                return helpPath;
            }
        }

        public HtmlHelp HelpStorage
        {
            get
            {
                return helpStorage;
            }
        }

        public bool LoadMessagesAndHelpInProgress
        {
            get
            {
                return loadMessagesAndHelpInProgress;
            }
        }


        public string MessageFilter
        {
            get
            {
                return messageFilter;
            }
        }

        public string MessagePath
        {
            get
            {
                return messagePath;
            }
        }

        public bool MessagesAndHelpLoaded
        {
            get
            {
                return messagesAndHelpLoaded;
            }
        }

        public BindingList<MessageDefinition> MessageStorage
        {
            get
            {
                return messageStorage;
            }
        }

        #endregion


        #region Public Methods and Operators

        public void AddEventHandler(AllMessagesLoadedEventHandler allMessagesLoaded)
        {
            AllMessagesLoaded += allMessagesLoaded;
        }

        public void CleanUp()
        {
            if (AllMessagesLoaded == null)
            {
                return;
            }

            // Removing the whole invocation list from itself leaves the event null, so every
            // handler is dropped at once.
            AllMessagesLoaded -= AllMessagesLoaded;
        }

        public void RemoveEventHandler(AllMessagesLoadedEventHandler allMessagesLoaded)
        {
            AllMessagesLoaded -= allMessagesLoaded;
        }

        #endregion


        #region Methods

        internal void ClearStorage()
        {
            try
            {
                lock (lockEditStorage)
                {
                    messageStorage.Clear();
                    helpStorage.ClearHtmlStorage();

                    // Resetting this flag means AttachToMessagesAndHelp no longer raises at once
                    // for this storage.
                    messagesAndHelpLoaded = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error clearing IcxMessages storage: " + ex.Message);
            }
        }

        internal void RaiseAllMessagesLoaded(string key)
        {
            // With no subscribers, nothing is raised and no key is built.
            if (AllMessagesLoaded == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(key))
            {
                // An empty key is rebuilt exactly as the manager builds its registry key, e.g.
                // "msgs", "*.xml", "help", "*.htm" give "msgs*.xmlhelp*.htm", so subscribers
                // receive the key they registered under.
                key = messagePath + messageFilter + helpPath + helpFilter;
            }

            var args = new AllMessagesLoadedEventArgs(key);

            // Handlers run synchronously on the calling thread, which during a load is the pool
            // thread that holds lockEditStorage.
            AllMessagesLoaded(this, args);
        }

        private void LoadMessagesAndHelpThread()
        {
            lock (lockEditStorage)
            {
                if (!Directory.Exists(messagePath))
                {
                    Logger.WarnFormatExt("IcxMessages path does not exist: {0}", messagePath);
                    // On a missing folder the load ends with messagesAndHelpLoaded still false, and
                    // subscribers are notified so they do not wait.
                    loadMessagesAndHelpInProgress = false;
                    RaiseAllMessagesLoaded(string.Empty);
                    return;
                }

                try
                {
                    if (messageStorage != null)
                    {
                        // Every file matching messageFilter is loaded and its definitions are
                        // flattened, then sorted by DotCount ascending; OrderBy is stable, so
                        // equal counts keep file and in-file order, e.g. counts 2, 0, 1 are added
                        // as 0, 1, 2.
                        new DirectoryInfo(messagePath).GetFiles(messageFilter).SelectMany(fi => MessageDefinitionList.Load(fi.FullName))
                            .OrderBy(md => md.DotCount)
                            .ForEach(md => messageStorage.Add(md));
                    }

                    helpStorage.LoadHelpEntries(helpPath, helpFilter);

                    // In-progress is cleared and loaded is set before the raise, so the handlers
                    // it calls see a finished load.
                    loadMessagesAndHelpInProgress = false;
                    messagesAndHelpLoaded = true;
                    RaiseAllMessagesLoaded(string.Empty);
                }
                catch (Exception ex)
                {
                    // On a failure the partial lists are dropped, messagesAndHelpLoaded stays false
                    // and subscribers are notified.
                    Logger.Fatal("Error reading IcxMessages: " + ex.Message);
                    // A handler that throws during the success raise lands here with the
                    // in-progress flag already false, so the loaded data is kept and no second
                    // raise follows.
                    if (loadMessagesAndHelpInProgress)
                    {
                        ClearStorage();
                        loadMessagesAndHelpInProgress = false;
                        RaiseAllMessagesLoaded(string.Empty);
                    }
                }
            }
        }

        #endregion
    }
}
