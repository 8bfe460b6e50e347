/*
 * Holds one package entry of the manifest; each property maps to a lowercase child element of a
 * package element.
 */
using System.Xml.Serialization;

namespace Lanbevel.TS.rcis_ctl
{
	public class GexPackage
	{
		[XmlElement("file")]
		public string File { get; set; }

		[XmlElement("name")]
		public string Name { get; set; }

		[XmlElement("version")]
		public string Version { get; set; }

		[XmlElement("description")]
		public string Description { get; set; }

		[XmlElement("hash")]
		public string Hash { get; set; }
	}
}
