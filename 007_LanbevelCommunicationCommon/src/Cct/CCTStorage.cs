using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.Common.Cct
{

    public class CCTStorage
    {
        /// <summary>
        /// All lists are created here and the setters are private, so the lists are never null for
        /// users of this class.
        /// </summary>
        public CCTStorage()
        {
            this.Blocks = new StorageBlocks();
            this.EE880ControlDesks = new StorageEE880ControlDesks();
            this.IntercomServers = new StorageIntercomServers();
            this.SisMasters = new StorageSisMasters();
            this.SisConnections = new StorageSisConnections();
        }

        public StorageBlocks Blocks { get; private set; }

        public StorageIntercomServers IntercomServers { get; private set; }

        public StorageEE880ControlDesks EE880ControlDesks { get; private set; }

        public StorageSisMasters SisMasters { get; private set; }

        public StorageSisConnections SisConnections { get; private set; }

        /// <summary>
        /// Appends the specified storage at the last position of a list.
        /// </summary>
        /// <param name="storage">The storage.</param>
        public void Append(CCTStorage storage)
        {
            if (storage == null)
            {
                return;
            }

            // Items are added without a duplicate check; appending the same storage twice lists
            // each item twice.
            foreach (var block in storage.Blocks)
            {
                this.Blocks.Add(block);
            }

            foreach (var controlDesk in storage.EE880ControlDesks)
            {
                this.EE880ControlDesks.Add(controlDesk);
            }

            foreach (var server in storage.IntercomServers)
            {
                this.IntercomServers.Add(server);
            }

            foreach (var sisMaster in storage.SisMasters)
            {
                this.SisMasters.Add(sisMaster);
            }

            foreach (var sisConnection in storage.SisConnections)
            {
                this.SisConnections.Add(sisConnection);
            }
        }

        /// <summary>
        /// Clears all lists.
        /// </summary>
        public void Clear()
        {
            this.Blocks.Clear();
            this.IntercomServers.Clear();
            this.EE880ControlDesks.Clear();
            this.SisMasters.Clear();
            this.SisConnections.Clear();
        }

        /// <summary>
        /// Gets the intercom server data for one intercom server address.
        /// </summary>
        /// <param name="isNr">The intercom server number.</param>
        /// <returns>The instance of an intercom server or null, if no intercom sever is available.</returns>
        public StorageIntercomServer GetIntercomServer(IISNr isNr)
        {
            if (this.IntercomServers == null)
            {
                return null;
            }

            return this.IntercomServers.GetIntercomServer(isNr);
        }
    }
}
