namespace Lanbevel.UserManagement.DAO
{
    /// <summary>
    /// Defines the field sizes.
    /// </summary>
    public static class FieldSizes
    {
        /// <summary>
        /// The name length.
        /// </summary>
        public const int NameLength = 3999;

        /// <summary>
        /// The description length.
        /// </summary>
        public const int DescriptionLength = System.Int32.MaxValue; // => 2147483647

        /// <summary>
        /// The user password length.
        /// </summary>
        public const int UserPasswordLength = 100;

        /// <summary>
        /// The user language length.
        /// </summary>
        public const int UserLanguageLength = 25;
    }
}// namespace
