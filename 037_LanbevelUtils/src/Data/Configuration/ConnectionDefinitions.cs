/*
 * Wraps the array of connection definitions produced by ConnectionSectionHandler and lets callers
 * find one by name.
 */
using System;
using System.Xml.Serialization;

namespace Lanbevel.Utils.Data.Configuration
{
    [Serializable]
    [XmlRoot("ConnectionDefinitions")]
    public class ConnectionDefinitions
    {
        [XmlArray("definitions")]
        public ConnectionDefinition[] Definitions { get; set; }

        /// <summary>
        /// Linear scan returning the first entry whose Name equals defName by ordinal comparison.
        /// Returns null when nothing matches or Definitions is null.
        /// </summary>
        public ConnectionDefinition GetDefinition(string defName)
        {
            if (Definitions != null)
            {
                foreach (ConnectionDefinition def in Definitions)
                {
                    if (def.Name == defName)
                    {
                        return def;
                    }
                }
            }
            return null;
        }
    }
}
