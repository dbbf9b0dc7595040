// Stand-in for the maker's project file converter (ewconvert): writes a copy of the project file for this product
// and version beside the original (<name>_<version>.<project extension>) and returns its path.
using System.IO;
using System.Xml;

namespace ewconvert.EWConverter
{
	public class Converter
	{
		public string ConvertProject(string ProjFile, string ProductCode, string FullVersion)
		{
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.XmlResolver = null;
			xmldoc.Load(ProjFile);
			xmldoc.DocumentElement.SetAttribute("Version", FullVersion);
			string ext = (ProductCode == "PHP") ? "pmp" : ProductCode.ToLowerInvariant(); // PHPMaker project
			string newFile = Path.Combine(Path.GetDirectoryName(ProjFile), Path.GetFileNameWithoutExtension(ProjFile) + "_" + FullVersion.Replace('.', '_') + "." + ext);
			xmldoc.Save(newFile);
			return newFile;
		}
	}
}
