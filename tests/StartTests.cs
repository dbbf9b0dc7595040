/*
 * Tests a freshly created AGP: its product, version, template, install path and the folders under
 * the user's documents. It also covers creating and deleting a project, typed and dynamic
 * properties, saved defaults and search operators by field type. Registry values a test writes
 * under the current user are removed in finally.
 */
using System;
using System.IO;
using DORLERO;
using Microsoft.Win32;
using Xunit;

namespace AGPTests
{
	public class StartTests
	{
		/// <summary>
		/// Root key of the settings the tests read and write under HKCU; General and Project sit
		/// beneath it.
		/// </summary>
		const string Settings = @"Software\PHPMaker\15.0\Settings";

		[Fact]
		public void NewAGPSetsUpProductProjectAndFolders()
		{
			AGP agp = Host.NewAGP();
			Assert.Equal("PHPMaker", agp.Project.Product);
			Assert.Equal("15.0.0", agp.Project.Version);
			Assert.EndsWith("template.zip", agp.Project.Template); // default from Settings\Project
			Assert.NotEmpty(agp.ReadRegValue("HKCU", Settings + @"\General", "InstallPath"));
			string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PHPMaker");
			Assert.True(Directory.Exists(Path.Combine(root, "Backup")));
			Assert.True(Directory.Exists(Path.Combine(root, "Report")));
		}

		[Fact]
		public void AddAndDeleteProject()
		{
			AGP agp = Host.NewAGP();
			Assert.Equal("test", agp.Project.ProjName);
			Assert.Equal(0, agp.DBCnt);
			// An empty project has no tables and is not initialized. Once a name and type are set
			// and a table is added, the count rises to 1 and the project is marked initialized and
			// changed.
			Assert.False(agp.ProjInit);
			agp.Project.DB.DBName = "db";
			agp.Project.DB.DBType = "MySQL";
			agp.Project.DB.AddTable("t1");
			Assert.Equal(1, agp.DBCnt);
			Assert.True(agp.ProjInit);
			Assert.True(agp.IsDirty());
			// DeleteProj empties both the tables and the project name.
			agp.DeleteProj();
			Assert.Equal(0, agp.DBCnt);
			Assert.Equal(string.Empty, agp.Project.ProjName);
		}

		[Fact]
		public void SetAndGetRealAndDynamicProperties()
		{
			AGP agp = Host.NewAGP();
			Assert.True(agp.SetV("MultiLanguage", true));
			Assert.Equal(true, agp.GetV("MultiLanguage"));
			// PagerStyle is a real property whose type rejects this string, so SetV returns false
			// instead of storing it.
			Assert.False(agp.SetV("PagerStyle", "not a number")); // type error
			Assert.True(agp.SetV("MyOption", true)); // dynamic, stored as "1"
			Assert.Equal("1", agp.GetV("MyOption"));
			// Unknown names read back as an empty string rather than failing.
			Assert.Equal(string.Empty, agp.GetV("NoSuchOption"));
		}

		[Fact]
		public void SaveDefaultThenLoadDefaultInNewProject()
		{
			// A registry default of localhost is set first, so the test can show that the value
			// saved by SaveDefault is what the next project picks up.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Settings + @"\Project"))
				key.SetValue("SmtpServer", "localhost");
			try {
				AGP agp = Host.NewAGP();
				agp.Project.SmtpServer = "mail.example.test";
				agp.SaveDefault();
				agp.AddProj("other");
				Assert.Equal("mail.example.test", agp.Project.SmtpServer);
			} finally {
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Settings + @"\Project"))
					key.DeleteValue("SmtpServer");
			}
		}

		[Fact]
		public void SearchOperatorsDependOnFieldType()
		{
			AGP agp = Host.NewAGP();
			string text = agp.FldSrchOprs(200); // adVarChar
			// Operator lists are one CRLF-separated string starting with USER SELECT, = and <>.
			// Text types add STARTS WITH, integers add BETWEEN without LIKE, and booleans get only
			// those first three.
			Assert.StartsWith("USER SELECT\r\n=\r\n<>", text);
			Assert.Contains("STARTS WITH", text);
			Assert.DoesNotContain("LIKE", agp.FldSrchOprs(3)); // adInteger
			Assert.Contains("BETWEEN", agp.FldSrchOprs(3));
			Assert.Equal("USER SELECT\r\n=\r\n<>", agp.FldSrchOprs(11)); // adBoolean
		}
	}
}
