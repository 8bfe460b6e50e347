/*
 * Holds one station's cell sensing values: the intercom server, address and call number that
 * identify it, plus calibration mode, calibration state and EF version. Instances are built from
 * identifiers, copied from another instance, or parsed from the first message of a received reply,
 * whose first three bytes carry mode, state and version.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Provides all data relevant for the CellSensing Messages.
    /// </summary>
    public class CellSensingData : ICellSensingData, ICloneable
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="CellSensingData" /> class.
        /// </summary>
        public CellSensingData()
        {

        }

        /// <summary>
        /// Copies by calling Clone on each member, so IntercomServer, Address and CallNr must be
        /// non-null; only VersionEF is checked and may stay null.
        /// </summary>
        public CellSensingData(ICellSensingData data)
        {
            this.IntercomServer = (IISNr)data.IntercomServer.Clone();
            this.Address = (IAddress)data.Address.Clone();
            this.CallNr = (ICallNr)data.CallNr.Clone();
            this.CalibrationMode = data.CalibrationMode;
            this.CalibrationState = data.CalibrationState;
            this.VersionEF = data.VersionEF == null ? null : (IVersionInfo)data.VersionEF.Clone();
        }

        public CellSensingData(IISNr isNr, IAddress adr, ICallNr callNr)
        {
            this.IntercomServer = isNr;
            this.Address = adr;
            this.CallNr = callNr;
        }

        public CellSensingData(IISNr isNr, IAddress adr, ICallNr callNr, byte calibMode)
        {
            this.IntercomServer = isNr;
            this.Address = adr;
            this.CallNr = callNr;
            this.CalibrationMode = calibMode;
        }

        /// <summary>
        /// Fills only the calibration fields and leaves the identifiers null. With no message, or a
        /// first message shorter than three bytes, mode stays 0, state keeps its default value and
        /// VersionEF stays null.
        /// </summary>
        public CellSensingData(IDataReceived rec)
        {
            const int iCalibrationMode = 0;
            const int iCalibrationState = 1;
            const int iVersionEf = 2;

            if (rec.Messages.Count > 0)
            {
                byte[] data = rec.Messages[0].Data;
                if (data.GetLength(0) > 2)
                {
                    this.CalibrationMode = data[iCalibrationMode];
                    this.CalibrationState = (CalibrationStates)data[iCalibrationState];
                    this.VersionEF = Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersion(data[iVersionEf]);
                }
            }
        }

        public IISNr IntercomServer { set; get; }
        public IAddress Address { set; get; }
        public ICallNr CallNr { set; get; }
        public byte CalibrationMode { get; set; }
        public CalibrationStates CalibrationState { set; get; }
        public IVersionInfo VersionEF { set; get; }


        /// <summary>
        /// Returns a new instance built through the copy constructor above.
        /// </summary>
        public object Clone()
        {
            return new CellSensingData(this);
        }
    }
}
