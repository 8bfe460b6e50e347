/*
 * Creates MsgDistributorHandler instances from named handler definitions in the application
 * configuration. One shared instance reads the "lanbevel.Reporter/messageHandlers" section when
 * first used and indexes the definitions by handler name. GetMsgDistributorHandler looks a name up
 * and builds a new handler, which gets its distributors from MsgDistributorFactory.
 */
using System;
using System.Configuration;
using System.Collections;
using Lanbevel.Utils.Log.Configuration;
using log4net;

namespace Lanbevel.Utils.Log.Distributor
{
    public class MsgDistributorHandlerFactory
    {
        #region Private Constants and Data Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MsgDistributorHandlerFactory));

        /// <summary>
        /// Created during type initialization, so the section is read on first use of the class.
        /// </summary>
        private static readonly MsgDistributorHandlerFactory Factory = new MsgDistributorHandlerFactory();

        private MsgHandlerDefinitions definitions = null;

        private Hashtable handlerDefs = null;

        #endregion

        #region Internal Constants

        internal const string HandlerDefSection = "lanbevel.Reporter/messageHandlers";

        #endregion

        #region Constructors and Other Lifecycle Methods

        private MsgDistributorHandlerFactory()
        {
            handlerDefs = new Hashtable();
            LoadDefaultDefinitions();
        }

        #endregion

        #region Properties

        public static MsgDistributorHandlerFactory Instance
        {
            get
            {
                return Factory;
            }
        }

        public MsgHandlerDefinitions Definitions
        {
            get
            {
                return definitions;
            }
            set
            {
                definitions = value;
                LoadDefinitions();
            }
        }

        #endregion

        #region Methods

        public MsgDistributorHandler GetMsgDistributorHandler(string handlerName, ICustomMessageReceiver customReceiver)
        {
            // An unknown name returns null, and names match case-sensitively.
            MsgHandlerDefinition definition = (MsgHandlerDefinition)handlerDefs[handlerName];
            if (definition != null)
            {
                return GetMsgDistributorHandler(definition, customReceiver);
            }
            return null;
        }

        public void LoadDefaultDefinitions()
        {
            // When the section is missing, GetSection returns null and no handlers are defined.
            definitions = (MsgHandlerDefinitions)ConfigurationManager.GetSection(HandlerDefSection);
            LoadDefinitions();
        }

        internal MsgDistributorHandler GetMsgDistributorHandler(MsgHandlerDefinition handlerDef, ICustomMessageReceiver customReceiver)
        {
            // Each call builds a new handler that has not started; the caller must call Start
            // before messages are read and Destroy when done.
            return new MsgDistributorHandler(handlerDef, customReceiver);
        }

        private void LoadDefinitions()
        {
            // The index is rebuilt from scratch on each load. For a duplicate handler name the
            // first definition wins, and later ones are only logged.
            handlerDefs.Clear();
            if (definitions != null)
            {
                Array.ForEach(definitions.Definitions, handlerDef =>
                {
                    string handlerName = handlerDef.HandlerName;
                    if (handlerDefs.ContainsKey(handlerName))
                    {
                        Logger.WarnFormatExt("Distributor handler definition with{0} already defined -> Ignored!", handlerName);
                        return;
                    }

                    handlerDefs.Add(handlerName, handlerDef);
                });
            }
        }

        #endregion
    }
}
