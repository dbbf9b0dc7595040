/*
 * Holds the connection settings for one database as string properties that XmlSerializer writes as
 * XML attributes and that can also be written as JSON. Each string property with a private backing
 * field turns null into an empty string and sets the shared AGPVars.IsDirty flag. Because
 * XmlSerializer assigns through these setters, reading an object back from XML also marks the
 * project as modified. Setting DBName also derives DBVar from the name without its extension.
 * AGPLinkDatabase inherits all of this and adds nothing.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json; // JsonProperty attribute
using System.Xml.Serialization; // XmlAttribute
using System.Runtime.InteropServices; // ComVisible

namespace DORLERO {

	// AGPLinkTable class
	internal class AGPLinkTable {
		/// <summary>
		/// Pairs a table name with a project table name; instances are kept in DBLinkTableList.
		/// </summary>
		public string TableName;
		public string ProjectTableName;
	}

	// abstract database properties
	[Serializable()] // Need to serializable for Excel output
	public class AGPDatabase_base {
		// constructor
		public AGPDatabase_base() {}

		/// <summary>
		/// Hidden from COM, JSON and XML output, so it is a runtime-only switch, and its setter
		/// leaves IsDirty untouched.
		/// </summary>
		[ComVisible(false)]
		[JsonIgnore]
		[XmlIgnore]
		public bool DBLoadSchema {
			get {
				return _DBLoadSchema;
			}
			set {
				_DBLoadSchema = value;
			}
		}
		private bool _DBLoadSchema = false;
		/// <summary>
		/// Internal, so neither XmlSerializer nor Json.NET with default settings writes it.
		/// </summary>
		internal List<AGPLinkTable> DBLinkTableList = new List<AGPLinkTable>();
		/// <summary>
		/// Excluded from both JSON and XML, so a deserialized object starts with 0.
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int DBSeq { get; set; }
		[XmlAttribute("DBID")]
		public string DBID {
			get {
				return _DBID;
			}
			set {
				// IsDirty is set even when the new value equals the old one, since no comparison
				// is made.
				AGPVars.IsDirty = true;
				_DBID = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBID = string.Empty;
		[JsonIgnore]
		[XmlIgnore]
		public string Key
		{
			// Key is an alias for DBID; writing it goes through the DBID setter and so also marks
			// the project dirty.
			get { return DBID; }
			set { DBID = string.IsNullOrEmpty(value) ? string.Empty : value; }
		}
		[XmlAttribute("DBName")]
		public string DBName
		{
			get {
				return _DBName;
			}
			set {
				AGPVars.IsDirty = true;
				// The normalised name is stored first, so a null name leaves an empty string for
				// the extension step below.
				_DBName = string.IsNullOrEmpty(value) ? string.Empty : value;

				// Strip off the extension
				var s = _DBName;
				// Only the text after the last dot is cut: nwind.mdb gives nwind and a.b.xls gives
				// a.b, while a name without a dot is passed whole to strfieldName.
				if (s.LastIndexOf(".") >= 0)
					s = s.Substring(0, s.LastIndexOf("."));
				DBVar = AGPVars.strfieldName(s, "");
			}
		}
		private string _DBName = string.Empty;
		[XmlIgnore]
		public string DBVar { get; set; }
		[ComVisible(false)]
		[XmlIgnore]
		public bool DBDataTypeCompat { get; set; }
		[XmlAttribute("DBType")]
		public string DBType
		{
			get {
				return _DBType;
			}
			set {
				AGPVars.IsDirty = true;
				_DBType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBType = string.Empty; // sql,mysql,oledb,access,excel,mysqli,we
		[XmlAttribute("DBPath")]
		public string DBPath
		{
			get {
				return _DBPath;
			}
			set {
				AGPVars.IsDirty = true;
				_DBPath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBPath = string.Empty; // path to the database used on web server only. in case of access,excel in windows auth, include domain, ex:C:\inetpub\wwwroot\database\nwind.mdb
		[XmlIgnore]
		public bool DBUseServerMapPath
		{
			get {
				return _DBUseServerMapPath;
			}
			set {
				AGPVars.IsDirty = true;
				_DBUseServerMapPath = value;
			}
		}
		private bool _DBUseServerMapPath = false; // whether use server map path, true/false
		[JsonIgnore]
		[XmlAttribute("DBUseServerMapPath")]
		public string DBUseServerMapPath_Serialized
		{
			get {
				// Writes 1 for true and 0 for false; reading treats only exactly 1 as true, so
				// empty text or the word true gives false.
				return DBUseServerMapPath ? "1" : "0";
			}
			set {
				DBUseServerMapPath = (value == "1");
			}
		}
		[XmlAttribute("DBPhyPath")]
		public string DBPhyPath
		{
			get {
				return _DBPhyPath;
			}
			set {
				AGPVars.IsDirty = true;
				_DBPhyPath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBPhyPath = string.Empty; // contains physical path if DBUseServerMapPath is true
		[XmlAttribute("DBSID")]
		public string DBSID
		{
			get {
				return _DBSID;
			}
			set {
				AGPVars.IsDirty = true;
				_DBSID = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBSID = string.Empty; // SERVER=1, SERVER2=2,..., LOCALHOST=0
		[XmlAttribute("DBConnectionMethod")]
		public string DBConnectionMethod
		{
			get {
				return _DBConnectionMethod;
			}
			set {
				AGPVars.IsDirty = true;
				_DBConnectionMethod = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBConnectionMethod = string.Empty; // for oledb: dsn / file / path / removedb / servertype, for excel: file / path
		[XmlAttribute("DBURL")]
		public string DBURL
		{
			get {
				return _DBURL;
			}
			set {
				AGPVars.IsDirty = true;
				_DBURL = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBURL = string.Empty;
		[XmlAttribute("DBHost")]
		public string DBHost
		{
			get {
				return _DBHost;
			}
			set {
				AGPVars.IsDirty = true;
				_DBHost = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBHost = string.Empty; // if non-empty for MySQL, use mysql_real_connect with host
		[XmlAttribute("DBPort")]
		public string DBPort
		{
			get {
				return _DBPort;
			}
			set {
				AGPVars.IsDirty = true;
				_DBPort = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBPort = string.Empty;
		[XmlAttribute("DBEncoding")]
		public string DBEncoding
		{
			get {
				return _DBEncoding;
			}
			set {
				AGPVars.IsDirty = true;
				_DBEncoding = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBEncoding = string.Empty;
		[XmlAttribute("DBUID")]
		public string DBUID
		{
			get {
				return _DBUID;
			}
			set {
				AGPVars.IsDirty = true;
				_DBUID = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBUID = string.Empty;
		[XmlAttribute("DBPwd")]
		public string DBPwd
		{
			get {
				return _DBPwd;
			}
			set {
				AGPVars.IsDirty = true;
				_DBPwd = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBPwd = string.Empty;
		[XmlAttribute("DBQuoteS")]
		public string DBQuoteS
		{
			get {
				return _DBQuoteS;
			}
			set {
				AGPVars.IsDirty = true;
				_DBQuoteS = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBQuoteS = string.Empty;
		[XmlAttribute("DBQuoteE")]
		public string DBQuoteE
		{
			get {
				return _DBQuoteE;
			}
			set {
				AGPVars.IsDirty = true;
				_DBQuoteE = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBQuoteE = string.Empty;
		[XmlAttribute("DBConnstr")]
		public string DBConnstr
		{
			get {
				return _DBConnstr;
			}
			set {
				AGPVars.IsDirty = true;
				_DBConnstr = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBConnstr = string.Empty;
		[XmlAttribute("DBADOVer")]
		public string DBADOVer
		{
			get {
				return _DBADOVer;
			}
			set {
				AGPVars.IsDirty = true;
				_DBADOVer = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBADOVer = string.Empty;
		[XmlAttribute("DBDBMSName")]
		public string DBDBMSName
		{
			get {
				return _DBDBMSName;
			}
			set {
				AGPVars.IsDirty = true;
				_DBDBMSName = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBDBMSName = string.Empty;
		[XmlAttribute("DBDBMSVer")]
		public string DBDBMSVer
		{
			get {
				return _DBDBMSVer;
			}
			set {
				AGPVars.IsDirty = true;
				_DBDBMSVer = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBDBMSVer = string.Empty;
		[XmlAttribute("DBOLEDBVer")]
		public string DBOLEDBVer
		{
			get {
				return _DBOLEDBVer;
			}
			set {
				AGPVars.IsDirty = true;
				_DBOLEDBVer = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBOLEDBVer = string.Empty;
		[XmlAttribute("DBProviderName")]
		public string DBProviderName
		{
			get {
				return _DBProviderName;
			}
			set {
				AGPVars.IsDirty = true;
				_DBProviderName = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBProviderName = string.Empty;
		[XmlAttribute("DBProviderVer")]
		public string DBProviderVer
		{
			get {
				return _DBProviderVer;
			}
			set {
				AGPVars.IsDirty = true;
				_DBProviderVer = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBProviderVer = string.Empty;
		[XmlAttribute("DBSchema")]
		public string DBSchema
		{
			get {
				return _DBSchema;
			}
			set {
				AGPVars.IsDirty = true;
				_DBSchema = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string _DBSchema = string.Empty;
	} // end of class AGPDatabase_base

	// Database Class (Extend the abstract class)
	[Serializable()] // Need to be serializable for Excel output
	public class AGPLinkDatabase : AGPDatabase_base {
		// constructor
		public AGPLinkDatabase() {}
	} // end of class AGPLinkDatabase
} // end of namespace
