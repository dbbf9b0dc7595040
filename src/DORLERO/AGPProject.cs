using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DORLERO {
	/// <summary>
	/// AppGenerator Project class
	/// </summary>
	[Serializable, XmlRoot("Project")]
	public class AGPProject {
		/// <summary>
		/// Project cancellation status
		/// </summary>
		[JsonIgnore]
        [XmlIgnore]
		public bool Cancelled {
			get;
			set;
		}

		/// <summary>
		/// Project error message
		/// </summary>
		[JsonIgnore]
        [XmlIgnore]
		public string ProjErr {
			get;
			set;
		}

		/// <summary>
		/// Product name
		/// </summary>
		[XmlAttribute("Product")]
		public string Product {
			get { return m_Product; }
			// Every persisted setter marks the project dirty, even when the new value equals the
			// old one. XmlSerializer assigns through these setters while loading, so a freshly
			// loaded project is already flagged. IsDirty lives on AGPVars, not on this instance,
			// so any project's setter raises the same flag. A null or empty value is stored as
			// string.Empty, so the getter never returns null.
			set {
				AGPVars.IsDirty = true;
				m_Product = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		/// <summary>
		/// Every string setting starts empty and cannot go back to null afterwards, so callers may
		/// compare with string.Empty without a null check.
		/// </summary>
		private string m_Product = string.Empty;

		/// <summary>
		/// Product version
		/// </summary>
		[XmlAttribute("Version")]
		public string Version {
			get { return m_Version; }
			set {
				AGPVars.IsDirty = true;
				m_Version = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_Version = string.Empty;

		/// <summary>
		/// Project ID
		/// </summary>
		[XmlAttribute("ProjID")]
		public string ProjID {
			get { return m_ProjID; }
			set {
				AGPVars.IsDirty = true;
				m_ProjID = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_ProjID = string.Empty;

		/// <summary>
		/// Project name
		/// </summary>
		[XmlAttribute("ProjName")]
		public string ProjName {
			get { return m_ProjName; }
			set {
				AGPVars.IsDirty = true;
				m_ProjName = string.IsNullOrEmpty(value) ? string.Empty : value;
				// ProjVar is XmlIgnore and never stored, so it is rebuilt here on every ProjName
				// assignment, including the one made during load. A value written straight to
				// ProjVar is replaced by the next ProjName assignment.
				ProjVar = AGPVars.strfieldName(m_ProjName, "");
			}
		}
		private string m_ProjName = string.Empty;

		/// <summary>
		/// Table variable
		/// </summary>
		[XmlIgnore]
		public string ProjVar {
			get;
			set;
		}

		/// <summary>
		/// Multi Language indicator
		/// </summary>
		[XmlIgnore]
		public bool MultiLanguage {
			get { return m_MultiLanguage; }
			// The bool is XmlIgnore but not JsonIgnore. JSON carries it as true/false, while XML
			// goes through MultiLanguage_Serialized as "1"/"0". Every bool and int setting with a
			// _Serialized twin follows this same split.
			set {
				AGPVars.IsDirty = true;
				m_MultiLanguage = value;
			}
		}
		private bool m_MultiLanguage = false;

		/// <summary>
		/// Serialization property for "MultiLanguage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("MultiLanguage")]
		public string MultiLanguage_Serialized {
			get {
				return MultiLanguage ? "1" : "0";
			}
			set {
				// Only the exact text "1" reads as true. "0", "true", "True", an empty string or
				// null all give false.
				MultiLanguage = (value == "1");
			}
		}

		/// <summary>
		/// Default language file
		/// </summary>
		[XmlAttribute("DefaultLanguageFile")]
		public string DefaultLanguageFile {
			get { return m_DefaultLanguageFile; }
			set {
				AGPVars.IsDirty = true;
				m_DefaultLanguageFile = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_DefaultLanguageFile = string.Empty;

		/// <summary>
		/// Language files (comma separated)
		/// </summary>
		[XmlAttribute("LanguageFiles")]
		public string LanguageFiles {
			get { return m_LanguageFiles; }
			set {
				AGPVars.IsDirty = true;
				m_LanguageFiles = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_LanguageFiles = string.Empty;

		/// <summary>
		/// Language IDs (comma separated)
		/// </summary>
		[XmlIgnore]
		public string LanguageIds {
			get;
			set;
		}

		/// <summary>
		/// Sync log path
		/// </summary>
		[JsonIgnore]
        [XmlIgnore]
		public string SyncLog {
			get;
			set;
		}

		/// <summary>
		/// PHP app compatible version
		/// </summary>
		[XmlIgnore]
		public int AppCompatVersion {
			get { return m_AppCompatVersion; }
			set {
				AGPVars.IsDirty = true;
				m_AppCompatVersion = value;
			}
		}
		private int m_AppCompatVersion = 0;

		/// <summary>
		/// Serialization property for "AppCompatVersion"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("AppCompatVersion")]
		public string AppCompatVersion_Serialized {
			get {
				return AppCompatVersion.ToString();
			}
			set {
				// An empty attribute gives 0, so "" loads as 0 and "12" as 12. Non-numeric text
				// makes Convert.ToInt32 throw FormatException, which aborts the whole
				// deserialization, not just this field.
				AppCompatVersion = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Related project project path
		/// </summary>
		[XmlAttribute("AppRelatedProject")]
		public string AppRelatedProject {
			get { return m_AppRelatedProject; }
			set {
				AGPVars.IsDirty = true;
				m_AppRelatedProject = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AppRelatedProject = string.Empty;

		/// <summary>
		/// SQL quote data type
		/// </summary>
		[XmlAttribute("SQLQuote")]
		public string SQLQuote {
			get { return m_SQLQuote; }
			set {
				AGPVars.IsDirty = true;
				m_SQLQuote = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SQLQuote = string.Empty;

		/// <summary>
		/// Code page
		/// </summary>
		[XmlIgnore]
		public int CodePage {
			get { return m_CodePage; }
			set {
				AGPVars.IsDirty = true;
				m_CodePage = value;
			}
		}
		private int m_CodePage = 0;

		/// <summary>
		/// Serialization property for "CodePage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("CodePage")]
		public string CodePage_Serialized {
			get {
				return CodePage.ToString();
			}
			set {
				CodePage = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Page caching indicator
		/// </summary>
		[XmlIgnore]
		public bool Cache {
			get { return m_Cache; }
			set {
				AGPVars.IsDirty = true;
				m_Cache = value;
			}
		}
		/// <summary>
		/// Defaults to true. If the attribute is absent from the XML, the setter is never called
		/// and true survives. If the attribute is present but empty, it reads as false. The same
		/// holds for every bool whose initializer is true.
		/// </summary>
		private bool m_Cache = true;

		/// <summary>
		/// Serialization property for "Cache"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("Cache")]
		public string Cache_Serialized {
			get {
				return Cache ? "1" : "0";
			}
			set {
				Cache = (value == "1");
			}
		}

		/// <summary>
		/// Character set
		/// </summary>
		[XmlAttribute("CharSet")]
		public string CharSet {
			get { return m_CharSet; }
			set {
				AGPVars.IsDirty = true;
				m_CharSet = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_CharSet = string.Empty;

		/// <summary>
		/// CSS class
		/// </summary>
		[XmlAttribute("CSS")]
		public string CSS {
			get { return m_CSS; }
			set {
				AGPVars.IsDirty = true;
				m_CSS = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_CSS = string.Empty;

		/// <summary>
		/// Output name type
		/// </summary>
        [XmlAttribute("OutputNameType")]
		public string OutputNameType {
			get { return m_OutputNameType; }
			set {
				AGPVars.IsDirty = true;
				m_OutputNameType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_OutputNameType = string.Empty;

		/// <summary>
		/// Output file extension
		/// </summary>
		[XmlAttribute("OutputNameExt")]
		public string OutputNameExt {
			get { return m_OutputNameExt; }
			set {
				AGPVars.IsDirty = true;
				m_OutputNameExt = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_OutputNameExt = string.Empty;

		/// <summary>
		/// Lower-case file name
		/// </summary>
		[XmlIgnore]
		public bool OutputNameLCase {
			get { return m_OutputNameLCase; }
			set {
				AGPVars.IsDirty = true;
				m_OutputNameLCase = value;
			}
		}
		private bool m_OutputNameLCase = false;

		/// <summary>
		/// Serialization property for "OutputNameLCase"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("OutputNameLCase")]
		public string OutputNameLCase_Serialized {
			get {
				return OutputNameLCase ? "1" : "0";
			}
			set {
				OutputNameLCase = (value == "1");
			}
		}

		/// <summary>
		/// Document title
		/// </summary>
		[XmlAttribute("BodyTitle")]
		public string BodyTitle {
			get { return m_BodyTitle; }
			set {
				AGPVars.IsDirty = true;
				m_BodyTitle = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyTitle = string.Empty;

		/// <summary>
		/// Body font
		/// </summary>
		[XmlAttribute("BodyFont")]
		public string BodyFont {
			get { return m_BodyFont; }
			set {
				AGPVars.IsDirty = true;
				m_BodyFont = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyFont = string.Empty;

		/// <summary>
		/// Body font size
		/// </summary>
		[XmlAttribute("BodySize")]
		public string BodySize {
			get { return m_BodySize; }
			set {
				AGPVars.IsDirty = true;
				m_BodySize = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodySize = string.Empty;

		/// <summary>
		/// Background color
		/// </summary>
		[XmlAttribute("BodyBgColor")]
		public string BodyBgColor {
			get { return m_BodyBgColor; }
			set {
				AGPVars.IsDirty = true;
				m_BodyBgColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyBgColor = string.Empty;

		/// <summary>
		/// Text color
		/// </summary>
		[XmlAttribute("BodyTextColor")]
		public string BodyTextColor {
			get { return m_BodyTextColor; }
			set {
				AGPVars.IsDirty = true;
				m_BodyTextColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyTextColor = string.Empty;

		/// <summary>
		/// Link color
		/// </summary>
		[XmlAttribute("BodyLnkColor")]
		public string BodyLnkColor {
			get { return m_BodyLnkColor; }
			set {
				AGPVars.IsDirty = true;
				m_BodyLnkColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyLnkColor = string.Empty;

		/// <summary>
		/// Visited color
		/// </summary>
		[XmlAttribute("BodyVLnkColor")]
		public string BodyVLnkColor {
			get { return m_BodyVLnkColor; }
			set {
				AGPVars.IsDirty = true;
				m_BodyVLnkColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyVLnkColor = string.Empty;

		/// <summary>
		/// Active color
		/// </summary>
		[XmlAttribute("BodyALnkColor")]
		public string BodyALnkColor {
			get { return m_BodyALnkColor; }
			set {
				AGPVars.IsDirty = true;
				m_BodyALnkColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BodyALnkColor = string.Empty;

		/// <summary>
		/// Left margin
		/// </summary>
		[XmlIgnore]
		public int BodyLeftMargin {
			get { return m_BodyLeftMargin; }
			set {
				AGPVars.IsDirty = true;
				m_BodyLeftMargin = value;
			}
		}
		private int m_BodyLeftMargin = 0;

		/// <summary>
		/// Serialization property for "BodyLeftMargin"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("BodyLeftMargin")]
		public string BodyLeftMargin_Serialized {
			get {
				return BodyLeftMargin.ToString();
			}
			set {
				BodyLeftMargin = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Top margin
		/// </summary>
		[XmlIgnore]
		public int BodyTopMargin {
			get { return m_BodyTopMargin; }
			set {
				AGPVars.IsDirty = true;
				m_BodyTopMargin = value;
			}
		}
		private int m_BodyTopMargin = 0;

		/// <summary>
		/// Serialization property for "BodyTopMargin"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("BodyTopMargin")]
		public string BodyTopMargin_Serialized {
			get {
				return BodyTopMargin.ToString();
			}
			set {
				BodyTopMargin = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Document type
		/// </summary>
		[XmlAttribute("DocType")]
		public string DocType {
			get { return m_DocType; }
			set {
				AGPVars.IsDirty = true;
				m_DocType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_DocType = string.Empty;

		/// <summary>
		/// Application themes
		/// </summary>
		[XmlAttribute("ApplicationTheme")]
		public string ApplicationTheme {
			get { return m_ApplicationTheme; }
			set {
				AGPVars.IsDirty = true;
				m_ApplicationTheme = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_ApplicationTheme = string.Empty;

		/// <summary>
		/// Header/footer color (Not used)
		/// </summary>
		[XmlAttribute("HeaderColor")]
		public string HeaderColor {
			get { return m_HeaderColor; }
			set {
				AGPVars.IsDirty = true;
				m_HeaderColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_HeaderColor = string.Empty;

		/// <summary>
		/// Header logo
		/// </summary>
		[XmlAttribute("HeaderLogo")]
		public string HeaderLogo {
			get { return m_HeaderLogo; }
			set {
				AGPVars.IsDirty = true;
				m_HeaderLogo = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_HeaderLogo = string.Empty;

		/// <summary>
		/// Header height
		/// </summary>
		[XmlIgnore]
		public int HeaderHeight {
			get { return m_HeaderHeight; }
			set {
				AGPVars.IsDirty = true;
				m_HeaderHeight = value;
			}
		}
		private int m_HeaderHeight = 0;

		/// <summary>
		/// Serialization property for "HeaderHeight"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("HeaderHeight")]
		public string HeaderHeight_Serialized {
			get {
				return HeaderHeight.ToString();
			}
			set {
				HeaderHeight = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Menu color (Not used)
		/// </summary>
		[XmlAttribute("MenuColor")]
		public string MenuColor {
			get { return m_MenuColor; }
			set {
				AGPVars.IsDirty = true;
				m_MenuColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_MenuColor = string.Empty;

		/// <summary>
		/// Footer color (Not used)
		/// </summary>
		[XmlAttribute("FooterColor")]
		public string FooterColor {
			get { return m_FooterColor; }
			set {
				AGPVars.IsDirty = true;
				m_FooterColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_FooterColor = string.Empty;

		/// <summary>
		/// Footer font color
		/// </summary>
		[XmlAttribute("FooterFontColor")]
		public string FooterFontColor {
			get { return m_FooterFontColor; }
			set {
				AGPVars.IsDirty = true;
				m_FooterFontColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_FooterFontColor = string.Empty;

		/// <summary>
		/// Footer text
		/// </summary>
		[XmlAttribute("FooterText")]
		public string FooterText {
			get { return m_FooterText; }
			set {
				AGPVars.IsDirty = true;
				m_FooterText = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_FooterText = string.Empty;

		/// <summary>
		/// Table width
		/// </summary>
		[XmlAttribute("TblWidth")]
		public string TblWidth {
			get { return m_TblWidth; }
			set {
				AGPVars.IsDirty = true;
				m_TblWidth = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_TblWidth = string.Empty;

		/// <summary>
		/// Cell padding
		/// </summary>
		[XmlIgnore]
		public int TblPadding {
			get { return m_TblPadding; }
			set {
				AGPVars.IsDirty = true;
				m_TblPadding = value;
			}
		}
		private int m_TblPadding = 0;

		/// <summary>
		/// Serialization property for "TblPadding"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("TblPadding")]
		public string TblPadding_Serialized {
			get {
				return TblPadding.ToString();
			}
			set {
				TblPadding = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Cell border
		/// </summary>
		[XmlIgnore]
		public int TblBorder {
			get { return m_TblBorder; }
			set {
				AGPVars.IsDirty = true;
				m_TblBorder = value;
			}
		}
		private int m_TblBorder = 0;

		/// <summary>
		/// Serialization property for "TblBorder"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("TblBorder")]
		public string TblBorder_Serialized {
			get {
				return TblBorder.ToString();
			}
			set {
				TblBorder = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Cell spacing
		/// </summary>
		[XmlIgnore]
		public int TblSpacing {
			get { return m_TblSpacing; }
			set {
				AGPVars.IsDirty = true;
				m_TblSpacing = value;
			}
		}
		private int m_TblSpacing = 0;

		/// <summary>
		/// Serialization property for "TblSpacing"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("TblSpacing")]
		public string TblSpacing_Serialized {
			get {
				return TblSpacing.ToString();
			}
			set {
				TblSpacing = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Table background color
		/// </summary>
		[XmlAttribute("TblBgColor")]
		public string TblBgColor {
			get { return m_TblBgColor; }
			set {
				AGPVars.IsDirty = true;
				m_TblBgColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_TblBgColor = string.Empty;

		/// <summary>
		/// Table header font color
		/// </summary>
		[XmlAttribute("TblHdrFontColor")]
		public string TblHdrFontColor {
			get { return m_TblHdrFontColor; }
			set {
				AGPVars.IsDirty = true;
				m_TblHdrFontColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_TblHdrFontColor = string.Empty;

		/// <summary>
		/// Table header color
		/// </summary>
		[XmlAttribute("TblHdrColor")]
		public string TblHdrColor {
			get { return m_TblHdrColor; }
			set {
				AGPVars.IsDirty = true;
				m_TblHdrColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_TblHdrColor = string.Empty;

		/// <summary>
		/// Alternate color
		/// </summary>
		[XmlIgnore]
		public bool TblAltColor {
			get { return m_TblAltColor; }
			set {
				AGPVars.IsDirty = true;
				m_TblAltColor = value;
			}
		}
		private bool m_TblAltColor = true;

		/// <summary>
		/// Serialization property for "TblAltColor"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("TblAltColor")]
		public string TblAltColor_Serialized {
			get {
				return TblAltColor ? "1" : "0";
			}
			set {
				TblAltColor = (value == "1");
			}
		}

		/// <summary>
		/// Alternate color 1
		/// </summary>
		[XmlAttribute("TblAltColor1")]
		public string TblAltColor1 {
			get { return m_TblAltColor1; }
			set {
				AGPVars.IsDirty = true;
				m_TblAltColor1 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_TblAltColor1 = string.Empty;

		/// <summary>
		/// Alternate color 2
		/// </summary>
		[XmlAttribute("TblAltColor2")]
		public string TblAltColor2 {
			get { return m_TblAltColor2; }
			set {
				AGPVars.IsDirty = true;
				m_TblAltColor2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_TblAltColor2 = string.Empty;

		/// <summary>
		/// Web page template
		/// </summary>
		[XmlAttribute("Template")]
		public string Template {
			get { return m_Template; }
			set {
				AGPVars.IsDirty = true;
				m_Template = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_Template = string.Empty;

		/// <summary>
		/// Export file path
		/// </summary>
		[XmlAttribute("Destination")]
		public string Destination {
			get { return m_Destination; }
			set {
				AGPVars.IsDirty = true;
				m_Destination = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_Destination = string.Empty;

		#region "Login settings"
		/// <summary>
		/// Login type
		/// </summary>
		[XmlAttribute("SecType")]
		public string SecType {
			get { return m_SecType; }
			set {
				AGPVars.IsDirty = true;
				m_SecType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecType = string.Empty;

		/// <summary>
		/// Login ID variable
		/// </summary>
		[XmlAttribute("SecLoginID")]
		public string SecLoginID {
			get { return m_SecLoginID; }
			set {
				AGPVars.IsDirty = true;
				m_SecLoginID = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecLoginID = string.Empty;

		/// <summary>
		/// Password variable
		/// </summary>
		[XmlAttribute("SecPasswd")]
		public string SecPasswd {
			get { return m_SecPasswd; }
			set {
				AGPVars.IsDirty = true;
				m_SecPasswd = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecPasswd = string.Empty;

		/// <summary>
		/// Login table
		/// </summary>
		[XmlAttribute("SecTbl")]
		public string SecTbl {
			get { return m_SecTbl; }
			set {
				AGPVars.IsDirty = true;
				m_SecTbl = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecTbl = string.Empty;

		/// <summary>
		/// Login ID field
		/// </summary>
		[XmlAttribute("SecLoginIDFld")]
		public string SecLoginIDFld {
			get { return m_SecLoginIDFld; }
			set {
				AGPVars.IsDirty = true;
				m_SecLoginIDFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecLoginIDFld = string.Empty;

		/// <summary>
		/// Password field
		/// </summary>
		[XmlAttribute("SecPasswdFld")]
		public string SecPasswdFld {
			get { return m_SecPasswdFld; }
			set {
				AGPVars.IsDirty = true;
				m_SecPasswdFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecPasswdFld = string.Empty;

		/// <summary>
		/// Login email field
		/// </summary>
		[XmlAttribute("SecEmailFld")]
		public string SecEmailFld {
			get { return m_SecEmailFld; }
			set {
				AGPVars.IsDirty = true;
				m_SecEmailFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecEmailFld = string.Empty;

		/// <summary>
		/// Forgot password page
		/// </summary>
		[XmlIgnore]
		public bool SecForgetPwdPage {
			get { return m_SecForgetPwdPage; }
			set {
				AGPVars.IsDirty = true;
				m_SecForgetPwdPage = value;
			}
		}
		private bool m_SecForgetPwdPage = false;

		/// <summary>
		/// Serialization property for "SecForgetPwdPage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecForgetPwdPage")]
		public string SecForgetPwdPage_Serialized {
			get {
				return SecForgetPwdPage ? "1" : "0";
			}
			set {
				SecForgetPwdPage = (value == "1");
			}
		}

		/// <summary>
		/// Change password page
		/// </summary>
		[XmlIgnore]
		public bool SecChangePwdPage {
			get { return m_SecChangePwdPage; }
			set {
				AGPVars.IsDirty = true;
				m_SecChangePwdPage = value;
			}
		}
		private bool m_SecChangePwdPage = false;

		/// <summary>
		/// Serialization property for "SecChangePwdPage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecChangePwdPage")]
		public string SecChangePwdPage_Serialized {
			get {
				return SecChangePwdPage ? "1" : "0";
			}
			set {
				SecChangePwdPage = (value == "1");
			}
		}

		/// <summary>
		/// Change email page
		/// </summary>
		[XmlIgnore]
		public bool SecChangeEmail {
			get { return m_SecChangeEmail; }
			set {
				AGPVars.IsDirty = true;
				m_SecChangeEmail = value;
			}
		}
		private bool m_SecChangeEmail = false;

		/// <summary>
		/// Serialization property for "SecChangeEmail"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecChangeEmail")]
		public string SecChangeEmail_Serialized {
			get {
				return SecChangeEmail ? "1" : "0";
			}
			set {
				SecChangeEmail = (value == "1");
			}
		}

		/// <summary>
		/// Register page
		/// </summary>
		[XmlIgnore]
		public bool SecRegisterPage {
			get { return m_SecRegisterPage; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterPage = value;
			}
		}
		private bool m_SecRegisterPage = false;

		/// <summary>
		/// Serialization property for "SecRegisterPage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecRegisterPage")]
		public string SecRegisterPage_Serialized {
			get {
				return SecRegisterPage ? "1" : "0";
			}
			set {
				SecRegisterPage = (value == "1");
			}
		}

		/// <summary>
		/// Register return page
		/// </summary>
		[XmlAttribute("RegisterReturnPage")]
		public string RegisterReturnPage {
			get { return m_RegisterReturnPage; }
			set {
				AGPVars.IsDirty = true;
				m_RegisterReturnPage = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_RegisterReturnPage = string.Empty;

		/// <summary>
		/// Register page with next/prev buttons
		/// </summary>
		[XmlIgnore]
		public bool RegisterMultiPage {
			get { return m_RegisterMultiPage; }
			set {
				AGPVars.IsDirty = true;
				m_RegisterMultiPage = value;
			}
		}
		private bool m_RegisterMultiPage = false;

		/// <summary>
		/// Serialization property for "RegisterMultiPage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("RegisterMultiPage")]
		public string RegisterMultiPage_Serialized {
			get {
				return RegisterMultiPage ? "1" : "0";
			}
			set {
				RegisterMultiPage = (value == "1");
			}
		}

		/// <summary>
		/// Register page with confirm password field
		/// </summary>
		[XmlIgnore]
		public bool SecRegisterConfirm {
			get { return m_SecRegisterConfirm; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterConfirm = value;
			}
		}
		private bool m_SecRegisterConfirm = false;

		/// <summary>
		/// Serialization property for "SecRegisterConfirm"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecRegisterConfirm")]
		public string SecRegisterConfirm_Serialized {
			get {
				return SecRegisterConfirm ? "1" : "0";
			}
			set {
				SecRegisterConfirm = (value == "1");
			}
		}

		/// <summary>
		/// Use CAPTCHA for register page
		/// </summary>
		[XmlIgnore]
		public bool SecRegisterCaptcha {
			get { return m_SecRegisterCaptcha; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterCaptcha = value;
			}
		}
		private bool m_SecRegisterCaptcha = false;

		/// <summary>
		/// Serialization property for "SecRegisterCaptcha"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecRegisterCaptcha")]
		public string SecRegisterCaptcha_Serialized {
			get {
				return SecRegisterCaptcha ? "1" : "0";
			}
			set {
				SecRegisterCaptcha = (value == "1");
			}
		}

		/// <summary>
		/// Save login/logout audit trail
		/// </summary>
		[XmlIgnore]
		public bool SecLogInOutAuditTrail {
			get { return m_SecLogInOutAuditTrail; }
			set {
				AGPVars.IsDirty = true;
				m_SecLogInOutAuditTrail = value;
			}
		}
		private bool m_SecLogInOutAuditTrail = false;

		/// <summary>
		/// Serialization property for "SecLogInOutAuditTrail"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecLogInOutAuditTrail")]
		public string SecLogInOutAuditTrail_Serialized {
			get {
				return SecLogInOutAuditTrail ? "1" : "0";
			}
			set {
				SecLogInOutAuditTrail = (value == "1");
			}
		}

		/// <summary>
		/// Use CAPTCHA for login page
		/// </summary>
		[XmlIgnore]
		public bool SecLoginCaptcha {
			get { return m_SecLoginCaptcha; }
			set {
				AGPVars.IsDirty = true;
				m_SecLoginCaptcha = value;
			}
		}
		private bool m_SecLoginCaptcha = false;

		/// <summary>
		/// Serialization property for "SecLoginCaptcha"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecLoginCaptcha")]
		public string SecLoginCaptcha_Serialized {
			get {
				return SecLoginCaptcha ? "1" : "0";
			}
			set {
				SecLoginCaptcha = (value == "1");
			}
		}

		/// <summary>
		/// Use CAPTCHA for forget password page
		/// </summary>
		[XmlIgnore]
		public bool SecForgotPwdCaptcha {
			get { return m_SecForgotPwdCaptcha; }
			set {
				AGPVars.IsDirty = true;
				m_SecForgotPwdCaptcha = value;
			}
		}
		private bool m_SecForgotPwdCaptcha = false;

		/// <summary>
		/// Serialization property for "SecForgotPwdCaptcha"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecForgotPwdCaptcha")]
		public string SecForgotPwdCaptcha_Serialized {
			get {
				return SecForgotPwdCaptcha ? "1" : "0";
			}
			set {
				SecForgotPwdCaptcha = (value == "1");
			}
		}

		/// <summary>
		/// Use CAPTCHA for change password page
		/// </summary>
		[XmlIgnore]
		public bool SecChangePwdCaptcha {
			get { return m_SecChangePwdCaptcha; }
			set {
				AGPVars.IsDirty = true;
				m_SecChangePwdCaptcha = value;
			}
		}
		private bool m_SecChangePwdCaptcha = false;

		/// <summary>
		/// Serialization property for "SecChangePwdCaptcha"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecChangePwdCaptcha")]
		public string SecChangePwdCaptcha_Serialized {
			get {
				return SecChangePwdCaptcha ? "1" : "0";
			}
			set {
				SecChangePwdCaptcha = (value == "1");
			}
		}

		/// <summary>
		/// Need to activate after register
		/// </summary>
		[XmlIgnore]
		public bool SecRegisterActivate {
			get { return m_SecRegisterActivate; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterActivate = value;
			}
		}
		private bool m_SecRegisterActivate = false;

		/// <summary>
		/// Serialization property for "SecRegisterActivate"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecRegisterActivate")]
		public string SecRegisterActivate_Serialized {
			get {
				return SecRegisterActivate ? "1" : "0";
			}
			set {
				SecRegisterActivate = (value == "1");
			}
		}

		/// <summary>
		/// Register activate field
		/// </summary>
		[XmlAttribute("SecRegisterActivateFld")]
		public string SecRegisterActivateFld {
			get { return m_SecRegisterActivateFld; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterActivateFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecRegisterActivateFld = string.Empty;

		/// <summary>
		/// Register send email
		/// </summary>
		[XmlIgnore]
		public bool SecRegisterEmail {
			get { return m_SecRegisterEmail; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterEmail = value;
			}
		}
		private bool m_SecRegisterEmail = false;

		/// <summary>
		/// Serialization property for "SecRegisterEmail"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecRegisterEmail")]
		public string SecRegisterEmail_Serialized {
			get {
				return SecRegisterEmail ? "1" : "0";
			}
			set {
				SecRegisterEmail = (value == "1");
			}
		}

		/// <summary>
		/// Register auto login
		/// </summary>
		[XmlIgnore]
		public bool SecRegisterAutoLogin {
			get { return m_SecRegisterAutoLogin; }
			set {
				AGPVars.IsDirty = true;
				m_SecRegisterAutoLogin = value;
			}
		}
		private bool m_SecRegisterAutoLogin = false;

		/// <summary>
		/// Serialization property for "SecRegisterAutoLogin"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SecRegisterAutoLogin")]
		public string SecRegisterAutoLogin_Serialized {
			get {
				return SecRegisterAutoLogin ? "1" : "0";
			}
			set {
				SecRegisterAutoLogin = (value == "1");
			}
		}

		/// <summary>
		/// Sender email address
		/// </summary>
		[XmlAttribute("SecSenderEmail")]
		public string SecSenderEmail {
			get { return m_SecSenderEmail; }
			set {
				AGPVars.IsDirty = true;
				m_SecSenderEmail = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SecSenderEmail = string.Empty;
		#endregion

		#region "Mail settings"
		/// <summary>
		/// SMTP server address
		/// </summary>
		[XmlAttribute("SmtpServer")]
		public string SmtpServer {
			get { return m_SmtpServer; }
			set {
				AGPVars.IsDirty = true;
				m_SmtpServer = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SmtpServer = string.Empty;

		/// <summary>
		/// SMTP server port
		/// </summary>
		[XmlIgnore]
		public long SmtpServerPort {
			get { return m_SmtpServerPort; }
			set {
				AGPVars.IsDirty = true;
				m_SmtpServerPort = value;
			}
		}
		private long m_SmtpServerPort = 0;

		/// <summary>
		/// Serialization property for "SmtpServerPort"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SmtpServerPort")]
		public string SmtpServerPort_Serialized {
			get {
				return SmtpServerPort.ToString();
			}
			set {
				// The port is held as a long but parsed with ToInt32. A stored value above
				// 2147483647 therefore throws OverflowException on load rather than being kept.
				SmtpServerPort = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Smtp secure connection
		/// </summary>
		[XmlAttribute("SmtpSecureOption")]
		public string SmtpSecureOption {
			get { return m_SmtpSecureOption; }
			set {
				AGPVars.IsDirty = true;
				m_SmtpSecureOption = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SmtpSecureOption = string.Empty;
		#endregion

		/// <summary>
		/// Translate CRLF to <BR/> for memo fields
		/// </summary>
		[XmlIgnore]
		public bool MemoCRLFReplace {
			get { return m_MemoCRLFReplace; }
			set {
				AGPVars.IsDirty = true;
				m_MemoCRLFReplace = value;
			}
		}
		private bool m_MemoCRLFReplace = false;

		/// <summary>
		/// Serialization property for "MemoCRLFReplace"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("MemoCRLFReplace")]
		public string MemoCRLFReplace_Serialized {
			get {
				return MemoCRLFReplace ? "1" : "0";
			}
			set {
				MemoCRLFReplace = (value == "1");
			}
		}

		/// <summary>
		/// Web server
		/// </summary>
		[XmlIgnore]
		public int TestWebServer {
			get { return m_TestWebServer; }
			set {
				AGPVars.IsDirty = true;
				m_TestWebServer = value;
			}
		}
		private int m_TestWebServer = 0;

		/// <summary>
		/// Serialization property for "TestWebServer"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("TestWebServer")]
		public string TestWebServer_Serialized {
			get {
				return TestWebServer.ToString();
			}
			set {
				TestWebServer = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Default date format
		/// </summary>
		[XmlIgnore]
		public int DefaultDateFormat {
			get { return m_DefaultDateFormat; }
			set {
				AGPVars.IsDirty = true;
				m_DefaultDateFormat = value;
			}
		}
		private int m_DefaultDateFormat = 0;

		/// <summary>
		/// Serialization property for "DefaultDateFormat"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("DefaultDateFormat")]
		public string DefaultDateFormat_Serialized {
			get {
				// Reads the backing field directly. This is the same value the DefaultDateFormat
				// getter returns, since that getter adds nothing.
				return m_DefaultDateFormat.ToString();
			}
			set {
				DefaultDateFormat = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Server-side date separator
		/// </summary>
		[XmlAttribute("DateSeparator")]
		public string DateSeparator {
			get { return m_DateSeparator; }
			set {
				AGPVars.IsDirty = true;
				m_DateSeparator = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_DateSeparator = string.Empty;

		/// <summary>
		/// Set Locale indicator
		/// </summary>
		[XmlIgnore]
		public bool SetLocale {
			get { return m_SetLocale; }
			set {
				AGPVars.IsDirty = true;
				m_SetLocale = value;
			}
		}
		private bool m_SetLocale = false;

		/// <summary>
		/// Serialization property for "SetLocale"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SetLocale")]
		public string SetLocale_Serialized {
			get {
				return SetLocale ? "1" : "0";
			}
			set {
				SetLocale = (value == "1");
			}
		}

		/// <summary>
		/// Set locale code
		/// </summary>
		[XmlAttribute("Locale")]
		public string Locale {
			get { return m_Locale; }
			set {
				AGPVars.IsDirty = true;
				m_Locale = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_Locale = string.Empty;

		/// <summary>
		/// Running PHP on IIS
		/// </summary>
		[XmlIgnore]
		public bool CGI {
			get { return m_CGI; }
			set {
				AGPVars.IsDirty = true;
				m_CGI = value;
			}
		}
		private bool m_CGI = false;

		/// <summary>
		/// Serialization property for "CGI"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("CGI")]
		public string CGI_Serialized {
			get {
				return CGI ? "1" : "0";
			}
			set {
				CGI = (value == "1");
			}
		}

		/// <summary>
		/// PHP CGI Path
		/// </summary>
		[XmlAttribute("CGIPath")]
		public string CGIPath {
			get { return m_CGIPath; }
			set {
				AGPVars.IsDirty = true;
				m_CGIPath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		/// <summary>
		/// Unlike the other strings, CGIPath starts non-empty. The setter still maps an empty value
		/// to string.Empty, so a project saved with an empty path loads with no path, not with this
		/// default.
		/// </summary>
		private string m_CGIPath = "#!/usr/local/bin/php";

		/// <summary>
		/// Use MySQLi
		/// </summary>
		[XmlIgnore]
		public bool UseMySqli {
			get { return m_UseMySqli; }
			set {
				AGPVars.IsDirty = true;
				m_UseMySqli = value;
			}
		}
		private bool m_UseMySqli = false;

		/// <summary>
		/// Serialization property for "UseMySqli"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UseMySqli")]
		public string UseMySqli_Serialized {
			get {
				return UseMySqli ? "1" : "0";
			}
			set {
				UseMySqli = (value == "1");
			}
		}

		/// <summary>
		/// Start page
		/// </summary>
		[XmlAttribute("StartPage")]
		public string StartPage {
			get { return m_StartPage; }
			set {
				AGPVars.IsDirty = true;
				m_StartPage = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_StartPage = string.Empty;

		/// <summary>
		/// XML encoding
		/// </summary>
		[XmlAttribute("XMLEncoding")]
		public string XMLEncoding {
			get { return m_XMLEncoding; }
			set {
				AGPVars.IsDirty = true;
				m_XMLEncoding = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_XMLEncoding = string.Empty;

		#region "Row settings"
		/// <summary>
		/// Row highlight color
		/// </summary>
		[XmlAttribute("HighlightColor")]
		public string HighlightColor {
			get { return m_HighlightColor; }
			set {
				AGPVars.IsDirty = true;
				m_HighlightColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_HighlightColor = string.Empty;

		/// <summary>
		/// Row select color
		/// </summary>
		[XmlAttribute("SelectColor")]
		public string SelectColor {
			get { return m_SelectColor; }
			set {
				AGPVars.IsDirty = true;
				m_SelectColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SelectColor = string.Empty;

		/// <summary>
		/// Edit background color
		/// </summary>
		[XmlAttribute("EditBackColor")]
		public string EditBackColor {
			get { return m_EditBackColor; }
			set {
				AGPVars.IsDirty = true;
				m_EditBackColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_EditBackColor = string.Empty;

		/// <summary>
		/// Edit foreground color
		/// </summary>
		[XmlAttribute("EditForeColor")]
		public string EditForeColor {
			get { return m_EditForeColor; }
			set {
				AGPVars.IsDirty = true;
				m_EditForeColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_EditForeColor = string.Empty;

		/// <summary>
		/// Pager background color
		/// </summary>
		[XmlAttribute("PagerBackColor")]
		public string PagerBackColor {
			get { return m_PagerBackColor; }
			set {
				AGPVars.IsDirty = true;
				m_PagerBackColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_PagerBackColor = string.Empty;

		/// <summary>
		/// Footer background color
		/// </summary>
		[XmlAttribute("FooterBackColor")]
		public string FooterBackColor {
			get { return m_FooterBackColor; }
			set {
				AGPVars.IsDirty = true;
				m_FooterBackColor = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_FooterBackColor = string.Empty;
		#endregion

		#region "File uploads"
		/// <summary>
		/// Uploaded file path
		/// </summary>
		[XmlAttribute("UploadPath")]
		public string UploadPath {
			get { return m_UploadPath; }
			set {
				AGPVars.IsDirty = true;
				m_UploadPath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_UploadPath = string.Empty;

		/// <summary>
		/// Allowed uploaded file extensions
		/// </summary>
		[XmlAttribute("UploadAllowedFileExt")]
		public string UploadAllowedFileExt {
			get { return m_UploadAllowedFileExt; }
			set {
				AGPVars.IsDirty = true;
				m_UploadAllowedFileExt = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_UploadAllowedFileExt = string.Empty;
		#endregion

		#region "CSS"
		/// <summary>
		/// Use CSS for style
		/// </summary>
		[XmlIgnore]
		public bool UseCss {
			get { return m_UseCss; }
			set {
				AGPVars.IsDirty = true;
				m_UseCss = value;
			}
		}
		private bool m_UseCss = true;

		/// <summary>
		/// Serialization property for "UseCss"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UseCss")]
		public string UseCss_Serialized {
			get {
				return UseCss ? "1" : "0";
			}
			set {
				UseCss = (value == "1");
			}
		}

		/// <summary>
		/// CSS style sheet
		/// </summary>
		[XmlAttribute("CssStyles")]
		public string CssStyles {
			get { return m_CssStyles; }
			set {
				AGPVars.IsDirty = true;
				m_CssStyles = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_CssStyles = string.Empty;
		#endregion

		#region "Browse mode"
		/// <summary>
		/// Auto sync
		/// </summary>
		[XmlIgnore]
		public bool AutoSync {
			get { return m_AutoSync; }
			set {
				AGPVars.IsDirty = true;
				m_AutoSync = value;
			}
		}
		private bool m_AutoSync = true;

		/// <summary>
		/// Serialization property for "AutoSync"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("AutoSync")]
		public string AutoSync_Serialized {
			get {
				return AutoSync ? "1" : "0";
			}
			set {
				AutoSync = (value == "1");
			}
		}

		/// <summary>
		/// Auto browse URL
		/// </summary>
		[XmlAttribute("AutoBrowseURL")]
		public string AutoBrowseURL {
			get { return m_AutoBrowseURL; }
			set {
				AGPVars.IsDirty = true;
				m_AutoBrowseURL = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AutoBrowseURL = string.Empty;

		/// <summary>
		/// Auto browse
		/// </summary>
		[XmlIgnore]
		public bool AutoBrowse {
			get { return m_AutoBrowse; }
			set {
				AGPVars.IsDirty = true;
				m_AutoBrowse = value;
			}
		}
		private bool m_AutoBrowse = false;

		/// <summary>
		/// Serialization property for "AutoBrowse"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("AutoBrowse")]
		public string AutoBrowse_Serialized {
			get {
				return AutoBrowse ? "1" : "0";
			}
			set {
				AutoBrowse = (value == "1");
			}
		}

		/// <summary>
		/// Other options
		/// </summary>
		[XmlAttribute("OtherGenList")]
		public string OtherGenList {
			get { return m_OtherGenList; }
			set {
				AGPVars.IsDirty = true;
				m_OtherGenList = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_OtherGenList = string.Empty;

		/// <summary>
		/// Other options enablement
		/// </summary>
		[XmlIgnore]
		public bool OtherGen {
			get { return m_OtherGen; }
			set {
				AGPVars.IsDirty = true;
				m_OtherGen = value;
			}
		}
		private bool m_OtherGen = true;

		/// <summary>
		/// Serialization property for "OtherGen"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("OtherGen")]
		public string OtherGen_Serialized {
			get {
				return OtherGen ? "1" : "0";
			}
			set {
				OtherGen = (value == "1");
			}
		}

		/// <summary>
		/// Other options expanded
		/// </summary>
		[XmlIgnore]
		public bool OtherExpanded {
			get { return m_OtherExpanded; }
			set {
				AGPVars.IsDirty = true;
				m_OtherExpanded = value;
			}
		}
		private bool m_OtherExpanded = false;

		/// <summary>
		/// Serialization property for "OtherExpanded"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("OtherExpanded")]
		public string OtherExpanded_Serialized {
			get {
				return OtherExpanded ? "1" : "0";
			}
			set {
				OtherExpanded = (value == "1");
			}
		}

		/// <summary>
		/// Dynamic Load Database
		/// </summary>
		[XmlIgnore]
		public bool DynamicLoadDB {
			get { return m_DynamicLoadDB; }
			set {
				AGPVars.IsDirty = true;
				m_DynamicLoadDB = value;
			}
		}
		private bool m_DynamicLoadDB = false;

		/// <summary>
		/// Serialization property for "DynamicLoadDB"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("DynamicLoadDB")]
		public string DynamicLoadDB_Serialized {
			get {
				return DynamicLoadDB ? "1" : "0";
			}
			set {
				DynamicLoadDB = (value == "1");
			}
		}

		/// <summary>
		/// MD5 password
		/// </summary>
		[XmlIgnore]
		public bool MD5Password {
			get { return m_MD5Password; }
			set {
				AGPVars.IsDirty = true;
				m_MD5Password = value;
			}
		}
		private bool m_MD5Password = false;

		/// <summary>
		/// Serialization property for "MD5Password"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("MD5Password")]
		public string MD5Password_Serialized {
			get {
				return MD5Password ? "1" : "0";
			}
			set {
				MD5Password = (value == "1");
			}
		}

		/// <summary>
		/// Case-sensitive password
		/// </summary>
		[XmlIgnore]
		public bool CaseSensitivePassword {
			get { return m_CaseSensitivePassword; }
			set {
				AGPVars.IsDirty = true;
				m_CaseSensitivePassword = value;
			}
		}
		private bool m_CaseSensitivePassword = false;

		/// <summary>
		/// Serialization property for "CaseSensitivePassword"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("CaseSensitivePassword")]
		public string CaseSensitivePassword_Serialized {
			get {
				return CaseSensitivePassword ? "1" : "0";
			}
			set {
				CaseSensitivePassword = (value == "1");
			}
		}

		/// <summary>
		/// Server-side validation
		/// </summary>
		[XmlIgnore]
		public bool ServerValidate {
			get { return m_ServerValidate; }
			set {
				AGPVars.IsDirty = true;
				m_ServerValidate = value;
			}
		}
		private bool m_ServerValidate = false;

		/// <summary>
		/// Serialization property for "ServerValidate"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ServerValidate")]
		public string ServerValidate_Serialized {
			get {
				return ServerValidate ? "1" : "0";
			}
			set {
				ServerValidate = (value == "1");
			}
		}

		/// <summary>
		/// Client-side validation
		/// </summary>
		[XmlIgnore]
		public bool ClientValidate {
			get { return m_ClientValidate; }
			set {
				AGPVars.IsDirty = true;
				m_ClientValidate = value;
			}
		}
		private bool m_ClientValidate = true;

		/// <summary>
		/// Serialization property for "ClientValidate"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ClientValidate")]
		public string ClientValidate_Serialized {
			get {
				return ClientValidate ? "1" : "0";
			}
			set {
				ClientValidate = (value == "1");
			}
		}

		/// <summary>
		/// Indent
		/// </summary>
		[XmlIgnore]
		public int RptIndent {
			get { return m_RptIndent; }
			set {
				AGPVars.IsDirty = true;
				m_RptIndent = value;
			}
		}
		private int m_RptIndent = 0;

		/// <summary>
		/// Serialization property for "RptIndent"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("RptIndent")]
		public string RptIndent_Serialized {
			get {
				return RptIndent.ToString();
			}
			set {
				RptIndent = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Records per page (list page)
		/// </summary>
		[XmlIgnore]
		public int RecPerPage {
			get { return m_RecPerPage; }
			set {
				AGPVars.IsDirty = true;
				m_RecPerPage = value;
			}
		}
		private int m_RecPerPage = 0;

		/// <summary>
		/// Serialization property for "RecPerPage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("RecPerPage")]
		public string RecPerPage_Serialized {
			get {
				return RecPerPage.ToString();
			}
			set {
				RecPerPage = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Records per page list
		/// </summary>
		[XmlAttribute("RecPerPageList")]
		public string RecPerPageList {
			get { return m_RecPerPageList; }
			set {
				AGPVars.IsDirty = true;
				m_RecPerPageList = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_RecPerPageList = string.Empty;

		/// <summary>
		/// Printer friendly page
		/// </summary>
		[XmlIgnore]
		public bool PrinterFriendly {
			get { return m_PrinterFriendly; }
			set {
				AGPVars.IsDirty = true;
				m_PrinterFriendly = value;
			}
		}
		private bool m_PrinterFriendly = false;

		/// <summary>
		/// Serialization property for "PrinterFriendly"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("PrinterFriendly")]
		public string PrinterFriendly_Serialized {
			get {
				return PrinterFriendly ? "1" : "0";
			}
			set {
				PrinterFriendly = (value == "1");
			}
		}

		/// <summary>
		/// Export to HTML
		/// </summary>
		[XmlIgnore]
		public bool ExportHtml {
			get { return m_ExportHtml; }
			set {
				AGPVars.IsDirty = true;
				m_ExportHtml = value;
			}
		}
		private bool m_ExportHtml = false;

		/// <summary>
		/// Serialization property for "ExportHtml"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportHtml")]
		public string ExportHtml_Serialized {
			get {
				return ExportHtml ? "1" : "0";
			}
			set {
				ExportHtml = (value == "1");
			}
		}

		/// <summary>
		/// Export to Word
		/// </summary>
		[XmlIgnore]
		public bool ExportWord {
			get { return m_ExportWord; }
			set {
				AGPVars.IsDirty = true;
				m_ExportWord = value;
			}
		}
		private bool m_ExportWord = false;

		/// <summary>
		/// Serialization property for "ExportWord"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportWord")]
		public string ExportWord_Serialized {
			get {
				return ExportWord ? "1" : "0";
			}
			set {
				ExportWord = (value == "1");
			}
		}

		/// <summary>
		/// Export to Excel
		/// </summary>
		[XmlIgnore]
		public bool ExportExcel {
			get { return m_ExportExcel; }
			set {
				AGPVars.IsDirty = true;
				m_ExportExcel = value;
			}
		}
		private bool m_ExportExcel = false;

		/// <summary>
		/// Serialization property for "ExportExcel"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportExcel")]
		public string ExportExcel_Serialized {
			get {
				return ExportExcel ? "1" : "0";
			}
			set {
				ExportExcel = (value == "1");
			}
		}

		/// <summary>
		/// Export to XML
		/// </summary>
		[XmlIgnore]
		public bool ExportXml {
			get { return m_ExportXml; }
			set {
				AGPVars.IsDirty = true;
				m_ExportXml = value;
			}
		}
		private bool m_ExportXml = false;

		/// <summary>
		/// Serialization property for "ExportXml"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportXml")]
		public string ExportXml_Serialized {
			get {
				return ExportXml ? "1" : "0";
			}
			set {
				ExportXml = (value == "1");
			}
		}

		/// <summary>
		/// Export to CSV
		/// </summary>
		[XmlIgnore]
		public bool ExportCsv {
			get { return m_ExportCsv; }
			set {
				AGPVars.IsDirty = true;
				m_ExportCsv = value;
			}
		}
		private bool m_ExportCsv = false;

		/// <summary>
		/// Serialization property for "ExportCsv"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportCsv")]
		public string ExportCsv_Serialized {
			get {
				return ExportCsv ? "1" : "0";
			}
			set {
				ExportCsv = (value == "1");
			}
		}

		/// <summary>
		/// Export to email
		/// </summary>
		[XmlIgnore]
		public bool ExportEmail {
			get { return m_ExportEmail; }
			set {
				AGPVars.IsDirty = true;
				m_ExportEmail = value;
			}
		}
		private bool m_ExportEmail = false;

		/// <summary>
		/// Serialization property for "ExportEmail"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportEmail")]
		public string ExportEmail_Serialized {
			get {
				return ExportEmail ? "1" : "0";
			}
			set {
				ExportEmail = (value == "1");
			}
		}

		/// <summary>
		/// Export to PDF
		/// </summary>
		[XmlIgnore]
		public bool ExportPDF {
			get { return m_ExportPDF; }
			set {
				AGPVars.IsDirty = true;
				m_ExportPDF = value;
			}
		}
		private bool m_ExportPDF = false;

		/// <summary>
		/// Serialization property for "ExportPDF"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ExportPDF")]
		public string ExportPDF_Serialized {
			get {
				return ExportPDF ? "1" : "0";
			}
			set {
				ExportPDF = (value == "1");
			}
		}

		/// <summary>
		/// Export type
		/// </summary>
		[XmlAttribute("ExportType")]
		public string ExportType {
			get { return m_ExportType; }
			set {
				AGPVars.IsDirty = true;
				m_ExportType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_ExportType = string.Empty;

		/// <summary>
		/// Records per row (List page)
		/// </summary>
		[XmlIgnore]
		public int RecPerRow {
			get { return m_RecPerRow; }
			set {
				AGPVars.IsDirty = true;
				m_RecPerRow = value;
			}
		}
		private int m_RecPerRow = 0;

		/// <summary>
		/// Serialization property for "RecPerRow"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("RecPerRow")]
		public string RecPerRow_Serialized {
			get {
				return RecPerRow.ToString();
			}
			set {
				RecPerRow = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Multiple delete
		/// </summary>
		[XmlIgnore]
		public bool MultiDelete {
			get { return m_MultiDelete; }
			set {
				AGPVars.IsDirty = true;
				m_MultiDelete = value;
			}
		}
		private bool m_MultiDelete = false;

		/// <summary>
		/// Serialization property for "MultiDelete"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("MultiDelete")]
		public string MultiDelete_Serialized {
			get {
				return MultiDelete ? "1" : "0";
			}
			set {
				MultiDelete = (value == "1");
			}
		}

		/// <summary>
		/// Sort type
		/// </summary>
		[XmlIgnore]
		public int SortType {
			get { return m_SortType; }
			set {
				AGPVars.IsDirty = true;
				m_SortType = value;
			}
		}
		private int m_SortType = 0;

		/// <summary>
		/// Serialization property for "SortType"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SortType")]
		public string SortType_Serialized {
			get {
				return SortType.ToString();
			}
			set {
				SortType = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Pager style
		/// </summary>
		[XmlIgnore]
		public int PagerStyle {
			get { return m_PagerStyle; }
			set {
				AGPVars.IsDirty = true;
				m_PagerStyle = value;
			}
		}
		private int m_PagerStyle = 0;

		/// <summary>
		/// Serialization property for "PagerStyle"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("PagerStyle")]
		public string PagerStyle_Serialized {
			get {
				return PagerStyle.ToString();
			}
			set {
				PagerStyle = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Top page
		/// </summary>
		[XmlIgnore]
		public bool TopPageLink {
			get { return m_TopPageLink; }
			set {
				AGPVars.IsDirty = true;
				m_TopPageLink = value;
			}
		}
		private bool m_TopPageLink = false;

		/// <summary>
		/// Serialization property for "TopPageLink"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("TopPageLink")]
		public string TopPageLink_Serialized {
			get {
				return TopPageLink ? "1" : "0";
			}
			set {
				TopPageLink = (value == "1");
			}
		}

		/// <summary>
		/// Bottom page
		/// </summary>
		[XmlIgnore]
		public bool BottomPageLink {
			get { return m_BottomPageLink; }
			set {
				AGPVars.IsDirty = true;
				m_BottomPageLink = value;
			}
		}
		private bool m_BottomPageLink = true;

		/// <summary>
		/// Serialization property for "BottomPageLink"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("BottomPageLink")]
		public string BottomPageLink_Serialized {
			get {
				return BottomPageLink ? "1" : "0";
			}
			set {
				BottomPageLink = (value == "1");
			}
		}

		/// <summary>
		/// Show view page export links
		/// </summary>
		[XmlIgnore]
		public bool ViewExport {
			get { return m_ViewExport; }
			set {
				AGPVars.IsDirty = true;
				m_ViewExport = value;
			}
		}
		private bool m_ViewExport = false;

		/// <summary>
		/// Serialization property for "ViewExport"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ViewExport")]
		public string ViewExport_Serialized {
			get {
				return ViewExport ? "1" : "0";
			}
			set {
				ViewExport = (value == "1");
			}
		}

		/// <summary>
		/// Show list links
		/// </summary>
		[XmlIgnore]
		public bool ListExport {
			get { return m_ListExport; }
			set {
				AGPVars.IsDirty = true;
				m_ListExport = value;
			}
		}
		private bool m_ListExport = false;

		/// <summary>
		/// Serialization property for "ListExport"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ListExport")]
		public string ListExport_Serialized {
			get {
				return ListExport ? "1" : "0";
			}
			set {
				ListExport = (value == "1");
			}
		}

		/// <summary>
		/// Link on left
		/// </summary>
		[XmlIgnore]
		public bool LinkOnLeft {
			get { return m_LinkOnLeft; }
			set {
				AGPVars.IsDirty = true;
				m_LinkOnLeft = value;
			}
		}
		private bool m_LinkOnLeft = false;

		/// <summary>
		/// Serialization property for "LinkOnLeft"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("LinkOnLeft")]
		public string LinkOnLeft_Serialized {
			get {
				return LinkOnLeft ? "1" : "0";
			}
			set {
				LinkOnLeft = (value == "1");
			}
		}

		/// <summary>
		/// Inline delete
		/// </summary>
		[XmlIgnore]
		public bool InlineDelete {
			get { return m_InlineDelete; }
			set {
				AGPVars.IsDirty = true;
				m_InlineDelete = value;
			}
		}
		private bool m_InlineDelete = false;

		/// <summary>
		/// Serialization property for "InlineDelete"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("InlineDelete")]
		public string InlineDelete_Serialized {
			get {
				return InlineDelete ? "1" : "0";
			}
			set {
				InlineDelete = (value == "1");
			}
		}

		/// <summary>
		/// Detail View paging
		/// </summary>
		[XmlIgnore]
		public bool DetailViewPaging {
			get { return m_DetailViewPaging; }
			set {
				AGPVars.IsDirty = true;
				m_DetailViewPaging = value;
			}
		}
		private bool m_DetailViewPaging = false;

		/// <summary>
		/// Serialization property for "DetailViewPaging"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("DetailViewPaging")]
		public string DetailViewPaging_Serialized {
			get {
				return DetailViewPaging ? "1" : "0";
			}
			set {
				DetailViewPaging = (value == "1");
			}
		}

		/// <summary>
		/// Detail Edit paging
		/// </summary>
		[XmlIgnore]
		public bool DetailEditPaging {
			get { return m_DetailEditPaging; }
			set {
				AGPVars.IsDirty = true;
				m_DetailEditPaging = value;
			}
		}
		private bool m_DetailEditPaging = false;

		/// <summary>
		/// Serialization property for "DetailEditPaging"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("DetailEditPaging")]
		public string DetailEditPaging_Serialized {
			get {
				return DetailEditPaging ? "1" : "0";
			}
			set {
				DetailEditPaging = (value == "1");
			}
		}

		/// <summary>
		/// Basic search type
		/// </summary>
		[XmlAttribute("BasicSearchType")]
		public string BasicSearchType {
			get { return m_BasicSearchType; }
			set {
				AGPVars.IsDirty = true;
				m_BasicSearchType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BasicSearchType = string.Empty;

		/// <summary>
		/// Modal AD SEARCH
		/// </summary>
		[XmlIgnore]
		public bool ModalSearch {
			get { return m_ModalSearch; }
			set {
				AGPVars.IsDirty = true;
				m_ModalSearch = value;
			}
		}
		private bool m_ModalSearch = false;

		/// <summary>
		/// Serialization property for "ModalSearch"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ModalSearch")]
		public string ModalSearch_Serialized {
			get {
				return ModalSearch ? "1" : "0";
			}
			set {
				ModalSearch = (value == "1");
			}
		}

		/// <summary>
		/// Modal add
		/// </summary>
		[XmlIgnore]
		public bool ModalAdd {
			get { return m_ModalAdd; }
			set {
				AGPVars.IsDirty = true;
				m_ModalAdd = value;
			}
		}
		private bool m_ModalAdd = false;

		/// <summary>
		/// Serialization property for "ModalAdd"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ModalAdd")]
		public string ModalAdd_Serialized {
			get {
				return ModalAdd ? "1" : "0";
			}
			set {
				ModalAdd = (value == "1");
			}
		}

		/// <summary>
		/// Modal edit
		/// </summary>
		[XmlIgnore]
		public bool ModalEdit {
			get { return m_ModalEdit; }
			set {
				AGPVars.IsDirty = true;
				m_ModalEdit = value;
			}
		}
		private bool m_ModalEdit = false;

		/// <summary>
		/// Serialization property for "ModalEdit"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ModalEdit")]
		public string ModalEdit_Serialized {
			get {
				return ModalEdit ? "1" : "0";
			}
			set {
				ModalEdit = (value == "1");
			}
		}

		/// <summary>
		/// Modal update
		/// </summary>
		[XmlIgnore]
		public bool ModalUpdate {
			get { return m_ModalUpdate; }
			set {
				AGPVars.IsDirty = true;
				m_ModalUpdate = value;
			}
		}
		private bool m_ModalUpdate = false;

		/// <summary>
		/// Serialization property for "ModalUpdate"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ModalUpdate")]
		public string ModalUpdate_Serialized {
			get {
				return ModalUpdate ? "1" : "0";
			}
			set {
				ModalUpdate = (value == "1");
			}
		}

		/// <summary>
		/// Modal View
		/// </summary>
		[XmlIgnore]
		public bool ModalView {
			get { return m_ModalView; }
			set {
				AGPVars.IsDirty = true;
				m_ModalView = value;
			}
		}
		private bool m_ModalView = false;

		/// <summary>
		/// Serialization property for "ModalView"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ModalView")]
		public string ModalView_Serialized {
			get {
				return ModalView ? "1" : "0";
			}
			set {
				ModalView = (value == "1");
			}
		}

		/// <summary>
		/// Repeat columns
		/// </summary>
		[XmlIgnore]
		public int RepeatColumns {
			get { return m_RepeatColumns; }
			set {
				AGPVars.IsDirty = true;
				m_RepeatColumns = value;
			}
		}
		private int m_RepeatColumns = 0;

		/// <summary>
		/// Serialization property for "RepeatColumns"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("RepeatColumns")]
		public string RepeatColumns_Serialized {
			get {
				return RepeatColumns.ToString();
			}
			set {
				RepeatColumns = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Application Root Folder (for Uploading Files)
		/// </summary>
		[XmlAttribute("AppRootFolder")]
		public string AppRootFolder {
			get { return m_AppRootFolder; }
			set {
				AGPVars.IsDirty = true;
				m_AppRootFolder = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AppRootFolder = string.Empty;

		/// <summary>
		/// Application path (for Uploading Files)
		/// </summary>
		[XmlAttribute("RootRelativePath")]
		public string RootRelativePath {
			get { return m_RootRelativePath; }
			set {
				AGPVars.IsDirty = true;
				m_RootRelativePath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_RootRelativePath = string.Empty;

		/// <summary>
		/// Email Component (for Uploading Files and Emailing)
		/// </summary>
		[XmlAttribute("EmailComponent")]
		public string EmailComponent {
			get { return m_EmailComponent; }
			set {
				AGPVars.IsDirty = true;
				m_EmailComponent = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_EmailComponent = string.Empty;

		/// <summary>
		/// Delete uploaded file indicator (for Deleting Files)
		/// </summary>
		[XmlIgnore]
		public bool DeleteUploadedFile {
			get { return m_DeleteUploadedFile; }
			set {
				AGPVars.IsDirty = true;
				m_DeleteUploadedFile = value;
			}
		}
		private bool m_DeleteUploadedFile = false;

		/// <summary>
		/// Serialization property for "DeleteUploadedFile"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("DeleteUploadedFile")]
		public string DeleteUploadedFile_Serialized {
			get {
				return DeleteUploadedFile ? "1" : "0";
			}
			set {
				DeleteUploadedFile = (value == "1");
			}
		}

		/// <summary>
		/// Audit trail path (for logging)
		/// </summary>
		[XmlAttribute("AuditTrailPath")]
		public string AuditTrailPath {
			get { return m_AuditTrailPath; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailPath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailPath = string.Empty;

		/// <summary>
		/// Recipient email (for ExportEmail Function)
		/// </summary>
		[XmlAttribute("RecipientEmail")]
		public string RecipientEmail {
			get { return m_RecipientEmail; }
			set {
				AGPVars.IsDirty = true;
				m_RecipientEmail = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_RecipientEmail = string.Empty;

		/// <summary>
		/// SMTP Server Username (for Mailer Component)
		/// </summary>
		[XmlAttribute("SMTPServerUsername")]
		public string SMTPServerUsername {
			get { return m_SMTPServerUsername; }
			set {
				AGPVars.IsDirty = true;
				m_SMTPServerUsername = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SMTPServerUsername = string.Empty;

		/// <summary>
		/// SMTP Server Password (for Mailer Component)
		/// </summary>
		[XmlAttribute("SMTPServerPassword")]
		public string SMTPServerPassword {
			get { return m_SMTPServerPassword; }
			set {
				AGPVars.IsDirty = true;
				m_SMTPServerPassword = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_SMTPServerPassword = string.Empty;

		/// <summary>
		/// Favorite Icon file path
		/// </summary>
		[XmlAttribute("FavIcon")]
		public string FavIcon {
			get { return m_FavIcon; }
			set {
				AGPVars.IsDirty = true;
				m_FavIcon = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_FavIcon = string.Empty;

		/// <summary>
		/// Admin login option
		/// </summary>
		[XmlAttribute("LoginOption")]
		public string LoginOption {
			get { return m_LoginOption; }
			set {
				AGPVars.IsDirty = true;
				m_LoginOption = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_LoginOption = string.Empty;

		/// <summary>
		/// Blank login page
		/// </summary>
		[XmlIgnore]
		public bool BlankPage {
			get { return m_BlankPage; }
			set {
				AGPVars.IsDirty = true;
				m_BlankPage = value;
			}
		}
		private bool m_BlankPage = false;

		/// <summary>
		/// Serialization property for "BlankPage"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("BlankPage")]
		public string BlankPage_Serialized {
			get {
				return BlankPage ? "1" : "0";
			}
			set {
				BlankPage = (value == "1");
			}
		}

		/// <summary>
		/// Use buttons for list links
		/// </summary>
		[XmlIgnore]
		public bool UseButtonsForLinks {
			get { return m_UseButtonsForLinks; }
			set {
				AGPVars.IsDirty = true;
				m_UseButtonsForLinks = value;
			}
		}
		private bool m_UseButtonsForLinks = false;

		/// <summary>
		/// Serialization property for "UseButtonsForLinks"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UseButtonsForLinks")]
		public string UseButtonsForLinks_Serialized {
			get {
				return UseButtonsForLinks ? "1" : "0";
			}
			set {
				UseButtonsForLinks = (value == "1");
			}
		}

		/// <summary>
		/// Use dropdowns for list actions
		/// </summary>
		[XmlIgnore]
		public bool UseDropDownForAction {
			get { return m_UseDropDownForAction; }
			set {
				AGPVars.IsDirty = true;
				m_UseDropDownForAction = value;
			}
		}
		private bool m_UseDropDownForAction = false;

		/// <summary>
		/// Serialization property for "UseDropDownForAction"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UseDropDownForAction")]
		public string UseDropDownForAction_Serialized {
			get {
				return UseDropDownForAction ? "1" : "0";
			}
			set {
				UseDropDownForAction = (value == "1");
			}
		}

		/// <summary>
		/// Use dropdowns for list options
		/// </summary>
		[XmlIgnore]
		public bool UseDropDownForListOptions {
			get { return m_UseDropDownForListOptions; }
			set {
				AGPVars.IsDirty = true;
				m_UseDropDownForListOptions = value;
			}
		}
		private bool m_UseDropDownForListOptions = false;

		/// <summary>
		/// Serialization property for "UseDropDownForListOptions"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UseDropDownForListOptions")]
		public string UseDropDownForListOptions_Serialized {
			get {
				return UseDropDownForListOptions ? "1" : "0";
			}
			set {
				UseDropDownForListOptions = (value == "1");
			}
		}

		/// <summary>
		/// Multi page type
		/// </summary>
		[XmlAttribute("MultiPageType")]
		public string MultiPageType {
			get { return m_MultiPageType; }
			set {
				AGPVars.IsDirty = true;
				m_MultiPageType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_MultiPageType = string.Empty;

		/// <summary>
		/// Use dropdowns for list export
		/// </summary>
		[XmlIgnore]
		public bool UseDropDownForExport {
			get { return m_UseDropDownForExport; }
			set {
				AGPVars.IsDirty = true;
				m_UseDropDownForExport = value;
			}
		}
		private bool m_UseDropDownForExport = false;

		/// <summary>
		/// Serialization property for "UseDropDownForExport"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UseDropDownForExport")]
		public string UseDropDownForExport_Serialized {
			get {
				return UseDropDownForExport ? "1" : "0";
			}
			set {
				UseDropDownForExport = (value == "1");
			}
		}

		/// <summary>
		/// Check concurrent user
		/// </summary>
		[XmlIgnore]
		public bool CheckConcurrentUser {
			get { return m_CheckConcurrentUser; }
			set {
				AGPVars.IsDirty = true;
				m_CheckConcurrentUser = value;
			}
		}
		private bool m_CheckConcurrentUser = false;

		/// <summary>
		/// Serialization property for "CheckConcurrentUser"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("CheckConcurrentUser")]
		public string CheckConcurrentUser_Serialized {
			get {
				return CheckConcurrentUser ? "1" : "0";
			}
			set {
				CheckConcurrentUser = (value == "1");
			}
		}

		/// <summary>
		/// Concurrent user session count
		/// </summary>
		[XmlIgnore]
		public int ConcurrentUserSessionCount {
			get { return m_ConcurrentUserSessionCount; }
			set {
				AGPVars.IsDirty = true;
				m_ConcurrentUserSessionCount = value;
			}
		}
		/// <summary>
		/// Defaults to 1, but an empty attribute on load gives 0 through the serialized setter
		/// rather than this initializer.
		/// </summary>
		private int m_ConcurrentUserSessionCount = 1;

		/// <summary>
		/// Serialization property for "ConcurrentUserSessionCount"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ConcurrentUserSessionCount")]
		public string ConcurrentUserSessionCount_Serialized {
			get {
				return ConcurrentUserSessionCount.ToString();
			}
			set {
				ConcurrentUserSessionCount = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Concurrent user session timeout
		/// </summary>
		[XmlIgnore]
		public int UserProfileSessionTimeout {
			get { return m_UserProfileSessionTimeout; }
			set {
				AGPVars.IsDirty = true;
				m_UserProfileSessionTimeout = value;
			}
		}
		/// <summary>
		/// Defaults to 20. An empty attribute on load gives 0 rather than 20.
		/// </summary>
		private int m_UserProfileSessionTimeout = 20;

		/// <summary>
		/// Serialization property for "UserProfileSessionTimeout"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UserProfileSessionTimeout")]
		public string UserProfileSessionTimeout_Serialized {
			get {
				return UserProfileSessionTimeout.ToString();
			}
			set {
				UserProfileSessionTimeout = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Reset concurrent user
		/// </summary>
		[XmlIgnore]
		public bool ResetConcurrentUser {
			get { return m_ResetConcurrentUser; }
			set {
				AGPVars.IsDirty = true;
				m_ResetConcurrentUser = value;
			}
		}
		private bool m_ResetConcurrentUser = false;

		/// <summary>
		/// Serialization property for "ResetConcurrentUser"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ResetConcurrentUser")]
		public string ResetConcurrentUser_Serialized {
			get {
				return ResetConcurrentUser ? "1" : "0";
			}
			set {
				ResetConcurrentUser = (value == "1");
			}
		}

		/// <summary>
		/// Check login retry
		/// </summary>
		[XmlIgnore]
		public bool CheckLoginRetry {
			get { return m_CheckLoginRetry; }
			set {
				AGPVars.IsDirty = true;
				m_CheckLoginRetry = value;
			}
		}
		private bool m_CheckLoginRetry = false;

		/// <summary>
		/// Serialization property for "CheckLoginRetry"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("CheckLoginRetry")]
		public string CheckLoginRetry_Serialized {
			get {
				return CheckLoginRetry ? "1" : "0";
			}
			set {
				CheckLoginRetry = (value == "1");
			}
		}

		/// <summary>
		/// Login user profile max retry
		/// </summary>
		[XmlIgnore]
		public int UserProfileMaxRetry {
			get { return m_UserProfileMaxRetry; }
			set {
				AGPVars.IsDirty = true;
				m_UserProfileMaxRetry = value;
			}
		}
		/// <summary>
		/// Defaults to 3. An empty attribute on load gives 0 rather than 3.
		/// </summary>
		private int m_UserProfileMaxRetry = 3;

		/// <summary>
		/// Serialization property for "UserProfileMaxRetry"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UserProfileMaxRetry")]
		public string UserProfileMaxRetry_Serialized {
			get {
				return UserProfileMaxRetry.ToString();
			}
			set {
				UserProfileMaxRetry = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Login user profile lockout
		/// </summary>
		[XmlIgnore]
		public int UserProfileRetryLockout {
			get { return m_UserProfileRetryLockout; }
			set {
				AGPVars.IsDirty = true;
				m_UserProfileRetryLockout = value;
			}
		}
		/// <summary>
		/// Defaults to 20. An empty attribute on load gives 0 rather than 20.
		/// </summary>
		private int m_UserProfileRetryLockout = 20;

		/// <summary>
		/// Serialization property for "UserProfileRetryLockout"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UserProfileRetryLockout")]
		public string UserProfileRetryLockout_Serialized {
			get {
				return UserProfileRetryLockout.ToString();
			}
			set {
				UserProfileRetryLockout = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Reset login retry
		/// </summary>
		[XmlIgnore]
		public bool ResetLoginRetry {
			get { return m_ResetLoginRetry; }
			set {
				AGPVars.IsDirty = true;
				m_ResetLoginRetry = value;
			}
		}
		private bool m_ResetLoginRetry = false;

		/// <summary>
		/// Serialization property for "ResetLoginRetry"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ResetLoginRetry")]
		public string ResetLoginRetry_Serialized {
			get {
				return ResetLoginRetry ? "1" : "0";
			}
			set {
				ResetLoginRetry = (value == "1");
			}
		}

		/// <summary>
		/// Check password expiry
		/// </summary>
		[XmlIgnore]
		public bool CheckPasswordExpiry {
			get { return m_CheckPasswordExpiry; }
			set {
				AGPVars.IsDirty = true;
				m_CheckPasswordExpiry = value;
			}
		}
		private bool m_CheckPasswordExpiry = false;

		/// <summary>
		/// Serialization property for "CheckPasswordExpiry"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("CheckPasswordExpiry")]
		public string CheckPasswordExpiry_Serialized {
			get {
				return CheckPasswordExpiry ? "1" : "0";
			}
			set {
				CheckPasswordExpiry = (value == "1");
			}
		}

		/// <summary>
		/// Login user profile password expire
		/// </summary>
		[XmlIgnore]
		public int UserProfilePasswordExpire {
			get { return m_UserProfilePasswordExpire; }
			set {
				AGPVars.IsDirty = true;
				m_UserProfilePasswordExpire = value;
			}
		}
		/// <summary>
		/// Defaults to 90. An empty attribute on load gives 0 rather than 90.
		/// </summary>
		private int m_UserProfilePasswordExpire = 90;

		/// <summary>
		/// Serialization property for "UserProfilePasswordExpire"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("UserProfilePasswordExpire")]
		public string UserProfilePasswordExpire_Serialized {
			get {
				return UserProfilePasswordExpire.ToString();
			}
			set {
				UserProfilePasswordExpire = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// Admin set password expired
		/// </summary>
		[XmlIgnore]
		public bool SetPasswordExpired {
			get { return m_SetPasswordExpired; }
			set {
				AGPVars.IsDirty = true;
				m_SetPasswordExpired = value;
			}
		}
		private bool m_SetPasswordExpired = false;

		/// <summary>
		/// Serialization property for "SetPasswordExpired"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("SetPasswordExpired")]
		public string SetPasswordExpired_Serialized {
			get {
				return SetPasswordExpired ? "1" : "0";
			}
			set {
				SetPasswordExpired = (value == "1");
			}
		}

		/// <summary>
		/// Resend register email
		/// </summary>
		[XmlIgnore]
		public bool ResendRegisterEmail {
			get { return m_ResendRegisterEmail; }
			set {
				AGPVars.IsDirty = true;
				m_ResendRegisterEmail = value;
			}
		}
		private bool m_ResendRegisterEmail = false;

		/// <summary>
		/// Serialization property for "ResendRegisterEmail"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("ResendRegisterEmail")]
		public string ResendRegisterEmail_Serialized {
			get {
				return ResendRegisterEmail ? "1" : "0";
			}
			set {
				ResendRegisterEmail = (value == "1");
			}
		}

		/// <summary>
		/// Audit trail to database
		/// </summary>
		[XmlIgnore]
		public bool AuditTrailToDB {
			get { return m_AuditTrailToDB; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailToDB = value;
			}
		}
		private bool m_AuditTrailToDB = false;

		/// <summary>
		/// Serialization property for "AuditTrailToDB"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("AuditTrailToDB")]
		public string AuditTrailToDB_Serialized {
			get {
				return AuditTrailToDB ? "1" : "0";
			}
			set {
				AuditTrailToDB = (value == "1");
			}
		}

		/// <summary>
		/// Audit trail table
		/// </summary>
		[XmlAttribute("AuditTrailTable")]
		public string AuditTrailTable {
			get { return m_AuditTrailTable; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailTable = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailTable = string.Empty;

		/// <summary>
		/// Audit trail field (DateTime)
		/// </summary>
		[XmlAttribute("AuditTrailFieldDateTime")]
		public string AuditTrailFieldDateTime {
			get { return m_AuditTrailFieldDateTime; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldDateTime = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldDateTime = string.Empty;

		/// <summary>
		/// Audit trail field (Script)
		/// </summary>
		[XmlAttribute("AuditTrailFieldScript")]
		public string AuditTrailFieldScript {
			get { return m_AuditTrailFieldScript; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldScript = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldScript = string.Empty;

		/// <summary>
		/// Audit trail field (User)
		/// </summary>
		[XmlAttribute("AuditTrailFieldUser")]
		public string AuditTrailFieldUser {
			get { return m_AuditTrailFieldUser; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldUser = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldUser = string.Empty;

		/// <summary>
		/// Audit trail field (Action)
		/// </summary>
		[XmlAttribute("AuditTrailFieldAction")]
		public string AuditTrailFieldAction {
			get { return m_AuditTrailFieldAction; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldAction = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldAction = string.Empty;

		/// <summary>
		/// Audit trail field (Table)
		/// </summary>
		[XmlAttribute("AuditTrailFieldTable")]
		public string AuditTrailFieldTable {
			get { return m_AuditTrailFieldTable; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldTable = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldTable = string.Empty;

		/// <summary>
		/// Audit trail field (Field)
		/// </summary>
		[XmlAttribute("AuditTrailFieldField")]
		public string AuditTrailFieldField {
			get { return m_AuditTrailFieldField; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldField = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldField = string.Empty;

		/// <summary>
		/// Audit trail field (Key Value)
		/// </summary>
		[XmlAttribute("AuditTrailFieldKeyValue")]
		public string AuditTrailFieldKeyValue {
			get { return m_AuditTrailFieldKeyValue; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldKeyValue = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldKeyValue = string.Empty;

		/// <summary>
		/// Audit trail field (Old Value)
		/// </summary>
		[XmlAttribute("AuditTrailFieldOldValue")]
		public string AuditTrailFieldOldValue {
			get { return m_AuditTrailFieldOldValue; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldOldValue = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldOldValue = string.Empty;

		/// <summary>
		/// Audit trail field (New Value)
		/// </summary>
		[XmlAttribute("AuditTrailFieldNewValue")]
		public string AuditTrailFieldNewValue {
			get { return m_AuditTrailFieldNewValue; }
			set {
				AGPVars.IsDirty = true;
				m_AuditTrailFieldNewValue = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_AuditTrailFieldNewValue = string.Empty;
		#endregion

		/// <summary>
		/// Main form handle
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int MainFormHandle {
			get;
			set;
		}

		/// <summary>
		/// JavaScripts Section
		/// </summary>
		[XmlAttribute("JavaScripts")]
		public string JavaScripts {
			get { return m_JavaScripts; }
			set {
				AGPVars.IsDirty = true;
				m_JavaScripts = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_JavaScripts = string.Empty;

		/// <summary>
		/// StyleSheets Section
		/// </summary>
		[XmlAttribute("StyleSheets")]
		public string StyleSheets {
			get { return m_StyleSheets; }
			set {
				AGPVars.IsDirty = true;
				m_StyleSheets = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_StyleSheets = string.Empty;

		/// <summary>
		/// Composer indicator
		/// </summary>
		[XmlIgnore]
		public bool Composer {
			get { return m_Composer; }
			set {
				AGPVars.IsDirty = true;
				m_Composer = value;
			}
		}
		private bool m_Composer = true;

		/// <summary>
		/// Serialization property for "Composer"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("Composer")]
		public string Composer_Serialized {
			get {
				return Composer ? "1" : "0";
			}
			set {
				Composer = (value == "1");
			}
		}

		/// <summary>
		/// Restore
		/// </summary>
		[XmlIgnore]
		public bool Restore {
			get { return m_Restore; }
			set {
				AGPVars.IsDirty = true;
				m_Restore = value;
			}
		}
		private bool m_Restore = false;

		/// <summary>
		/// Serialization property for "Restore"
		/// </summary>
		[JsonIgnore]
		[XmlAttribute("Restore")]
		public string Restore_Serialized {
			get {
				return Restore ? "1" : "0";
			}
			set {
				Restore = (value == "1");
			}
		}

		/// <summary>
		/// Require
		/// </summary>
		[XmlAttribute("Require")]
		public string Require {
			get { return m_Require; }
			set {
				AGPVars.IsDirty = true;
				m_Require = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_Require = string.Empty;

		/// <summary>
		/// Brand href
		/// </summary>
		[XmlAttribute("BrandHref")]
		public string BrandHref {
			get { return m_BrandHref; }
			set {
				AGPVars.IsDirty = true;
				m_BrandHref = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		private string m_BrandHref = string.Empty;

		/// <summary>
		/// Object properties
		/// </summary>
		[XmlIgnore]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGProperty> Properties = new List<AGProperty>();

		/// <summary>
		/// Object properties (serialization property for "Properties")
		/// </summary>
		[JsonIgnore]
		[XmlElement("Properties")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public XmlCDataSection Properties_Serialized {
			get {
				// A throwaway XmlDocument is needed only as the factory for the CDATA node. A new
				// one is built on every read.
				XmlDocument x = new XmlDocument();
				// The whole Properties list is written as one JSON string inside CDATA, so quotes
				// and angle brackets in values need no XML escaping.
				return x.CreateCDataSection(JsonConvert.SerializeObject(Properties));
			}
			set {
				// Replaces the list instance rather than merging into it. Members typed as object
				// come back as Json.NET types: an int 5 stored in Value reads back as a long 5,
				// and a nested object reads back as a JObject.
				Properties = JsonConvert.DeserializeObject<List<AGProperty>>(value.Value);
			}
		}

		/// <summary>
		/// Object property
		/// </summary>
		/// <param name="Name">name</param>
		/// <returns>property</returns>
		internal AGProperty PropertyItem(string Name) {
			// Returns the first entry whose Id matches with case, or null when there is none.
			return Properties.Find(p => p.Id == Name);
		}

		/// <summary>
		/// The Database schema
		/// </summary>
		[XmlElement("Database")]
		public AGPDatabase DB = new AGPDatabase();

		/// <summary>
		/// The Database schema
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal AGPDatabase DBSchema = null;

		/// <summary>
		/// The Link Database schema
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal AGPDatabase LinkDBSchema = null;

		/// <summary>
		/// Custom view schema
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal AGPDatabase CustomViewSchema = null;

		/// <summary>
		/// The link Databases (serialization variable for "LINKDBS")
		/// </summary>
		[JsonProperty(PropertyName="LINKDBS")]
		[XmlElement("LinkDatabase")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPLinkDatabase> LinkDBs = new List<AGPLinkDatabase>();

		/// <summary>
		/// The Link Databases
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public AGPDatabases LINKDBS = new AGPDatabases();

		/// <summary>
		/// Database error message
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public string ProjErrDb = string.Empty;

		/// <summary>
		/// Current element sequence id
		/// </summary>
		private int m_curDBSeq = 0;

		/// <summary>
		/// Current link DB name
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public string curLinkDBName {
			get {
				// The current link DB is tracked by sequence number, not by reference. It
				// therefore follows whichever entry holds that number after a delete renumbers the
				// list. The result is an empty string when nothing matches, including the initial
				// sequence 0.
				AGPLinkDatabase d = LinkDBs.Find(Db => Db.DBSeq == m_curDBSeq);
				return d != null ? d.DBID : string.Empty;
			}
		}

		/// <summary>
		/// Current link Db seq
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public string curLinkDBSeq  {
			get {
				// The string form of the current sequence. It is "0" until an entry has been added
				// or looked up.
				return m_curDBSeq.ToString();
			}
		}

		/// <summary>
		/// Number of Link Db in the project
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int LinkDBCount {
			get {
				// Counts the serialized LinkDBs list. LINKDBS is a separate object and is not
				// reflected here.
				return LinkDBs.Count;
			}
		}

		/// <summary>
		/// Check if a link Db exists by Name
		/// </summary>
		/// <param name="Index">link db id</param>
		/// <returns>whether link db exists</returns>
		public bool LinkDBExist(string Index) {
			// DBID is compared with case.
			return LinkDBs.Exists(Db => Db.DBID == Index);
		}

		/// <summary>
		/// Get link DB Item
		/// </summary>
		/// <param name="Index">link db id</param>
		/// <returns>link db</returns>
		public AGPLinkDatabase LinkDBItem(string Index) {
			AGPLinkDatabase d = LinkDBs.Find(Db => Db.DBID == Index);
			if (d != null) {
				// Looking an entry up makes it current, so curLinkDBName and curLinkDBSeq change
				// as a side effect of a read.
				m_curDBSeq = d.DBSeq;
				return d;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Return link DB Item
		/// </summary>
		/// <param name="Index">sequence no.</param>
		/// <returns>link db</returns>
		public AGPLinkDatabase LinkDBSeq(int Index) {
			// The current entry changes only on a hit. A miss leaves the previous current entry in
			// place.
			foreach (AGPLinkDatabase d in LinkDBs) {
				if (d.DBSeq == Index) {
					m_curDBSeq = d.DBSeq;
					return d;
				}
			}
			return null;
		}

		/// <summary>
		/// Add a link Db
		/// </summary>
		/// <param name="Name">link db name</param>
		public void AddLinkDb(string Name) {
			AGPLinkDatabase d = new AGPLinkDatabase();
			// A duplicate name leaves the list unchanged and is reported only through ProjErr,
			// since the method returns nothing. Callers must read ProjErr after the call. Success
			// clears ProjErr.
			if (LinkDBExist(Name)) {
				ProjErr = "database '" + Name + "' already exists!";
			} else {
				ProjErr = "";
				d.DBID = Name;
				// Relies on sequence numbers running 1..n without gaps, which DeleteLinkDb
				// maintains. With three entries numbered 1, 2 and 3, the new one gets 4 and
				// becomes current.
				d.DBSeq = LinkDBs.Count + 1;
				m_curDBSeq = d.DBSeq;
				LinkDBs.Add(d);
			}
		}

		/// <summary>
		/// Delete a link Db
		/// </summary>
		/// <param name="Index">link db id</param>
		public void DeleteLinkDb(string Index) {
			AGPLinkDatabase d = LinkDBs.Find(Db => Db.DBID == Index);
			if (d != null) {
				int i = d.DBSeq;
				// Closes the gap left by the deleted entry. The deleted entry also satisfies >=
				// and is decremented, but it is removed next. Deleting seq 2 from 1, 2, 3 leaves
				// 1, 2.
				foreach (AGPLinkDatabase t in LinkDBs) { 
					if (t.DBSeq >= i) t.DBSeq--;
				}
				LinkDBs.Remove(d);
			}
		}

		// EXTENSIONS

		/// <summary>
		/// List of AppGenerator Extensions (serialization variable for "Extensions")
		/// </summary>
		[JsonProperty(PropertyName="Extensions")]
		[XmlElement("Extension")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPExtension> _Extensions = new List<AGPExtension>();

		/// <summary>
		/// List of AppGenerator Extensions
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public AGPExtensions Extensions = new AGPExtensions();

		/// <summary>
		/// Current extension name
		/// </summary>
		private string m_CurrentExtName = string.Empty;

		/// <summary>
		/// Current extension sequence id
		/// </summary>
		private int m_CurrentExtSeq = 0;

		/// <summary>
		/// Current extension name
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public string CurrentExtensionName {
			get {
				return m_CurrentExtName;
			}
		}

		/// <summary>
		/// Current extension sequence id
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int CurrentExtensionSequence {
			get {
				return m_CurrentExtSeq;
			}
		}

		/// <summary>
		/// Number of Extensions in the Project
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int ExtensionCount {
			get {
				// Counts the serialized _Extensions list. The Extensions collection is a separate
				// object.
				return _Extensions.Count;
			}
		}

		/// <summary>
		/// Check if an Extension exist by Name
		/// </summary>
		/// <param name="Index">extension name</param>
		/// <returns>whether extension exists</returns>
		public bool ExtensionExist(string Index) {
			// Name is compared with case.
			return _Extensions.Exists(Ext => Ext.Name == Index);
		}

		/// <summary>
		/// Return Extension by Name
		/// </summary>
		/// <param name="Index">extension name</param>
		/// <returns>extension</returns>
		public AGPExtension ExtensionItem(string Index) {
			AGPExtension ext = _Extensions.Find(Ext => Ext.Name == Index);
			if (ext != null) {
				m_CurrentExtName = ext.Name;
				m_CurrentExtSeq = ext.Seq;
				return ext;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Return Extension by sequence id
		/// </summary>
		/// <param name="Index">extension seq</param>
		/// <returns>extension</returns>
		public AGPExtension ExtensionItem(int Index) {
			// This overload is positional and 1-based in list order; it does not look up by Seq.
			// ExtensionSeq finds by Seq. The two agree only while list order matches Seq order.
			if (Index >= 1 && Index <= _Extensions.Count) {
				AGPExtension e = _Extensions.ElementAt(Index - 1);
				m_CurrentExtName = e.Name;
				m_CurrentExtSeq = e.Seq;
				return e;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Return Extension by Seq
		/// </summary>
		/// <param name="Index">sequence no.</param>
		/// <returns>extension</returns>
		public AGPExtension ExtensionSeq(int Index) {
			// Finds by Seq and makes the hit current. A miss leaves the current name and sequence
			// as they were.
			AGPExtension ext = _Extensions.Find(Ext => Ext.Seq == Index);
			if (ext != null) {
				m_CurrentExtName = ext.Name;
				m_CurrentExtSeq = ext.Seq;
				return ext;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Add an Extension
		/// </summary>
		/// <param name="Name">extension name</param>
		/// <returns>whether successful</returns>
		public bool AddExtension(string Name) {
			// Only an empty name is rejected here.
			if (Name == string.Empty)
				return false;
			// An existing name is not an error: it is made current and true is returned. Callers
			// therefore cannot tell an add from a select by the result.
			if (ExtensionExist(Name)) {
				AGPExtension ext = ExtensionItem(Name);
				m_CurrentExtName = ext.Name;
				m_CurrentExtSeq = ext.Seq;
				return true;
			} else {
				AGPExtension ext = new AGPExtension();
				ext.Name = Name;
				// With two extensions present, the new one gets Seq 3 and becomes current.
				ext.Seq = _Extensions.Count + 1;
				m_CurrentExtName = ext.Name;
				m_CurrentExtSeq = ext.Seq;
				_Extensions.Add(ext);
				return true;
			}
		}

		/// <summary>
		/// Delete Extension by Name
		/// </summary>
		/// <param name="Index">extension name</param>
		/// <returns>whether successful</returns>
		public bool DeleteExtension(string Index) {
			// Returns false for an empty name or an unknown name. True means the entry was
			// actually removed.
			if (string.IsNullOrEmpty(Index))
				return false;
			if (!ExtensionExist(Index))
				return false;
			AGPExtension ext = ExtensionItem(Index);
			int i = ext.Seq;
			// Same gap closing as for link DBs: deleting Seq 1 from 1, 2, 3 leaves 1, 2. The
			// current extension name and sequence are not reset here.
			foreach (AGPExtension element in _Extensions) { 
				if (element.Seq >= i) element.Seq--;
			}
			return _Extensions.Remove(ext);
		}
		// EXTENSION

		// MASTER DETAILS

		/// <summary>
		/// List of Master Detail relationships
		/// </summary>
		[XmlElement("MasterDetail")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPMasterDetail> MasterDetails = new List<AGPMasterDetail>();
		/// <summary>
		/// Current element sequence id
		/// </summary>
		private int m_curMdSeq = 0;

		/// <summary>
		/// Current MD sequence no
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int curMasterDetailSeq {
			get {
				// The value is 0 until a pair has been added or looked up by name.
				return m_curMdSeq;
			}
		}

		/// <summary>
		/// Number of Master Detail pages
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int MasterDetailCount {
			get {
				return MasterDetails.Count;
			}
		}

		/// <summary>
		/// Check if the Master Detail pair exists
		/// </summary>
		/// <param name="MasterTable">master table</param>
		/// <param name="DetailTable">detail table</param>
		/// <returns>whether master detail exists</returns>
		public bool MasterDetailExist(string MasterTable, string DetailTable) {
			// Both names are compared with case, and order matters: (A, B) and (B, A) are
			// different pairs.
			foreach (AGPMasterDetail md in MasterDetails) {
				if (md.MasterTable == MasterTable && md.DetailTable == DetailTable)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Get the Master Detail pair
		/// </summary>
		/// <param name="MasterTable">master table</param>
		/// <param name="DetailTable">detail table</param>
		/// <returns>master detail</returns>
		public AGPMasterDetail MasterDetailItem(string MasterTable, string DetailTable) {
			foreach (AGPMasterDetail md in MasterDetails) {
				if (md.MasterTable == MasterTable && md.DetailTable == DetailTable) {
					// Looking a pair up makes it current. MasterDetailSeq below does not change
					// the current pair.
					m_curMdSeq = md.Seq;
					return md;
				}
			}
			return null;
		}

		/// <summary>
		/// Return Master Detail pair
		/// </summary>
		/// <param name="Index">sequence no.</param>
		/// <returns>master detail</returns>
		public AGPMasterDetail MasterDetailSeq(int Index) {
			foreach (AGPMasterDetail md in MasterDetails) {
				if (md.Seq == Index)
					return md;
			}
			return null;
		}

		/// <summary>
		/// Return the master table
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public string curMasterTable {
			get {
				// Resolves through the current sequence number. The result is empty when no pair
				// holds that number, for example before any pair has been selected.
				foreach (AGPMasterDetail md in MasterDetails) {
					if (md.Seq == curMasterDetailSeq)
						return md.MasterTable;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Return the detail table
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public string curDetailTable {
			get {
				foreach (AGPMasterDetail md in MasterDetails) {
					if (md.Seq == curMasterDetailSeq)
						return md.DetailTable;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Add a Master Detail pair
		/// </summary>
		/// <param name="MasterTable">master table</param>
		/// <param name="DetailTable">detail table</param>
		/// <returns>whether successful</returns>
		public bool AddMasterDetail(string MasterTable, string DetailTable) {
			// Null or empty names are rejected before any lookup.
			if (string.IsNullOrEmpty(MasterTable) || string.IsNullOrEmpty(DetailTable))
				return false;
			// An existing pair is selected and true is returned, so callers cannot tell an add
			// from a select by the result.
			if (MasterDetailExist(MasterTable, DetailTable)) {
				AGPMasterDetail md = MasterDetailItem(MasterTable, DetailTable);
				m_curMdSeq = md.Seq;
				md = null;
				return true;
			} else {
				AGPMasterDetail md = new AGPMasterDetail();
				md.MasterTable = MasterTable;
				md.DetailTable = DetailTable;
				// Appended at count + 1 and made current. CheckMasterDetailSequence then re-sorts
				// and renumbers, so Seq stays 1..n.
				md.Seq = MasterDetailCount + 1;
				m_curMdSeq = md.Seq;
				MasterDetails.Add(md);
				CheckMasterDetailSequence();
				return true;
			}
		}

		/// <summary>
		/// Delete Master Detail pair
		/// </summary>
		/// <param name="MasterTable">master table</param>
		/// <param name="DetailTable">detail table</param>
		/// <returns>whether successful</returns>
		public bool DeleteMasterDetail(string MasterTable, string DetailTable) {
			if (string.IsNullOrEmpty(MasterTable) || string.IsNullOrEmpty(DetailTable))
				return false;
			if (MasterDetailExist(MasterTable, DetailTable)) {
				AGPMasterDetail md = MasterDetailItem(MasterTable, DetailTable);
				int i = md.Seq;
				foreach (AGPMasterDetail x in MasterDetails) { 
					if (x.Seq >= i)
						md.Seq--;
				}
				MasterDetails.Remove(md);
				// Renumbers the remaining pairs 1..n. The clamp then keeps the current sequence
				// from pointing past the last pair; with no pairs left it becomes 0.
				CheckMasterDetailSequence();
				if (m_curMdSeq > MasterDetailCount)
					m_curMdSeq = MasterDetailCount;
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Reorder Master Detail pairs
		/// </summary>
		public void CheckMasterDetailSequence() {
			// Sorting by Seq first keeps the relative order during renumbering. Seq 3, 1, 4 sort
			// to 1, 3, 4 and become 1, 2, 3. List.Sort is not stable, so two pairs sharing a Seq
			// may come out in either order.
			MasterDetails.Sort((x, y) => x.Seq.CompareTo(y.Seq));
			for (int i = 0; i < MasterDetailCount; i++) {
				AGPMasterDetail md = MasterDetails[i];
				if (md.Seq != i + 1)
					md.Seq = i + 1;
			}
		}
		// MASTER DETAILS

		// CUSTOM SCRIPTS

		/// <summary>
		/// List of custom server-side code
		/// </summary>
		[XmlElement("CustomScript")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPCustomScript> CustomScripts = new List<AGPCustomScript>();

		/// <summary>
		/// Current element sequence id
		/// </summary>
		private int m_curScriptSeq = 0;

		/// <summary>
		/// Current CS sequence no
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int curScriptSeq {
			get {
				return m_curScriptSeq;
			}
		}

		/// <summary>
		/// Number of custom codes
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int ScriptCount {
			get {
				return CustomScripts.Count;
			}
		}

		/// <summary>
		/// Check if the custom server-side code element exists
		/// </summary>
		/// <param name="ScriptType">script type</param>
		/// <param name="CodeType">code type</param>
		/// <param name="Name">name</param>
		/// <param name="CtrlID">control id</param>
		/// <param name="L1Key">layer 1 key</param>
		/// <param name="L2Key">layer 2 key</param>
		/// <returns>whether script exists</returns>
		public bool ScriptExist(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key) {
			// Null arguments are treated as empty strings throughout.
			var v1 = ScriptType ?? string.Empty;
			var v2 = CodeType ?? string.Empty;
			var v3 = Name ?? string.Empty;
			var v4 = String.Empty; // CtrlID
			var v5 = String.Empty; // L1Key
			var v6 = String.Empty; // L2Key
			// For a "global" code type, in any casing, CtrlID, L1Key and L2Key are blanked on both
			// sides. A global script is therefore identified by type, code type and name alone.
			if (v2.ToLowerInvariant() != "global") { // Non-global, check CtrlID/L1Key/L2Key
				v4 = CtrlID ?? string.Empty;
				v5 = L1Key ?? string.Empty;
				v6 = L2Key ?? string.Empty;
			}
			foreach (AGPCustomScript cs in CustomScripts) {
				var ct1 = cs.ScriptType ?? string.Empty;
				var ct2 = cs.ScriptCodeType ?? string.Empty;
				var ct3 = cs.ScriptName ?? string.Empty;
				var ct4 = String.Empty; // CtrlID
				var ct5 = String.Empty; // L1Key
				var ct6 = String.Empty; // L2Key
				if (ct2.ToLowerInvariant() != "global") { // Non-global, check CtrlID/L1Key/L2Key
					ct4 = cs.ScriptCtrlID ?? string.Empty;
					ct5 = cs.ScriptL1Key ?? string.Empty;
					ct6 = cs.ScriptL2Key ?? string.Empty;
				}
				// Type, code type, name and control id compare case-insensitively. L1Key and L2Key
				// compare with case.
				if (ct1.ToLowerInvariant() == v1.ToLowerInvariant() && ct2.ToLowerInvariant() == v2.ToLowerInvariant() && ct3.ToLowerInvariant() == v3.ToLowerInvariant() &&
					ct4.ToLowerInvariant() == v4.ToLowerInvariant() && ct5 == v5 && ct6 == v6) {
					return true;
				} else {

					// Match an "ALL" template script
					if (v1.ToLowerInvariant() == "template" && v3 == string.Empty && v4 == string.Empty) {
						// For a "template" request with an empty name and control id, any stored
						// script with the same type, code type and keys matches, whatever its own
						// name. AddScript and DeleteScript reject an empty name, so they never
						// reach this branch.
						if (ct1.ToLowerInvariant() == v1.ToLowerInvariant() && ct2.ToLowerInvariant() == v2.ToLowerInvariant() &&
							ct5 == v5 && ct6 == v6)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Get the server-side code element
		/// </summary>
		/// <param name="ScriptType">script type</param>
		/// <param name="CodeType">code type</param>
		/// <param name="Name">name</param>
		/// <param name="CtrlID">control id</param>
		/// <param name="L1Key">layer 1 key</param>
		/// <param name="L2Key">layer 2 key</param>
		/// <returns>server-side code</returns>
		public AGPCustomScript ScriptItem(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key) {
			var v1 = ScriptType ?? string.Empty;
			var v2 = CodeType ?? string.Empty;
			var v3 = Name ?? string.Empty;
			var v4 = String.Empty; // CtrlID
			var v5 = String.Empty; // L1Key
			var v6 = String.Empty; // L2Key
			// Same normalisation and comparison rules as ScriptExist. There is no template
			// fallback here, so a request that ScriptExist accepts only through that fallback
			// returns null.
			if (v2.ToLowerInvariant() != "global") { // Non-global, check CtrlID/L1Key/L2Key
				v4 = CtrlID ?? string.Empty;
				v5 = L1Key ?? string.Empty;
				v6 = L2Key ?? string.Empty;
			}
			foreach (AGPCustomScript c in CustomScripts) {
					var ct1 = c.ScriptType ?? string.Empty;
				var ct2 = c.ScriptCodeType ?? string.Empty;
				var ct3 = c.ScriptName ?? string.Empty;
				var ct4 = String.Empty; // CtrlID
				var ct5 = String.Empty; // L1Key
				var ct6 = String.Empty; // L2Key
				if (ct2.ToLowerInvariant() != "global") { // Non-global, check CtrlID/L1Key/L2Key
					ct4 = c.ScriptCtrlID ?? string.Empty;
					ct5 = c.ScriptL1Key ?? string.Empty;
					ct6 = c.ScriptL2Key ?? string.Empty;
				}
				if (ct1.ToLowerInvariant() == v1.ToLowerInvariant() && ct2.ToLowerInvariant() == v2.ToLowerInvariant() && ct3.ToLowerInvariant() == v3.ToLowerInvariant() &&
					ct4.ToLowerInvariant() == v4.ToLowerInvariant() && ct5 == v5 && ct6 == v6) {
					// Only a found script becomes current.
					m_curScriptSeq = c.Seq;
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// Return the code at the index position
		/// </summary>
		/// <param name="Index">sequence no.</param>
		/// <returns>server-side code</returns>
		public AGPCustomScript ScriptSeq(int Index) {
			// Finds by Seq without changing the current script.
			foreach (AGPCustomScript c in CustomScripts) {
				if (c.Seq == Index)
					return c;
			}
			return null;
		}

		/// <summary>
		/// Append a code element
		/// </summary>
		/// <param name="ScriptType">script type</param>
		/// <param name="CodeType">code type</param>
		/// <param name="Name">name</param>
		/// <param name="CtrlID">control id</param>
		/// <param name="L1Key">layer 1 key</param>
		/// <param name="L2Key">layer 2 key</param>
		/// <returns>whether successful</returns>
		public bool AddScript(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key) {
			var sst = ScriptType ?? string.Empty;
			var ctp = CodeType ?? string.Empty;
			var snm = Name ?? string.Empty;
			var cty = CtrlID ?? string.Empty;
			var tbl = L1Key ?? string.Empty;
			var cnd = L2Key ?? string.Empty;
			// Type, code type and name are required. Control id and both keys may be empty.
			if ((sst == string.Empty) || (ctp == string.Empty) || (snm == string.Empty))
				return false;
			if (ScriptExist(sst, ctp, snm, cty, tbl, cnd)) { // Already in the project
				// For an existing script, this selects it and returns true. The lookup uses the
				// same arguments just accepted by ScriptExist with a non-empty name, so ScriptItem
				// finds it.
				m_curScriptSeq = ScriptItem(sst, ctp, snm, cty, tbl, cnd).Seq;
				return true;
			} else { // Append
				AGPCustomScript c = new AGPCustomScript();
				c.ScriptType = sst;
				c.ScriptCodeType = ctp;
				c.ScriptName = snm;
				c.ScriptCtrlID = cty;
				c.ScriptL1Key = tbl;
				c.ScriptL2Key = cnd;
				// With four scripts present, the new one gets Seq 5.
				c.Seq = ScriptCount + 1;
				CustomScripts.Add(c);
				return true;
			}
		}

		/// <summary>
		/// Change the table name for the custom server-side code element
		/// </summary>
		/// <param name="OldName">old table name</param>
		/// <param name="NewName">new table name</param>
		/// <returns>whether successful</returns>
		public bool ChangeScript(string OldName, string NewName) {
			// Renames the L1Key (table) reference in every script, matching with case. Returns
			// true even when no script referred to OldName.
			if (OldName == null || OldName == string.Empty || NewName == null || NewName == string.Empty)
				return false;
			foreach (AGPCustomScript c in CustomScripts) {
				if (c.ScriptL1Key == OldName)
					c.ScriptL1Key = NewName;
			}
			return true;
		}

		/// <summary>
		/// Delete the server-side code element
		/// </summary>
		/// <param name="ScriptType">script type</param>
		/// <param name="CodeType">code type</param>
		/// <param name="Name">name</param>
		/// <param name="CtrlID">control id</param>
		/// <param name="L1Key">layer 1 key</param>
		/// <param name="L2Key">layer 2 key</param>
		/// <returns>whether script successful</returns>
		public bool DeleteScript(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key) {
			var sst = ScriptType ?? string.Empty;
			var ctp = CodeType ?? string.Empty;
			var snm = Name ?? string.Empty;
			var cty = CtrlID ?? string.Empty;
			var tbl = L1Key ?? string.Empty;
			var cnd = L2Key ?? string.Empty;
			if ((sst == string.Empty) || (ctp == string.Empty) || (snm == string.Empty))
				return false;
			if (ScriptExist(sst, ctp, snm, cty, tbl, cnd)) {
				AGPCustomScript c = ScriptItem(sst, ctp, snm, cty, tbl, cnd);
				int i = c.Seq;
				// Closes the Seq gap as for the other lists: deleting Seq 2 from 1, 2, 3 leaves 1,
				// 2.
				foreach (AGPCustomScript x in CustomScripts) {
					if (x.Seq >= i)
						x.Seq--;
				}
				CustomScripts.Remove(c);
				// List changes bypass the property setters, so the dirty flag is set by hand here.
				AGPVars.IsDirty = true;
				return true;
			} else {
				return false;
			}
		}
		// CUSTOM SCRIPTS

		// MENUS

		/// <summary>
		/// Menus collection (serialization variable for "Menus"
		/// </summary>
		[JsonProperty(PropertyName="Menus")]
		[XmlElement("Menu")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPMenu> _Menus = new List<AGPMenu>();

		/// <summary>
		/// Menus collection
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public AGPMenus Menus = new AGPMenus();
		/// <summary>
		/// Number of Menu
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int MenuCount {
			get {
				// Counts the serialized _Menus list. The Menus collection is a separate object.
				return _Menus.Count;
			}
		}

		/// <summary>
		/// Get max id of menu
		/// </summary>
		[XmlIgnore]
		private int MaxMenuId {
			get {
				// The result is 0 for an empty list, so the first generated id is 1.
				int maxId = 0;
				foreach (AGPMenu menu in _Menus) {
					if (menu.MenuId > maxId)
						maxId = menu.MenuId;
				}
				return maxId;
			}
		}

		/// <summary>
		/// Item at given position in Menu
		/// </summary>
		/// <param name="Id">Menu id</param>
		/// <returns>AGPMenu</returns>
		public AGPMenu MenuItem(int Id) {
			// Positional, not by MenuId: MenuItem(1) is the first element in list order, and
			// SortMenu rearranges that order. GetMenuItemById looks up by id.
			if (Id >= 1 && Id <= _Menus.Count) {
				return _Menus.ElementAt(Id - 1);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Check if Menu has the given id
		/// </summary>
		/// <param name="Id">Menu id</param>
		/// <returns>Whether exists</returns>
		public bool MenuHasId(int Id) {
			return _Menus.Exists(Menu => Menu.MenuId == Id);
		}

		/// <summary>
		/// Get Menu by its id
		/// </summary>
		/// <param name="Id">Menu id</param>
		/// <returns>AGPMenu</returns>
		public AGPMenu GetMenuItemById(int Id) {
			// Returns null when no menu has the id.
			return _Menus.Find(Menu => Menu.MenuId == Id);
		}

		/// <summary>
		/// Check if Menu has the given table
		/// </summary>
		/// <param name="Source">source of table</param>
		/// <param name="Name">table table/menu url</param>
		/// <returns>Whether exists</returns>
		public bool MenuHasTable(string Source, string Name) {
			// Only table menus count, so custom-url entries never collide with a table. Source and
			// Name compare with case.
			return _Menus.Exists(Menu => Menu.MenuSource == Source && Menu.MenuUrl == Name && !Menu.MenuCustomUrl);
		}

		/// <summary>
		/// Get Menu by its table
		/// </summary>
		/// <param name="Source">source of table</param>
		/// <param name="Name">table name</param>
		/// <returns>AGPMenu</returns>
		public AGPMenu GetMenuItemByTableName(string Source, string Name) {
			return _Menus.Find(Menu => Menu.MenuSource == Source && Menu.MenuUrl == Name && !Menu.MenuCustomUrl);
		}

		/// <summary>
		/// Add Menu
		/// </summary>
		/// <param name="MenuId">Id</param>
		/// <param name="MenuText">Text</param>
		/// <param name="MenuParentId">Parent id</param>
		/// <param name="MenuGroup">Group</param>
		/// <param name="MenuSource">Source</param>
		/// <param name="MenuExtUrl">External url</param>
		/// <param name="MenuAnonymous">Anonymous</param>
		/// <param name="MenuSecurity">Menu security</param>
		/// <param name="MenuUrl">Url or table name</param>
		/// <param name="MenuCustomUrl">Custom url indicator</param>
		/// <param name="MenuLevel">Menu Level</param>
		/// <param name="MenuShow">Show indicator</param>
		/// <param name="MenuDisplayOrder">Display order</param>
		/// <param name="MenuIconClass">Icon class</param>
		/// <param name="MenuNavbar">Navbar</param>
		/// <returns>successful indicator</returns>
		public bool AddMenu(int MenuId = -1, string MenuText = "", int MenuParentId = -1, bool MenuGroup = false, string MenuSource = "", string MenuExtUrl = "", int MenuAnonymous = 0, string MenuSecurity = "", 
			string MenuUrl = "", bool MenuCustomUrl = false, int MenuLevel = 0, bool MenuShow = true, int MenuDisplayOrder = -1, string MenuIconClass = "", bool MenuNavbar = false) {
			// Table menus need a url (the table name) and must be unique per source. Custom-url
			// menus skip both checks, so several may share a url.
			if (!MenuCustomUrl) {
				if (string.IsNullOrEmpty(MenuUrl))
					return false;
				if (MenuHasTable(MenuSource, MenuUrl))
					return false;
			}
			int id;
			// An id of -1 or less, or one already taken, is replaced by max + 1. With ids 1, 2 and
			// 5, a request for 2 gives 6, while a request for 3 keeps 3.
			if (MenuId <= -1 || MenuHasId(MenuId)) {
				id = MaxMenuId + 1;
			} else {
				id = MenuId;
			}
			var m = new AGPMenu();
			m.MenuId = id;
			m.MenuText = MenuText;
			m.MenuParentId = MenuParentId;
			m.MenuGroup = MenuGroup;
			m.MenuSource = MenuSource;
			m.MenuExtUrl = MenuExtUrl;
			m.MenuAnonymous = MenuAnonymous;
			m.MenuSecurity = MenuSecurity;
			m.MenuUrl = MenuUrl;
			m.MenuCustomUrl = MenuCustomUrl;
			m.MenuLevel = MenuLevel;
			m.MenuShow = MenuShow;
			m.MenuDisplayOrder = MenuDisplayOrder;
			m.MenuIconClass = MenuIconClass;
			m.MenuNavbar = MenuNavbar;
			// Appended at the end. List order does not follow MenuDisplayOrder until SortMenu
			// runs.
			_Menus.Add(m);
			return true;
		}

		/// <summary>
		/// Change Menu
		/// </summary>
		/// <param name="MenuId">Id</param>
		/// <param name="MenuText">Text</param>
		/// <param name="MenuParentId">Parent id</param>
		/// <param name="MenuGroup">Group</param>
		/// <param name="MenuSource">Source</param>
		/// <param name="MenuExtUrl">External url</param>
		/// <param name="MenuAnonymous">Anonymous</param>
		/// <param name="MenuSecurity">Menu security</param>
		/// <param name="MenuUrl">Url</param>
		/// <param name="MenuCustomUrl">Custom url</param>
		/// <param name="MenuLevel">Menu Level</param>
		/// <param name="MenuShow">Show</param>
		/// <param name="MenuDisplayOrder">Display order</param>
		/// <param name="MenuIconClass">Icon class</param>
		/// <param name="MenuNavbar">Navbar</param>
		/// <returns>whether successful</returns>
		public bool ChangeMenu(int MenuId, string MenuText, int MenuParentId, bool MenuGroup, string MenuSource, string MenuExtUrl, int MenuAnonymous, string MenuSecurity, string MenuUrl, bool MenuCustomUrl, int MenuLevel, bool MenuShow, int MenuDisplayOrder, string MenuIconClass, bool MenuNavbar) {
			if (!MenuCustomUrl && string.IsNullOrEmpty(MenuUrl))
				return false;
			AGPMenu m = GetMenuItemById(MenuId);
			if (m == null)
				return false;
			// A menu cannot switch between the custom-url and table kinds through this method; the
			// call returns false instead.
			if (MenuCustomUrl != m.MenuCustomUrl)
				return false;
			if (!m.MenuCustomUrl) {
				AGPMenu m2 = GetMenuItemByTableName(MenuSource, MenuUrl);
				// The new table must not belong to another menu. Finding this same menu is
				// allowed, so an unchanged table passes.
				if (m2 != null && m2.MenuId != MenuId)
					return false;
			}
			m.MenuText = MenuText;
			m.MenuParentId = MenuParentId;
			m.MenuGroup = MenuGroup;
			m.MenuSource = MenuSource;
			m.MenuExtUrl = MenuExtUrl;
			m.MenuAnonymous = MenuAnonymous;
			m.MenuSecurity = MenuSecurity;
			m.MenuUrl = MenuUrl;
			m.MenuCustomUrl = MenuCustomUrl;
			m.MenuLevel = MenuLevel;
			m.MenuShow = MenuShow;
			m.MenuDisplayOrder = MenuDisplayOrder;
			m.MenuIconClass = MenuIconClass;
			m.MenuNavbar = MenuNavbar;
			return true;
		}

		/// <summary>
		/// Delete Menu
		/// </summary>
		/// <param name="Id">Menu id</param>
		/// <returns>Whether successful</returns>
		public bool DeleteMenu(int Id) {
			AGPMenu m = GetMenuItemById(Id);
			if (m == null)
				return false;
			// The id is copied before removal for the phrase cleanup and the child pass.
			int MenuId = m.MenuId;
			if (_Menus.Remove(m)) {
				// The phrase is removed through the global AGPVars.PROJ, not through this
				// instance's Language.
				AGPVars.PROJ.Language.DeleteMenuPhrase(MenuId); // Remove phrase (if any)
				// Direct children are promoted to the top level (-1) rather than deleted.
				// Grandchildren keep their own parent.
				foreach (AGPMenu t in _Menus) { // Clear parent
					if (t.MenuParentId == MenuId)
						t.MenuParentId = -1;
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Delete Menu by source
		/// </summary>
		/// <param name="Source">source of table</param>
		/// <returns>Whether successful</returns>
		public bool DeleteMenuBySource(string Source) {
			// Matches are collected first because DeleteMenu removes from _Menus, which cannot
			// change while it is being enumerated.
			List<AGPMenu> Menus = _Menus.FindAll(delegate(AGPMenu m) {
					return m.MenuSource == Source;
				});
			// Returns false only when nothing matched. The results of the individual DeleteMenu
			// calls are not checked.
			if (Menus.Count == 0) {
				return false;
			} else {
				foreach (AGPMenu m in Menus)
					DeleteMenu(m.MenuId);
				return true;
			}
		}

		/// <summary>
		/// Delete Menu by Table name
		/// </summary>
		/// <param name="TableName">Table name</param>
		/// <returns>Whether successful</returns>
		public bool DeleteMenuByTableName(string TableName) {
			List<AGPMenu> Menus = _Menus.FindAll(delegate(AGPMenu m) {
					// Only table menus with an empty source match. Menus from a linked source with
					// the same table name stay.
					return !m.MenuCustomUrl && m.MenuUrl == TableName && String.IsNullOrEmpty(m.MenuSource);
				});
			if (Menus.Count == 0) {
				return false;
			} else {
				foreach (AGPMenu m in Menus)
					DeleteMenu(m.MenuId);
				return true;
			}
		}

		/// <summary>
		/// Sort Menu by DisplayOrder asc
		/// </summary>
		public void SortMenu() {
			// Builds a depth-first, pre-order list: each parent is followed by its whole subtree,
			// and siblings appear in ascending MenuDisplayOrder. Pushing in reverse order makes
			// the pops come out ascending.
			Stack<AGPMenu> sortedMenu = new Stack<AGPMenu>();
			// Top-level A (order 2) and B (order 1) are pushed A then B, so B pops first. OrderBy
			// is stable, so equal orders keep their current list order.
			foreach(var menu in _Menus.Where(x => x.MenuParentId == -1).OrderBy(y => y.MenuDisplayOrder).Reverse()) {
				sortedMenu.Push(menu);
			}
			var tmp = new List<AGPMenu>();
			while(sortedMenu.Any()) {
				AGPMenu currentMenu = sortedMenu.Pop();
				// Children go on top of the remaining siblings, so a parent's whole subtree is
				// emitted before the next sibling.
				foreach (var item in _Menus.Where(x => x.MenuParentId == currentMenu.MenuId).OrderBy(y => y.MenuDisplayOrder).Reverse())
					sortedMenu.Push(item);

				tmp.Add(currentMenu);
			}
			// Menus whose parent id is neither -1 nor an existing MenuId are never reached and are
			// left out of the new list. The list reference is replaced, so a reference taken
			// earlier still shows the old order.
			_Menus = tmp;
		}
		// MENUS

		// LANGUAGE (PHRASES)

		/// <summary>
		/// Project Phrases collection
		/// </summary>
		[JsonIgnore]
		[XmlElement("ProjectPhrase")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPLanguage.AGProjectPhrase> ProjectPhrases = new List<AGPLanguage.AGProjectPhrase>();

		/// <summary>
		/// Menu Phrases (Headers) collection
		/// </summary>
		[JsonIgnore]
		[XmlElement("MenuPhrase")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPLanguage.AGMenuPhrase> MenuPhrases = new List<AGPLanguage.AGMenuPhrase>();

		/// <summary>
		/// Table Phrases collection
		/// </summary>
		[JsonIgnore]
		[XmlElement("TablePhrase")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPLanguage.AGTablePhrase> TablePhrases = new List<AGPLanguage.AGTablePhrase>();

		/// <summary>
		/// Field Phrases collection (serialization variable for "FieldPhrases")
		/// </summary>
		[JsonProperty(PropertyName="FieldPhrases")]
		[XmlElement("FieldPhrase")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPLanguage.AGFieldPhrase> FieldPhrases = new List<AGPLanguage.AGFieldPhrase>();

		/// <summary>
		/// Project Language Information (Phrases)
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public AGPLanguage Language = new AGPLanguage();
		// LANGUAGE (PHRASES)

		// CONTROLS

		/// <summary>
		/// List of AppGenerator Controls
		/// </summary>
		[XmlIgnore]
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<AGPControl> Controls = new List<AGPControl>();

		/// <summary>
		/// Control file metadata
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal Dictionary<string, string> ControlFileMetaData = new Dictionary<string, string>();

		/// <summary>
		/// Extension Controls
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal List<AGPControl> ExtControls = new List<AGPControl>();

		/// <summary>
		/// Extension Control file metadata
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal Dictionary<string, string> ExtControlFileMetaData = new Dictionary<string, string>();

		/// <summary>
		/// Current AppGenerator element
		/// </summary>
		private int m_CurrentControlIndex = 0;

		/// <summary>
		/// List of extension controls
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public AGControlItems ControlList = new AGControlItems();

		/// <summary>
		/// Number of Project Controls
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal int ControlCount {
			get {
				return Controls.Count;
			}
		}

		/// <summary>
		/// Check if Control exists
		/// </summary>
		/// <param name="Ctrl">control element</param>
		/// <returns>whether control exists</returns>
		internal bool ControlExist(AGPControl Ctrl) {
			// Identity here is CtrlID plus CtrlTagExt. CtrlType is not part of it, although
			// DeleteControl also matches on CtrlType.
			return Controls.Find(c => c.CtrlID == Ctrl.CtrlID && c.CtrlTagExt == Ctrl.CtrlTagExt) != null;
		}

		/// <summary>
		/// Return Current Control
		/// </summary>
		/// <returns>control element</returns>
		internal AGPControl CurrentControl() {
			// The index is 1-based; 0 means no control is current.
			if (m_CurrentControlIndex >= 1 && m_CurrentControlIndex <= ControlCount) {
				return Controls.ElementAt(m_CurrentControlIndex - 1);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Return AppGenerator Control file item by either name or index
		/// </summary>
		/// <param name="Index">name or index</param>
		/// <returns>control element</returns>
		internal AGPControl ControlItem(object Index) {
			// A string looks up by CtrlID with case. A number must be a boxed short or int and is
			// 1-based. Any other type, such as long, returns null without changing the current
			// control.
			if (Index is string) { // By name
				int i = Controls.FindIndex(c => c.CtrlID == (string)Index);
				if (i >= 0) {
					// FindIndex is 0-based, so one is added to keep the stored index 1-based.
					m_CurrentControlIndex = i + 1;
					return Controls.ElementAt(i);
				}
			} else if (Index is short || Index is int) { // By index
				int i = Convert.ToInt32(Index);
				if (i >= 1 && i <= ControlCount) {
					m_CurrentControlIndex = i;
					return Controls.ElementAt(i - 1);
				}
			}
			return null;
		}

		/// <summary>
		/// Load all Controls in file
		/// </summary>
		/// <param name="Filename">Full Filename of the control file</param>
		/// <param name="Ctrls">For loading</param>
		/// <param name="MetaData">Meta data</param>
		/// <param name="Validate">Validate or not</param>
		/// <returns>whether successful</returns>
		internal bool LoadControls(string Filename, ref List<AGPControl> Ctrls, ref Dictionary<string, string> MetaData, bool Validate = true) {
			var xmlDoc = new XmlDocument();
			// Any failure, including a missing file, malformed XML or an error inside
			// AGPControl.Load, is caught below. It becomes false with the reason in ProjErr;
			// nothing is thrown to the caller.
			try {
				xmlDoc.Load(Filename); // Load project file
				XmlNode root = xmlDoc.DocumentElement;

				// Validation
				if (Validate) {
					string rootName = root.Name;
					// Only the leading ProductName.Length characters of the root name are
					// compared, case-insensitively. A root that merely starts with the product
					// name therefore passes. A root shorter than the product name is compared
					// whole and fails.
					if (rootName.Length > AGPVars.ProductName.Length)
						rootName = rootName.Substring(0, AGPVars.ProductName.Length);
					if (rootName.ToLowerInvariant() != AGPVars.ProductName.ToLowerInvariant()) { // Not AppGenerator control file
						ProjErr = "Incorrect control file (root name = " + rootName + ") found. Please check if you are using the correct template file.";
						return false;
					}
				}

				// Meta data
				MetaData.Clear(); // Require to clear the list (i.e. reset/remove old content)
				// The Clear must come before these Adds, because Dictionary.Add throws on an
				// existing key and a reload into the same dictionary would otherwise fail.
				MetaData.Add("date", common.GetNodeAtt(root, "date"));
				MetaData.Add("version", common.GetNodeAtt(root, "version"));
				MetaData.Add("desc", common.GetNodeAtt(root, "desc"));
				MetaData.Add("author", common.GetNodeAtt(root, "author"));

				// Control file
				XmlNodeList NodeList = xmlDoc.DocumentElement.SelectNodes("control");
				Ctrls.Clear(); // Require to clear the list (i.e. reset/remove old content)
				// Only direct "control" children of the root are read. If an exception occurs
				// after the Clear, Ctrls keeps the controls loaded so far, and the method returns
				// false.
				foreach (XmlNode node in NodeList) {
					var c = new AGPControl();
					c.Load(node); // Load from XML node
					Ctrls.Add(c); // Add to collection
				}
			} catch (Exception ex) {
				ProjErr = "Load control file failed. Error: " + ex.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Add Control
		/// </summary>
		/// <param name="Ctrl">control element</param>
		/// <returns>whether successful</returns>
		internal bool AddControl(AGPControl Ctrl) {
			// A duplicate (same CtrlID and CtrlTagExt) is refused rather than merged.
			if (ControlExist(Ctrl)) { // Already exists
				return false;
			} else { // Append
				// The new control is built field by field, so a field added to AGPControl is not
				// carried over unless it is copied here.
				AGPControl c = new AGPControl();
				c.CtrlID = Ctrl.CtrlID;
				c.CtrlType = Ctrl.CtrlType;
				c.CtrlIFiles = Ctrl.CtrlIFiles;
				c.CtrlIFolder = Ctrl.CtrlIFolder;
				c.CtrlOFile = Ctrl.CtrlOFile;
				c.CtrlOExt = Ctrl.CtrlOExt;
				c.CtrlOFolder = Ctrl.CtrlOFolder;
				c.CtrlOFolderID = Ctrl.CtrlOFolderID;
				c.CtrlCond = Ctrl.CtrlCond;
				c.CtrlTagExt = Ctrl.CtrlTagExt;
				c.CtrlParm = Ctrl.CtrlParm;
				c.CtrlSpace = Ctrl.CtrlSpace;
				c.CtrlExt = Ctrl.CtrlExt;
				c.CtrlAction = Ctrl.CtrlAction;
				c.CtrlOverwrite = Ctrl.CtrlOverwrite;
				for (int i = 1; i <= Ctrl.SessionCount; i++) {
					// This writes SessExt on the caller's own sessions as well, before they are
					// added to the copy.
					Ctrl.SessionItem(i).SessExt = Ctrl.CtrlExt; // Fix extension for editor support
					c.AddSession(Ctrl.SessionItem(i), "", ""); // Add sessions
				}
				Controls.Add(c); // Add to collection
				return true;
			}
		}

		/// <summary>
		/// Delete Control
		/// </summary>
		/// <param name="Ctrl">control element</param>
		/// <returns>whether successful</returns>
		internal bool DeleteControl(AGPControl Ctrl) {
			// Deletion also requires CtrlType to match, which is stricter than ControlExist.
			AGPControl c = Controls.Find(s => s.CtrlID == Ctrl.CtrlID && s.CtrlType == Ctrl.CtrlType && s.CtrlTagExt == Ctrl.CtrlTagExt);
			if (c != null) {
				Controls.Remove(c);
				return true;
			} else {
				return false;
			}
		}
		// CONTROLS

		// COMMIT LIST

		/// <summary>
		/// Project commit list
		/// </summary>
		internal List<AGProjectCommit> _ProjectCommits = new List<AGProjectCommit>();

		/// <summary>
		/// Number of Project Commit count
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int CommitCount {
			get {
				return _ProjectCommits.Count;
			}
		}

		/// <summary>
		/// Item at given position in Project Commit
		/// </summary>
		/// <param name="Index">Commit index</param>
		/// <returns>AGProjectCommit</returns>
		public AGProjectCommit CommitItem(int Index) {
			// 1-based, like the other positional accessors.
			if (Index >= 1 && Index <= CommitCount) {
				return _ProjectCommits.ElementAt(Index - 1);
			} else {
				return null;
			}
		}
		// COMMIT LIST

		/// <summary>
		/// Code base
		/// </summary>
		[XmlIgnore]
		[System.Runtime.InteropServices.ComVisible(false)]
		public AGPCodeBase CodeBase = new AGPCodeBase();

		/// <summary>
		/// Project keywords
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public AGPKeyword Keyword = new AGPKeyword();

		/// <summary>
		/// Gen cache
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal AGPCache GenCache = null;

		/// <summary>
		/// Gen cache extension
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal string GenCacheExt = "js";

		/// <summary>
		/// File cache
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal AGPFileCache FileCache = new AGPFileCache();

		/// <summary>
		/// Project settings
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		internal AGPSettings Settings = new AGPSettings();

		/// <summary>
		/// AGPProject default constructor
		/// </summary>
		public AGPProject() {
			// These setters mark the project dirty, so a new project starts flagged. XmlSerializer
			// also runs this constructor before reading attributes, so ProjID, Product and Version
			// receive fresh values that the file overwrites only where the attribute is present.
			ProjID = AGPVars.STATUS.GetGUID();
			Product = AGPVars.ProductName;
			Version = AGPVars.ProductFullVersion;
			// Properties is passed by ref, so Settings.Load may replace the list instance rather
			// than only fill it.
			Settings.Load(ref Properties);
			string sKeywordFile = common.LoadRegDefault("Keyword");
			Keyword.Load(sKeywordFile);
		}

		/// <summary>
		/// Object property
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public class AGProperty {
			public string Id;
			public string Type;
			/// <summary>
			/// Typed as object, so after a JSON round trip through Properties_Serialized, numbers
			/// come back as Json.NET types such as long, and nested objects as JObject.
			/// </summary>
			public object Value;
		}
	}
}
