using System;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Class DataEventArgs.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class InternalDataEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalDataEventArgs"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public InternalDataEventArgs(byte[] data)
        {
            // The array reference is stored as given, without copying. Data can be read inside the
            // assembly but not reassigned.
            this.Data = data;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        internal byte[] Data { get; private set; }

        #endregion Properties
    }
}
