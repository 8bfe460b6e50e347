/*
 * A text tagged with a language, serialized as an attribute plus the element's text content.
 */
using System.Xml.Serialization;

namespace Lanbevel.IcxMessageStorage
{
    public class Translation
    {
        [XmlAttribute]
        public string Lang { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
