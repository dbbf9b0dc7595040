/*
 * Holds script code snippets keyed by script type, code type and name, filled from an XML file and
 * exposed to JSON as "Codes". Load moves the reader to each start element named code, in any case,
 * and passes it to LoadCode. LoadCode builds an entry from the element's attributes and text. If
 * an entry with the same key already exists, its source is overwritten instead of a second entry
 * being added.
 */
namespace DORLERO
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Runtime.InteropServices;

	public class AGPCodeBase {
		private string m_err = string.Empty;
		[Newtonsoft.Json.JsonProperty(PropertyName = "Codes")]
		[ComVisible(false)]
		public List<AGCodeBase> m_codebase = new List<AGCodeBase>();

		/// <summary>
		/// Value type: each entry taken from the list is an independent copy, so edits persist only
		/// when written back into m_codebase by index.
		/// </summary>
		public struct AGCodeBase {
			public string ScriptType;
			public string CodeType;
			public string CodeName;
			public string CodeSource;
		 /// <summary>
		 /// All four fields start as empty strings, so a code element missing an attribute still
		 /// compares without null errors.
		 /// </summary>
		 public static AGCodeBase CreateInstance() {
				return new AGCodeBase {
					ScriptType = string.Empty,
					CodeType = string.Empty,
					CodeName = string.Empty,
					CodeSource = string.Empty
				 };
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public int curIndex 
		{
			get 
			{
				return 0;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		public int Count 
		{
			get 
			{
				return m_codebase.Count;
			}
		}
		public bool CodeExist(string sScriptType, string sCodeType, string sName) 
		{
			foreach (AGCodeBase code in m_codebase) 
			{
				if (code.ScriptType.ToLowerInvariant() == sScriptType.ToLowerInvariant() 
					&& code.CodeType.ToLowerInvariant() == sCodeType.ToLowerInvariant() 
					&& code.CodeName.ToLowerInvariant() == sName.ToLowerInvariant()) 
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns a copy of the first match, or default with null fields when no entry matches,
		/// which is why LoadCode checks CodeExist first.
		/// </summary>
		private AGCodeBase CodeItem(string sScriptType, string sCodeType, string sName)
		{
			foreach (AGCodeBase code in m_codebase)
			{
				if (code.ScriptType.ToLowerInvariant() == sScriptType.ToLowerInvariant() 
					&& code.CodeType.ToLowerInvariant() == sCodeType.ToLowerInvariant() 
					&& code.CodeName.ToLowerInvariant() == sName.ToLowerInvariant()) 
				{
					return code;
				}
			}
			return default(AGCodeBase);
		}
		public string CodeSource(string ScriptType, string CodeType, string CodeName)
		{
			foreach (AGCodeBase code in m_codebase)
			{
				if (code.ScriptType.ToLowerInvariant() == ScriptType.ToLowerInvariant()
					&& code.CodeType.ToLowerInvariant() == CodeType.ToLowerInvariant()
					&& code.CodeName.ToLowerInvariant() == CodeName.ToLowerInvariant())
				{
					// Widens line feeds for display, e.g. "a\nb" comes back as "a\r\nb"; an
					// unknown key gives an empty string.
					return code.CodeSource.Replace("\n", "\r\n");
				}
			}
			return string.Empty;
		}
		public bool Load(string file) {
			XmlTextReader xtr = null;
			try{
				xtr = new XmlTextReader(file);
		xtr.WhitespaceHandling = WhitespaceHandling.None;
				// With no resolver, external entities and DTDs referenced by the file are not
				// fetched.
				xtr.XmlResolver = null;
				while (!(xtr.EOF)) 
				{
					while (!(xtr.EOF) && ((xtr.Name.ToLowerInvariant() != "code") || (!(xtr.IsStartElement())))) 
					{
						xtr.Read();
					}
					if (!(xtr.EOF)) 
					{
						LoadCode(xtr);
						xtr.Read();
					}
				}
				// Also true when the file holds no code elements.
				return true;
			} catch (Exception) {
				// Entries read before the failure stay in the list.
				if (AGPVars.PROJ != null) AGPVars.PROJ.ProjErr = AGPVars.ProductDispName + ": Load code base file failed.";
				return false;
			} finally {
				xtr?.Close();
			}
		}
		private void LoadCode(XmlTextReader xtr) 
		{
			// A code element without attributes adds nothing.
			if (xtr.HasAttributes) 
			{
				AGCodeBase code = AGCodeBase.CreateInstance();
				xtr.MoveToFirstAttribute();
				LoadCodeAttribute(xtr, ref code);
				while (xtr.MoveToNextAttribute()) LoadCodeAttribute(xtr, ref code);
				xtr.MoveToElement();
    code.CodeSource = xtr.ReadString();
				if (CodeExist(code.ScriptType, code.CodeType, code.CodeName)) 
				{
					AGCodeBase c = CodeItem(code.ScriptType, code.CodeType, code.CodeName);
					// IndexOf compares struct field values, so it finds the stored entry equal to
					// the copy c.
					int index = m_codebase.IndexOf(c);
					c.CodeSource = code.CodeSource;
					if (index >= 0) m_codebase[index] = c;
				}
				else 
				{
					m_codebase.Add(code);
				}
			}
		}
		private void LoadCodeAttribute(XmlTextReader xtr, ref AGCodeBase codebase) 
		{ 
			// Attribute names match in any case and other attributes are ignored; ref lets the
			// caller's struct receive the values.
			switch (xtr.Name.ToLowerInvariant())
			{
				case "scripttype":
					codebase.ScriptType = xtr.Value;
					break;
				case "codetype":
					codebase.CodeType = xtr.Value;
					break;
				case "name":
					codebase.CodeName = xtr.Value;
					break;
			}
		}
	}
}
