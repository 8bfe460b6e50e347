/*
 * Holds one set of download details as plain settable properties: an ISNr, an address, an online
 * state, the old and new major and sub versions, and a name. The object can also copy itself. The
 * constructor gives every field except the name a new default object, so a new instance returns no
 * nulls from those properties. Clone builds a new instance that shares those objects with the
 * source.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>
    /// Class to store common download information from different platforms
    /// </summary>
    /// 
    public class StorageCommonDLData : ICloneable
    {

        private IISNr isNr;
        private IAddress address;
        Tristate online;
        IVersionInfo majorSVOld;
        IVersionInfo majorSVNew;
        IVersionInfo subSVOld;
        IVersionInfo subSVNew;
        string name;
        /// <summary>
        /// Online starts as Tristate.Default, not as a yes or no value. Name stays null until it is
        /// set.
        /// </summary>
        public StorageCommonDLData()
        {
            online = Tristate.Default;
            isNr = new ISNr();
            address = new Address();
            majorSVOld = new VersionInfo();
            majorSVNew = new VersionInfo();
            subSVOld = new VersionInfo();
            subSVNew = new VersionInfo();

        }
        public IISNr ISNr
        {
            get
            {
                return isNr;
            }
            set
            {
                isNr = value;
            }
        }
        public IAddress Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        public Tristate Online
        {
            get
            {
                return online;
            }
            set
            {
                online = value;
            }
        }

        public IVersionInfo MajorSVOld
        {
            get
            {
                return majorSVOld;
            }
            set
            {
                majorSVOld = value;
            }
        }

        public IVersionInfo MajorSVNew
        {
            get
            {
                return majorSVNew;
            }
            set
            {
                majorSVNew = value;
            }
        }

        public IVersionInfo SubSVOld
        {
            get
            {
                return subSVOld;
            }
            set
            {
                subSVOld = value;
            }
        }

        public IVersionInfo SubSVNew
        {
            get
            {
                return subSVNew;
            }
            set
            {
                subSVNew = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
       /// <summary>
       /// This is a shallow copy. The setters store the source's references, so the ISNr, Address
       /// and VersionInfo objects made by the constructor are replaced at once. Changing the
       /// contents of the clone's Address therefore also changes the source's Address. Assigning a
       /// new object to a clone property does not affect the source. Name is a string, so it cannot
       /// be changed in place.
       /// </summary>
       public virtual object Clone()
        {
            return new StorageCommonDLData() { ISNr = this.isNr, Address = this.address, Online = this.online,
                MajorSVOld = this.majorSVOld, MajorSVNew = this.majorSVNew, SubSVOld = this.SubSVOld,
                SubSVNew = this.SubSVNew, Name = this.name };
        }
        
    }


}
