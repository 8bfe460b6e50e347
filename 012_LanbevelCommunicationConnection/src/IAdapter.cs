/*
 * Contract for a transport adapter. It is configured with connection settings, then opened and
 * closed. It writes raw bytes with a timeout and returns a validation result. It reports received,
 * sent and validation data through events.
 */
namespace Lanbevel.Communication.Connection
{
    using System;
    using Lanbevel.Communication.Configuration;
    using Lanbevel.Utils.Misc;

    public interface IAdapter : IDisposable
    {
        event EventHandler<InternalDataEventArgs> DataReceived;
        event EventHandler<InternalDataEventArgs> DataSent;
        event EventHandler<InternalDataEventArgs> DataValidation;

        bool IsInitialized { get; }

        void Close();
        void Initialize(ConnectionElement settings);
        void Open();
        void ValidationResponse(bool valid);
        ValidationResult Write(byte[] data, int timeout);
    }
}
