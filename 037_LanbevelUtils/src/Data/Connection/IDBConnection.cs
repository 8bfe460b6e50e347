namespace Lanbevel.Utils.Data
{
    /// <summary>
    /// A database connection created by ConnectionFactory from a connection definition.
    /// </summary>
    public interface IDBConnection
    {
        void Connect();

        void Disconnect();

        bool IsConnectionOK();

        bool TestConnection();

        void BeginTransaction();

        void CommitTransaction();

        void RollbackTransaction();

        bool InTransaction();
    }
}
