/*
 * Reads manifest.xml from a zip archive and deserializes it as a GexPackageList, returning its
 * package list. A file that is not a zip, or a missing or empty manifest, yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Lanbevel.Support.Logging;

namespace Lanbevel.TS.rcis_ctl
{
	public class GexFileHelper
	{
		public static async Task<List<GexPackage>> ParseManifestAsync(string zipFileName)
		{
			if (!(await ZipHelper.IsZipFileAsync(zipFileName)))
			{
				return null;
			}
			string text = await ZipHelper.ReadTextFileFromZipAsync(zipFileName, "manifest.xml", string.Empty);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(GexPackageList));
			using (TextReader textReader = new StringReader(text))
			{
				// Malformed XML makes Deserialize throw, and nothing here catches it.
				return ((GexPackageList)xmlSerializer.Deserialize(textReader)).Items;
			}
		}
	}
}
