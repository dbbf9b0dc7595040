/*
 * Manages the tables of the loaded project database: linked databases and their tables, custom
 * fields defined by SQL, plain tables and views, custom views, and copying settings between tables
 * and fields. Almost every public method first checks DBCnt, then reports its outcome through
 * Project.ProjErr. An empty ProjErr means success, and callers such as LoadView rely on this in
 * place of a return value. A failure path keeps any message already set further down and adds a
 * generic one only when ProjErr is still empty. Successful loads finish with SyncMenu and
 * CheckTblVar(false), and sometimes AddTableToExtensions, so the menu and the extensions see the
 * new table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace DORLERO
{
	public partial class AGP
	{
		#region methods
		//--------------------------------------------------------------
		//SyncLinkDB(sDbID:String):Bool
		//-load a link database
		public bool SyncLinkDB(string sDbID, string sDbName, string sDbType, string sPath, string sPhyPath, bool bDBUseServerMapPath, string sConnStr, string sSchema, string sHost, string sPort, string sUID, string sPwd, string sSID, string sMethod, string sUrl, string sEncoding)
		{
			// Returns early with ProjErr set, so a link database must already be registered before
			// it can be synced.
			if (!Project.LINKDBS.DBExist(sDbID)) //find dbid
			{
				Project.ProjErr = "Link Database (" + sDbID + ") not found";
				return false;
			}
			else
			{
				//save tbl name first
				var prevLinkTables = new List<AGPLinkTable>();
				// Records the source table name and project table name of every LINKTABLE bound to
				// this link database. SyncLinkTables receives this list so it can update or delete
				// the old tables.
				foreach (AGPTable tbl in Project.DB._Tables)
				{
					if (tbl.TblType == "LINKTABLE" && tbl.LinkDBID == sDbID)
						prevLinkTables.Add(new AGPLinkTable()
						{
							TableName = tbl.LinkTableName,
							ProjectTableName = tbl.TblName,
						});
				}
				// ProjErrDb is cleared before the sync so that any non-empty value afterwards can
				// only come from SyncLinkTables. That value decides the result below.
				Project.ProjErrDb = "";

				//update link database
				var linkDb = new AGPLinkDatabase();
				// Builds a fresh connection description from the arguments alone; nothing is
				// copied from the registered link database entry.
				linkDb.DBName = sDbName;
				linkDb.DBType = sDbType;
				linkDb.DBPath = sPath;
				linkDb.DBPhyPath = sPhyPath;
				linkDb.DBUseServerMapPath = bDBUseServerMapPath;
				linkDb.DBConnstr = sConnStr;
				linkDb.DBSchema = sSchema;
				linkDb.DBHost = sHost;
				linkDb.DBPort = sPort;
				linkDb.DBUID = sUID;
				linkDb.DBPwd = sPwd;
				linkDb.DBSID = sSID;
				linkDb.DBConnectionMethod = sMethod;
				linkDb.DBURL = sUrl;
				linkDb.DBEncoding = sEncoding;

				//update / delete old link tables
				SyncLinkTables(sDbID, prevLinkTables, true, linkDb);
				// Only ProjErrDb carries the outcome, so the object is not needed after the sync.
				linkDb = null;

				//load and fix new link tables
				if (string.IsNullOrEmpty(Project.ProjErrDb))
				{
					// Runs SetTableSeq(1) only on success; on failure the table sequence is left
					// as it is.
					Project.DB.SetTableSeq(1);
					Project.ProjErr = "";
					return true;
				}
				else
				{
					// The detail stays in ProjErrDb; ProjErr gets only this summary.
					Project.ProjErr = "Load link database (" + sDbID + ") failed.";
					return false;
				}
			}
		}
		
		//--------------------------------------------------------------
		//UnloadLinkDB(sDbID:String):Bool
		//-unload a link database
		public bool UnloadLinkDB(string sDbID)
		{
			// An unknown ID sets ProjErr and leaves everything unchanged.
			if (!Project.LinkDBExist(sDbID))
			{
				Project.ProjErr = "Link Database with id '" + sDbID + "' not found";
				return false;
			} else {
				//remove link database
				Project.DeleteLinkDb(sDbID);
				//delete tables that uses link database
				var deleteTables = new List<string>();
				// Table names are collected first and deleted in a second loop, because deleting
				// from _Tables inside this foreach would invalidate the enumeration. Every table
				// whose LinkDBID matches is removed, whatever its TblType.
				foreach (AGPTable t in Project.DB._Tables)
				{
					if (t.LinkDBID == sDbID)
						deleteTables.Add(t.TblName);
				}
				// The link database entry was already removed above, so these tables are deleted
				// after their source is gone.
				foreach (string tblName in deleteTables)
					Project.DB.DeleteTable(tblName);
				return true;
			}
		}
		
		//--------------------------------------------------------------
		//GetDBID(sDBID:String):String
		//
		private string GetDBID(string sDBID)
		{
			// Finds an ID not yet used by the main database variable or by any link database. A
			// counter starting at 1 is appended to the original ID, not to the previous try.
			// Example: with "DB" and "DB1" taken, "DB" becomes "DB2".
			string wrkstr = sDBID;
			//find match dbid
			var dbids = new List<string>();
			dbids.Add(Project.DB.DBVar);
			foreach (AGPLinkDatabase ld in Project.LinkDBs)
			{
				dbids.Add(ld.DBID);
			}
			int i = 1;
			// Find returns null when nothing matches, so the loop ends at the first free name.
			while (dbids.Find(s => s == wrkstr) != null)
			{
				wrkstr = sDBID + i.ToString();
				i += 1;
			}
			return wrkstr;
		}
		
		//--------------------------------------------------------------
		//LoadLinkTable(sLinkDBID:String,sTableName:String,sProjTableName:String)
		//
		public void LoadLinkTable (string sLinkDBID, string sTableName, string sProjTableName)
		{
			// The checks run in this order: exactly one database loaded, both names non-empty,
			// project table name unused, link database registered. Each failure sets ProjErr and
			// loads nothing.
			if (DBCnt != 1) //database loaded
			{
				Project.ProjErr = "Database not loaded.";
			} else if (String.IsNullOrEmpty(sTableName)) //table name not empty
			{
				Project.ProjErr = "Table name is empty.";
			} else if (String.IsNullOrEmpty(sProjTableName)) {
				Project.ProjErr = "Project table name is empty.";
			} else if (Project.DB.TableExist(sProjTableName)) //table exists
			{
				Project.ProjErr = "Table '" + sProjTableName + "' already exists.";
			} else if (Project.LinkDBExist(sLinkDBID)) {
				// The table is loaded with the link database's connection settings, but into the
				// main Project.DB under the project table name.
				var linkDb = Project.LinkDBItem(sLinkDBID);
				int ret = Project.DB.LoadDb(
					linkDb.DBName,
					linkDb.DBType,
					linkDb.DBPath,
					linkDb.DBPhyPath,
					linkDb.DBUseServerMapPath,
					linkDb.DBConnstr,
					linkDb.DBSchema,
					linkDb.DBHost,
					linkDb.DBPort, 
					linkDb.DBUID, 
					linkDb.DBPwd, 
					linkDb.DBSID,
					linkDb.DBConnectionMethod,
					linkDb.DBURL,
					linkDb.DBEncoding,
					sTableName, 
					sProjTableName);
				// A zero return alone is not enough; the table must also be present under
				// sProjTableName before it is marked as linked.
				if (ret == 0 && Project.DB.TableExist(sProjTableName)) {
					// The link ID and source table name are set on the loaded table. This is how
					// later code, such as SyncLinkDB and LoadCustomFieldAttr, finds its link
					// database.
					var tbl = Project.DB.TableItem(sProjTableName);
					//convert to link table
					tbl.LinkDBID = sLinkDBID;
					tbl.LinkTableName = sTableName;
					SyncMenu();
					CheckTblVar(false);
					Project.ProjErr = "";
				} else {
					// Keeps the more specific message set by LoadDb, if there is one.
					if (string.IsNullOrEmpty(Project.ProjErr))
						Project.ProjErr = "Load link table '" + sTableName + "' (dbid: '" + sLinkDBID + "') failed.";
				}
			} else {
				Project.ProjErr = "Link database '" + sLinkDBID + "' not found.";
			}
		}
		
		//--------------------------------------------------------------
		//LoadCustomField(sTableName:String,sFieldName:String,sSQL:String):Bool
		//
		public bool LoadCustomField (string sTableName, string sFieldName, string sSQL )
		{
			// Same guard order as the other custom-field methods: database loaded, names
			// non-empty, table present, then the field must not exist yet.
			if (DBCnt != 1) //database loaded
			{
				Project.ProjErr = "Database not loaded.";
				return false;
			} else if (String.IsNullOrEmpty(sTableName) || String.IsNullOrEmpty(sFieldName)) { // table name not empty
				Project.ProjErr = "Table/field name is empty.";
				return false;
			} else if (!Project.DB.TableExist(sTableName)) { //table exists
				Project.ProjErr = "Table '" + sTableName + "' not exists.";
				return false;
			} else {
				var tbl = Project.DB.TableItem(sTableName);
				if (tbl.FieldExist(sFieldName)) { //custom field not exists
					Project.ProjErr = "Field '" + sFieldName + "' already exists.";
					return false;
				} else {
					// Cleared here so that a message set by AddField or LoadCustomFieldAttr can be
					// told apart from a stale one.
					Project.ProjErr = ""; //clear error
					//add field
					if (tbl.AddField(sFieldName)) {
						// FldSQL and FldIsCustom are set before the attributes are probed, so the
						// field already counts as custom while LoadCustomFieldAttr runs.
						var fld = tbl.FieldItem(sFieldName);
						fld.FldSQL = sSQL;
						fld.FldIsCustom = true;
						//load custom field attr
						if (LoadCustomFieldAttr(fld, sTableName, sFieldName, sSQL)) {
							// Only a field whose SQL was probed successfully gets FldSupport and
							// default values. SetTableItem is then called with the table's own
							// name.
							fld.FldSupport = true;
							fld.LoadFldDefault(); //load default values
							Project.DB.SetTableItem(tbl.TblName);
							Project.ProjErr = "";
							return true;
						} else {
							// Rolls back the field just added, so a failed probe leaves the table
							// as it was.
							tbl.DeleteField(sFieldName); //delete field
							if (string.IsNullOrEmpty(Project.ProjErr))
								Project.ProjErr = "Invalid custom field SQL: '" + sSQL + "'.";
							return false;
						}
					} else {
						if (string.IsNullOrEmpty(Project.ProjErr))
							Project.ProjErr = "Add custom field '" + sFieldName + "' failed.";
						return false;
					}
				}
			}
		}
		
		//--------------------------------------------------------------
		//LoadCustomFieldAttr(Fld:AGPField,sTableName:String,sFieldName:String,sSQL:string):Bool
		// -- Fld = custom field
		//
		private bool LoadCustomFieldAttr(AGPField Fld, string sTableName, string sFieldName, string sSQL)
		{
			// Finds the type, size and quoting of a custom field by running its expression against
			// the table and reading the result's column schema. It returns false without setting
			// ProjErr when a guard fails.
			if (DBCnt != 1) //database loaded
				return false;
			else if (!Project.DB.TableExist(sTableName)) // table exists
				return false;
			else {
				var tbl = Project.DB.TableItem(sTableName);
				if (!tbl.FieldExist(sFieldName) || Fld == null) //custom field not exists
					return false;
				else {
					// Quote characters default to the main database's. They are replaced by the
					// link database's for link tables, so names are quoted for the server that
					// runs the probe.
					string sQuoteS = Project.DB.DBQuoteS;
					string sQuoteE = Project.DB.DBQuoteE;
					AGPLinkDatabase linkDb = null;
					
					//is link table?
					if (tbl.TblType == "LINKTABLE") {
						linkDb = Project.LinkDBItem(tbl.LinkDBID);
						sQuoteS = linkDb.DBQuoteS;
						sQuoteE = linkDb.DBQuoteE;
					}
					
					//build sql
					string sTmpTable = "TEMP";
					string sTmpSQL = String.Empty;
					if (tbl.TblType == "CUSTOMVIEW") {
						// A custom view has no table of its own, so its SQL is wrapped as a
						// derived table with the alias EW_TMP_TABLE.
						sTmpSQL = "(" + tbl.TblCustomSQL + ") EW_TMP_TABLE";
					} else {
						// Link tables are queried by their name in the link database, not by their
						// project name.
						sTmpSQL = AGPVars.QuotedName(linkDb != null ? tbl.LinkTableName : tbl.TblName, sQuoteS, sQuoteE);
						//has schema?
						if (!String.IsNullOrEmpty(tbl.TblSchema))
							sTmpSQL = AGPVars.QuotedName(tbl.TblSchema, sQuoteS, sQuoteE) + "." + sTmpSQL;
					}
					// An empty expression would leave the select list empty. Substituting an empty
					// string literal keeps the statement valid.
					if (String.IsNullOrEmpty(sSQL))
						sSQL = "''"; //empty string for default
					// Example: table orders in schema dbo, field Total, SQL "a+b" gives SELECT a+b
					// AS <quoted Total> FROM <quoted dbo>.<quoted orders>, followed by the suffix
					// below.
					sTmpSQL = "SELECT " + sSQL + " AS " + AGPVars.QuotedName(sFieldName, sQuoteS, sQuoteE) + " FROM " + sTmpSQL;
					// SQLite gets LIMIT 1; every other type gets WHERE 0=1, which returns no rows
					// but keeps the column list. The type tested is always the main database's,
					// even when the query runs on a link database.
					if (Project.DB.DBType?.ToUpperInvariant() == "SQLITE")
						sTmpSQL += " LIMIT 1";
					else
						sTmpSQL += " WHERE 0=1";
					
					//load custom field attr using custom view
					var db = new AGPDatabase();
					int ret = 0;
					if (tbl.TblType == "LINKTABLE") {
						// The probe runs on the link database's connection for link tables and on
						// the main connection otherwise. It must match the server whose quoting
						// was chosen above.
						ret = db.LoadCustomView(
							linkDb.DBName,
						    linkDb.DBType,
						    linkDb.DBPath,
						    linkDb.DBPhyPath,
						    linkDb.DBUseServerMapPath,
						    linkDb.DBConnstr,
						    linkDb.DBSchema,
						    linkDb.DBHost,
						    linkDb.DBPort, 
						    linkDb.DBUID, 
						    linkDb.DBPwd, 
						    linkDb.DBSID,
						    linkDb.DBConnectionMethod,
						    linkDb.DBURL,
						    linkDb.DBEncoding,
						    sTmpTable, //custom view table name
							sTmpSQL); //custom view SQL
					} else {
						ret = db.LoadCustomView(
							Project.DB.DBName,
						    Project.DB.DBType,
						    Project.DB.DBPath,
						    Project.DB.DBPhyPath,
						    Project.DB.DBUseServerMapPath,
						    Project.DB.DBConnstr,
						    Project.DB.DBSchema,
						    Project.DB.DBHost,
						    Project.DB.DBPort, 
						    Project.DB.DBUID, 
						    Project.DB.DBPwd, 
						    Project.DB.DBSID,
						    Project.DB.DBConnectionMethod,
						    Project.DB.DBURL,
						    Project.DB.DBEncoding,
						    sTmpTable, //custom view table name
							sTmpSQL); //custom view SQL
					}
					// ret is set to 1 on each failure inside this branch, so the return value also
					// covers a missing TEMP table or a missing column.
					if (ret == 0) {
						if (db.TableExist(sTmpTable)) { //temp view created
							var tmpTbl = db.TableItem(sTmpTable);
							if (tmpTbl.FieldExist(sFieldName)) { //field exists
								var tmpFld = tmpTbl.FieldItem(sFieldName);
								// Type, native type, size, zero-length flag and quote characters
								// are taken from the probed column.
								Fld.FldType = tmpFld.FldType;
								Fld.FldTypeName = tmpFld.FldTypeName;
								Fld.NativeDataType = tmpFld.NativeDataType;
								// The probed attribute bits are kept, and bits 4 and 8 are OR'ed
								// on top whatever the source column reports.
								Fld.FldAttribute = tmpFld.FldAttribute;
								//always read-only
								Fld.FldAttribute = Fld.FldAttribute 
									| 4L 
									| 8L;
								Fld.FldSize = tmpFld.FldSize;
								Fld.FldZeroLen = tmpFld.FldZeroLen;
								Fld.FldQuoteS = tmpFld.FldQuoteS;
								Fld.FldQuoteE = tmpFld.FldQuoteE;
								Project.ProjErr = "";
							} else {
								if (string.IsNullOrEmpty(Project.ProjErr))
									Project.ProjErr = "Load custom field failed. Table " + sTmpTable + " field " + sFieldName + " not found.";
								ret = 1;
							}
						} else {
							if (string.IsNullOrEmpty(Project.ProjErr))
								Project.ProjErr = "Load custom field failed. Table " + sTmpTable + " not found.";
							ret = 1;
						}
					} else {
						if (string.IsNullOrEmpty(Project.ProjErr))
							Project.ProjErr = "Load custom field failed.";
					}
					db = null;
					// Success means the view loaded and the aliased column was found in it.
					return (ret == 0);
				}
			}
		}

		//--------------------------------------------------------------
		//ChangeCustomField(sTableName:String,sFieldName:String,sSQL:String):Bool
		//
		public bool ChangeCustomField (string sTableName, string sFieldName, string sSQL )
		{
			// Validation matches LoadCustomField, except the field must already exist and be
			// marked FldIsCustom.
			if (DBCnt != 1) //database loaded
			{
				Project.ProjErr = "Database not loaded.";
				return false;
			} else if (String.IsNullOrEmpty(sTableName) || String.IsNullOrEmpty(sFieldName)) { // table name not empty
				Project.ProjErr = "Table/field name is empty.";
				return false;
			} else if (!Project.DB.TableExist(sTableName)) { //table exists
				Project.ProjErr = "Table '" + sTableName + "' not exists.";
				return false;
			} else {
				var tbl = Project.DB.TableItem(sTableName);
				if (!tbl.FieldExist(sFieldName)) { //custom field exists
					Project.ProjErr = "Field '" + sFieldName + "' not exists.";
					return false;
				} else {
					var fld = tbl.FieldItem(sFieldName);
					if (!fld.FldIsCustom) {
						Project.ProjErr = "Field '" + sFieldName + "' is not a custom field.";
						return false;
					} else if (LoadCustomFieldAttr(fld, sTableName, sFieldName, sSQL)) {
						fld.FldSQL = sSQL;
						fld.LoadFldDefault(); //load default values
						Project.ProjErr = "";
						// SetTableItem runs only after a successful change, as in LoadCustomField.
						Project.DB.SetTableItem(tbl.TblName);
						return (true);
					} else {
						if (string.IsNullOrEmpty(Project.ProjErr))
							Project.ProjErr = "Invalid custom field SQL: '" + sSQL + "'.";
						return (false);
					}
				}
			}
		}

		//--------------------------------------------------------------
		//UnloadCustomField(sTableName:String,sFieldName:String):Bool
		//
		public bool UnloadCustomField (string sTableName, string sFieldName)
		{
			// Fields that are not marked FldIsCustom are refused, so this method can't remove
			// ordinary database columns.
			if (DBCnt != 1) //database loaded
			{
				Project.ProjErr = "Database not loaded.";
				return false;
			} else if (String.IsNullOrEmpty(sTableName) || String.IsNullOrEmpty(sFieldName)) { // table name not empty
				Project.ProjErr = "Table/field name is empty.";
				return false;
			} else if (!Project.DB.TableExist(sTableName)) { //table exists
				Project.ProjErr = "Table '" + sTableName + "' not exists.";
				return false;
			} else {
				var tbl = Project.DB.TableItem(sTableName);
				if (!tbl.FieldExist(sFieldName)) { //custom field exists
					Project.ProjErr = "Field '" + sFieldName + "' not exists.";
					return false;
				} else {
					var fld = tbl.FieldItem(sFieldName);
					if (!fld.FldIsCustom) {
						Project.ProjErr = "Field '" + sFieldName + "' is not a custom field.";
						return false;
					} else if (tbl.DeleteField(sFieldName)) {
						Project.ProjErr = "";
						return (true);
					} else {
						if (string.IsNullOrEmpty(Project.ProjErr))
							Project.ProjErr = "remove custom field '" + sFieldName + "' failed.";
						return (false);
					}
				}
			}
		}

		//--------------------------------------------------------------
		//LoadTable(sTableName:String)
		//-- create a new table and load it
		//
		public void LoadTable (string sTableName)
		{
			// Only checks DBCnt != 1 here. A missing table is first added as an empty placeholder
			// with TblGen and TblLoaded false, then loaded.
			if (DBCnt != 1) //database loaded
			{
				Project.ProjErr = "Database not loaded.";
			} else {
				//check table exist
				var tbl = Project.DB.TableItem(sTableName);
				if (tbl == null) {
					if (Project.DB.AddTable(sTableName)) { //add new table
						tbl = Project.DB.TableItem(sTableName);
						tbl.TblGen = false;
						tbl.TblLoaded = false;
					} else {
						Project.ProjErr = "Table '" + sTableName + "' cannot be added.";
						return ;
					}
				}
				// An existing table entry that is not loaded, such as one left by UnLoadTable,
				// goes on to a fresh load.
				if (tbl.TblLoaded) { //table exist
					Project.ProjErr = "Table '" + sTableName + "' already loaded.";
				} else {
					//show progress
					System.Windows.Forms.Application.DoEvents();
					string sTitle = "Loading " + sTableName;
					// The status window is opened before and closed right after the blocking
					// LoadDb call. DoEvents lets the UI repaint before the wait.
					AGPVars.STATUS.ShowStatus2(lhWnd, sTitle);
					AGPVars.STATUS.DispStatus("Please wait...");
	
					// Uses the main database's own settings and passes an empty project table
					// name, unlike LoadLinkTable.
					int ret = Project.DB.LoadDb(
						Project.DB.DBName,
					    Project.DB.DBType,
					    Project.DB.DBPath,
					    Project.DB.DBPhyPath,
					    Project.DB.DBUseServerMapPath,
					    Project.DB.DBConnstr,
						Project.DB.DBSchema,
					    Project.DB.DBHost,
					    Project.DB.DBPort, 
					    Project.DB.DBUID, 
					    Project.DB.DBPwd, 
					    Project.DB.DBSID,
					    Project.DB.DBConnectionMethod,
					    Project.DB.DBURL,
					    Project.DB.DBEncoding,
					    sTableName, 
						"");
						
					//hide progress
					AGPVars.STATUS.CloseStatus();
	
					//check error
					if (ret != 0)
					{
						// On failure the placeholder added above stays in Project.DB with
						// TblLoaded false.
						if (string.IsNullOrEmpty(Project.ProjErr))
							Project.ProjErr = "Load Database failed.";
					} else {
						// Extensions are attached only after a successful load.
						// AddTableToExtensions skips tables that are not loaded.
						AddTableToExtensions(sTableName);
						//update menu
						SyncMenu();
						CheckTblVar(false);
						Project.ProjErr = "";
					}
				}
			}
		}
		
		//--------------------------------------------------------------
		//UnLoadTable(sTableName:String)
		//--unload table
		//
		public void UnLoadTable (string sTableName)
		{
			// Reverses LoadTable. The table entry stays in Project.DB, so LoadTable can load it
			// again later.
			if (DBCnt != 1) //database loaded
			{
				Project.ProjErr = "database not loaded.";
			} else {
				//check table exist
				var tbl = Project.DB.TableItem(sTableName);
				if (tbl == null) {
					Project.ProjErr = "Table " + sTableName + " not found.";
				} else if (!tbl.TblLoaded) { //table exists
					Project.ProjErr = "Table '" + sTableName + "' not loaded.";
				} else {
					// Clearing _Fields drops all field settings of the table, including custom
					// fields.
					tbl._Fields.Clear(); //clear memory
					tbl.TblLoaded = false;
					tbl.TblGen = false;
					SyncMenu();
					Project.ProjErr = "";
				}
			}
		}

		//--------------------------------------------------------------
		//LoadDatabaseNames(sDbType:String,sHost:String,sPort:String,sUID:String,sPwd:String):String
		//-- load database names
		//
		public string LoadDatabaseNames(string sDbType, 
		                               string sHost, string sPort, 
		                               string sUID, string sPwd, string sSID,
		                               string sMethod, string sUrl, string sEncoding)
		{
			// ProjErr is cleared first, so an empty result with an empty ProjErr means the server
			// listed no names.
			Project.ProjErr = "";
			try
			{
				// Uses the shared AGPVars.EWSQL instance. It is configured, connected with an
				// empty database name, read and unloaded within this call.
				var sqlx = AGPVars.EWSQL;
				sqlx.License = "LICENSE_KEY_PLACEHOLDER";
				// A CONNECTIONSTRING type is handed to the SQL helper as ODBC. Every other type
				// goes through unchanged.
				string dbType = sDbType.ToUpperInvariant() == "CONNECTIONSTRING" ? "ODBC" : sDbType;
				sqlx.ServerType = dbType;
				sqlx.RegPath = "Software\\" + common.ProperPathName(AGPVars.ProductName) + "\\" + AGPVars.ProductVersion + "\\Settings";

				string quoteChr = AGPVars.QuoteChr(sDbType, sMethod);
				// A quote result of "NA" is turned into an empty quote string.
				string sQuoteChr = ((quoteChr == "NA") ? string.Empty : quoteChr);
			
				int port = 0;
				// A port that is empty or not numeric leaves port at 0, because the TryParse
				// result is ignored.
				Int32.TryParse(sPort, out port);
				sqlx.LoadDb(sHost, "", sUID, sPwd, port, sMethod, sUrl, sEncoding, sQuoteChr);
				string ret = sqlx.DatabaseNames;
				sqlx.UnLoadDb();
				return ret;
			}
			catch (Exception ex)
			{
				// Any exception, whether from configuration, connecting or listing, becomes
				// ProjErr plus an empty string.
				Project.ProjErr = ex.Message;
				return string.Empty;
			}
		}

		//--------------------------------------------------------------
		//LoadDBMySQL(sDbName:String,sDbType:String,sHost:String,sPort:String,sUID:String,sPwd:String)
		//--- load (php)MySQL database
		//
		public void LoadDBMySQL (string sDbName,
		                         string sDbType,
		                         string sHost, string sPort,
		                         string sUID, string sPwd, string sSID,
		                         string sMethod, string sUrl, string sEncoding)
		{
			//check db loaded
			if (DBCnt != 0)
			{
				Project.ProjErr = "Database already loaded.";
				return;
			}

			// Only mysql and postgresql (in any letter case) go further, and both need a database
			// name. Any other type returns silently with ProjErr unchanged.
			switch (sDbType.ToLowerInvariant())
			{
				case "mysql":
				case "postgresql":
					if (string.IsNullOrEmpty(sDbName)) {
						Project.ProjErr = "Invalid DBName specified.";
						return;
					}
					break;
				default:
					return; //should not come here
			}

			//show progress
			System.Windows.Forms.Application.DoEvents();

			//load default bootstrap
			LoadBootstrapSettings();

			//set database dbid/dbname/dbtype
			Project.DB.DBID = "DB";
			// DBID, DBName, DBType and XMLEncoding are set before LoadewDB runs. On failure only
			// DBID and DBName are cleared again.
			Project.DB.DBName = sDbName;
			Project.DB.DBType = sDbType;
			Project.XMLEncoding = sEncoding;

			//load db
			int ret = Project.DB.LoadewDB(
				sHost, sDbName, sDbType, 
			    sUID, sPwd, sPort, sSID, sMethod, sUrl, 
			    sEncoding, "", "");

			//check error
			if (ret != 0)
			{
				//clear dbid/dbname/dbtype
				Project.DB.DBID = "";
				// A message from LoadewDB is kept; the generic one is used only when there is
				// none.
				Project.DB.DBName = "";
				if (string.IsNullOrEmpty(Project.ProjErr))
					Project.ProjErr = "Load Database failed.";
			} else {
				//add default extensions
				LoadDefaultExtensions();

				//update menu
				SyncMenu();
				// Default extensions are loaded only after a successful database load, and before
				// the menu is rebuilt.
				CheckTblVar(false);
				Project.ProjErr = "";
			}
		}

		//reload extensions
		private void LoadDefaultExtensions()
		{
			try
			{
				// Each subkey under the extensions section of HKEY_CURRENT_USER describes one
				// extension through its Name, Template and XmlFile values. A missing value reads
				// as an empty string.
				string sSubKey = common.reg_Section_Extensions;
				Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
				Microsoft.Win32.RegistryKey sk1 = rk.OpenSubKey(sSubKey);
				// With no extensions section in the registry, nothing is added and nothing is
				// reported.
				if (sk1 == null) return;
				string[] subkeyNames = sk1.GetSubKeyNames();
				foreach (string strName in subkeyNames)
				{
					//read extensions
					Microsoft.Win32.RegistryKey sk2 = rk.OpenSubKey(sSubKey + "\\" + strName);
					// Calling ToString on GetValue relies on the default; a value with a
					// non-string type is converted to its string form.
					string strExtName = sk2.GetValue("Name", String.Empty).ToString();
					string strTemplate = sk2.GetValue("Template", String.Empty).ToString();
					string strXmlFile = sk2.GetValue("XmlFile", String.Empty).ToString();
					sk2.Close();
	
					//add extensions
					AddExtension(strExtName, strTemplate, strXmlFile);
				}
				// Any exception leaves the extensions added up to that point in place, with no
				// error reported.
				sk1.Close();
			}
			catch (Exception)
			{
			}
		}

		//load all for a table
		private void AddTableToExtensions(string sTableName)
		{
			// Does nothing unless a database is loaded and the table exists with TblLoaded true.
			if (DBCnt == 0) return;
			var tbl = Project.DB.TableItem(sTableName);
			if (tbl == null) return; //table not found
			if (!tbl.TblLoaded) return; //table not loaded
			// Only extensions with an XmlFile take part. An extension is applied to the table only
			// when its XML has a Project/Database/Table node.
			foreach (var e in Project._Extensions)
			{
				if (!string.IsNullOrEmpty(e.XmlFile))
				{
					string xmlPath = common.CombinePath(e.Folder, e.XmlFile);
					try
					{
						var xmldoc = new System.Xml.XmlDocument();
						// A null XmlResolver stops the load from fetching external DTDs or
						// entities that the extension XML refers to.
						xmldoc.XmlResolver = null;
						xmldoc.Load(xmlPath);
						var xmlDbNode = xmldoc.DocumentElement;
						var xmlTblNode = xmlDbNode.SelectSingleNode("//Project/Database/Table");
						// The whole document element is passed on, not the matched Table node.
						if (xmlTblNode != null)
							AddExtendedTable(e.Name, tbl.TblName, xmlDbNode);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Same flow as AddTableToExtensions one level down. The field must exist, and the
		/// extension XML must contain a Project/Database/Table/Field node.
		/// </summary>
		private void AddFieldToExtensions(string sTableName, string sFieldName)
		{
			// Returns silently when no database is loaded or the table is missing or unloaded.
			if (DBCnt == 0) return;
			var tbl = Project.DB.TableItem(sTableName);
			if (tbl == null) return; //table not found
			if (!tbl.TblLoaded) return; //table not loaded
			var fld = tbl.FieldItem(sFieldName);
			if (fld == null) return; //field not found
			foreach (var e in  Project._Extensions)
			{
				if (!string.IsNullOrEmpty(e.XmlFile))
				{
					string xmlPath = common.CombinePath(e.Folder, e.XmlFile);
					try
					{
						var xmldoc = new System.Xml.XmlDocument();
						// External DTDs and entities are not resolved here either.
						xmldoc.XmlResolver = null;
						xmldoc.Load(xmlPath);
						var xmlDbNode = xmldoc.DocumentElement;
						var xmlFldNode = xmlDbNode.SelectSingleNode("//Project/Database/Table/Field");
						if (xmlFldNode != null) {
							//add extended field
							AddExtendedField(e.Name, sTableName, sFieldName, xmlDbNode);
						}
					}
					catch
					{
					}
				}
			}
		}

		//--------------------------------------------------------------
		//LoadCustomView(sTableName:String,sSQL:String,bCopyFields:Bool)
		//--- load custom view
		//    bCopyFields copies the settings of the source fields
		public void LoadCustomView (string sTableName, string sSQL, bool bCopyFields)
		{
			//check connection
			if (DBCnt == 0) {
				// Refuses to reuse an existing name, whether it belongs to a table or a view.
				Project.ProjErr = "Database not loaded.";
				return;
			} else if (Project.DB.TableExist(sTableName)) {
				Project.ProjErr = "Table/View " + sTableName + " already exists.";
				return;
			}

			//show progress
			string sTitle = "Loading " + sTableName;
			// Opens the status window before the blocking LoadCustomView call; it is closed right
			// after the call.
			AGPVars.STATUS.ShowStatus2(lhWnd, sTitle);
			AGPVars.STATUS.DispStatus("Please wait...");
			System.Windows.Forms.Application.DoEvents();

			//load custom view
			int ret = Project.DB.LoadCustomView(
				Project.DB.DBName,
			    Project.DB.DBType,
			    Project.DB.DBPath,
			    Project.DB.DBPhyPath,
			    Project.DB.DBUseServerMapPath,
			    Project.DB.DBConnstr,
			    Project.DB.DBSchema,
			    Project.DB.DBHost,
			    Project.DB.DBPort, 
			    Project.DB.DBUID, 
			    Project.DB.DBPwd, 
			    Project.DB.DBSID,
			    Project.DB.DBConnectionMethod,
			    Project.DB.DBURL,
			    Project.DB.DBEncoding,
			    sTableName, 
				sSQL);
					
			//hide progress
			AGPVars.STATUS.CloseStatus();

			//check error
			if (ret == 0) {
				//fill source names
				AGPTable tbl = Project.DB.TableItem(sTableName);
				// Fields with a source name but an incomplete source table or field get
				// LoadSourceNames. This step must come first so the copy step below can see both
				// values.
				foreach (AGPField fld in tbl._Fields) {
					if (!String.IsNullOrEmpty(fld.FldSourceName))
						if (String.IsNullOrEmpty(fld.FldSourceTable) || String.IsNullOrEmpty(fld.FldSourceField))
							LoadSourceNames(tbl.TblName, fld.FldName);
				}

				//copy field settings
				if (bCopyFields)
				{
					// Only fields whose source table and field are both known get settings copied.
					// The exception list is applied and phrases are not copied.
					foreach (AGPField fld2 in tbl._Fields)
					{
						if (!String.IsNullOrEmpty(fld2.FldSourceTable) && !String.IsNullOrEmpty(fld2.FldSourceField)) {
							_CopyFieldSettings(fld2.FldSourceTable, fld2.FldSourceField,
								tbl.TblName, fld2.FldName, true, false);
						}
					}
				}

				AddTableToExtensions(sTableName);

				//update menu
				SyncMenu();
				CheckTblVar(false);
				Project.ProjErr = "";
			} else {
				if (string.IsNullOrEmpty(Project.ProjErr))
					Project.ProjErr = "Load custom view failed.";
			}
		}

		public void LoadView (string sViewName, string sSQL, bool bCopyFields)
		{
			// Loads the view as an ordinary table through LoadTable and treats an empty ProjErr as
			// success, because LoadTable returns nothing.
			if (DBCnt == 0) { //database loaded
				Project.ProjErr = "Database not loaded.";
				return;
			} else {
				LoadTable(sViewName);
				if (string.IsNullOrEmpty(Project.ProjErr)) {
					if
 (Project.DB.TableExist(sViewName)) {
						var tbl = Project.DB.TableItem(sViewName);
						// A TblType already set by the loader is kept; VIEW is assigned only when
						// it is empty.
						if (string.IsNullOrEmpty(tbl.TblType))
							tbl.TblType = "VIEW";
						if (bCopyFields) //copy db/table/fields settings from source
						{
							// The SQL is stored in both TblSQL and TblCustomSQL before
							// ParseCustomSql runs. TblCustomSQL is cleared again after the field
							// loop, so only TblSQL keeps it.
							tbl.TblSQL = sSQL;
							tbl.TblCustomSQL = sSQL;
							tbl.ParseCustomSql();

							//copy source table/field
							foreach (var fld in tbl._Fields) {
								if (!string.IsNullOrEmpty(fld.FldSourceTable) && !string.IsNullOrEmpty(fld.FldSourceField))
									_CopyFieldSettings(fld.FldSourceTable, fld.FldSourceField, tbl.TblName, fld.FldName, true, false);
								// After copying, every source mapping and alias flag is cleared.
								// This applies to each field, including those that had no source
								// to copy from.
								fld.FldAlias = false;
								fld.FldSourceName = string.Empty;
								fld.FldSourceTable = string.Empty;
								fld.FldSourceField = string.Empty;
							}

							tbl.TblCustomSQL = string.Empty;
						}
					}
				}
			}
		}

		public bool ChangeCustomViewToView(string SourceName, string TargetName)
		{
			// Empty names or a missing source return false without setting ProjErr.
			if (String.IsNullOrEmpty(SourceName) || String.IsNullOrEmpty(TargetName))
				return (false);
			else if (!Project.DB.TableExist(SourceName))
				return (false);
			// Only a custom view with no recorded TblCustomError can be converted.
			AGPTable SourceTable = Project.DB.TableItem(SourceName);
			if (SourceTable.TblType != "CUSTOMVIEW") {
				 Project.ProjErr = "Source table is not a custom view.";
				return (false);
			} else if (!String.IsNullOrEmpty(SourceTable.TblCustomError)) {
				 Project.ProjErr = "Custom view has error.";
				return (false);
			}
			//load view
			Project.CustomViewSchema = new AGPDatabase();
			Project.CustomViewSchema.DBLoadSchema = true;
			int ret = Project.CustomViewSchema.LoadDb(
				Project.DB.DBName,
				Project.DB.DBType,
				Project.DB.DBPath,
				Project.DB.DBPhyPath,
				Project.DB.DBUseServerMapPath,
				Project.DB.DBConnstr,
				Project.DB.DBSchema,
				Project.DB.DBHost,
				Project.DB.DBPort, 
				Project.DB.DBUID, 
				Project.DB.DBPwd, 
				Project.DB.DBSID,
				Project.DB.DBConnectionMethod,
				Project.DB.DBURL,
				Project.DB.DBEncoding,
				TargetName, 
				string.Empty);
			// Exactly one table must come back; the method then reads it as item 1.
			if (ret != 0 || Project.CustomViewSchema.TableCount != 1) {
				Project.CustomViewSchema = null;
				Project.ProjErr = "Load view failed.";
				return (false);
			}
			AGPTable TargetTable = Project.CustomViewSchema.TableItem(1);
			// Equal field counts plus every view field name existing in the custom view means the
			// two sets of names match. For example, custom view {id, name} against view {id,
			// title} fails on title.
			if (TargetTable.FieldCount != SourceTable.FieldCount) {
				Project.CustomViewSchema = null;
				Project.ProjErr = "Fields mismatched.";
				return (false);
			}
			foreach (AGPField FldF in TargetTable._Fields) {
				if (!SourceTable.FieldExist(FldF.FldName)) {
					Project.CustomViewSchema = null;
					Project.ProjErr = "Fields mismatched.";
					return (false);
				}
			}
			// Each custom view field gets the view field's schema through CopyFieldSchema, and its
			// alias and source mapping are cleared. Field order and other settings stay with the
			// existing entries.
			foreach (AGPField FldF in TargetTable._Fields) {
				if (SourceTable.FieldExist(FldF.FldName)) {
					var SourceField = SourceTable.FieldItem(FldF.FldName);
					CopyFieldSchema(FldF, ref SourceField, false);
					SourceField.FldAlias = false;
					SourceField.FldSourceName = String.Empty;
					SourceField.FldSourceTable = String.Empty;
					SourceField.FldSourceField = String.Empty;
				}
			}
			// The custom view takes the view's table type and loses its SQL, so it stops being a
			// CUSTOMVIEW.
			SourceTable.TblType = TargetTable.TblType;
			SourceTable.TblCustomSQL = String.Empty;
			Project.CustomViewSchema = null;
			// A rename is done only when the names differ, after all field changes are made under
			// the old name.
			if (TargetName != SourceName) {
				Project.DB.ChangeTable(SourceName, TargetName);
			}
			return (true);
		}
		
		//--------------------------------------------------------------
		//CopyTableSettings(sSourceTable:String,sTargetTable:String):Bool
		//
		public bool CopyTableSettings(string SourceTable, string TargetTable)
		{
			// The public form always copies phrases as well.
			return _CopyTableSettings(SourceTable, TargetTable, true);
		}

		/// <summary>
		/// Copies the table-level settings first, then each field of the same name, then the
		/// phrases if asked. Both tables must exist or nothing is copied.
		/// </summary>
		private bool _CopyTableSettings(string SourceTable, string TargetTable, bool bCopyPhrase = false)
		{

			if (!Project.DB.TableExist(SourceTable))
				return (false);
			var SrcTbl = Project.DB.TableItem(SourceTable);
			if (!Project.DB.TableExist(TargetTable)) 
				return (false);
			var DestTbl = Project.DB.TableItem(TargetTable);

			//copy other table properties
			System.Reflection.PropertyInfo[] PInfos = SrcTbl.GetType().GetProperties();
			// Only public properties are copied by reflection. Names in TableSyncExceptionList,
			// names ending in _Serialized, read-only target properties and null source values are
			// skipped, so a null in the source never clears the target.
			foreach (System.Reflection.PropertyInfo PInfoC in PInfos) {
				//skip except list
				if (Enumerable.Contains(AGPVars.TableSyncExceptionList, PInfoC.Name) 
				    || PInfoC.Name.EndsWith("_Serialized"))
					continue;
				//set value
				System.Reflection.PropertyInfo PInfoS = DestTbl.GetType().GetProperty(PInfoC.Name);
				if (PInfoS != null && PInfoS.CanWrite) {
					//copy only non-null
					object v = PInfoC.GetValue(SrcTbl, null);
					if (v != null)
						PInfoS.SetValue(DestTbl, v, null);
				}
			}

			//copy db/table/field settings from source
			foreach (var fld in SrcTbl._Fields)
				_CopyFieldSettings(SourceTable, fld.FldName, TargetTable, fld.FldName, true, bCopyPhrase);
			
			if (bCopyPhrase)
			{
				//copy phrases
				var SourcePhrase = new List<AGPLanguage.AGTablePhrase>();
				// Matches are gathered into a separate list and added after the loop, because
				// adding to TablePhrases while enumerating it would break the foreach. Existing
				// target phrases are not checked, so each call appends another copy.
				foreach (var tp in Project.TablePhrases) {
					if (!String.IsNullOrEmpty(tp.Phrase) && tp.TableName == SourceTable) {
						var tp1 = new AGPLanguage.AGTablePhrase();
						tp1.LanguageId = tp.LanguageId;
						tp1.TableName = TargetTable;
						tp1.TableAttribute = tp.TableAttribute;
						tp1.Phrase = tp.Phrase;
						SourcePhrase.Add(tp1);
					}
				}
				Project.TablePhrases.AddRange(SourcePhrase);
			}
			
			return (true);
		}

		//--------------------------------------------------------------
		//CopyFieldSettings(sSourceTable:String,sSourceField:String,sTargetTable:String,sTargetField:String):Bool
		//
		public bool CopyFieldSettings(string SourceTable,string SourceField, string TargetTable, string TargetField)
		{
			// The public form applies the exception list and also copies phrases.
			return _CopyFieldSettings(SourceTable, SourceField, TargetTable, TargetField, true, true);
		}
		
		/// <summary>
		/// Both the source and target table and field must exist, or false is returned before
		/// anything changes.
		/// </summary>
		private bool _CopyFieldSettings(string SourceTable,string SourceField, string TargetTable, string TargetField, bool bCheckException = true, bool bCopyPhrase = false)
		{
			//get source database
			if (!Project.DB.TableExist(SourceTable))
				return (false);
			var SrcTbl = Project.DB.TableItem(SourceTable);
			if (!SrcTbl.FieldExist(SourceField))
				return (false);
			var SrcFld = SrcTbl.FieldItem(SourceField);
	
			//get target database
			if (!Project.DB.TableExist(TargetTable)) 
				return (false);
			var DestTbl = Project.DB.TableItem(TargetTable);
			if (!DestTbl.FieldExist(TargetField))
				return (false);
			var DestFld = DestTbl.FieldItem(TargetField);
	
			//copy field properties
			System.Reflection.PropertyInfo[] PInfos = SrcFld.GetType().GetProperties();
			// Properties ending in _Serialized are always skipped. FieldSyncExceptionList is
			// checked only when bCheckException is true. As with tables, null values and read-only
			// properties are not copied.
			foreach (System.Reflection.PropertyInfo PInfoC in PInfos)
			{
				//skip except list
				if (PInfoC.Name.EndsWith("_Serialized")
				    || (bCheckException && Enumerable.Contains(AGPVars.FieldSyncExceptionList, PInfoC.Name)))
					continue;
				//set value
				System.Reflection.PropertyInfo PInfoS = DestFld.GetType().GetProperty(PInfoC.Name);
				if (PInfoS != null && PInfoS.CanWrite) {
					//copy only non-null
					object v = PInfoC.GetValue(SrcFld, null);
					if (v != null)
						PInfoS.SetValue(DestFld, v, null);
				}
			}
			
			// Copies each non-empty phrase of the source field, retargeted to the target table and
			// field. Like table phrases, they are gathered first and added after the loop.
			if (bCopyPhrase)
			{
				//copy phrases
				var SourcePhrase = new List<AGPLanguage.AGFieldPhrase>();
				foreach (var fp in Project.FieldPhrases) {
					if (!String.IsNullOrEmpty(fp.Phrase) 
					    && fp.TableName == SourceTable 
					    && fp.FieldName == SourceField) {
						var fp1 = new AGPLanguage.AGFieldPhrase();
						fp1.LanguageId = fp.LanguageId;
						fp1.TableName = TargetTable;
						fp1.FieldName = TargetField;
						fp1.FieldAttribute = fp.FieldAttribute;
						fp1.Phrase = fp.Phrase;
						SourcePhrase.Add(fp1);
					}
				}
				Project.FieldPhrases.AddRange(SourcePhrase);
			}
			return (true);
		}
		
		#endregion
	}
}
