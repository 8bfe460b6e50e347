/*
 * Holds one selection rule read from XML attributes: an item index, a byte value and a match flag
 * that defaults to true. Clone copies every field into a new instance.
 */
using System;
using System.Xml.Serialization;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class SelectionDefinition : ISelectionDefinition, ICloneable
    {
        private byte value;
        private int item;
        private bool match;

        public SelectionDefinition()
        {
            value = 0;
            item = 0;
            // Match starts as true, so a rule whose XML omits the attribute keeps it true, while
            // Item and Value default to zero.
            match = true;
        }

        [XmlAttribute]
        public int Item { get { return item; } set { item = value; } }

        [XmlAttribute]
        public byte Value { get { return value; } set { this.value = value; } }

        [XmlAttribute]
        public bool Match { get { return match; } set { match = value; } }

        public object Clone()
        {
            SelectionDefinition sd = new SelectionDefinition();
            sd.item = this.item;
            sd.value = this.value;
            sd.match = this.match;
            return sd;
        }
    }
}
