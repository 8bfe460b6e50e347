/*
 * Reads a list of interface-name and assembly-file pairs from an XML file next to this library's
 * assembly, and creates an object of a class that implements a requested interface. Load
 * deserializes the list, or returns an empty one when the file is absent. GetInstance then walks
 * the entries whose InterfaceName equals the requested type's simple name. For each, it loads the
 * named assembly from the same directory and creates the first class found that implements that
 * interface. An entry whose file is missing, whose assembly has no such class, or whose class
 * cannot be created falls through to the next matching entry. The result is null when no entry
 * succeeds.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class WorkerObjects : List<WorkerObject>
    {
        private const String FILENAME = "Lanbevel.Communication.WorkerObjects.config";
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Only type.Name is compared, without the namespace, so a request for IComm (an example
        /// name) matches an entry with InterfaceName "IComm" in whatever namespace it is declared.
        /// </summary>
        internal Object GetInstance(Type type)
        {
            Object instance = null;
            // Assembly files are resolved against the directory holding this class's assembly, not
            // the process working directory.
            String assemblypath = GetAssemblyPath(this);
            foreach (WorkerObject worker in this)
            {
                if (worker.InterfaceName.CompareTo(type.Name) == 0)
                {
                    String assemblyfile = Path.Combine(assemblypath, worker.AssemblyName);
                    if (File.Exists(assemblyfile))
                    {
                        System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(assemblyfile);
                        // under Mono a type of the library that cannot load here (WPF, a 32-bit struct layout)
                        // makes every GetTypes after the first throw: take the types that did load
                        Type[] types;
                        try { types = assembly.GetTypes(); }
                        catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                        Type workerType = null;
                        foreach (Type candidateType in types)
                        {
                            // GetInterface searches by the configured name string, and the first
                            // class in the order GetTypes returns it is taken.
                            if (candidateType.IsClass && candidateType.GetInterface(worker.InterfaceName) != null)
                            {
                                workerType = candidateType;
                                break;
                            }
                        }
                        if (workerType != null)
                        {
                            Logger.Info("Create instance from object: " + workerType.FullName);
                            // under Mono a class with a field of a library missing here (WPF's) is listed by
                            // GetTypes but cannot be created: it counts as not loaded
                            try { instance = assembly.CreateInstance(workerType.FullName); }
                            catch (TypeLoadException ex) { Logger.Warn("Cannot create " + workerType.FullName + " here: " + ex.Message); continue; }
                            // Stops at the first created instance, so later entries for the same
                            // interface are never tried.
                            break;
                        }
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// A missing config file gives an empty list, which makes every GetInstance call return
        /// null; deserialization errors are not caught and reach the caller.
        /// </summary>
        internal static WorkerObjects Load()
        {
            String filepath = Path.Combine(GetAssemblyPath(null), FILENAME);
            if (!File.Exists(filepath))
            {
                return new WorkerObjects();
            }
            XmlSerializer serializer = new XmlSerializer(typeof(WorkerObjects));
            StreamReader reader = new StreamReader(filepath);
            WorkerObjects objects = (WorkerObjects)serializer.Deserialize(reader);
            reader.Close();
            return objects;
        }

        /// <summary>
        /// The argument only supplies a runtime type whose assembly location is read; for null, a
        /// throwaway empty list stands in so the static Load resolves the same directory as
        /// GetInstance.
        /// </summary>
        private static String GetAssemblyPath(WorkerObjects objects)
        {
            if (objects == null)
            {
                objects = new WorkerObjects();
            }
            return System.IO.Path.GetDirectoryName(objects.GetType().Assembly.Location);
        }
    }

    /// <summary>
    /// One XML entry, with both values stored as attributes.
    /// </summary>
    public class WorkerObject
    {
        private String interfaceName;
        private String assemblyName;

        [XmlAttribute]
        public String InterfaceName
        {
            get
            {
                return interfaceName;
            }
            set
            {
                interfaceName = value;
            }
        }

        [XmlAttribute]
        public String AssemblyName
        {
            get
            {
                return assemblyName;
            }
            set
            {
                assemblyName = value;
            }
        }
    }
}
