/*
 * Copies serial settings both ways between a configuration element and a persistent serial
 * connection in the management model. One method builds a new object from the element, and the
 * other writes an object's values back into the element. Together they let the management session
 * load the configured connections and later save edits back to the settings.
 */
namespace Lanbevel.Communication.ExtensionMethods
{
    using Lanbevel.Communication.Configuration;
    using Lanbevel.ComAdapter.Management.Contract;

    using DevExpress.Xpo;

    /// <summary>
    /// The serial connection element extensions.
    /// </summary>
    public static class SerialConnectionElementExtensions
    {
        /// <summary>
        /// Gets the serial connection.
        /// </summary>
        /// <param name="connectionElement">The connection element.</param>
        /// <param name="session">The session.</param>
        /// <returns>
        /// The persistent connection.
        /// </returns>
        public static SerialConnection GetSerialConnection(this SerialConnectionElement connectionElement, Session session)
        {
            // The object belongs to the given session and is not saved here, so callers save it.
            // Some names differ between the two sides: Serial.Speed becomes BaudRate, Timeout
            // becomes SendTimeout and Protocol.Idle.Interval becomes IdleInterval.
            return new SerialConnection(session)
            {
                AutoActivate = connectionElement.AutoActivate,
                Disabled = connectionElement.Disabled,
                BaudRate = connectionElement.Serial.Speed,
                ByteSize = connectionElement.Serial.ByteSize,
                Name = connectionElement.Name,
                QueueInterval = connectionElement.QueueInterval,
                Port = connectionElement.Serial.Port,
                Parity = connectionElement.Serial.Parity,
                Retries = connectionElement.Retries,
                SendTimeout = connectionElement.Timeout,
                StopBits = connectionElement.Serial.StopBits,
                IdleInterval = connectionElement.Protocol.Idle.Interval,
                RespondToWatchdogInput = connectionElement.RespondToWatchdogInput
            };
        }

        /// <summary>
        /// Updates the specified connection element.
        /// </summary>
        /// <param name="connectionElement">The connection element.</param>
        /// <param name="connection">The connection.</param>
        public static void Update(this SerialConnectionElement connectionElement, SerialConnection connection)
        {
            // Mirrors GetSerialConnection field for field, so an element loaded and written back
            // unchanged keeps its values. State and IsUsed, which come from the hub at runtime,
            // are never copied into the element.
            connectionElement.AutoActivate = connection.AutoActivate;
            connectionElement.Disabled = connection.Disabled;
            connectionElement.Serial.Speed = connection.BaudRate;
            connectionElement.Serial.ByteSize = connection.ByteSize;
            // Name is also the key that ManagementSingleton uses to pair elements with objects and
            // to match hub events, so renaming here changes which hub connection the object
            // follows.
            connectionElement.Name = connection.Name;
            connectionElement.QueueInterval = connection.QueueInterval;
            connectionElement.Serial.Port = connection.Port;
            connectionElement.Serial.Parity = connection.Parity;
            connectionElement.Retries = connection.Retries;
            connectionElement.Timeout = connection.SendTimeout;
            connectionElement.Serial.StopBits = connection.StopBits;
            connectionElement.Protocol.Idle.Interval = connection.IdleInterval;
            connectionElement.Disabled = connection.Disabled;
            connectionElement.RespondToWatchdogInput = connection.RespondToWatchdogInput;
        }
    }
}
