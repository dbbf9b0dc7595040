// Stand-in for the maker's ewUtils.Unzip COM server: extracts a zip file (System.IO.Compression).
using System.IO;
using System.IO.Compression;

namespace ewUtils
{
	public interface Unzip
	{
		string ZipName { get; set; }
		bool RetainAttributes { get; set; }
		bool RecreateDirs { get; set; }
		int OverwriteMode { get; set; }
		string DestDir { get; set; }
		void Unzip();
	}

	public class UnzipClass : Unzip
	{
		public string ZipName { get; set; }
		public bool RetainAttributes { get; set; }
		public bool RecreateDirs { get; set; }
		public int OverwriteMode { get; set; } // 0: keep existing files
		public string DestDir { get; set; }

		public void Unzip()
		{
			using (ZipArchive zip = ZipFile.OpenRead(ZipName)) {
				foreach (ZipArchiveEntry entry in zip.Entries) {
					string file = Path.Combine(DestDir, RecreateDirs ? entry.FullName : entry.Name);
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					if (entry.Name.Length > 0 && (OverwriteMode != 0 || !File.Exists(file))) {
						entry.ExtractToFile(file, true);
						if (RetainAttributes)
							File.SetLastWriteTime(file, entry.LastWriteTime.DateTime);
					}
				}
			}
		}
	}
}
