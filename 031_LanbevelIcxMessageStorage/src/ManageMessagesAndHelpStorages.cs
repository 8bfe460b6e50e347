/*
 * Keeps a process-wide, insertion-ordered registry of message-and-help storages keyed by the
 * concatenation of their two folders and two filters, and decodes text against a registered
 * storage's message definitions. LoadMessagesAndHelp either attaches a callback to an existing
 * storage or creates a new one, whose constructor starts a background load; the callback is later
 * raised with the key. All registry state is static and shared, so the singleton Instance only
 * gives access to the instance methods. Failures are caught, logged and turned into null, false or
 * an empty string rather than thrown.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

using Lanbevel.Utils.ExtensionMethods;

using log4net;

namespace Lanbevel.IcxMessageStorage
{
    public sealed class ManageMessagesAndHelpStorages
    {
        #region Protected, Private Fields

        private static readonly object SyncRoot = new Object();
        /// <summary>
        /// Volatile so that the unlocked first null check in Instance sees a fully built object;
        /// SyncRoot guards only this creation.
        /// </summary>
        private static volatile ManageMessagesAndHelpStorages instance;

        #endregion


        #region Protected, Private Fields

        /// <summary>
        /// Serializes LoadMessagesAndHelp so two callers with the same key cannot both create a
        /// storage; the other registry methods do not take this lock.
        /// </summary>
        private static readonly object LockLoadMessages = new object();
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ManageMessagesAndHelpStorages));
        /// <summary>
        /// Maps each key to its MessagesAndHelpStorage in insertion order, so index 0 is the
        /// earliest added storage still present, which the one-argument DecodeCustomText relies on.
        /// </summary>
        private static readonly OrderedDictionary MessagesAndHelpStorages = new OrderedDictionary();


        #endregion


        #region Public Properties

        public static ManageMessagesAndHelpStorages Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (SyncRoot)
                    {
                        // Checked again under the lock because another thread may have created the
                        // instance between the first check and taking the lock.
                        if (instance == null)
                        {
                            instance = new ManageMessagesAndHelpStorages();
                        }
                    }
                }

                return instance;
            }
        }


        #endregion


        #region Public Methods and Operators

        public static MessagesAndHelpStorage GetMessageAndHelpStorage(string key)
        {
            try
            {
                // An absent key gives null, and a stored value of another type also gives null
                // through the as cast.
                return MessagesAndHelpStorages.Contains(key) ? MessagesAndHelpStorages[key] as MessagesAndHelpStorage : null;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(string)\"! Error-Message: " + ex.Message);

                return null;
            }
        }

        public static MessagesAndHelpStorage GetMessageAndHelpStorage(int index)
        {
            try
            {
                // Only the upper bound is checked here; a negative index makes the indexer throw,
                // and the catch turns that into null.
                return index < MessagesAndHelpStorages.Count ? MessagesAndHelpStorages[index] as MessagesAndHelpStorage : null;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(int)\"! Error-Message: " + ex.Message);

                return null;
            }
        }

        public static string DecodeCustomText(string text)
        {
            // Uses the first registered storage; if none exists, no messages are passed and the
            // overload returns the text unchanged.
            return DecodeCustomText(text, GetMessageAndHelpStorage(0)?.MessageStorage);
        }

        public static string DecodeCustomText(string text, BindingList<MessageDefinition> messages)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return text;
                }

                // A null result means no definition matches this text, and the text is returned
                // unchanged below.
                MessageDefinition md = MessageDefinitionList.GetMatchingMessage(text, messages, true);

                if (md != null)
                {
                    string parameterDescription;
                    string messageText = MessageDefinition.DecodeData(text, out parameterDescription, md, false);

                    // A decoded result that is null or only whitespace falls back to the input, so
                    // "ABC" decoding to "  " returns "ABC".
                    if (null == messageText || string.IsNullOrEmpty(messageText.Trim()))
                    {
                        messageText = text;
                    }
                    return messageText;
                }
                return text;
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Error in methode \"Editor.DecodeCustomText(..., ...)\"! Error-Message: " + ex.Message);
                // Unlike the no-match path, a failure yields an empty string rather than the input
                // text.
                return string.Empty;
            }
        }

        public string LoadMessagesAndHelp(string messagePath, string messageFilter, string helpPath, string helpFilter, MessagesAndHelpStorage.AllMessagesLoadedEventHandler allMessagesLoaded)
        {
            try
            {
                lock (LockLoadMessages)
                {
                    // The key is the plain concatenation of the four arguments, e.g. "msgs",
                    // "*.xml", "help", "*.htm" give "msgs*.xmlhelp*.htm".
                    string key = messagePath + messageFilter + helpPath + helpFilter;

                    if (MessagesAndHelpStorages.Contains(key))
                    {
                        // An existing storage is reused and not reloaded; the result is the key on
                        // success, or an empty string if attaching failed.
                        return AttachToMessagesAndHelp(key, allMessagesLoaded) ? key : string.Empty;
                    }

                    // The constructor subscribes the handler and queues the load on the thread
                    // pool, so this returns before loading ends and the handler is later called
                    // from a pool thread.
                    var messagesAndHelpStorage = new MessagesAndHelpStorage(messagePath, messageFilter, helpPath, helpFilter, allMessagesLoaded);

                    if (!MessagesAndHelpStorages.Contains(key))
                    {
                        MessagesAndHelpStorages.Add(key, messagesAndHelpStorage);
                    }

                    return key;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.LoadMessagesAndHelp(..., ..., ..., ..., ...)\"! Error-Message: " + ex.Message);

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true once the storage is found, whether or not the handler was subscribed, since
        /// removing a delegate that is not in the event leaves it unchanged.
        /// </summary>
        public bool DetachFromMessagesAndHelp(string key, MessagesAndHelpStorage.AllMessagesLoadedEventHandler allMessagesLoaded)
        {
            try
            {
                if (!MessagesAndHelpStorages.Contains(key))
                {
                    return false;
                }

                var messagesAndHelpStorage = MessagesAndHelpStorages[key] as MessagesAndHelpStorage;

                if (messagesAndHelpStorage == null)
                {
                    return false;
                }

                messagesAndHelpStorage.RemoveEventHandler(allMessagesLoaded);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.DetachFromMessagesAndHelp(..., ...)\"! Error-Message: " + ex.Message);

                return false;
            }
        }

        public bool AttachToMessagesAndHelp(string key, MessagesAndHelpStorage.AllMessagesLoadedEventHandler allMessagesLoaded)
        {
            try
            {
                if (!MessagesAndHelpStorages.Contains(key))
                {
                    return false;
                }

                var messagesAndHelpStorage = MessagesAndHelpStorages[key] as MessagesAndHelpStorage;

                if (messagesAndHelpStorage == null)
                {
                    return false;
                }

                // Only a finished, successful load raises at once; the raise calls every handler
                // on the storage, so earlier subscribers are notified again as well.
                if (!messagesAndHelpStorage.LoadMessagesAndHelpInProgress && messagesAndHelpStorage.MessagesAndHelpLoaded)
                {
                    messagesAndHelpStorage.AddEventHandler(allMessagesLoaded);
                    messagesAndHelpStorage.RaiseAllMessagesLoaded(key);
                }
                else
                {
                    // During a load, or after a load that ended without success, the handler is
                    // only added and is called by the next raise, such as the one a running load
                    // makes when it ends.
                    messagesAndHelpStorage.AddEventHandler(allMessagesLoaded);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.AttachToMessagesAndHelp(..., ...)\"! Error-Message: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Only drops the registry entry; the storage keeps its data and handlers, and a load still
        /// running goes on with its own instance.
        /// </summary>
        public void RemoveStorage(string key)
        {
            try
            {
                if (MessagesAndHelpStorages.Contains(key))
                {
                    MessagesAndHelpStorages.Remove(key);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.ClearStorage(string)\"! Error-Message: " + ex.Message);
            }
        }

        public void RemoveStorage(int index)
        {
            try
            {
                // As in GetMessageAndHelpStorage(int), a negative index throws inside the try and
                // is only logged.
                if (index < MessagesAndHelpStorages.Count)
                {
                    MessagesAndHelpStorages.RemoveAt(index);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.ClearStorage(int)\"! Error-Message: " + ex.Message);
            }
        }

        public void RemoveStorages()
        {
            try
            {
                // Empties the registry, so later key lookups fail and the one-argument
                // DecodeCustomText returns its input unchanged.
                MessagesAndHelpStorages.Clear();
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error in methode \"ManageMessagesAndHelpStorages.ClearStorages()\"! Error-Message: " + ex.Message);
            }
        }


        #endregion
    }
}
