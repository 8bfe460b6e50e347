namespace Lanbevel.Communication.MessageLayer
{
    using System;
    using System.Xml.Serialization;
    using Utils.Security.Cryptography;

    /// <summary>
    /// Interface for SFTP settings
    /// </summary>
    public interface ISftpSettings : ICloneable
    {
        /// <summary>
        /// Serial number of the device to be used for the SFTP settings
        /// </summary>
        string Serial { get; set; }

        /// <summary>
        /// User name of the SFTP settings
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Password of the SFTP settings
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Copies the credentials to target
        /// </summary>
        /// <param name="settings"></param>
        void CopyTo(ISftpSettings settings);
    }

    public enum AuthorizationError
    {
        /// <summary>
        /// Ok is 0, so a new SftpSettings reports Ok until Error is set.
        /// </summary>
        Ok = 0,  // Authorization went fine
        Cancel, // User has pressed cancel, so no authorization
        // the names the firmware download (059) uses: cancelled, or new settings to try again
        Canceled = Cancel,
        Retry
    }

    /// <summary>
    /// Contains SFTP Settings
    /// - serial of the device (certificate's CN)
    /// - user name (e.g. "root")
    /// - password (e.g. "root")
    /// </summary>
    public class SftpSettings : ISftpSettings
    {
        private string _userName;

        private string _password;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SftpSettings()
        {
        }

        /// <summary>
        /// Constructor to create and initialise FTP settings in one step
        /// </summary>
        /// <param name="serial">MC device serial number</param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public SftpSettings(string serial, string username, string password)
        {
            // Assigning through the properties applies the trimming, so null for username or
            // password throws here.
            this.Serial = serial;
            this.UserName = username;
            this.Password = password;
        }

        /// <summary>
        /// Returns or sets the serial number of the selected device
        /// </summary>
        /// <value>The serial.</value>
        public string Serial { get; set; }

        /// <summary>
        /// Gets or sets the user Name property value.
        /// </summary>
        /// @attention Please limit access to this method to local variable assignments only
        public string UserName
        {
            get { return this._userName; }
            // Trailing spaces are trimmed on every assignment, and a null value throws because
            // TrimEnd is called on it.
            set { this._userName = value.TrimEnd(' '); }
        }

        /// <summary>
        /// Plain password; excluded from serialization.
        /// Please limit access to this method to local variable assignments only
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get { return (this._password); }
            // The same trimming and null rule apply as for UserName; the encrypted LockedPassword
            // also passes through here when it is read back.
            set { this._password = value.TrimEnd(' '); }
        }

        /// <summary>
        /// Helper function to support serialization of the password.
        /// Uses the decrypted value on deserialization; uses the 
        /// encrypted setting for serialization.
        /// </summary>
        public string LockedPassword
        {
            // XmlSerializer writes this property in place of the ignored Password, so the password
            // is saved only in its encrypted form.
            get { return this.Password.Encrypt(); }
            // On load the stored text is decrypted and then passed through the Password setter, so
            // trailing spaces are trimmed again.
            set { this.Password = value.Decrypt(); }
        }

        /// <summary>
        /// Assignment of the credentials to the other object
        /// </summary>
        /// <param name="settings"></param>
        public void CopyTo(ISftpSettings settings)
        {
            // A null target is ignored without raising an error.
            if (settings != null)
            {
                // Serial is left untouched on the target, so copying credentials keeps the target
                // bound to its own device.
                settings.Password = this.Password;
                settings.UserName = this.UserName;
            }
        }

        /// <summary>
        /// Communication errors
        /// </summary>
        public AuthorizationError Error { get; set; }

        /// <summary>
        /// Clone holding the credentials.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Only the credentials are copied, so the clone keeps a null Serial and Error at its
            // default Ok, whatever this instance holds.
            SftpSettings clone = new SftpSettings();
            this.CopyTo(clone);
            return clone;
        }
    }
}
