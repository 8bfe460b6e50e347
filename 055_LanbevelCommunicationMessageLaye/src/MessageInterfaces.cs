/*
 * Loads a list of interface-name to file-path pairs from an XML file and finds the entry that
 * belongs to a given .NET interface type. The file constructor checks that the file exists,
 * records its directory and deserializes the list with XmlSerializer. Each entry's file path is
 * then joined to that directory, so later lookups get paths that sit next to the list file.
 * GetInterface matches an entry by the type's full name, and the static Write serializes a list
 * back out.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageInterfaces : List<MessageInterface>
    {
        public MessageInterfaces() 
        { }
    }

    public class MessageInterface
    {
        private string interfaceName = "";
        private string interfaceFile = "";

        public MessageInterface()
        {
        }

        /// <summary>
        /// Serialized as an XML attribute. GetInterface compares it with Type.FullName, so it must
        /// hold the namespace-qualified name.
        /// </summary>
        [XmlAttribute]
        public string InterfaceName 
        {
            get { return interfaceName; }
            set { interfaceName = value; }
        }

        [XmlAttribute]
        public string InterfaceFile 
        {
            get { return interfaceFile; }
            set { interfaceFile = value; }
        }
    }

    public class MessageInterfacesFile
    {
        /// <summary>
        /// Null until the file constructor or the setter fills it, and GetInterface needs it set.
        /// </summary>
        private MessageInterfaces messageInterfaces;
        private string path = "";

        public MessageInterfacesFile()
        { }

        public MessageInterfacesFile(string fileName)
        {
            if(!File.Exists(fileName))
                throw new MessageInterfaceFileException("Protocol interface file 'MessageInterfaces.cci' not found");

            // Kept so that ReadFile can place entry paths in the list file's directory.
            path = Path.GetDirectoryName(fileName);
            ReadFile(fileName);
        }

        public MessageInterfaces MessageInterfaces
        {
            get { return messageInterfaces; }
            set { messageInterfaces = value; }
        }

        public MessageInterface GetInterface(Type typeInterface)
        {
            foreach (MessageInterface i in messageInterfaces)
            {
                // Exact text match where the first equal entry wins, so a duplicate name later in
                // the list is never returned.
                if (i.InterfaceName.CompareTo(typeInterface.FullName) == 0)
                    return i;
            }
            throw new MessageInterfaceFileException("Message interface for interface " + typeInterface.Name +
                                                    " not found. Do you have added the appriopriate message file to MessageInterfaces.cci file?");
        }

        private bool ReadFile(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MessageInterfaces));
            StreamReader reader = new StreamReader(fileName);
            messageInterfaces = (MessageInterfaces)serializer.Deserialize(reader);
            reader.Close();
            // update path
            foreach (MessageInterface i in messageInterfaces)
            {
                // E.g. list file cfg\MessageInterfaces.cci with entry msg.xml gives cfg\msg.xml;
                // Path.Combine returns an already rooted entry path unchanged.
                i.InterfaceFile = Path.Combine(path, i.InterfaceFile);
            }
            return true;
        }

        public static void Write(MessageInterfacesFile msgFile, string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MessageInterfaces));
            if (File.Exists(fileName))
                File.Delete(fileName);
            StreamWriter writer = new StreamWriter(fileName);
            serializer.Serialize(writer, msgFile.MessageInterfaces);
            writer.Close();

            // The entries are serialized before this loop, so the file gets the paths as they were
            // held in memory; only the in-memory entries gain the directory prefix afterwards.
            string path = Path.GetDirectoryName(fileName);
            foreach (MessageInterface i in msgFile.MessageInterfaces)
            {
                i.InterfaceFile = Path.Combine(path, i.InterfaceFile);
            }
        }
    }
}
