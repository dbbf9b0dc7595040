/*
 * Holds the application's global state as static members, plus string helpers used during code
 * generation. The current project lives in PROJ, and STATUS, m_Extensions, m_MenuList and
 * m_CustomScripts create their objects on first read, so assigning null makes the next read build
 * a fresh one. Other fields carry folders, version parts, generation counters and property values
 * shared across the program. Some helpers read PROJ (strfieldName uses its keyword list, QuoteChr
 * its SQL quote style), so PROJ must be assigned before they run; the others depend only on their
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DORLERO {
	// Static vars
	static internal class AGPVars
	{
		internal static bool GenAllFiles = false; // generate all files (Old Export ALl)
		internal static AGPProject PROJ = null;
		internal static bool IsDirty = false; // Project is dirty (modified)
		internal static bool LoadExtensionException = false;

		private static AGPStatus _STATUS = null;
		internal static AGPStatus STATUS {
			get {
				if (_STATUS == null)
					_STATUS = new AGPStatus();
				return _STATUS;
			}
			set {
				_STATUS = value;
			}
		}

		internal static List<AGPProject.AGProperty> Properties_Loaded = null; // Properties loaded from file
		// for copying Link
		internal static ewsqlx2.ewSQL EWSQL = null;
		internal static string[] LinkDbCopyExceptionList = new string[] { // fields to be excluded when copy Link
			"DBSeq", "DBID", "Key"
		};

		// Exception list for TblSync
		internal static string[] TableSyncExceptionList = new string[] {
			"TblSync", "TblSyncMessage", "TblSeq", "TblSchema", "TblName", "TblType", "TblKey", "TblGen", "TblGenList", "TblIsMaster", "TblIsDetail",
			"TblVar", "TblUpdatable", "TblSQL", "TblError", "TblFilter", 
			"TblSysGenUnits", "TblSysGenOption", "TblUserGenOption", "TblCustomSQL", "TblCustomError", 
			"FldQuoteE", "FldOrderBy", "FldOrder", "Key", "LinkDBID", "LinkTableName", "LinkTableType"
		};

		// Exception list for FldSync
		internal static string[] FieldSyncExceptionList = new string[] {
			"FldSync", "FldSyncMessage", "FldSeq", "FldName", "FldAlias", "FldSourceName", "FldSourceTable", "FldSourceField", "FldType", "FldTypeName", "NativeDataType",
			"FldSupport", "FldSize", "FldUniqueIdx", "FldZeroLen", "FldReq", "FldIsPrimaryKey", "FldAutoIncrement", "FldAttribute", "FldVar", 
			"FldQuoteS", "FldQuoteE", "FldOrderBy", "FldOrder", "Key"
		};

		//--- Global constants ---
		public static string SystemObjectName = "";
		public static string StringBuilderName = "";

		//--- Global variables ---

		public static AGPDatabase p_CurrentDb = null;

		//--- Global variables ---
		internal static int CodePage = 0;
		internal static string CharSet = string.Empty;

		private static AGPExtensions _m_Extensions = null;
		internal static AGPExtensions m_Extensions {
			get {
				if (_m_Extensions == null)
					_m_Extensions = new AGPExtensions();
				return _m_Extensions;
			}
			set {
				_m_Extensions = value;
			}
		}

		private static AGPMenus _m_MenuList = null;
		internal static AGPMenus m_MenuList {
			get {
				if (_m_MenuList == null)
					_m_MenuList = new AGPMenus();
				return _m_MenuList;
			}
			set {
				_m_MenuList = value;
			}
		}

		private static AGPCustomScripts _m_CustomScripts = null;
		internal static AGPCustomScripts m_CustomScripts {
			get {
				if (_m_CustomScripts == null)
					_m_CustomScripts = new AGPCustomScripts();
				return _m_CustomScripts;
			}
			set {
				_m_CustomScripts = value;
			}
		}

		// ewcmd
		public static string p_Destination = "";
		public static bool p_UserKeep = false;
		public static string SyncType = "";
		public static bool p_ProfilerLog = false;
		public static string p_ProfilerLogFile = "";
		public static string p_ProfilerText = "";

		public static string PersonalFolder = "";
		public static string RootFolder = ""; // Product folder (v12.1)
		public static string TemplateRootFolder = ""; // Template root folder (v12.1)
		public static int p_RepeatColumns = 0;  // No. of columns per row in the grid (multi-column list) (Note: Set default zero instead of 3)
		public static string TemplateFolder = "";  // v11.5.3
		public static string ExtensionRootFolder = ""; // Extension root folder (v11.5.3)
		public static string CurrentFolder = ""; // Current project folder
		internal static string AppDataFolder = ""; // Application data folder
		public static string SyscodeFile = "";
		public static string SyscodeFileName = "";
		public static string p_BootstrapFolder = "";
		public static int p_MenuId = 0;

		public static string BackupFolder = string.Empty; // Backup folder (v11.5.5)
		public static string LanguageFolder = string.Empty; // Language folder (v11.5.5)
		public static string ReportFolder = string.Empty; // Report folder (v11.5.5)
		public static string ExtensionName = "";
		public static bool p_bOverwrite = false; // Global overwrite flag
		public static string p_sOverwriteAll = "";
		public static string p_sFolderName = "";
		public static string p_sFileName = "";
		public static bool p_bKeep = false; // Global keep flag
		public static string[] arrSchemaList = null;
		public static string p_Schema = "";
		public static string sCurFile = "";
		public static string sId = "";
		public static string sTagExt = "";
		public static int gen_count_all = 0;
		public static int gen_count = 0;
		public static string sDBConnstr_Ora_Blob = "";

		// Variables for database methods
		public static string p_selectType = "";
		public static string p_tableName = "";
		public static string p_newName = "";
		public static string p_oldNames = "";
		public static string p_selectedName = "";

		//---- VARIABLES WITH FRM_PROPERTIES ----
		//property variables 
		public static object p_dbvar = null;
		public static string ProjectType = string.Empty;
		public static string ProductMetaVersion = string.Empty; // Application (v15.0)
		public static string ProductMajorVersion = string.Empty; // Application
		public static string ProductMinorVersion = string.Empty; // Application
		public static string ProductRevisionVersion = string.Empty; // Application
		/// <summary>
		/// Version strings are rebuilt from their parts on every read: major 12, minor 0 and
		/// revision 3 give 12.0 here and 12.0.3 from ProductFullVersion, while
		/// ProductFullMetaVersion puts ProductMetaVersion in place of the major part.
		/// </summary>
		public static string ProductVersion { // Application
			get {
				return ProductMajorVersion + "." + ProductMinorVersion;
			}
		}
		public static string ProductFullVersion { // Projectc (v12.0)
			get {
				return ProductMajorVersion + "." + ProductMinorVersion + "." + ProductRevisionVersion;
			}
		}
		public static string ProductFullMetaVersion { // Projectc (v15.0)
			get {
				return ProductMetaVersion + "." + ProductMinorVersion + "." + ProductRevisionVersion;
			}
		}
		public static string ProductName = string.Empty;
		public static string ProductDispName = string.Empty;
		public static string ProjectFileName = string.Empty;
		public static string ProjectExt = string.Empty;
		public static string ProjectFileVersion = string.Empty;
		public static string TemplateVersion = string.Empty;
		public static string ProductCode = string.Empty;
		public static object p_DbName = null;
		public static object p_Host = null; // Host name or IP address
		public static object p_Port = null; // Port number
		public static object p_Pwd = null;
		public static object p_UID = null;

		//Projection error code
		//0 : no error
		//1 : path not found
		//2 : proj name not found
		//3 : extension version mismatched
		//4 : load project error
		public static int p_projerrcode = 0;

		public static string p_projver_ext = "";
		public static string p_projtrace = "";
		public static int p_RptIndent = 0;
		public static int p_RecPerPage = 0;
		public static string p_RecPerPageList = "";
		public static bool p_ExportHtml = false;
		public static bool p_ExportWord = false;
		public static bool p_ExportExcel = false;
		public static bool p_ExportXml = false;
		public static bool p_ExportCsv = false;
		public static int p_RecPerRow = 0;
		public static bool p_MultiDelete = false;
		public static int p_SortType = 0;
		public static int p_PagerStyle = 0; // The page links
		public static bool p_TopPageLink = false;
		public static bool p_BottomPageLink = false;
		public static bool p_ViewExport = false;
		public static bool p_ListExport = false;
		public static bool p_LinkOnLeft = false;
		public static bool p_InlineDelete = false;
		public static bool p_DetailViewPaging = false;
		public static string p_msg = "";
		public static string p_UploadPath = null; // Relative path
		internal static int CurrentDBMSType = 0; // DBMS type of current project

		// Encode string for JavaScript (single quoted)
		internal static string JsEncode(string val)
		{
			// Backslashes are doubled first so the escapes added below are not doubled again.
			// Single quotes are escaped, CR is dropped and LF becomes the \r\n escape, so both
			// CRLF and LF line ends come out as one \r\n.
			val = val.Replace("\\", "\\\\");
			val = val.Replace("'", "\\'");
			val = val.Replace("\r", "");
			val = val.Replace("\n", "\\r\\n");
			val = val.Replace("\t", "\\t");
			return val;
		}

		// Encode string for JavaScript (double quoted)
		internal static string JsEncode2(string val)
		{
			// Follows the same steps as JsEncode, but escapes double quotes and leaves single
			// quotes as they are.
			val = val.Replace("\\", "\\\\");
			val = val.Replace("\"", "\\\"");
			val = val.Replace("\r", "");
			val = val.Replace("\n", "\\r\\n");
			val = val.Replace("\t", "\\t");
			return val;
		}

		/// <summary>
		/// Folds ADO data type codes into small groups: integer types give 1, floating and decimal
		/// types 7, date and time types 2, text types 3, boolean 4, GUID 5 and binary types 6. Any
		/// other code, including unknown ones, gives 0.
		/// </summary>
		internal static int GetFieldType(int ftype) { // Copied from ewAdodb
			switch (ftype) {
				case 2: //adSmallInt
				case 3: //adInteger
				case 16: //adTinyInt
				case 17: //adUnsignedTinyInt
				case 18: //adUnsignedSmallInt
				case 19: //adUnsignedInt
				case 20: //adBigInt
				case 21: //adUnsignedBigInt
					return 1;
				case 4: //adSingle
				case 5: //adDouble
				case 6: //adCurrency
				case 131: //adDecimal
				case 139: //adVarNumeric
					return 7;
				case 7: //adDate
				case 133: //adDBDate
				case 134: //adDBTime
				case 135: //adDBTimeStamp
				case 145: //adDBTime2
				case 146: //adDBTimeStampOffset
					return 2;
				case 129: //adChar
				case 130: //adWChar
				case 141: //adVarChar
				case 200: //adVarChar2008
				case 201: //adLongVarChar
				case 202: //adWVarChar
				case 203: //adLongVarWChar
					return 3;
				case 11: //adBoolean
					return 4;
				case 72: //adGUID
					return 5;
				case 128: //adBinary
				case 204: //adVarBinary
				case 205: //adLongVarBinary
					return 6;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Doubles every closing quote inside the name; for example, a]b with [ and ] gives [a]]b].
		/// </summary>
		internal static string QuotedName(string Name, string QuoteS, string QuoteE)
		{
			return QuoteS + Name.Replace(QuoteE, QuoteE + QuoteE) + QuoteE;
		}

		/// <summary>
		/// Turns arbitrary text into an identifier of letters, digits and underscores, prefixed by
		/// pfx. Accents are stripped, an underscore is prepended while the text is a keyword
		/// (case-insensitively), dots, spaces and hyphens become underscores, and any other
		/// character is replaced by its code in hex. For example, 1st-Qtr becomes 1st_Qtr and then
		/// _1st_Qtr because it starts with a digit, and a#b becomes a23b.
		/// </summary>
		internal static string strfieldName(string str, string pfx)
		{
			string strNew = string.Empty;
			string csLetter = string.Empty;
			string csLetterNumber = string.Empty;
			Int32 j;

			// Empty input is returned unchanged, without pfx.
			if (str.Length == 0) {
				return str;
			}
			string buf = ReplaceAccentCharacters(str);
			string prefix = string.Empty;
			prefix = "_";

			// Repeats because the underscored word could itself be a keyword.
			while (PROJ.Keyword.IsKeyword(buf)) {
				buf = prefix + buf; // Just to make sure error will no longer happen
			}
			csLetter = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			csLetterNumber = csLetter + "0123456789 _";
			for (j = 0; j < buf.Length; j++) {
				var ch = buf[j];
				if (ch == '.' || ch == ' ' || ch == '-') {
					strNew += "_";
				} else if (csLetterNumber.IndexOf(ch) < 0) {
					strNew += ((int)ch).ToString("X");
				} else {
					strNew += ch.ToString();
				}
			}
			// Underscore is allowed as a first character, so only a leading digit triggers the
			// extra prefix, including one produced by hex, as in #a becoming 23a and then _23a.
			csLetter += prefix;
			if (csLetter.IndexOf(strNew.Substring(0, 1)) < 0)
				strNew = prefix + strNew;
			return pfx + strNew;
		}

		/// <summary>
		/// Decomposes to FormD so that accented letters split into a base letter plus combining
		/// marks, drops the marks, then recomposes; é becomes e, and characters with no
		/// decomposition pass through unchanged.
		/// </summary>
		private static string ReplaceAccentCharacters(string text)
		{
			string stFormD = text.Normalize(NormalizationForm.FormD);
			StringBuilder sb = new StringBuilder();

			for (int ich = 0; ich < stFormD.Length; ich++) {
				char ch = stFormD[ich];
				UnicodeCategory uc = CharUnicodeInfo.GetUnicodeCategory(ch);
				if (uc != UnicodeCategory.NonSpacingMark) {
					sb.Append(ch);
				}
			}
			return (sb.ToString().Normalize(NormalizationForm.FormC));
		}

		/// <summary>
		/// Left-pads with zeros to width t, so 7 with width 3 gives 007; strings already t
		/// characters or longer are returned as they are.
		/// </summary>
		internal static string ewZeroPad(string m, int t)
		{
			return new string('0', Math.Max(t - m.Length, 0)) + m;
		}

		internal static string strfieldNameV(string v)
		{
			return "$" + v;
		}

		/// <summary>
		/// Strips any number of matching outer quote pairs, single or double, trimming after each.
		/// It then either wraps the result in cnt double quotes with inner double quotes doubled,
		/// or, when cnt is 0 or less, turns each doubled quote into one. For example, a value of
		/// 'x' inside double quotes with cnt 1 strips to x and returns "x"; null becomes empty.
		/// </summary>
		internal static string doublequote(string str, int cnt)
		{
			string sRtn = string.IsNullOrEmpty(str) ? string.Empty : str.Trim();
			bool fTrim = false;
			while (!fTrim) {
				fTrim = true;
				// A lone quote character is kept, because stripping needs at least two characters.
				if (sRtn.Length > 1) {
					if (
						(sRtn.StartsWith("\"") && sRtn.EndsWith("\"")) ||
						(sRtn.StartsWith("'") && sRtn.EndsWith("'"))
					) {
						sRtn = sRtn.Substring(1, sRtn.Length - 2);
						sRtn = sRtn.Trim();
						fTrim = false;
					}
				}
			}
			if (cnt > 0) {
				string quote = new string('"', cnt);
				return quote + sRtn.Replace("\"", "\"\"") + quote;
			} else {
				return sRtn.Replace("\"\"", "\"");
			}
		}

		/// <summary>
		/// Turns multi-line text into string-literal source pieces joined by +. Each line has its
		/// backslashes and double quotes escaped and is wrapped in quotes, with a literal \r\n
		/// piece, and then the optional indent expression, placed between lines. For example, a,
		/// newline, b gives the single piece "a"+"\r\n"+"b". Once a piece passes 512 characters it
		/// is emitted, and the next piece starts without a leading +.
		/// </summary>
		internal static List<string> ContentString(string sSrc, string sIndent = "")
		{
			int len = 512; // Length

			// getSource string as array by \r\n
			sSrc = sSrc.Replace("\r\n", "\n");
			string[] arrSrc = sSrc.Split(new string[] { "\n" }, StringSplitOptions.None);
			List<string> arrRtn = new List<string>();
			int k = 0;
			string sConcated = string.Empty;
			foreach (string sTmpSrc in arrSrc) {
				k++;

				// Outputs the string escaped by backslash
				string sTmp = sTmpSrc.Replace("\\", "\\\\");
				sTmp = sTmp.Replace("\"", "\\\"");
				if (!string.IsNullOrEmpty(sConcated))
					sConcated += "+";
				sConcated += "\"" + sTmp + "\"";
				// No break follows the last line, so a trailing newline in the input leaves a
				// final empty literal "".
				if (k < arrSrc.Length) {
					sConcated += "+\"\\r\\n\"";
					if (!string.IsNullOrEmpty(sIndent))
						sConcated += "+" + sIndent;
				}
				// Flushing happens only after a whole line is added, so one long line can make a
				// piece far longer than 512 characters.
				if (sConcated.Length > len) {
					arrRtn.Add(sConcated);
					sConcated = string.Empty;
				}
			}
			if (!string.IsNullOrEmpty(sConcated))
				arrRtn.Add(sConcated);
			return arrRtn;
		}

		//convert DBMS name to dbms type
		internal static int DBMSType(string DBMSName)
		{
			// Checks run in order and the first match wins. ACCESS and MS Jet must match exactly,
			// including case; the rest are case-insensitive substring tests, so Microsoft SQL
			// Server gives 2 before the MySQL test is reached. Unmatched names give 99.
			if (DBMSName == "ACCESS" || DBMSName == "MS Jet") { // ACCESS / MS Jet
				return 1;
			} else if (DBMSName.IndexOf("SQL", StringComparison.CurrentCultureIgnoreCase) >= 0 && DBMSName.IndexOf("Microsoft", StringComparison.CurrentCultureIgnoreCase) >= 0) { // SQL / Microsoft regular expression
				return 2;
			} else if (DBMSName.IndexOf("MySQL", StringComparison.CurrentCultureIgnoreCase) >= 0) {
				return 3;
			} else if (DBMSName.IndexOf("ORA", StringComparison.CurrentCultureIgnoreCase) >= 0) {
				return 4;
			} else if (DBMSName.IndexOf("PostgreSql", StringComparison.CurrentCultureIgnoreCase) >= 0) {
				return 5;
			} else if (DBMSName.IndexOf("SQLITE", StringComparison.CurrentCultureIgnoreCase) >= 0) {
				return 6;
			} else {
				return 99;
			}
		}

		// Quote characters
		internal static string QuoteChr(string sDbType, string sMethod)
		{
			// Null or empty arguments fall back to MYSQL and DIRECT.
			string sDbType2 = string.IsNullOrEmpty(sDbType) ? "MYSQL" : sDbType;
			string sMethod2 = string.IsNullOrEmpty(sMethod) ? "DIRECT": sMethod; // AdoNet, Direct
			string quoteChr = string.Empty;
			// The JDBC method skips all quote logic and returns NA.
			if (sMethod2 == "JDBC") {
				quoteChr = "NA";
			} else {
				// The * marks that no project quote style was chosen; the database default
				// replaces it below, while an explicit style is kept except where a database
				// overrides it.
				quoteChr = "*";
				string quoteStyle = PROJ.SQLQuote ?? string.Empty;
				switch (quoteStyle.ToLowerInvariant()) {
					case "backquote":
						quoteChr = "`";
						break;
					case "double quote":
						quoteChr = "\"";
						break;
					case "none":
						quoteChr = "";
						break;
				}
				// By database: MySQL turns the unset mark into a backquote, PostgreSQL and Oracle
				// turn either the unset mark or a backquote into a double quote, Access uses [
				// when unset, and other databases get no quote when unset. For example, Oracle
				// with the backquote style returns a double quote.
				if (Regex.IsMatch(sDbType2, @"\bMySQL\b", RegexOptions.IgnoreCase)) { // Get database type (v11.5.4 PHP5/MySQL use backquotes by default)
					if (quoteChr == "*") quoteChr  = "`";
				} else if (Regex.IsMatch(sDbType2, @"\bPostgreSql\b", RegexOptions.IgnoreCase)) {
					if (quoteChr == "*" || quoteChr == "`") quoteChr = "\"";
				} else if (Regex.IsMatch(sDbType2, @"\bOracle\b", RegexOptions.IgnoreCase)) {
					if (quoteChr == "*" || quoteChr == "`") quoteChr = "\"";
				} else if (Regex.IsMatch(sDbType2, @"\bAccess\b", RegexOptions.IgnoreCase)) {
					if (quoteChr == "*") quoteChr = "["; 
				} else {
					if (quoteChr == "*") quoteChr = string.Empty;
				}
			}
			return quoteChr;
		}

		/// <summary>
		/// Returns host and port from the Data Source key, which is looked up case-insensitively.
		/// For example, Data Source=dbhost,1433 gives dbhost and 1433. Without a comma the port is
		/// empty, and a missing key or an empty string gives two empty strings.
		/// </summary>
		internal static string[] GetHostPortFromConnstr(string sConnstr)
		{
			string[] rtn = { string.Empty, string.Empty };
			if (!string.IsNullOrEmpty(sConnstr)) {
				System.Data.Common.DbConnectionStringBuilder sb = new System.Data.Common.DbConnectionStringBuilder(); // use DbConnectionStringBuilder class to parse key-value string
				sb.ConnectionString = sConnstr;
				object tmpVal = null;
				if (sb.TryGetValue("Data Source", out tmpVal)) {
					if (Convert.ToString(tmpVal).Contains(",")) {
						string[] hostPort = Convert.ToString(tmpVal).Split(new string[] { "," }, StringSplitOptions.None);
						if (hostPort.Length >= 1)
							rtn[0] = hostPort[0].Trim();
						if (hostPort.Length >= 2)
							rtn[1] = hostPort[1].Trim();
					} else {
						rtn[0] = Convert.ToString(tmpVal).Trim();
					}
				}
			}
			return rtn;
		}
	}
}
