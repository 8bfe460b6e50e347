/*
 * Finds and opens a per-version XML data store for account data under the local application data
 * folder. Init calls DatabaseExists, which saves the file path and folder for the version in
 * instance fields. It then creates any missing folders and passes the file path to
 * PrepareDataStore. PrepareDataStore brings the store's schema in line with the persistent classes
 * in the assembly of XpoUser, and Init keeps the returned provider in DataStore.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.ExtensionMethods;
using log4net;

namespace Lanbevel.Communication.UserManagement
{
    internal class DataBaseWrapper
    {
        /// <summary>
        /// Each method catches its own exceptions and logs them under this name, so callers see
        /// only fallback return values.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");

        public static readonly string LanbevelAccountManagementXML = "AccountManagement.xml";

        public static readonly string LanbevelAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lanbevel\\CCT");

        /// <summary>
        /// Null until DatabaseExists runs; Init reads this and the file path field only after that
        /// call has set them.
        /// </summary>
        private string userManagementDataBaseDirectory;

        private string userManagementDataBase;

        public IDataStore DataStore { get; private set; }

        /// <summary>
        /// Builds the store path, for example version "2.1" gives
        /// LocalApplicationData\Lanbevel\CCT\2.1\AccountManagement.xml. Returns an empty string if
        /// combining fails.
        /// </summary>
        public static string GetDataBaseFilePath(string version)
        {
            try
            {
                return Path.Combine(Path.Combine(LanbevelAppDataFolder, version), LanbevelAccountManagementXML);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in DataBaseWrapper.GetDataBaseFilePath.", e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Besides checking for the file, this saves the file path and folder for the version,
        /// which Init needs. It returns false both when the file is missing and when building the
        /// path throws.
        /// </summary>
        public bool DatabaseExists(string version)
        {
            try
            {
                userManagementDataBase = GetDataBaseFilePath(version);
                userManagementDataBaseDirectory = Path.Combine(LanbevelAppDataFolder, version);
                return File.Exists(userManagementDataBase);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in DataBaseWrapper.DatabaseExists.", e);
                return false;
            }
        }

        /// <summary>
        /// Returns whether the store file existed before the call, so a caller can tell a new store
        /// from an existing one. It also returns false when any step throws, and in that case
        /// DataStore may be unset.
        /// </summary>
        public bool Init(string version)
        {
            try
            {
                bool existed = DatabaseExists(version);
                // Creates each folder that is missing, the shared application folder first and the
                // version folder second.
                new string[] {LanbevelAppDataFolder, userManagementDataBaseDirectory}.Where((string path) => !Directory.Exists(path)).ForEach(delegate(string path)
                {
                    Directory.CreateDirectory(path);
                });
                DataStore = PrepareDataStore(userManagementDataBase);
                return existed;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in DataBaseWrapper.Init.", e);
                return false;
            }
        }

        private IDataStore PrepareDataStore(string datasource)
        {
            // The connection string selects XPO's XML dataset provider backed by the file.
            // DatabaseAndSchema lets XPO create the file and its tables when they are absent.
            IDataStore connectionProvider = XpoDefault.GetConnectionProvider("XpoProvider=XmlDataSet;Data Source=" + datasource, AutoCreateOption.DatabaseAndSchema);
            using (UnitOfWork unitOfWork = new UnitOfWork(new SimpleDataLayer(connectionProvider)))
            {
                // Schema update and object type records share one transaction, so a failure rolls
                // both back.
                unitOfWork.BeginTransaction();
                try
                {
                    Assembly assembly = typeof(XpoUser).Assembly;
                    unitOfWork.UpdateSchema(new Assembly[]
                    {
                        assembly
                    });
                    unitOfWork.CreateObjectTypeRecords(new Assembly[]
                    {
                        assembly
                    });
                    unitOfWork.CommitTransaction();
                    return connectionProvider;
                }
                catch (Exception e)
                {
                    unitOfWork.RollbackTransaction();
                    Logger.Error("Exception in DataBaseWrapper.PrepareDataStore.", e);
                }
            }
            // Reached only after the catch above: the provider is still returned, so Init sets
            // DataStore even when preparing the schema failed.
            return connectionProvider;
        }
    }
}
