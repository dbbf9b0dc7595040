/*
 * Holds a project's database settings and its list of tables, and fills that list by reading
 * schema through the ewsqlx2 library. Settings come from per-user registry defaults at
 * construction, then from XML or JSON attributes, and each setter marks the project dirty. LoadDb
 * and LoadCustomView pick the host, schema and connection string for a database type and pass them
 * to LoadewDB or LoadewCustomView. Those methods open the connection, add or rename AGPTable
 * entries and hand each source table to AGPTable.Load_ewDB. Most table lookups also move a shared
 * current-table cursor (m_CurrentTblName, m_CurrentTblSeq), which later calls read.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Linq;

//
// AutoGenPlus Professional - Serializable class for database schema
//

namespace DORLERO
{
    /// <summary>
    /// Security and user-level settings are stored as XML attributes. Tables are stored as repeated
    /// "Table" elements from _Tables, which is also the "Tables" JSON property; the AGPTables field
    /// is left out of both forms.
    /// </summary>
    [Serializable()]
    public class AGPDatabase : AGPDatabase_base
    {
        /// <summary>
        /// Upload size limit; XML stores it through the string property MaxUploadSize_Serialized,
        /// not this int.
        /// </summary>
        private int _MaxUploadSize;

        [XmlIgnore()]
        public int MaxUploadSize     {
            get { return _MaxUploadSize; }
            set {
                // Every setter in this class sets AGPVars.IsDirty, so registry defaults and
                // deserialization mark the project changed just like a user edit.
                AGPVars.IsDirty = true;
                _MaxUploadSize = value;
            }
        }

        /// <summary>
        /// Text form used for the XML attribute. Ignored for JSON, where the int property is
        /// written directly.
        /// </summary>
        [JsonIgnore()]
        [XmlAttribute("MaxUploadSize")]
        public string MaxUploadSize_Serialized
        {
            get {
                return MaxUploadSize.ToString();     }
            set {
                // An empty attribute becomes 0, and Convert.ToInt32 also turns null into 0. Any
                // other non-numeric text throws a FormatException.
                MaxUploadSize = Convert.ToInt32((value != string.Empty) ? value : "0");
            }
        }

        private string _SecUserLevelFld;

        [XmlAttribute("SecUserLevelFld")]
        public string SecUserLevelFld
        {
            get { return _SecUserLevelFld; }
            set
            {
                AGPVars.IsDirty = true;
                // Null is stored as string.Empty, so the getter never returns null after a set.
                // Every string setter below follows the same rule.
                _SecUserLevelFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _SecDefault;

        [XmlAttribute("SecDefault")]
        public string SecDefault
        {
            get { return _SecDefault; }
            set
            {
                AGPVars.IsDirty = true;
                _SecDefault = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _SecuUserIDFld;

        [XmlAttribute("SecuUserIDFld")]
        public string SecuUserIDFld
        {
            get { return _SecuUserIDFld;  }
            set {
                AGPVars.IsDirty = true;
                _SecuUserIDFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _SecUserProfileFld;

        [XmlAttribute("SecUserProfileFld")]
        public string SecUserProfileFld
        {
            get { return _SecUserProfileFld; }
            set
            {
                AGPVars.IsDirty = true;
                _SecUserProfileFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private bool _UseDynamicUserLevel;

        /// <summary>
        /// Kept out of XML; the attribute is written through UseDynamicUserLevel_Serialized as "1"
        /// or "0".
        /// </summary>
        [XmlIgnore()]
        public bool UseDynamicUserLevel     {
            get { return _UseDynamicUserLevel; }
            set {
                AGPVars.IsDirty = true;
                _UseDynamicUserLevel = value;
            }
        }

        [JsonIgnore()]
        [XmlAttribute("UseDynamicUserLevel")]
        public string UseDynamicUserLevel_Serialized     {
            get { return UseDynamicUserLevel ? "1" : "0" ;     }
            // Only the exact text "1" reads as true; "true", "0", empty or null all give false.
            set { UseDynamicUserLevel = (value == "1");       }
        }

        private string _UserLevelTbl;

        [XmlAttribute("UserLevelTbl")]
        public string UserLevelTbl
        {
            get { return _UserLevelTbl; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelTbl = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _UserLevelIdFld;

        [XmlAttribute("UserLevelIdFld")]
        public string UserLevelIdFld
        {
            get { return _UserLevelIdFld; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelIdFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _UserLevelNameFld;

        [XmlAttribute("UserLevelNameFld")]
        public string UserLevelNameFld
        {
            get { return _UserLevelNameFld; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelNameFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }
        
        private string _UserLevelPrivTbl;

        [XmlAttribute("UserLevelPrivTbl")]
        public string UserLevelPrivTbl
        {
            get { return _UserLevelPrivTbl; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelPrivTbl = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _UserLevelPrivTblNameFld;

        [XmlAttribute("UserLevelPrivTblNameFld")]
        public string UserLevelPrivTblNameFld
        {
            get { return _UserLevelPrivTblNameFld; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelPrivTblNameFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _UserLevelPrivUserLevelFld;

        [XmlAttribute("UserLevelPrivUserLevelFld")]
        public string UserLevelPrivUserLevelFld
        {
            get { return _UserLevelPrivUserLevelFld; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelPrivUserLevelFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _UserLevelPrivPrivFld;

        [XmlAttribute("UserLevelPrivPrivFld")]
        public string UserLevelPrivPrivFld
        {
            get { return _UserLevelPrivPrivFld; }
            set
            {
                AGPVars.IsDirty = true;
                _UserLevelPrivPrivFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }

        private string _SecuParentUserIDFld;

        [XmlAttribute("SecuParentUserIDFld")]
        public string SecuParentUserIDFld
        {
            get { return _SecuParentUserIDFld; }
            set {
                AGPVars.IsDirty = true;
                _SecuParentUserIDFld = (String.IsNullOrEmpty(value)) ? string.Empty : value;
            }
        }
        
        //
        // Table Properties and Methods
        //

        [JsonProperty("Tables")]
        [XmlElement("Table")]
        [ComVisible(false)]
        public List<AGPTable> _Tables = new List<AGPTable>();

        /// <summary>
        /// Not serialized; table lookups in this class use _Tables, not this collection.
        /// </summary>
        [JsonIgnore()]
        [XmlIgnore()]
        public AGPTables Tables = new AGPTables();

        /// <summary>
        /// Name of the table last chosen by TableItem, TableSeq, AddTable or ChangeTable; it starts
        /// empty.
        /// </summary>
        [XmlIgnore()]
        public string CurrentTableName
        {
            get { return m_CurrentTblName; }
        }
        /// <summary>
        /// Sequence of the current table. CurrentTableItem resets it to 1 when it is out of range.
        /// </summary>
        [XmlIgnore()]
        public int CurrentTableSequence
        {
            get { return m_CurrentTblSeq; }
        }

        [JsonIgnore()]
        [XmlIgnore()]
        public int TableCount
        {
            // Counts only the entries in _Tables, so integer positions run from 1 to this value.
            get { return _Tables.Count; }
        }

        /// <summary>
        /// Shared cursor written by the lookup methods below and read through CurrentTableName,
        /// CurrentTableSequence and CurrentTableItem.
        /// </summary>
        private string m_CurrentTblName = string.Empty;
        private int m_CurrentTblSeq = 0;
        private object sSQLDB = null;
        private string sSQLServer = string.Empty;
        private bool bTrustedConnection = false;
        private string sOracleSchema = string.Empty;
        private string[] arrOracleSchemaList = null;
        private string sOraServer = string.Empty;

        /// <summary>
        /// Internal constructor; defaults are loaded from the registry before any deserialized
        /// values are applied over them.
        /// </summary>
        internal AGPDatabase()
        {
            LoadDefault();
            sOracleSchema = "";
        }

        /// <summary>
        /// Reads each value under the current user's settings key plus "\Database" and assigns it
        /// to the public property with the same name, inherited properties included. Names with no
        /// matching property are skipped.
        /// </summary>
        private void LoadDefault()
        {
            RegistryKey rkCurrentUser = Registry.CurrentUser;
            string keyname = common.reg_Section_Settings + @"\Database";
            RegistryKey reg = rkCurrentUser.OpenSubKey(keyname);
            if (reg != null) {
                foreach (string name in reg.GetValueNames()) {
                    object value = reg.GetValue(name);
                    // The match is case-sensitive, so a registry value must have the property's
                    // exact name.
                    PropertyInfo prop = GetType().GetProperty(name);
                    if (prop != null) {
                        try {
                            // Registry values are converted to bool, int or long to match the
                            // property type; any other type gets the raw object. A failed
                            // conversion or assignment is swallowed, so that property keeps its
                            // previous value.
                            if (prop.PropertyType == typeof(bool))
                                prop.SetValue(this, Convert.ToBoolean(value), null);
                            else if (prop.PropertyType == typeof(int))
                                prop.SetValue(this, Convert.ToInt32(value), null);
                            else if (prop.PropertyType == typeof(long))
                                prop.SetValue(this, Convert.ToInt64(value), null);
                            else
                                prop.SetValue(this, value, null);
                        }
                        catch (Exception) {
                        }
                    }
                }
                // Closed only when the key exists; if the key is missing, nothing is changed.
                reg.Close();
            }
        }

        ~AGPDatabase()
        {
        }

        /// <summary>
        /// A string is matched exactly and case-sensitively against TblName. An int or short is
        /// checked only as a 1-based position, for example 3 is true when TableCount is 3 or more.
        /// Any other type gives false.
        /// </summary>
        public bool TableExist(object Index) {
            if (Index is string)
                return _Tables.Exists(Tbl => Tbl.TblName == (string)Index);
            else if (Index is int || Index is short) {
                int idx = Convert.ToInt32(Index);
                if (idx < 1 || idx > TableCount)
                    return false;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reports the TblLoaded flag for a table found by exact name or by 1-based list position.
        /// It returns false when the table is not found or the index type is not supported, and it
        /// does not move the current-table cursor.
        /// </summary>
        public bool TableLoaded(object Index)
        {
            if (Index is string)
            {
                AGPTable tbl = _Tables.Find(Tbl => Tbl.TblName == (string)Index);
                if (tbl != null)
                    return tbl.TblLoaded;
            }
            else if (Index is int || Index is short)
            {
                int idx = Convert.ToInt32(Index);
                if (idx >= 1 && idx <= TableCount) {
                    // The integer form counts list order, not TblSeq, so position 2 is the second
                    // entry in _Tables.
                    AGPTable tbl = _Tables.Skip(idx - 1).FirstOrDefault();
                    if (tbl != null)
                        return tbl.TblLoaded;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Reading this property can write m_CurrentTblSeq: a value of 0, a negative value or one
        /// above TableCount becomes 1. The table is then found by TblSeq, not by list position, so
        /// it is null if no table has that sequence.
        /// </summary>
        [JsonIgnore()]
        [XmlIgnore()]
        public AGPTable CurrentTableItem
        {
            get {
                if (m_CurrentTblSeq <= 0 || m_CurrentTblSeq > TableCount)
                    m_CurrentTblSeq = 1;
                return _Tables.Find(Tbl => Tbl.TblSeq == m_CurrentTblSeq);
            }
        }

        /// <summary>
        /// Dispatches to the name or position overload; a long, an enum or any other type returns
        /// null without touching the cursor.
        /// </summary>
        public AGPTable TableItem(object Index)
        {
            if (Index is string)
                return TableItem((string)Index);
            else if (Index is int || Index is short)
                return TableItem(Convert.ToInt32(Index));
            else
                return null;
        }

        /// <summary>
        /// An exact, case-sensitive name match returns the table and makes it current. A miss
        /// returns null and leaves the cursor unchanged.
        /// </summary>
        private AGPTable TableItem(string Index)
        {
            AGPTable tbl = _Tables.Find(Tbl => Tbl.TblName == Index);
            if (tbl != null) {
                m_CurrentTblName = tbl.TblName;
                m_CurrentTblSeq = tbl.TblSeq;
                return tbl;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Uses a 1-based list position. For example, 1 returns _Tables[0] and moves the cursor to
        /// that table's name and TblSeq.
        /// </summary>
        private AGPTable TableItem(int Index)
        {
            if (Index >= 1 && Index <= _Tables.Count)
            {
                AGPTable tbl = _Tables.Skip(Index-1).FirstOrDefault();
                m_CurrentTblName = tbl.TblName;
                m_CurrentTblSeq = tbl.TblSeq;
                return tbl;
            }
            else
            {
                return null;
            } 
        }

        /// <summary>
        /// Moves the cursor only; the looked-up table is discarded, and unsupported index types are
        /// ignored.
        /// </summary>
        public void SetTableItem(object Index) {
            if (Index is string)
                SetTableItem((string)Index);
            else if (Index is int || Index is short)
                SetTableItem(Convert.ToInt32(Index));
        }

        private void SetTableItem(string Index) {
            TableItem(Index);
        }

        private void SetTableItem(int Index) {
            TableItem(Index);
        }

        /// <summary>
        /// Finds a table by its TblSeq value rather than its list position, and makes it current
        /// when found.
        /// </summary>
        public AGPTable TableSeq(int Index)
        {
            AGPTable tbl = _Tables.Find(Tbl => Tbl.TblSeq == Index);
            if (tbl != null) {
                m_CurrentTblName = tbl.TblName;
                m_CurrentTblSeq = tbl.TblSeq;
                return tbl;
            }
            else {
                return null;
            }
        }

        public void SetTableSeq(int Index)
        {
            TableSeq(Index);
        }

        /// <summary>
        /// Returns true after selecting an existing exact match. A name that differs only in case
        /// renames the existing table to the new spelling through ChangeTable. Otherwise it appends
        /// a new table whose TblSeq is Count + 1 and makes it current. Only a null or empty name,
        /// or a failed rename, gives false.
        /// </summary>
        public bool AddTable(string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return false;
            else if (TableExist(Name)) {
                // Existing tables are only selected, so callers can use TableItem on the name
                // afterwards either way.
                SetTableItem(Name);
                return true;
            }
            else {
                // For example, with a table "Orders", adding "ORDERS" renames that entry instead
                // of creating a second one.
                string oldName = TableExistWithDifferentCase(Name);
                if (!String.IsNullOrEmpty(oldName)) {
                    if (ChangeTable(oldName, Name)) {
                        SetTableItem(Name);
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    AGPTable tbl = new AGPTable();
                    tbl.TblName = Name;
                    // Sequences are assumed to run 1..Count with no gaps; DeleteTable renumbers to
                    // keep it that way, so the new table gets the next number, for example 4 when
                    // three exist.
                    tbl.TblSeq = _Tables.Count + 1;
                    _Tables.Add(tbl);
                    m_CurrentTblName = tbl.TblName;
                    m_CurrentTblSeq = tbl.TblSeq;
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns the stored spelling of the first table whose name matches ignoring case, or
        /// string.Empty if none does.
        /// </summary>
        private string TableExistWithDifferentCase(string Index) {
            AGPTable tbl = _Tables.Find(Tbl => Tbl.TblName.ToLowerInvariant() == Index.ToLowerInvariant());
            if (tbl != null)
                return tbl.TblName;
            else
                return string.Empty;
        }

        /// <summary>
        /// Renaming succeeds when OldName exists exactly and either the change is only in letter
        /// case or NewName is not already used. Identical names return true without changes. Null
        /// or empty names, a missing OldName or a clash with another table return false.
        /// </summary>
        public bool ChangeTable(string OldName, string NewName)
        {
            if (string.IsNullOrEmpty(OldName) || string.IsNullOrEmpty(NewName))
                return false;
            else if (OldName == NewName)
                return true;
            else if (TableExist(OldName) && ((OldName.ToLowerInvariant() == NewName.ToLowerInvariant()) || (OldName.ToLowerInvariant() != NewName.ToLowerInvariant() && !TableExist(NewName)))) { // Ignore case if lower/upper table name
                // TableItem also moves the cursor here, before the name is changed.
                AGPTable tbl = TableItem(OldName);
                tbl.TblName = NewName;
                // Only tables with TblLoaded set have their fields scanned; a field whose
                // FldTagLnkTbl equals OldName exactly is pointed at NewName.
                foreach (AGPTable tbl2 in _Tables) {
                    if (tbl2.TblLoaded) {
                        foreach (AGPField fld2 in tbl2._Fields) {
                            if (!String.IsNullOrEmpty(fld2.FldTagLnkTbl) && OldName == fld2.FldTagLnkTbl)
                                fld2.FldTagLnkTbl = NewName;
                        }
                    }
                }
                // The cursor is set again because its name was captured before the rename.
                m_CurrentTblName = NewName;
                m_CurrentTblSeq = tbl.TblSeq;
                // The rename is then carried into extensions, language phrases, a menu item that
                // uses the table and custom scripts, so those keep referring to the table.
                common.RenameTableInExtensions(OldName, NewName);
                AGPVars.PROJ.Language.RenameTable(OldName, NewName);
                if (AGPVars.PROJ.MenuHasTable("", OldName)) {
                    AGPVars.PROJ.GetMenuItemByTableName("", OldName).MenuUrl = NewName;
                }
                AGPVars.m_CustomScripts.Change(OldName, NewName);
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Needs an exact name. It removes language phrases, extension and custom-script references
        /// and menu items for the table, renumbers the rest and removes it from _Tables; the return
        /// value is that of List.Remove.
        /// </summary>
        public bool DeleteTable(string Index)
        {
            if (string.IsNullOrEmpty(Index))
                return false;
            else if (!TableExist(Index))
                return false;
            else {
                AGPTable tbl = TableItem(Index);
                AGPVars.PROJ.Language.DeleteTablePhrase(tbl.TblName); 
                int i = tbl.TblSeq;
                // Every table with TblSeq at or above the deleted one drops by 1, the deleted one
                // included, before removal. For example, with sequences 1,2,3 and table 2 deleted,
                // the others end as 1 and 2.
                foreach (AGPTable tbl2 in _Tables) {
                    if (tbl2.TblSeq >= i)
                        tbl2.TblSeq -= 1;
                }
                // These calls receive the caller's Index, while the phrase deletion above uses
                // tbl.TblName; both are the same string because the lookup is exact.
                common.RemoveTableFromExtensions(Index);
                common.RemoveTableFromCustomScripts(Index);
                AGPVars.PROJ.DeleteMenuByTableName(Index);
                return _Tables.Remove(tbl);
            }
        }

        //
        // DB methods
        //

        public int LoadDb(string sDbName, string sDbType, string sPath, string sPhyPath, bool bUseServerMapPath, string sConnStr, string sSchema, string sHost,
            string sPort, string sUID, string sPwd, string sSID, string sMethod, string sUrl, string sEncoding, string sTableName, string sProjTableName)
        {
            // Picks the host value and schema for each database type before calling LoadewDB, and
            // returns its result.
            switch (sDbType.ToUpperInvariant())
            {
                case "MYSQL":
                case "ORACLE":
                case "POSTGRESQL":
                    // For MySQL, Oracle and PostgreSQL the schema argument stands in for the SID
                    // when the SID is empty.
                    if (String.IsNullOrEmpty(sSID) && !String.IsNullOrEmpty(sSchema))
                        sSID = sSchema;
                    return LoadewDB(sHost, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sProjTableName);
                case "ACCESS":
                    // The ternary binds after &&, so this is true when sTableName is "@" and
                    // sProjTableName is "@", or when sTableName is empty. In those cases the
                    // database-wide path is stored; a single named or link-table load leaves it
                    // unchanged.
                    if (!string.IsNullOrEmpty(sTableName) && sTableName == "@" ? sProjTableName == "@" : string.IsNullOrEmpty(sTableName))
                        DBPath = sPath;
                    return LoadewDB(sPhyPath, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sProjTableName);
                case "SQLITE":
                    return LoadewDB(sPhyPath, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sProjTableName);
                case "ODBC":
                    // Uses the same condition as the Access case; on a database-wide load the
                    // connection string is stored and also used as the host.
                    if (!string.IsNullOrEmpty(sTableName) &&  sTableName == "@" ? sProjTableName == "@" : string.IsNullOrEmpty(sTableName)) {
                        DBConnstr = sConnStr;
                        sHost = sConnStr;
                    }
                    // When no host was given, the connection string is used as the host.
                    if (String.IsNullOrEmpty(sHost)) {
                        sDbType = "ODBC";
                        sHost = sConnStr;
                    }
                    return LoadewDB(sHost, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sProjTableName);
                default:
                    if (!string.IsNullOrEmpty(sTableName) && sTableName == "@" ? sProjTableName == "@" : string.IsNullOrEmpty(sTableName))
                        DBConnstr = sConnStr;
                    // For SQL Server types, host and port are taken from the connection string
                    // when it gives a non-empty host, overriding the arguments.
                    if (sDbType.ToUpperInvariant().Contains("MICROSOFT SQL SERVER")) {
                        string[] host2port = AGPVars.GetHostPortFromConnstr(sConnStr);
                        if (host2port.Length >= 2) {
                            if (!String.IsNullOrEmpty(host2port[0])) {
                                if (host2port[0] != sHost)
                                    sHost = host2port[0];
                                if (host2port[1] != sPort)
                                    sPort = host2port[1];
                            } 
                        }
                    }
                    // If no host can be found, the load falls back to ODBC and passes the
                    // connection string as the host.
                    if (String.IsNullOrEmpty(sHost)) {
                        sDbType = "ODBC";
                        sHost = sConnStr;
                    }
                    if (String.IsNullOrEmpty(sSID) && !String.IsNullOrEmpty(sSchema))
                        sSID = sSchema;
                    return LoadewDB(sHost, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sProjTableName);
            }

        }

        public int LoadCustomView(string sDbName, string sDbType, string sPath, string sPhyPath, bool bDBUseServerMapPath, string sConnStr, string sSchema, string sHost,
            string sPort, string sUID, string sPwd, string sSID, string sMethod, string sUrl, string sEncoding, string sTableName, string sCustomSQL) {
            // Chooses the host for a custom SQL view the same way as LoadDb, but it does not store
            // DBPath or DBConnstr, and a given host is kept as is.
            switch (sDbType.ToUpperInvariant()) {
                case "MYSQL":
                case "ORACLE":
                case "POSTGRESQL":
                    return LoadewCustomView(sHost, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sCustomSQL);
                case "ACCESS":
                    return LoadewCustomView(sPhyPath, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sCustomSQL);
                case "SQLITE":
                    return LoadewCustomView(sPhyPath, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sCustomSQL);
                case "ODBC":
                    // ODBC always connects through the connection string, whatever sHost holds.
                    return LoadewCustomView(sConnStr, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sCustomSQL);
                default:
                    // Host and port are parsed from a SQL Server connection string only when no
                    // host was passed; if that still leaves no host, the view is loaded as ODBC
                    // with the connection string as host.
                    if (String.IsNullOrEmpty(sHost)) {
                        if (sDbType.ToUpperInvariant().Contains("MICROSOFT SQL SERVER")) {
                            string[] host2port = AGPVars.GetHostPortFromConnstr(sConnStr);
                            if (host2port.Length >= 1) sHost = host2port[0];
                            if (host2port.Length >= 2) sPort = host2port[1];
                        }
                        if (String.IsNullOrEmpty(sHost)) {
                            sDbType = "ODBC";
                            sHost = sConnStr;
                        }
                    }
                    if (String.IsNullOrEmpty(sSID) && !String.IsNullOrEmpty(sSchema))
                        sSID = sSchema;
                    return LoadewCustomView(sHost, sDbName, sDbType, sUID, sPwd, sPort, sSID, sMethod, sUrl, sEncoding, sTableName, sCustomSQL);
            }

        }

        //
        // EWSQLX ActiveX DB methods
        //

        public int LoadewDB(string sHost, string sDbName, string sDbType, string sUID, string sPwd, string sPort, string sSID, string sMethod, string sUrl, string sEncoding, string sTableName, string sProjTableName)
        {
            // An empty sTableName loads every table and view found; "@"/"@" refreshes only the
            // database-wide settings; "#"/"#" loads the stored link-table list. Any other pair of
            // names is a single link table that replaces DBLinkTableList.
            bool bSingleTable = String.IsNullOrEmpty(sTableName);
            bool bAllTable = (sTableName == "@" && sProjTableName == "@");
            bool bLinkTable = (sTableName == "#" && sProjTableName == "#");
            if (!bAllTable && !bLinkTable && !String.IsNullOrEmpty(sTableName) && !String.IsNullOrEmpty(sProjTableName)) {
                bLinkTable = true;
                DBLinkTableList.Clear();
                DBLinkTableList.Add(new AGPLinkTable {
                    TableName = sTableName,
                    ProjectTableName = sProjTableName
                });
            }
            // The progress window is shown only for a full load with the project's DynamicLoadDB
            // set; this same flag makes the loop read names by index instead of from a table list.
            bool bAllStatus = AGPVars.PROJ.DynamicLoadDB && bSingleTable && !bLinkTable; // Dynamic loading
            int iStep = 0;
            if (bAllStatus) {
                string sTitle = "Loading database schema";
                AGPVars.STATUS.ShowStatus2(iStep, sTitle);
                AGPVars.STATUS.DispStatus("Please wait...");
            }
            try {
                ewsqlx2.ewSQL objSQL = AGPVars.EWSQL;
                objSQL.License = "ewsqlxtewsql";

                // Set ServerType and Encryption Key Registry
                objSQL.ServerType = (sDbType.ToUpperInvariant() == "CONNECTIONSTRING") ? "ODBC" : sDbType;
                // The library is pointed at this product's per-version Settings key under the
                // current product name and version.
                objSQL.RegPath = @"Software\" + common.ProperPathName(AGPVars.ProductName) + @"\" + AGPVars.ProductVersion + @"\Settings";

                string sDBSchema = string.Empty;
                // Oracle uses the database name as its schema; every other type uses the SID. An
                // empty schema leaves the library's schema setting unchanged.
                if (sDbType.ToLowerInvariant() == "oracle")
                    sDBSchema = sDbName;
                else if (sDbType.ToLowerInvariant() == "postgresql")
                    sDBSchema = sSID;
                else
                    sDBSchema = sSID;
                if (!String.IsNullOrEmpty(sDBSchema))
                    objSQL.Schema = sDBSchema;

                //Set ODBC
                string sDBMSName = sDbType.ToLowerInvariant() == "odbc" ? GetODBCDriver(sDbName) : sDbType;
                // For ODBC the driver registered for the DSN named by sDbName decides quoting;
                // "NA" from QuoteChr means no quote character is passed.
                string sQuote = AGPVars.QuoteChr(sDBMSName, sMethod);
                string sDBQuote = (sQuote == "NA") ? string.Empty : sQuote;

                //
                // Load database
                //

                int iPort = String.IsNullOrEmpty(sPort) ? 0 : Convert.ToInt32(sPort);
                // An empty port becomes 0. Non-numeric port text throws in Convert.ToInt32 on the
                // line above, and the catch block returns 3.
                objSQL.LoadDb(sHost, sDbName, sUID, sPwd, iPort, sMethod, sUrl, sEncoding, sDBQuote);

                // The library's error text becomes the project error; an empty string means
                // success and decides the return value.
                AGPVars.PROJ.ProjErr = objSQL.Error;

                if (String.IsNullOrEmpty(AGPVars.PROJ.ProjErr)) { //success

                    AGPVars.CurrentDBMSType = AGPVars.DBMSType(sDbType);

                    // Connection details are stored for a full or "@" load, or when no DBType is
                    // stored yet; single-table and link loads keep the existing details otherwise.
                    if (bSingleTable || bAllTable || String.IsNullOrEmpty(DBType)) { // single table mode or common db info
                        DBName = sDbName;
                        DBType = sDbType;
                        // File-based databases keep their path in DBPhyPath and clear DBHost;
                        // server types do the reverse.
                        if (sDbType?.ToLowerInvariant() == "access" || sDbType?.ToLowerInvariant() == "sqlite") {
                            DBHost = string.Empty;
                            DBPhyPath = sHost;
                        }
                        else {
                            DBHost = sHost;
                            DBPhyPath = string.Empty;
                        }
                        DBPort = sPort;
                        DBUID = sUID;
                        DBPwd = sPwd;
                        DBSID = sSID;
                        DBConnectionMethod = sMethod;
                        DBURL = sUrl;
                        DBEncoding = sEncoding;
                        DBDBMSName = sDBMSName;
                        DBDBMSVer = objSQL.ServerVersion;
                        DBProviderName = "pelbeDex Technology Ltd.";
                        DBProviderVer = AGPVars.ProductVersion;
                        DBSchema = sDBSchema;
                        // A usable quote from QuoteChr wins; otherwise the library's DbQuote is
                        // used. The closing quote is "]" for "[" and the same character otherwise,
                        // so "`" gives "`".
                        if (sQuote != "NA" && sQuote != string.Empty) {
                            DBQuoteS = sQuote;
                            DBQuoteE = (sQuote == "[") ? "]" : sQuote;
                        } else {
                            sQuote = objSQL.DbQuote;
                            DBQuoteS = sQuote;
                            DBQuoteE = (sQuote == "[") ? "]" : sQuote;
                        }
                    }

                    // A "@"/"@" call stops after the connection details and adds no tables.
                    if (!bAllTable) {
                        int lngTbl = 0;
                        int intTbl = 0;

                        dynamic objTbls = null;
                        ewsqlx2.ewSQLTables TableList = null;

                        if (bLinkTable) {
                            // One link whose name has no "." is fetched directly; several links or
                            // a schema-qualified name fetch every table, and the loop filters them
                            // later.
                            if (DBLinkTableList.Count == 1 && !DBLinkTableList.ElementAt(0).TableName.Contains(".")) //link table
                                objTbls = objSQL.GetTable(DBLinkTableList.ElementAt(0).TableName);
                            else
                                objTbls = objSQL.GetTable(""); //link table, use all schema/table
                            TableList = objTbls;
                            lngTbl = TableList.Count;
                        } else if (!String.IsNullOrEmpty(sTableName)) {//single normal table
                            // An already added table keeps its stored schema, so the lookup uses
                            // that schema rather than the connection default.
                            if (TableExist(sTableName)) { // Use project schema name if table already added
                                if (!string.IsNullOrEmpty(TableItem(sTableName).TblSchema))
                                    objSQL.Schema = TableItem(sTableName).TblSchema;
                            }
                            objTbls = objSQL.GetTable(sTableName);
                            // When no table matches exactly, the lowercase name is tried. If that
                            // finds one, the project table is renamed to lowercase so later
                            // matching in the loop uses the name the database returned.
                            if (objTbls.Count == 0) { // Try lowercase table name
                                objTbls = objSQL.GetTable(sTableName.ToLowerInvariant());
                                if (objTbls.Count > 0) {
                                    ChangeTable(sTableName, sTableName.ToLowerInvariant()); // Rename table to lowercase table name
                                    sTableName = sTableName.ToLowerInvariant(); // Set source table name to lowercase table name
                                }
                            }
                            TableList = objTbls;
                            lngTbl = TableList.Count;
                        } else if (bAllStatus) { //all normal table
                            // In dynamic mode only the count is read here, and TableList stays
                            // null.
                            lngTbl = objSQL.TableCount;
                        } else {
                            // Reached only for a full load without dynamic loading, so sTableName
                            // is empty and every table is returned.
                            objTbls = objSQL.GetTable(sTableName);
                            TableList = objTbls;
                            lngTbl = TableList.Count;
                        }
                        dynamic objTbl = null;
                        // lngTbl stays 0 if no table was found, so the loop adds nothing and the
                        // method still returns 0.
                        for (intTbl = 0; intTbl < lngTbl; intTbl++) {
                            string wrkTableName = string.Empty;
                            dynamic wrkTableType = string.Empty;
                            // A null TableList means dynamic loading: names and types come by
                            // index from the library, and no table object is held.
                            if (TableList == null) { //dynamic loading
                                wrkTableName = objSQL.TableName(intTbl);
                                wrkTableType = objSQL.TableType(intTbl);
                            } else {
                                objTbl = TableList.Item(intTbl);
                                wrkTableName = objTbl.Name;
                                wrkTableType = objTbl.TableType;
                            }
                            // Full and link loads accept every row; a single-table load keeps only
                            // the row whose name equals sTableName exactly.
                            if (bSingleTable || bLinkTable || sTableName == wrkTableName) {
                                // Only "TABLE" and "VIEW" rows are added; other object types are
                                // skipped.
                                if (wrkTableType == "TABLE" || wrkTableType == "VIEW") {
                                    if (bLinkTable) {
                                        // A link entry matches by plain name or by
                                        // schema-qualified name in any of the quoted forms from
                                        // MatchSchemaTable, and each matching entry creates its
                                        // own project table.
                                        List<AGPLinkTable> links = DBLinkTableList.FindAll(l => l.TableName == wrkTableName || (!String.IsNullOrEmpty(sDBSchema) && MatchSchemaTable(l.TableName, sDBSchema, wrkTableName, DBQuoteS, DBQuoteE)));
                                        if (links != null && links.Count > 0) {
                                            foreach (AGPLinkTable l in links) {
                                                wrkTableName = l.ProjectTableName;
                                                if (AddTable(wrkTableName)) {
                                                    AGPTable tbl = TableItem(wrkTableName);
                                                    // Link tables are stored as "LINKTABLE", and the
                                                    // source's TABLE or VIEW type is kept in
                                                    // LinkTableType.
                                                    tbl.TblType = "LINKTABLE";
                                                    tbl.LinkTableType = wrkTableType;
                                                    tbl.TblSchema = objTbl.Schema;
                                                    tbl.TblLoaded = false;
                                                    tbl.Load_ewDB(objTbl);
                                                }
                                            }
                                        }
                                    } else {
                                        if (AddTable(wrkTableName)) {
                                            AGPTable tbl = TableItem(wrkTableName);
                                            tbl.TblType = wrkTableType;
                                            // In dynamic mode new tables start as not generated
                                            // and not loaded, so only their names appear until the
                                            // details are fetched.
                                            if (bAllStatus) {
                                                tbl._TblGen = false;
                                                tbl.TblLoaded = false;
                                                // Details are fetched only when DBLoadSchema is on
                                                // and the project database does not already hold the
                                                // table unloaded; the first table returned by
                                                // GetTable supplies the schema and fields.
                                                if (DBLoadSchema && !(AGPVars.PROJ.DB.TableExist(wrkTableName) && !AGPVars.PROJ.DB.TableItem(wrkTableName).TblLoaded)) {
                                                    dynamic objDetailTbls = objSQL.GetTable(wrkTableName);
                                                    ewsqlx2.ewSQLTables DetailTableList = objDetailTbls;
                                                    if (DetailTableList.Count >= 1) {
                                                        objTbl = DetailTableList.Item(0);
                                                        tbl.TblSchema = objTbl.Schema;
                                                        tbl.Load_ewDB(objTbl);
                                                    }
                                                }
                                            } else {
                                                tbl.TblSchema = objTbl.Schema;
                                                tbl.Load_ewDB(objTbl);
                                            }
                                        }
                                    }
                                    // The post-load fixes apply only to tables that ended up
                                    // loaded.
                                    if (TableExist(wrkTableName) && TableItem(wrkTableName).TblLoaded) {
                                        AGPTable tbl = TableItem(wrkTableName);
                                        // Only Oracle views are flagged as views here.
                                        if (wrkTableType=="VIEW" && sDbType.ToLowerInvariant() == "oracle")
                                            tbl.TblView = true;
                                        if (sDbType.ToLowerInvariant() == "postgresql") {
                                            int iVersion = 0;
                                            string sVersion = objSQL.ServerVersion;
                                            if (sVersion.Length > 3) sVersion = sVersion.Substring(0, 3);
                                            // The first three characters of the server version are
                                            // parsed as an integer; only when that parse succeeds
                                            // and gives a value below 703 is a "public" schema
                                            // cleared.
                                            if (Int32.TryParse(sVersion, out iVersion) && iVersion < 703) { //PostgreSQL Server 7.2 support
                                                if (tbl.TblSchema == "public") tbl.TblSchema = string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The connection is released on both the success and the error path; the result is
                // 0 when no error text was set and 3 otherwise.
                objSQL.UnLoadDb();
                if (bAllStatus) AGPVars.STATUS.CloseStatus();
                return String.IsNullOrEmpty(AGPVars.PROJ.ProjErr) ? 0 : 3;
            } catch (Exception e) {
                if (bAllStatus) AGPVars.STATUS.CloseStatus();
                AGPVars.PROJ.ProjErr = e.Message;
                AGPVars.EWSQL?.UnLoadDb();
                return 3;
            }
        }

        /// <summary>
        /// Compares a link-table name with a schema and table, with or without quotes on each part,
        /// case-sensitively. For example, schema "dbo", table "Orders" and quotes "[" "]" match
        /// "dbo.Orders", "[dbo].Orders", "dbo.[Orders]" and "[dbo].[Orders]". Without quotes only
        /// "dbo.Orders" matches.
        /// </summary>
        private bool MatchSchemaTable(string name, string schema, string table, string quoteS, string quoteE) { // lowercase/uppercase with quote
            if (string.IsNullOrEmpty(quoteS) || string.IsNullOrEmpty(quoteE))
                return name == schema + "." + table;
            else
                return (name ==            schema + "." +                  table           ||
                        name == quoteS +   schema + quoteE + "." +         table           ||
                        name ==            schema + "." +          quoteS + table + quoteE ||
                        name == quoteS +   schema + quoteE + "." + quoteS + table + quoteE);
        }

        /// <summary>
        /// Looks up the driver name registered for an ODBC data source. The native key is read
        /// first, then the WOW6432Node key.
        /// </summary>
        private string GetODBCDriver(string sDbName)
        {
            string keyname = @"Software\ODBC\ODBC.INI\ODBC Data Sources";
            string sDBMSName = string.Empty;
            try {
                string subkeyname = keyname;
                RegistryKey rkLocalMachine = Registry.LocalMachine;
                for (int j = 0; j <= 1; j++)
                {
                    if (j > 0)
                    {
                        // The second pass reads the 32-bit view; a match there replaces one found
                        // in the first pass.
                        subkeyname = subkeyname.Replace(@"Software\", @"Software\WOW6432Node\");
                    }
                    RegistryKey reg = rkLocalMachine.OpenSubKey(subkeyname);
                    if (reg == null)
                        continue;
                    foreach (var name in reg.GetValueNames())
                    {
                        // Data source names match ignoring case; break leaves only the inner loop,
                        // so the second pass still runs.
                        if (sDbName.ToLowerInvariant() == name.ToLowerInvariant())
                        {
                            sDBMSName = Convert.ToString(reg.GetValue(name));
                            break;
                        }
                    }
                    reg.Close();
                }
                // Returns empty when the name is in neither key; on a registry error it returns
                // whatever was found before the error.
                return sDBMSName;
            }
            catch (Exception) {
                return sDBMSName;
            }
        }
        
        /// <summary>
        /// Returns 0 when the view was added, 1 when the connection, AddTable or the view query
        /// fails, 2 for duplicate column names and 3 for an exception. ProjErr carries the message
        /// except when AddTable fails.
        /// </summary>
        public int LoadewCustomView(string sHost, string sDbName, string sDbType, string sUID, string sPwd, string sPort, string sSID, string sMethod, string sUrl, string sEncoding, string sTableName, string sSQL)
        {
            try {
                ewsqlx2.ewSQL objSQL = AGPVars.EWSQL;
                objSQL.License = "ewsqlxtewsql";

                // Set ServerType and Encryption Key Registry
                objSQL.ServerType = sDbType.ToUpperInvariant() == "CONNECTIONSTRING" ? "ODBC" : sDbType;
                objSQL.RegPath = @"Software\" + common.ProperPathName(AGPVars.ProductName) + @"\" + AGPVars.ProductVersion + @"\Settings";

                string sDBSchema = string.Empty;
                if (sDbType.ToLowerInvariant() == "oracle")
                    sDBSchema = sDbName;
                else if (sDbType.ToLowerInvariant() == "postgresql")
                    sDBSchema = sSID;
                else
                    sDBSchema = sSID;
                if (!String.IsNullOrEmpty(sDBSchema)) objSQL.Schema = sDBSchema;

                // Quoting here is chosen from sDbType directly, without the ODBC driver lookup
                // that LoadewDB does.
                string sQuote = AGPVars.QuoteChr(sDbType, sMethod);
                string sDBQuote = (sQuote == "NA") ? string.Empty : sQuote;

                //
                // Load database
                //

                int iPort = String.IsNullOrEmpty(sPort) ? 0 : Convert.ToInt32(sPort);
                objSQL.LoadDb(sHost, sDbName, sUID, sPwd, iPort, sMethod, sUrl, sEncoding, sDBQuote);

                AGPVars.PROJ.ProjErr = objSQL.Error;
                if (String.IsNullOrEmpty(AGPVars.PROJ.ProjErr)) { //success
                    // AddTable also returns true for an existing name and selects that table, so
                    // the failure paths below delete an existing table of that name.
                    if (AddTable(sTableName)) {
                        AGPTable tbl = TableItem(sTableName);
                        // The table is marked loaded before the view is read; on failure it is
                        // deleted, so no half-built entry remains.
                        tbl.TblLoaded = true;
                        object objTbl = objSQL.GetView(sTableName, sSQL);
                        AGPVars.PROJ.ProjErr = objSQL.Error;
                        // The view query's error replaces the connection's error text in ProjErr.
                        if (!String.IsNullOrEmpty(AGPVars.PROJ.ProjErr)) {
                            DeleteTable(sTableName);
                            objSQL.UnLoadDb();
                            return 1;
                        }
                        // Duplicate column names in the view's result are rejected and the table
                        // is removed; ewCheckDuplicate has already set the message.
                        if (ewCheckDuplicate(objTbl) > 0) {
                            DeleteTable(sTableName);
                            objSQL.UnLoadDb();
                            return 2;
                        }
                        tbl.TblCustomSQL = sSQL;
                        tbl.Load_ewDB(objTbl);
                        // The type is set after Load_ewDB, so "CUSTOMVIEW" is what the table
                        // keeps.
                        tbl.TblType = "CUSTOMVIEW";
                        objSQL.UnLoadDb();
                        return 0;
                    } else {
                        objSQL.UnLoadDb();
                        return 1;
                    }
                } else {
                    objSQL.UnLoadDb();
                    return 1;
                }
            } catch (Exception e) {
                // Exceptions leave any table added before the failure in place; only the error
                // text and the connection are dealt with.
                AGPVars.PROJ.ProjErr = e.Message;
                AGPVars.EWSQL?.UnLoadDb();
                return 3;
            }
        }

        /// <summary>
        /// Compares every pair of field names, case-sensitively, and stops at the first repeat. For
        /// example, fields "ID", "Name", "ID" match at i=0, j=2; that sets ProjErr and returns 1.
        /// It returns 0 when all names differ or there are no fields.
        /// </summary>
        private int ewCheckDuplicate(object Tbl)
        {
            ewsqlx2.ewSQLTable sqlTbl = (ewsqlx2.ewSQLTable) Tbl;
            ewsqlx2.ewSQLFields sqlFlds = (ewsqlx2.ewSQLFields) sqlTbl.Fields;
            for (int i = 0; i < sqlFlds.Count; i++) {
                dynamic objSQLFldi = sqlFlds.Item(i);
                ewsqlx2.ewSQLField sqlFldi = (ewsqlx2.ewSQLField)objSQLFldi;
                string sNamei = sqlFldi.Name;
                // Starting j at i + 1 checks each pair only once, so n fields need n(n-1)/2
                // comparisons.
                for (int j = i + 1; j < sqlFlds.Count; j++) {
                    dynamic objSQLFldj = sqlFlds.Item(j);
                    ewsqlx2.ewSQLField sqlFldj = (ewsqlx2.ewSQLField)objSQLFldj;
                    string sNamej = sqlFldj.Name;
                    if (sNamei == sNamej) {
                        AGPVars.PROJ.ProjErr = "Columns with same field name: " + sNamei + ". Please create Alias for the fields.";
                        return 1;
                    }
                }
            }
            return 0;
        }
    }
}
