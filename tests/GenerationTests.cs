/*
 * Drives generation end to end: first the example program against a freshly made database, then
 * GenCheck, GenScript and RunCacheScript on a project built by Host. GenCheck must run before
 * GenScript, because it builds the generation list, names the output files and returns how many
 * there are. GenScript writes the script, and RunCacheScript runs it so the files land in the
 * destination. Further tests cover the messages for an empty project, building the syscode file
 * from its folder, copy controls that honour the per-item choice, and key session files that stop
 * unchanged pages from being regenerated.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DORLERO;
using Microsoft.Win32;
using Xunit;

namespace AGPTests
{
	public class GenerationTests
	{
		[Fact]
		public void ExampleLoadsDatabaseAndGeneratesTheApplication()
		{
			string dest = Path.Combine(Host.TempDir(), "app");
			using (Host.Database db = new Host.Database("CREATE TABLE customers (id INT PRIMARY KEY, name VARCHAR(50))",
				"CREATE TABLE orders (id INT AUTO_INCREMENT PRIMARY KEY, customer_id INT, total DECIMAL(10,2))")) {
				// With empty input, any console question the example asks reads end of input
				// instead of waiting.
				Console.SetIn(new StringReader(""));
				StringWriter output = new StringWriter();
				Console.SetOut(output);
				try {
					// Main takes the database name and the destination folder and returns 0 on
					// success.
					Assert.Equal(0, Example.Program.Main(new[] { db.Name, dest }));
				} finally {
					// The finally block puts a real standard output writer back even when Main
					// throws, so later tests do not write into this StringWriter.
					Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
				}
				Assert.Contains("[Saving project]", output.ToString()); // status window
				Assert.Contains("Generated " + Path.Combine(dest, "index.php"), output.ToString()); // node's output
			}
			// The pages list table and field names in the order the database created them.
			Assert.Contains("$tables = [\"customers\", \"orders\"];", File.ReadAllText(Path.Combine(dest, "index.php")));
			Assert.Contains("$fields = [\"id\", \"customer_id\", \"total\"];", File.ReadAllText(Path.Combine(dest, "orderslist.php")));
			Assert.Contains("<phrase id=\"home\" value=\"Home\" />", File.ReadAllText(Path.Combine(dest, "english.xml")));
			Assert.Single(Directory.GetFiles(Path.Combine(dest, "demo"), "{*}.xml")); // project config
			// The project file is saved beside the destination folder, with the destination path
			// plus ".pmp".
			Assert.True(File.Exists(dest + ".pmp"));
		}

		[Fact]
		public void GenCheckBuildsTheGenerationListAndLoadsTheCodeBase()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			agp.Project.Destination = Host.TempDir();
			// With the "prefix" name type, OutputNameExt goes in front of each output file name,
			// so orderslist.php becomes lib_orderslist.php.
			agp.Project.OutputNameType = "prefix";
			agp.Project.OutputNameExt = "lib_";
			Assert.Equal(4, agp.GenCheck()); // index, config, language file, one table page
			Assert.True(agp.Project.ControlList.ItemExist("index"));
			// Language files are listed under "@lang_" followed by the file name.
			Assert.True(agp.Project.ControlList.ItemExist("@lang_english.xml"));
			Assert.Equal("lib_orderslist.php", agp.Project.DB.TableItem("orders").ControlList.Item("list").ItemFn);
			Assert.Equal("lib_index.php", agp.Project.ControlList.Item("index").ItemFn);
			agp.GenScript();
			agp.RunCacheScript(); // node names the files as the generation list does
			// Only three .php files appear, because the config and language files have other
			// extensions.
			Assert.Equal(new[] { "lib_customerslist.php", "lib_index.php", "lib_orderslist.php" },
				Directory.GetFiles(agp.Project.Destination, "*.php").Select(Path.GetFileName).OrderBy(f => f));
			Assert.Equal("en", agp.Project.LanguageIds);
			Assert.True(agp.CodeBaseExist("Server", "Global", "Page_Loading"));
			Assert.StartsWith("// Page Loading event\r\nfunction Page_Loading()", agp.LoadCodeBase("Server", "Global", "Page_Loading"));
		}

		[Fact]
		public void GenerationMistakes()
		{
			AGP agp = Host.NewAGP();
			// With no destination, GenCheck counts nothing and explains why in ProjErr.
			Assert.Equal(0, agp.GenCheck());
			Assert.Equal("Destination folder is empty. Please check.", agp.ProjErr);
			// GenScript without tables returns an empty script and replaces the message.
			Assert.Equal(string.Empty, agp.GenScript());
			Assert.Equal("No tables found in the Database. Generation aborted.", agp.ProjErr);
		}

		[Fact]
		public void CreateSyscodeFileJoinsTheSyscodeFolder()
		{
			string file = Path.Combine(Host.TempDir(), "syscode.js");
			AGP agp = Host.NewAGP();
			// The syscode file is written to the given path, and the call returns true.
			Assert.True(agp.CreateSyscodeFile(file));
			string code = File.ReadAllText(file);
			Assert.Contains("global.GenerateAllFiles = function", code); // plain file as is
			Assert.Contains("global.FieldNames = function() {\r\nlet ewOut = \"\";", code); // function file with prefix
			Assert.Contains("ewOut += TABLE.Fields", code);
			Assert.Contains("return ewOut;", code); // suffix without the user code event
			Assert.DoesNotContain("usercode", code);
		}

		[Fact]
		public void CreateSyscodeFileKeepsEveryContentBlockOfAPlainFile()
		{
			string dir = Host.TempDir(), file = Path.Combine(dir, "syscode.js");
			// A custom syscode folder: syscode.xml lists one plain multiline file with a template
			// block between two ordinary lines, plus empty prefix and suffix files.
			File.WriteAllText(Path.Combine(dir, "syscode.xml"), "<syscode><file value=\"plain.js\" multiline=\"1\"/></syscode>");
			File.WriteAllText(Path.Combine(dir, "plain.js"), "// one\r\n<!--## /* two */ ##-->\r\n// three\r\n");
			File.WriteAllText(Path.Combine(dir, "syscodeprefix.js"), string.Empty);
			File.WriteAllText(Path.Combine(dir, "syscodesuffix.js"), string.Empty);
			const string general = @"Software\PHPMaker\15.0\Settings\General";
			// The folder is found through the "syscode" value in the current user's general
			// settings key; the finally block deletes that value so other tests use the default
			// folder.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(general))
				key.SetValue("syscode", dir);
			try {
				Assert.True(Host.NewAGP().CreateSyscodeFile(file));
			} finally {
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(general))
					key.DeleteValue("syscode");
			}
			string code = File.ReadAllText(file);
			// Text outside the template block survives around it.
			Assert.Contains("// one", code);
			Assert.Contains("// three", code);
		}

		[Fact]
		public void CopyControlFollowsTheUsersChoice()
		{
			string dir = Host.TempDir();
			Directory.CreateDirectory(Path.Combine(dir, "copytest", "images"));
			// A template with a single copy control that takes images/logo.png into an img folder
			// of the destination.
			File.WriteAllText(Path.Combine(dir, "copytest", "control.xml"), "<PHPMaker version=\"15.0\">" +
				"<control id=\"images\" type=\"copy\" tagext=\"png\" ifolder=\"images\" ifiles=\"logo.png\" ofolder=\"img\"/></PHPMaker>");
			File.WriteAllText(Path.Combine(dir, "copytest", "images", "logo.png"), "logo");
			ZipFile.CreateFromDirectory(Path.Combine(dir, "copytest"), Path.Combine(dir, "copytest.zip"));
			// Two console answers are queued, one for each generation pass below.
			AGP agp = Host.NewAGP("Overwrite\nOverwrite");
			Host.AddTables(agp);
			agp.Project.Template = Path.Combine(dir, "copytest.zip");
			// Each pass gets a fresh destination. The list item id joins the control id and its
			// tagext with "|". ItemGen set between GenCheck and GenScript decides whether the file
			// is copied.
			foreach (bool gen in new[] { true, false }) {
				agp.Project.Destination = Host.TempDir();
				agp.GenCheck();
				agp.Project.ControlList.Item("images|png").ItemGen = gen;
				agp.GenScript();
				Assert.Equal(gen, File.Exists(Path.Combine(agp.Project.Destination, "img", "logo.png")));
			}
		}

		[Fact]
		public void FieldPagesCustomFilesAndKeySessionFiles()
		{
			string dir = Host.TempDir(), name = "t" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(dir, name));
			// Four controls of types other, table, field and report, each with a key session. Only
			// home names its own ifile.
			File.WriteAllText(Path.Combine(dir, name, "control.xml"), "<PHPMaker version=\"15.0\">" +
				"<control id=\"home\" type=\"other\" ofile=\"home\" oext=\"php\"><session type=\"key\" value=\"home\" ifile=\"home.php\"/></control>" +
				"<control id=\"list\" type=\"table\" ofile=\"list\" oext=\"php\" ifiles=\"list.php\"><session type=\"key\" value=\"list\"/></control>" +
				"<control id=\"view\" type=\"field\" ofile=\"view\" oext=\"php\" ifiles=\"view.php\"><session type=\"key\" value=\"view\"/></control>" +
				"<control id=\"custom\" type=\"report\" ifiles=\"custom.php\"><session type=\"key\" value=\"custom\"/></control></PHPMaker>");
			// Each page writes its name and the current table, plus the field for view, inside its
			// session block.
			foreach (string f in new[] { "home", "list", "view", "custom" })
				File.WriteAllText(Path.Combine(dir, name, f + ".php"), "<!--##session " + f + "##-->" + f + " <!--##=CurrentTable" + (f == "view" ? " + ' ' + CurrentField" : "") + "##--><!--##/session##-->");
			ZipFile.CreateFromDirectory(Path.Combine(dir, name), Path.Combine(dir, name + ".zip"));
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			// FldGenerate on total makes the field control produce orders_totalview.php, which
			// joins table, field and ofile.
			agp.Project.DB.TableItem("orders").FieldItem("total").FldGenerate = true;
			agp.Project.DB.AddTable("faq"); // a custom file with a short name and header/footer
			AGPTable faq = agp.Project.DB.TableItem("faq");
			faq.TblType = "REPORT";
			faq.TblReportType = "custom";
			faq.IncludeFiles = true;
			faq.TblLoaded = true;
			faq.TblGen = true;
			agp.Project.Template = Path.Combine(dir, name + ".zip");
			agp.Project.Destination = Host.TempDir();
			agp.GenCheck();
			string script = agp.GenScript();
			agp.RunCacheScript();
			Assert.Equal("view orders total", File.ReadAllText(Path.Combine(agp.Project.Destination, "orders_totalview.php")));
			// The custom report page is named after the table alone, with no extension.
			Assert.Equal("custom faq", File.ReadAllText(Path.Combine(agp.Project.Destination, "faq")));

			// The first run generates home. A second run with nothing changed leaves CtrlGen
			// false.
			Assert.True(agp.Project.Controls.First(c => c.CtrlID == "home").CtrlGen);
			agp.GenCheck();
			agp.GenScript();
			Assert.False(agp.Project.Controls.First(c => c.CtrlID == "home").CtrlGen); // cached
			// The session copy of home.php sits in a Script folder two levels above the returned
			// script. Dating it a minute ahead makes it newer, so the next run regenerates home.
			File.SetLastWriteTime(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(script)), "Script", "home.php"), DateTime.Now.AddMinutes(1));
			agp.GenCheck();
			agp.GenScript();
			Assert.True(agp.Project.Controls.First(c => c.CtrlID == "home").CtrlGen); // its key session file changed
		}
	}
}
