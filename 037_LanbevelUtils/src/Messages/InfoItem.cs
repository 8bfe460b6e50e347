/*
 * Pairs a tag with its info string so that AdapterMessage can serialise its info dictionary as an
 * XML array; the parameterless constructor and public setters let XmlSerializer rebuild instances.
 */
using System;

namespace Lanbevel.Utils.Messages
{
    [Serializable]
    public class InfoItem
    {
        private string tag;

        private string info;

        public InfoItem()
        { }

        public InfoItem(string tag, string info)
        {
            Tag = tag;
            Info = info;
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public string Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }
    }
}
