/*
 * Implements IDBConnection over SqlConnection, reading host, instance, database, credentials and
 * the integrated-security flag from a ConnectionDefinition's property bag. Connection strings come
 * from fixed templates through the static BuildConnectionString overloads, which both the static
 * TestConnection and the instance Connect use. Connect must run before the transaction methods,
 * since BeginTransaction works on the open Connection. The current SqlTransaction is kept in a
 * field until a commit or rollback clears it, and Dispose releases both.
 */
using System;
using System.Data.SqlClient;

using log4net;

using Lanbevel.Utils.Data.Configuration;

namespace Lanbevel.Utils.Data.Connection
{
    public class DBSQLServerConnection : IDBConnection, IDisposable
    {
        #region Constants

        private static readonly ILog Logger = LogManager.GetLogger(typeof(DBSQLServerConnection));

        #region KeyConnectionString

        /// <summary>
        /// Property-bag key names: the constructor taking separate values writes these keys, and
        /// the properties below read them back.
        /// </summary>
        public const string KeyConnectionString = "connectionString";

        #endregion

        #region KeyDatabase

        public const string KeyDatabase = "database";

        #endregion

        #region KeyDatabaseHost

        public const string KeyDatabaseHost = "databaseHost";

        #endregion

        #region KeyDatabaseInstance

        public const string KeyDatabaseInstance = "databaseInstance";

        #endregion

        #region KeyDatabasePassword

        public const string KeyDatabasePassword = "databasePassword";

        #endregion

        #region KeyDatabaseUser

        public const string KeyDatabaseUser = "databaseUser";

        #endregion

        #region KeyDataSource

        public const string KeyDataSource = "datasource";

        #endregion

        #region KeyIntegratedSecurity

        public const string KeyIntegratedSecurity = "integratedSecurity";

        #endregion

        #region IntegratedSecurityConnectionStringTemplate

        /// <summary>
        /// The templates below choose integrated or user/password authentication, each with or
        /// without an Initial Catalog, and are filled positionally by string.Format.
        /// </summary>
        private const string IntegratedSecurityConnectionStringTemplate = "Data Source={0};Integrated Security=True";

        #endregion

        #region IntegratedSecurityDatabaseConnectionStringTemplate

        private const string IntegratedSecurityDatabaseConnectionStringTemplate =
            "Data Source={0};Initial Catalog={1};Integrated Security=True";

        #endregion

        #region PersistSecurityConnectionStringTemplate

        private const string PersistSecurityConnectionStringTemplate =
            "Data Source={0};User ID={1};Password={2};Persist Security Info=True";

        #endregion

        #region PersistSecurityDatabaseConnectionStringTemplate

        private const string PersistSecurityDatabaseConnectionStringTemplate =
            "Data Source={0};Initial Catalog={1};User ID={2};Password={3};Persist Security Info=True";

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Set once by Dispose(bool) so repeated Dispose calls do nothing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Non-null only between BeginTransaction and a successful commit or rollback;
        /// InTransaction reports that state.
        /// </summary>
        private SqlTransaction transaction;

        #endregion

        #region Constructors

        /// <summary>
        /// ConnectionFactory calls this through reflection. The definition is kept, not copied, so
        /// later SetProperty calls on it change the string that Connect builds.
        /// </summary>
        public DBSQLServerConnection(ConnectionDefinition connDefinition)
        {
            ConnectionDefinition = connDefinition;
        }

        public DBSQLServerConnection(string databaseHost, string databaseInstance, string database,
                                     bool integratedSecurity, string databaseUser, string databasePassword)
        {
            // Empty or null arguments are not stored, so the matching getters fall back to their
            // defaults. integratedSecurity is always stored as bool.ToString text, True or False,
            // which IntegratedSecurity parses back.
            ConnectionDefinition = new ConnectionDefinition("default", typeof (DBSQLServerConnection).FullName);
            if (!string.IsNullOrEmpty(databaseHost))
            {
                ConnectionDefinition.SetProperty(KeyDatabaseHost, databaseHost);
            }
            if (!string.IsNullOrEmpty(databaseInstance))
            {
                ConnectionDefinition.SetProperty(KeyDatabaseInstance, databaseInstance);
            }
            if (!string.IsNullOrEmpty(database))
            {
                ConnectionDefinition.SetProperty(KeyDatabase, database);
            }
            ConnectionDefinition.SetProperty(KeyIntegratedSecurity, integratedSecurity.ToString());
            if (!string.IsNullOrEmpty(databaseUser))
            {
                ConnectionDefinition.SetProperty(KeyDatabaseUser, databaseUser);
            }
            if (!string.IsNullOrEmpty(databasePassword))
            {
                ConnectionDefinition.SetProperty(KeyDatabasePassword, databasePassword);
            }
        }

        #endregion

        #region Instance Properties

        public SqlConnection Connection { get; private set; }

        public ConnectionDefinition ConnectionDefinition { get; private set; }

        public bool ConnectionProblems
        {
            get { return false; }
        }

        /// <summary>
        /// Defaults differ by key: the host falls back to null, the other values to an empty
        /// string.
        /// </summary>
        public string Database
        {
            get { return ConnectionDefinition.GetProperty(KeyDatabase, string.Empty); }
        }

        public string DatabaseHost
        {
            get { return ConnectionDefinition.GetProperty(KeyDatabaseHost, null); }
        }

        public string DatabaseInstance
        {
            get { return ConnectionDefinition.GetProperty(KeyDatabaseInstance, string.Empty); }
        }

