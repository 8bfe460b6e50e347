using System;
using Lanbevel.ComAdapter.Management.Contract;

namespace Lanbevel.Communication
{
    /// <summary>
    /// Event data for a change to a collection of one persistent object. The object is identified
    /// by its assembly-qualified type name plus Oid, the same key ManagementService uses in
    /// PropertyInfo.
    /// </summary>
    public class CollectionChangedEventArgs : EventArgs
    {
        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="assemblyQualifiedTypeName">Name of the assembly qualified type.</param>
        /// <param name="oid">The oid.</param>
        /// <param name="propertyName">Name of the property.</param>
        public CollectionChangedEventArgs(string assemblyQualifiedTypeName, int oid, string propertyName)
        {
            // The constructor's propertyName is stored as CollectionName, so the info names the
            // changed collection of that object.
            this.CollectionChangedInfo = new CollectionInfo
            {
                AssemblyQualifiedTypeName = assemblyQualifiedTypeName,
                Oid = oid,
                CollectionName = propertyName
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the property changed info.
        /// </summary>
        /// <value>The property changed info.</value>
        public CollectionInfo CollectionChangedInfo { get; private set; }

        #endregion

    }
}
