using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;
using Com = Lanbevel.Communication;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Fields shared by download cards and stations; a default-constructed instance counts as empty
    /// until filled.
    /// </summary>
    public class DownloadDataCommon : IDownloadDataCommon
    {
        #region Contructors and destructor.

        protected DownloadDataCommon()
        {
            this.emptyObject = true;
        }

        /// <summary>
        /// Sets the empty object. This is needed when we know the parent object is present but the child object doesn't exist.
        /// That is, when we know we have a IS in the DownloadData but we don't know if its a card in that IS or a station in that IS.
        /// So we create an object which is empty and we set it as neccessary.
        /// </summary>
        /// <param name="address">Address of this object, either Card or Station.</param>
        /// <param name="isNr">IS on which this is present.</param>
        /// <param name="online">Is it online state.</param>
        /// <param name="swVersion">S/W version.</param>
        /// <param name="swVersionSubDevice">Sub device S/W version.</param>
        public void SetDataOnEmptyObject(IAddress address, IISNr isNr, Tristate online, IVersionInfo swVersion, IVersionInfo swVersionSubDevice)
        {
            // Only the first call on an empty object takes effect, after which the object is no
            // longer empty.
            if (this.emptyObject == true)
            {
                this.address = address;
                this.isNr = isNr;
                this.online = online;
                this.swVersion = swVersion;
                this.swVersionSubDevice = swVersionSubDevice;

                this.emptyObject = false;
            }
        }

        #endregion

        #region IDownloadDataCommon implementation.

        public IAddress Address
        {
            get
            {
                return this.address;
            }
            protected set
            {
                this.address = value;
            }
        }

        public IISNr ISNr
        {
            get
            {
                return this.isNr;
            }
            protected set
            {
                this.isNr = value;
            }
        }

        public Tristate Online
        {
            get
            {
                return this.online;
            }
            protected set
            {
                this.online = value;
            }
        }

        public IVersionInfo SWVersion
        {
            get
            {
                return this.swVersion;
            }
            protected set
            {
                this.swVersion = value;
            }
        }

        public IVersionInfo SWVersionSubDevice
        {
            get
            {
                return this.swVersionSubDevice;
            }
            protected set
            {
                this.swVersionSubDevice = value;
            }
        }

        #endregion

        #region Privates.

        /// <summary>
        /// When true this object is an empty object.
        /// </summary>
        protected bool EmptyObject
        {
            set
            {
                this.emptyObject = value;
            }
        }

        #endregion

        #region Fields.

        private IAddress address;
        private IISNr isNr;
        private Tristate online;
        private IVersionInfo swVersion;
        private IVersionInfo swVersionSubDevice;
        private bool emptyObject;

        #endregion
    }
}
