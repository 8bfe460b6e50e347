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
        /// Writes the element with all its set values and nested elements to an XML string.
        /// </summary>
        public static string ToXml(BaseConfigurationElement element)
        {
            using (var text = new StringWriter())
            {
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    element.SerializeToXmlElement(writer, XmlElementName);
                }
                return text.ToString();
            }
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
