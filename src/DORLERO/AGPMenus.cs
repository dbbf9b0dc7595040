/*
 * Manages the project's menu entries: AGPMenus forwards each call to the current project in
 * AGPVars.PROJ, which holds the actual list, while AGPMenu is the serializable record for one
 * entry. Every AGPMenu setter raises the global AGPVars.IsDirty flag, and deserializers go through
 * those setters too, so loading menus also marks the project modified. Integer and boolean members
 * are hidden from XML and mirrored by string *_Serialized properties that are written as XML
 * attributes but skipped by Json.NET, so XML carries text forms while JSON carries the typed
 * values.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using Newtonsoft.Json;
using System.Xml;

namespace DORLERO
{
	/// <summary>
	/// DefaultMember lets late-bound callers index the collection directly, resolving to Item.
	/// </summary>
	[DefaultMember("Item")]
	public class AGPMenus
	{
		/// <summary>
		/// Every parameter has a default, so callers pass only what they need; MenuId and
		/// MenuDisplayOrder default to -1 and are handed to the project unchanged.
		/// </summary>
		public bool AddMenu(int MenuId = -1, string MenuText = "", int MenuParentId = -1, bool MenuGroup = false, string MenuSource = "", string MenuExtUrl = "", int MenuAnonymous = 0, string MenuSecurity = "", string MenuUrl = "", bool MenuCustomUrl = false, int MenuLevel = 0, bool MenuShow = true, int MenuDisplayOrder = -1, string MenuIconClass = "", bool MenuNavbar = false)
		{
			return AGPVars.PROJ.AddMenu(MenuId, MenuText, MenuParentId, MenuGroup, MenuSource, MenuExtUrl, MenuAnonymous, MenuSecurity, MenuUrl, MenuCustomUrl, MenuLevel, MenuShow, MenuDisplayOrder, MenuIconClass, MenuNavbar);
		}

		/// <summary>
		/// All fifteen values are required here, so callers must resend the unchanged ones as well.
		/// </summary>
		public bool ChangeMenu(int MenuId, string MenuText, int MenuParentId, bool MenuGroup, string MenuSource, string MenuExtUrl, int MenuAnonymous, string MenuSecurity, string MenuUrl, bool MenuCustomUrl, int MenuLevel, bool MenuShow, int MenuDisplayOrder, string MenuIconClass, bool MenuNavbar)
		{
			return AGPVars.PROJ.ChangeMenu(MenuId, MenuText, MenuParentId, MenuGroup, MenuSource, MenuExtUrl, MenuAnonymous, MenuSecurity, MenuUrl, MenuCustomUrl, MenuLevel, MenuShow, MenuDisplayOrder, MenuIconClass, MenuNavbar);
		}

		public bool DeleteMenu(int Id)
		{
			return AGPVars.PROJ.DeleteMenu(Id);
		}

		public bool DeleteMenuBySource(string Source)
		{
			return AGPVars.PROJ.DeleteMenuBySource(Source);
		}

		public void Sort()
		{
			AGPVars.PROJ.SortMenu();
		}

		public int Count()
		{
			return AGPVars.PROJ.MenuCount;
		}

		public bool MenuHasID(int Id)
		{
			return AGPVars.PROJ.MenuHasId(Id);
		}

		public AGPMenu GetItemByID(int Id)
		{
			return AGPVars.PROJ.GetMenuItemById(Id);
		}

		public bool MenuHasTable(string Source, string Name)
		{
			return AGPVars.PROJ.MenuHasTable(Source, Name);
		}

		public AGPMenu GetItemByTableName(string Source, string Name)
		{
			return AGPVars.PROJ.GetMenuItemByTableName(Source, Name);
		}

		public AGPMenu Item(int Id)
		{
			return AGPVars.PROJ.MenuItem(Id);
		}
	}

	[Serializable]
	public class AGPMenu
	{
		/// <summary>
		/// These are the values a new or partly deserialized entry starts with: no parent is -1,
		/// shown is true, and everything else is empty, false or zero.
		/// </summary>
		private int _MenuId = 0;
		private string _MenuText = string.Empty;
		private int _MenuParentId = -1;
		private bool _MenuGroup = false;
		private string _MenuSource = string.Empty;
		private string _MenuExtUrl = string.Empty;
		private int _MenuAnonymous = 0;
		private string _MenuSecurity = string.Empty;
		private string _MenuUrl = string.Empty;
		private bool _MenuCustomUrl = false;
		private int _MenuLevel = 0;
		private bool _MenuShow = true;
		private int _MenuDisplayOrder = 0;
		private string _MenuIconClass = string.Empty;
		private bool _MenuNavbar = false;

		[XmlIgnore]
		public int MenuId
		{
			get
			{
				return _MenuId;
			}
			set
			{
				// Marks the whole project modified even when the new value equals the old one.
				AGPVars.IsDirty = true;
				_MenuId = value;
			}
		}

		/// <summary>
		/// JsonIgnore keeps this text twin out of JSON, where the typed MenuId is written instead;
		/// XmlIgnore on MenuId does the reverse for XML.
		/// </summary>
		[JsonIgnoreAttribute]
		[XmlAttribute("MenuID")]
		public string MenuId_Serialized
		{
			get
			{
				return MenuId.ToString();
			}
			set
			{
				// Null or empty text becomes 0; other non-numeric text makes Convert.ToInt32 throw
				// FormatException, and numbers outside the Int32 range throw OverflowException.
				MenuId = Convert.ToInt32((string.IsNullOrEmpty(value) ? "0" : value));
			}
		}

		[XmlAttribute("MenuText")]
		public string MenuText
		{
			get
			{
				return _MenuText;
			}
			set
			{
				AGPVars.IsDirty = true;
				// Null is stored as an empty string, so the getter never returns null; the other
				// string properties follow the same rule.
				_MenuText = (string.IsNullOrEmpty(value) ? string.Empty : value);
			}
		}

		[XmlIgnore]
		public int MenuParentId
		{
			get
			{
				return _MenuParentId;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuParentId = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuParentID")]
		public string MenuParentId_Serialized
		{
			get
			{
				return MenuParentId.ToString();
			}
			set
			{
				// A missing attribute leaves the -1 field default because the setter is never
				// called, but an empty attribute sets the parent to 0.
				MenuParentId = Convert.ToInt32((string.IsNullOrEmpty(value) ? "0" : value));
			}
		}

		[XmlIgnore]
		public bool MenuGroup
		{
			get
			{
				return _MenuGroup;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuGroup = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuGroup")]
		public string MenuGroup_Serialized
		{
			get
			{
				// Booleans are written as 1 or 0.
				return (MenuGroup ? "1" : "0");
			}
			set
			{
				// Only the exact text 1 reads as true; true, yes or any other text reads as false.
				MenuGroup = (value == "1");
			}
		}

		[XmlAttribute("MenuSource")]
		public string MenuSource
		{
			get
			{
				return _MenuSource;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuSource = (string.IsNullOrEmpty(value) ? string.Empty : value);
			}
		}

		[XmlAttribute("MenuExtUrl")]
		public string MenuExtUrl
		{
			get
			{
				return _MenuExtUrl;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuExtUrl = (string.IsNullOrEmpty(value) ? string.Empty : value);
			}
		}

		[XmlIgnore]
		public int MenuAnonymous
		{
			get
			{
				return _MenuAnonymous;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuAnonymous = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuAnonymous")]
		public string MenuAnonymous_Serialized
		{
			get
			{
				return MenuAnonymous.ToString();
			}
			set
			{
				MenuAnonymous = Convert.ToInt32((string.IsNullOrEmpty(value) ? "0" : value));
			}
		}

		[XmlAttribute("MenuSecurity")]
		public string MenuSecurity
		{
			get
			{
				return _MenuSecurity;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuSecurity = (string.IsNullOrEmpty(value) ? string.Empty : value);
			}
		}

		[XmlAttribute("MenuUrl")]
		public string MenuUrl
		{
			get
			{
				return _MenuUrl;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuUrl = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[XmlIgnore]
		public bool MenuCustomUrl
		{
			get
			{
				return _MenuCustomUrl;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuCustomUrl = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuCustomUrl")]
		public string MenuCustomUrl_Serialized
		{
			get
			{
				return (MenuCustomUrl ? "1" : "0");
			}
			set
			{
				MenuCustomUrl = (value == "1");
			}
		}

		[XmlIgnore]
		public int MenuLevel
		{
			get
			{
				return _MenuLevel;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuLevel = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuLevel")]
		public string MenuLevel_Serialized
		{
			get
			{
				return MenuLevel.ToString();
			}
			set
			{
				MenuLevel = Convert.ToInt32((string.IsNullOrEmpty(value) ? "0" : value));
			}
		}

		[XmlIgnore]
		public bool MenuShow
		{
			get
			{
				return _MenuShow;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuShow = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuShow")]
		public string MenuShow_Serialized
		{
			get
			{
				return (MenuShow ? "1" : "0");
			}
			set
			{
				MenuShow = (value == "1");
			}
		}

		[XmlIgnore]
		public int MenuDisplayOrder
		{
			get
			{
				return _MenuDisplayOrder;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuDisplayOrder = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuDisplayOrder")]
		public string MenuDisplayOrder_Serialized
		{
			get
			{
				return MenuDisplayOrder.ToString();
			}
			set
			{
				// The same empty-to-zero rule applies here; the field defaults to 0 while
				// AddMenu's parameter defaults to -1.
				MenuDisplayOrder = Convert.ToInt32((string.IsNullOrEmpty(value) ? "0" : value));
			}
		}

		[XmlAttribute("MenuIconClass")]
		public string MenuIconClass
		{
			get
			{
				return _MenuIconClass;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuIconClass = (string.IsNullOrEmpty(value) ? string.Empty : value);
			}
		}

		[XmlIgnore]
		public bool MenuNavbar
		{
			get
			{
				return _MenuNavbar;
			}
			set
			{
				AGPVars.IsDirty = true;
				_MenuNavbar = value;
			}
		}

		[JsonIgnoreAttribute]
		[XmlAttribute("MenuNavbar")]
		public string MenuNavbar_Serialized
		{
			get
			{
				return (MenuNavbar ? "1" : "0");
			}
			set
			{
				MenuNavbar = (value == "1");
			}
		}
	}
}
