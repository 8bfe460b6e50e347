using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Commands of the station test. Conversation and CallSet both build up (start) or end a
    /// conversation; TestTone switches the test tone on or off; Volume steps the volume up or down.
    /// </summary>
    public enum STCommands
    {
        Conversation,
        CallSet,
        TestTone,
        Volume
    }

    /// <summary>
    /// States of the station test dialog: no conversation, conversation, conversation with test
    /// tone, and the transition while a command is carried out.
    /// </summary>
    public enum STStates
    {
        Disabled,
        Enabled,
        TestTone,
        TransmisionProgressing
    }

    /// <summary>
    /// Indices into a desk's volume bytes (IDeskData.Volumes, VolumesEx) the station test uses: the
    /// index of a volume class is its VolumeClass code. The test tone is heard at the squelch
    /// (simplex) level, a conversation at the duplex levels.
    /// </summary>
    public enum Indices
    {
        Duplex1Level = (int)VolumeClass.Duplex,
        SquelchLevel = (int)VolumeClass.Simplex,
        Duplex2Level = (int)VolumeClass.FullDuplex
    }

    /// <summary>
    /// Asks the dialog to switch to a state; with a timeout above 0 the switch follows after that
    /// many milliseconds.
    /// </summary>
    public delegate void STSwitchStateEventHandler(STStates state, int timeout);

    /// <summary>
    /// One station of the station test, as the test looked it up.
    /// </summary>
    public interface IStationTestData
    {
        IISNr ISNr { get; }
        IAddress Address { get; }
        ICallNr CallNr { get; }
        StationTypes StationType { get; set; }

        /// <summary>Highest conversation level of the station.</summary>
        int VolumeMax { get; set; }

        /// <summary>Conversation level as last read.</summary>
        byte ActVolume { get; set; }

        byte[] Volumes { get; set; }
        byte[] VolumesEx { get; set; }
    }

    public class StationTestData : IStationTestData
    {
        public StationTestData(IISNr isNr, IAddress address, ICallNr callNr)
        {
            ISNr = isNr;
            Address = address;
            CallNr = callNr;
        }

        public IISNr ISNr { get; private set; }
        public IAddress Address { get; private set; }
        public ICallNr CallNr { get; private set; }
        public StationTypes StationType { get; set; }
        public int VolumeMax { get; set; }
        public byte ActVolume { get; set; }
        public byte[] Volumes { get; set; }
        public byte[] VolumesEx { get; set; }
    }

    /// <summary>
    /// A command for the station test group: from the own (source) station to the test
    /// (destination) station. Start means start/on for a conversation or the test tone, up for
    /// the volume.
    /// </summary>
    public interface IStationTestCommand
    {
        IStationTestData Source { get; }
        IStationTestData Destination { get; }
        STCommands Command { get; }
        bool Start { get; }
    }

    public class StationTestCommand : IStationTestCommand
    {
        public StationTestCommand(IStationTestData source, IStationTestData destination, STCommands command, bool start)
        {
            Source = source;
            Destination = destination;
            Command = command;
            Start = start;
        }

        public IStationTestData Source { get; private set; }
        public IStationTestData Destination { get; private set; }
        public STCommands Command { get; private set; }
        public bool Start { get; private set; }
    }
}
