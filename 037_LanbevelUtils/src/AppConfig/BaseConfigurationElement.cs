using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Xml;

namespace Lanbevel.Utils.AppConfig
{
    /// <summary>
    /// Configuration element that reports property changes and can be written to and read from an
    /// XML string (used to hand a connection element over WCF).
    /// </summary>
    public abstract class BaseConfigurationElement : ConfigurationElement, INotifyPropertyChanged
    {
        private const string XmlElementName = "Element";

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Writes the element with all its values and nested elements to an XML string (written
        /// here from the element information, as the configuration system serializes only while
        /// saving a configuration file on Mono).
        /// </summary>
        public static string ToXml(BaseConfigurationElement element)
        {
            using (var text = new StringWriter())
            {
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    Write(writer, XmlElementName, element);
                }
                return text.ToString();
            }
        }

        private static void Write(XmlWriter writer, string name, ConfigurationElement element)
        {
            writer.WriteStartElement(name);
            var children = new List<PropertyInformation>();
            foreach (PropertyInformation property in element.ElementInformation.Properties)
            {
                if (property.Value is ConfigurationElement)
                    children.Add(property);
                else if (property.Value != null)
                    writer.WriteAttributeString(property.Name, property.Converter.ConvertToInvariantString(property.Value));
            }
            foreach (var child in children)
                Write(writer, child.Name, (ConfigurationElement)child.Value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates an element of type T from an XML string written by <see cref="ToXml"/>.
        /// </summary>
        public static T FromXml<T>(string xml) where T : BaseConfigurationElement, new()
        {
            var element = new T();
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                element.DeserializeElement(reader, false);
            }
            return element;
        }
    }
}
