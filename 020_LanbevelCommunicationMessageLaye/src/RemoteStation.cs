/*
 * Decodes a remote station's dial modes, two call numbers and the set of enabled keys from the
 * first received message. Dial-mode bytes are split into 2-bit fields, and a 16-bit word is turned
 * into a list of keys, one bit per key. Messages shorter than 12 bytes leave everything unset, so
 * Keys stays null and IsKeyUsed returns false.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class RemoteStation : IRemoteStation
    {
        #region Contructors and destructor.

        private RemoteStation()
        {
        }

        public RemoteStation(IDataReceived data)
        {
            byte[] msg;


            msg = (byte[])data.Messages[0];

            if (msg.Length >= 12)
            {
                SetDialling(msg[2]);
                SetAfterDialling(msg[3]);
                // Call numbers are built from byte pairs in high-index-first order, 7 then 6 and 9
                // then 8; the key word comes from bytes 10 and 11 via Numbers.ToWord with its flag
                // set.
                this.V24CallNr = new CallNr(msg[7], msg[6]);
                CallNrParty = new CallNr(msg[9], msg[8]);
                SetKeys(Numbers.ToWord(msg, 10, true));
            }
        }

        #endregion

        #region IRemoteStation implementation.

        public RemoteStationDialMode AfterDiallingX { get; private set; }

        public RemoteStationDialMode AfterDialling09 { get; private set; }

        public RemoteStationDialMode AfterDiallingT { get; private set; }

        public RemoteStationDialMode Dialling09TX { get; private set; }

        public RemoteStationDialMode DiallingUpDown { get; private set; }

        public RemoteStationDialMode DiallingEnter { get; private set; }

        public RemoteStationDialMode DiallingFunctionKeys { get; private set; }

        public ICallNr V24CallNr { get; private set; }

        public ICallNr CallNrParty { get; private set; }

        #endregion

        #region Properties.

        public IList<SubscriberKey> Keys { get; private set; }

        public bool IsKeyUsed(SubscriberKey key)
        {
            if (Keys == null)
                return false;

            return Keys.Contains(key);
        }

        #endregion

        #region Privates.

        private void SetDialling(byte data)
        {
            // Each dial mode is a 2-bit field: for 0x1B, Dialling09TX gets 3, DiallingUpDown 2,
            // DiallingEnter 1 and DiallingFunctionKeys 0.
            this.Dialling09TX = (RemoteStationDialMode)(data & 0x3);
            this.DiallingUpDown = (RemoteStationDialMode)((data & 0xC) >> 2);
            this.DiallingEnter = (RemoteStationDialMode)((data & 0x30) >> 4);
            this.DiallingFunctionKeys = (RemoteStationDialMode)((data & 0xC0) >> 6);
        }

        private void SetAfterDialling(byte data)
        {
            // Only the low six bits are used here; bits 6 and 7 of this byte are ignored.
            AfterDiallingX = (RemoteStationDialMode)(data & 0x3);
            AfterDialling09 = (RemoteStationDialMode)((data & 0xC) >> 2);
            AfterDiallingT = (RemoteStationDialMode)((data & 0x30) >> 4);
        }

        private void SetKeys(ushort data)
        {
            this.Keys = new List<SubscriberKey>();

            // Keys are added in this fixed order, so the list follows this sequence rather than
            // bit order.
            AddKey(SubscriberKey.Key0, data);
            AddKey(SubscriberKey.Key1, data);
            AddKey(SubscriberKey.Key2, data);
            AddKey(SubscriberKey.Key3, data);
            AddKey(SubscriberKey.Key4, data);
            AddKey(SubscriberKey.Key5, data);
            AddKey(SubscriberKey.Key6, data);
            AddKey(SubscriberKey.Key7, data);
            AddKey(SubscriberKey.Key8, data);
            AddKey(SubscriberKey.Key9, data);
            AddKey(SubscriberKey.KeyT, data);
            AddKey(SubscriberKey.KeyX, data);
        }

        private void AddKey(SubscriberKey key, ushort data)
        {
            // The key's enum value serves as its bit position: a key whose value is 3 tests 2^3 =
            // 8, and the masked bit is shifted down to 0 or 1.
            if (Convert.ToBoolean(((ushort)Math.Pow(2, (double)key) & data) >> (int)key))
            {
                this.Keys.Add(key);
            }
        }

        #endregion

    }
}
