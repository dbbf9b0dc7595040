/*
 * Shared static helpers for the generator. GetInfo reads the current culture's ANSI code page into
 * AGPVars and maps it to a charset name. Other helpers turn identifiers into spaced captions and
 * convert values between type names and typed objects. Setting paths are resolved in order: a Git
 * checkout folder named in the registry, then the registry value itself, then the install folder,
 * with LoadRegValue and SaveRegValue reaching HKLM or HKCU under the reg_Section_* paths. Table
 * and field renames and deletions are pushed into every extension of AGPVars.PROJ, and ADO field
 * type codes are mapped to type names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace DORLERO
{
	internal static class common
	{
		/// <summary>
		/// LoadRegValue and SaveRegValue compare the class case-insensitively with "hklm"; any
		/// other value, reg_HKCU included, selects the current-user hive.
		/// </summary>
		public const string reg_HKLM = "HKLM";
		public const string reg_HKCU = "HKCU";

//getInfo:
		internal static void GetInfo()
		{
			// Sets both AGPVars.CodePage and AGPVars.CharSet from the current culture; for
			// example, a culture whose ANSI code page is 1251 leads getCharSet to return
			// "iso-8859-5".
			CultureInfo cultureInfo = CultureInfo.CurrentCulture;
			AGPVars.CodePage = cultureInfo.TextInfo.ANSICodePage;
			AGPVars.CharSet = getCharSet(AGPVars.CodePage);
		}

//getCharSet:
		private static string getCharSet(int cp)
		{
			// Many code pages collapse onto one charset name. Code pages without a case, and the
			// Indic ones listed below, give an empty string, so callers of AGPVars.CharSet must
			// handle "".
			switch (cp)
			{
				case 29001: 
					return "iso-8859-1"; //Western European (Mac)
				case 20106: 
					return "iso-8859-1"; //Ger
				case 20277: 
					return "iso-8859-1"; //Ger
				case 1142: 
					return "iso-8859-1"; //Ger
				case 20278: 
					return "iso-8859-1"; //Spa
				case 1143: 
					return "iso-8859-1"; //Spa
				case 1147: 
					return "iso-8859-1"; //Fra
				case 20273: 
					return "iso-8859-1"; //Ger
				case 1141: 
					return "iso-8859-1"; //Ger
				case 20871: 
					return "iso-8859-1"; //Ita
				case 1149: 
					return "iso-8859-1"; //Ice
				case 1148: 
					return "iso-8859-1"; //Bel
				case 20280: 
					return "iso-8859-1"; //Ita
				case 1144: 
					return "iso-8859-1"; //Ita
				case 20284: 
					return "iso-8859-1"; //Spa
				case 1145: 
					return "iso-8859-1"; //Spa
				case 20285: 
					return "iso-8859-1"; //Fra
				case 1146: 
					return "iso-8859-1"; //Fra
				case 37: 
					return "iso-8859-1"; //USA/Canada
				case 1140: 
					return "iso-8859-1"; //USA/Canada
				case 861: 
					return "iso-8859-1"; //Ice
				case 10079: 
					return "iso-8859-1"; //Ice
				case 20108: 
					return "iso-8859-1"; //Nor/Den
				case 437: 
					return "iso-8859-1"; //USA
				case 20107: 
					return "iso-8859-1"; //Nor/Den
				case 20127: 
					return "iso-8859-1"; //US-ASCII
				case 850: 
					return "iso-8859-1"; //West Europ
				case 20105: 
					return "iso-8859-1"; //Fra
				case 28591: 
					return "iso-8859-1"; //Western European
				case 10000: 
					return "iso-8859-1"; //Western (Mac)
				case 1252: 
					return "iso-8859-1"; //Western European
				case 852: 
					return "iso-8859-2"; //Eastern European
				case 28592: 
					return "iso-8859-2"; //Eastern European
				case 10029: 
					return "iso-8859-2"; //Eastern European (Mac)
				case 1250: 
					return "iso-8859-2"; //Eastern European
				case 870: 
					return "iso-8859-2"; //East-Latin
				case 28593: 
					return "iso-8859-3"; //Turkish/Esperanto
				case 775: 
					return "iso-8859-4"; //Baltic
				case 28594: 
					return "iso-8859-4"; //North European
				case 1257: 
					return "iso-8859-4"; //Baltic
				case 866: 
					return "iso-8859-5"; //Russian
				case 28595: 
					return "iso-8859-5"; //Cyrillic
				case 20866: 
					return "iso-8859-5"; //Russian
				case 21866: 
					return "iso-8859-5"; //Ukrainian
				case 10007: 
					return "iso-8859-5"; //Cyrillic (Mac)
				case 1251: 
					return "iso-8859-5"; //Cyrillic
				case 20880: 
					return "iso-8859-5"; //Cyrillic
				case 21025: 
					return "iso-8859-5"; //Cyrillic
				case 1026: 
					return "iso-8859-5"; //Cyrillic
				case 708: 
					return "iso-8859-6"; //Arabic
				case 720: 
					return "iso-8859-6"; //Arabic DOS
				case 28596: 
					return "iso-8859-6"; //Arabic
				case 10004: 
					return "iso-8859-6"; //Arabic (Mac)
				case 1256: 
					return "iso-8859-6"; //Arabic
				case 20420: 
					return "iso-8859-6"; //Arabic
				case 737: 
					return "iso-8859-7"; //Greek
				case 28597: 
					return "iso-8859-7"; //Greek
				case 10006: 
					return "iso-8859-7"; //Greek (Mac)
				case 1253: 
					return "iso-8859-7"; //Greek
				case 869: 
					return "iso-8859-7"; //Greek
				case 875: 
					return "iso-8859-7"; //Greek
				case 20423: 
					return "iso-8859-7"; //Greek
				case 862: 
					return "iso-8859-8"; //Hebrew
				case 38598: 
					return "iso-8859-8"; //Hebrew
				case 28598: 
					return "iso-8859-8"; //Hebrew
				case 10005: 
					return "iso-8859-8"; //Hebrew (Mac)
				case 1255: 
					return "iso-8859-8"; //Hebrew
				case 20424: 
					return "iso-8859-8"; //Hebrew
				case 20905: 
					return "iso-8859-9"; //Turkish
				case 857: 
					return "iso-8859-9"; //Turkish
				case 28599: 
					return "iso-8859-9"; //Turkish
				case 10081: 
					return "iso-8859-9"; //Turkish (Mac)
				case 1254: 
					return "iso-8859-9"; //Turkish
				case 28605: 
					return "iso-8859-15"; //Latin 9
				case 51936: 
					return "gb2312"; //Simplified Chinese
				case 936: 
					return "gb2312"; //Simplified Chinese
				case 52936: 
					return "gb2312"; //Simplified Chinese
				case 10008: 
					return "gb2312"; //Chinese Simplified
				case 50935: 
					return "gb2312"; //Chinese Traditional
				case 950: 
					return "big5"; //Traditional Chinese
				case 20000: 
					return "big5"; //Taiwan (Big5)
				case 20002: 
					return "big5"; //Taiwan Big5
				case 10002: 
					return "big5"; //Chinese Traditional
				case 50937: 
					return "big5"; //Chinese Traditional
				case 50930: 
					return "shift_jis"; //Japanese
				case 20290: 
					return "shift_jis"; //Japanese
				case 50931: 
					return "shift_jis"; //Japanese
				case 51932: 
					return "shift_jis"; //Japanese (Shift-JIS)
				case 50220: 
					return "shift_jis"; //Japanese (ISO)
				case 50222: 
					return "shift_jis"; //Japanese (ISO)
				case 50221: 
					return "shift_jis"; //Japanese (JIS)
				case 10001: 
					return "shift_jis"; //Japanese (Mac)  
				case 932: 
					return "shift_jis"; //Japanese (Shift-JIS)
				case 50939: 
					return "shift_jis"; //Japanese (Extended)
				case 50933: 
					return "euc-kr"; //Korean
				case 20833: 
					return "euc-kr"; //Korean
				case 949: 
					return "euc-kr"; //Korean Hangul
				case 51949: 
					return "euc-kr"; //Korean
				case 50225: 
					return "euc-kr"; //Korean Hangul
				case 1361: 
					return "euc-kr"; //Korean (Johab)
				case 10003: 
					return "euc-kr"; //Korean (Johab)
				case 20838: 
					return "windows-874"; //Thai (DOS)
				case 874: 
					return "windows-874"; //Thai (Windows)
				case 1258: 
					return "windows-1258"; //Vietnamese
				case 1200: 
					return "utf-16"; //Unicode
				case 1201: 
					return "utf-16"; //Unicode (Big-Endian)
				case 65000: 
					return "utf-7"; //Unicode (UTF-7)
				case 65001: 
					return "utf-8"; //Unicode (UTF-8)
				// These code pages are listed explicitly but return the same empty string as the
				// default case.
				case 57006: 
					return String.Empty; //Tamil
				case 57003: 
					return String.Empty; //Tamil
				case 57002: 
					return String.Empty; //Tamil
				case 57010: 
					return String.Empty; //Gurmukhi
				case 57008: 
					return String.Empty; //Hindi
				case 57009: 
					return String.Empty; //Gujarati
				case 57007: 
					return String.Empty; //Bengali
				case 57011: 
					return String.Empty; //Oriya
				case 57004: 
					return String.Empty; //Telugu
				case 57005: 
					return String.Empty; //Kannada
				default: 
					return String.Empty;
			}
		}

		/// <summary>
		/// Builds a display caption: trims, turns hyphens and underscores into spaces, collapses
		/// space runs, then splits each word at case changes with GetWords. Example:
		/// "order_dateTime" becomes "order dateTime", the words "order" and "dateTime" are
		/// processed separately, and the result is "order date Time". A null argument throws at
		/// Trim.
		/// </summary>
		internal static string caption(string str)
		{
			string caption = str.Trim();		//Remove spaces
			caption = caption.Replace("-", " ").Replace("_", " ");
			// A loop is needed because one Replace pass only halves a run: four spaces become two,
			// which the next pass turns into one.
			while (caption.IndexOf("  ") >= 0) {
				caption = caption.Replace("  ", " "); //Remove extra spaces between words
			}
			// An input that is empty after trimming splits into one empty word, so the method
			// returns "".
			string[] words = caption.Split(' ');
			for (int cw = 0; cw <= words.GetUpperBound(0); cw++)
			{
				words[cw] = GetWords(words[cw]);
			}
			//Camel Word
			return string.Join(" ", words);
		}

		//Get words from camel word
		private static string GetWords(string str)
		{
			// ltr is the set of characters that can start a new word: uppercase ASCII letters,
			// digits and opening brackets. A space is inserted only when one of them follows a
			// character outside the set, so runs such as "ID" or "123" stay together.
			string ltr = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789<([{";
			string ch;
			StringBuilder word = new StringBuilder();
			string bf = "";
			for (int i = 1; i <= str.Length; i++)
			{
				// Because i never exceeds str.Length, Math.Min always yields 1 and exactly one
				// character is taken per step.
				ch = str.Substring(i - 1, Math.Min(1, str.Length - (i - 1)));
				if (ltr.IndexOf(ch) >= 0)
				{
					// bf starts empty, so a leading capital gets no space. Trace of "OrderID": "O"
					// sets s, "rder" set l, "I" follows l and gets a space, "D" follows s and does
					// not, giving "Order ID".
					if (bf == "l")
					{		//Last
						word.Append(" ");
					}
					bf = "s";		//Small
				}
				else
				{
					bf = "l";		//Large
				}
				word.Append(ch);
			}
			return word.ToString();
		}

		//Proper path name
		internal static string ProperPathName(string str)
		{
			// Slashes and spaces are dropped, not replaced: "My Folder/Sub" becomes "MyFolderSub".
			return str.Replace("/", "").Replace(" ", "");
		}

		//Force a folder to be created when not existed
        internal static void ForceFolder(string sFolderName)
        {
			//Catch Err
			if (Directory.Exists(sFolderName))
				return;

			// If creation fails, the status display is closed before the exception is thrown on to
			// the caller.
			try
			{
				Directory.CreateDirectory(sFolderName);
			}
			catch (Exception ex)
			{
                AGPVars.STATUS.CloseStatus();
				throw ex;
			}
		}

		//Get Percentage
		internal static int GetPercent(int cnt, int cnt_all)
		{
			// Clamps inputs: a zero total is treated as 1 and a count above the total is capped at
			// it, so 5 of 0 gives 100. Convert.ToInt32 on a decimal rounds half to even, so 1 of 8
			// (12.5) gives 12 and 1 of 3 gives 33.
			int cn = cnt;
			int ca = cnt_all;
			if (ca == 0) ca = 1;
			if (cn > ca) cn = ca;
			return Convert.ToInt32(((decimal)cn / (decimal)ca) * (decimal)100);
		}
		
		//Convert datetime
		internal static string ConvertDateTime(DateTime dt)
		{
			// Uses the current culture's default date and time format.
			return dt.ToString();
		}
		
		//Zero Pad
		internal static string ZeroPad(int m, int t)
		{
			// Left-pads with zeros to width t and leaves longer numbers unchanged: (7, 3) gives
			// "007" and (1234, 3) gives "1234".
			return (m.ToString().Length >= t ? m.ToString() : (new string('0', t - m.ToString().Length) + m.ToString()));
		}
		
		/// <summary>
		/// Sorts CRLF-separated lines with Array.Sort's default culture-aware string comparison.
		/// Null or empty input is returned as is. Lines separated only by LF stay in one entry.
		/// </summary>
		internal static string	SortKey(string sKey)
		{
			if (String.IsNullOrEmpty(sKey))
			{
				return sKey;
			}
			else
			{
				string[] arrKeys = sKey.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				Array.Sort(arrKeys);
				return string.Join("\r\n", arrKeys);
			}
		}

		/// <summary>
		/// True whenever GitPath under the general settings section is non-empty; whether the
		/// folder exists is not checked here.
		/// </summary>
		internal static bool UseGitSource()
		{
			string sGitPath = GetGitPath();
			return !String.IsNullOrEmpty(sGitPath);
		}

		internal static string GetGitPath()
		{
			return LoadRegValue(reg_HKCU, reg_Section_Settings_General, "GitPath");
		}

		internal static string GetInstallPath()
		{
			return LoadRegValue(reg_HKCU, reg_Section_Settings_General, "InstallPath");
		}

		/// <summary>
		/// Resolves a setting in three steps. First, the item under the Git path is used if
		/// LoadPathName finds it there. Otherwise the registry value of the same name is used; a
		/// non-empty value is returned without checking that it exists. Only if that value is empty
		/// is the item looked up under InstallPath. Example: for "ConfigFile" with GitPath set and
		/// src\settings.xml present there, the Git copy wins even when the registry holds another
		/// path.
		/// </summary>
		internal static string LoadRegDefault(string sName)
		{
			// Get the setting from Git registry key
			string sRegVal = String.Empty, sSrcPath = String.Empty;
			string sGitPath = GetGitPath();
			if (!String.IsNullOrEmpty(sGitPath))
			{
				sRegVal = LoadPathName(sGitPath, sName);
				if (!String.IsNullOrEmpty(sRegVal))
					return sRegVal;
			}

			// Get the setting from EWP registry key
			sRegVal = LoadRegValue(reg_HKCU, reg_Section_Settings_General, sName);
			if (String.IsNullOrEmpty(sRegVal))
			{
				// Get the setting from EWP install directory itself
				sSrcPath = LoadRegValue(reg_HKCU, reg_Section_Settings_General, "InstallPath");
				if (!String.IsNullOrEmpty(sSrcPath))
				{
					sRegVal = LoadPathName(sSrcPath, sName);
					if (!String.IsNullOrEmpty(sRegVal))
						return sRegVal;
				}
			}
			// An empty string here means none of the three sources yielded a value.
			return sRegVal;
		}

		/// <summary>
		/// Maps a setting name, compared case-insensitively, to a fixed relative file or folder
		/// under sPath. The path is returned only if that file or folder exists. Unknown names
		/// return "". Note that "extensionfolder2" resolves to the src folder.
		/// </summary>
		internal static string LoadPathName(string sPath, string sName)
		{
			string sRet = "";
			switch (sName.ToLowerInvariant())
			{
				case "platformfile":
					sRet = CombinePath(sPath, "src\\platforms.xml");
					if (!File.Exists(sRet))
						sRet = String.Empty;
					break;
				case "configfile":
					sRet = CombinePath(sPath, "src\\settings.xml");
					if (!File.Exists(sRet))
						sRet = String.Empty;
					break;
				case "codebase":
					sRet = CombinePath(sPath, "src\\phpcodebase.xml");
					if (!File.Exists(sRet))
						sRet = String.Empty;
					break;
				case "keyword":
					sRet = CombinePath(sPath, "src\\keyword.xml");
					if (!File.Exists(sRet))
						sRet = String.Empty;
					break;
				case "languagefolder":
					sRet = CombinePath(sPath, "languages");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "localefolder":
					sRet = CombinePath(sPath, "locales");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "themefolder":
					sRet = CombinePath(sPath, "themes");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "customviewtagsfolder":
					sRet = CombinePath(sPath, "customviewtags");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "customedittagsfolder":
					sRet = CombinePath(sPath, "customedittags");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "extensionfolder":
					sRet = CombinePath(sPath, "extensions");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "extensionfolder2":
					sRet = CombinePath(sPath, "src");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "template":
					sRet = CombinePath(sPath, "template");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "syscode":
					sRet = CombinePath(sPath, "syscode");
					if (!Directory.Exists(sRet))
						sRet = String.Empty;
					break;
				case "usercode":
					sRet = CombinePath(sPath, "src\\usercode.js");
					if (!File.Exists(sRet))
						sRet = String.Empty;
					break;
			}
			return sRet;
		}

		/// <summary>
		/// Opens the section read-only. A missing section or value name yields "". Any exception is
		/// swallowed, returns "", and is recorded in AGPVars.PROJ.ProjErr when a project is loaded.
		/// </summary>
		internal static string LoadRegValue(string sClass, string sSection, string sKey)
		{
			try
			{
				RegistryKey rKey = null;
				if (sClass.ToLowerInvariant() == "hklm")
					rKey = Registry.LocalMachine;
				else
					rKey = Registry.CurrentUser;
				rKey = rKey.OpenSubKey(sSection);
				if (rKey == null)
					return String.Empty;
				// The String.Empty default covers a missing value name. Non-string data such as a
				// DWORD is returned through ToString, so 1 becomes "1".
				object retObj = rKey.GetValue(sKey, String.Empty);
				rKey.Close();
				return (retObj != null ? retObj.ToString() : String.Empty);
			}
			catch (System.Exception e)
			{
				if (AGPVars.PROJ != null)
					AGPVars.PROJ.ProjErr = "Load registry " + sClass + "\\" + sSection + "\\" + sKey + " error: " + e.Message;
				return String.Empty;
			}
		}

		/// <summary>
		/// Opens the section writable without creating it. When the section is missing, the failure
		/// ends in the catch and only sets ProjErr, if a project is loaded.
		/// </summary>
		internal static void SaveRegValue(string sClass, string sSection, string sKey, RegistryValueKind type, object val)
		{
			try
			{
				RegistryKey rKey = null;
				if (sClass.ToLowerInvariant() == "hklm")
					rKey = Registry.LocalMachine;
				else
					rKey = Registry.CurrentUser;
				rKey = rKey.OpenSubKey(sSection, true);
				object value = val;
				// A bool written as a string is stored as "True" or "False", which
				// ConvertToBoolean reads back correctly because it lowercases.
				if (type == RegistryValueKind.String && (val is bool))
					value = ((bool)val ? "True" : "False");
				rKey.SetValue(sKey, value, type);
				rKey.Close();
			}
			catch (System.Exception e)
			{
				if (AGPVars.PROJ != null)
					AGPVars.PROJ.ProjErr = "Save registry " + sClass + "\\" + sSection + "\\" + sKey + " error: " + e.Message;
			}
		}

		//Convert data type to data type name
		internal static string cType(string t)
		{
			// Normalizes a type name to its canonical casing; unknown names fall back to "String".
			// A null argument throws at ToLowerInvariant.
			switch (t.ToLowerInvariant())
			{
				case "boolean":
					return "Boolean";
				case "integer":
					return "Integer";
				case "long":
					return "Long";
				case "single":
					return "Single";
				case "double":
					return "Double";
				case "string":
					return "String";
				default:
					return "String";
			}
		}

		//Convert data and type in collection to regular data
		internal static object ConvertData(object v, string t)
		{
			// Unlike cData, booleans come back as the strings "1" or "0", and null becomes a
			// default per type ("0", 0 or ""). A failed conversion returns the input unchanged:
			// ConvertData("true", "boolean") gives "1", while "yes" or even "1" make
			// Convert.ToBoolean throw and are returned as given.
			try
			{
				switch (t.ToLowerInvariant())
				{
					case "boolean": 
						if (v == null) return "0";
						return Convert.ToBoolean(v) ? "1" : "0";
					case "integer": 
						return (v == null) ? 0 : Convert.ToInt32(v);
					case "long": 
						return (v == null) ? (object)0 : Convert.ToInt64(v);
					case "single": 
						return (v == null) ? (object)0 : Convert.ToSingle(v);
					case "double": 
						return (v == null) ? (object)0 : Convert.ToDouble(v);
					case "string": 
						return (v == null) ? String.Empty : Convert.ToString(v);
					default: 
						return v;
				}
			}
			catch (System.Exception)
			{
				return v;
			}
		}
		
		//Get .NET type name
		internal static string getTypeName(string fullname)
		{
            // Maps .NET full type names to the names cType and cData understand. Int16 and Int32
            // both become "Integer"; other types give "".
            switch (fullname.ToLowerInvariant())
			{
				case "system.boolean": 
					return "Boolean";
				case "system.int16": 
					return "Integer";
				case "system.int32": 
					return "Integer";
				case "system.int64": 
					return "Long";
				case "system.single": 
					return "Single";
				case "system.double": 
					return "Double";
				case "system.string": 
					return "String";
				default: 
					return "";
			}
		}
		
		//Convert data and type in collection to regular data
		internal static object cData(object v, string t)
		{
			try
			{
				// Typed conversion in which any failure returns v unchanged, so callers casting
				// the result may receive the original object. Boolean strings go through
				// ConvertToBoolean, so only "true" or "1" in any case count as true. Strings lose
				// enclosing quotes through NoQuote: "'abc'" becomes "abc".
				switch (t.ToLowerInvariant())
				{
					case "boolean": 
						if (v is string)
							return ConvertToBoolean((string)v);
						return Convert.ToBoolean(v);
					case "integer": 
						return Convert.ToInt32(v);
					case "long": 
						return Convert.ToInt64(v);
					case "single": 
						return Convert.ToSingle(v);
					case "double": 
						return Convert.ToDouble(v);
					case "string": 
						return NoQuote(Convert.ToString(v));
					default: 
						return v;
				}
			}
			catch (System.Exception)
			{
				return v;
			}
		}

		//Convert data and type in collection to regular data, no convert for type is string
		internal static object cData2(object v, string t)
		{
			try
			{
				// Like cData, except booleans become the strings "1" or "0" and strings pass
				// through untouched via the default case, keeping their quotes.
				switch (t.ToLowerInvariant())
				{
					case "boolean": 
						if (v is string)
							return ConvertToBoolean((string)v) ? "1" : "0";
						return Convert.ToBoolean(v) ? "1" : "0";
					case "integer": 
						return Convert.ToInt32(v);
					case "long": 
						return Convert.ToInt64(v);
					case "single": 
						return Convert.ToSingle(v);
					case "double": 
						return Convert.ToDouble(v);
					default: 
						return v;
				}
			}
			catch (System.Exception)
			{
				return v;
			}
		}

		internal static string NoQuote(string str)
		{
			// Repeatedly strips one matching pair of outer double or single quotes and trims
			// again. Example: the text "'a b'" wrapped in double quotes becomes 'a b', then a b. A
			// single quote character on its own is kept because of the length check, and
			// mismatched ends stop the loop.
			string tmp = str.Trim();
			bool bOk = false;
			while (!bOk)
			{
				bOk = true;
				if (tmp.Length > 1) {
					if (tmp.StartsWith("\"") && tmp.EndsWith("\"") || tmp.StartsWith("'") && tmp.EndsWith("'")) {
						tmp =  tmp.Substring(1, tmp.Length - 2).Trim();
						bOk = false;
					}
				}
			}
			return tmp;
		}
		internal static string GetMD5Hash(string sValue)
		{
			// Create a new instance of the MD5 object.
			MD5 md5Hasher = MD5.Create();
			// Convert the input string to a byte array and compute the hash.
			byte[] data = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(sValue));
			// ASCII encoding turns any non-ASCII character into "?" before hashing, so distinct
			// non-ASCII strings can hash alike. The result is 32 lowercase hex digits.
			StringBuilder sBuilder = new StringBuilder();
			// Loop through each byte of the hashed data 
			//  and format each one as a hexadecimal string.
			for (int i = 0; i < data.Length; i++)
				sBuilder.Append(data[i].ToString("x2"));
			// Return the hexadecimal string.
			return sBuilder.ToString();
		}

		//Get file path
		internal static string GetFilePath(string sPath)
		{
			return Path.GetDirectoryName(sPath);
		}

		//Get filename
		internal static string GetFileName(string sPath)
        {
			return Path.GetFileName(sPath);
		}

		//Get filename without extension
		internal static string GetFileNameWithoutExtension(string sPath)
		{
			return Path.GetFileNameWithoutExtension(sPath);
		}

		//Get file extension
		internal static string GetFileExtension(string sPath)
		{
			// Drops the leading dot: "a.txt" gives "txt"; a path without an extension gives "".
			string sRet = Path.GetExtension(sPath);
			if (sRet.StartsWith("."))
				sRet = sRet.Substring(1);
			return sRet;
		}

		//Get current template folder
		internal static string GetCurrentTemplateFolder(string ExtensionName)
		{
			// With an extension name, the template lives under AGPVars.ExtensionRootFolder;
			// otherwise it is AGPVars.TemplateFolder. Either way GetTemplateRoot finds the folder
			// holding control.xml.
			if (!String.IsNullOrEmpty(ExtensionName))
				return GetTemplateRoot(CombinePath(AGPVars.ExtensionRootFolder, ExtensionName));
			else
				return GetTemplateRoot(AGPVars.TemplateFolder);
		}
		internal static string GetTemplateRoot(string TemplateFolder)
		{
			// Descends while control.xml is missing, but only through a folder that has exactly
			// one subfolder. Zero or several subfolders, or a missing start folder, give "".
			// Example: if T lacks control.xml and its only subfolder T\x has it, T\x is returned.
			string ctl = "";
			string fld = TemplateFolder;
			if (Directory.Exists(fld))
			{
				ctl = CombinePath(fld, "control.xml");
				while (!File.Exists(ctl))
    				{
					var fl = Directory.GetDirectories(fld);
					if (fl.Length == 1) {
						fld = fl[0];
					} else {
						fld = string.Empty;
						break;
					}
					ctl = CombinePath(fld, "control.xml");
				}
			}
			else
			{
				fld = string.Empty;
			}
			return fld;
		}

		//Combine path
		internal static string CombinePath(string path1, string path2)
		{
			// Path.Combine returns path2 unchanged when path2 is rooted.
			return Path.Combine(path1, path2);
		}

		//Include trailing delimiter to string
		internal static string IncludeTrailingDelimiter(string sFolder)
		{
			// Converts forward slashes to backslashes and appends one trailing backslash, so "a/b"
			// becomes a\b\. Input that is empty or only whitespace returns "".
			string ret = sFolder.Trim();
			if (!String.IsNullOrEmpty(ret))
			{
				ret = ret.Replace("/", "\\");
				if (!ret.EndsWith("\\")) ret += "\\";
			}
			return ret;
		}

		//Get node attribute by name
		internal static string GetNodeAtt(XmlNode node, string Name)
		{
			// The attribute name is matched case-sensitively; a null node or a missing attribute
			// gives "".
			if (node != null)
			{
				XmlNode attNode = node.Attributes.GetNamedItem(Name);
				if (attNode != null)
					return attNode.Value;
			}
			return String.Empty;
		}

		//Load node condition
		internal static string LoadNodeCondition(XmlNode node)
		{
			if (node != null)
			{
				// Unlike GetNodeAtt, this matches "cond" case-insensitively and returns the first
				// such attribute.
				foreach (XmlAttribute attr in node.Attributes)
				{
					if (attr.Name.ToLowerInvariant() == "cond") return attr.Value;
				}
			}
			return String.Empty;
		}

		//Modify tables in extensions
		internal static void RenameTableInExtensions(string sOldName, string sNewName)
		{
			// Requires AGPVars.PROJ to be set. Each extension's own table list is updated only
			// where it already has the old name.
			foreach (AGPExtension ext in AGPVars.PROJ._Extensions)
			{
				if (ext.PROJ.DB.TableExist(sOldName))
					ext.PROJ.DB.ChangeTable(sOldName, sNewName);
			}
		}
		internal static void RemoveTableFromExtensions(string sTableName)
		{
			foreach (AGPExtension ext in AGPVars.PROJ._Extensions)
			{
				if (ext.PROJ.DB.TableExist(sTableName))
					ext.PROJ.DB.DeleteTable(sTableName);
			}
		}

		//Modify fields in extensions
		internal static void RenameFieldInExtensions(string sTableName, string sOldName, string sNewName)
		{
			foreach (AGPExtension ext in AGPVars.PROJ._Extensions)
			{
				// Extensions without the table are skipped; the field is renamed only where it
				// exists in that extension's copy.
				AGPExtTable ext_table = ext.PROJ.DB.TableItem(sTableName);
				if (ext_table != null)
				{
					if (ext_table.FieldExist(sOldName))
						ext_table.ChangeField(sOldName, sNewName);
				}
			}
		}
		internal static void RemoveFieldFromExtensions(string sTableName, string sFieldName)
		{
			foreach (AGPExtension ext in AGPVars.PROJ._Extensions)
			{
				AGPExtTable ext_table = ext.PROJ.DB.TableItem(sTableName);
				if (ext_table != null)
				{
					if (ext_table.FieldExist(sFieldName))
						ext_table.DeleteField(sFieldName);
				}
			}
		}

		//Custom Scripting
		internal static void RemoveTableFromCustomScripts(string sTableName)
		{
			// Matching scripts are collected into a separate list by FindAll before deletion, so
			// DeleteScript does not change the collection being enumerated. The table name match
			// is exact and case-sensitive.
			List<AGPCustomScript> scripts = AGPVars.PROJ.CustomScripts.FindAll(s => (s.ScriptCodeType == "Table" && s.ScriptL1Key == sTableName));
			foreach (AGPCustomScript s in scripts)
				AGPVars.PROJ.DeleteScript(s.ScriptType, s.ScriptCodeType, s.ScriptName, s.ScriptCtrlID, s.ScriptL1Key, s.ScriptL2Key);
		}

		//Load file content
		internal static string LoadFile(string FilePath)
		{
			string sContent;
			// Decodes as UTF-8 unless the file starts with a byte-order mark for another Unicode
			// encoding, which StreamReader detects by default.
			using (StreamReader sr = new StreamReader(FilePath, Encoding.UTF8))
			{
				sContent = sr.ReadToEnd();
			}
			return sContent;
		}
		
		// Changing field type to text
		internal static string GetFldTypeName(int iFldType, int iPrecision)
		{
            // Typeset type
            switch (iFldType)
            {
                case 20: // adBigInt
                    return "BIGINT";
                case 11: // adBoolean
                    return "BOOLEAN";
                case 6: // adCurrency
                    return "CURRENCY";
                case 14: // adDecimal
                    return "DECIMAL";
                case 5: // adDouble
                    return "DOUBLE";
                case 3: // adInteger
                    return "INTEGER";
                case 131: // adNumeric
                    return "NUMERIC";
                case 4: // adSingle
                    return "SINGLE";
                case 2: // adSmallInt
                    return "SMALLINT";
                case 16: // adTinyInt
                    return "TINYINT";
                case 21: // adUnsignedBigInt
                    return "UNSIGNEDBIGINT";
                case 19: // adUnsignedInt
                    return "UNSIGNEDINT";
                case 18: // adUnsignedSmallInt
                    return "UNSIGNEDSMALLINT";
                case 17: // adUnsignedTinyInt
                    return "UNSIGNEDTINYINT";
                case 139: // adVarNumeric
                    return "VARNUMERIC";
                case 8: // adBSTR
                    return "BSTR";
                case 129: // adChar
                    return "CHAR";
                case 7: // adDate
                    return "DATE";
                case 133: // adDBDate
                    return "DATE";
                case 134: // adDBTime
                    return "TIME";
                case 135: // adDBTimeStamp
                    // Precision selects the name: 16 gives SMALLDATETIME, 23 gives DATETIME, 27
                    // gives DATETIME2, and any other value gives TIMESTAMP.
                    if (iPrecision == 16)
                        return "SMALLDATETIME";
                    else if (iPrecision == 23)
                        return "DATETIME";
                    else if (iPrecision == 27)
                        return "DATETIME2";
                    else
                        return "TIMESTAMP";
                case 201: // adLongVarChar
                    return "LONGVARCHAR";
                case 203: // adLongVarWChar
                    return "LONGVARWCHAR";
                case 200: // adVarChar
                    return "VARCHAR";
                case 202: // adVarWChar
                    return "VARWCHAR";
                case 130: // adWChar
                    return "WCHAR";
                case 72: // adGUID
                    return "GUID";
                case 205: // adLongVarBinary
                    return "LONGVARBINARY";
                case 204: // adVarBinary
                    return "VARBINARY";
                // adVariant is reported as XML, not a variant type name.
                case 141: // adVariant
                    return "XML";
                case 145: // SQLTIME
                    return "TIME";
                case 146: // SQLTIMESTAMPOFFSET
                    return "DATETIMEOFFSET";
                default:
                    return String.Empty;
            }
		}

		/// <summary>
		/// s holds ";"-separated records of ","-separated fields. The third field is parsed with
		/// Double.Parse in the current culture, truncated to an int, and masked with 8, so only
		/// that bit survives: "a,b,13" becomes "a,b,8" and "a,b,5" becomes "a,b,0". Records with
		/// fewer than three fields are unchanged, null s gives "", and a non-numeric third field
		/// throws.
		/// </summary>
		internal static string ReportSecDefault(string s)
		{
			string[] fs = null;
			string[] arrTmp = (s ?? "").Split(new Char[]{';'});
			for (int i = 0; i <= arrTmp.GetUpperBound(0); i++)
			{
				fs = (arrTmp[i] ?? "").Split(new Char[]{','});
				if (fs.GetUpperBound(0) >= 2)
				{
					fs[2] = (Convert.ToInt32(Double.Parse(fs[2])) & 8).ToString();
				}
				arrTmp[i] = string.Join(",", fs);
			}
			return string.Join(";", arrTmp);
		}

		//Convert string to boolean
		internal static bool ConvertToBoolean(string s)
		{
			// Only "true" or "1", in any case and without surrounding spaces, count as true; " 1"
			// is false.
			return (!String.IsNullOrEmpty(s) && (s.ToLowerInvariant() == "true" || s.ToLowerInvariant() == "1"));
		}

		#region Variables
		/// <summary>
		/// Registry subkey paths below HKLM or HKCU. They start empty and must be assigned before
		/// the registry helpers read meaningful keys; reg_Section_Settings_General is the section
		/// holding GitPath, InstallPath and the LoadRegDefault values.
		/// </summary>
		public static string reg_Section_AdvancedFilters = "";
		public static string reg_Section_Settings = "";
		public static string reg_Section_Settings_General = "";
		public static string reg_Section_Settings_Project = "";
		public static string reg_Section_Settings_Database = "";
		public static string reg_Section_Settings_Table = "";
		public static string reg_Section_Settings_Chart = "";
		public static string reg_Section_Settings_Field = "";
		public static string reg_Section_Settings_Trendline = "";
		public static string reg_Section_Extensions = "";
		public static string reg_Section_ODBC = "";
		public static string reg_Section_ODBCINST = "";

		public static string reg_ValueKey = "";

		public static string reg_Value = String.Empty;

		#endregion
		
	}
}
