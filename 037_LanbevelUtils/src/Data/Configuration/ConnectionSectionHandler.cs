/*
 * Reads a configuration section into a ConnectionDefinitions. The configuration system calls
 * Create, and GetConnections picks each connection element that has both a name and a type
 * attribute. CreateConnectionDefinition then gathers that element's property children into the
 * definition's bag. Unlike ConnectionDefinition's XmlSerializer layout, name and type are read
 * here as attributes.
 */
using log4net;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace Lanbevel.Utils.Data.Configuration
{
    public sealed class ConnectionSectionHandler : IConfigurationSectionHandler
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConnectionSectionHandler));

        #endregion

        #region Constants

        /// <summary>
        /// An XPath starting with // searches from the document root, so connection elements
        /// anywhere in the owning document match, not only those inside section.
        /// </summary>
        private static readonly string ConnectionPath = "//connection";

        #endregion

        #region IConfigurationSectionHandler Members

        /// <summary>
        /// parent and configContext are not consulted; the result is the object
        /// ConfigurationManager.GetSection returns for this section.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            return GetConnections(section);
        }

        #endregion

        #region Static Methods

        private static ConnectionDefinitions GetConnections(XmlNode section)
        {
            var connections = new List<ConnectionDefinition>();
            XmlNodeList connNodeList = section.SelectNodes(ConnectionPath);
            foreach (XmlNode node in connNodeList)
            {
                ConnectionDefinition definition = null;
                if (node is XmlElement)
                {
                    var connectionElement = (XmlElement)node;
                    string defName = connectionElement.GetAttribute("name");
                    string defType = connectionElement.GetAttribute("type");

                    // GetAttribute returns an empty string for a missing attribute, so an element
                    // lacking either one is logged and skipped rather than added.
                    if (defName.Length > 0 && defType.Length > 0)
                    {
                        definition = CreateConnectionDefinition(defName, defType, connectionElement);
                    }
                }

                if (definition == null)
                {
                    Logger.ErrorFormat("Could not create connection definition for node: {0}", node);
                    continue;
                }
                connections.Add(definition);
            }
            return new ConnectionDefinitions { Definitions = connections.ToArray() };
        }

        private static ConnectionDefinition CreateConnectionDefinition(string nameAttr, string typeAttr, XmlElement connElem)
        {

            var properties = new Dictionary<string, object>();

            // GetElementsByTagName matches descendants at any depth. A missing name or value
            // attribute becomes an empty string. A repeated name throws ArgumentException from
            // Add, which aborts the whole section.
            XmlNodeList propElemCollection = connElem.GetElementsByTagName("property");
            foreach (XmlNode node in propElemCollection)
            {
                if (node is XmlElement)
                {
                    var propElem = (XmlElement)node;
                    string propName = propElem.GetAttribute("name");
                    string propValue = propElem.GetAttribute("value");
                    properties.Add(propName, propValue);
                }
            }
            return new ConnectionDefinition(nameAttr, typeAttr, properties);
        }
        #endregion
    }
}
