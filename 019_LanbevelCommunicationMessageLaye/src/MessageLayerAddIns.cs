/*
 * Reads and writes an XML list of add-in entries kept under a fixed file name in a given folder,
 * and turns each entry into message group objects. Load deserializes the file, or starts with an
 * empty list when the file is absent, and stores the folder in Path. LoadAddIns then passes that
 * folder to each entry so its assembly file is found beside the config. Each MessageLayerAddIn
 * either uses the executing assembly or loads the named file, then creates every concrete type
 * called Name + "Msgs" that implements IMessageGroupInternals. Save writes the whole list back,
 * replacing the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using log4net;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// The add-in list of the message layer, kept in 'Lanbevel.Communication.ProtocolAddIns.config'
    /// beside the assemblies. Each entry names a message group (class Name + "Msgs") and the assembly
    /// file that holds it; the installers of the add-ins add and remove their entries.
    /// </summary>
    [XmlRoot("MessageLayerAddIns")]
    public class MessageLayerAddIns : List<MessageLayerAddIn>
    {
        private const string ADDINS_FILE = "Lanbevel.Communication.ProtocolAddIns.config";

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// XmlIgnore keeps the folder out of the file, so Load fills it in after deserializing;
        /// LoadAddIns needs it to resolve each entry's File.
        /// </summary>
        [XmlIgnore]
        public string Path { get; set; }

        /// <summary>
        /// A missing file gives an empty list.
        /// </summary>
        public static MessageLayerAddIns Load(string path)
        {
            MessageLayerAddIns addIns = new MessageLayerAddIns();
            string file = System.IO.Path.Combine(path, ADDINS_FILE);
            if (File.Exists(file))
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    // The deserialized list replaces the empty one; malformed XML makes
                    // XmlSerializer throw InvalidOperationException out of Load.
                    addIns = (MessageLayerAddIns)new XmlSerializer(typeof(MessageLayerAddIns)).Deserialize(stream);
                }
            }
            // Set on both paths, so a missing file still gives a list that knows its folder.
            addIns.Path = path;
            return addIns;
        }

        public static void Save(MessageLayerAddIns addIns, string path)
        {
            // FileMode.Create truncates an existing file, so entries not in addIns are lost; the
            // folder must already exist.
            using (FileStream stream = new FileStream(System.IO.Path.Combine(path, ADDINS_FILE), FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(MessageLayerAddIns)).Serialize(stream, addIns);
            }
        }

        /// <summary>
        /// Creates the message groups of every entry; an entry that fails is logged and skipped.
        /// </summary>
        public void LoadAddIns(IMessageLayerInternals msgLayer)
        {
            // Path must be set first, unless every entry names the executing assembly's file,
            // because Path.Combine rejects a null path.
            foreach (MessageLayerAddIn addIn in this)
            {
                try
                {
                    addIn.Load(Path, msgLayer);
                }
                catch (Exception ex)
                {
                    // Groups an entry created before its failure stay in its MessageGroups list.
                    Logger.Error(string.Format("MessageLayerAddIn {0} ({1}) not loaded.", addIn.Name, addIn.File), ex);
                }
            }
        }
    }

    public class MessageLayerAddIn : IComparable<MessageLayerAddIn>
    {
        public MessageLayerAddIn()
        {
            // Created here so that entries built by XmlSerializer also start with an empty,
            // non-null list.
            MessageGroups = new List<IMessageGroupInternals>();
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string File { get; set; }

        [XmlIgnore]
        public List<IMessageGroupInternals> MessageGroups { get; private set; }

        internal void Load(string path, IMessageLayerInternals msgLayer)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The file name is compared without case. A match reuses the assembly already running
            // instead of loading it a second time.
            if (string.Compare(System.IO.Path.GetFileName(assembly.Location), File, StringComparison.OrdinalIgnoreCase) != 0)
            {
                assembly = Assembly.LoadFrom(System.IO.Path.Combine(path, File));
            }
            Type[] types;
            try
            {
                // When some types cannot load, GetTypes throws, and ex.Types holds null in their
                // places; this is why the null check below is needed.
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // A type the runtime cannot load does not keep the others out.
                types = ex.Types;
            }
            foreach (Type type in types)
            {
                // Name "Foo" matches "FooMsgs" or "FOOMSGS" in any namespace, and each match gets
                // its own instance. IsAbstract also excludes interfaces.
                if (type != null && string.Compare(type.Name, Name + "Msgs", StringComparison.OrdinalIgnoreCase) == 0 &&
                    !type.IsAbstract && typeof(IMessageGroupInternals).IsAssignableFrom(type))
                {
                    // Activator.CreateInstance needs a public parameterless constructor; a
                    // MissingMethodException reaches LoadAddIns and is logged there.
                    IMessageGroupInternals group = (IMessageGroupInternals)Activator.CreateInstance(type);
                    // Set after construction, so the group's constructor cannot use the layer yet.
                    group.MessageLayer = msgLayer;
                    MessageGroups.Add(group);
                }
            }
        }

        public int CompareTo(MessageLayerAddIn other)
        {
            // Orders by Name and then by File, both without case: "abc"/"x.dll" and "ABC"/"X.DLL"
            // compare as 0.
            int res = string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            return res != 0 ? res : string.Compare(File, other.File, StringComparison.OrdinalIgnoreCase);
        }
    }
}
