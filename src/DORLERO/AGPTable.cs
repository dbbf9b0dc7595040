/*
 * Holds one table's generator settings: dozens of options, each kept in a private field, plus a
 * list of AGPField objects that make up the table's columns. Every setter flags the project as
 * changed through AGPVars.IsDirty. XML goes through string shadow properties that write booleans
 * as "1"/"0" and integers as text, while JSON carries the typed properties directly. Field
 * lookups, additions, renames and deletions all move a shared cursor of current field name and
 * sequence, and renames and caption changes also update other tables' lookups, project menus,
 * extensions and language phrases. A table is built by the internal constructor, which applies
 * per-user registry defaults, and is then filled by Load_ewDB, which adds fields, computes the key
 * and only then applies the key-dependent table defaults.
 */
using DORLERO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;

namespace DORLERO
{
	/// <summary>
	/// Each property setter in this class sets AGPVars.IsDirty even when the new value equals the
	/// old one, so reading a value and writing it back still marks the project as changed.
	/// </summary>
	[Serializable]
	public class AGPTable
	{
		/// <summary>
		/// TblSync, TblSyncMessage and TblSeq are skipped by both the XML and the JSON serializer,
		/// so after loading they hold their type defaults until code sets them.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public bool TblSync { get; set; }
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public string TblSyncMessage { get; set; }
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public int TblSeq { get; set; }

