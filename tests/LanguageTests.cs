/*
 * Checks translated phrases in a project: saving them to a file and loading them back, keeping
 * them in step as tables, fields and menus are renamed or deleted, and loading menus with their
 * phrases from an XML file or a related project file. AddPhrases gives each test one German phrase
 * at each level (project, table, field and menu) to look up.
 */
using System;
using System.IO;
using DORLERO;
using Xunit;

namespace AGPTests
{
	public class LanguageTests
	{
		/// <summary>
		/// The menu phrase is keyed by the id "1" as a string, which matches the menu the rename
		/// test adds with id 1.
		/// </summary>
		static void AddPhrases(AGP agp)
		{
			agp.Project.ProjectPhrases.Add(new AGPLanguage.AGProjectPhrase { LanguageId = "de", ProjectAttribute = "ProjName", Phrase = "Laden" });
			agp.Project.TablePhrases.Add(new AGPLanguage.AGTablePhrase { LanguageId = "de", TableName = "orders", TableAttribute = "TblCaption", Phrase = "Bestellungen" });
			agp.Project.FieldPhrases.Add(new AGPLanguage.AGFieldPhrase { LanguageId = "de", TableName = "orders", FieldName = "total", FieldAttribute = "FldCaption", Phrase = "Summe" });
			agp.Project.Language.SetMenuPhrase("de", "1", "MenuText", "Start");
		}

		[Fact]
		public void SaveAndLoadLanguagePhrases()
		{
			string file = Path.Combine(Host.TempDir(), "phrases.xml");
			AGP agp = Host.NewAGP();
			AddPhrases(agp);
			Assert.True(agp.SaveLanguagePhrasesToFile(file));
			// A second AGP with a new project, so the lookups below only see what the file loads.
			agp = Host.NewAGP();
			Assert.True(agp.LoadLanguagePhrasesFromFile(file));
			AGPLanguage lang = agp.Project.Language;
			Assert.Equal("Laden", lang.GetProjectPhrase("de", "ProjName"));
			Assert.Equal("Bestellungen", lang.GetTablePhrase("de", "orders", "TblCaption"));
			Assert.Equal("Summe", lang.GetFieldPhrase("de", "orders", "total", "FldCaption"));
			Assert.Equal("Start", lang.GetMenuPhrase("de", "1", "MenuText"));
			// A language with no phrase gives an empty string, not null.
			Assert.Equal(string.Empty, lang.GetFieldPhrase("en", "orders", "total", "FldCaption"));
			Assert.False(agp.LoadLanguagePhrasesFromFile(Path.Combine(Host.TempDir(), "missing.xml")));
		}

		[Fact]
		public void RenamesAndDeletesKeepPhrasesInStep()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			AddPhrases(agp);
			agp.MenuList.AddMenu(1, "Home", -1, false, "", "", 0, "", "index.php", true);
			AGPLanguage lang = agp.Project.Language;
			// Renaming the table moves its table and field phrases to the new name.
			agp.Project.DB.ChangeTable("orders", "sales");
			Assert.Equal("Bestellungen", lang.GetTablePhrase("de", "sales", "TblCaption"));
			Assert.Equal("Summe", lang.GetFieldPhrase("de", "sales", "total", "FldCaption"));
			AGPTable sales = agp.Project.DB.TableItem("sales");
			sales.ChangeField("total", "amount");
			Assert.Equal("Summe", lang.GetFieldPhrase("de", "sales", "amount", "FldCaption"));
			// Each delete removes the phrases of what it deletes, and UnLoadDB clears the project
			// phrases.
			sales.DeleteField("amount");
			Assert.Empty(agp.Project.FieldPhrases);
			agp.Project.DB.DeleteTable("sales");
			Assert.Empty(agp.Project.TablePhrases);
			agp.MenuList.DeleteMenu(1);
			Assert.Empty(agp.Project.MenuPhrases);
			agp.UnLoadDB();
			Assert.Empty(agp.Project.ProjectPhrases);
		}

		[Fact]
		public void LoadMenuFromXmlAddsMenusAndPhrases()
		{
			string file = Path.Combine(Host.TempDir(), "menu.xml");
			File.WriteAllText(file, "<Menus><Menu MenuID=\"10001\" MenuText=\"Sales\" MenuParentID=\"-1\" MenuSource=\"{R1}\" MenuUrl=\"sales\" MenuShow=\"1\"/>" +
				"<MenuPhrase LanguageId=\"de\" MenuId=\"10001\" MenuAttribute=\"MenuText\" Phrase=\"Umsatz\"/></Menus>");
			AGP agp = Host.NewAGP();
			agp.MenuList.AddMenu(10001, "Home", -1, false, "", "", 0, "", "index.php", true); // id taken: the menu gets another one
			Assert.True(agp.LoadMenuFromXml(file));
			// The loaded menu is found by its source and url, because its id is not known in
			// advance.
			AGPMenu menu = agp.MenuList.GetItemByTableName("{R1}", "sales");
			Assert.Equal("Sales", menu.MenuText);
			// The existing Home menu and the loaded one.
			Assert.Equal(2, agp.MenuList.Count());
			// The phrase follows the menu to its new id.
			Assert.Equal("Umsatz", agp.Project.Language.GetMenuPhrase("de", menu.MenuId.ToString(), "MenuText"));
		}

		[Fact]
		public void LoadMenuFromRelatedProject()
		{
			string file = Path.Combine(Host.TempDir(), "reports.prp");
			AGP agp = Host.NewAGP();
			// The file names this project's template, so loading the template succeeds.
			File.WriteAllText(file, "<Project Product=\"PHPReportMaker\" Version=\"12.0.0\" ProjID=\"{R1}\" Template=\"" + agp.Project.Template + "\"><Database/>" +
				"<Menu MenuID=\"1\" MenuText=\"Sales\" MenuParentID=\"-1\" MenuUrl=\"sales.php\" MenuCustomUrl=\"1\" MenuShow=\"1\"/>" +
				"<MenuPhrase LanguageId=\"de\" MenuId=\"1\" MenuAttribute=\"MenuText\" Phrase=\"Umsatz\"/></Project>");
			Assert.True(agp.LoadMenuFromProj(file), agp.ProjErr);
			// The related project's menu 1 is looked up under id 10001, with that project's id as
			// its source.
			AGPMenu menu = agp.MenuList.GetItemByID(10001);
			Assert.Equal("{R1}", menu.MenuSource);
			Assert.Equal("Umsatz", agp.Project.Language.GetMenuPhrase("de", "10001", "MenuText"));
			Assert.Equal(file, agp.Project.AppRelatedProject);
			Assert.Contains("AppCompat=\"1\"", File.ReadAllText(file)); // the related project is told about this one
			// The first control is kept so the failed load below can be shown to leave this
			// project's controls untouched.
			AGPControl control = agp.Project.Controls[0];
			agp.Project.Template = string.Empty; // this project's template is gone
			Assert.False(agp.LoadMenuFromProj(file));
			Assert.Equal("Load template file failed. ", agp.ProjErr);
			Assert.Same(control, agp.Project.Controls[0]); // this project's controls are not the related project's
			// A file whose Product is not the expected one is refused, and ProjErr names the
			// product it found.
			File.WriteAllText(file, "<Project Product=\"PHPMaker\"><Menu MenuID=\"1\"/></Project>");
			Assert.False(agp.LoadMenuFromProj(file));
			Assert.Equal("Incorrect product name 'PHPMaker' for project file", agp.ProjErr);
		}
	}
}
