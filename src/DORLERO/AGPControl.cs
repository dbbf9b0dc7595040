/*
 * Describes one control read from a template's XML node: its identifiers, input and output
 * locations, flags and an ordered list of sessions. Load reads every attribute from the node and
 * then its child session nodes. After that, AddSession, ChangeSession and DeleteSession edit the
 * session list by matching SessValue. Output file, output folder and input folder are kept raw in
 * backing fields, and that raw text is what goes to JSON. For any control type other than setting,
 * the plain properties instead return the text with project and database variables substituted and
 * leading separators removed.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Newtonsoft.Json; // JsonProperty attribute

namespace DORLERO {

	//
	// AGPControl class
	//
	public class AGPControl {

		// properties
		public string CtrlID = string.Empty;
		/// <summary>
		/// Raw text as loaded, which may hold {PROJ.ProjVar} or {DB.DBVar} placeholders;
		/// CtrlOFileJson serialises it under the name CtrlOFile, while the JsonIgnore'd CtrlOFile
		/// resolves it.
		/// </summary>
		private string _CtrlOFile = string.Empty;
		[JsonProperty(PropertyName="CtrlOFile")]
		public string CtrlOFileJson { // For deserializing JSON object, output plain string
			get {
				return _CtrlOFile;
			}
		}
		[JsonIgnore]
		public string CtrlOFile { // For variable value output
			// Example: raw /{PROJ.ProjVar}/list with ProjVar Shop and OutputNameLCase true becomes
			// shop/list. ParseValue substitutes and lowercases only the variable, then
			// RemoveLeadingSeparator drops the slash. The comparison with setting is
			// case-sensitive.
			get {
				// For settings only
				if (CtrlType == "setting")
					return _CtrlOFile;
				// For General/Data
				else
					return RemoveLeadingSeparator(ParseValue(_CtrlOFile, AGPVars.PROJ.OutputNameLCase));
			}
			set {
				// Null is stored as empty, so the getters and ParseValue always receive a string.
				_CtrlOFile = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		public string CtrlType = string.Empty; // general, data
		public string CtrlOExt = string.Empty;
		private string _CtrlOFolder = string.Empty;
		[JsonProperty(PropertyName="CtrlOFolder")]
		public string CtrlOFolderJson { // For deserializing JSON object, output plain string
			get {
				return _CtrlOFolder;
			}
		}
		[JsonIgnore]
		public string CtrlOFolder { // For variable value output
			// Resolved like CtrlOFile, with the same OutputNameLCase switch deciding whether the
			// variables are lowercased.
			get {
				// For settings only
				if (CtrlType == "setting")
					return _CtrlOFolder;
				// For General/Data
				else
					return RemoveLeadingSeparator(ParseValue(_CtrlOFolder, AGPVars.PROJ.OutputNameLCase));
			}
			set {
				_CtrlOFolder = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		public string CtrlOFolderID = string.Empty;
		public string CtrlIFiles = string.Empty;
		private string _CtrlIFolder = string.Empty;
		[JsonProperty(PropertyName="CtrlIFolder")]
		public string CtrlIFolderJson { // For deserializing JSON object, output plain string
			get {
				return _CtrlIFolder;
			}
		}
		[JsonIgnore]
		public string CtrlIFolder { // For variable value output
			// Unlike the output properties, input folder variables are never lowercased.
			get {
				// For settings only
				if (CtrlType == "setting")
					return _CtrlIFolder;
				// For General/Data
				else
					return RemoveLeadingSeparator(ParseValue(_CtrlIFolder, false));
			}
			set {
				_CtrlIFolder = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		public string CtrlCond = string.Empty;
		public string CtrlTagExt = string.Empty;
		public string CtrlParm = string.Empty;
		public bool CtrlSpace = true;
		public bool CtrlGen = false;
		public string CtrlExt = string.Empty;
		public string CtrlAction = string.Empty;
		public bool CtrlOverwrite = true;
		public string CtrlRemark = string.Empty;
		public bool CtrlHasHeaderFooter {
			get {
				// True when any session is an include of header or footer, comparing both type and
				// value without regard to case; it is recomputed from SessionList on each read.
				foreach (AGPSession agsess in SessionList) {
					if (agsess.SessType.ToLowerInvariant() == "include" && (agsess.SessValue.ToLowerInvariant() == "header" || agsess.SessValue.ToLowerInvariant() == "footer"))
						return true;
				}
				return false;
			}
		}
		public bool CtrlSkipHeaderFooter = false;
		internal List<AGPSession> SessionList = new List<AGPSession>();

		//
		// Get attributes from node
		//
		internal void Load(XmlNode node)
		{
			CtrlID = common.GetNodeAtt(node, "id");
			CtrlType = common.GetNodeAtt(node, "type");
			CtrlIFiles = common.GetNodeAtt(node, "ifiles");
			// ProperFolder turns /src/app into src\app\ with backslashes before the setter stores
			// it, and the getter later strips any leading separator again.
			CtrlIFolder = ProperFolder(common.GetNodeAtt(node, "ifolder"));
			CtrlOFile = common.GetNodeAtt(node, "ofile");
			CtrlOExt = common.GetNodeAtt(node, "oext");
			CtrlOFolder = common.GetNodeAtt(node, "ofolder");
			CtrlOFolderID = common.GetNodeAtt(node, "ofolderid");
			CtrlCond = common.GetNodeAtt(node, "cond");
			CtrlTagExt = common.GetNodeAtt(node, "tagext");
			CtrlParm = common.GetNodeAtt(node, "parm");
			string s = common.GetNodeAtt(node, "space");
			// Only true, in any case, enables space; any other text leaves it false, whereas
			// overwrite below stays true unless the attribute reads false.
			CtrlSpace = (s.ToLowerInvariant() == "true") ? true : false;
			CtrlExt = common.GetNodeAtt(node, "extension");
			CtrlAction = common.GetNodeAtt(node, "action");
			s = common.GetNodeAtt(node, "overwrite");
			CtrlOverwrite = (s.ToLowerInvariant() == "false") ? false : true;
			CtrlRemark = common.GetNodeAtt(node, "remark");

			// Load Sessions
			LoadSessions(node);
		}

		internal void LoadSessions(XmlNode node)
		{
			// Sessions are appended in document order to the existing list without clearing it, so
			// loading the same node twice repeats them.
			XmlNodeList nodelistSes = node.SelectNodes("session");
			foreach (XmlNode n in nodelistSes)
			{
				AGPSession ses = new AGPSession();
				ses.Load(n);
				SessionList.Add(ses);
			}
		}

		internal int SessionCount {
			get { return SessionList.Count; }
		}

		// add session into pos
		internal bool AddSession(AGPSession session, string loc, string loctype)
		{
			// Defaults to the end, so the session is appended when no SessValue equals loc
			// exactly. Example: values header, body, footer with loc body and loctype after give
			// pos 2, between body and footer; any other loctype gives pos 1, before body.
			var pos = SessionCount;
			for (var i = 0; i < SessionCount; i++) {
				if (SessionList[i].SessValue == loc) {
					pos = i;
					if (loctype == "after")
						pos++;
					break;
				}
			}
			SessionList.Insert(pos, session);
			return true;
		}

		// change session
		internal bool ChangeSession(string sValue, AGPSession session)
		{
			for (var i = 0; i < SessionCount; i++) {
				AGPSession ses = SessionList[i];
				if (ses.SessValue == sValue) {
					// IFile and Cond change only when the new session supplies them, but Ext and
					// Action are always copied, even when empty; only the first session with a
					// matching value is changed.
					if (!string.IsNullOrEmpty(session.SessIFile)) // ifile
						ses.SessIFile = session.SessIFile;
					if (!string.IsNullOrEmpty(session.SessCond)) // cond
						ses.SessCond = session.SessCond;
					ses.SessExt = session.SessExt;
					ses.SessAction = session.SessAction;
					return true;
				}
			}
			return false;
		}

		// rem session
		internal bool DeleteSession(string sValue)
		{
			// Only the first session whose value equals sValue, with case, is removed.
			var pos = -1;
			for (var i = 0; i < SessionCount; i++) {
				if (SessionList[i].SessValue == sValue) {
					pos = i;
					break;
				}
			}
			if (pos >= 0) {
				SessionList.RemoveAt(pos);
				return true;
			} else {
				return false;
			}
		}

		// existent session
		internal bool SessionExist(string sValue)
		{
			AGPSession ses = SessionList.Find(s => s.SessValue == sValue);
			return (ses != null);
		}

		// session item
		internal AGPSession SessionItem(int Index)
		{
			// Index is 1-based, so 0 or anything past SessionCount gives null.
			if (Index < 1 || Index > SessionCount) return null;
			else
				return SessionList.ElementAt(Index - 1);
		}

		// make it proper folder, not super perfect
		private string ProperFolder(string f)
		{
			// Null or empty input comes back as empty; otherwise slashes become backslashes, one
			// leading backslash is dropped and a trailing one is added.
			if (string.IsNullOrEmpty(f)) return f ?? string.Empty;
			string res = f.Replace("/", "\\");
			if (res.StartsWith("\\")) res = res.Substring(1);
			if (!res.EndsWith("\\")) res = res + "\\";
			return res;
		}

		// remove leading / or \
		private string RemoveLeadingSeparator(string v)
		{
			if (string.IsNullOrEmpty(v))
				return v;
			// Loops so that a whole run of separators is removed: //\a/b becomes a/b.
			var r = v;
			// Remove if leading character is / or \
			while (r.Length > 0 && (r.Substring(0, 1) == "/" || r.Substring(0, 1) == "\\"))
				r = r.Substring(1);
			return r;
		}

		// Parse values in output file, output folder
		private string ParseValue(string v, bool lcase = false)
		{
			var res = v;

			// Project variable
			var projvar = AGPVars.PROJ.ProjVar;
			// Lowercasing applies only to the substituted value, never to the rest of the text.
			if (lcase)
				projvar = string.IsNullOrEmpty(projvar) ? string.Empty : projvar.ToLowerInvariant();
			res = Regex.Replace(res, @"{PROJ\.ProjVar}", projvar);

			// DB variable
			var dbvar = AGPVars.PROJ.DB.DBVar;
			if (lcase)
				dbvar = string.IsNullOrEmpty(dbvar) ? string.Empty : dbvar.ToLowerInvariant();
			res = Regex.Replace(res, @"{DB\.DBVar}", dbvar);

			return res;
		}
	} // end of class AGPControl

} // end of namespace
