/*
 * Holds per-project extension data as a tree: a project owns one database, the database a list of
 * tables, and each table a list of fields. Each level carries its own list of properties. For XML,
 * that list is written as a CDATA section holding the list's JSON. For JSON, the list is written
 * directly and the CDATA wrapper is skipped. Renaming a table or field goes through a setter that
 * raises the shared AGPVars.IsDirty flag. A separate cache splits whole template files into named
 * session blocks and keeps them in memory, keyed by file name and session name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DORLERO
{
    [Serializable]
    public class AGPExtDb
    {
        /// <summary>
        /// XmlSerializer reads and writes the property list only through this member, as one
        /// "Properties" element whose CDATA text is the JSON of the list.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("Properties")]
        [ComVisible(false)]
        public System.Xml.XmlCDataSection Properties_Serialized
        {
            get
            {
                // The document exists only to create the CDATA node; it is not kept or attached
                // anywhere.
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                return xmlDoc.CreateCDataSection(Newtonsoft.Json.JsonConvert.SerializeObject(this.Properties));
            }
            set
            {
                // The deserialized list replaces the list made by the field initializer rather
                // than being merged into it.
                this.Properties = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AGPExtension.AGExtProperty>>(value.Value);
            }
        }

        /// <summary>
        /// Written as repeated ExtTable elements in XML and as "Tables" in JSON; it is public so
        /// both serializers can reach it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Tables")]
        [System.Xml.Serialization.XmlElement("ExtTable")]
        [ComVisible(false)]
        public List<AGPExtTable> _Tables = new List<AGPExtTable>();

        /// <summary>
        /// Hidden from XML, where Properties_Serialized carries it, but written as-is to JSON.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [ComVisible(false)]
        public List<AGPExtension.AGExtProperty> Properties = new List<AGPExtension.AGExtProperty>();

        /// <summary>
        /// Internal, so neither XmlSerializer nor Json.NET writes it with their default member
        /// rules.
        /// </summary>
        internal AGPExtension.AGExtProperties ExtProperties = new AGPExtension.AGExtProperties();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the object.
        /// </summary>
        public AGPExtDb()
        {
        }

        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public int TableCount { get { return this._Tables.Count; } }

        /// <summary>
        /// Names are compared with ==, which is exact and case-sensitive, so "Orders" and "orders"
        /// are different tables; the list is scanned linearly.
        /// </summary>
        public bool TableExist(string Index)
        {
            return this._Tables.Exists(t => t.TblName == Index);
        }

        public AGPExtTable TableItem(string Index)
        {
            // Returns the first table with that name, or null when there is none.
            return this._Tables.Find(t => t.TblName == Index);
        }

        /// <summary>
        /// Returns true whether or not a table was added. Calling AddTable("A") twice leaves a
        /// single table "A", and both calls return true. Null or empty names are not rejected here.
        /// </summary>
        public bool AddTable(string Index)
        {
            if (!this.TableExist(Index))
            {
                AGPExtTable ext_Table = new AGPExtTable();
                ext_Table.TblName = Index;
                this._Tables.Add(ext_Table);
            }
            return true;
        }

        public bool ChangeTable(string OldName, string NewName)
        {
            // Checks run in order: a missing name fails, an unchanged name succeeds without
            // touching anything, and only then is OldName looked up.
            if (String.IsNullOrEmpty(OldName) || String.IsNullOrEmpty(NewName))
                return false;
            else if (OldName == NewName)
                return true;
            else if (this.TableExist(OldName))
            {
                // TableItem uses the same predicate as TableExist, so it returns the table just
                // found and not null.
                AGPExtTable ext_Table = this.TableItem(OldName);
                // Going through the TblName setter marks the project dirty.
                ext_Table.TblName = NewName;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DeleteTable(string Index)
        {
            if (String.IsNullOrEmpty(Index))
                return false;
            else if (!this.TableExist(Index))
                return false;
            else
            {
                AGPExtTable ext_Table = this.TableItem(Index);
                // The class does not override Equals, so Remove matches the exact instance that
                // TableItem returned.
                return this._Tables.Remove(ext_Table);
            }
        }
    }

    [Serializable]
    public class AGPExtField
    {
        /// <summary>
        /// Backing field for FldName. Every assignment through the property sets AGPVars.IsDirty,
        /// even with an unchanged value. This includes the assignment XmlSerializer makes when
        /// reading the FldName attribute.
        /// </summary>
        private string _FldName;

        [System.Xml.Serialization.XmlAttribute("FldName")]
        public string FldName
        {
            get { return this._FldName; }
            set { AGPVars.IsDirty = true; this._FldName = value; }
        }

        /// <summary>
        /// Same CDATA-wrapped JSON scheme as the database level, applied to this field's
        /// properties.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("Properties")]
        [ComVisible(false)]
        public System.Xml.XmlCDataSection Properties_Serialized
        {
            get
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                return xmlDoc.CreateCDataSection(Newtonsoft.Json.JsonConvert.SerializeObject(this.Properties));
            }
            set
            {
                this.Properties = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AGPExtension.AGExtProperty>>(value.Value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        [ComVisible(false)]
        public List<AGPExtension.AGExtProperty> Properties = new List<AGPExtension.AGExtProperty>();

        internal AGPExtension.AGExtProperties ExtProperties = new AGPExtension.AGExtProperties();

        public AGPExtField()
        {
        }
    }

    /// <summary>
    /// Root of the extension tree; its database is written as the ExtDatabase element.
    /// </summary>
    [Serializable]
    public class AGPExtProj
    {
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("Properties")]
        [ComVisible(false)]
        public System.Xml.XmlCDataSection Properties_Serialized
        {
            get
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                return xmlDoc.CreateCDataSection(Newtonsoft.Json.JsonConvert.SerializeObject(this.Properties));
            }
            set
            {
                this.Properties = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AGPExtension.AGExtProperty>>(value.Value);
            }
        }

        /// <summary>
        /// Created up front, so a new project always has an empty database to add tables to.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ExtDatabase")]
        public AGPExtDb DB = new AGPExtDb();

        [System.Xml.Serialization.XmlIgnore]
        [ComVisible(false)]
        public List<AGPExtension.AGExtProperty> Properties = new List<AGPExtension.AGExtProperty>();

        internal AGPExtension.AGExtProperties ExtProperties = new AGPExtension.AGExtProperties();

        public AGPExtProj()
        {
        }
    }

    [Serializable]
    public class AGPExtTable
    {
        /// <summary>
        /// Backing field for TblName; as with fields, any assignment through the property sets
        /// AGPVars.IsDirty.
        /// </summary>
        private string _TblName;

        [System.Xml.Serialization.XmlAttribute("TblName")]
        public string TblName
        {
            get { return this._TblName; }
            set { AGPVars.IsDirty = true; this._TblName = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("Properties")]
        [ComVisible(false)]
        public System.Xml.XmlCDataSection Properties_Serialized
        {
            get
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                return xmlDoc.CreateCDataSection(Newtonsoft.Json.JsonConvert.SerializeObject(this.Properties));
            }
            set
            {
                this.Properties = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AGPExtension.AGExtProperty>>(value.Value);
            }
        }

        /// <summary>
        /// Written as repeated ExtField elements in XML and as "Fields" in JSON.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Fields")]
        [System.Xml.Serialization.XmlElement("ExtField")]
        [ComVisible(false)]
        public List<AGPExtField> _Fields = new List<AGPExtField>();

        [System.Xml.Serialization.XmlIgnore]
        [ComVisible(false)]
        public List<AGPExtension.AGExtProperty> Properties = new List<AGPExtension.AGExtProperty>();

        internal AGPExtension.AGExtProperties ExtProperties = new AGPExtension.AGExtProperties();

        public AGPExtTable()
        {
        }

        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public int FieldCount { get { return this._Fields.Count; } }

        public bool FieldExist(string Index)
        {
            // Exact, case-sensitive name match, as for tables.
            return this._Fields.Exists(f => f.FldName == Index);
        }

        public AGPExtField FieldItem(string Index)
        {
            return this._Fields.Find(f => f.FldName == Index);
        }

        /// <summary>
        /// Same contract as AddTable: true is returned even when the field already exists, so no
        /// duplicate is created through this call.
        /// </summary>
        public bool AddField(string Index)
        {
            if (!this.FieldExist(Index))
            {
                AGPExtField ext_Field = new AGPExtField();
                ext_Field.FldName = Index;
                this._Fields.Add(ext_Field);
            }
            return true;
        }

        public bool ChangeField(string OldName, string NewName)
        {
            if (String.IsNullOrEmpty(OldName) || String.IsNullOrEmpty(NewName))
                return false;
            else if (OldName == NewName)
                return true;
            else if (this.FieldExist(OldName))
            {
                // FieldItem finds the same field FieldExist matched, so it is not null here; the
                // FldName setter marks the project dirty.
                AGPExtField ext_Field = this.FieldItem(OldName);
                ext_Field.FldName = NewName;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DeleteField(string Index)
        {
            if (String.IsNullOrEmpty(Index))
                return false;
            else if (!this.FieldExist(Index))
                return false;
            else
            {
                AGPExtField ext_Field = this.FieldItem(Index);
                // Remove matches by reference, since the class does not override Equals.
                return this._Fields.Remove(ext_Field);
            }
        }
    }

    /// <summary>
    /// Flat in-memory list of session blocks; an entry is identified by its FileName and
    /// SessionName pair.
    /// </summary>
    internal class AGPFileCache
    {
        internal class AGFileCache
        {
            internal string FileName = String.Empty;
            internal string SessionName = String.Empty;
            internal string Content = String.Empty;
        }

        private List<AGFileCache> FileCacheList = new List<AGFileCache>();

        internal void Clear()
        {
            this.FileCacheList.Clear();
        }

        /// <summary>
        /// FilePath is only used to read the file, while FileName becomes the cache key. The method
        /// returns false only when the file is missing. Loading the same key again overwrites the
        /// sessions that share a name and keeps the others.
        /// </summary>
        internal bool AddFileCache(string FilePath, string FileName)
        {
            if (File.Exists(FilePath))
            {
                string sSrc = common.LoadFile(FilePath);
                this.BuildSession(FileName, sSrc);
                return true;
            }
            else
                return false;
        }

        private AGFileCache GetFileCache(string FileName, string SessionName)
        {
            // Both keys are compared case-sensitively with ==, although the tags themselves are
            // found case-insensitively in BuildSession.
            return this.FileCacheList.Find(fc => fc.FileName == FileName && fc.SessionName == SessionName);
        }

        /// <summary>
        /// An unknown file or session yields an empty string, not null.
        /// </summary>
        internal string GetSession(string FileName, string SessName)
        {
            var cache = this.GetFileCache(FileName, SessName);
            if (cache != null)
                return cache.Content;
            else
                return String.Empty;
        }

        /// <summary>
        /// Example: for the source "&lt;!--##session head##--&gt;ABC&lt;!--##/session##--&gt;", the
        /// opening tag is found at 0 and is 13 characters long. The end marker is at 18, so the
        /// name is " head", trimmed to "head". The content runs from 23 to the closing tag at 26,
        /// giving "ABC".
        /// </summary>
        private void BuildSession(string FileName, string Source)
        {
            string sStartStr = "<!--##";
            string sEndStr = "##-->";
            string sSessTag1 = sStartStr + "session";
            string sSessTag2 = sStartStr + "/session" + sEndStr;

            int idx = 0;

            idx = Source.IndexOf(sSessTag1, idx, StringComparison.InvariantCultureIgnoreCase);
            while (idx >= 0)
            {
                AGPVars.STATUS.Refresh();

                // Position of closing bracket
                int idx2 = Source.IndexOf(sEndStr, idx + sSessTag1.Length, StringComparison.InvariantCultureIgnoreCase);
                // idx2 is the end marker of the opening tag. Without it, nothing later in the
                // source can form a session, so the scan stops.
                if (idx2 >= 0)
                {
                    string SessName = Source.Substring(idx + sSessTag1.Length, idx2 - (idx + sSessTag1.Length));
                    // Only the name is trimmed; the content keeps its surrounding whitespace and
                    // line breaks.
                    SessName = SessName.Trim();

                    // Position of block ending tag
                    idx = Source.IndexOf(sSessTag2, idx2 + sEndStr.Length, StringComparison.InvariantCultureIgnoreCase); // -1 is ok
                    // If no closing tag follows, this session is skipped but scanning continues.
                    if (idx >= 0)
                    {
                        string SessContent = Source.Substring(idx2 + sEndStr.Length, idx - (idx2 + sEndStr.Length));

                        // A second session with the same name in the same file overwrites the
                        // first one's content.
                        var cache = this.GetFileCache(FileName, SessName);
                        if (cache != null)
                        {
                            cache.Content = SessContent;
                        }
                        else
                        {
                            var _cache = new AGFileCache();
                            _cache.FileName = FileName;
                            _cache.SessionName = SessName;
                            _cache.Content = SessContent;
                            this.FileCacheList.Add(_cache);
                        }
                    }
                }
                else
                {
                    // inclomplete block
                    return;
                }

                // The scan resumes after the opening tag's end marker, using idx2 because idx may
                // be -1 when no closing tag was found.
                idx = Source.IndexOf(sSessTag1, idx2 + sEndStr.Length, StringComparison.InvariantCultureIgnoreCase);
            }
        }
    }
}
