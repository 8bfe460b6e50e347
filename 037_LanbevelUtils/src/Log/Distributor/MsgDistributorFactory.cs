/*
 * Creates message distributors from named definitions in the application configuration. One shared
 * instance loads the "lanbevel.Reporter/messageDistributors" section when first used and indexes
 * the definitions by name. Each GetDistributor call then builds a fresh distributor by reflection
 * from the type name in the definition. Setting Definitions replaces the configured set and
 * rebuilds the index.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Collections.Generic;

using System.Reflection;
using log4net;
using Lanbevel.Utils.Log.Configuration;

namespace Lanbevel.Utils.Log.Distributor
{
    public class MsgDistributorFactory
    {
        #region Internal Constants

        internal const string DistrDefSection = "lanbevel.Reporter/messageDistributors";

        #endregion

        #region Private Constants and Data Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MsgDistributorFactory));

        /// <summary>
        /// Created during type initialization, so the configuration section is read the first time
        /// the class is used.
        /// </summary>
        private static readonly MsgDistributorFactory Factory = new MsgDistributorFactory();

        private MsgDistributorDefinitions definitions;

        /// <summary>
        /// Maps each distributor name to its MsgDistributorDefinition; LoadDefinitions rebuilds it
        /// and GetDistributorDefinition reads it.
        /// </summary>
        private Hashtable distrDefs;

        #endregion

        #region Constructors and Other Lifecycle Methods

        private MsgDistributorFactory()
        {
            distrDefs = new Hashtable();
            LoadDefaultDefinitions();
        }

        #endregion

        #region Properties

        public static MsgDistributorFactory Instance
        {
            get
            {
                return Factory;
            }
        }

        public MsgDistributorDefinitions Definitions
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

        public IMsgDistributor[] GetAllDistributors()
        {
            ArrayList finalDistributors = new ArrayList();
            // Hashtable order is unspecified, so the array order need not match the configuration
            // order; each call creates new instances.
            foreach (MsgDistributorDefinition distrDef in distrDefs.Values)
            {
                IMsgDistributor msgDistributor = GetDistributor(distrDef);
                // A type that does not implement IMsgDistributor yields null and is left out.
                if (msgDistributor != null)
                {
                    finalDistributors.Add(msgDistributor);
                }
            }
            IMsgDistributor[] resultDistributors = new IMsgDistributor[finalDistributors.Count];
            finalDistributors.CopyTo(resultDistributors);
            return resultDistributors;
        }

        public IMsgDistributor GetDistributor(string distributorName)
        {
            MsgDistributorDefinition distrDef = GetDistributorDefinition(distributorName);
            if (distrDef != null)
            {
                return GetDistributor(distrDef);
            }
            return null;
        }

        public IMsgDistributor GetDistributor(string distributorName, bool errorOnFail)
        {
            IMsgDistributor distributor = GetDistributor(distributorName);
            if (distributor != null)
            {
                // For an unknown name the null result is returned without setting the flag.
                distributor.ErrorOnFail = errorOnFail;
            }

            return distributor;
        }

        /// <summary>
        /// Retrieves the distributor definition declared in application configuration file by a distributor name.
        /// </summary>
        /// <param name="distributorName">The distributor name</param>
        /// <returns>The distributor definition that was found in application configuration file or 'null' if an according distributor is not defined.</returns>
        public MsgDistributorDefinition GetDistributorDefinition(string distributorName)
        {
            // Names match case-sensitively, because the Hashtable uses default string equality.
            return distrDefs != null ? (MsgDistributorDefinition)distrDefs[distributorName] : null;
        }

        public void LoadDefaultDefinitions()
        {
            // GetSection returns null when the section is absent, which leaves the index empty.
            definitions = (MsgDistributorDefinitions)ConfigurationManager.GetSection(DistrDefSection);
            LoadDefinitions();
        }

        internal IMsgDistributor GetDistributor(MsgDistributorDefinition distrDef)
        {
            IMsgDistributor msgDistributor = null;
            if (distrDef != null)
            {
                // MsgDistributorType must resolve through Type.GetType, so it must be an
                // assembly-qualified name unless the type lives in the calling assembly or
                // mscorlib.
                Type msgDistrType = Type.GetType(distrDef.MsgDistributorType);
                if (msgDistrType == null)
                {
                    throw new MsgDistributorException(string.Format("Could not create message distributor for {0}", distrDef.MsgDistributorName));
                }
                // The type needs a public constructor that takes exactly one
                // MsgDistributorDefinition; both distributors shown here have one.
                ConstructorInfo msgDistrConstructor = msgDistrType.GetConstructor(new Type[] { typeof(MsgDistributorDefinition) });
                if (msgDistrConstructor == null)
                {
                    throw new MsgDistributorException(string.Format("Could not create message distributor for {0}. Matching constructor not found", distrDef.MsgDistributorName));
                }
                try
                {
                    // A constructor exception arrives wrapped in TargetInvocationException and is
                    // wrapped again in MsgDistributorException. An instance that does not
                    // implement IMsgDistributor becomes null.
                    msgDistributor = msgDistrConstructor.Invoke(new object[] { distrDef }) as IMsgDistributor;
                }
                catch (Exception ex)
                {
                    throw new MsgDistributorException(string.Format("Could not create message distributor for {0}", distrDef.MsgDistributorName), ex);
                }
            }
            return msgDistributor;
        }

        private void LoadDefinitions()
        {
            // Clearing first means a replaced Definitions set drops names it no longer contains.
            distrDefs.Clear();
            if (definitions != null)
            {
                Array.ForEach(definitions.Definitions, distrDef =>
                {
                    string distributorName = distrDef.MsgDistributorName;
                    // For a duplicate name the first definition wins; later ones are only logged.
                    if (distrDefs.ContainsKey(distributorName))
                    {
                        Logger.WarnFormatExt("Distributor definition with{0} already defined -> Ignored!", distributorName);
                        return;
                    }

                    distrDefs.Add(distributorName, distrDef);
                });
            }
        }

        #endregion
    }
}
