using System;
using System.Collections.Generic;
using System.IO;
using DORLERO;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AGPTests
{
	// The host's part for the tests: the example's installer settings, then a new AGP with a new project
	public static class Host
	{
		// The host keeps its AGP objects: a dropped one clears the shared project when it is finalized
		static List<AGP> Created = new List<AGP>();

		/// <summary>
		/// The static constructor runs Install once, before any test makes an AGP.
		/// </summary>
		static Host()
		{
			Example.Program.Install();
		}

		// Answers the console questions (one per line) of the stand-in status/mapping windows
		public static AGP NewAGP(string answers = "")
		{
			Console.SetIn(new StringReader(answers));
			GC.Collect(); // a dropped AGP (e.g. the example's) clears the project when finalized: let that happen first
			GC.WaitForPendingFinalizers();
			AGP agp = new AGP();
			Created.Add(agp);
			agp.AddProj("test");
			return agp;
		}

		// A project database built through the project's own methods: customers(id, name), orders(id, customer_id, total)
		public static void AddTables(AGP agp)
		{
			agp.Project.DB.DBName = "shop";
			agp.Project.DB.DBType = "MySQL";
			// Each entry is "table,field,...": the first name is the table and the rest are its
			// fields.
			foreach (string t in new[] { "customers,id,name", "orders,id,customer_id,total" }) {
				string[] names = t.Split(',');
				agp.Project.DB.AddTable(names[0]);
				AGPTable tbl = agp.Project.DB.TableItem(names[0]);
				tbl.TblType = "TABLE";
				tbl.TblLoaded = true;
				tbl.TblGen = true;
				for (int i = 1; i < names.Length; i++) {
					tbl.AddField(names[i]);
					tbl.FieldItem(names[i]).FldType = 3;
				}
				tbl.TblKey = "id";
				tbl.LoadTableDefault();
			}
		}

		// MariaDB server settings as the example reads them
		public static readonly string DbHost = Example.Program.Setting("AGP_DB_HOST", "127.0.0.1"), DbPort = Example.Program.Setting("AGP_DB_PORT", "3306"),
			DbUser = Example.Program.Setting("AGP_DB_USER", "agp"), DbPwd = Example.Program.Setting("AGP_DB_PASSWORD", "agp");

		// A fresh MariaDB database made by the given SQL, dropped on Dispose
		public sealed class Database : IDisposable
		{
			public readonly string Name = "agp_" + Guid.NewGuid().ToString("N");

			public Database(params string[] sql)
			{
				// The connection names no database here because the new one does not exist yet.
				// Dispose drops it the same way.
				Run("", "CREATE DATABASE `" + Name + "`");
				Execute(sql);
			}

			public void Execute(params string[] sql)
			{
				Run(Name, sql);
			}

			static void Run(string db, params string[] sql)
			{
				// The port setting is parsed as a number; a non-numeric setting throws here.
				MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder { Server = DbHost, Port = uint.Parse(DbPort), UserID = DbUser, Password = DbPwd, Database = db };
				using (MySqlConnection conn = new MySqlConnection(csb.ConnectionString)) {
					conn.Open();
					foreach (string s in sql)
						using (MySqlCommand cmd = new MySqlCommand(s, conn))
							cmd.ExecuteNonQuery();
				}
			}

			public void Dispose()
			{
				Run("", "DROP DATABASE IF EXISTS `" + Name + "`");
			}
		}

		public static string TempDir()
		{
			// Every call makes its own subfolder, and Host never deletes any of them.
			string dir = Path.Combine(Path.GetTempPath(), "agptests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
