/*
 * One decode-string placeholder, stored as XML attributes: its name, the literal text it takes up,
 * and its position.
 */
using System.Xml.Serialization;

namespace Lanbevel.IcxMessageStorage
{
    public class Parameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string PlaceHolder { get; set; }

        [XmlAttribute]
        public int Order { get; set; }
    }
}
