/*
 * Turns named connection definitions into live IDBConnection objects. The constructor loads
 * definitions from the given configuration section through the Definitions setter, which rebuilds
 * a name-indexed Hashtable. GetConnection looks up a name there, instantiates the configured type
 * by reflection with the definition as its only argument, and tries to connect it. Assigning
 * Definitions later replaces the lookup table wholesale.
 */
using Lanbevel.Utils.Data.Configuration;
using log4net;
using System;
using System.Collections;
using System.Configuration;
using System.Reflection;

namespace Lanbevel.Utils.Data.Connection
{
    public class ConnectionFactory
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConnectionFactory));

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so a subclass chooses the section name. connDefs must exist before
        /// LoadDefaultDefinitions runs, because the Definitions setter clears and fills it.
        /// </summary>
        protected ConnectionFactory(string configSection)
        {
            this.configSection = configSection;
            connDefs = new Hashtable();

            LoadDefaultDefinitions();
        }

        #endregion

        #region Instance Properties

        public ConnectionDefinitions Definitions
        {
            get { return definitions; }
            // Every assignment rebuilds connDefs, keeping the two in step; assigning null empties
            // the lookup.
            set
            {
                definitions = value;
                LoadDefinitions();
            }
        }

        #endregion

        #region Instance Methods

        public void LoadDefaultDefinitions()
        {
            // GetSection returns null when the section is absent, which leaves connDefs empty so
            // every GetConnection call throws.
            Definitions = (ConnectionDefinitions)ConfigurationManager.GetSection(configSection);
        }

        /// <summary>
        /// A failed Connect is only logged, so the caller may get back an unconnected object.
        /// Unknown names and unresolvable types throw ArgumentException instead.
        /// </summary>
        public IDBConnection GetConnection(string name)
        {
            IDBConnection dbConnection = null;

            var definition = (ConnectionDefinition)connDefs[name];
            if (definition == null)
            {
                throw new ArgumentException("Connection definition '" + name + "' not found.", "name");
            }

            dbConnection = CreateConnection(definition);
            if (dbConnection != null)
            {
                try
                {
                    dbConnection.Connect();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            return dbConnection;
        }

        private void LoadDefinitions()
        {
            connDefs.Clear();
            if (Definitions != null && Definitions.Definitions != null)
            {
                foreach (ConnectionDefinition connDef in Definitions.Definitions)
                {
                    string defName = connDef.Name;
                    // The first definition with a given name wins; later duplicates are logged and
                    // skipped.
                    if (connDefs.ContainsKey(defName))
                    {
                        Logger.WarnFormat("Connection definition with {0} is already defined -> Ignored!", defName);
                        continue;
                    }
                    connDefs.Add(defName, connDef);
                }
            }
        }

        private IDBConnection CreateConnection(ConnectionDefinition connDef)
        {
            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or the core library.
            Type connType = Type.GetType(connDef.Type);
            if (connType == null)
            {
                throw new ArgumentException("Type " + connDef.Type + " not found");
            }

            var constrTypes = new[] { typeof(ConnectionDefinition) };
            // The connection class needs a public constructor taking exactly one
            // ConnectionDefinition, as DBSQLServerConnection has. The cast below throws
            // InvalidCastException if the class does not implement IDBConnection.
            ConstructorInfo constr = connType.GetConstructor(constrTypes);
            if (constr == null)
            {
                throw new ArgumentException("No constructor for connection class '" + connDef.Type + "' takes 1 argument: " + constrTypes[0].FullName);
            }

            var parameters = new object[] { connDef };
            var newObj = (IDBConnection)constr.Invoke(parameters);
            if (newObj == null)
            {
                throw new ArgumentException("Could not initialize connection with name '" + connDef.Name + "'");
            }

            return newObj;
        }

        #endregion

        #region Fields

        private string configSection;

        private ConnectionDefinitions definitions;

        private Hashtable connDefs;

        #endregion
    }
}
