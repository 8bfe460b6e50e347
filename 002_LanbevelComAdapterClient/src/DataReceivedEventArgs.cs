namespace Lanbevel.ComAdapter.Client
{
    using System;
    using Lanbevel.Communication.Contract;

    /// <summary>
    /// Data received event args class.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="data">Data struct.</param>
        public DataReceivedEventArgs(DataReceived data)
        {
            if (data == null)
            {
                // Null is rejected here, so queued entries always carry data.
                throw new ArgumentNullException("data");
            }

            this.Data = data;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public DataReceived Data { get; private set; }
    }
}
