/*
 * Holds one saved connection (description, host and credentials) as an observable object that
 * XmlSerializer can write. The username and password fields store encrypted text. Username and
 * Password expose that stored text unchanged and are the members the serializer writes.
 * UsernameCrypt and PasswordCrypt are ignored by the serializer; they encrypt on set and decrypt
 * on get with Settings.SecretPassPhrase.
 */
using Lanbevel.Support.Logging;
using MyToolkit.Model;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Lanbevel.TS.rcis_ctl
{
    public class SavedSession : ObservableObject
    {
        string _Description = string.Empty;
        string _Host = string.Empty;
        string _Username = string.Empty;
        string _Password = string.Empty;

        public SavedSession()
        {
        }

        public SavedSession(string host, string username, string password)
        {
            // Numbers the description from the existing saved sessions whose description contains
            // "Saved Session": with two such entries this yields "Saved Session 3".
            // Settings.Data.SavedSessions is read here, so it must be available before this
            // constructor runs.
            this.Description = string.Format("Saved Session {0}", Settings.Data.SavedSessions.Where(x => x.Description.Contains("Saved Session")).Count() + 1);
            this.Host = host;
            this.UsernameCrypt = username;
            this.PasswordCrypt = password;
        }

        public string Description
        {
            get
            {
                return _Description;
            }

            set
            {
                this.Set(ref _Description, value);
            }
        }

        public string Host
        {
            get
            {
                return _Host;
            }

            set
            {
                this.Set(ref _Host, value);
            }
        }

        [XmlIgnoreAttribute]
        public string UsernameCrypt
        {
            get
            {
                try
                {
                    // A value that fails to decrypt is logged and read back as an empty string
                    // instead of throwing, so a corrupt entry shows blank credentials.
                    return StringCipherV2.Decrypt(_Username, Settings.SecretPassPhrase);
                }
                catch (Exception e)
                {
                    Log.Exception(null, e);
                }
                return string.Empty;
            }

            set
            {
                this.Set(ref _Username, StringCipherV2.Encrypt(value, Settings.SecretPassPhrase));
            }
        }

        public string Username
        {
            get
            {
                return _Username;
            }

            // Assigns without Set, so no change notification is raised; XmlSerializer uses this
            // setter to restore the encrypted text.
            set
            {
                _Username = value;
            }
        }

        [XmlIgnoreAttribute]
        public string PasswordCrypt
        {
            get
            {
                try
                {
                    return StringCipherV2.Decrypt(_Password, Settings.SecretPassPhrase);
                }
                catch (Exception e)
                {
                    Log.Exception(null, e);
                }
                return string.Empty;
            }

            set
            {
                this.Set(ref _Password, StringCipherV2.Encrypt(value, Settings.SecretPassPhrase));
            }
        }

        public string Password
        {
            get
            {
                return _Password;
            }

            set
            {
                _Password = value;
            }
        }
    }
}
