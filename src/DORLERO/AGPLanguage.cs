/*
 * Keeps two kinds of language data: a per-instance map from a language file's name to its id and
 * version, filled by Load, and the phrase lists held on the shared project object AGPVars.PROJ,
 * which the phrase methods read and edit in place. Each phrase class pairs LanguageId and Phrase
 * with key attributes naming what the phrase belongs to, and its setters turn null into empty and
 * set AGPVars.IsDirty. Lookups need exact, case-sensitive key matches and give an empty string on
 * a miss. Rename and delete calls keep phrases in step with table, field and menu changes, and
 * InitSettings empties everything.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace DORLERO {
	/// <summary>
	/// Project language information: the language files and the project's phrases
	/// </summary>
	public class AGPLanguage {
		/// <summary>
		/// Loaded language files by file name (id, version)
		/// </summary>
		private Dictionary<string, string[]> m_Files = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Phrase of a language
		/// </summary>
		[Serializable]
		public class AGPhrase {
			/// <summary>
			/// Fields start empty and setters map null to empty, so the key comparisons in the
			/// lookups never meet null.
			/// </summary>
			private string m_LanguageId = string.Empty;
			private string m_Phrase = string.Empty;
			[XmlAttribute("LanguageId")]
			public string LanguageId { get { return m_LanguageId; } set { AGPVars.IsDirty = true; m_LanguageId = value ?? string.Empty; } }
			[XmlAttribute("Phrase")]
			public string Phrase { get { return m_Phrase; } set { AGPVars.IsDirty = true; m_Phrase = value ?? string.Empty; } }
		}
		[Serializable]
		public class AGProjectPhrase : AGPhrase {
			private string m_ProjectAttribute = string.Empty;
			[XmlAttribute("ProjectAttribute")]
			public string ProjectAttribute { get { return m_ProjectAttribute; } set { AGPVars.IsDirty = true; m_ProjectAttribute = value ?? string.Empty; } }
		}
		[Serializable]
		public class AGMenuPhrase : AGPhrase {
			private string m_MenuId = string.Empty;
			private string m_MenuAttribute = string.Empty;
			[XmlAttribute("MenuId")]
			public string MenuId { get { return m_MenuId; } set { AGPVars.IsDirty = true; m_MenuId = value ?? string.Empty; } }
			[XmlAttribute("MenuAttribute")]
			public string MenuAttribute { get { return m_MenuAttribute; } set { AGPVars.IsDirty = true; m_MenuAttribute = value ?? string.Empty; } }
		}
		[Serializable]
		public class AGTablePhrase : AGPhrase {
			private string m_TableName = string.Empty;
			private string m_TableAttribute = string.Empty;
			[XmlAttribute("TableName")]
			public string TableName { get { return m_TableName; } set { AGPVars.IsDirty = true; m_TableName = value ?? string.Empty; } }
			[XmlAttribute("TableAttribute")]
			public string TableAttribute { get { return m_TableAttribute; } set { AGPVars.IsDirty = true; m_TableAttribute = value ?? string.Empty; } }
		}
		[Serializable]
		public class AGFieldPhrase : AGPhrase {
			private string m_TableName = string.Empty;
			private string m_FieldName = string.Empty;
			private string m_FieldAttribute = string.Empty;
			[XmlAttribute("TableName")]
			public string TableName { get { return m_TableName; } set { AGPVars.IsDirty = true; m_TableName = value ?? string.Empty; } }
			[XmlAttribute("FieldName")]
			public string FieldName { get { return m_FieldName; } set { AGPVars.IsDirty = true; m_FieldName = value ?? string.Empty; } }
			[XmlAttribute("FieldAttribute")]
			public string FieldAttribute { get { return m_FieldAttribute; } set { AGPVars.IsDirty = true; m_FieldAttribute = value ?? string.Empty; } }
		}

		// LANGUAGE FILES

		public void ResetFiles() {
			// Clears only the file map; phrases on AGPVars.PROJ stay.
			m_Files.Clear();
		}

		/// <summary>
		/// Load a language file (root 'ew-language' with attributes 'id' and 'version')
		/// </summary>
		public bool Load(string FileName) {
			try {
				XmlDocument xmldoc = new XmlDocument();
				// With no resolver, external resources such as a referenced DTD are not fetched
				// while the file is parsed.
				xmldoc.XmlResolver = null;
				xmldoc.Load(FileName);
				XmlElement root = xmldoc.DocumentElement;
				// A file with another root element is rejected and leaves the map unchanged.
				if (root.Name != "ew-language")
					return false;
				// The map ignores case, so loading a file whose name differs only in case replaces
				// the earlier entry; a missing id or version attribute is stored as an empty
				// string.
				m_Files[common.GetFileName(FileName)] = new string[] { root.GetAttribute("id"), root.GetAttribute("version") };
				return true;
			} catch (Exception) {
				// Any exception, such as a missing file or malformed XML, ends in false rather
				// than an error.
				return false;
			}
		}

		public string GetFileId(string FileName) {
			return FileInfo(FileName)[0];
		}

		public string GetFileVersion(string FileName) {
			return FileInfo(FileName)[1];
		}

		private string[] FileInfo(string FileName) {
			string[] info;
			// A miss gives a pair of empty strings, so indexes 0 and 1 in GetFileId and
			// GetFileVersion are always valid.
			return m_Files.TryGetValue(common.GetFileName(AGPVars.doublequote(FileName, 0)), out info) ? info : new string[] { string.Empty, string.Empty };
		}

		// PHRASES

		public string GetProjectPhrase(string LanguageId, string Attribute) {
			// Find returns the first match, so later duplicates are ignored; an absent phrase and
			// an empty one both come back as an empty string.
			return AGPVars.PROJ.ProjectPhrases.Find(p => p.LanguageId == LanguageId && p.ProjectAttribute == Attribute)?.Phrase ?? string.Empty;
		}

		public string GetMenuPhrase(string LanguageId, string MenuId, string Attribute) {
			return AGPVars.PROJ.MenuPhrases.Find(p => p.LanguageId == LanguageId && p.MenuId == MenuId && p.MenuAttribute == Attribute)?.Phrase ?? string.Empty;
		}

		public string GetTablePhrase(string LanguageId, string TableName, string Attribute) {
			return AGPVars.PROJ.TablePhrases.Find(p => p.LanguageId == LanguageId && p.TableName == TableName && p.TableAttribute == Attribute)?.Phrase ?? string.Empty;
		}

		public string GetFieldPhrase(string LanguageId, string TableName, string FieldName, string Attribute) {
			return AGPVars.PROJ.FieldPhrases.Find(p => p.LanguageId == LanguageId && p.TableName == TableName && p.FieldName == FieldName && p.FieldAttribute == Attribute)?.Phrase ?? string.Empty;
		}

		public void SetMenuPhrase(string LanguageId, string MenuId, string Attribute, string Phrase) {
			// Menu phrases are upserted: an existing entry with the same three keys is reused,
			// otherwise one is appended.
			AGMenuPhrase p = AGPVars.PROJ.MenuPhrases.Find(m => m.LanguageId == LanguageId && m.MenuId == MenuId && m.MenuAttribute == Attribute);
			if (p == null) {
				p = new AGMenuPhrase();
				p.LanguageId = LanguageId;
				p.MenuId = MenuId;
				p.MenuAttribute = Attribute;
				AGPVars.PROJ.MenuPhrases.Add(p);
			}
			p.Phrase = Phrase;
		}

		// Rename table (table and field phrases)
		public void RenameTable(string OldName, string NewName) {
			// Renaming a table also moves its field phrases, so renaming orders to sales relabels
			// both the table's phrases and every field phrase whose TableName is orders.
			foreach (AGTablePhrase p in AGPVars.PROJ.TablePhrases.FindAll(t => t.TableName == OldName))
				p.TableName = NewName;
			foreach (AGFieldPhrase p in AGPVars.PROJ.FieldPhrases.FindAll(f => f.TableName == OldName))
				p.TableName = NewName;
		}

		// Delete table phrases (table and field phrases)
		public void DeleteTablePhrase(string TableName) {
			// Field phrases go with their table so none are left pointing at a table that no
			// longer exists.
			AGPVars.PROJ.TablePhrases.RemoveAll(t => t.TableName == TableName);
			AGPVars.PROJ.FieldPhrases.RemoveAll(f => f.TableName == TableName);
		}

		public void RenameField(string TableName, string OldName, string NewName) {
			// Only the field in the given table is renamed; a same-named field in another table
			// keeps its phrases.
			foreach (AGFieldPhrase p in AGPVars.PROJ.FieldPhrases.FindAll(f => f.TableName == TableName && f.FieldName == OldName))
				p.FieldName = NewName;
		}

		public void DeleteFieldPhrase(string TableName, string FieldName) {
			AGPVars.PROJ.FieldPhrases.RemoveAll(f => f.TableName == TableName && f.FieldName == FieldName);
		}

		public void DeleteMenuPhrase(int MenuId) {
			// Matching is on the plain decimal text, so MenuId 7 removes entries stored as 7 but
			// not ones stored as 07.
			AGPVars.PROJ.MenuPhrases.RemoveAll(m => m.MenuId == MenuId.ToString());
		}

		// Clear all phrases and language files
		public void InitSettings() {
			// Empties all four phrase lists on the shared project and then the file map.
			AGPVars.PROJ.ProjectPhrases.Clear();
			AGPVars.PROJ.MenuPhrases.Clear();
			AGPVars.PROJ.TablePhrases.Clear();
			AGPVars.PROJ.FieldPhrases.Clear();
			ResetFiles();
		}
	}
}
