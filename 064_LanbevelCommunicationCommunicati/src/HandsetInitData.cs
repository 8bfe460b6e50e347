/*
 * Holds one station entry: display text plus a station number and an address. Each number is
 * exposed as UInt16 but stored in a single byte. ToString returns the text, which is what the
 * dialog's combo box shows for the entry. Outside this assembly, instances come only from the
 * list's NewDataObject method, because the constructor is internal.
 */
using System;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class HandsetInitData : IHandsetInitData
    {
        #region private/internal members

        private string text;
        private byte isNr;
        private byte address;

        #endregion //private members

        #region public implemented members of IHandsetInitData
        
        internal HandsetInitData()
            :base()
        {
        }
        /// <summary>
        /// text
        /// </summary>
        public string Text
        {
            set
            {
                text = value;
            }
            get
            {
                return text;
            }
        }

        /// <summary>
        /// ISNr of station
        /// </summary>
        public UInt16 ISNr
        {
            set
            {
                // In an unchecked context the cast keeps only the low byte. For example, setting
                // 300 stores 44 (300 - 256), and the getter then returns 44.
                isNr = (byte)value;
            }
            get
            {
                return isNr;
            }
        }
        /// <summary>
        /// Address of station
        /// </summary>
        public UInt16 Address
        {
            set
            {
                address = (byte)value;
            }
            get
            {
                return address;
            }
        }
        /// <summary>
        ///  returns text as string
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Returns null if Text was never set.
            return text;
        }
        #endregion //public implemented members of IHandsetInitData

    }
}
