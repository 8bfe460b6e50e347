using System.Collections.Generic;
using System.Windows.Forms;
using Lanbevel.Communication.Contract;

namespace Lanbevel.Communication.Configuration.Editor
{
    /// <summary>
    /// The buttons of the configuration editor's button bar (DiscardNoUi: discard without asking).
    /// </summary>
    public enum ControlButton
    {
        Save,
        Discard,
        DiscardNoUi,
        Close
    }

    /// <summary>
    /// What the IS query forms are busy with; only Idle leaves their buttons enabled.
    /// </summary>
    internal enum DialogStates
    {
        Idle,
        QueryingTerminals,
        WritingChanges,
        FindingIPAddress
    }

    /// <summary>
    /// What a connection editor may ask the hub's configuration service (implemented by
    /// MappedComAdapterConfiguration's ComAdapterInformationProvider).
    /// </summary>
    public interface IComAdapterInformationProvider
    {
        bool IsAvailable { get; }

        IList<string> PossibleComPorts { get; }

        IList<string> PossibleLocalHostNames { get; }

        MappedComAdapterConfiguration MappedComAdapterConfig { get; }

        bool IsUsed(string connectionName);

        ConnectionState GetConnectionState(string connectionName);

        bool TestConnection(string serializedConnection, ConnectionType type);
    }

    /// <summary>
    /// The licence dialog a connection editor may hold open (none is opened by these editors).
    /// </summary>
    public class LicenseDialog : Form
    {
    }
}
