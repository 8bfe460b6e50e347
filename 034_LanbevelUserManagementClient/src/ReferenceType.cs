namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// The reference type.
    /// </summary>
    public enum ReferenceType
    {
        /// <summary>
        /// Simple entry.
        /// </summary>
        None,

        /// <summary>
        /// Reference.
        /// </summary>
        Reference,

        /// <summary>
        /// No reference.
        /// </summary>
        NoReference,

        /// <summary>
        /// Locked reference.
        /// </summary>
        LockedReference,

        /// <summary>
        /// Locked no reference.
        /// </summary>
        LockedNoReference
    }
}
