/*
 * Loads an interface definition from an encrypted XML file and writes one back, both at the path
 * held by a MessageInterface. The constructor checks that the file exists and passes a read stream
 * through FileEncryption.Decrypt. It then deserializes the result into an InterfaceDefinition and
 * hands that definition the MessageInterface, whose InterfaceName the definition later reads.
 * Write serializes a definition as plain XML to that path and then calls FileEncryption.Encrypt on
 * the same file.
 */
using System.IO;
using System.Xml.Serialization;
using log4net;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.Security.Cryptography;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Reads and writes interface definition files.
    /// </summary>
    public class InterfaceFile
    {
        public InterfaceFile()
        {
        }

        public InterfaceFile(MessageInterface messageInterface)
        {
            // The check comes first so that a missing path surfaces as
            // MessageInterfaceFileException rather than as an error from opening the stream.
            if (!File.Exists(messageInterface.InterfaceFile))
            {
                throw new MessageInterfaceFileException("Interface file " + messageInterface.InterfaceFile + " not found");
            }
            else
            {
                ReadFile(messageInterface.InterfaceFile);
            }
            // The MessageInterface is attached only to the definition; the constructor does not
            // fill this object's own MessageInterface property.
            interfaceDefinition.MessageInterface = messageInterface;
        }

        private InterfaceDefinition interfaceDefinition;

        public InterfaceDefinition InterfaceDefinition
        {
            get
            {
                return interfaceDefinition;
            }
            set
            {
                interfaceDefinition = value;
            }
        }

        private MessageInterface msgIF;

        public MessageInterface MessageInterface
        {
            get
            {
                return msgIF;
            }
            set
            {
                msgIF = value;
            }
        }

        /// <summary>
        /// Any exception from opening, decrypting or deserializing propagates to the caller;
        /// otherwise the method returns true.
        /// </summary>
        private bool ReadFile(string fileName)
        {

            Stream decryptedFile = FileEncryption.Decrypt(new FileStream(fileName, FileMode.Open, FileAccess.Read));

            XmlSerializer serializer = new XmlSerializer(typeof(InterfaceDefinition));
            StreamReader reader = new StreamReader(decryptedFile);
            interfaceDefinition = (InterfaceDefinition)serializer.Deserialize(reader);
            reader.Close();
            decryptedFile.Close();

            return true;
        }

        /// <summary>
        /// Deletes any existing file first and then writes the XML encrypted, as ReadFile reads it.
        /// </summary>
        public static void Write(MessageInterface messageInterface, InterfaceFile interfaceFile)
        {
            if (File.Exists(messageInterface.InterfaceFile))
            {
                File.Delete(messageInterface.InterfaceFile);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(InterfaceDefinition));
            StreamWriter writer = new StreamWriter(messageInterface.InterfaceFile);
            serializer.Serialize(writer, interfaceFile.InterfaceDefinition);
            writer.Close();
            // The writer is closed before this call so that the plain XML is complete on disk; the
            // same path is given as both source and target.
            FileEncryption.Encrypt(messageInterface.InterfaceFile, messageInterface.InterfaceFile);
        }
    }
}