        private string DatabasePassword
        {
            get { return ConnectionDefinition.GetProperty(KeyDatabasePassword, string.Empty); }
        }

        public string DatabaseUser
        {
            get { return ConnectionDefinition.GetProperty(KeyDatabaseUser, string.Empty); }
        }

        public string Datasource
        {
            get
            {
                // An empty instance yields the bare host; host srv with instance inst1 gives
                // srv\inst1.
                return string.IsNullOrEmpty(DatabaseInstance)
                           ? DatabaseHost
                           : string.Format("{0}\\{1}", DatabaseHost, DatabaseInstance);
            }
        }

        public bool IntegratedSecurity
        {
            // bool.Parse accepts True or False in any letter case; any other stored text throws
            // FormatException.
            get { return bool.Parse(ConnectionDefinition.GetProperty(KeyIntegratedSecurity, bool.FalseString)); }
        }

        public bool ReadOnly
        {
            get { return false; }
        }

        public SqlTransaction Transaction
        {
            get { return transaction; }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds a string without an Initial Catalog. For example, host srv, no instance,
        /// integratedSecurity false, user u and password p give Data Source=srv;User
        /// ID=u;Password=p;Persist Security Info=True. With integratedSecurity true, the user and
        /// password are dropped.
        /// </summary>
        public static string BuildConnectionString(string host, string instance, bool integratedSecurity, string user,
                                                   string password)
        {
            string datasource = string.IsNullOrEmpty(instance) ? host : string.Format("{0}\\{1}", host, instance);

            return integratedSecurity
                       ? string.Format(IntegratedSecurityConnectionStringTemplate, datasource)
                       : string.Format(PersistSecurityConnectionStringTemplate, datasource, user, password);
        }

        /// <summary>
        /// Adds Initial Catalog; an empty database still yields Initial Catalog= with nothing after
        /// it.
        /// </summary>
        public static string BuildConnectionString(string host, string instance, string database,
                                                   bool integratedSecurity, string user, string password)
        {
            string datasource = string.IsNullOrEmpty(instance) ? host : string.Format("{0}\\{1}", host, instance);
            return integratedSecurity
                       ? string.Format(IntegratedSecurityDatabaseConnectionStringTemplate, datasource, database)
                       : string.Format(PersistSecurityDatabaseConnectionStringTemplate, datasource, database, user,
                                       password);
        }

        /// <summary>
        /// Opens and closes a throwaway connection and returns true on success. Any failure is
        /// logged at debug level and rethrown, so this method never returns false.
        /// </summary>
        public static bool TestConnection(string host, string instance, string database, bool integratedSecurity,
                                          string user, string password)
        {
            string connString = BuildConnectionString(host, instance, database, integratedSecurity, user, password);

            try
            {
                using (var connection = new SqlConnection(connString))
                {
                    connection.Open();
                    connection.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Debug("testing SqlConnection...", ex);
                throw;
            }
        }

        #endregion

        #region IDBConnection members

        /// <summary>
        /// Requires Connect to have run, so Connection is non-null and open.
        /// </summary>
        public void BeginTransaction()
        {
            transaction = Connection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            // Throws NullReferenceException without a prior BeginTransaction; the field is cleared
            // only after Commit succeeds.
            transaction.Commit();
            transaction = null;
        }

        public void Connect()
        {
            // Any existing connection is closed first. If that throws, the reference is dropped,
            // so a fresh SqlConnection is built either way.
            try
            {
                Disconnect();
            }
            catch
            {
                Connection = null;
            }

            string connectionString = BuildConnectionString();
            Connection = new SqlConnection(connectionString);
            // Exceptions from Open propagate; ConnectionFactory catches and logs them.
            Connection.Open();
        }

        public void Disconnect()
        {
            CheckOpenConnection();

            // Does nothing without a connection. Otherwise it closes, disposes and then nulls the
            // connection, so Connect and Dispose both see none afterwards.
            if (Connection != null)
            {
                Connection.Close();
                Connection.Dispose();
                Connection = null;
            }
        }

        public bool InTransaction()
        {
            return transaction != null;
        }

        public bool IsConnectionOK()
        {
            // Wraps TestConnection so that failures become false instead of an exception.
            try
            {
                return TestConnection();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void RollbackTransaction()
        {
            try
            {
                // On failure the error is logged, not rethrown, and the transaction field stays
                // set, so InTransaction still reports true.
                transaction.Rollback();
                transaction = null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }
        }

        public bool TestConnection()
        {
            return TestConnection(DatabaseHost, DatabaseInstance, Database, IntegratedSecurity, DatabaseUser,
                                      DatabasePassword);
        }

        #endregion

        #region Instance Methods

        #region Helpers

        /// <summary>
        /// Always uses the overload with a database, so the string names an Initial Catalog even
        /// when none is configured.
        /// </summary>
        private string BuildConnectionString()
        {
            return BuildConnectionString(DatabaseHost, DatabaseInstance, Database, IntegratedSecurity, DatabaseUser,
                                         DatabasePassword);
        }

        private bool CheckOpenConnection()
        {
            return Connection != null;
        }

        #endregion

        #endregion

        #region IDisposable members

        /// <summary>
        /// The transaction is released before the connection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the transaction and the Connection, if any.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                        transaction = null;
                    }
                    if (Connection != null)
                    {
                        Connection.Dispose();
                        Connection = null;
                    }
                }
                isDisposed = true;
            }
        }

        #endregion
    }
}