		/// <summary>
		/// String setters here turn null into String.Empty, and the backing fields start as empty
		/// strings, so these getters do not hand back null.
		/// </summary>
		[XmlAttribute("TblSchema")]
		public string TblSchema { 
			get { return _TblSchema; }
			set { AGPVars.IsDirty = true; _TblSchema = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblName")]
		public string TblName { 
			get { return _TblName; }
			// Besides storing the name, this setter derives TblVar and copies the name to the
			// Fields collection, so assigning TblName (directly, through Key, or during XML
			// loading) keeps all three in step.
			set
			{
				AGPVars.IsDirty = true; 
				_TblName = String.IsNullOrEmpty(value) ? String.Empty : value; 
				string TName = _TblName;
				// The length test keeps the Substring call in range, and it means a name that is
				// exactly ".php" is left as it is instead of being cut to an empty string.
				if (TName.Length > 4)
				{
					// The extension check ignores case: "Orders.PHP" becomes "Orders" before
					// TblVar is built, while _TblName itself keeps the full "Orders.PHP".
					if (TName.Substring(TName.Length - 4, 4).ToLowerInvariant() == ".php") TName = TName.Substring(0, TName.Length - 4);
				}
				// TblVar is rebuilt from the trimmed name on every assignment, so it should not be
				// set on its own if it is to stay consistent with TblName.
				TblVar = AGPVars.strfieldName(TName, "");
				// The Fields collection receives the untrimmed name, extension included, not the
				// trimmed form used for TblVar.
				Fields.TblName = _TblName;
			}
		}

		/// <summary>
		/// TblVar is left out of XML but not out of JSON; when loading from XML it is rebuilt by
		/// the TblName setter instead of being read from the file.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string TblVar { get; set; }

		/// <summary>
		/// Key is an alias for TblName; setting it runs the whole TblName setter, including the
		/// TblVar and Fields updates and the dirty flag.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public string Key
		{
			get { return TblName; }
			set { TblName = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblType")]
		public string TblType {
			get { return _TblType; }
			set { AGPVars.IsDirty = true; _TblType = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		/// <summary>
		/// TblKey is not written to XML and has no setter logic of its own, so after loading from
		/// XML it is empty until SetTblKey runs again.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string TblKey { get; set; }

		/// <summary>
		/// Rebuilds TblKey from the primary-key flags of the fields, so it must be called again
		/// whenever a field's FldIsPrimaryKey changes or fields are added or removed.
		/// </summary>
		public void SetTblKey()
		{
			string key = string.Empty;
			// Fields are visited in list order, not FldSeq order, so the joined string follows the
			// order of _Fields before it is sorted.
			foreach (AGPField fld in _Fields)
			{
				if (fld.FldIsPrimaryKey)
				{
					// Names are separated by CRLF with no trailing separator: primary keys
					// "OrderID" and "LineNo" give "OrderID\r\nLineNo".
					if (!String.IsNullOrEmpty(key)) key += "\r\n";
					key += fld.FldName;
				}
			}
			// The joined names go through common.SortKey and its result is stored; with no
			// primary-key fields the input is an empty string.
			TblKey = common.SortKey(key);
		}

		/// <summary>
		/// TblGen reaches XML only through TblGen_Serialized, but JSON uses this property, so JSON
		/// loading runs this setter with its menu updates while XML loading does not.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblGen
		{ 
			get { return _TblGen; } 
			set
			{
				AGPVars.IsDirty = true; 
				_TblGen = value;
				// Assigning TblGen through this property always clears the generation list,
				// whatever the new value.
				_TblGenList = string.Empty;
				// Only menus that are not custom URLs, have no MenuSource and point at this
				// table's name get their MenuShow set to the new TblGen value; all other menus are
				// left alone.
				foreach (AGPMenu Menu in AGPVars.PROJ._Menus)
				{
					if (!Menu.MenuCustomUrl && String.IsNullOrEmpty(Menu.MenuSource))
					{
						if (Menu.MenuUrl == _TblName) Menu.MenuShow = _TblGen;
					}
				}
			} 
		}
		/// <summary>
		/// XML form of TblGen as "1" or "0"; any other text, such as "true", reads as false.
		/// </summary>
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblGen")]
		public string TblGen_Serialized
		{
			get { return TblGen ? "1" : "0"; }
			// This setter writes _TblGen directly, so XML loading neither marks the project dirty,
			// clears TblGenList nor touches menus, and a TblGenList read from the same element
			// survives whatever order the attributes are read in.
			set { _TblGen = value == "1"; }
		}

		/// <summary>
		/// TblGenList is reset to empty each time TblGen is assigned through its property, so any
		/// value set here is lost on the next such assignment.
		/// </summary>
		[XmlAttribute("TblGenList")]
		public string TblGenList {
			get { return _TblGenList; }
			set { AGPVars.IsDirty = true; _TblGenList = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblList
		{
			get { return _TblList; }
			set { AGPVars.IsDirty = true; _TblList = value; } 
		}
		/// <summary>
		/// The same pattern is used for every boolean below: the bool property is skipped by XML,
		/// and this string shadow writes "1" or "0" and reads back true only for exactly "1", while
		/// JSON skips the shadow and writes the bool itself.
		/// </summary>
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblList")]
		public string TblList_Serialized
		{
			get { return TblList ? "1" : "0"; }
			// Unlike TblGen_Serialized, this and the other shadow setters go through the bool
			// property, so XML loading sets AGPVars.IsDirty.
			set { TblList = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblView
		{ 
			get { return _TblView; } 
			set { AGPVars.IsDirty = true; _TblView = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblView")]
		public string TblView_Serialized
		{
			get { return TblView ? "1" : "0"; }
			set { TblView = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblInlineEdit
		{ 
			get { return _TblInlineEdit; } 
			set { AGPVars.IsDirty = true; _TblInlineEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblInlineEdit")]
		public string TblInlineEdit_Serialized
		{
			get { return TblInlineEdit ? "1" : "0"; }
			set { TblInlineEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblGridEdit
		{ 
			get { return _TblGridEdit; } 
			set { AGPVars.IsDirty = true; _TblGridEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblGridEdit")]
		public string TblGridEdit_Serialized
		{
			get { return TblGridEdit ? "1" : "0"; }
			set { TblGridEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblEdit
		{ 
			get { return _TblEdit; } 
			set { AGPVars.IsDirty = true; _TblEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblEdit")]
		public string TblEdit_Serialized
		{
			get { return TblEdit ? "1" : "0"; }
			set { TblEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblEditConfirm
		{ 
			get { return _TblEditConfirm; } 
			set { AGPVars.IsDirty = true; _TblEditConfirm = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblEditConfirm")]
		public string TblEditConfirm_Serialized
		{
			get { return TblEditConfirm ? "1" : "0"; }
			set { TblEditConfirm = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblEditCaptcha
		{ 
			get { return _TblEditCaptcha; } 
			set { AGPVars.IsDirty = true; _TblEditCaptcha = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblEditCaptcha")]
		public string TblEditCaptcha_Serialized
		{
			get { return TblEditCaptcha ? "1" : "0"; }
			set { TblEditCaptcha = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblGridAdd
		{ 
			get { return _TblGridAdd; } 
			set { AGPVars.IsDirty = true; _TblGridAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblGridAdd")]
		public string TblGridAdd_Serialized
		{
			get { return TblGridAdd ? "1" : "0"; }
			set { TblGridAdd = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblAdd
		{ 
			get { return _TblAdd; } 
			set { AGPVars.IsDirty = true; _TblAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblAdd")]
		public string TblAdd_Serialized
		{
			get { return TblAdd ? "1" : "0"; }
			set { TblAdd = value == "1"; }
		}

		[XmlAttribute("TblAddReturnPage")]
		public string TblAddReturnPage {
			get { return _TblAddReturnPage; }
			set { AGPVars.IsDirty = true; _TblAddReturnPage = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblAddOpt
		{ 
			get { return _TblAddOpt; } 
			set { AGPVars.IsDirty = true; _TblAddOpt = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblAddOpt")]
		public string TblAddOpt_Serialized
		{
			get { return TblAddOpt ? "1" : "0"; }
			set { TblAddOpt = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblAddConfirm
		{ 
			get { return _TblAddConfirm; } 
			set { AGPVars.IsDirty = true; _TblAddConfirm = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblAddConfirm")]
		public string TblAddConfirm_Serialized
		{
			get { return TblAddConfirm ? "1" : "0"; }
			set { TblAddConfirm = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblAddCaptcha
		{ 
			get { return _TblAddCaptcha; } 
			set { AGPVars.IsDirty = true; _TblAddCaptcha = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblAddCaptcha")]
		public string TblAddCaptcha_Serialized
		{
			get { return TblAddCaptcha ? "1" : "0"; }
			set { TblAddCaptcha = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblInlineAdd
		{ 
			get { return _TblInlineAdd; } 
			set { AGPVars.IsDirty = true; _TblInlineAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblInlineAdd")]
		public string TblInlineAdd_Serialized
		{
			get { return TblInlineAdd ? "1" : "0"; }
			set { TblInlineAdd = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblInlineCopy
		{ 
			get { return _TblInlineCopy; } 
			set { AGPVars.IsDirty = true; _TblInlineCopy = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblInlineCopy")]
		public string TblInlineCopy_Serialized
		{
			get { return TblInlineCopy ? "1" : "0"; }
			set { TblInlineCopy = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiUpdate
		{ 
			get { return _TblMultiUpdate; } 
			set { AGPVars.IsDirty = true; _TblMultiUpdate = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiUpdate")]
		public string TblMultiUpdate_Serialized
		{
			get { return TblMultiUpdate ? "1" : "0"; }
			set { TblMultiUpdate = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiUpdateConfirm
		{ 
			get { return _TblMultiUpdateConfirm; } 
			set { AGPVars.IsDirty = true; _TblMultiUpdateConfirm = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiUpdateConfirm")]
		public string TblMultiUpdateConfirm_Serialized
		{
			get { return TblMultiUpdateConfirm ? "1" : "0"; }
			set { TblMultiUpdateConfirm = value == "1"; }
		}

		/// <summary>
		/// Integer options follow a parallel pattern: the int is skipped by XML and a string shadow
		/// carries it as decimal text.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblAnonymous
		{ 
			get { return _TblAnonymous; } 
			set { AGPVars.IsDirty = true; _TblAnonymous = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblAnonymous")]
		public string TblAnonymous_Serialized
		{
			get { return TblAnonymous.ToString(); }
			// An empty or missing attribute reads as 0, while text that is not a whole number
			// makes Convert.ToInt32 throw, which stops deserialization of the table.
			set { TblAnonymous = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblIsMaster
		{ 
			get { return _TblIsMaster; } 
			set { AGPVars.IsDirty = true; _TblIsMaster = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblIsMaster")]
		public string TblIsMaster_Serialized
		{
			get { return TblIsMaster ? "1" : "0"; }
			set { TblIsMaster = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblIsDetail
		{ 
			get { return _TblIsDetail; } 
			set { AGPVars.IsDirty = true; _TblIsDetail = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblIsDetail")]
		public string TblIsDetail_Serialized
		{
			get { return TblIsDetail ? "1" : "0"; }
			set { TblIsDetail = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDelete
		{ 
			get { return _TblDelete; } 
			set { AGPVars.IsDirty = true; _TblDelete = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDelete")]
		public string TblDelete_Serialized
		{
			get { return TblDelete ? "1" : "0"; }
			set { TblDelete = value == "1"; }
		}

		/// <summary>
		/// TblCaption also renames menu entries, but only those that still show the previous
		/// caption, so menu text a user has changed by hand is kept.
		/// </summary>
		[XmlAttribute("TblCaption")]
		public string TblCaption {
			get { return _TblCaption; }
			set
			{
				AGPVars.IsDirty = true; 
				// The old caption must be captured before the field is overwritten, because the
				// menu comparison below is against the previous value.
				string old = _TblCaption;
				_TblCaption = String.IsNullOrEmpty(value) ? String.Empty : value;
				foreach (AGPMenu Menu in AGPVars.PROJ._Menus)
				{
					if (!Menu.MenuCustomUrl && String.IsNullOrEmpty(Menu.MenuSource))
					{
						// Example: with caption "Orders" and a plain menu for this table whose
						// text is "Orders", setting the caption to "Sales Orders" changes the menu
						// text too; a menu reading "My Orders" is left as it is.
						if (Menu.MenuUrl == _TblName) if (old == Menu.MenuText) Menu.MenuText = _TblCaption;
					}
				}
			} 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUpdatable
		{ 
			get { return _TblUpdatable; } 
			set { AGPVars.IsDirty = true; _TblUpdatable = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUpdatable")]
		public string TblUpdatable_Serialized
		{
			get { return TblUpdatable ? "1" : "0"; }
			set { TblUpdatable = value == "1"; }
		}

		/// <summary>
		/// TblSQL is cleared by LoadTableDefault when the table qualifies for full add, edit and
		/// delete defaults.
		/// </summary>
		[XmlAttribute("TblSQL")]
		public string TblSQL {
			get { return _TblSQL; }
			set { AGPVars.IsDirty = true; _TblSQL = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblError")]
		public string TblError {
			get { return _TblError; }
			set { AGPVars.IsDirty = true; _TblError = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblSrchType")]
		public string TblSrchType {
			get { return _TblSrchType; }
			set { AGPVars.IsDirty = true; _TblSrchType = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblSearchHighlight
		{ 
			get { return _TblSearchHighlight; } 
			set { AGPVars.IsDirty = true; _TblSearchHighlight = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblSearchHighlight")]
		public string TblSearchHighlight_Serialized
		{
			get { return TblSearchHighlight ? "1" : "0"; }
			set { TblSearchHighlight = value == "1"; }
		}

		[XmlAttribute("TblSearchColor")]
		public string TblSearchColor {
			get { return _TblSearchColor; }
			set { AGPVars.IsDirty = true; _TblSearchColor = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblSearch
		{ 
			get { return _TblSearch; } 
			set { AGPVars.IsDirty = true; _TblSearch = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblSearch")]
		public string TblSearch_Serialized
		{
			get { return TblSearch ? "1" : "0"; }
			set { TblSearch = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblBasicSearch
		{ 
			get { return _TblBasicSearch; } 
			set { AGPVars.IsDirty = true; _TblBasicSearch = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblBasicSearch")]
		public string TblBasicSearch_Serialized
		{
			get { return TblBasicSearch ? "1" : "0"; }
			set { TblBasicSearch = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExtendedBasicSearch
		{ 
			get { return _TblExtendedBasicSearch; } 
			set { AGPVars.IsDirty = true; _TblExtendedBasicSearch = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExtendedBasicSearch")]
		public string TblExtendedBasicSearch_Serialized
		{
			get { return TblExtendedBasicSearch ? "1" : "0"; }
			set { TblExtendedBasicSearch = value == "1"; }
		}

		[XmlAttribute("TblBasicSearchDefault")]
		public string TblBasicSearchDefault {
			get { return _TblBasicSearchDefault; }
			set { AGPVars.IsDirty = true; _TblBasicSearchDefault = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblBasicSearchTypeDefault")]
		public string TblBasicSearchTypeDefault {
			get { return _TblBasicSearchTypeDefault; }
			set { AGPVars.IsDirty = true; _TblBasicSearchTypeDefault = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblExtSearchFldPerRow
		{ 
			get { return _TblExtSearchFldPerRow; } 
			set { AGPVars.IsDirty = true; _TblExtSearchFldPerRow = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExtSearchFldPerRow")]
		public string TblExtSearchFldPerRow_Serialized
		{
			get { return TblExtSearchFldPerRow.ToString(); }
			set { TblExtSearchFldPerRow = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDefault
		{ 
			get { return _TblDefault; } 
			set { AGPVars.IsDirty = true; _TblDefault = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDefault")]
		public string TblDefault_Serialized
		{
			get { return TblDefault ? "1" : "0"; }
			set { TblDefault = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblCopy
		{ 
			get { return _TblCopy; } 
			set { AGPVars.IsDirty = true; _TblCopy = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblCopy")]
		public string TblCopy_Serialized
		{
			get { return TblCopy ? "1" : "0"; }
			set { TblCopy = value == "1"; }
		}

		[XmlAttribute("TblFilter")]
		public string TblFilter {
			get { return _TblFilter; }
			set { AGPVars.IsDirty = true; _TblFilter = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblUserIDFld")]
		public string TblUserIDFld {
			get { return _TblUserIDFld; }
			set { AGPVars.IsDirty = true; _TblUserIDFld = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblSecurity")]
		public string TblSecurity {
			get { return _TblSecurity; }
			set { AGPVars.IsDirty = true; _TblSecurity = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblUserIDAllow
		{ 
			get { return _TblUserIDAllow; } 
			set { AGPVars.IsDirty = true; _TblUserIDAllow = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUserIDAllow")]
		public string TblUserIDAllow_Serialized
		{
			get { return TblUserIDAllow.ToString(); }
			set { TblUserIDAllow = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExpanded
		{ 
			get { return _TblExpanded; } 
			set { AGPVars.IsDirty = true; _TblExpanded = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExpanded")]
		public string TblExpanded_Serialized
		{
			get { return TblExpanded ? "1" : "0"; }
			set { TblExpanded = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblLoaded
		{ 
			get { return _TblLoaded; } 
			set { AGPVars.IsDirty = true; _TblLoaded = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblLoaded")]
		public string TblLoaded_Serialized
		{
			get { return TblLoaded ? "1" : "0"; }
			set { TblLoaded = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblRptShowDetails
		{ 
			get { return _TblRptShowDetails; } 
			set { AGPVars.IsDirty = true; _TblRptShowDetails = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblRptShowDetails")]
		public string TblRptShowDetails_Serialized
		{
			get { return TblRptShowDetails ? "1" : "0"; }
			set { TblRptShowDetails = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblRptShowGrandTotal
		{ 
			get { return _TblRptShowGrandTotal; } 
			set { AGPVars.IsDirty = true; _TblRptShowGrandTotal = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblRptShowGrandTotal")]
		public string TblRptShowGrandTotal_Serialized
		{
			get { return TblRptShowGrandTotal ? "1" : "0"; }
			set { TblRptShowGrandTotal = value == "1"; }
		}

		[XmlAttribute("OutputFolder")]
		public string OutputFolder {
			get { return _OutputFolder; }
			set { AGPVars.IsDirty = true; _OutputFolder = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IncludeFiles
		{ 
			get { return _IncludeFiles; } 
			set { AGPVars.IsDirty = true; _IncludeFiles = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("IncludeFiles")]
		public string IncludeFiles_Serialized
		{
			get { return IncludeFiles ? "1" : "0"; }
			set { IncludeFiles = value == "1"; }
		}

		[XmlAttribute("TblReportType")]
		public string TblReportType {
			get { return _TblReportType; }
			set { AGPVars.IsDirty = true; _TblReportType = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblCustomSQL")]
		public string TblCustomSQL {
			get { return _TblCustomSQL; }
			set { AGPVars.IsDirty = true; _TblCustomSQL = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblCustomError")]
		public string TblCustomError {
			get { return _TblCustomError; }
			set { AGPVars.IsDirty = true; _TblCustomError = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblRptSrc")]
		public string TblRptSrc {
			get { return _TblRptSrc; }
			set { AGPVars.IsDirty = true; _TblRptSrc = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblRptIndent
		{ 
			get { return _TblRptIndent; } 
			set { AGPVars.IsDirty = true; _TblRptIndent = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblRptIndent")]
		public string TblRptIndent_Serialized
		{
			get { return TblRptIndent.ToString(); }
			set { TblRptIndent = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUseGlobal
		{ 
			get { return _TblUseGlobal; } 
			set { AGPVars.IsDirty = true; _TblUseGlobal = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUseGlobal")]
		public string TblUseGlobal_Serialized
		{
			get { return TblUseGlobal ? "1" : "0"; }
			set { TblUseGlobal = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblRecPerPage
		{ 
			get { return _TblRecPerPage; } 
			set { AGPVars.IsDirty = true; _TblRecPerPage = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblRecPerPage")]
		public string TblRecPerPage_Serialized
		{
			get { return TblRecPerPage.ToString(); }
			set { TblRecPerPage = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[XmlAttribute("TblRecPerPageList")]
		public string TblRecPerPageList {
			get { return _TblRecPerPageList; }
			set { AGPVars.IsDirty = true; _TblRecPerPageList = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblPrinterFriendly
		{ 
			get { return _TblPrinterFriendly; } 
			set { AGPVars.IsDirty = true; _TblPrinterFriendly = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblPrinterFriendly")]
		public string TblPrinterFriendly_Serialized
		{
			get { return TblPrinterFriendly ? "1" : "0"; }
			set { TblPrinterFriendly = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportHtml
		{ 
			get { return _TblExportHtml; } 
			set { AGPVars.IsDirty = true; _TblExportHtml = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportHtml")]
		public string TblExportHtml_Serialized
		{
			get { return TblExportHtml ? "1" : "0"; }
			set { TblExportHtml = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportWord
		{ 
			get { return _TblExportWord; } 
			set { AGPVars.IsDirty = true; _TblExportWord = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportWord")]
		public string TblExportWord_Serialized
		{
			get { return TblExportWord ? "1" : "0"; }
			set { TblExportWord = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportExcel
		{ 
			get { return _TblExportExcel; } 
			set { AGPVars.IsDirty = true; _TblExportExcel = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportExcel")]
		public string TblExportExcel_Serialized
		{
			get { return TblExportExcel ? "1" : "0"; }
			set { TblExportExcel = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportXml
		{ 
			get { return _TblExportXml; } 
			set { AGPVars.IsDirty = true; _TblExportXml = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportXml")]
		public string TblExportXml_Serialized
		{
			get { return TblExportXml ? "1" : "0"; }
			set { TblExportXml = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportCsv
		{ 
			get { return _TblExportCsv; } 
			set { AGPVars.IsDirty = true; _TblExportCsv = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportCsv")]
		public string TblExportCsv_Serialized
		{
			get { return TblExportCsv ? "1" : "0"; }
			set { TblExportCsv = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportEmail
		{ 
			get { return _TblExportEmail; } 
			set { AGPVars.IsDirty = true; _TblExportEmail = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportEmail")]
		public string TblExportEmail_Serialized
		{
			get { return TblExportEmail ? "1" : "0"; }
			set { TblExportEmail = value == "1"; }
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblExportPDF
		{ 
			get { return _TblExportPDF; } 
			set { AGPVars.IsDirty = true; _TblExportPDF = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblExportPDF")]
		public string TblExportPDF_Serialized
		{
			get { return TblExportPDF ? "1" : "0"; }
			set { TblExportPDF = value == "1"; }
		}
		
		[XmlAttribute("TblExportType")]
		public string TblExportType {
			get { return _TblExportType; }
			set { AGPVars.IsDirty = true; _TblExportType = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblImport
		{ 
			get { return _TblImport; } 
			set { AGPVars.IsDirty = true; _TblImport = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblImport")]
		public string TblImport_Serialized
		{
			get { return TblImport ? "1" : "0"; }
			set { TblImport = value == "1"; }
		}

		[XmlAttribute("TblGridAddReturnPage")]
		public string TblGridAddReturnPage {
			get { return _TblGridAddReturnPage; }
			set { AGPVars.IsDirty = true; _TblGridAddReturnPage = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblGridEditReturnPage")]
		public string TblGridEditReturnPage {
			get { return _TblGridEditReturnPage; }
			set { AGPVars.IsDirty = true; _TblGridEditReturnPage = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblRecPerRow
		{ 
			get { return _TblRecPerRow; } 
			set { AGPVars.IsDirty = true; _TblRecPerRow = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblRecPerRow")]
		public string TblRecPerRow_Serialized
		{
			get { return TblRecPerRow.ToString(); }
			set { TblRecPerRow = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiDelete
		{ 
			get { return _TblMultiDelete; } 
			set { AGPVars.IsDirty = true; _TblMultiDelete = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiDelete")]
		public string TblMultiDelete_Serialized
		{
			get { return TblMultiDelete ? "1" : "0"; }
			set { TblMultiDelete = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblSortType
		{ 
			get { return _TblSortType; } 
			set { AGPVars.IsDirty = true; _TblSortType = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblSortType")]
		public string TblSortType_Serialized
		{
			get { return TblSortType.ToString(); }
			set { TblSortType = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public int TblPagerStyle
		{ 
			get { return _TblPagerStyle; } 
			set { AGPVars.IsDirty = true; _TblPagerStyle = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblPagerStyle")]
		public string TblPagerStyle_Serialized
		{
			get { return TblPagerStyle.ToString(); }
			set { TblPagerStyle = Convert.ToInt32(String.IsNullOrEmpty(value) ? "0" : value); }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblTopPageLink
		{ 
			get { return _TblTopPageLink; } 
			set { AGPVars.IsDirty = true; _TblTopPageLink = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblTopPageLink")]
		public string TblTopPageLink_Serialized
		{
			get { return TblTopPageLink ? "1" : "0"; }
			set { TblTopPageLink = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblBottomPageLink
		{ 
			get { return _TblBottomPageLink; } 
			set { AGPVars.IsDirty = true; _TblBottomPageLink = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblBottomPageLink")]
		public string TblBottomPageLink_Serialized
		{
			get { return TblBottomPageLink ? "1" : "0"; }
			set { TblBottomPageLink = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblViewExport
		{ 
			get { return _TblViewExport; } 
			set { AGPVars.IsDirty = true; _TblViewExport = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblViewExport")]
		public string TblViewExport_Serialized
		{
			get { return TblViewExport ? "1" : "0"; }
			set { TblViewExport = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblListExport
		{ 
			get { return _TblListExport; } 
			set { AGPVars.IsDirty = true; _TblListExport = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblListExport")]
		public string TblListExport_Serialized
		{
			get { return TblListExport ? "1" : "0"; }
			set { TblListExport = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblLinkOnLeft
		{ 
			get { return _TblLinkOnLeft; } 
			set { AGPVars.IsDirty = true; _TblLinkOnLeft = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblLinkOnLeft")]
		public string TblLinkOnLeft_Serialized
		{
			get { return TblLinkOnLeft ? "1" : "0"; }
			set { TblLinkOnLeft = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblInlineDelete
		{ 
			get { return _TblInlineDelete; } 
			set { AGPVars.IsDirty = true; _TblInlineDelete = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblInlineDelete")]
		public string TblInlineDelete_Serialized
		{
			get { return TblInlineDelete ? "1" : "0"; }
			set { TblInlineDelete = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDetailViewPaging
		{ 
			get { return _TblDetailViewPaging; } 
			set { AGPVars.IsDirty = true; _TblDetailViewPaging = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDetailViewPaging")]
		public string TblDetailViewPaging_Serialized
		{
			get { return TblDetailViewPaging ? "1" : "0"; }
			set { TblDetailViewPaging = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDetailEditPaging
		{ 
			get { return _TblDetailEditPaging; } 
			set { AGPVars.IsDirty = true; _TblDetailEditPaging = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDetailEditPaging")]
		public string TblDetailEditPaging_Serialized
		{
			get { return TblDetailEditPaging ? "1" : "0"; }
			set { TblDetailEditPaging = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblModalSearch
		{ 
			get { return _TblModalSearch; } 
			set { AGPVars.IsDirty = true; _TblModalSearch = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblModalSearch")]
		public string TblModalSearch_Serialized
		{
			get { return TblModalSearch ? "1" : "0"; }
			set { TblModalSearch = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblModalAdd
		{ 
			get { return _TblModalAdd; } 
			set { AGPVars.IsDirty = true; _TblModalAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblModalAdd")]
		public string TblModalAdd_Serialized
		{
			get { return TblModalAdd ? "1" : "0"; }
			set { TblModalAdd = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblModalEdit
		{ 
			get { return _TblModalEdit; } 
			set { AGPVars.IsDirty = true; _TblModalEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblModalEdit")]
		public string TblModalEdit_Serialized
		{
			get { return TblModalEdit ? "1" : "0"; }
			set { TblModalEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblModalUpdate
		{ 
			get { return _TblModalUpdate; } 
			set { AGPVars.IsDirty = true; _TblModalUpdate = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblModalUpdate")]
		public string TblModalUpdate_Serialized
		{
			get { return TblModalUpdate ? "1" : "0"; }
			set { TblModalUpdate = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblModalView
		{ 
			get { return _TblModalView; } 
			set { AGPVars.IsDirty = true; _TblModalView = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblModalView")]
		public string TblModalView_Serialized
		{
			get { return TblModalView ? "1" : "0"; }
			set { TblModalView = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblAuditTrail
		{ 
			get { return _TblAuditTrail; } 
			set { AGPVars.IsDirty = true; _TblAuditTrail = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblAuditTrail")]
		public string TblAuditTrail_Serialized
		{
			get { return TblAuditTrail ? "1" : "0"; }
			set { TblAuditTrail = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblSendMailOnAdd
		{ 
			get { return _TblSendMailOnAdd; } 
			set { AGPVars.IsDirty = true; _TblSendMailOnAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblSendMailOnAdd")]
		public string TblSendMailOnAdd_Serialized
		{
			get { return TblSendMailOnAdd ? "1" : "0"; }
			set { TblSendMailOnAdd = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblSendMailOnEdit
		{ 
			get { return _TblSendMailOnEdit; } 
			set { AGPVars.IsDirty = true; _TblSendMailOnEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblSendMailOnEdit")]
		public string TblSendMailOnEdit_Serialized
		{
			get { return TblSendMailOnEdit ? "1" : "0"; }
			set { TblSendMailOnEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblSendMailOnDelete
		{ 
			get { return _TblSendMailOnDelete; } 
			set { AGPVars.IsDirty = true; _TblSendMailOnDelete = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblSendMailOnDelete")]
		public string TblSendMailOnDelete_Serialized
		{
			get { return TblSendMailOnDelete ? "1" : "0"; }
			set { TblSendMailOnDelete = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblShowBlankListPage
		{ 
			get { return _TblShowBlankListPage; } 
			set { AGPVars.IsDirty = true; _TblShowBlankListPage = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblShowBlankListPage")]
		public string TblShowBlankListPage_Serialized
		{
			get { return TblShowBlankListPage ? "1" : "0"; }
			set { TblShowBlankListPage = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDetailShowCount
		{ 
			get { return _TblDetailShowCount; } 
			set { AGPVars.IsDirty = true; _TblDetailShowCount = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDetailShowCount")]
		public string TblDetailShowCount_Serialized
		{
			get { return TblDetailShowCount ? "1" : "0"; }
			set { TblDetailShowCount = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDetailAdd
		{ 
			get { return _TblDetailAdd; } 
			set { AGPVars.IsDirty = true; _TblDetailAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDetailAdd")]
		public string TblDetailAdd_Serialized
		{
			get { return TblDetailAdd ? "1" : "0"; }
			set { TblDetailAdd = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDetailEdit
		{ 
			get { return _TblDetailEdit; } 
			set { AGPVars.IsDirty = true; _TblDetailEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDetailEdit")]
		public string TblDetailEdit_Serialized
		{
			get { return TblDetailEdit ? "1" : "0"; }
			set { TblDetailEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDetailView
		{ 
			get { return _TblDetailView; } 
			set { AGPVars.IsDirty = true; _TblDetailView = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDetailView")]
		public string TblDetailView_Serialized
		{
			get { return TblDetailView ? "1" : "0"; }
			set { TblDetailView = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblShowMultipleDetails
		{ 
			get { return _TblShowMultipleDetails; } 
			set { AGPVars.IsDirty = true; _TblShowMultipleDetails = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblShowMultipleDetails")]
		public string TblShowMultipleDetails_Serialized
		{
			get { return TblShowMultipleDetails ? "1" : "0"; }
			set { TblShowMultipleDetails = value == "1"; }
		}

		[XmlAttribute("TblEditReturnPage")]
		public string TblEditReturnPage {
			get { return _TblEditReturnPage; }
			set { AGPVars.IsDirty = true; _TblEditReturnPage = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiPageAdd
		{ 
			get { return _TblMultiPageAdd; } 
			set { AGPVars.IsDirty = true; _TblMultiPageAdd = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiPageAdd")]
		public string TblMultiPageAdd_Serialized
		{
			get { return TblMultiPageAdd ? "1" : "0"; }
			set { TblMultiPageAdd = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiPageEdit
		{ 
			get { return _TblMultiPageEdit; } 
			set { AGPVars.IsDirty = true; _TblMultiPageEdit = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiPageEdit")]
		public string TblMultiPageEdit_Serialized
		{
			get { return TblMultiPageEdit ? "1" : "0"; }
			set { TblMultiPageEdit = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiPageView
		{ 
			get { return _TblMultiPageView; } 
			set { AGPVars.IsDirty = true; _TblMultiPageView = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiPageView")]
		public string TblMultiPageView_Serialized
		{
			get { return TblMultiPageView ? "1" : "0"; }
			set { TblMultiPageView = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblMultiPageSearch
		{ 
			get { return _TblMultiPageSearch; } 
			set { AGPVars.IsDirty = true; _TblMultiPageSearch = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblMultiPageSearch")]
		public string TblMultiPageSearch_Serialized
		{
			get { return TblMultiPageSearch ? "1" : "0"; }
			set { TblMultiPageSearch = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblCheckConcurrentUpdate
		{ 
			get { return _TblCheckConcurrentUpdate; } 
			set { AGPVars.IsDirty = true; _TblCheckConcurrentUpdate = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblCheckConcurrentUpdate")]
		public string TblCheckConcurrentUpdate_Serialized
		{
			get { return TblCheckConcurrentUpdate ? "1" : "0"; }
			set { TblCheckConcurrentUpdate = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUserLevelPriv
		{ 
			get { return _TblUserLevelPriv; } 
			set { AGPVars.IsDirty = true; _TblUserLevelPriv = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUserLevelPriv")]
		public string TblUserLevelPriv_Serialized
		{
			get { return TblUserLevelPriv ? "1" : "0"; }
			set { TblUserLevelPriv = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblDisplayRowCount
		{ 
			get { return _TblDisplayRowCount; } 
			set { AGPVars.IsDirty = true; _TblDisplayRowCount = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblDisplayRowCount")]
		public string TblDisplayRowCount_Serialized
		{
			get { return TblDisplayRowCount ? "1" : "0"; }
			set { TblDisplayRowCount = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUseButtonsForLinks
		{ 
			get { return _TblUseButtonsForLinks; } 
			set { AGPVars.IsDirty = true; _TblUseButtonsForLinks = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUseButtonsForLinks")]
		public string TblUseButtonsForLinks_Serialized
		{
			get { return TblUseButtonsForLinks ? "1" : "0"; }
			set { TblUseButtonsForLinks = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUseDropDownForAction
		{ 
			get { return _TblUseDropDownForAction; } 
			set { AGPVars.IsDirty = true; _TblUseDropDownForAction = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUseDropDownForAction")]
		public string TblUseDropDownForAction_Serialized
		{
			get { return TblUseDropDownForAction ? "1" : "0"; }
			set { TblUseDropDownForAction = value == "1"; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUseDropDownForListOptions
		{ 
			get { return _TblUseDropDownForListOptions; } 
			set { AGPVars.IsDirty = true; _TblUseDropDownForListOptions = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUseDropDownForListOptions")]
		public string TblUseDropDownForListOptions_Serialized
		{
			get { return TblUseDropDownForListOptions ? "1" : "0"; }
			set { TblUseDropDownForListOptions = value == "1"; }
		}

		[XmlAttribute("TblMultiPageType")]
		public string TblMultiPageType {
			get { return _TblMultiPageType; }
			set { AGPVars.IsDirty = true; _TblMultiPageType = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TblUseDropDownForExport
		{ 
			get { return _TblUseDropDownForExport; } 
			set { AGPVars.IsDirty = true; _TblUseDropDownForExport = value; } 
		}
		[JsonIgnore]
		[System.Xml.Serialization.XmlAttribute("TblUseDropDownForExport")]
		public string TblUseDropDownForExport_Serialized
		{
			get { return TblUseDropDownForExport ? "1" : "0"; }
			set { TblUseDropDownForExport = value == "1"; }
		}

		[XmlAttribute("LinkDBID")]
		public string LinkDBID {
			get { return _LinkDBID; }
			set { AGPVars.IsDirty = true; _LinkDBID = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("LinkTableName")]
		public string LinkTableName {
			get { return _LinkTableName; }
			set { AGPVars.IsDirty = true; _LinkTableName = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("LinkTableType")]
		public string LinkTableType {
			get { return _LinkTableType; }
			set { AGPVars.IsDirty = true; _LinkTableType = String.IsNullOrEmpty(value) ? String.Empty : value; } 
		}

		[XmlAttribute("TblPageCaptions")]
		public string TblPageCaptions {
			get { return _TblPageCaptions; }
			// Only CRLF pairs are turned into "|": "List\r\nAdd" becomes "List|Add", while a lone
			// "\n" stays as it is.
			set { AGPVars.IsDirty = true; _TblPageCaptions = String.IsNullOrEmpty(value) ? String.Empty : value.Replace("\r\n", "|"); } 
		}
		
		/// <summary>
		/// The field list is written as repeated Field elements directly under the table in XML and
		/// as a "Fields" array in JSON; its order is what the positional FieldItem overload
		/// indexes.
		/// </summary>
		[JsonProperty(PropertyName = "Fields")]
		[XmlElement("Field")]
		[ComVisible(false)]
		public List<AGPField> _Fields = new List<AGPField>();     // For list of objects

		/// <summary>
		/// The AGPFields object is not serialized; this class only keeps its TblName in step
		/// through the TblName setter.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public AGPFields Fields = new AGPFields();

		/// <summary>
		/// Cursor shared by FieldItem, FieldSeq, AddField and ChangeField: each successful lookup
		/// or change moves it to the field involved, and failed lookups leave it unchanged.
		/// </summary>
		private string m_CurrentFldName = String.Empty;

		/// <summary>
		/// Holds a FldSeq value, not a list index; the two only agree while the sequences run 1 to
		/// N in list order.
		/// </summary>
		private int m_CurrentFldSeq = 0;

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public string CurrentFieldName
		{
			get { return m_CurrentFldName; }
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public int CurrentFieldSequence
		{
			get { return m_CurrentFldSeq; }
		}

		/// <summary>
		/// FieldCount counts list entries directly, so it is also the upper bound for positional
		/// indexes.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public int FieldCount
		{
			get { return _Fields.Count; }
		}

		/// <summary>
		/// Accepts either a field name or a one-based position; any other type, including long,
		/// gives false.
		/// </summary>
		public bool FieldExist(object Index)
		{
			// Name matching is exact and case-sensitive, so "orderid" does not match a field named
			// "OrderID".
			if (Index is string)
				return _Fields.Exists(Fld => Fld.FldName == (string)Index);
			else if (Index is System.Int16 || Index is System.Int32)
			{
				// Only the range is checked: with 3 fields, indexes 1 to 3 give true and 0 or 4
				// give false.
				int nIndex = Convert.ToInt32(Index);
				return nIndex >= 1 && !(nIndex > FieldCount);
			}
			else
				return false;
		}

		/// <summary>
		/// The getter has a side effect: an out-of-range cursor is reset to 1 before the lookup, so
		/// reading this property can move the cursor.
		/// </summary>
		[JsonIgnore]
        public AGPField CurrentFieldItem
        {
            get
			{ 
				// With 4 fields and a cursor of 7, the cursor becomes 1 and the field whose FldSeq
				// is 1 is returned.
				if (m_CurrentFldSeq <= 0 || m_CurrentFldSeq > FieldCount)
					m_CurrentFldSeq = 1;
				// Lookup is by FldSeq, not by position, so it returns null if no field carries
				// that sequence, which includes an empty list where the cursor is reset to 1 but
				// nothing matches.
				return _Fields.Find(Fld => Fld.FldSeq == m_CurrentFldSeq);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of Index to the name or position overload; other types
        /// give null and do not move the cursor.
        /// </summary>
        public AGPField FieldItem(object Index)
        {
            if (Index is string)
				return FieldItem((string)Index);
			else if (Index is System.Int16 || Index is System.Int32)
				return FieldItem(Convert.ToInt32(Index));
			else
				return null;
        }

		private AGPField FieldItem(string Index)
		{
			// Exact, case-sensitive name match; on a hit the cursor moves to this field's name and
			// sequence.
			AGPField objF = _Fields.Find(Fld => Fld.FldName == Index);
			if (objF != null)
			{
				m_CurrentFldName = objF.FldName;
				m_CurrentFldSeq = objF.FldSeq;
				return objF;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Positional lookup: Index is one-based over list order, whatever the fields' FldSeq
		/// values are.
		/// </summary>
		private AGPField FieldItem(int Index)
		{
			// With 5 fields, Index 3 returns _Fields[2], and 0 or 6 return null without touching
			// the cursor.
			if (Index >= 1 && !(Index > _Fields.Count))
			{
				AGPField objF = _Fields.ElementAt(Index - 1);
				m_CurrentFldName = objF.FldName;
				m_CurrentFldSeq = objF.FldSeq;
				return objF;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Moves the cursor by name or position without returning the field; an unmatched index
		/// leaves the cursor where it was.
		/// </summary>
		public void SetFieldItem(object Index)
        {
            if (Index is string)
				SetFieldItem((string)Index);
			else if (Index is System.Int16 || Index is System.Int32)
				SetFieldItem(Convert.ToInt32(Index));
        }

        private void SetFieldItem(string Index)
        {
            FieldItem(Index);
        }

        private void SetFieldItem(int Index)
        {
            FieldItem(Index);
        }

        /// <summary>
        /// Finds a field by its FldSeq value rather than its place in the list, and moves the
        /// cursor to it when found.
        /// </summary>
        public AGPField FieldSeq(int Index)
        {
			AGPField objF = _Fields.Find(Fld => Fld.FldSeq == Index);
			if (objF != null)
			{
				m_CurrentFldName = objF.FldName;
				m_CurrentFldSeq = objF.FldSeq;
				return objF;
			}
			else
			{
				return null;
			}
        }

        /// <summary>
        /// Moves the cursor by sequence number, discarding the field; no match leaves the cursor as
        /// it was.
        /// </summary>
        public void SetFieldSeq(int Index)
        {
            FieldSeq(Index);
        }

		/// <summary>
		/// Returns false for an empty name or an exact duplicate; otherwise either renames a field
		/// that differs only in case or appends a new field, and returns true in both successful
		/// cases.
		/// </summary>
		public bool AddField(string Name)
		{
			if (String.IsNullOrEmpty(Name))
				return false;
			else if (FieldExist(Name))
				return false;
			else
			{
				// A name that differs from an existing one only in case renames that field instead
				// of adding a second one: with "OrderID" present, AddField("orderid") calls
				// ChangeField("OrderID", "orderid").
				string FldName = FieldExistWithDifferentCase(Name);
				if (!String.IsNullOrEmpty(FldName))
					return ChangeField(FldName, Name);
				else
				{
					AGPField objF = new AGPField();
					objF.FldName = Name;
					// The new field takes the next sequence after the current count, so three
					// fields numbered 1 to 3 give the new one 4; this relies on sequences staying
					// contiguous, which DeleteField maintains.
					objF.FldSeq = _Fields.Count + 1;
					_Fields.Add(objF);
					// The cursor moves to the new field so callers can fill it in through the
					// cursor right after adding.
					m_CurrentFldName = objF.FldName;
					m_CurrentFldSeq = objF.FldSeq;
					return true;
				}
			}
		}

		/// <summary>
		/// Returns the stored name of the first field that matches Index ignoring case, or an empty
		/// string when none does.
		/// </summary>
		private string FieldExistWithDifferentCase(string Index)
		{
			AGPField objF = _Fields.Find(Fld => Fld.FldName.ToLowerInvariant() == Index.ToLowerInvariant());
			if (objF != null)
				return objF.FldName;
			else 
				return String.Empty;
		}

		/// <summary>
		/// Renames a field and carries the new name into every setting that refers to it by name;
		/// returns true on success or when the names are identical.
		/// </summary>
		public bool ChangeField(string OldName, string NewName)
		{
			if (String.IsNullOrEmpty(OldName) || String.IsNullOrEmpty(NewName))
			{
				return false;
			}
			else if (OldName == NewName) 
			{
				// Identical names count as success with nothing changed, so none of the reference
				// updates or extension and language calls run.
				return true;
			}
			else if (FieldExist(OldName) && ((OldName.ToLowerInvariant() == NewName.ToLowerInvariant()) || (OldName.ToLowerInvariant() != NewName.ToLowerInvariant() && !FieldExist(NewName))))
			{
				// Reaching here needs OldName to exist and either the names to differ only in case
				// or NewName not to be an existing field; anything else falls through to false.
				AGPField objF = FieldItem(OldName);
				objF.FldName = NewName;
				// Every loaded table in the project is scanned, this one included, and any field
				// whose lookup points at this table has its link, display, second display and
				// order-by names updated when they equal OldName.
				foreach (AGPTable tbl in AGPVars.PROJ.DB._Tables)
				{
					// Tables that are not loaded are skipped, so their lookup settings keep the
					// old name.
					if (tbl.TblLoaded)
					{
						foreach (AGPField fld in tbl._Fields)
						{
							if (!String.IsNullOrEmpty(fld.FldTagLnkTbl) && fld.FldTagLnkTbl == this.TblName)
							{
								if (fld.FldTagLnkFld == OldName) fld.FldTagLnkFld = NewName;
								if (fld.FldTagLnkDisplay == OldName) fld.FldTagLnkDisplay = NewName;
								if (fld.FldTagLnkDisp2 == OldName) fld.FldTagLnkDisp2 = NewName;
								if (fld.FldTagLnkOrderBy == OldName) fld.FldTagLnkOrderBy = NewName;
							}
						}
					}
				}
				// Within this table, file, image size, link and tooltip settings of every field
				// that name OldName are switched to NewName.
				foreach (AGPField objFld in _Fields)
				{
					if (objFld.FileNameFld == OldName) objFld.FileNameFld = NewName;
					if (objFld.FileTypeFld == OldName) objFld.FileTypeFld = NewName;
					if (objFld.FileSizeFld == OldName) objFld.FileSizeFld = NewName;
					if (objFld.ImageWidthFld == OldName) objFld.ImageWidthFld = NewName;
					if (objFld.ImageHeightFld == OldName) objFld.ImageHeightFld = NewName;
					if (objFld.FldHrefFld == OldName) objFld.FldHrefFld = NewName;
					if (objFld.FldTooltipFld == OldName) objFld.FldTooltipFld = NewName;
				}
				// The cursor follows the renamed field, keeping its sequence number.
				m_CurrentFldName = NewName;
				m_CurrentFldSeq = objF.FldSeq;
				
				// Clean up customized extensions
				common.RenameFieldInExtensions(TblName, OldName, NewName);

				// Rename field phrase in language folder
				AGPVars.PROJ.Language.RenameField(TblName, OldName, NewName);

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Removes a field by exact name and closes the gap in the sequence numbers; returns false
		/// for an empty or unknown name.
		/// </summary>
		public bool DeleteField(string Index)
		{
			if (String.IsNullOrEmpty(Index))
				return false;
			else if (!FieldExist(Index))
				return false;
			else
			{
				// This lookup also moves the cursor to the field about to be removed.
				AGPField objF = FieldItem(Index);
				int seq = objF.FldSeq;
				// Every field at or after the removed one moves down by one, the removed field
				// included: sequences 1, 2, 3, 4 with 2 removed end as 1, 2, 3 for the remaining
				// fields.
				foreach (AGPField obj in _Fields)
				{
					if (obj.FldSeq >= seq)
						obj.FldSeq -= 1;
				}

				// Clean up customized extensions
				common.RemoveFieldFromExtensions(TblName, Index);

				// Delete field phrase in language folder
				AGPVars.PROJ.Language.DeleteFieldPhrase(TblName, Index);

				// After removal the cursor still holds the removed field's name and its old
				// sequence number, which now belongs to the field that followed it.
				return _Fields.Remove(objF);
			}
		}

        /// <summary>
        /// Reads a public property by its exact, case-sensitive name through reflection; an unknown
        /// name gives String.Empty, which cannot be told apart from a property whose value is an
        /// empty string.
        /// </summary>
        public object GetV(string Name)
        {
            // GetProperty only finds properties, so public fields such as TblSysGenOption or
            // ControlList are not reachable through this method.
            PropertyInfo prop = GetType().GetProperty(Name);

            if (prop != null)
                return prop.GetValue(this, null);
            else
                return String.Empty;
        }

        /// <summary>
        /// Writes a public property by name, converting the value to the property's type, and
        /// returns false instead of throwing when the name is unknown or conversion or assignment
        /// fails.
        /// </summary>
        public bool SetV(string Name, object Value)
        {
            PropertyInfo prop = GetType().GetProperty(Name);

            if (prop != null)
            {
                try
                {
                    // Convert.ChangeType turns "25" into 25 for TblRecPerPage, but "1" cannot
                    // become a bool, so boolean options need "True"/"False" or their _Serialized
                    // string property; setting a read-only property such as CurrentFieldName also
                    // fails and returns false.
                    prop.SetValue(this, Convert.ChangeType(Value, prop.PropertyType), null);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

		/// <summary>
		/// Fills the table from a schema table object: adds its fields, marks the table generated
		/// and loaded, computes the key, parses the custom SQL for custom views and then applies
		/// the table defaults.
		/// </summary>
		public void Load_ewDB(object Tbl)
		{
			ewsqlx2.ewSQLTable obj = (ewsqlx2.ewSQLTable)Tbl;
			object obFlds = obj.Fields;
			ewsqlx2.ewSQLFields objFlds = (ewsqlx2.ewSQLFields)obFlds;
			// Schema fields are read by zero-based index and added in that order, so their order
			// sets both list positions and FldSeq values for new fields.
			for (int i = 0; i < objFlds.Count; i++)
			{
				object obFldLoop = objFlds.Item(i);
				ewsqlx2.ewSQLField objFldLoop = (ewsqlx2.ewSQLField)obFldLoop;
                string newFld = objFldLoop.Name;
                // Field details are loaded only when AddField succeeds; a name that already exists
                // with the same case is skipped and keeps its current settings, while a case
                // variant is renamed and then loaded.
                if (AddField(newFld))
                {
                    AGPField objFld = FieldItem(newFld);
					objFld.LoadFld_ewDB(objFldLoop);
                }
			}
			// _TblGen is set directly, so this does not clear TblGenList or change menu visibility
			// as the TblGen setter would.
			_TblGen = true;
			TblLoaded = true;
			// The key must be computed before LoadTableDefault, which grants view, add, edit,
			// delete and copy only when TblKey is not empty.
			SetTblKey();
			// Only custom views have their SQL parsed, and their stored custom error is cleared
			// afterwards.
			if (obj.TableType == "CUSTOMVIEW")
			{
				ParseCustomSql();
				this.TblCustomError = String.Empty;
			}
			// LoadTableDefault goes through the property setters, so this also marks the project
			// dirty and may update menu captions.
			LoadTableDefault();
		}
		
		/// <summary>
		/// Maps each field of a custom view back to its source expression, table and column by
		/// parsing TblCustomSQL with the current database type.
		/// </summary>
		public void ParseCustomSql()
		{
			// Get database type
			int DBMSType = AGPVars.CurrentDBMSType;
			// Any database type outside 1 to 5 falls back to 1 before parsing.
			if (DBMSType < 1 || DBMSType > 5)
				DBMSType = 1;

			// Call API to parse
			string sql = TblCustomSQL;
    		ewUtils.SQLParser2 pSQLParser = new ewUtils.SQLParser2();
    		// When parsing fails, no field is changed and their earlier source settings stay as
    		// they were.
    		if (pSQLParser.ParseSQL(sql, DBMSType))
    		{
    			foreach (AGPField fld in _Fields)
    			{
					// The out variables are reset for each field so nothing from the previous
					// field carries over into this one.
					string sScript = string.Empty;
					string sTable = string.Empty;
					string sField = string.Empty;
					bool bIsAlias = false;
					string sFldName = fld.FldName;
					pSQLParser.GetScript(sFldName, ref sScript, ref sTable, ref sField, ref bIsAlias);
					// When the plain name gives no script, the lookup is repeated with the name
					// wrapped in the database's start and end quote strings, for SQL that writes
					// the column quoted.
					if (String.IsNullOrEmpty(sScript)) // Try again quote it first
					{ 
						string sQuotedFldName = AGPVars.PROJ.DB.DBQuoteS + sFldName + AGPVars.PROJ.DB.DBQuoteE;
						pSQLParser.GetScript(sQuotedFldName, ref sScript, ref sTable, ref sField, ref bIsAlias);
					}
					// Results are stored even when neither lookup found a script, so an unresolved
					// field ends up with whatever the parser left in the variables.
					fld.FldAlias = bIsAlias;
					fld.FldSourceName = sScript;
					fld.FldSourceTable = sTable;
					fld.FldSourceField = sField;
    			}
    		}
		}

		/// <summary>
		/// Resets the table's main options to their starting values; every assignment goes through
		/// a setter, so this marks the project dirty and can update menus through TblCaption.
		/// </summary>
		public void LoadTableDefault()
		{
			// The caption is derived from TblName with common.caption and replaces any earlier
			// caption.
			this.TblCaption = common.caption(TblName);
			this.TblDefault = false;
			this.TblList = true;
			
			// Full view, add, edit, delete and copy are turned on only for a table, or a link to a
			// table, that has a key; views, reports and keyless tables get them all turned off.
			if ((this.TblType == "TABLE" || this.LinkTableType == "TABLE") && !string.IsNullOrEmpty(this.TblKey))
			{
				this.TblView = true;
				this.TblAdd = true;
				this.TblEdit = true;
				this.TblDelete = true;
				this.TblCopy = true;
				// Keyed tables also have TblSQL cleared, while other tables keep whatever TblSQL
				// already held.
				this.TblSQL = string.Empty;
			}
			else 
			{
				this.TblView = false;
				this.TblAdd = false;
				this.TblEdit = false;
				this.TblDelete = false;
				this.TblCopy = false;
			}
			this.TblAddOpt = false;
			// Reports are marked not updatable and every other type updatable.
			if (this.TblType == "REPORT")
            {
				this.TblUpdatable = false;
			}
            else
            {
				this.TblUpdatable = true;
            }
			// Reports get no search and a report security setting derived from the database
			// default; other types get basic search and the database default itself.
			if (this.TblType == "REPORT")
            {
				this.TblSrchType = "NONE";
				this.TblSecurity = common.ReportSecDefault(AGPVars.PROJ.DB.SecDefault);
			}
            else
            {
				this.TblSrchType = "BASIC";
				this.TblSecurity = AGPVars.PROJ.DB.SecDefault;
			}
			// These last options are set the same way for every table type.
			this.TblUserIDAllow = 0;
			this.TblUserLevelPriv = true;
			this.TblDisplayRowCount = false;
			this.TblUseButtonsForLinks = true;
			this.TblUseDropDownForAction = true;
			this.TblUseDropDownForListOptions = true;
			this.TblUseDropDownForExport = true;
		}
		
		#region Private variables
		/// <summary>
		/// Starting values used before registry defaults and loaded data are applied; most are
		/// false, empty or 0.
		/// </summary>
		private string _TblSchema = string.Empty;
		private string _TblName = String.Empty;
		private string _TblType = string.Empty;
		/// <summary>
		/// Internal rather than private so code elsewhere in the assembly can change the generate
		/// flag without the TblGen setter's side effects.
		/// </summary>
		internal bool _TblGen = false;
		private string _TblGenList = string.Empty;
		private bool _TblList = false;
		private bool _TblView = false;
		private bool _TblInlineEdit = false;
		private bool _TblGridEdit = false;
		private bool _TblEdit = false;
		private bool _TblEditConfirm = false;
		private bool _TblEditCaptcha = false;
		private bool _TblGridAdd = false;
		private bool _TblAdd = false;
		private string _TblAddReturnPage = string.Empty;
		private bool _TblAddOpt = false;
		private bool _TblAddConfirm = false;
		private bool _TblAddCaptcha = false;
		private bool _TblInlineAdd = false;
		private bool _TblInlineCopy = false;
		private bool _TblMultiUpdate = false;
		private bool _TblMultiUpdateConfirm = false;
		private int _TblAnonymous = 0;
		private bool _TblIsMaster = false;
		private bool _TblIsDetail = false;
		private bool _TblDelete = false;
		private string _TblCaption = string.Empty;
		private bool _TblUpdatable = false;
		private string _TblSQL = string.Empty;
		private string _TblError = string.Empty;
		private string _TblSrchType = string.Empty;
		private bool _TblSearchHighlight = false;
		private string _TblSearchColor = string.Empty;
		private bool _TblSearch = false;
		private bool _TblBasicSearch = false;
		private bool _TblExtendedBasicSearch = false;
		private string _TblBasicSearchDefault = string.Empty;
		private string _TblBasicSearchTypeDefault = string.Empty;
		private int _TblExtSearchFldPerRow = 0;
		private bool _TblDefault = false;
		private bool _TblCopy = false;
		private string _TblFilter = string.Empty;
		private string _TblUserIDFld = string.Empty;
		private string _TblSecurity = string.Empty;
		private int _TblUserIDAllow = 0;
		/// <summary>
		/// These three public fields are kept out of both serializers and, being fields, are
		/// invisible to GetV, SetV and the registry defaults.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public string TblSysGenUnits = string.Empty;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public string TblSysGenOption = string.Empty;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public string TblUserGenOption = string.Empty;
		private bool _TblExpanded = false;
		private bool _TblLoaded = false;
		/// <summary>
		/// One of the few options that start as true, along with IncludeFiles, TblUseGlobal,
		/// TblBottomPageLink and TblUserLevelPriv.
		/// </summary>
		private bool _TblRptShowDetails = true;
		private bool _TblRptShowGrandTotal = false;
		private string _OutputFolder = string.Empty;
		private bool _IncludeFiles = true;
		private string _TblReportType = string.Empty;
		private string _TblCustomSQL = string.Empty;
		private string _TblCustomError = string.Empty;
		private string _TblRptSrc = string.Empty;
		private int _TblRptIndent = 0;
		private bool _TblUseGlobal = true;
		private int _TblRecPerPage = 0;
		private string _TblRecPerPageList = string.Empty;
		private bool _TblPrinterFriendly = false;
		private bool _TblExportHtml = false;
		private bool _TblExportWord = false;
		private bool _TblExportExcel = false;
		private bool _TblExportXml = false;
		private bool _TblExportCsv = false;
		private bool _TblExportEmail = false;
		private bool _TblExportPDF = false;
		private string _TblExportType = string.Empty;
		private bool _TblImport = false;
		private string _TblGridAddReturnPage = string.Empty;
		private string _TblGridEditReturnPage = string.Empty;
		private int _TblRecPerRow = 0;
		private bool _TblMultiDelete = false;
		private int _TblSortType = 0;
		private int _TblPagerStyle = 0;
		private bool _TblTopPageLink = false;
		private bool _TblBottomPageLink = true;
		private bool _TblViewExport = false;
		private bool _TblListExport = false;
		private bool _TblLinkOnLeft = false;
		private bool _TblInlineDelete = false;
		private bool _TblDetailViewPaging = false;
		private bool _TblDetailEditPaging = false;
		private bool _TblModalSearch = false;
		private bool _TblModalAdd = false;
		private bool _TblModalEdit = false;
		private bool _TblModalUpdate = false;
		private bool _TblModalView = false;
		private bool _TblAuditTrail = false;
		private bool _TblSendMailOnAdd = false;
		private bool _TblSendMailOnEdit = false;
		private bool _TblSendMailOnDelete = false;
		private bool _TblShowBlankListPage = false;
		private bool _TblDetailShowCount = false;
		private bool _TblDetailAdd = false;
		private bool _TblDetailEdit = false;
		private bool _TblDetailView = false;
		private bool _TblShowMultipleDetails = false;
		private string _TblEditReturnPage = string.Empty;
		private bool _TblMultiPageAdd = false;
		private bool _TblMultiPageEdit = false;
		private bool _TblMultiPageView = false;
		private bool _TblMultiPageSearch = false;
		private bool _TblCheckConcurrentUpdate = false;
		private bool _TblUserLevelPriv = true;
		private bool _TblDisplayRowCount = false;
		private bool _TblUseButtonsForLinks = false;
		private bool _TblUseDropDownForAction = false;
		private bool _TblUseDropDownForListOptions = false;
		private string _TblMultiPageType = string.Empty;
		private bool _TblUseDropDownForExport = false;
		private string _LinkDBID = string.Empty;
		private string _LinkTableName = string.Empty;
		private string _LinkTableType = string.Empty;
		private string _TblPageCaptions = string.Empty;
		/// <summary>
		/// The control list is kept in memory only and is not written by either serializer.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		[JsonIgnore]
		public AGControlItems ControlList = new AGControlItems();
		private string m_TblName = "";
		#endregion

		#region Constructor
		/// <summary>
		/// Field initializers have already run when LoadDefault is called, so the Fields object and
		/// every backing field exist before any registry value is applied through a setter.
		/// </summary>
		internal AGPTable() 
		{
			LoadDefault();
		}

		#region Load default value from registry
		/// <summary>
		/// Applies per-user defaults stored as values under the settings key's "Table" subkey,
		/// matching each value name to a public property of the same name.
		/// </summary>
		private void LoadDefault()
		{
			RegistryKey rk = Registry.CurrentUser;
			string key = common.reg_Section_Settings + "\\" + "Table";
			// A missing subkey leaves the starting values unchanged.
			RegistryKey rks = rk.OpenSubKey(key);
			if (rks != null)
			{
				foreach (string valuename in rks.GetValueNames())
				{
					object value = rks.GetValue(valuename);
					// Value names with no matching public property are ignored.
					System.Reflection.PropertyInfo prop = GetType().GetProperty(valuename);
					if (prop != null)
					{
						try
						{
							// Bool, int and long properties are converted from the stored value,
							// so a DWORD of 0 gives false and any other number true; other
							// properties get the raw value, and any conversion or assignment error
							// is swallowed so one bad value does not stop the rest.
							if (prop.PropertyType == typeof(bool))
								prop.SetValue(this, Convert.ToBoolean(value), null);
							else if (prop.PropertyType == typeof(int))
								prop.SetValue(this, Convert.ToInt32(value), null);
							else if (prop.PropertyType == typeof(long))
								prop.SetValue(this, Convert.ToInt64(value), null);
							else
								prop.SetValue(this, value, null);
						}
						catch (Exception)
						{
						}
					}
				}
				// The subkey is closed only on this path, since no key was opened when it was
				// missing.
				rks.Close();
			}
		}
		#endregion
		
		#endregion
		
		#region Destructor
		~AGPTable()
		{
		}
		#endregion
		
	}
}
