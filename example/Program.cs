// Example host: does the part of the product's installer and of the host desktop program (which is not rebuilt).
// Usage: Example.exe <MariaDB database> [destination folder]; server from AGP_DB_HOST, AGP_DB_PORT, AGP_DB_USER, AGP_DB_PASSWORD.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using DORLERO;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// An unset variable yields the given default, so Main falls back to a local server with
		/// default credentials when nothing is exported.
		/// </summary>
		public static string Setting(string name, string value)
		{
			return Environment.GetEnvironmentVariable(name) ?? value;
		}

		// The installer's part: registry settings pointing at the stand-in install folder, the template zipped
		public static void Install()
		{
			string installPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install");
			string templateFolder = Path.Combine(installPath, "template");
			string template = templateFolder + ".zip";
			// install\template must exist and hold at least one file: GetFiles throws on a missing
			// folder and Max throws on an empty sequence.
			DateTime newest = Directory.GetFiles(templateFolder, "*", SearchOption.AllDirectories).Max(f => File.GetLastWriteTime(f));
			// The zip is rebuilt only when missing or older than the newest template file; for
			// example, a zip written at 10:00 with a template file changed at 10:05 is recreated.
			// Delete comes first because CreateFromDirectory throws if the zip already exists.
			if (!File.Exists(template) || File.GetLastWriteTime(template) < newest) {
				File.Delete(template);
				ZipFile.CreateFromDirectory(templateFolder, template);
			}
			FileVersionInfo ver = FileVersionInfo.GetVersionInfo(typeof(AGP).Assembly.Location);
			// The key uses only the major and minor file version of the assembly holding AGP, so
			// builds differing only in later parts share one settings key.
			string settings = @"Software\PHPMaker\" + ver.FileMajorPart + "." + ver.FileMinorPart + @"\Settings\";
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings + "General"))
				key.SetValue("InstallPath", installPath);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings + "Project")) {
				key.SetValue("Template", template);
				key.SetValue("DefaultLanguageFile", "english.xml");
			}
		}

		public static int Main(string[] args)
		{
			// Exit code 2 marks a usage error, apart from 1 for a project error.
			if (args.Length < 1) {
				Console.WriteLine("Usage: Example.exe <database> [destination folder]");
				return 2;
			}
			// Made absolute because the project file name is built by appending .pmp to it, e.g.
			// C:\out\site gives C:\out\site.pmp beside the folder.
			string dest = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "agp-example"));
			// Runs first so the registry settings and template zip exist before any AGP call.
			Install();
			AGP agp = new AGP();
			agp.AddProj("demo");
			agp.LoadDB(args[0], "MySQL", "", "", false, "", "", Setting("AGP_DB_HOST", "127.0.0.1"), Setting("AGP_DB_PORT", "3306"),
				Setting("AGP_DB_USER", "agp"), Setting("AGP_DB_PASSWORD", "agp"), "", "", "", "");
			Console.WriteLine("LoadDB: " + agp.ProjErr + " (" + agp.Project.DB.TableCount + " tables)");
			agp.Project.Destination = dest;
			agp.Save(dest + ".pmp");
			Console.WriteLine("Save " + dest + ".pmp: " + agp.ProjErr);
			int count = agp.GenCheck();
			Console.WriteLine("GenCheck: " + count + " " + agp.ProjErr);
			string script = agp.GenScript();
			Console.WriteLine("GenScript " + script + ": " + agp.ProjErr);
			agp.RunCacheScript();
			Console.WriteLine("RunCacheScript: " + agp.ProjErr);
			// The exit status reflects ProjErr as left by RunCacheScript, the last call.
			return string.IsNullOrEmpty(agp.ProjErr) ? 0 : 1;
		}
	}
}
