using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace DORLERO
{
    public partial class AGP
    {

    /// <summary>
    /// Splits the field's FldSourceName at its dot into a table and a field name, trims each part,
    /// and strips one leading and one trailing character from a part only when it both starts with
    /// DBQuoteS and ends with DBQuoteE. With quote characters [ and ], "[Orders].[ID]" becomes
    /// Orders and ID. The field's source table and field are set only when that table and field
    /// exist in Project.DB. Otherwise the earlier values stay.
    /// </summary>
    private void LoadSourceNames(string sTableName, string sFieldName)
    {

        // Field lookup to field selected
        AGPTable Tbl = Project.DB.TableItem(sTableName);
        if (Tbl == null)
            return;

        // Get field
        AGPField Fld = Tbl.FieldItem(sFieldName);
        if (Fld == null)
            return;

        // Get field source name
        string sName = Fld.FldSourceName;
        if (!string.IsNullOrEmpty(sName))
        {
            string[] aNames = sName.Split('.');
            // Only a two-part name is handled. A name such as a.b.c splits into three parts, and a
            // name without a dot splits into one, so the field is left unchanged in both cases.
            if (aNames.Length == 2)
            {
                string sSourceTable = aNames[0].Trim();
                if (sSourceTable.StartsWith(Project.DB.DBQuoteS) && sSourceTable.EndsWith(Project.DB.DBQuoteE)) { // Remove quota
                    sSourceTable = sSourceTable.Substring(1, sSourceTable.Length - 2);
                }
                string sSourceField = aNames[1].Trim();
                if (sSourceField.StartsWith(Project.DB.DBQuoteS) && sSourceField.EndsWith(Project.DB.DBQuoteE)) { // Remove quota
                    sSourceField = sSourceField.Substring(1, sSourceField.Length - 2);
                }

                // Set field source table and source field
                if (Project.DB.TableExist(sSourceTable) && Project.DB.TableItem(sSourceTable).FieldExist(sSourceField))
                {
                    Fld.FldSourceTable = sSourceTable;
                    Fld.FldSourceField = sSourceField;
                }
            }
        }
    }

    // ----------------------------------------------------
    // Load report
    //
    public bool LoadReport(string sTableName, string sFromTableName)
    {

        // init vars
        if (DBCnt == 0)
        {
            // Without a loaded database, or when the requested name is already a table or view,
            // the method sets ProjErr and returns false before it shows any status or changes
            // anything.
            Project.ProjErr = "Database not loaded.";
            return false;
        }
        if (Project.DB.TableExist(sTableName))
        {
            Project.ProjErr = "Table/View " + sTableName + " already exists.";
            return false;
        }

        // Get source table
        AGPTable fromTbl = null;
        // An empty source name is allowed and produces a report with no copied fields and no
        // copied security settings. A named source must exist and have TblLoaded set, or the
        // method fails here with ProjErr set.
        if (!string.IsNullOrEmpty(sFromTableName))
        {
            fromTbl = Project.DB.TableItem(sFromTableName);
            if (fromTbl == null || !fromTbl.TblLoaded)
            {
                Project.ProjErr = "Table/View " + sFromTableName + " not exist or loaded.";
                return false;
            }
        }

        // Show status
        string sMsg = "Loading "+sTableName;
        AGPVars.STATUS.ShowStatus2(this.lhWnd, sMsg);
        AGPVars.STATUS.DispStatus("Please wait...");
        // DoEvents lets the status window paint before the synchronous work below blocks the UI
        // thread.
        Application.DoEvents();

        //
        // Add new report
        //

        // Add table
        if (Project.DB.AddTable(sTableName))
        {
            AGPTable RptTbl = Project.DB.TableItem(sTableName);

            // Set type, source and defaults
            RptTbl.TblType = "REPORT";
            // TblRptSrc keeps the source table by name. ChkReport and SyncTable later find the
            // source through it, and SyncDialogue rewrites it when that source table is renamed.
            RptTbl.TblRptSrc = sFromTableName;
            RptTbl.TblLoaded = true;
            RptTbl.TblGen = true;
            RptTbl.LoadTableDefault();

            // Copy fields
            if (!string.IsNullOrEmpty(sFromTableName))
            {
                // Security and the user ID field are copied together with the fields, so the
                // report keeps the source's row ownership setup.
                RptTbl.TblUserIDFld = fromTbl.TblUserIDFld;
                RptTbl.TblSecurity = fromTbl.TblSecurity;
                foreach (AGPField FldItem in fromTbl._Fields)
                {
                    // Fields for which AddField returns false are skipped without any error, so
                    // the report can end up with fewer fields than the source.
                    if (RptTbl.AddField(FldItem.FldName))
                    {
                        AGPField ReportFld = RptTbl.FieldItem(FldItem.FldName);
                        _CopyFieldSettings(fromTbl.TblName, FldItem.FldName, RptTbl.TblName, ReportFld.FldName, false, false);
                        // These flags are cleared after _CopyFieldSettings has run, so they end up
                        // false whatever the copy put into them. Each copied field starts with
                        // add, view, edit, every search mode, multi-update and register turned
                        // off.
                        ReportFld.FldAdd = false;
                        ReportFld.FldView = false;
                        ReportFld.FldEdit = false;
                        ReportFld.FldSearch = false;
                        ReportFld.FldBasicSearch = false;
                        ReportFld.FldExtendedBasicSearch = false;
                        ReportFld.FldMultiUpdate = false;
                        ReportFld.FldRegister = false;
                    }
                }
            }
            AGPVars.STATUS.CloseStatus();

            // Add table to extensions
            AddTableToExtensions(sTableName);

            SyncMenu();
            CheckTblVar(false);
            // ProjErr is cleared only on this success path. The early returns above leave their
            // own message in it.
            Project.ProjErr = string.Empty;
            return true;
        }
        return false;
    }

    // Clear all tables
    //
    public void UnLoadDB()
    {
        // Does nothing when no database is loaded. Otherwise it replaces the database, linked
        // databases, extensions, master/detail relations, custom scripts and menus with new empty
        // objects, re-initializes language settings, and clears the error text and the security
        // settings.
        if (DBCnt == 0)
            return;
        Project.DB = null;
        Project.DB = new AGPDatabase();
        Project.LinkDBs = null;
        Project.LinkDBs = new List<AGPLinkDatabase>();
        Project._Extensions = null;
        Project._Extensions = new List<AGPExtension>();
        Project.MasterDetails = null;
        Project.MasterDetails = new List<AGPMasterDetail>();
        Project.CustomScripts = null;
        Project.CustomScripts = new List<AGPCustomScript>();
        Project._Menus = null;
        Project._Menus = new List<AGPMenu>();
        Project.Language.InitSettings();
        Project.ProjErr = string.Empty;
        ClearSecuritySetting();
        // Forces a collection and then blocks until pending finalizers of the discarded project
        // objects have run.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    // Clear security setting
    //
    private void ClearSecuritySetting()
    {
        // Resets security to type "None" and empties the login ID, password, security table and
        // its login and password field names.
        Project.SecType = "None";
        Project.SecLoginID = string.Empty;
        Project.SecPasswd = string.Empty;
        Project.SecTbl = string.Empty;
        Project.SecLoginIDFld = string.Empty;
        Project.SecPasswdFld = string.Empty;
    }

    // Check DB
    //
    public int CheckDB()
    {
        // With no database loaded the result is 0 changes, and the error fields are not touched.
        if (DBCnt == 0) return 0;

        // Init vars
        Project.ProjErr = string.Empty;
        // Both error fields are cleared first, so any non-empty ProjErr after the schema check
        // must come from this run.
        Project.ProjErrDb = string.Empty;
        int iChg = 0;

        // Check schema
        int iSchkChg = ChkSchema();
        // ChkSchema returns 0 and sets ProjErr when the load fails. Custom views, link tables and
        // reports are then not checked, so callers must look at ProjErr to tell "no change" from
        // "failed".
        if (!string.IsNullOrEmpty(Project.ProjErr)) return 0; // Check db error
        iChg += iSchkChg;

        // Check custom view
        iChg += ChkAllCustoms();

        // Check link database / table
        iChg += ChkAllLinkTables();

        // Check report
        iChg += ChkAllReports();

        // The result is a plain sum of the four checks. For example, 3 schema changes, 0 custom
        // view changes, 1 link table change and 2 report changes return 6.
        return iChg;
    }

    // Check table
    public int CheckTable(string TableName)
    {
        if (DBCnt == 0) return 0;

        // Check table
        if (!Project.DB.TableExist(TableName))
        {
            // A missing table returns 1, so callers see it as a change. ProjErr explains why.
            Project.ProjErr = "Table not exist.";
            return 1;
        }
        AGPTable Tbl = Project.DB.TableItem(TableName);
        // Only TABLE, VIEW, CUSTOMVIEW and LINKTABLE entries can be checked one by one. REPORT and
        // any other type are rejected with ProjErr set.
        if (Tbl.TblType != "TABLE" && Tbl.TblType != "VIEW" && Tbl.TblType != "CUSTOMVIEW" && Tbl.TblType != "LINKTABLE")
        {
            Project.ProjErr = "Incorrect table type.";
            return 1;
        }

        if (Tbl.TblType == "CUSTOMVIEW") { // Check custom view
            return ChkCustom(TableName);
        }else if(Tbl.TblType == "LINKTABLE"){ // Check link table
            // The single link table is wrapped in a one-item list that keys it by its project
            // table name, so it goes through the same ChkLinkTables path as the grouped check in
            // ChkAllLinkTables.
            return ChkLinkTables(Tbl.LinkDBID, new List<AGPLinkTable>(){new AGPLinkTable(){TableName=Tbl.LinkTableName, ProjectTableName=TableName}});
        }else{ // Check schema
            return ChkSchema(TableName);
        }
    }

    // Check schema
    //
    private int ChkSchema(string TableName = "")
    {
        // Any earlier schema is discarded and a fresh one is loaded. An empty TableName loads the
        // whole database, and a name is passed on to LoadDb for that single table.
        if (Project.DBSchema != null) Project.DBSchema = null;
        Project.DBSchema = new AGPDatabase();
        Project.DBSchema.DBLoadSchema = true;

        // Is MS SQL Server?
        if (Project.DB.DBType.ToUpperInvariant().Contains("MICROSOFT SQL SERVER")) {
            // For SQL Server, the host and port parsed from the connection string overwrite DBHost
            // and DBPort when the parsed host is non-empty, so the separate host and port
            // arguments passed to LoadDb agree with the connection string.
            string[] hp = AGPVars.GetHostPortFromConnstr(Project.DB.DBConnstr);
            if (hp.Length >= 2 && !string.IsNullOrEmpty(hp[0])) {
                if (hp[0] != Project.DB.DBHost) Project.DB.DBHost = hp[0];
                if (hp[1] != Project.DB.DBPort) Project.DB.DBPort = hp[1];
            }
        }

        // Load database
        int iErr = Project.DBSchema.LoadDb(Project.DB.DBName, Project.DB.DBType, Project.DB.DBPath, Project.DB.DBPhyPath,
            Project.DB.DBUseServerMapPath, Project.DB.DBConnstr, Project.DB.DBSchema, Project.DB.DBHost,
            Project.DB.DBPort, Project.DB.DBUID, Project.DB.DBPwd, Project.DB.DBSID, Project.DB.DBConnectionMethod, Project.DB.DBURL, Project.DB.DBEncoding,
            TableName, string.Empty);
        if (iErr != 0)
        {
            // On failure, ProjErrDb names the database, and whatever text LoadDb left in ProjErr
            // is wrapped with the database name and type. The schema is dropped and 0 is returned.
            Project.ProjErrDb = Project.DB.DBID;
            Project.ProjErr = "Load database " + Project.DB.DBName + "(" + Project.DB.DBType + ") failed. Reason: " + Project.ProjErr;
            Project.DBSchema = null;
            return 0;
        }

        // Show status
        if (string.IsNullOrEmpty(TableName))
        {
            // The status window is shown only for a whole-database check, and is closed under the
            // same condition further down.
            string sMsg = "Checking Database";
            AGPVars.STATUS.ShowStatus2(this.lhWnd, sMsg);
            AGPVars.STATUS.DispStatus("Please wait...");
        }

        // Database-wide totals: tables added, changed and deleted, tables whose key changed, and
        // fields added, changed and deleted.
        int iAddedTblCnt, iChgTblCnt, iDelTblCnt, iChgTblKeyCnt, iAddedFldCnt, iChgFldCnt, iDelFldCnt;

        // Check table (New)
        iAddedTblCnt = iChgTblCnt = iDelTblCnt = iChgTblKeyCnt = iAddedFldCnt = iChgFldCnt = iDelFldCnt = 0;
        int iAddedFldCnt1, iChgFldCnt1, iDelFldCnt1, iSameFldCnt1;
        // Per-table field counters. They are reset for each project TABLE or VIEW and added into
        // the totals after each schema table.
        iAddedFldCnt1 = iChgFldCnt1 = iDelFldCnt1 = iSameFldCnt1 = 0;
        // TableItem is indexed from 1 to TableCount inclusive here and in the deleted-table loop
        // below.
        for (int i = 1; i <= Project.DBSchema.TableCount; i++)
        {
            AGPTable SchemaTbl = Project.DBSchema.TableItem(i);
            // Check current table only
            if (string.IsNullOrEmpty(TableName) || SchemaTbl.TblName == TableName)
            {
                if (Project.DB.TableExist(SchemaTbl.TblName))
                {
                    AGPTable ProjTbl = Project.DB.TableItem(SchemaTbl.TblName);
                    // Get field count (non-custom fields)
                    int iChkFldCnt = 0;
                    // The baseline counts only native fields. Custom fields have no column in the
                    // database and must not be counted as deleted.
                    foreach (AGPField FldTbl in ProjTbl._Fields)
                    {
                        if (!FldTbl.FldIsCustom)
                            iChkFldCnt++;
                    }
                    // Check table type & fields
                    if (ProjTbl.TblType == "TABLE" || ProjTbl.TblType == "VIEW")
                    {
                        iAddedFldCnt1 = iChgFldCnt1 = iDelFldCnt1 = iSameFldCnt1 = 0;
                        ProjTbl.TblSchema = SchemaTbl.TblSchema;
                        // An unloaded project table only takes over TblSchema from the database
                        // and adds nothing to the counts.
                        if (ProjTbl.TblLoaded) // Only check loaded table
                        {
                            // Check table key
                            if (ProjTbl.TblType == "TABLE")
                            {
                                // Both key strings go through common.SortKey before they are
                                // compared. Any difference adds one key change, separate from the
                                // field counts.
                                if (common.SortKey(ProjTbl.TblKey) != common.SortKey(SchemaTbl.TblKey))
                                    iChgTblKeyCnt++;
                            }

                            bool bChgField = false;
                            foreach (AGPField SchemaFld in SchemaTbl._Fields)
                            {
                                if (ProjTbl.FieldExist(SchemaFld.FldName))
                                {
                                    AGPField ProjFld = ProjTbl.FieldItem(SchemaFld.FldName);
                                    // A database column whose name matches a custom project field
                                    // counts as added, not compared, because the project holds no
                                    // native definition for it.
                                    if (ProjFld.FldIsCustom) // Skip custom fields
                                    {
                                        iAddedFldCnt1++;
                                        bChgField = true;
                                    }
                                    else if (!ChkSchemaField(SchemaFld, ProjFld))
                                    {
                                        iChgFldCnt1++;
                                        bChgField = true;
                                    }
                                    else
                                    {
                                        iSameFldCnt1++;
                                    }
                                }
                                else
                                { // New field?
                                    iAddedFldCnt1++;
                                    bChgField = true;
                                }
                            }
                            // The table counts once as changed when its native field count differs
                            // from the schema's or when any field was added or changed. Five
                            // native fields against a schema of six with one new column count as
                            // one changed table.
                            if (SchemaTbl.FieldCount != iChkFldCnt || bChgField)
                                iChgTblCnt++;
                            // Deleted fields are the native project fields that were matched
                            // neither as changed nor as same. For example, 5 native fields with 3
                            // same and 1 changed give 1 deleted.
                            iDelFldCnt1 = iChkFldCnt - (iChgFldCnt1 + iSameFldCnt1);
                        }
                    }
                }
                else // Table not loaded
                {
                    // A schema table that is missing from the project counts as one added table,
                    // and all of its fields count as added.
                    iAddedFldCnt1 = SchemaTbl.FieldCount;
                    iChgFldCnt1 = iDelFldCnt1 = 0;
                    iAddedTblCnt++;
                }
                // Count added fields / changed fields / deleted fields
                iAddedFldCnt += iAddedFldCnt1;
                iDelFldCnt += iDelFldCnt1;
                iChgFldCnt += iChgFldCnt1;
            }
        }

        // Check deleted table
        for (int i = 1; i <= Project.DB.TableCount; i++)
        {
            AGPTable Tbl = Project.DB.TableItem(i);
            // Check current table only
            if (string.IsNullOrEmpty(TableName) || Tbl.TblName == TableName)
            {
                // Only project TABLE and VIEW entries can count as deleted. The match needs the
                // same name and type, so a table that became a view counts as one deleted table
                // plus one added table.
                if (Tbl.TblType == "TABLE" || Tbl.TblType == "VIEW")
                {
                    bool bTblFound = (Project.DBSchema._Tables.Find(t => t.TblName == Tbl.TblName && t.TblType == Tbl.TblType) != null);
                    if (!bTblFound)
                    {
                        // All fields of a deleted table count as deleted, custom fields included.
                        iDelFldCnt += Tbl.FieldCount;
                        iDelTblCnt++;
                    }
                }
            }
        }
        if (string.IsNullOrEmpty(TableName))
            AGPVars.STATUS.CloseStatus();
        int iTotalChanges = iAddedTblCnt + iChgTblCnt + iDelTblCnt + iChgTblKeyCnt + iAddedFldCnt + iChgFldCnt + iDelFldCnt;
        // The loaded schema survives only a whole-database check that found changes, so
        // SynchronizeDB can reuse it. Single-table checks and checks with no change release it.
        if (iTotalChanges == 0 || !string.IsNullOrEmpty(TableName)) // No change, or one table's schema only
            Project.DBSchema = null;
        return iTotalChanges;
    }
    // Check schema fields (compare schema field with project field)
    //
    private bool ChkSchemaField(AGPField FldSchema, AGPField Fld, bool bCustomView = false, string sFldTagValues = "")
    {
        // When the project field's NativeDataType is 0, this method writes one into the project
        // field: the schema's native type if FldType agrees, otherwise the field's own FldType.
        // The field then matches only if its native type, size, unique index, auto-increment,
        // attribute and database default all agree, with a null default treated as equal to an
        // empty one.
        bool chkSchemaField = true;

        // Check native data type / field length / unique index / autoincrement / attribute / DB default
        if (Fld.NativeDataType == 0)
        {
            if (Fld.FldType == FldSchema.FldType)
                Fld.NativeDataType = FldSchema.NativeDataType;
            else
                Fld.NativeDataType = Fld.FldType;
        }

        chkSchemaField = (FldSchema.NativeDataType == Fld.NativeDataType)
                && FldSchema.FldSize == Fld.FldSize
                && FldSchema.FldUniqueIdx == Fld.FldUniqueIdx
                && FldSchema.FldAutoIncrement == Fld.FldAutoIncrement
                && FldSchema.FldAttribute == Fld.FldAttribute
                && (FldSchema.FldDbDefault ?? string.Empty) == (Fld.FldDbDefault ?? string.Empty);

        // Check values for radio button/ checkbox/select box
        if (chkSchemaField && !bCustomView)
        {
            // For the types 247 and 248, marked as enum and set, the value lists must also agree
            // by CompareTagValues. The bCustomView flag skips this step.
            if (FldSchema.NativeDataType == 247 || FldSchema.NativeDataType == 248) // Enum / set
            {
                string sFldTagValues1 = FldSchema.FldTagValues;
                // A non-empty sFldTagValues argument replaces the schema's own value list in that
                // comparison.
                if (!string.IsNullOrEmpty(sFldTagValues))
                    sFldTagValues1 = sFldTagValues;
                chkSchemaField = CompareTagValues(sFldTagValues1, Fld.FldTagValues);
            }
        }

        return chkSchemaField;
    }
    //
    // Check Field current easier
    //
    private bool ChkField(AGPField FldSchema, AGPField Fld)
    {
        // Same comparison as ChkSchemaField, except that the database default is ignored and there
        // is no override or custom-view flag. ChkReport uses it to compare report fields with
        // their source fields, and it also fills in a missing NativeDataType.
        if (Fld.NativeDataType == 0)
        {
            if (Fld.FldType == FldSchema.FldType)
                Fld.NativeDataType = FldSchema.NativeDataType;
            else
                Fld.NativeDataType = Fld.FldType;
        }

        bool chkField = (FldSchema.NativeDataType == Fld.NativeDataType) && FldSchema.FldSize == Fld.FldSize && FldSchema.FldUniqueIdx == Fld.FldUniqueIdx && FldSchema.FldAutoIncrement == Fld.FldAutoIncrement && FldSchema.FldAttribute == Fld.FldAttribute;

        // Check values
        if (chkField)
        {
            if (FldSchema.NativeDataType == 247 || FldSchema.NativeDataType == 248) // Enum / set
                chkField = CompareTagValues(FldSchema.FldTagValues, Fld.FldTagValues);
        }
        return chkField;
    }

    // Compare Tag Values
    private bool CompareTagValues(string TagVal1, string TagVal2)
    {
        // Identical strings are equal at once. Otherwise both are split into entries at "|",
        // dropping empty entries, and only the part before the first comma of each entry is
        // compared, in order.
        if (TagVal1 == TagVal2)
        {
            return true;
        }
        else
        {
            // Split into lines
            string[] aVal1 = TagVal1.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            string[] aVal2 = TagVal2.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            if (aVal1.Length != aVal2.Length)
            {
                return false;
            }
            else // Split each line
            {
                for (int i = 0; i < aVal1.Length; i++)
                {
                    string[] sVals1 = aVal1[i].Split(',');
                    string[] sVals2 = aVal2[i].Split(',');
                    if (sVals1[0] != sVals2[0]) return false;
                }
                return true;
            }
        }
    }

    // Merge TagValue text
    private string MergeTagValues(string TagVal1, string TagVal2)
    {
        // Split into lines
        string[] aVal1 = TagVal1.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        // For each entry of the first list, the method takes the first entry of the second list
        // with the same leading value and at least two comma parts, and rewrites the entry as that
        // value plus the second entry's second part. Later parts are dropped. Each entry is
        // followed by "|". For example, "1,Yes|0,No" merged with "0,Nein" gives "1,Yes|0,Nein|".
        string[] aVal2 = TagVal2.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

        // Merge values
        for (int i = 0; i < aVal1.Length; i++)
        {
            string[] sVals1 = aVal1[i].Split(',');
            for (int j = 0; j < aVal2.Length; j++)
            {
                string[] sVals2 = aVal2[j].Split(',');
                if (sVals2.Length >= 2 && sVals1[0] == sVals2[0])
                {
                    aVal1[i] = sVals1[0] + "," + sVals2[1];
                    break;
                }
            }
        }

        // Merge into lines
        string sMergedVal = string.Empty;
        for (int i = 0; i < aVal1.Length; i++)
            sMergedVal += aVal1[i] + "|";
        return sMergedVal;
    }

    // Check all custom views
    //
    private int ChkAllCustoms()
    {
        // Shows its own status window, adds up ChkCustom over every CUSTOMVIEW table in the
        // project, and closes the window afterwards.
        string sMsg = "Checking Custom View";
        AGPVars.STATUS.ShowStatus2(this.lhWnd, sMsg);
        AGPVars.STATUS.DispStatus("Please wait...");

        int iChg = 0;
        foreach (AGPTable Tbl in Project.DB._Tables)
        {
            if (Tbl.TblType == "CUSTOMVIEW")
                iChg += ChkCustom(Tbl.TblName);
        }
        AGPVars.STATUS.CloseStatus();
        return iChg;
    }

    // Check custom view
    //
    private int ChkCustom(string sTable)
    {
        // Counts differences between a custom view's stored fields and the columns produced by
        // running its TblCustomSQL, using the same added/changed/deleted arithmetic as ChkSchema.
        int iAddedFldCnt = 0;
        int iChgFldCnt = 0;
        int iDelFldCnt = 0;
        int iSameFldCnt = 0;

        // Get table info
        AGPTable ProjTbl = Project.DB.TableItem(sTable);

        // A name that is not in the project gives 0 changes.
        if (ProjTbl == null)
            return 0;

        // Get projfile field count
        int iChkFldCnt = 0;
        foreach (AGPField ProjFld in ProjTbl._Fields)
        {
            if (!ProjFld.FldIsCustom)
                iChkFldCnt++;
        }

        // Load schema
        Project.CustomViewSchema = new AGPDatabase();
        Project.CustomViewSchema.DBLoadSchema = true;
        // A failed load stores ProjErr in the view's TblCustomError and returns 0, so a broken
        // view adds no changes. A successful load clears any earlier error.
        int iErr = Project.CustomViewSchema.LoadCustomView(Project.DB.DBName, Project.DB.DBType, Project.DB.DBPath, Project.DB.DBPhyPath,
            Project.DB.DBUseServerMapPath, Project.DB.DBConnstr, Project.DB.DBSchema, Project.DB.DBHost,
            Project.DB.DBPort, Project.DB.DBUID, Project.DB.DBPwd, Project.DB.DBSID, Project.DB.DBConnectionMethod, Project.DB.DBURL, Project.DB.DBEncoding,
            ProjTbl.TblName, ProjTbl.TblCustomSQL);
        if (iErr > 0)
        {
            ProjTbl.TblCustomError = Project.ProjErr;
            return 0; // Error
        }
        else
        {
            ProjTbl.TblCustomError = string.Empty;
        }

        // Check table type & fields
        AGPTable SchemaTbl = Project.CustomViewSchema.TableItem(1);
        // The loaded schema's first table holds the view's result columns.
        foreach (AGPField SchemaFld in SchemaTbl._Fields)
        {
            if (ProjTbl.FieldExist(SchemaFld.FldName))
            {
                AGPField ProjFld = ProjTbl.FieldItem(SchemaFld.FldName);
                //Find values for radio button/ checkbox/ selectbox
                string sFldTags = string.Empty;
                // For the enum and set types 247 and 248 with a source table and field set, the
                // value list is read from that project field and passed to ChkSchemaField.
                if (ProjFld.NativeDataType == 247 || ProjFld.NativeDataType == 248) // Enum / set
                {
                    if (!string.IsNullOrEmpty(ProjFld.FldSourceTable) && !string.IsNullOrEmpty(ProjFld.FldSourceField))
                        sFldTags = GetFldTagValues(ProjFld.FldSourceTable, ProjFld.FldSourceField); // Get field 'Values' for source table/ source field
                }

                // Unlike ChkSchema, a project field matched here is compared even when it is
                // custom.
                if (!ChkSchemaField(SchemaFld, ProjFld, true, sFldTags))
                {
                    iChgFldCnt++;
                }
                else
                {
                    iSameFldCnt++;
                }
            }
            else
            { // New field?
                iAddedFldCnt++;
            }
        }
        // For example, 4 native project fields with 2 same and 1 changed give 1 deleted.
        iDelFldCnt = iChkFldCnt - (iChgFldCnt + iSameFldCnt);

        Project.CustomViewSchema = null; // Clear schema

        // Table-level counts are not part of the result, only field counts.
        return iAddedFldCnt + iChgFldCnt + iDelFldCnt;
    }

    // Check all link tables
    //
    private int ChkAllLinkTables()
    {
        string sMsg = "Checking Link Table";
        AGPVars.STATUS.ShowStatus2(this.lhWnd, sMsg);
        AGPVars.STATUS.DispStatus("Please wait...");

        int iChg = 0;
        // Link tables are grouped by LinkDBID, so each linked database is loaded once for all of
        // its tables.
        Dictionary<string, List<AGPLinkTable>> dict = new Dictionary<string, List<AGPLinkTable>>();

        // Get list of table need to check
        foreach (AGPTable Tbl in Project.DB._Tables)
        {
            if (Tbl.TblType == "LINKTABLE")
            {
                if (!dict.ContainsKey(Tbl.LinkDBID)) dict.Add(Tbl.LinkDBID, new List<AGPLinkTable>());
                dict[Tbl.LinkDBID].Add(new AGPLinkTable() { TableName = Tbl.LinkTableName, ProjectTableName = Tbl.TblName });
            }
        }

        // Check link tables
        foreach (KeyValuePair<string, List<AGPLinkTable>> kvp in dict)
        {
            iChg += ChkLinkTables(kvp.Key, kvp.Value);
            // Stops at the first database whose check leaves ProjErr set, which happens when a
            // load fails. A missing link database does not set ProjErr, so the loop goes on after
            // it.
            if (!string.IsNullOrEmpty(Project.ProjErr))
            {
                break;
            }
        }

        AGPVars.STATUS.CloseStatus();
        return iChg;
    }

    // Set table custom error message
    //
    private void SetTblCustomError(List<AGPLinkTable> Tables, string Msg)
    {
        // Names that are not in the project are skipped.
        foreach (AGPLinkTable lt in Tables)
        {
            string sTableName = lt.ProjectTableName;
            if (Project.DB.TableExist(sTableName))
            {
                AGPTable Tbl = Project.DB.TableItem(sTableName);
                Tbl.TblCustomError = Msg;
            }
        }
    }

    // Check link tables
    //
    private int ChkLinkTables(string Dbid, List<AGPLinkTable> LinkTables)
    {
        // An empty list returns 0 before any lookup or load.
        if (LinkTables.Count == 0)
            return 0;

        // Get linked database
        if (!Project.LinkDBExist(Dbid))
        {
            // A missing link database records its ID in ProjErrDb, marks every listed table with
            // the message, and returns 0 without touching ProjErr.
            Project.ProjErrDb = Dbid;
            SetTblCustomError(LinkTables, "Link database not found");
            return 0;
        }
        AGPLinkDatabase LinkDb = Project.LinkDBItem(Dbid);

        // Load schema
        Project.LinkDBSchema = new AGPDatabase();
        Project.LinkDBSchema.DBLoadSchema = true;
        // The table list is handed to the schema object before LoadDb is called.
        Project.LinkDBSchema.DBLinkTableList = LinkTables;
        int iErr = Project.LinkDBSchema.LoadDb(LinkDb.DBName, LinkDb.DBType, LinkDb.DBPath, LinkDb.DBPhyPath,
            LinkDb.DBUseServerMapPath, LinkDb.DBConnstr, LinkDb.DBSchema, LinkDb.DBHost,
            LinkDb.DBPort, LinkDb.DBUID, LinkDb.DBPwd, LinkDb.DBSID, LinkDb.DBConnectionMethod, LinkDb.DBURL, LinkDb.DBEncoding, "#", "#");
        if (iErr != 0)
        {
            Project.ProjErrDb = LinkDb.DBID;
            // The load reason left in ProjErr is wrapped, then copied with the database ID into
            // each listed table's TblCustomError.
            Project.ProjErr = "Load link database " + LinkDb.DBName + "(" + LinkDb.DBType + ") failed. Reason: " + Project.ProjErr;
            SetTblCustomError(LinkTables, "Database ("+LinkDb.DBID+"): " + Project.ProjErr);
            Project.LinkDBSchema = null;
            return 0;
        }

        // Check link table
        int iChg = 0;
        foreach (AGPLinkTable lt in LinkTables)
        {
            string sTableName = lt.ProjectTableName;

            // If table not exist
            if (!Project.DB.TableExist(sTableName) || !Project.LinkDBSchema.TableExist(sTableName))
            {
                iChg++;
                continue;
            }
            AGPTable Tbl = Project.DB.TableItem(sTableName);
            AGPTable LinkTbl = Project.LinkDBSchema.TableItem(sTableName);

            // Compare fields
            iChg += ChkLinkTable(Tbl, LinkTbl);
            // The error text is cleared only after a successful comparison.
            Tbl.TblCustomError = string.Empty;
        }

        // The link schema is released after the loop. Each call to this method loads its own.
        Project.LinkDBSchema = null; // Clear schema

        return iChg;
    }

    // Check link table
    //
    private int ChkLinkTable(AGPTable Tbl, AGPTable TblSchema)
    {
        // Compares one link table with its loaded schema, using the same counting as ChkCustom.
        // Custom project fields that match a column are compared, and the baseline counts only
        // native fields.
        int iAddedFldCnt = 0;
        int iChgFldCnt = 0;
        int iDelFldCnt = 0;
        int iSameFldCnt = 0;

        // Get projfile field count
        int iChkFldCnt = 0;
        foreach (AGPField ProjFld in Tbl._Fields)
        {
            if (!ProjFld.FldIsCustom)
                iChkFldCnt++;
        }

        // Check fields
        foreach (AGPField SchemaFld in TblSchema._Fields)
        {
            if (Tbl.FieldExist(SchemaFld.FldName))
            {
                AGPField ProjFld = Tbl.FieldItem(SchemaFld.FldName);
                if (!ChkSchemaField(SchemaFld, ProjFld))
                {
                    iChgFldCnt++;
                }
                else
                {
                    iSameFldCnt++;
                }
            }
            else
            { // New field?
                iAddedFldCnt++;
            }
        }
        // For example, 6 native fields with 5 same and 0 changed, plus 2 new columns, give 1
        // deleted and a result of 3.
        iDelFldCnt = iChkFldCnt - (iChgFldCnt + iSameFldCnt);

        return iAddedFldCnt + iChgFldCnt + iDelFldCnt;
    }

    // Get field 'Values' for source table/ source field
    //
    private string GetFldTagValues(string sTable, string sField)
    {
        // Returns the empty string when the table or the field is not found.
        AGPTable Tbl = Project.DB.TableItem(sTable);
        if (Tbl != null)
        {
            AGPField Fld = Tbl.FieldItem(sField);
            if (Fld != null) return Fld.FldTagValues;
        }
        return string.Empty;
    }

    // Check all reports
    //
    private int ChkAllReports()
    {
        // Shows a status window, adds up ChkReport over every REPORT table, and closes the window.
        string sMsg = "Checking Report";
        AGPVars.STATUS.ShowStatus2(this.lhWnd, sMsg);
        AGPVars.STATUS.DispStatus("Please wait...");

        int iChg = 0;
        foreach (AGPTable Tbl in Project.DB._Tables)
        {
            if (Tbl.TblType == "REPORT")
                iChg += ChkReport(Tbl.TblName);
        }
        AGPVars.STATUS.CloseStatus();
        return iChg;
    }

    // Check report
    //
    private int ChkReport(string sTable)
    {
        // Compares a report's fields with its source table's current fields, iterating the
        // source's fields and looking each one up in the report.
        int iAddedFldCnt = 0;
        int iChgFldCnt = 0;
        int iDelFldCnt = 0;
        int iSameFldCnt = 0;

        // Get table info
        AGPTable RptTbl = Project.DB.TableItem(sTable);
        if (RptTbl == null)
            return 0;
        string sFromTable = RptTbl.TblRptSrc;

        // Skip custom report
        if (RptTbl.TblReportType == "custom")
        {
            // Reports of type "custom" are not compared, and any earlier error on them is cleared.
            RptTbl.TblCustomError = string.Empty;
            return 0;
        }

        // Find source table in project
        if (!Project.DB.TableExist(sFromTable))
        {
            // A missing source table is recorded as an error prefixed with the product display
            // name, and 0 changes are returned.
            RptTbl.TblCustomError = AGPVars.ProductDispName + ": Source Table not found";
            return 0;
        }
        AGPTable FromTbl = Project.DB.TableItem(sFromTable);

        // Get field count
        int iChkFldCnt = 0;
        foreach (AGPField Fld1 in RptTbl._Fields)
        {
            if (!Fld1.FldIsCustom)
                iChkFldCnt++;
        }

        // Check table type & fields
        foreach (AGPField Fld1 in FromTbl._Fields)
        {
            if (RptTbl.FieldExist(Fld1.FldName))
            {
                AGPField Fld2 = RptTbl.FieldItem(Fld1.FldName);
                // ChkField is used here, so database defaults are ignored, and a report field that
                // matches a custom source field is compared too.
                if (!ChkField(Fld1, Fld2))
                {
                    iChgFldCnt++;
                }
                else
                {
                    iSameFldCnt++;
                }
            }
            else
            { // New field?
                iAddedFldCnt++;
            }
        }
        // Report fields without a counterpart in the source, other than the report's custom
        // fields, count as deleted.
        iDelFldCnt = iChkFldCnt - (iChgFldCnt + iSameFldCnt);

        return iAddedFldCnt + iChgFldCnt + iDelFldCnt;
    }

    // Synchronize DB
    //
    public void SynchronizeDB(bool CheckLinkDb)
    {
        // SyncType "ALL" is visible to the routines below while the run lasts and is reset at the
        // end.
        AGPVars.SyncType = "ALL";

        // No schema, load tables/fields
        if (Project.DBSchema == null)
        {
            // The schema kept by a whole-database CheckDB is reused. Only when none is present is
            // the full database loaded here.
            Project.DBSchema = new AGPDatabase();
            Project.DBSchema.DBLoadSchema = true;
            int iErr = Project.DBSchema.LoadDb(Project.DB.DBName, Project.DB.DBType, Project.DB.DBPath, Project.DB.DBPhyPath,
                Project.DB.DBUseServerMapPath, Project.DB.DBConnstr, Project.DB.DBSchema, Project.DB.DBHost,
                Project.DB.DBPort, Project.DB.DBUID, Project.DB.DBPwd, Project.DB.DBSID, Project.DB.DBConnectionMethod, Project.DB.DBURL, Project.DB.DBEncoding,
                string.Empty, string.Empty);
            if (iErr != 0)
            {
                Project.ProjErrDb = Project.DB.DBID;
                // On load failure, ProjErrDb and ProjErr are set and no sync step runs.
                Project.ProjErr = "Load database " + Project.DB.DBName + "(" + Project.DB.DBType + ") failed. Reason: " + Project.ProjErr;
                Project.DBSchema = null;
                return;
            }
        }

        // Check dialogue (map old tables (rename))
        SyncDialogue();

        // Synchronize schema
        SyncSchema("");
        // Project.DBSchema is needed only by SyncDialogue and SyncSchema, so it is released right
        // after them. That is why the load above has to come first.
        Project.DBSchema = null;

        // Synchronize custom views
        SyncAllCustoms();

        // Synchronize link table
        if (CheckLinkDb)
            SyncAllLinkTables();

        // Synchronize reports
        SyncAllReports();

        // Synchronize master/detail relations
        SyncMasterDetails();

        // Synchronize menu
        SyncMenu();

        // Check variables
        CheckTblVar(false);

        // Synchronize lookup
        SyncLookup();

        // Write sync log
        WriteSyncLog();

        SetTableKey();

        SetDBDataTypeCompat();

        // Clearing SyncType marks the end of the run.
        AGPVars.SyncType = string.Empty;
    }

    // Synchronize single table
    //
    public void SyncTable(string TableName)
    {
        // With no database loaded the method returns without setting any error.
        if (DBCnt == 0)
            return;

        // Check table type
        if (!Project.DB.TableExist(TableName))
        {
            Project.ProjErr = "Table not exist.";
            return;
        }
        AGPTable Tbl = Project.DB.TableItem(TableName);
        // Only TABLE, VIEW, CUSTOMVIEW and LINKTABLE entries can be synchronized one by one. Other
        // types set ProjErr and return.
        if (Tbl.TblType != "TABLE" && Tbl.TblType != "VIEW" && Tbl.TblType != "CUSTOMVIEW" && Tbl.TblType != "LINKTABLE")
        {
            Project.ProjErr = "Incorrect table type.";
            return;
        }

        // SyncType "TABLE" marks a single-table run, and SyncList is emptied so the log written
        // later covers only this table.
        AGPVars.SyncType = "TABLE";
        SyncList.Clear();

        if (Tbl.TblType == "CUSTOMVIEW")
        { // Synchronize custom view
            SyncCustom(TableName);
        }
        else if (Tbl.TblType == "LINKTABLE")
        { // Synchronize link table
            SyncLinkTable(TableName);
        }
        else
        { // Synchronize schema

            // For a table or view, a schema of just this table is loaded. On failure only
            // ProjErrDb is set before the return, and ProjErr holds whatever LoadDb left there.
            Project.DBSchema = new AGPDatabase();
            Project.DBSchema.DBLoadSchema = true;
            int iErr = Project.DBSchema.LoadDb(Project.DB.DBName, Project.DB.DBType, Project.DB.DBPath, Project.DB.DBPhyPath,
                Project.DB.DBUseServerMapPath, Project.DB.DBConnstr, Project.DB.DBSchema, Project.DB.DBHost,
                Project.DB.DBPort, Project.DB.DBUID, Project.DB.DBPwd, Project.DB.DBSID, Project.DB.DBConnectionMethod, Project.DB.DBURL, Project.DB.DBEncoding,
                TableName, string.Empty);
            if (iErr != 0)
            {
                Project.ProjErrDb = Project.DB.DBID;
                Project.DBSchema = null;
                return;
            }

            // Check dialogue (map renamed table)
            string sTableName = SyncDialogue(TableName);

            // Synchronize schema
            SyncSchema(sTableName);
            // SyncSchema has been given the name returned by SyncDialogue, which differs from
            // TableName when the user mapped this table to a renamed one. The schema is then
            // released.
            Project.DBSchema = null;
        }

        // Synchronize reports
        foreach (AGPTable ReportTbl in Project.DB._Tables)
        {
            // Only reports whose TblRptSrc equals this table's current name are resynchronized.
            if (ReportTbl.TblType == "REPORT" && ReportTbl.TblRptSrc == Tbl.TblName)
                SyncReport(ReportTbl.TblName);
        }

        // Synchronize master/detail relations / menu
        SyncMasterDetails();
        SyncMenu();

        // Check variables
        CheckTblVar(false);

        // Synchronize lookup
        SyncLookup();

        // Write sync log
        WriteSyncLog();

        // The single-table path ends with master/detail, menu, variable, lookup, log and key steps
        // like SynchronizeDB, but does not call SetDBDataTypeCompat.
        SetTableKey();

        AGPVars.SyncType = string.Empty;
    }

    // Check dialogue
    //
    private string SyncDialogue(string TableName = "")
    {
        // Lets the user map project tables and fields that no longer appear in the schema onto new
        // schema names, renaming the project items so their settings are kept. Returns TableName,
        // or its new name if it was mapped.
        string sTableName = TableName;
        Dictionary<string, string> oldTableMap = new Dictionary<string, string>();
        // SyncList is emptied here, so the rename entries added below start the log for this run.
        SyncList.Clear();

        // Check tables/ views
        string[] sTypes = new string[] { "TABLE", "VIEW" };
        // Tables and views are handled in separate passes, so a table can only be mapped to a
        // table and a view only to a view.
        for (int j = 0; j < sTypes.Length; j++)
        {

            string sType = sTypes[j];
            string sTyp = sType.ToLowerInvariant();
            List<string> OldTableList = new List<string>();
            List<string> NewTableList = new List<string>();

            // Mark sync tables/ views
            foreach (AGPTable ProjTbl in Project.DB._Tables)
            {
                if (ProjTbl.TblType == sType)
                {
                    // Before matching, each project table of this type is marked unsynced and its
                    // native fields unsynced. Custom fields are pre-marked as synced so they are
                    // never offered as old fields.
                    ProjTbl.TblSync = false;
                    foreach (AGPField Fld in ProjTbl._Fields)
                    {
                        if (Fld.FldIsCustom) // Custom field
                            Fld.FldSync = true;
                        else     // Native field
                            Fld.FldSync = false;
                    }
                }
            }

            // Get new table list
            foreach (AGPTable SchemaTbl in Project.DBSchema._Tables)
            {
                if (SchemaTbl.TblType == sType)
                {
                    // A schema table matches a project table only by the same name and the same
                    // type. An unmatched one is offered as new.
                    AGPTable ProjTbl = Project.DB._Tables.Find(t => t.TblName == SchemaTbl.TblName && t.TblType == SchemaTbl.TblType);
                    if (ProjTbl == null) // New Table
                        NewTableList.Add(SchemaTbl.TblName);
                    else // Mark sync table
                        ProjTbl.TblSync = true;
                }
            }
            // Old candidates are the project tables of this type that are missing from the schema,
            // limited to the selected table when one is given.
            foreach (AGPTable ProjTbl in Project.DB._Tables)
            {
                if (!ProjTbl.TblSync && ProjTbl.TblType == sType)
                {
                    if (string.IsNullOrEmpty(sTableName) || sTableName == ProjTbl.TblName)
                    {
                        OldTableList.Add(ProjTbl.TblName);
                    }
                }
            }

            // Map table names
            if (NewTableList.Count > 0 && OldTableList.Count > 0)
            {
                // The mapping dialog opens only when there is at least one new and one old name.
                string caption = "New " + sTyp + " found in schema";
                string body = "To use old settings, please select the old " + sTyp + "(s) which you would like to map to the new " + sTyp + "(s)";
                string newListHeading = "New " + sTyp;
                string oldListHeading = "Old " + sTyp;

                // Map Names
                string[] aOldName = MatchNewNames(caption, body, newListHeading, oldListHeading, NewTableList, OldTableList).ToArray();
                // The loop relies on the returned list being aligned with NewTableList. An entry
                // equal to the new name is treated as "not mapped".
                string[] aNewTable = NewTableList.ToArray();

                // Rename changed table
                for (int i = 0; i < aNewTable.Length; i++)
                {
                    if (aOldName[i] != aNewTable[i])
                    {
                        Project.DB.ChangeTable(aOldName[i], aNewTable[i]);
                        // When the selected table is the one renamed, the name returned to the
                        // caller follows the rename.
                        if (aOldName[i] == sTableName) // Changed table is selected table
                            sTableName = aNewTable[i];

                        if (Project.DB.TableExist(aNewTable[i]))
                        {
                            AddSyncItem("C", Project.DB.TableItem(aNewTable[i]).TblType, aOldName[i], string.Empty, "Rename " + aOldName[i] + " to " + aNewTable[i], aNewTable[i], string.Empty);
                            // oldTableMap maps the new name to the old one, so field rename log
                            // entries below can name the table as it was before this run.
                            oldTableMap.Add(aNewTable[i], aOldName[i]);
                        }
                        // Update master/detail / report
                        foreach (AGPMasterDetail md in Project.MasterDetails)
                        {
                            // Master/detail relations and report sources that point at the old
                            // name are moved to the new one, so they are not lost.
                            if (md.MasterTable == aOldName[i]) md.MasterTable = aNewTable[i];
                            if (md.DetailTable == aOldName[i]) md.DetailTable = aNewTable[i];
                        }
                        foreach (AGPTable RptTbl in Project.DB._Tables)
                        {
                            if (RptTbl.TblRptSrc == aOldName[i]) RptTbl.TblRptSrc = aNewTable[i];
                        }
                    }
                }
            }
        }

        // Map renamed fields
        List<string> OldFieldList = new List<string>();
        List<string> NewFieldList = new List<string>();
        foreach (AGPTable SchemaTbl in Project.DBSchema._Tables)
        {
            AGPTable ProjTbl = Project.DB.TableItem(SchemaTbl.TblName);
            // Field mapping covers loaded project tables that exist under the schema names, which
            // already include the renames above, limited to the selected table when one is given.
            if (ProjTbl != null && (string.IsNullOrEmpty(sTableName) || sTableName == SchemaTbl.TblName) && ProjTbl.TblLoaded)
            {
                NewFieldList.Clear();
                OldFieldList.Clear();

                // Get new field list
                foreach (AGPField SchemaFld in SchemaTbl._Fields)
                {
                    if (ProjTbl.FieldExist(SchemaFld.FldName))
                        ProjTbl.FieldItem(SchemaFld.FldName).FldSync = true; // Mark sync field
                    else
                        NewFieldList.Add(SchemaFld.FldName);
                }
                // Old fields are the project fields still unmarked, that is, native fields whose
                // names no longer appear in the schema.
                foreach (AGPField ProjFld in ProjTbl._Fields)
                {
                    if (!ProjFld.FldSync)
                        OldFieldList.Add(ProjFld.FldName);
                }

                // Match fields
                if (NewFieldList.Count > 0 && OldFieldList.Count > 0)
                {
                    string caption = "Table: " + ProjTbl.TblName + " - New fields found in schema";
                    string body = "To use old settings, please select the old fields which you would like to map to the new fields";
                    string newListHeading = "New field";
                    string oldListHeading = "Old field";

                    // Map Names
                    string[] aOldName = MatchNewNames(caption, body, newListHeading, oldListHeading, NewFieldList, OldFieldList).ToArray();
                    string[] aNewField = NewFieldList.ToArray();

                    // Rename changed field
                    for (int i = 0; i < aNewField.Length; i++)
                    {
                        if (aOldName[i] != aNewField[i])
                        {
                            // ChangeField renames the field in place, so its settings are kept
                            // under the new name.
                            ProjTbl.ChangeField(aOldName[i], aNewField[i]);
                            string sTblName = ProjTbl.TblName;
                            if (oldTableMap.ContainsKey(sTblName)) sTblName = oldTableMap[sTblName];

                            if (ProjTbl.FieldExist(aNewField[i]))
                            {
                                AddSyncItem("C", "Field", sTblName, aOldName[i], "Rename " + aOldName[i] + " to " + aNewField[i], ProjTbl.TblName, aNewField[i]);
                            }
                            // Update master/detail
                            foreach (AGPMasterDetail md in Project.MasterDetails)
                            {
                                // Relation fields are updated on the master side and on the detail
                                // side, for any relation whose master or detail table is this
                                // table.
                                if (md.MasterTable == ProjTbl.TblName)
                                {
                                    foreach (AGPRelation rt in md.Relations)
                                    {
                                        if (rt.MasterField == aOldName[i]) rt.MasterField = aNewField[i];
                                    }
                                }
                                if (md.DetailTable == ProjTbl.TblName)
                                {
                                    foreach (AGPRelation rt in md.Relations)
                                    {
                                        if (rt.DetailField == aOldName[i]) rt.DetailField = aNewField[i];
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        // The caller passes this name to SyncSchema, so a renamed selected table is synchronized
        // under its new name.
        return sTableName;
    }
}
}
