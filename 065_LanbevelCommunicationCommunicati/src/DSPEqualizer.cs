/*
 * Shows a modal equalizer dialog for one call number while a connection is open, and gives that
 * dialog methods to send equalizer settings to a card or a station through the message layer.
 * Connect and MessageLayer must be set before Execute is called. Execute disconnects in its
 * finally block on every path, including when Connect() returns false or the dialog throws. The
 * settings are kept only when the dialog returns OK, so EqualizerSettings is null after any other
 * outcome.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    using Lanbevel.Communication.Common.DataTypes;
    using Lanbevel.Communication.MessageLayer;
    using System;

    public class DSPEqualizer : IDSPEqualizerDetails, IDSPEqualizer
    {
        private IMessageLayer msgLayer;
        private IConnect connect;
        private IEqualizerSettings equalizerSettings = null;
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

        public DSPEqualizer()
        {
        }

        public IConnect Connect
        {
            set
            {
                this.connect = value;
            }
            get
            {
                return this.connect;
            }
        }

        public IMessageLayer MessageLayer
        {
            set
            {
                this.msgLayer = value;
            }
            get
            {
                return this.msgLayer;
            }
        }

        public IEqualizerSettings CreateEqualizerSettings()
        {
            return new EqualizerSettings();
        }

        public IEqualizerSettings EqualizerSettings
        {
            get 
            {
                return this.equalizerSettings;
            }
            
        }

        public bool Execute(uint callNr, IEqualizerSettings eqSettings, bool showMicSettings, bool legacyMode)
        {
            // Clearing this first means a cancelled or failed run cannot leave settings from an
            // earlier run visible through EqualizerSettings.
            this.equalizerSettings = null;
            try
            {
                if (connect.Connect())
                {
                    XtraFormDSPEqualizer equalizer = new XtraFormDSPEqualizer(this, new Lanbevel.Common.DataTypes.CallNr(callNr), eqSettings, showMicSettings, legacyMode);

                    if (equalizer.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Stores the same object that was handed to the dialog, not a new one.
                        equalizerSettings = eqSettings;
                        return true;
                    }
                }
            }
            finally
            {
                connect.Disconnect();
            }
            return false;
        }

        internal bool SendData(Lanbevel.Common.DataTypes.ICallNr callNr, EqualizerSettings settings, bool legacyMode)
        {
            // The legacy flag is passed only on this card path; the station call below takes no
            // such flag.
            return this.msgLayer.ComwinMsgs.SetCardEQ(callNr, settings.GetEQSettings(), legacyMode);
        }

        internal bool SendStationData(Lanbevel.Common.DataTypes.ISNr isNr, IAddress address, EqualizerSettings settings)
        {
            // The cast throws InvalidCastException if isNr does not also implement IISNr.
            return this.msgLayer.ComwinMsgs.SetStationEQ8Band((Lanbevel.Common.DataTypes.IISNr)isNr, address, settings.GetEQSettings());
        }

        internal IAudioConfigMsgs ISAudioConfigMsgs
        {
            get
            {
                try
                {
                    return (IAudioConfigMsgs)this.MessageLayer.GetMessageGroup(typeof(IAudioConfigMsgs));
                }
                catch (Exception ex)
                {
                    // The exception is logged rather than rethrown, so callers of this property
                    // get null and must check for it.
                    Logger.Fatal("Exception in DSPEqualizer.IAudioConfigMsgs.", ex);
                }

                return null;
            }
        }
    }
}
