/*
 * Root element of manifest.xml; each package child becomes one GexPackage in Items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lanbevel.TS.rcis_ctl
{
	[XmlRoot("root")]
	public class GexPackageList
	{
		public GexPackageList()
		{
			Items = new List<GexPackage>();
		}

		[XmlElement("package")]
		public List<GexPackage> Items { get; set; }
	}
}
