/*
 * Checks that a project written by Save, SaveToJsonFile or versioned saves can be read back. Each
 * test builds a project with Host.NewAGP and Host.AddTables, changes it, and writes it to a
 * temporary folder. It then checks the reloaded object, the JSON text or the files on disk.
 * NewFullProject builds one project with tables, extension attributes at every level, a
 * master/detail, a custom script, a menu item and its phrase, so one save and load covers them
 * all. The versioning test changes a registry setting and restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using DORLERO;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AGPTests
{
	public class ProjectFileTests
	{
		// A project with tables, an extension with attributes at each level, a master/detail, a custom script, a menu and a phrase
		static AGP NewFullProject()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			Assert.True(agp.AddExtension("CAPTCHA", "", "captcha.xml"));
			agp.SetExtProjAtt("CAPTCHA", "UseReCaptcha", true);
			agp.SetExtDbAtt("CAPTCHA", "Length", "8");
			agp.SetExtTblAtt("CAPTCHA", "orders", "UseCaptcha", false);
			agp.SetExtFldAtt("CAPTCHA", "orders", "total", "Hint", "Amount");
			agp.AddMasterDetail("customers", "orders");
			agp.AddMasterDetailRelation("customers", "orders", "id", "customer_id");
			agp.AddCustomScript("Server", "Table", "Page_Load", "list", "orders", "", "load();");
			agp.MenuList.AddMenu(100, "Start", -1, false, "", "", 0, "", "start.php", true);
			agp.Project.Language.SetMenuPhrase("en", "100", "MenuText", "Beginning");
			return agp;
		}

		[Fact]
		public void SaveThenLoadInFreshAGPRestoresEverything()
		{
			string file = Path.Combine(Host.TempDir(), "shop.pmp");
			AGP agp = NewFullProject();
			// 4294967295 does not fit in a 32-bit signed int, so reading the same value back shows
			// the field size was not cut down on its way through the file.
			agp.Project.DB.TableItem("customers").FieldItem("name").FldSize = 4294967295; // a long text column
			agp.Save(file);
			Assert.True(string.IsNullOrEmpty(agp.ProjErr));
			Assert.False(agp.IsDirty());

			// A new AGP instance is used so that nothing held by the saved object can show up in
			// the values checked after Load.
			agp = Host.NewAGP();
			agp.Load(file, false);
			Assert.True(string.IsNullOrEmpty(agp.ProjErr));
			Assert.Equal(4294967295, agp.Project.DB.TableItem("customers").FieldItem("name").FldSize);
			// Relies on Host.AddTables putting customer_id at position 2 of orders.
			Assert.Equal("customer_id", agp.Project.DB.TableItem("orders").FieldItem(2).FldName);
			Assert.Equal(true, agp.GetExtProjAtt("CAPTCHA", "UseReCaptcha"));
			Assert.Equal("aftershock", agp.GetExtProjAtt("CAPTCHA", "Font")); // default from the extension XML
			Assert.Equal(8, agp.GetExtDbAtt("CAPTCHA", "Length"));
			Assert.Equal(false, agp.GetExtTblAtt("CAPTCHA", "orders", "UseCaptcha"));
			Assert.Equal("Amount", agp.GetExtFldAtt("CAPTCHA", "orders", "total", "Hint"));
			Assert.True(agp.Extensions.Item("CAPTCHA").Enabled);
			Assert.Equal("customer_id", agp.Project.MasterDetailItem("customers", "orders").DetailField(1));
			Assert.Equal("load();", agp.GetCustomScript("Server", "Table", "Page_Load", "list", "orders", ""));
			Assert.Equal("start.php", agp.MenuList.GetItemByID(100).MenuUrl);
			Assert.Equal("Beginning", agp.Project.Language.GetMenuPhrase("en", "100", "MenuText"));
			Assert.True(agp.MenuList.MenuHasTable("", "orders")); // menus synchronized with the loaded tables
		}

		[Fact]
		public void SaveValidatesLookupParentLevels()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			AGPField fld = agp.Project.DB.TableItem("orders").FieldItem("customer_id");
			fld.FldTagLnkTbl = "customers";
			fld.FldTagLnkFld = "id";
			fld.FldTagLnkDisplay = "name";
			// total is a field of orders that exists, while missing names none, so Save is
			// expected to keep the first level and blank both settings of the fourth.
			fld.FldParentSelect = "total";
			fld.FldSelectFilterFld = "name";
			fld.FldParentSelect4 = "missing";
			fld.FldSelectFilterFld4 = "name";
			agp.Save(Path.Combine(Host.TempDir(), "lookup.pmp"));
			Assert.Equal("total", fld.FldParentSelect); // valid level kept
			Assert.Equal(string.Empty, fld.FldParentSelect4); // invalid level 4 cleared
			Assert.Equal(string.Empty, fld.FldSelectFilterFld4);
		}

		[Fact]
		public void SaveToJsonFileWritesWhatGenerationReads()
		{
			string file = Path.Combine(Host.TempDir(), "shop.json");
			NewFullProject().SaveToJsonFile(file);
			JObject json = JObject.Parse(File.ReadAllText(file));
			// Index 1 relies on AddTables creating customers before orders; booleans are written
			// as the string "1", as the UseReCaptcha check below shows.
			Assert.Equal("orders", (string)json["DB"]["Tables"][1]["TblName"]);
			Assert.Equal("customer_id", (string)json["MasterDetails"][0]["Relations"][0]["DetailField"]);
			JToken ext = json["Extensions"][0];
			Assert.Equal("CAPTCHA", (string)ext["Name"]);
			Assert.Equal("1", (string)ext["PROJ"]["Properties"].First(p => (string)p["Id"] == "UseReCaptcha")["Value"]);
			// Field-level extension attributes sit under the extension's own PROJ, DB, Tables and
			// Fields tree, and are looked up by name here rather than by position.
			Assert.Equal("Amount", (string)ext["PROJ"]["DB"]["Tables"].First(t => (string)t["TblName"] == "orders")["Fields"].First(f => (string)f["FldName"] == "total")["Properties"][0]["Value"]);
		}

		[Fact]
		public void LoadConvertsOtherFileTypesAndOlderVersions()
		{
			string dir = Host.TempDir();
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			agp.Save(Path.Combine(dir, "shop.xml"));
			agp = Host.NewAGP();
			agp.Load(Path.Combine(dir, "shop.xml"), false);
			Assert.True(string.IsNullOrEmpty(agp.ProjErr));
			// Loading a file of another type or an older version is expected to write a converted
			// copy, named after the source with the current version appended.
			Assert.True(File.Exists(Path.Combine(dir, "shop_15_0_0.pmp")));
			Assert.Equal(2, agp.Project.DB.TableCount);

			string old = Path.Combine(dir, "old.pmp");
			// Only the version attribute is changed, so the older file differs from the current
			// one in nothing but the version it claims.
			File.WriteAllText(old, File.ReadAllText(Path.Combine(dir, "shop.xml")).Replace("Version=\"15.0.0\"", "Version=\"14.0.0\""));
			agp = Host.NewAGP();
			agp.Load(old, false);
			Assert.True(string.IsNullOrEmpty(agp.ProjErr));
			Assert.True(File.Exists(Path.Combine(dir, "old_15_0_0.pmp")));
			Assert.Equal("15.0.0", agp.Project.Version);
		}

		[Fact]
		public void ProjectVersioningCommitsListsAndResets()
		{
			const string general = @"Software\PHPMaker\15.0\Settings\General";
			// The registry switch is set before any AGP is created and removed in finally, so
			// later tests run without versioning.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(general))
				key.SetValue("UseProjectVersioning", "1");
			try {
				string file = Path.Combine(Host.TempDir(), "shop.pmp");
				AGP agp = Host.NewAGP();
				Host.AddTables(agp);
				agp.Save(file); // versions within a second
				foreach (string table in new[] { "extra", "extra2", "extra3" }) {
					agp.Project.DB.AddTable(table);
					agp.Save(file);
				}
				// Four saves give four commits, under the limit of 10. CommitItem(4) is then
				// expected to be the first save, made before any extra table, so resetting to it
				// must leave no extra table in the file.
				Assert.Equal(4, agp.GetProjectCommits(file, 10));
				string first = agp.Project.CommitItem(4).CommitId;
				Assert.True(agp.ResetProjectToCommit(file, first));
				Assert.DoesNotContain("extra", File.ReadAllText(file));
			} finally {
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(general))
					key.DeleteValue("UseProjectVersioning");
			}
		}
	}
}
