/*
 * Integration tests that create a new database per test with Host.Database, load it into an AGP
 * project through the shared helpers, and check how loading, custom views, custom fields, reports,
 * link databases, checks and synchronization change the project schema and ProjErr. Each database
 * is disposed by its using block. Open asserts an empty ProjErr, so every test that uses it starts
 * from a successful load. The answer strings given to Host.NewAGP answer, in order, the rename
 * questions a sync asks: "1" picks the first offered field, and an empty line leaves the field
 * unmapped.
 */
using System;
using System.IO;
using System.Linq;
using DORLERO;
using Xunit;

namespace AGPTests
{
	// Schema reading, checking and synchronizing against a fresh MariaDB database per test
	public class DatabaseTests
	{
		/// <summary>
		/// Shared custom-view SQL with one plain column and one aliased column from a joined table.
		/// Starting from it, the tests check source table, alias flag and, after a replacement,
		/// duplicate output names.
		/// </summary>
		const string Join = "SELECT orders.id, customers.name AS cname FROM orders JOIN customers ON orders.customer_id = customers.id";

		// A new database: customers(id, name, level enum), orders(id, customer_id, total), view big_orders, then the extra SQL
		static Host.Database NewDb(params string[] extra)
		{
			// The extra statements run after the base schema, so they can refer to customers and
			// orders, as "orders_archive LIKE orders" does.
			return new Host.Database(new[] {
				"CREATE TABLE customers (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(50) NOT NULL, level ENUM('gold','silver'))",
				"CREATE TABLE orders (id INT AUTO_INCREMENT PRIMARY KEY, customer_id INT, total DECIMAL(10,2))",
				"CREATE VIEW big_orders AS SELECT id, total FROM orders WHERE total > 100" }.Concat(extra).ToArray());
		}

		// A project named after the database (so its sync log name is its own) with the database loaded
		static AGP Open(Host.Database db, string answers = "", bool dynamic = false)
		{
			// Answers must be given when the project is created. Sync steps later in the test
			// consume them one per question.
			AGP agp = Host.NewAGP(answers);
			agp.Project.ProjName = db.Name;
			// This is set before Load so that the load itself follows the dynamic mode, listing
			// tables without their fields.
			agp.Project.DynamicLoadDB = dynamic;
			Load(agp, db.Name, Host.DbPwd);
			// A failed load stops the test here with the server's message, instead of failing
			// later on a missing table.
			Assert.Equal(string.Empty, agp.ProjErr);
			return agp;
		}

		static void Load(AGP agp, string name, string pwd)
		{
			// Only the name, server type, host, port, user and password vary. Tests pass a wrong
			// password to provoke the server's access error.
			agp.LoadDB(name, "MySQL", "", "", false, "", "", Host.DbHost, Host.DbPort, Host.DbUser, pwd, "", "", "", "");
		}

		static string LoadLink(AGP agp, string name, string pwd)
		{
			// Takes the same arguments as Load. On success the returned link id is expected to
			// equal the database name, and on failure it is empty.
			return agp.LoadLinkDB(name, "MySQL", "", "", false, "", "", Host.DbHost, Host.DbPort, Host.DbUser, pwd, "", "", "", "");
		}

		[Fact]
		public void LoadDBReadsTablesViewsFieldsAndKeys()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				AGPDatabase schema = agp.Project.DB;
				// Tables and views are expected in one list sorted by name, so the view big_orders
				// comes first.
				Assert.Equal(new[] { "big_orders", "customers", "orders" }, schema._Tables.Select(t => t.TblName));
				Assert.Equal("VIEW", schema.TableItem("big_orders").TblType);
				AGPTable customers = schema.TableItem("customers");
				Assert.Equal("TABLE", customers.TblType);
				// The table key comes from the single-column primary key.
				Assert.Equal("id", customers.TblKey);
				Assert.Equal(new[] { "id", "name", "level" }, customers._Fields.Select(f => f.FldName));
				Assert.True(customers.FieldItem("id").FldIsPrimaryKey);
				Assert.True(customers.FieldItem("id").FldAutoIncrement);
				Assert.Equal(3, customers.FieldItem("id").FldType); // adInteger
				Assert.Equal(200, customers.FieldItem("name").FldType); // adVarChar
				// Each enum value becomes a "value,label" pair with the label equal to the value,
				// and the pairs are joined by "|".
				Assert.Equal("gold,gold|silver,silver", customers.FieldItem("level").FldTagValues);
				Assert.Equal(131, schema.TableItem("orders").FieldItem("total").FldType); // adNumeric
				// Database names come back one per line, separated by CRLF, hence the split on
				// "\r\n".
				string names = agp.LoadDatabaseNames("MySQL", Host.DbHost, Host.DbPort, Host.DbUser, Host.DbPwd, "", "", "", "");
				Assert.Contains(db.Name, names.Split(new[] { "\r\n" }, StringSplitOptions.None));
			}
		}

		[Fact]
		public void LoadDBMySQLAndLoadErrors()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Host.NewAGP();
				// An empty database name gives a fixed message in ProjErr.
				Load(agp, "", Host.DbPwd);
				Assert.Equal("Invalid DBName specified.", agp.ProjErr);
				Load(agp, db.Name, "wrong");
				Assert.Contains("Access denied", agp.ProjErr); // the server's message
				// A failed load leaves no database counted. That is why the LoadDBMySQL call that
				// follows is accepted.
				Assert.Equal(0, agp.DBCnt);
				agp.LoadDBMySQL(db.Name, "MySQL", Host.DbHost, Host.DbPort, Host.DbUser, Host.DbPwd, "", "", "", "");
				Assert.Equal(string.Empty, agp.ProjErr);
				Assert.Equal(3, agp.Project.DB.TableCount);
				// LoadDBMySQL loads every table with its fields at once, unlike a dynamic load.
				Assert.True(agp.Project.DB.TableItem("orders").TblLoaded);
				// A second load while a database is loaded is refused with a message instead of
				// replacing it.
				Load(agp, db.Name, Host.DbPwd);
				Assert.Equal("Database already loaded.", agp.ProjErr);
			}
		}

		[Fact]
		public void DynamicLoadListsTablesThenLoadTableAndUnLoad()
		{
			using (Host.Database db = NewDb()) {
				// The three tables and views are listed, but no fields are read until LoadTable is
				// called for that table.
				AGP agp = Open(db, dynamic: true);
				AGPTable orders = agp.Project.DB.TableItem("orders");
				Assert.Equal(3, agp.Project.DB.TableCount);
				Assert.False(orders.TblLoaded);
				Assert.Equal(0, orders.FieldCount);
				agp.LoadTable("orders");
				Assert.Equal(string.Empty, agp.ProjErr);
				Assert.True(orders.TblLoaded);
				Assert.Equal("id", orders.TblKey);
				Assert.Equal(3, orders.FieldCount);
				// Repeating LoadTable, or repeating UnLoadTable further on, only sets ProjErr and
				// leaves the table as it is.
				agp.LoadTable("orders");
				Assert.Equal("Table 'orders' already loaded.", agp.ProjErr);
				agp.UnLoadTable("orders");
				Assert.False(orders.TblLoaded);
				Assert.Equal(0, orders.FieldCount);
				agp.UnLoadTable("orders");
				Assert.Equal("Table 'orders' not loaded.", agp.ProjErr);
				// UnLoadDB drops the database together with its whole table list.
				agp.UnLoadDB();
				Assert.Equal(0, agp.DBCnt);
				Assert.Equal(0, agp.Project.DB.TableCount);
			}
		}

		[Fact]
		public void CustomViewFieldsKnowTheirSourceAndTurnIntoView()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				// The third argument is false here. The cv2 load below passes true, and only that
				// load copies the source field's caption.
				agp.LoadCustomView("cv", Join, false);
				AGPTable cv = agp.Project.DB.TableItem("cv");
				Assert.Equal("CUSTOMVIEW", cv.TblType);
				AGPField cname = cv.FieldItem("cname");
				// FldSourceName keeps the column expression as written, while table and field are
				// split out of it.
				Assert.Equal("customers.name", cname.FldSourceName);
				Assert.Equal("customers", cname.FldSourceTable);
				Assert.Equal("name", cname.FldSourceField);
				Assert.True(cname.FldAlias);
				// A column named only by its own field is not flagged as an alias.
				Assert.False(cv.FieldItem("id").FldAlias);
				// The caption is set before loading cv2, so its cname field shows whether the
				// source field's settings were copied.
				agp.Project.DB.TableItem("customers").FieldItem("name").FldCaption = "Customer";
				agp.LoadCustomView("cv2", "SELECT o.id, c.name AS cname, o.total * 2 AS total2 FROM orders o JOIN customers AS c ON o.customer_id = c.id", true);
				AGPField cname2 = agp.Project.DB.TableItem("cv2").FieldItem("cname");
				Assert.Equal("c.name", cname2.FldSourceName); // table aliases resolved, the expression as written
				Assert.Equal("customers", cname2.FldSourceTable);
				Assert.Equal("Customer", cname2.FldCaption);
				Assert.Equal("orders", agp.Project.DB.TableItem("cv2").FieldItem("id").FldSourceTable);
				// Replacing the aliased column with customers.id gives two output columns named
				// id. The load is refused and no table is added.
				agp.LoadCustomView("dup", Join.Replace("customers.name AS cname", "customers.id"), false);
				Assert.StartsWith("Columns with same field name: id.", agp.ProjErr);
				Assert.False(agp.Project.DB.TableExist("dup"));

				// v_ids has a single column, so converting cv to it must fail. v_cv has the same
				// columns as cv.
				db.Execute("CREATE VIEW v_cv AS " + Join, "CREATE VIEW v_ids AS SELECT id FROM orders");
				Assert.False(agp.ChangeCustomViewToView("cv", "v_ids"));
				Assert.Equal("Fields mismatched.", agp.ProjErr);
				Assert.True(agp.ChangeCustomViewToView("cv", "v_cv"));
				// The conversion changes the same table object in place. cv, still held from
				// before, now reports the view's type and name, and its fields no longer carry a
				// source table.
				Assert.False(agp.Project.DB.TableExist("cv"));
				Assert.Equal("VIEW", cv.TblType);
				Assert.Equal("v_cv", cv.TblName);
				Assert.Equal(string.Empty, cname.FldSourceTable);
			}
		}

		[Fact]
		public void LoadViewCopiesTheSourceFieldSettings()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				agp.Project.DB.TableItem("orders").FieldItem("total").FldCaption = "Amount";
				db.Execute("CREATE VIEW v_totals AS SELECT id, total FROM orders");
				// The SQL names the view's source columns, and true copies the "Amount" caption
				// set on orders.total to the view's total field.
				agp.LoadView("v_totals", "SELECT orders.id, orders.total FROM orders", true);
				Assert.Equal(string.Empty, agp.ProjErr);
				AGPTable view = agp.Project.DB.TableItem("v_totals");
				Assert.Equal("VIEW", view.TblType);
				Assert.Equal("Amount", view.FieldItem("total").FldCaption);
				// Unlike a custom view's fields, the loaded view's fields are expected to keep no
				// source table.
				Assert.Equal(string.Empty, view.FieldItem("total").FldSourceTable);
				// big_orders came in with the database load, so loading it again as a view is
				// refused.
				agp.LoadView("big_orders", string.Empty, false);
				Assert.Equal("Table 'big_orders' already loaded.", agp.ProjErr);
			}
		}

		[Fact]
		public void CustomFieldsLoadChangeAndUnload()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				AGPTable orders = agp.Project.DB.TableItem("orders");
				// The custom field's type is expected to follow the expression's result type.
				// total is DECIMAL, so total * 2 gives adNumeric 131.
				Assert.True(agp.LoadCustomField("orders", "double_total", "total * 2"));
				AGPField fld = orders.FieldItem("double_total");
				Assert.True(fld.FldIsCustom);
				Assert.Equal(131, fld.FldType); // type of the expression
				// An expression naming an unknown column fails, and the server's message, which
				// names that column, goes to ProjErr.
				Assert.False(agp.LoadCustomField("orders", "bad", "nosuch"));
				Assert.Contains("nosuch", agp.ProjErr);
				Assert.False(orders.FieldExist("bad"));
				// A custom field cannot take the name of an existing field.
				Assert.False(agp.LoadCustomField("orders", "total", "1"));
				Assert.Equal("Field 'total' already exists.", agp.ProjErr);

				// CONCAT yields a string, so the field type changes to adVarChar 200.
				Assert.True(agp.ChangeCustomField("orders", "double_total", "CONCAT('#', id)"));
				Assert.Equal(200, fld.FldType);
				Assert.False(agp.ChangeCustomField("orders", "double_total", "nosuch"));
				Assert.Equal("CONCAT('#', id)", fld.FldSQL); // kept
				// Only fields created as custom fields can be removed this way. A real column is
				// refused with a message.
				Assert.False(agp.UnloadCustomField("orders", "total"));
				Assert.Equal("Field 'total' is not a custom field.", agp.ProjErr);
				Assert.True(agp.UnloadCustomField("orders", "double_total"));
				Assert.False(orders.FieldExist("double_total"));
			}
		}

		[Fact]
		public void ReportCopiesSourceFieldsAndFollowsThem()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				// The report copies the fields of orders in their order, and none of them is
				// marked as added.
				Assert.True(agp.LoadReport("rpt", "orders"));
				AGPTable rpt = agp.Project.DB.TableItem("rpt");
				Assert.Equal("REPORT", rpt.TblType);
				Assert.Equal("orders", rpt.TblRptSrc);
				Assert.Equal(new[] { "id", "customer_id", "total" }, rpt._Fields.Select(f => f.FldName));
				Assert.False(rpt.FieldItem("total").FldAdd);
				Assert.False(agp.LoadReport("rpt2", "nosuch"));
				Assert.Equal("Table/View nosuch not exist or loaded.", agp.ProjErr);
				// The column is dropped both in the database and in the project's orders table.
				// Only the report then differs from its source, and CheckDB counts exactly that
				// one difference.
				db.Execute("ALTER TABLE orders DROP customer_id");
				agp.Project.DB.TableItem("orders").DeleteField("customer_id");
				Assert.Equal(1, agp.CheckDB()); // the report keeps the source's deleted field
				agp.SyncReport("rpt");
				Assert.False(rpt.FieldExist("customer_id"));

				agp.LoadCustomField("orders", "double_total", "total * 2");
				Assert.Equal(1, agp.CheckDB()); // the report lacks the source's new field
				// SyncReport brings the report's field list in line with its source, here adding
				// the custom field just as it removed customer_id before.
				agp.SyncReport("rpt");
				Assert.True(rpt.FieldExist("double_total"));
			}
		}

		[Fact]
		public void LinkDatabaseLoadsTablesSyncsAndUnloads()
		{
			// Two databases with the same schema: db is the project's own, and link is attached as
			// a link database.
			using (Host.Database db = NewDb())
			using (Host.Database link = NewDb()) {
				AGP agp = Open(db, "1\n"); // link's fullname is the old name
				string id = LoadLink(agp, link.Name, Host.DbPwd);
				Assert.Equal(link.Name, id);
				Assert.Equal("MySQL", agp.Project.LinkDBItem(id).DBType);
				// The last argument is the name used in the project, so the link database's
				// customers table sits as lcust beside the project's own customers table.
				agp.LoadLinkTable(id, "customers", "lcust");
				AGPTable lcust = agp.Project.DB.TableItem("lcust");
				Assert.Equal("LINKTABLE", lcust.TblType);
				Assert.Equal("customers", lcust.LinkTableName);
				Assert.Equal(3, lcust.FieldCount);
				Assert.True(agp.LoadCustomField("lcust", "double_id", "id * 2"), agp.ProjErr); // asked of the link database's table
				agp.UnloadCustomField("lcust", "double_id");
				// A project table name already in use is refused, even when the source table
				// differs.
				agp.LoadLinkTable(id, "orders", "lcust");
				Assert.Equal("Table 'lcust' already exists.", agp.ProjErr);

				// The change is made on the link database, so only lcust differs from its source
				// and CheckTable counts one added field.
				link.Execute("ALTER TABLE customers ADD email VARCHAR(40)");
				Assert.Equal(1, agp.CheckTable("lcust"));
				agp.SyncLinkTable("lcust");
				Assert.True(lcust.FieldExist("email"));
				link.Execute("ALTER TABLE customers DROP email");
				// SyncLinkDB takes the same connection arguments as LoadLink and resyncs the link
				// database's tables, here removing email again.
				Assert.True(agp.SyncLinkDB(id, link.Name, "MySQL", "", "", false, "", "", Host.DbHost, Host.DbPort, Host.DbUser, Host.DbPwd, "", "", "", ""));
				Assert.False(lcust.FieldExist("email"));
				agp.AddMasterDetail("lcust", "customers");
				agp.AddMasterDetailRelation("lcust", "customers", "name", "name");
				// lcust.name is the master field of the relation added above. Renaming it on the
				// link side makes the sync ask, and the "1" answer maps name to fullname, which
				// the relation then follows.
				link.Execute("ALTER TABLE customers CHANGE name fullname VARCHAR(50) NOT NULL");
				agp.SyncLinkTable("lcust");
				Assert.True(lcust.FieldExist("fullname"));
				Assert.Equal("fullname", agp.Project.MasterDetailItem("lcust", "customers").MasterField(1));
				Assert.Equal("name", agp.Project.MasterDetailItem("lcust", "customers").DetailField(1)); // the other table's field is kept

				// A failed link load returns an empty id and leaves only the earlier link database
				// registered.
				Assert.Equal(string.Empty, LoadLink(agp, link.Name, "wrong"));
				Assert.Contains("Access denied", agp.ProjErr);
				Assert.Equal(1, agp.Project.LINKDBS.Count()); // the failed one removed
				// Unloading a link database also removes its tables from the project. A second
				// unload of the same id returns false.
				Assert.True(agp.UnloadLinkDB(id));
				Assert.False(agp.Project.DB.TableExist("lcust"));
				Assert.False(agp.UnloadLinkDB(id));
			}
		}

		[Fact]
		public void AddedLinkDatabaseBecomesCurrent()
		{
			AGP agp = Host.NewAGP();
			// No database is loaded here. The test works on LINKDBS directly, and the current name
			// follows each Add.
			agp.Project.LINKDBS.Add("X");
			Assert.Equal("X", agp.Project.LINKDBS.curName);
			agp.Project.LINKDBS.Add("Y");
			Assert.Equal("Y", agp.Project.LINKDBS.curName);
		}

		[Fact]
		public void UseADOdbOnlyWhenALinkDatabaseIsNotMySQL()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				// The project's own MySQL database is added as a link, so every link is MySQL and
				// UseADOdb is false until the PostgreSQL entry is added.
				Assert.NotEqual(string.Empty, LoadLink(agp, db.Name, Host.DbPwd));
				Assert.False(condition.UseADOdb());
				agp.Project.LINKDBS.Add("pg");
				agp.Project.LinkDBItem("pg").DBType = "PostgreSQL";
				Assert.True(condition.UseADOdb());
			}
		}

		[Fact]
		public void CheckDBCountsChangesAndSynchronizeDBAppliesThem()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				// Dependent objects are set up before the change: a custom view and a report on
				// orders, and two master/detail pairs whose master field is customers.level, which
				// is dropped below.
				agp.LoadCustomView("cv", "SELECT * FROM orders", false);
				agp.LoadReport("rpt", "orders");
				agp.AddMasterDetail("customers", "orders");
				agp.AddMasterDetailRelation("customers", "orders", "level", "customer_id");
				agp.AddMasterDetail("customers", "big_orders");
				agp.AddMasterDetailRelation("customers", "big_orders", "level", "id");
				// Nothing differs right after setup, so the later count of 8 comes only from the
				// three statements.
				Assert.Equal(0, agp.CheckDB());
				db.Execute("ALTER TABLE orders ADD note VARCHAR(20)", "ALTER TABLE customers DROP level", "CREATE TABLE customers_log (id INT PRIMARY KEY, note VARCHAR(20))");
				Assert.Equal(8, agp.CheckDB()); // orders: changed + added field, customers: changed + deleted field, cv: added field, customers_log: table + 2 fields
				Assert.Equal(2, agp.CheckTable("customers")); // its one-table schema is not left for SynchronizeDB

				// The sync applies the counted changes. The new note column also reaches the
				// custom view and the report built on orders.
				agp.SynchronizeDB(true);
				AGPDatabase schema = agp.Project.DB;
				Assert.True(schema.TableItem("orders").FieldExist("note"));
				Assert.False(schema.TableItem("customers").FieldExist("level"));
				Assert.True(schema.TableItem("cv").FieldExist("note"));
				Assert.True(schema.TableItem("rpt").FieldExist("note"));
				AGPTable added = schema.TableItem("customers_log");
				Assert.True(added.TblLoaded && added.TblGen);
				Assert.Equal(0, agp.Project.MasterDetailCount); // both pairs on the deleted master field
				// The log file path is read from the project after the sync. Each entry has a
				// padded status word before the colon.
				string log = File.ReadAllText(agp.Project.SyncLog);
				Assert.Contains("ADDED   : (Field) orders->note", log);
				Assert.Contains("DELETED : (Field) customers->level", log);
				// Once the changes are applied, a new check finds nothing left.
				Assert.Equal(0, agp.CheckDB());

				db.Execute("ALTER TABLE customers_log ADD seen INT");
				agp.SyncTable("customers_log"); // a second sync log within the same second
				// The new column is appended after the existing fields, in the table's column
				// order.
				Assert.Equal(new[] { "id", "note", "seen" }, added._Fields.Select(f => f.FldName));
				Assert.Contains("ADDED   : (Field) customers_log->seen", File.ReadAllText(agp.Project.SyncLog));
			}
		}

		[Fact]
		public void SyncKeepsTheFieldsOfABrokenCustomViewAndLogsOnlyItsOwnChanges()
		{
			using (Host.Database db = NewDb()) {
				AGP agp = Open(db);
				// The custom view is saved and the project reloaded from the file, so the syncs
				// below run on a project read from disk.
				agp.LoadCustomView("cv", "SELECT id, total FROM orders", false);
				string file = Path.Combine(Host.TempDir(), "cv.pmp");
				agp.Save(file);
				agp = Host.NewAGP();
				agp.Load(file, false);
				// Dropping orders.total breaks the custom view's SQL. Dropping customers.level is
				// a change to another table, which the custom view's sync must not log.
				db.Execute("ALTER TABLE customers DROP level", "ALTER TABLE orders DROP total");
				agp.SyncTable("customers");
				// The log is deleted, so the read below holds only what the custom view's sync
				// wrote.
				File.Delete(agp.Project.SyncLog);
				agp.SyncTable("cv");
				AGPTable cv = agp.Project.DB.TableItem("cv");
				// The custom view's SQL now fails, yet it keeps its saved fields, total included,
				// and the error is recorded in TblCustomError.
				Assert.Equal(new[] { "id", "total" }, cv._Fields.Select(f => f.FldName));
				Assert.NotEqual(string.Empty, cv.TblCustomError);
				Assert.DoesNotContain("customers", File.ReadAllText(agp.Project.SyncLog));
				// A full synchronization must not strip the broken view's fields either.
				agp.SynchronizeDB(true);
				Assert.Equal(new[] { "id", "total" }, cv._Fields.Select(f => f.FldName));
			}
		}

		[Fact]
		public void SyncTableMapsRenamedFieldsAsAnswered()
		{
			// notes is a detail table with its own name field, to check that the rename changes
			// only the master side of the relation.
			using (Host.Database db = NewDb("CREATE TABLE notes (id INT PRIMARY KEY, name VARCHAR(50))")) {
				AGP agp = Open(db, "1\n\n"); // fullname is the old name (option 1), grade is new (no answer)
				AGPTable customers = agp.Project.DB.TableItem("customers");
				customers.FieldItem("name").FldCaption = "Customer name";
				agp.AddMasterDetail("customers", "notes");
				agp.AddMasterDetailRelation("customers", "notes", "name", "name");
				// Both columns are renamed. The answers map name to fullname and leave level
				// unmapped, so level is logged as deleted and grade as added.
				db.Execute("ALTER TABLE customers CHANGE name fullname VARCHAR(50) NOT NULL", "ALTER TABLE customers CHANGE level grade ENUM('gold','silver')");
				Assert.True(agp.CheckTable("customers") > 0);
				agp.SyncTable("customers");
				Assert.Equal(new[] { "id", "fullname", "grade" }, customers._Fields.Select(f => f.FldName));
				// The mapped field keeps its caption. The unmapped grade gets a caption equal to
				// its name.
				Assert.Equal("Customer name", customers.FieldItem("fullname").FldCaption);
				Assert.Equal("grade", customers.FieldItem("grade").FldCaption);
				AGPMasterDetail md = agp.Project.MasterDetailItem("customers", "notes");
				Assert.Equal("fullname", md.MasterField(1));
				Assert.Equal("name", md.DetailField(1)); // the detail table's own field is kept
				string log = File.ReadAllText(agp.Project.SyncLog);
				Assert.Contains("CHANGED : (Field) customers->name - Rename name to fullname", log);
				Assert.Contains("DELETED : (Field) customers->level", log);
				Assert.Contains("ADDED   : (Field) customers->grade", log);
			}
		}

		[Fact]
		public void CopyTableAndFieldSettings()
		{
			// orders_archive copies the structure of orders, so every field of orders has a match
			// in the target.
			using (Host.Database db = NewDb("CREATE TABLE orders_archive LIKE orders")) {
				AGP agp = Open(db);
				AGPTable orders = agp.Project.DB.TableItem("orders");
				orders.TblCaption = "Orders";
				orders.FieldItem("total").FldCaption = "Amount";
				// A language phrase for orders.total is added so the copy can be seen carrying
				// phrases too.
				agp.Project.FieldPhrases.Add(new AGPLanguage.AGFieldPhrase { LanguageId = "en", TableName = "orders", FieldName = "total", FieldAttribute = "FldCaption", Phrase = "Sum" });
				Assert.True(agp.CopyTableSettings("orders", "orders_archive"));
				AGPTable archive = agp.Project.DB.TableItem("orders_archive");
				Assert.Equal("Orders", archive.TblCaption);
				Assert.Equal("Amount", archive.FieldItem("total").FldCaption);
				// The phrase is copied under the target table's name, with field and attribute
				// unchanged.
				Assert.Equal("Sum", agp.Project.Language.GetFieldPhrase("en", "orders_archive", "total", "FldCaption"));

				// Settings can be copied between fields of different tables and types. The target
				// keeps its own schema type.
				Assert.True(agp.CopyFieldSettings("orders", "total", "customers", "name"));
				AGPField name = agp.Project.DB.TableItem("customers").FieldItem("name");
				Assert.Equal("Amount", name.FldCaption);
				Assert.Equal(200, name.FldType); // the schema's, not copied
				Assert.Equal("Sum", agp.Project.Language.GetFieldPhrase("en", "customers", "name", "FldCaption"));
				// A target field that does not exist makes the copy fail.
				Assert.False(agp.CopyFieldSettings("orders", "total", "customers", "nosuch"));
			}
		}
	}
}
