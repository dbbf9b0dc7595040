using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Xml;
using Microsoft.Win32;
using System.Linq;
using Newtonsoft.Json;
//-------------------------------------------------------------------------------
// AGP Field Class

using DORLERO;

namespace DORLERO {
	/// <summary>
	/// Equilvalent visual basic type - table field
	/// </summary>
	[Serializable()]
	public class AGPField {

		/// <summary>
		/// New fields start from the registry defaults, which override the field initializers
		/// below. Every property setter marks the project dirty, even when the value is unchanged.
		/// </summary>
		internal AGPField() {
			LoadDefault();
		} // AGPField

		// Load default field properties from registry
		private void LoadDefault() {
			// Each value name under HKCU\reg_Section_Settings\Field is matched case-sensitively to
			// a public property of the same name; unknown names are ignored.
			RegistryKey Root = Registry.CurrentUser;
			string KeyName = common.reg_Section_Settings + "\\Field";
			RegistryKey FieldKey = Root.OpenSubKey(KeyName);
			if (FieldKey != null) {
				// Values are assigned through the setters, so a FldName value also recomputes
				// FldVar.
				foreach (string Name in FieldKey.GetValueNames()) {
					object Value = FieldKey.GetValue(Name);
					System.Reflection.PropertyInfo p = this.GetType().GetProperty(Name);
					if (p != null) {
						// Only bool, int and long are converted. Any other property gets the raw
						// registry object, so a string property needs a string registry value or
						// SetValue throws ArgumentException.
						if (p.PropertyType == typeof(bool))
							p.SetValue(this, Convert.ToBoolean(Value), null);
						else if (p.PropertyType == typeof(int))
							p.SetValue(this, Convert.ToInt32(Value), null);
						else if (p.PropertyType == typeof(long))
							p.SetValue(this, Convert.ToInt64(Value), null);
						else
							p.SetValue(this, Value, null);
					}
				}
				FieldKey.Close();
			}
		} // LoadDefault

		// Sync variables
		[JsonIgnore()]
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSync {
			get;
			set;
		} // FldSync

		/// <summary>
		/// FldSync, FldSyncMessage and FldSeq are ignored by both serializers and never persisted.
		/// </summary>
		[JsonIgnore()]
		[System.Xml.Serialization.XmlIgnore()]
		public string FldSyncMessage {
			get;
			set;
		} // FldSyncMessage

		[JsonIgnore()]
		[System.Xml.Serialization.XmlIgnore()]
		public int FldSeq {
			get;
			set;
		} // FldSeq

		// Define shared variables

		[System.Xml.Serialization.XmlAttribute("FldName")]
		public string FldName {
			get { return this._FldName; }
			// Null becomes empty. Every set recomputes FldVar from the name with the "x_" prefix
			// and replaces any custom FldVar, so a custom one must be set after FldName.
			set {
				AGPVars.IsDirty = true;
				_FldName = string.IsNullOrEmpty(value) ? string.Empty : value;
				FldVar = AGPVars.strfieldName(_FldName, "x_");
			}
		}

		/// <summary>
		/// Left out of XML but not out of JSON. When JSON is read, a stored FldVar that appears
		/// after FldName overwrites the computed one.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public string FldVar {
			get;
			set;
		} // FldVar

		[System.Xml.Serialization.XmlIgnore()]
		public string FldParm {
			get {
				// Drops the first two characters, the "x_" prefix; for example FldVar "x_Price"
				// gives "Price". A FldVar of two characters or fewer gives an empty string.
				return (!string.IsNullOrEmpty(this.FldVar) && this.FldVar.Length >= 2) ? this.FldVar.Substring(2) : string.Empty;
			}
		}

		/// <summary>
		/// An alias for FldName, ignored by JSON so the name is not written twice.
		/// </summary>
		[JsonIgnore()]
		[System.Xml.Serialization.XmlIgnore()]
		public string Key {
			get {
				return FldName;
			}
			set {
				FldName = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		} // Key

		private string _FldName = string.Empty;

		// Specifies if the field is an alias field
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldAlias {
			get { return this._FldAlias; }
			set {
				AGPVars.IsDirty = true;
				this._FldAlias = value;
			}
		}

		/// <summary>
		/// Booleans go to XML as "1"/"0" attributes through these *_Serialized string properties,
		/// while JSON carries the typed property. The same pattern repeats for every bool below.
		/// </summary>
		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAlias")]
		public string FldAlias_Serialized {
			get {
				return FldAlias ? "1" : "0";
			}
			set {
				// Only the exact text "1" reads as true; "0", "true", "True" or anything else
				// reads as false. A missing attribute leaves the initial value, which matters for
				// fields that start true: FldSort, FldAjax and FldColumnWrap.
				FldAlias = (value == "1");
			}
		} // FldAlias

		/// <summary>
		/// Flag = 1 if field alias
		/// </summary>
		private bool _FldAlias = false;

		// Defines name of sources field if field alias
		[System.Xml.Serialization.XmlAttribute("FldSourceName")]
		public string FldSourceName {
			get { return this._FldSourceName; }
			set {
				AGPVars.IsDirty = true;
				// String setters store null as empty, so these attributes are always written to
				// XML and never read back as null.
				this._FldSourceName = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines name of sources table if field alias
		[System.Xml.Serialization.XmlAttribute("FldSourceTable")]
		public string FldSourceTable {
			get { return this._FldSourceTable; }
			set {
				AGPVars.IsDirty = true;
				this._FldSourceTable = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines name of source field if field alias
		[System.Xml.Serialization.XmlAttribute("FldSourceField")]
		public string FldSourceField {
			get { return this._FldSourceField; }
			set {
				AGPVars.IsDirty = true;
				this._FldSourceField = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Equivalent to ADO Field.type, the value is the equivalent ADO Field.type
		[System.Xml.Serialization.XmlIgnore()]
		public int FldType {
			get { return this._FldType; }
			set {
				// Changing FldType alone does not refresh quotes, support, tags or validation;
				// SetADOFldType and LoadFldDefault derive those from it.
				AGPVars.IsDirty = true;
				this._FldType = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldType")]
		public string FldType_Serialized {
			// Numbers go to XML as ToString() text and come back through Convert.ToInt32. An empty
			// attribute reads as 0, and non-numeric text throws FormatException; the same holds
			// for every numeric *_Serialized below.
			get {
				return FldType.ToString();
			}
			set {
				FldType = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldType

		private int _FldType = 0;

		// Equivalent to ADO Field.Type$, the value is the equivalent ADO Field.type$
		[System.Xml.Serialization.XmlAttribute("FldTypeName")]
		public string FldTypeName {
			get { return this._FldTypeName; }
			set {
				AGPVars.IsDirty = true;
				this._FldTypeName = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		private string _FldTypeName = string.Empty;

		// Equivalent to DAO Field Type, available only if database type = 1
		[System.Xml.Serialization.XmlIgnore()]
		public int NativeDataType {
			get { return this._NativeDataType; }
			set {
				AGPVars.IsDirty = true;
				this._NativeDataType = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("NativeDataType")]
		public string NativeDataType_Serialized {
			get {
				return NativeDataType.ToString();
			}
			set {
				// Native types 247 and 248 switch boolean handling in LoadFldDataTypeDefault and
				// SetFldSrchOpr.
				NativeDataType = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // NativeDataType

		private int _NativeDataType = 0;

		/// <summary>
		/// SQL for filling the control
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldSQL")]
		public string FldSQL {
			get { return this._FldSQL; }
			set {
				AGPVars.IsDirty = true;
				this._FldSQL = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		private string _FldSQL = string.Empty;

		// Specifies if the field is retrieved by running $FldSQL$
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldIsCustom {
			get { return this._FldIsCustom; }
			set {
				AGPVars.IsDirty = true;
				this._FldIsCustom = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldIsCustom")]
		public string FldIsCustom_Serialized {
			get {
				return FldIsCustom ? "1" : "0";
			}
			set {
				FldIsCustom = (value == "1");
			}
		} // FldIsCustom

		private bool _FldIsCustom = false;

		// Specifies if the field is supported
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSupport {
			// Gates the generate, list, search and edit defaults in LoadFldDefault. It is derived
			// only in SetADOFldType and LoadFld_ewDB.
			get { return this._FldSupport; }
			set {
				AGPVars.IsDirty = true;
				this._FldSupport = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSupport")]
		public string FldSupport_Serialized {
			get {
				return FldSupport ? "1" : "0";
			}
			set {
				FldSupport = (value == "1");
			}
		} // FldSupport

		private bool _FldSupport = false;

		// Specifies whether the field is sortable
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSort {
			get { return this._FldSort; }
			set {
				AGPVars.IsDirty = true;
				this._FldSort = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSort")]
		public string FldSort_Serialized {
			get {
				return FldSort ? "1" : "0";
			}
			set {
				FldSort = (value == "1");
			}
		} // FldSort

		/// <summary>
		/// Starts true, so a field is sortable unless the registry or the saved XML says otherwise.
		/// </summary>
		private bool _FldSort = true;

		// Field size, equivalent to ado field size
		private long _FldSize = 0;

		[System.Xml.Serialization.XmlIgnore()]
		public long FldSize {
			get { return this._FldSize; }
			set {
				AGPVars.IsDirty = true;
				this._FldSize = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSize")]
		public string FldSize_Serialized {
			get {
				return FldSize.ToString();
			}
			set {
				// Read with Convert.ToInt64, so sizes beyond the Int32 range round-trip.
				FldSize = Convert.ToInt64(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldSize

		// Specifies value must be unique
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldUniqueIdx {
			get { return this._FldUniqueIdx; }
			set {
				AGPVars.IsDirty = true;
				this._FldUniqueIdx = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldUniqueIdx")]
		public string FldUniqueIdx_Serialized {
			get {
				return FldUniqueIdx ? "1" : "0";
			}
			set {
				FldUniqueIdx = (value == "1");
			}
		} // FldUniqueIdx

		private bool _FldUniqueIdx = false;

		// Specifies allows zero length
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldZeroLen {
			get { return this._FldZeroLen; }
			set {
				AGPVars.IsDirty = true;
				this._FldZeroLen = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldZeroLen")]
		public string FldZeroLen_Serialized {
			get {
				return FldZeroLen ? "1" : "0";
			}
			set {
				FldZeroLen = (value == "1");
			}
		} // FldZeroLen

		// Specifies value cannot be null
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldReq {
			get { return this._FldReq; }
			set {
				AGPVars.IsDirty = true;
				this._FldReq = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldReq")]
		public string FldReq_Serialized {
			get {
				return FldReq ? "1" : "0";
			}
			set {
				FldReq = (value == "1");
			}
		} // FldReq

		private bool _FldReq = false;

		// Specifies if the field is the primary key
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldIsPrimaryKey {
			get { return this._FldIsPrimaryKey; }
			set {
				AGPVars.IsDirty = true;
				this._FldIsPrimaryKey = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldIsPrimaryKey")]
		public string FldIsPrimaryKey_Serialized {
			get {
				return FldIsPrimaryKey ? "1" : "0";
			}
			set {
				FldIsPrimaryKey = (value == "1");
			}
		} // FldIsPrimaryKey

		private bool _FldIsPrimaryKey = false;

		/// <summary>
		/// Specifies if the field is auto increment
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldAutoIncrement {
			get { return this._FldAutoIncrement; }
			set {
				AGPVars.IsDirty = true;
				this._FldAutoIncrement = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAutoIncrement")]
		public string FldAutoIncrement_Serialized {
			get {
				return FldAutoIncrement ? "1" : "0";
			}
			set {
				FldAutoIncrement = (value == "1");
			}
		} // FldAutoIncrement

		private bool _FldAutoIncrement = false;

		// Defines other attributes of the field, equivalent to ado field attributes
		[System.Xml.Serialization.XmlIgnore()]
		public long FldAttribute {
			get { return this._FldAttribute; }
			set {
				AGPVars.IsDirty = true;
				this._FldAttribute = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAttribute")]
		public string FldAttribute_Serialized {
			get {
				return FldAttribute.ToString();
			}
			set {
				// The property is a long, but it is read back with Convert.ToInt32, so a stored
				// value outside the Int32 range throws OverflowException on load.
				FldAttribute = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldAttribute

		private long _FldAttribute = 0; // Default none

		// Specifies minimum value, empty = no such field
		[System.Xml.Serialization.XmlAttribute("FldMin")]
		public string FldMin {
			get { return this._FldMin; }
			set {
				AGPVars.IsDirty = true;
				this._FldMin = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies maximum value, empty = no such field
		[System.Xml.Serialization.XmlAttribute("FldMax")]
		public string FldMax {
			get { return this._FldMax; }
			set {
				AGPVars.IsDirty = true;
				this._FldMax = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies defaut error message, empty = no such field
		[System.Xml.Serialization.XmlAttribute("FldErrMsg")]
		public string FldErrMsg {
			get { return this._FldErrMsg; }
			set {
				AGPVars.IsDirty = true;
				this._FldErrMsg = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies type of javascript validation, empty = no such field
		[System.Xml.Serialization.XmlAttribute("FldValidate")]
		public string FldValidate {
			get { return this._FldValidate; }
			set {
				AGPVars.IsDirty = true;
				this._FldValidate = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies Server validation function, empty = no such field
		[System.Xml.Serialization.XmlAttribute("FldServerValidateArgs")]
		public string FldServerValidateArgs {
			get { return this._FldServerValidateArgs; }
			set {
				AGPVars.IsDirty = true;
				this._FldServerValidateArgs = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies Client validation function, empty = no such field
		[System.Xml.Serialization.XmlAttribute("FldClientValidateArgs")]
		public string FldClientValidateArgs {
			get { return this._FldClientValidateArgs; }
			set {
				AGPVars.IsDirty = true;
				this._FldClientValidateArgs = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines page field available = 1 if field is required
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldRequired {
			get { return this._FldRequired; }
			set {
				AGPVars.IsDirty = true;
				this._FldRequired = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRequired")]
		public string FldRequired_Serialized {
			get {
				return FldRequired ? "1" : "0";
			}
			set {
				FldRequired = (value == "1");
			}
		} // FldRequired

		private bool _FldRequired = false;

		// Defines if it is a date field which supports popup calendar, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldPopCalendar {
			get { return this._FldPopCalendar; }
			set {
				AGPVars.IsDirty = true;
				this._FldPopCalendar = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldPopCalendar")]
		public string FldPopCalendar_Serialized {
			get {
				return FldPopCalendar ? "1" : "0";
			}
			set {
				FldPopCalendar = (value == "1");
			}
		} // FldPopCalendar

		// Specifies if the field is selected to generate code, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldGenerate {
			get { return this._FldGenerate; }
			set {
				AGPVars.IsDirty = true;
				this._FldGenerate = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldGenerate")]
		public string FldGenerate_Serialized {
			get {
				return FldGenerate ? "1" : "0";
			}
			set {
				FldGenerate = (value == "1");
			}
		} // FldGenerate

		// Specifies if the field is selected for the list page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldList {
			get { return this._FldList; }
			set {
				AGPVars.IsDirty = true;
				this._FldList = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldList")]
		public string FldList_Serialized {
			get {
				return FldList ? "1" : "0";
			}
			set {
				FldList = (value == "1");
			}
		} // FldList

		// Specifies if the field is selected for export, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldExport {
			get { return this._FldExport; }
			set {
				AGPVars.IsDirty = true;
				this._FldExport = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldExport")]
		public string FldExport_Serialized {
			get {
				return FldExport ? "1" : "0";
			}
			set {
				FldExport = (value == "1");
			}
		} // FldExport

		// Specifies if the field is selected for the view page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldView {
			get { return this._FldView; }
			set {
				AGPVars.IsDirty = true;
				this._FldView = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldView")]
		public string FldView_Serialized {
			get {
				return FldView ? "1" : "0";
			}
			set {
				FldView = (value == "1");
			}
		} // FldView

		// Specifies if the field is selected for the edit page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldEdit {
			get { return this._FldEdit; }
			set {
				AGPVars.IsDirty = true;
				this._FldEdit = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldEdit")]
		public string FldEdit_Serialized {
			get {
				return FldEdit ? "1" : "0";
			}
			set {
				FldEdit = (value == "1");
			}
		} // FldEdit

		// Specifies if the field is selected for the add page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldAdd {
			get { return this._FldAdd; }
			set {
				AGPVars.IsDirty = true;
				this._FldAdd = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAdd")]
		public string FldAdd_Serialized {
			get {
				return FldAdd ? "1" : "0";
			}
			set {
				FldAdd = (value == "1");
			}
		} // FldAdd

		// Specifies if the field is selected for the add other page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldAddOpt {
			get { return this._FldAddOpt; }
			set {
				AGPVars.IsDirty = true;
				this._FldAddOpt = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAddOpt")]
		public string FldAddOpt_Serialized {
			get {
				return FldAddOpt ? "1" : "0";
			}
			set {
				FldAddOpt = (value == "1");
			}
		} // FldAddOpt

		// Specifies if the field is selected for the search page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSearch {
			get { return this._FldSearch; }
			set {
				AGPVars.IsDirty = true;
				this._FldSearch = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSearch")]
		public string FldSearch_Serialized {
			get {
				return FldSearch ? "1" : "0";
			}
			set {
				FldSearch = (value == "1");
			}
		} // FldSearch

		/// <summary>
		/// Specifies if the field is selected for basic search page, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldBasicSearch {
			get { return this._FldBasicSearch; }
			set {
				AGPVars.IsDirty = true;
				this._FldBasicSearch = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldBasicSearch")]
		public string FldBasicSearch_Serialized {
			get {
				return FldBasicSearch ? "1" : "0";
			}
			set {
				FldBasicSearch = (value == "1");
			}
		} // FldBasicSearch

		/// <summary>
		/// Specifies if the field is selected for extended var search page, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldExtendedBasicSearch {
			get { return this._FldExtendedBasicSearch; }
			set {
				AGPVars.IsDirty = true;
				this._FldExtendedBasicSearch = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldExtendedBasicSearch")]
		public string FldExtendedBasicSearch_Serialized {
			get {
				return FldExtendedBasicSearch ? "1" : "0";
			}
			set {
				FldExtendedBasicSearch = (value == "1");
			}
		} // FldExtendedBasicSearch

		/// <summary>
		/// Specifies if the field is selected for the register page, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldRegister {
			get { return this._FldRegister; }
			set {
				AGPVars.IsDirty = true;
				this._FldRegister = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRegister")]
		public string FldRegister_Serialized {
			get {
				return FldRegister ? "1" : "0";
			}
			set {
				FldRegister = (value == "1");
			}
		} // FldRegister

		// Specifies the search operation for this field
		[System.Xml.Serialization.XmlAttribute("FldSrchOpr")]
		public string FldSrchOpr {
			get { return this._FldSrchOpr; }
			set {
				AGPVars.IsDirty = true;
				this._FldSrchOpr = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies the search operation 2 for this field
		[System.Xml.Serialization.XmlAttribute("FldSrchOpr2")]
		public string FldSrchOpr2 {
			get { return this._FldSrchOpr2; }
			set {
				AGPVars.IsDirty = true;
				this._FldSrchOpr2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines default table field value
		[System.Xml.Serialization.XmlAttribute("FldDefault")]
		public string FldDefault {
			get { return this._FldDefault; }
			set {
				AGPVars.IsDirty = true;
				this._FldDefault = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines default value for search page 1, empty = no default value
		[System.Xml.Serialization.XmlAttribute("FldSearchDefault")]
		public string FldSearchDefault {
			get { return this._FldSearchDefault; }
			set {
				AGPVars.IsDirty = true;
				this._FldSearchDefault = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines default value for search page 2
		[System.Xml.Serialization.XmlAttribute("FldSearchDefault2")]
		public string FldSearchDefault2 {
			get { return this._FldSearchDefault2; }
			set {
				AGPVars.IsDirty = true;
				this._FldSearchDefault2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Defines default value taken from table properties in database (i.e. in MS Access, this is the default value in the table field properties)
		[System.Xml.Serialization.XmlAttribute("FldDbDefault")]
		public string FldDbDefault {
			get { return this._FldDbDefault; }
			set {
				AGPVars.IsDirty = true;
				this._FldDbDefault = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Defines the Caption used in view page, search page and export
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldCaption")]
		public string FldCaption {
			get { return this._FldCaption; }
			// LoadFldDefault fills this from common.caption(FldName) only when it is empty.
			set {
				AGPVars.IsDirty = true;
				this._FldCaption = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Defines how the field is displayed in view page, one of the following, "DROPDOWN LIST", "CHECKBOX", "TEXT", "HYPERLINK", "AUTO HYPERLINK", "RADIO BUTTON DIV", "FORMATTED TEXT", "IMAGE"
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldViewTag")]
		public string FldViewTag {
			get { return this._FldViewTag; }
			// LoadFldDefault resets this to "FORMATTED TEXT" for every field.
			set {
				AGPVars.IsDirty = true;
				this._FldViewTag = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Defines whether to use thumbnail instead of original image, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldViewThumbnail {
			get { return this._FldViewThumbnail; }
			set {
				AGPVars.IsDirty = true;
				this._FldViewThumbnail = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldViewThumbnail")]
		public string FldViewThumbnail_Serialized {
			get {
				return FldViewThumbnail ? "1" : "0";
			}
			set {
				FldViewThumbnail = (value == "1");
			}
		} // FldViewThumbnail

		// Defines how the field is defined in edit page and Search page, one of the following, "TEXT", "SELECT", "TEXTAREA", "RADIO", "CHECKBOX", "HIDDEN"
		[System.Xml.Serialization.XmlAttribute("FldHtmlTag")]
		public string FldHtmlTag {
			get { return this._FldHtmlTag; }
			// Set by SetHtmlTag, then possibly switched to RADIO or CHECKBOX for native types 247
			// and 248. SetUpBasicSearch and LoadFld_ewDB both read it.
			set {
				AGPVars.IsDirty = true;
				this._FldHtmlTag = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Text box's size if $FldHtmlTag$ = TEXT
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldTagSize {
			get { return this._FldTagSize; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagSize = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagSize")]
		public string FldTagSize_Serialized {
			get {
				return FldTagSize.ToString();
			}
			set {
				FldTagSize = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTagSize

		/// <summary>
		/// Text box's maxlength if $FldHtmlTag$ = TEXT, typically the same as field size
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public long FldTagMaxLength {
			get { return this._FldTagMaxLength; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagMaxLength = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagMaxLength")]
		public string FldTagMaxLength_Serialized {
			get {
				return FldTagMaxLength.ToString();
			}
			set {
				// Read back with Convert.ToInt32, so a value outside the Int32 range throws
				// OverflowException on load.
				FldTagMaxLength = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTagMaxLength

		[System.Xml.Serialization.XmlAttribute("FldTagValues")]
		public string FldTagValues {
			get { return this._FldTagValues; }
			set {
				AGPVars.IsDirty = true;
				// Windows line breaks become "|", so a multi-line list is stored as one
				// pipe-separated string; for example "a\r\nb" becomes "a|b". A lone "\n" is kept
				// as is.
				this._FldTagValues = string.IsNullOrEmpty(value) ? string.Empty : value.Replace("\r\n", "|");
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public bool FldHtmlTagReadOnly {
			get { return this._FldHtmlTagReadOnly; }
			set {
				AGPVars.IsDirty = true;
				this._FldHtmlTagReadOnly = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldHtmlTagReadOnly")]
		public string FldHtmlTagReadOnly_Serialized {
			get {
				return FldHtmlTagReadOnly ? "1" : "0";
			}
			set {
				FldHtmlTagReadOnly = (value == "1");
			}
		} // FldHtmlTagReadOnly

		/// <summary>
		/// If $FldHtmlTag$ = RADIO or SELECT, if no $FldTagValues$ and $FldTagLnkTbl$ is empty, this is the value of field visible in radio button and drop down list item, also the value for hidden value in the resulting HTML for radio button and select item
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagHiddenValue")]
		public string FldTagHiddenValue {
			get { return this._FldTagHiddenValue; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagHiddenValue = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, specfies whether $FldTagValues$, $FldTagLnkTbl$, $FldTagLnkFld$, $FldTagLnkDisplay$ or $FldTagLnkOrderBy$ is used for drop down list, one of ("values", "table")
		[System.Xml.Serialization.XmlAttribute("FldSelectType")]
		public string FldSelectType {
			get { return this._FldSelectType; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the table for choices
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkTbl")]
		public string FldTagLnkTbl {
			get { return this._FldTagLnkTbl; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkTbl = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the lookup field of $FldTagLnkTbl$, the resulting drop down list's value (ID) would be of the value for the lookup field
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkFld")]
		public string FldTagLnkFld {
			get { return this._FldTagLnkFld; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the 1st of maximum 4 display fields of $FldTagLnkTbl$ specified in a drop down list item
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkDisplay")]
		public string FldTagLnkDisplay {
			get { return this._FldTagLnkDisplay; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkDisplay = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the 2nd of maximum 4 display fields of $FldTagLnkTbl$ specified in a drop down list item
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkDisp2")]
		public string FldTagLnkDisp2 {
			get { return this._FldTagLnkDisp2; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkDisp2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the 3rd of maximum 4 display fields of $FldTagLnkTbl$ specified in a drop down list item
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkDisp3")]
		public string FldTagLnkDisp3 {
			get { return this._FldTagLnkDisp3; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkDisp3 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the 4th of maximum 4 display fields of $FldTagLnkTbl$ specified in a drop down list item
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkDisp4")]
		public string FldTagLnkDisp4 {
			get { return this._FldTagLnkDisp4; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkDisp4 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the sort order of $FldTagLnkTbl$ for drop down list
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkOrderBy")]
		public string FldTagLnkOrderBy {
			get { return this._FldTagLnkOrderBy; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkOrderBy = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldHtmlTag$ = SELECT and $FldTagLnkFld$ is not empty, this is the sort order (ASC or DESC) of field ($FldTagLnkOrderBy) in $FldTagLnkTbl$ for drop down list
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagLnkOrderType")]
		public string FldTagLnkOrderType {
			get { return this._FldTagLnkOrderType; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkOrderType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Defines whether to use select distinct
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldTagLnkDistinct {
			get { return this._FldTagLnkDistinct; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagLnkDistinct = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagLnkDistinct")]
		public string FldTagLnkDistinct_Serialized {
			get {
				return FldTagLnkDistinct ? "1" : "0";
			}
			set {
				FldTagLnkDistinct = (value == "1");
			}
		} // FldTagLnkDistinct

		/// <summary>
		/// Textarea's columns if $FldHtmlTag$ = TEXTAREA
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldTagCols {
			get { return this._FldTagCols; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagCols = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagCols")]
		public string FldTagCols_Serialized {
			get {
				return FldTagCols.ToString();
			}
			set {
				FldTagCols = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTagCols

		/// <summary>
		/// Textarea's rows if $FldHtmlTag$ = TEXTAREA
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldTagRows {
			get { return this._FldTagRows; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagRows = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagRows")]
		public string FldTagRows_Serialized {
			get {
				return FldTagRows.ToString();
			}
			set {
				FldTagRows = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTagRows

		/// <summary>
		/// Image width if $FldViewTag$ = IMAGE and $FldSize$ = 0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldTagImgWidth {
			get { return this._FldTagImgWidth; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagImgWidth = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagImgWidth")]
		public string FldTagImgWidth_Serialized {
			get {
				return FldTagImgWidth.ToString();
			}
			set {
				FldTagImgWidth = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTagImgWidth

		/// <summary>
		/// Image height if $FldViewTag$ = IMAGE and $FldSize$ = 0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldTagImgHeight {
			get { return this._FldTagImgHeight; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagImgHeight = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTagImgHeight")]
		public string FldTagImgHeight_Serialized {
			get {
				return FldTagImgHeight.ToString();
			}
			set {
				FldTagImgHeight = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTagImgHeight

		/// <summary>
		/// Target pages if $FldViewTag$ = AUTO HYPERLINK, short codes (refer to syn tables for fields tags)
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagAType")]
		public string FldTagAType {
			get { return this._FldTagAType; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagAType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// An HTML window name (_new, _black, etc) if $FldViewTag$ = AUTO HYPERLINK, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagATarget")]
		public string FldTagATarget {
			get { return this._FldTagATarget; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagATarget = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Item added before link text if $FldViewTag$ = AUTO HYPERLINK, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagAPrefix")]
		public string FldTagAPrefix {
			get { return this._FldTagAPrefix; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagAPrefix = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Item added after link text if $FldViewTag$ = AUTO HYPERLINK, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagASuffix")]
		public string FldTagASuffix {
			get { return this._FldTagASuffix; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagASuffix = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Equivalent to display as bold in list/view page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldBold {
			get { return this._FldBold; }
			set {
				AGPVars.IsDirty = true;
				this._FldBold = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldBold")]
		public string FldBold_Serialized {
			get {
				return FldBold ? "1" : "0";
			}
			set {
				FldBold = (value == "1");
			}
		} // FldBold

		// Equivalent to display as italic in list/view page, 1/0
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldItalic {
			get { return this._FldItalic; }
			set {
				AGPVars.IsDirty = true;
				this._FldItalic = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldItalic")]
		public string FldItalic_Serialized {
			get {
				return FldItalic ? "1" : "0";
			}
			set {
				FldItalic = (value == "1");
			}
		} // FldItalic

		// Field align on grid, "left" / "center" / "right"
		[System.Xml.Serialization.XmlAttribute("FldAlign")]
		public string FldAlign {
			get { return this._FldAlign; }
			set {
				AGPVars.IsDirty = true;
				this._FldAlign = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = FORMATTED TEXT, this is the format type for the output in view/list/export. One of ("None", "Percent", "Currency", "Number", "Yes/No", "True/False", "On/Off", "Date/Time", "Short Date", "Long Date", "Medium Date", "Shor Time", "Medium Time", "Long Time")
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldFmtType")]
		public string FldFmtType {
			get { return this._FldFmtType; }
			set {
				AGPVars.IsDirty = true;
				this._FldFmtType = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// The display format for date field
		[System.Xml.Serialization.XmlIgnore()]
		public int FldDtFormat {
			get { return this._FldDtFormat; }
			set {
				AGPVars.IsDirty = true;
				this._FldDtFormat = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldDtFormat")]
		public string FldDtFormat_Serialized {
			get {
				return FldDtFormat.ToString();
			}
			set {
				FldDtFormat = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldDtFormat

		/// <summary>
		/// If $FldViewTag$ = FORMATTED TEXT, this is the number of digits after decimal for number, percentage and currency display format before the output in view/list/export
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldNumDigits {
			get { return this._FldNumDigits; }
			set {
				AGPVars.IsDirty = true;
				this._FldNumDigits = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldNumDigits")]
		public string FldNumDigits_Serialized {
			get {
				return FldNumDigits.ToString();
			}
			set {
				FldNumDigits = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldNumDigits

		/// <summary>
		/// If $FldViewTag$ = FORMATTED TEXT, specifies whether to include Leading Digit Before Decimal Point for number, percentage and currency display format before the output in view/list/export, 4 - Auto Detect, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldIncLeadDigit {
			// LoadFldDefault resets this, FldUseParen and FldGpDigits to -2.
			get { return this._FldIncLeadDigit; }
			set {
				AGPVars.IsDirty = true;
				this._FldIncLeadDigit = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldIncLeadDigit")]
		public string FldIncLeadDigit_Serialized {
			get {
				return FldIncLeadDigit.ToString();
			}
			set {
				FldIncLeadDigit = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldIncLeadDigit

		/// <summary>
		/// If $FldViewTag$ = FORMATTED TEXT, specifies whether to use parentheses to indicate negative number for number, percentage and currency display format before the output in view/list/export, 4 - Auto Detect, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldUseParen {
			get { return this._FldUseParen; }
			set {
				AGPVars.IsDirty = true;
				this._FldUseParen = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldUseParen")]
		public string FldUseParen_Serialized {
			get {
				return FldUseParen.ToString();
			}
			set {
				FldUseParen = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		}

		/// <summary>
		/// If $FldViewTag$ = FORMATTED TEXT, specifies whether to use group seperator (for thousands) for number, percentage and currency display format before the output in view/list/export, 4 - Auto Detect, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldGpDigits {
			get { return this._FldGpDigits; }
			set {
				AGPVars.IsDirty = true;
				this._FldGpDigits = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldGpDigits")]
		public string FldGpDigits_Serialized {
			get {
				return FldGpDigits.ToString();
			}
			set {
				FldGpDigits = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldGpDigits

		/// <summary>
		/// If $FldViewTag$ = IMAGE or "AUTO HYPERLINK" and $FldHtmlTag$ = "FILE", this is the name of field containing file name
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FileNameFld")]
		public string FileNameFld {
			get { return this._FileNameFld; }
			set {
				AGPVars.IsDirty = true;
				this._FileNameFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = IMAGE or "AUTO HYPERLINK" and $FldHtmlTag$ = "FILE", this is the name of field containing file type
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FileTypeFld")]
		public string FileTypeFld {
			get { return this._FileTypeFld; }
			set {
				AGPVars.IsDirty = true;
				this._FileTypeFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = IMAGE or "AUTO HYPERLINK" and $FldHtmlTag$ = "FILE", this is the name of field containing file size
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FileSizeFld")]
		public string FileSizeFld {
			get { return this._FileSizeFld; }
			set {
				AGPVars.IsDirty = true;
				this._FileSizeFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = IMAGE or "AUTO HYPERLINK" and $FldHtmlTag$ = "FILE", this is the name of field containing file width
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("ImageWidthFld")]
		public string ImageWidthFld {
			get { return this._ImageWidthFld; }
			set {
				AGPVars.IsDirty = true;
				this._ImageWidthFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = IMAGE or "AUTO HYPERLINK" and $FldHtmlTag$ = "FILE", this is the name of field containing file height
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("ImageHeightFld")]
		public string ImageHeightFld {
			get { return this._ImageHeightFld; }
			set {
				AGPVars.IsDirty = true;
				this._ImageHeightFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = HYPERLINK, this is the name of the hyperlink field, which would contain 3-part information (href#width#height#fieldsize), the tag value (each part must be available and separated by #).
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldHrefFld")]
		public string FldHrefFld {
			get { return this._FldHrefFld; }
			set {
				AGPVars.IsDirty = true;
				this._FldHrefFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// If $FldViewTag$ = HYPERLINK, specifies whether $FldHrefFld$ stores original href, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldHrefFldOrig {
			get { return this._FldHrefFldOrig; }
			set {
				AGPVars.IsDirty = true;
				this._FldHrefFldOrig = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldHrefFldOrig")]
		public string FldHrefFldOrig_Serialized {
			get {
				return FldHrefFldOrig ? "1" : "0";
			}
			set {
				FldHrefFldOrig = (value == "1");
			}
		} // FldHrefFldOrig

		/// <summary>
		/// Stores the functions (upper, lower, mid, left, right) for the table field
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldStrFunc")]
		public string FldStrFunc {
			get { return this._FldStrFunc; }
			set {
				AGPVars.IsDirty = true;
				this._FldStrFunc = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether to use FCKEditor if FldHtmlTag = MEMO, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldUseDHTMLEditor {
			get { return this._FldUseDHTMLEditor; }
			set {
				AGPVars.IsDirty = true;
				this._FldUseDHTMLEditor = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldUseDHTMLEditor")]
		public string FldUseDHTMLEditor_Serialized {
			get {
				return FldUseDHTMLEditor ? "1" : "0";
			}
			set {
				FldUseDHTMLEditor = (value == "1");
			}
		} // FldUseDHTMLEditor

		/// <summary>
		/// Specifies maximum memo length, 0 if no validation
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldMemoMaxLength {
			get { return this._FldMemoMaxLength; }
			set {
				AGPVars.IsDirty = true;
				this._FldMemoMaxLength = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldMemoMaxLength")]
		public string FldMemoMaxLength_Serialized {
			get {
				return FldMemoMaxLength.ToString();
			}
			set {
				FldMemoMaxLength = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldMemoMaxLength

		/// <summary>
		/// Specifies Select box size for edit/search page, 0 = single select, non-zero = multi select
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldSelectSize {
			get { return this._FldSelectSize; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectSize = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSelectSize")]
		public string FldSelectSize_Serialized {
			get {
				return FldSelectSize.ToString();
			}
			set {
				FldSelectSize = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldSelectSize

		/// <summary>
		/// If FldSelectSize <> 0, specifies whether it is a multiple select box, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSelectMultiple {
			get { return this._FldSelectMultiple; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectMultiple = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSelectMultiple")]
		public string FldSelectMultiple_Serialized {
			get {
				return FldSelectMultiple ? "1" : "0";
			}
			set {
				FldSelectMultiple = (value == "1");
			}
		} // FldSelectMultiple

		/// <summary>
		/// Specifies filter for lookup table, empty = no filter
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldSelectFilter")]
		public string FldSelectFilter {
			get { return this._FldSelectFilter; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectFilter = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// AutoFill source fields: the target page fields in "Table.Field = $...$ (, Table.Field2 = $...$ )" format
		[System.Xml.Serialization.XmlAttribute("FldAutoFillSourceFields")]
		public string FldAutoFillSourceFields {
			get { return this._FldAutoFillSourceFields; }
			set {
				AGPVars.IsDirty = true;
				this._FldAutoFillSourceFields = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// AutoFill target fields: the source fields in a list page to extract information for filling, separated by comma
		[System.Xml.Serialization.XmlAttribute("FldAutoFillTargetFields")]
		public string FldAutoFillTargetFields {
			get { return this._FldAutoFillTargetFields; }
			set {
				AGPVars.IsDirty = true;
				this._FldAutoFillTargetFields = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Ordefined parent select fields: comma-separated selection fields. It can be $ParentValue(1)$ etc in $FldSelectFilter$ to reference parent fields
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldParentSelect")]
		public string FldParentSelect {
			get { return this._FldParentSelect; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelect = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldParentSelect2")]
		public string FldParentSelect2 {
			get { return this._FldParentSelect2; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelect2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldParentSelect3")]
		public string FldParentSelect3 {
			get { return this._FldParentSelect3; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelect3 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldParentSelect4")]
		public string FldParentSelect4 {
			get { return this._FldParentSelect4; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelect4 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Matching $FldParentSelect...$ in $FldSelectFilter$ to reference parent fields
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldSelectFilterFld")]
		public string FldSelectFilterFld {
			get { return this._FldSelectFilterFld; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectFilterFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldSelectFilterFld2")]
		public string FldSelectFilterFld2 {
			get { return this._FldSelectFilterFld2; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectFilterFld2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldSelectFilterFld3")]
		public string FldSelectFilterFld3 {
			get { return this._FldSelectFilterFld3; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectFilterFld3 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldSelectFilterFld4")]
		public string FldSelectFilterFld4 {
			get { return this._FldSelectFilterFld4; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectFilterFld4 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Parent select's source table field, can be the same or different to the current table
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldParentSelectTbl")]
		public string FldParentSelectTbl {
			get { return this._FldParentSelectTbl; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelectTbl = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldParentSelectTbl2")]
		public string FldParentSelectTbl2 {
			get { return this._FldParentSelectTbl2; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelectTbl2 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldParentSelectTbl3")]
		public string FldParentSelectTbl3 {
			get { return this._FldParentSelectTbl3; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelectTbl3 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		[System.Xml.Serialization.XmlAttribute("FldParentSelectTbl4")]
		public string FldParentSelectTbl4 {
			get { return this._FldParentSelectTbl4; }
			set {
				AGPVars.IsDirty = true;
				this._FldParentSelectTbl4 = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		// Specifies whether ew_SelectionList() allow adding new record
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSelectAllowAdd {
			get { return this._FldSelectAllowAdd; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectAllowAdd = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSelectAllowAdd")]
		public string FldSelectAllowAdd_Serialized {
			get {
				return FldSelectAllowAdd ? "1" : "0";
			}
			set {
				FldSelectAllowAdd = (value == "1");
			}
		} // FldSelectAllowAdd

		/// <summary>
		/// Specifies starting quote in SQL statement, empty for numeric fields
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldQuoteS")]
		public string FldQuoteS {
			// Filled by SetADOFldType; left empty for numeric and boolean types.
			get { return this._FldQuoteS; }
			set {
				AGPVars.IsDirty = true;
				this._FldQuoteS = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies ending quote in SQL statement, empty for numeric fields
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldQuoteE")]
		public string FldQuoteE {
			get { return this._FldQuoteE; }
			set {
				AGPVars.IsDirty = true;
				this._FldQuoteE = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies width in number of characters if $FldHtmlTag$ = INLINE EDIT, empty = column width is determined by $FldViewTag$
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldColumnWidth")]
		public string FldColumnWidth {
			get { return this._FldColumnWidth; }
			set {
				AGPVars.IsDirty = true;
				this._FldColumnWidth = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether to allow text in inline edit cell to wrap
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldColumnWrap {
			get { return this._FldColumnWrap; }
			set {
				AGPVars.IsDirty = true;
				this._FldColumnWrap = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldColumnWrap")]
		public string FldColumnWrap_Serialized {
			get {
				return FldColumnWrap ? "1" : "0";
			}
			set {
				FldColumnWrap = (value == "1");
			}
		} // FldColumnWrap

		/// <summary>
		/// Specifies aggregate function for report, one of ("SUM", "AVG", "MIN", "MAX")
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldAggregate")]
		public string FldAggregate {
			get { return this._FldAggregate; }
			set {
				AGPVars.IsDirty = true;
				this._FldAggregate = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies group field for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldGroupBy {
			get { return this._FldGroupBy; }
			set {
				AGPVars.IsDirty = true;
				this._FldGroupBy = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldGroupBy")]
		public string FldGroupBy_Serialized {
			get {
				return FldGroupBy.ToString();
			}
			set {
				FldGroupBy = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldGroupBy

		/// <summary>
		/// Specifies orderby field for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldOrderBy {
			get { return this._FldOrderBy; }
			set {
				AGPVars.IsDirty = true;
				this._FldOrderBy = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldOrderBy")]
		public string FldOrderBy_Serialized {
			get {
				return FldOrderBy.ToString();
			}
			set {
				FldOrderBy = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldOrderBy

		/// <summary>
		/// Specifies orderby direction for report, one of ("ASC", "DESC")
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldOrder")]
		public string FldOrder {
			get { return this._FldOrder; }
			set {
				AGPVars.IsDirty = true;
				this._FldOrder = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether to show group summary for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldGroupByShowSummary {
			get { return this._FldGroupByShowSummary; }
			set {
				AGPVars.IsDirty = true;
				this._FldGroupByShowSummary = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldGroupByShowSummary")]
		public string FldGroupByShowSummary_Serialized {
			get {
				return FldGroupByShowSummary ? "1" : "0";
			}
			set {
				FldGroupByShowSummary = (value == "1");
			}
		} // FldGroupByShowSummary

		/// <summary>
		/// Specifies group summary aggregation sum for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldRptAggSum {
			get { return this._FldRptAggSum; }
			set {
				AGPVars.IsDirty = true;
				this._FldRptAggSum = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRptAggSum")]
		public string FldRptAggSum_Serialized {
			get {
				return FldRptAggSum ? "1" : "0";
			}
			set {
				FldRptAggSum = (value == "1");
			}
		} // FldRptAggSum

		/// <summary>
		/// Specifies group summary aggregation avg for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldRptAggAvg {
			get { return this._FldRptAggAvg; }
			set {
				AGPVars.IsDirty = true;
				this._FldRptAggAvg = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRptAggAvg")]
		public string FldRptAggAvg_Serialized {
			get {
				return FldRptAggAvg ? "1" : "0";
			}
			set {
				FldRptAggAvg = (value == "1");
			}
		} // FldRptAggAvg

		/// <summary>
		/// Specifies group summary aggregation min for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldRptAggMin {
			get { return this._FldRptAggMin; }
			set {
				AGPVars.IsDirty = true;
				this._FldRptAggMin = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRptAggMin")]
		public string FldRptAggMin_Serialized {
			get {
				return FldRptAggMin ? "1" : "0";
			}
			set {
				FldRptAggMin = (value == "1");
			}
		} // FldRptAggMin

		/// <summary>
		/// Specifies group summary aggregation max for report, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldRptAggMax {
			get { return this._FldRptAggMax; }
			set {
				AGPVars.IsDirty = true;
				this._FldRptAggMax = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRptAggMax")]
		public string FldRptAggMax_Serialized {
			get {
				return FldRptAggMax ? "1" : "0";
			}
			set {
				FldRptAggMax = (value == "1");
			}
		} // FldRptAggMax

		// Specifies number of columns in $FldHtmlTag$ = CHECKBOX/RADIO
		private int _FldRepeatColumns = 5;

		[System.Xml.Serialization.XmlIgnore()]
		public int FldRepeatColumns {
			get { return this._FldRepeatColumns; }
			set {
				// LoadFldDefault replaces the initial 5 with AGPVars.PROJ.RepeatColumns.
				AGPVars.IsDirty = true;
				this._FldRepeatColumns = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldRepeatColumns")]
		public string FldRepeatColumns_Serialized {
			get {
				return FldRepeatColumns.ToString();
			}
			set {
				FldRepeatColumns = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldRepeatColumns

		/// <summary>
		/// Specifies file upload path if $FldHtmlTag$ = FILE
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldUploadPath")]
		public string FldUploadPath {
			get { return this._FldUploadPath; }
			set {
				AGPVars.IsDirty = true;
				this._FldUploadPath = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether allow multiple file uploads (does not support in all browsers)
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldUploadMultiple {
			get { return this._FldUploadMultiple; }
			set {
				AGPVars.IsDirty = true;
				this._FldUploadMultiple = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldUploadMultiple")]
		public string FldUploadMultiple_Serialized {
			get {
				return FldUploadMultiple ? "1" : "0";
			}
			set {
				FldUploadMultiple = (value == "1");
			}
		} // FldUploadMultiple

		/// <summary>
		/// Semi-colon-separated list of allowed extensions
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("UploadAllowedFileExt")]
		public string UploadAllowedFileExt {
			get { return this._UploadAllowedFileExt; }
			set {
				AGPVars.IsDirty = true;
				this._UploadAllowedFileExt = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies maximum upload file size in bytes (can be 0)
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int UploadMaxFileSize {
			get { return this._UploadMaxFileSize; }
			set {
				AGPVars.IsDirty = true;
				this._UploadMaxFileSize = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("UploadMaxFileSize")]
		public string UploadMaxFileSize_Serialized {
			get {
				return UploadMaxFileSize.ToString();
			}
			set {
				UploadMaxFileSize = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // UploadMaxFileSize

		/// <summary>
		/// Specifies maximum number of uploaded files if $FldUploadMultiple$ = true
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int UploadMaxFileCount {
			get { return this._UploadMaxFileCount; }
			set {
				AGPVars.IsDirty = true;
				this._UploadMaxFileCount = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("UploadMaxFileCount")]
		public string UploadMaxFileCount_Serialized {
			get {
				return UploadMaxFileCount.ToString();
			}
			set {
				UploadMaxFileCount = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // UploadMaxFileCount

		// Specifies whether to check for duplicate values
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldCheckDuplicate {
			get { return this._FldCheckDuplicate; }
			set {
				AGPVars.IsDirty = true;
				this._FldCheckDuplicate = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldCheckDuplicate")]
		public string FldCheckDuplicate_Serialized {
			get {
				return FldCheckDuplicate ? "1" : "0";
			}
			set {
				FldCheckDuplicate = (value == "1");
			}
		} // FldCheckDuplicate

		/// <summary>
		/// Specifies tab page index on add/edit form
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldPageIndex {
			get { return this._FldPageIndex; }
			// LoadFldDefault resets this to 1.
			set {
				AGPVars.IsDirty = true;
				this._FldPageIndex = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldPageIndex")]
		public string FldPageIndex_Serialized {
			get {
				return FldPageIndex.ToString();
			}
			set {
				FldPageIndex = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldPageIndex

		/// <summary>
		/// Specifies whether to use ajax to update combobox when 1 combobox is modifed (may change _option.asp code). If FldHtmlTag = CHECKBOX, and FldAutoValue = True then $FldAjax$ paramter OVERRIDE $FldAutoUpdateValue$ value.
		/// </summary>
		private bool _FldAjax = true;

		[System.Xml.Serialization.XmlIgnore()]
		public bool FldAjax {
			get { return this._FldAjax; }
			set {
				AGPVars.IsDirty = true;
				this._FldAjax = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAjax")]
		public string FldAjax_Serialized {
			get {
				return FldAjax ? "1" : "0";
			}
			set {
				FldAjax = (value == "1");
			}
		} // FldAjax

		/// <summary>
		/// Specifies value used to update target field when field value is changed.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldAutoUpdateValue")]
		public string FldAutoUpdateValue {
			get { return this._FldAutoUpdateValue; }
			set {
				AGPVars.IsDirty = true;
				this._FldAutoUpdateValue = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether to resize when uploading image, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldUploadResize {
			get { return this._FldUploadResize; }
			set {
				AGPVars.IsDirty = true;
				this._FldUploadResize = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldUploadResize")]
		public string FldUploadResize_Serialized {
			get {
				return FldUploadResize ? "1" : "0";
			}
			set {
				FldUploadResize = (value == "1");
			}
		} // FldUploadResize

		/// <summary>
		/// If FldUploadResize = 1, specifies new image width
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldResizeWidth {
			get { return this._FldResizeWidth; }
			set {
				AGPVars.IsDirty = true;
				this._FldResizeWidth = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldResizeWidth")]
		public string FldResizeWidth_Serialized {
			get {
				return FldResizeWidth.ToString();
			}
			set {
				FldResizeWidth = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldResizeWidth

		/// <summary>
		/// If FldUploadResize = 1, specifies new image height
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldResizeHeight {
			get { return this._FldResizeHeight; }
			set {
				AGPVars.IsDirty = true;
				this._FldResizeHeight = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldResizeHeight")]
		public string FldResizeHeight_Serialized {
			get {
				return FldResizeHeight.ToString();
			}
			set {
				FldResizeHeight = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldResizeHeight

		/// <summary>
		/// Specifies whether to use multiple update, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldMultiUpdate {
			get { return this._FldMultiUpdate; }
			set {
				AGPVars.IsDirty = true;
				this._FldMultiUpdate = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldMultiUpdate")]
		public string FldMultiUpdate_Serialized {
			get {
				return FldMultiUpdate ? "1" : "0";
			}
			set {
				FldMultiUpdate = (value == "1");
			}
		} // FldMultiUpdate

		/// <summary>
		/// Specifies title attribute, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTitle")]
		public string FldTitle {
			get { return this._FldTitle; }
			set {
				AGPVars.IsDirty = true;
				this._FldTitle = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies alt attribute, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldAlt")]
		public string FldAlt {
			get { return this._FldAlt; }
			set {
				AGPVars.IsDirty = true;
				this._FldAlt = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies custom attributes for edit-tag, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldEditCustomAttributes")]
		public string FldEditCustomAttributes {
			get { return this._FldEditCustomAttributes; }
			set {
				AGPVars.IsDirty = true;
				this._FldEditCustomAttributes = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies custom attributes for view tag, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldViewCustomAttributes")]
		public string FldViewCustomAttributes {
			get { return this._FldViewCustomAttributes; }
			set {
				AGPVars.IsDirty = true;
				this._FldViewCustomAttributes = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies custom attributes for <A> tag, can be empty
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTagACustomAttributes")]
		public string FldTagACustomAttributes {
			get { return this._FldTagACustomAttributes; }
			set {
				AGPVars.IsDirty = true;
				this._FldTagACustomAttributes = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies image resize percentage (1 - 100 percent), 0 = no resize and keep quality
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldResizeQuality {
			get { return this._FldResizeQuality; }
			set {
				AGPVars.IsDirty = true;
				this._FldResizeQuality = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldResizeQuality")]
		public string FldResizeQuality_Serialized {
			get {
				return FldResizeQuality.ToString();
			}
			set {
				FldResizeQuality = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldResizeQuality

		/// <summary>
		/// Specifies fully qualified table field name used in add/edit page unique ID checking, empty = same table
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldEditTableField")]
		public string FldEditTableField {
			get { return this._FldEditTableField; }
			set {
				AGPVars.IsDirty = true;
				this._FldEditTableField = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether to enable view page AutoFill button, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldAutoFill {
			get { return this._FldAutoFill; }
			set {
				AGPVars.IsDirty = true;
				this._FldAutoFill = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldAutoFill")]
		public string FldAutoFill_Serialized {
			get {
				return FldAutoFill ? "1" : "0";
			}
			set {
				FldAutoFill = (value == "1");
			}
		} // FldAutoFill

		/// <summary>
		/// Specifies whether to force selection (i.e. the selection cannot be empty), 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldSelectForceSelection {
			get { return this._FldSelectForceSelection; }
			set {
				AGPVars.IsDirty = true;
				this._FldSelectForceSelection = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldSelectForceSelection")]
		public string FldSelectForceSelection_Serialized {
			get {
				return FldSelectForceSelection ? "1" : "0";
			}
			set {
				FldSelectForceSelection = (value == "1");
			}
		} // FldSelectForceSelection

		/// <summary>
		/// Specifies whether to replace carriage return line feeds with <br> from import/edit/add page
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldMemoCRLFReplace {
			get { return this._FldMemoCRLFReplace; }
			set {
				AGPVars.IsDirty = true;
				this._FldMemoCRLFReplace = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldMemoCRLFReplace")]
		public string FldMemoCRLFReplace_Serialized {
			get {
				return FldMemoCRLFReplace ? "1" : "0";
			}
			set {
				FldMemoCRLFReplace = (value == "1");
			}
		} // FldMemoCRLFReplace

		/// <summary>
		/// Specifies field to display as tooltip when viewing the record
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldTooltipFld")]
		public string FldTooltipFld {
			get { return this._FldTooltipFld; }
			set {
				AGPVars.IsDirty = true;
				this._FldTooltipFld = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies tooltip width in pixels, 0 = no width style
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public long FldTooltipWidth {
			get { return this._FldTooltipWidth; }
			set {
				AGPVars.IsDirty = true;
				this._FldTooltipWidth = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldTooltipWidth")]
		public string FldTooltipWidth_Serialized {
			get {
				return FldTooltipWidth.ToString();
			}
			set {
				// Read back with Convert.ToInt32, so a value outside the Int32 range throws
				// OverflowException on load.
				FldTooltipWidth = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldTooltipWidth

		/// <summary>
		/// Specifies whether to use virtual lookup technique to reduce data transmission
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldVirtualLookup {
			get { return this._FldVirtualLookup; }
			set {
				AGPVars.IsDirty = true;
				this._FldVirtualLookup = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldVirtualLookup")]
		public string FldVirtualLookup_Serialized {
			get {
				return FldVirtualLookup ? "1" : "0";
			}
			set {
				FldVirtualLookup = (value == "1");
			}
		} // FldVirtualLookup

		/// <summary>
		/// If $FldVirtualLookup$ is true, specifies whether to search on virtual lookup field on search page, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldVirtualLookupSearch {
			get { return this._FldVirtualLookupSearch; }
			set {
				AGPVars.IsDirty = true;
				this._FldVirtualLookupSearch = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldVirtualLookupSearch")]
		public string FldVirtualLookupSearch_Serialized {
			get {
				return FldVirtualLookupSearch ? "1" : "0";
			}
			set {
				FldVirtualLookupSearch = (value == "1");
			}
		} // FldVirtualLookupSearch

		/// <summary>
		/// Specifies template for view page. Template placeholders are: Control (for view control), Label (for Caption), LabelColumn (for label table column), Value (for data), ValueColumn (for data table column)
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldViewTemplate")]
		public string FldViewTemplate {
			get { return this._FldViewTemplate; }
			set {
				AGPVars.IsDirty = true;
				this._FldViewTemplate = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies template for add/edit/search page. Template placeholders are: Input (for user input control), Label (for Caption), LabelColumn (for label table column), Value (for data), ValueColumn (for data table column)
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldEditTemplate")]
		public string FldEditTemplate {
			get { return this._FldEditTemplate; }
			set {
				AGPVars.IsDirty = true;
				this._FldEditTemplate = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies template for view page. Template placeholders are: Label (for Caption), LabelColumn (for label table column), Item (for each available selections), Value (for data), Text (for label), SelectionColumnCount (number of columns in view page), TotalColumnCount (total columns in view page) and ValueColumn (for data table column)
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("FldOptionTemplate")]
		public string FldOptionTemplate {
			get { return this._FldOptionTemplate; }
			set {
				AGPVars.IsDirty = true;
				this._FldOptionTemplate = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies whether to use bootstrap dropdown for checkbox lists
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldDropdown {
			get { return this._FldDropdown; }
			set {
				AGPVars.IsDirty = true;
				this._FldDropdown = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldDropdown")]
		public string FldDropdown_Serialized {
			get {
				return FldDropdown ? "1" : "0";
			}
			set {
				FldDropdown = (value == "1");
			}
		} // FldDropdown

		/// <summary>
		/// Specifies width of dropdown if bootstrap dropdown is used
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldDropdownWidth {
			get { return this._FldDropdownWidth; }
			set {
				AGPVars.IsDirty = true;
				this._FldDropdownWidth = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldDropdownWidth")]
		public string FldDropdownWidth_Serialized {
			get {
				return FldDropdownWidth.ToString();
			}
			set {
				FldDropdownWidth = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldDropdownWidth

		/// <summary>
		/// Specifies height of dropdown if bootstrap dropdown is used
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldDropdownHeight {
			get { return this._FldDropdownHeight; }
			set {
				AGPVars.IsDirty = true;
				this._FldDropdownHeight = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldDropdownHeight")]
		public string FldDropdownHeight_Serialized {
			get {
				return FldDropdownHeight.ToString();
			}
			set {
				FldDropdownHeight = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldDropdownHeight

		/// <summary>
		/// Specifies whether to use modal lookup, 1/0 (this is equivalent to new jQuery Mobile popup page)
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldModalLookup {
			get { return this._FldModalLookup; }
			set {
				AGPVars.IsDirty = true;
				this._FldModalLookup = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldModalLookup")]
		public string FldModalLookup_Serialized {
			get {
				return FldModalLookup ? "1" : "0";
			}
			set {
				FldModalLookup = (value == "1");
			}
		} // FldModalLookup

		/// <summary>
		/// Specifies page count for modal lookup pager, 0 = same as $PageSize$
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public int FldModalLookupPageSize {
			get { return this._FldModalLookupPageSize; }
			set {
				AGPVars.IsDirty = true;
				this._FldModalLookupPageSize = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldModalLookupPageSize")]
		public string FldModalLookupPageSize_Serialized {
			get {
				return FldModalLookupPageSize.ToString();
			}
			set {
				FldModalLookupPageSize = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
			}
		} // FldModalLookupPageSize

		/// <summary>
		/// Specifies whether to use password strength checking, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldCheckPasswordStrength {
			get { return this._FldCheckPasswordStrength; }
			set {
				AGPVars.IsDirty = true;
				this._FldCheckPasswordStrength = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldCheckPasswordStrength")]
		public string FldCheckPasswordStrength_Serialized {
			get {
				return FldCheckPasswordStrength ? "1" : "0";
			}
			set {
				FldCheckPasswordStrength = (value == "1");
			}
		} // FldCheckPasswordStrength

		/// <summary>
		/// Specifies whether to use password generator, 1/0
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public bool FldGeneratePassword {
			get { return this._FldGeneratePassword; }
			set {
				AGPVars.IsDirty = true;
				this._FldGeneratePassword = value;
			}
		}

		[JsonIgnore()]
		[System.Xml.Serialization.XmlAttribute("FldGeneratePassword")]
		public string FldGeneratePassword_Serialized {
			get {
				return FldGeneratePassword ? "1" : "0";
			}
			set {
				FldGeneratePassword = (value == "1");
			}
		} // FldGeneratePassword

		// Get value dynamically
		public object GetV(string Name) {
			// Property names match case-sensitively. An unknown name returns string.Empty rather
			// than null, so it looks the same as an empty string property.
			System.Reflection.PropertyInfo p = this.GetType().GetProperty(Name);
			if (p != null) {
				return p.GetValue(this, null);
			} else {
				return string.Empty;
			}
		} // GetV

		// Set value dynamically
		public bool SetV(string Name, object Value) {
			// Value goes through Convert.ChangeType to the property type, and any failure,
			// including an exception from the setter, returns false. Example: SetV("FldList",
			// "True") sets true, but SetV("FldList", "1") returns false because "1" is not a bool
			// text; SetV("FldList_Serialized", "1") works. A null Value fails for number and bool
			// properties, while a string property stores it as empty.
			System.Reflection.PropertyInfo p = this.GetType().GetProperty(Name);
			if (p != null) {
				try {
					p.SetValue(this, Convert.ChangeType(Value, p.PropertyType), null);
					return true;
				} catch (Exception) {
					return false;
				}
			} else {
				return false;
			}
		} // SetV

		// Load field from ewsqlx2.ewSQLField
		public void LoadFld_ewDB(object Fld) {
			// The argument must be an ewsqlx2.ewSQLField; anything else throws
			// InvalidCastException.
			ewsqlx2.ewSQLField DbFld = (ewsqlx2.ewSQLField)Fld;
			// Example: a required column of type 200, size 50, outside DBMS type 2, ends up as a
			// 30-wide TEXT box with max length 50, single quotes, LIKE search, basic search, list,
			// export, add, edit and view on, and FldRequired set.
			FldIsPrimaryKey = DbFld.IsPrimaryKey;
			FldName = DbFld.Name;
			// FldTypeName is set before SetADOFldType so the database's type name is kept;
			// SetADOFldType derives a name only when this is empty.
			FldTypeName = DbFld.DataTypeName;
			NativeDataType = DbFld.NativeDataType;
			// Enum and set columns are treated as type 202, are always supported, and take their
			// choices from FieldTagValues below.
			if (DbFld.IsEnum || DbFld.IsSet) {
				FldType = 202;
				FldSupport = true;
				SetADOFldType(FldType, 0);
			} else {
				SetADOFldType(DbFld.ADODataType, 0);
			}
			// FldSize must be set before LoadFldDefault, because SetHtmlTag copies it into
			// FldTagMaxLength for text types.
			FldSize = DbFld.Size;
			FldZeroLen = DbFld.AllowZeroLength;
			FldReq = DbFld.Required;
			FldUniqueIdx = DbFld.Unique;
			FldCaption = DbFld.Caption;
			FldAutoIncrement = DbFld.AutoIncrement;
			FldAttribute = DbFld.ADOAttributes;
			// Convert.ToString turns a null default into an empty string, so the ToLowerInvariant
			// call below always gets a string.
			FldDbDefault = Convert.ToString(DbFld.DefaultValue);
			// Auto-increment columns never get FldDefault. On DBMS type 5, a default beginning
			// with "nextval(" stays only in FldDbDefault.
			if (!FldAutoIncrement) {
				if (AGPVars.CurrentDBMSType != 5 || !FldDbDefault.ToLowerInvariant().StartsWith("nextval(")) // Skip for PostgreSQL sequence
					FldDefault = FldDbDefault;
			}
			// Set before LoadFldDefault, whose type-247 branch reads FldTagValues and whose
			// SetHtmlTag leaves it alone for type 202.
			if ((DbFld.IsEnum || DbFld.IsSet))
				FldTagValues = DbFld.FieldTagValues;
			// LoadFldDefault resets many flags, so anything it would clear has to be set after
			// this call.
			LoadFldDefault();
			// A required boolean (type 11 or native 247) shown as a single CHECKBOX stays not
			// required. Every other required column is marked required. This runs after
			// LoadFldDefault because that call resets FldRequired to false.
			if (FldReq && !((FldType == 11 || NativeDataType == 247) && FldHtmlTag == "CHECKBOX")) // Except single checkbox
				FldRequired = true;
		} // LoadFld_ewDB

		/// <summary>
		/// Unsupported types are never searchable, and neither are 204 and 205, which SetHtmlTag
		/// turns into FILE inputs.
		/// </summary>
		private void SetUpFldSearch() {
			// Check if field is supported (other than binary)
			FldSearch = (FldType != 205 && FldType != 204 && FldSupport) ? true : false;
		} // SetUpFldSearch

		private void SetUpBasicSearch() {
			// Only these text types get basic search, and only when supported. The choice depends
			// on FldHtmlTag, so this must run after SetHtmlTag.
			if ((FldType == 201 ||
				FldType == 203 ||
				FldType == 200 ||
				FldType == 202 ||
				FldType == 129 ||
				FldType == 130) && FldSupport) {
				if ((FldHtmlTag == "SELECT") || (FldHtmlTag == "RADIO") || (FldHtmlTag == "CHECKBOX")) { // SELECT / RADIO / CHECKBOX is extended basic search
					FldBasicSearch = false;
					FldExtendedBasicSearch = true;
				} else { // Text box is (normal) basic search
					FldBasicSearch = true;
					FldExtendedBasicSearch = false;
				}
			} else {
				FldBasicSearch = false;
				FldExtendedBasicSearch = false;
			}
		} // SetUpBasicSearch

		#region " Default Field Values Handling"

		// Load Default Field Properties
		public void LoadFldDefault() {

			// Assume all fields are in the table
			FldFmtType = "None";
			// These three are set to -2 here, not to the 0 their fields start with.
			FldIncLeadDigit = -2;
			FldUseParen = -2;
			FldGpDigits = -2;
			FldSelectType = "Values";
			FldViewTag = "FORMATTED TEXT";
			FldTagAPrefix = "None";

			// Clear boolean properties
			FldRequired = false;
			FldPopCalendar = false;
			FldHtmlTagReadOnly = false;
			// These resets make LoadFldDefault a full re-initialisation. Running it on a
			// configured field discards its search operator 2, order, group, page index and
			// auto-update settings.
			FldSrchOpr2 = string.Empty;
			FldOrderBy = 0;
			FldOrder = string.Empty;
			FldGroupBy = 0;
			FldPageIndex = 1;
			FldAutoUpdateValue = string.Empty;

			// Control fields depending on file support
			FldGenerate = FldSupport;
			// Types that SetHtmlTag maps to TEXTAREA (201, 203) or FILE (204, 205) are left out of
			// list and export by default.
			if (FldSupport &&
				FldType != 203 &&
				FldType != 201 &&
				FldType != 205 &&
				FldType != 204) {
				FldList = true;
				FldExport = true;
			} else {
				FldList = false;
				FldExport = false;
			}
			FldEdit = FldSupport;
			FldMultiUpdate = FldSupport;
			// Auto-increment columns are kept off add, add-other and multi-update, but edit still
			// follows FldSupport.
			if (FldAutoIncrement) {
				FldAdd = false;
				FldAddOpt = false;
				FldMultiUpdate = false;
			} else {
				FldAdd = FldSupport;
				FldAddOpt = FldSupport;
			}

			// Do not add non-updatable fields in Microsoft SQL Server
			if (AGPVars.CurrentDBMSType == 2) {
				// On DBMS type 2, a column that is not auto-increment keeps add, edit and
				// multi-update only when bit 4 or bit 8 of FldAttribute is set. Example: attribute
				// 96 (64 + 32) has neither bit, so the field is dropped from those pages, while
				// 104 (64 + 32 + 8) keeps them.
				if (!FldAutoIncrement && (FldAttribute & 8) != 8 && (FldAttribute & 4) != 4) {
					FldAdd = false;
					FldEdit = false;
					FldMultiUpdate = false;
				}
			}
			// Set after the check above, so a column dropped from add and edit still shows on view
			// pages. The calls below must stay in order, because SetUpBasicSearch reads the
			// FldHtmlTag chosen inside LoadFldDataTypeDefault.
			FldView = FldSupport;

			// Init. Data Type field Properties
			LoadFldDataTypeDefault();

			// Init. search field depending on HTML tag type
			SetUpFldSearch();

			// Init. Basic search field depending on Search HTML tag type
			SetUpBasicSearch();

			// Get Caption from field name
			if (string.IsNullOrEmpty(FldCaption))
				FldCaption = common.caption(FldName);
			// Requires AGPVars.PROJ to be set. It replaces both the initial 5 and any registry
			// value for FldRepeatColumns.
			FldRepeatColumns = AGPVars.PROJ.RepeatColumns; // Default radio button/checkbox repeat columns
		} // LoadFldDefault

		// Init. Field properties depending on data type
		public void LoadFldDataTypeDefault() {
			// For unsupported types every page and search flag is cleared. Supported types keep
			// their flags, so calling this method alone never turns flags back on.
			if (!FldSupport) {
				FldGenerate = false;
				FldList = false;
				FldView = false;
				FldAdd = false;
				FldEdit = false;
				FldBasicSearch = false;
				FldExtendedBasicSearch = false;
				FldSearch = false;
				FldExport = false;
				FldAddOpt = false;
				FldMultiUpdate = false;
			}

			// Create HTML tag type
			SetHtmlTag();

			// Create JavaScript validation
			SetJSValidate();

			// Create Search operator
			SetFldSrchOpr();

			// Add radio button for Y/N, Yes/No or 1/0, True/False checkbox
			if (NativeDataType == 247) { // Access YesNo
				// These native-type overrides run after SetHtmlTag, so they win over the
				// type-based tag, including the "NO" given to auto-increment columns.
				this.FldHtmlTag = "RADIO";
				// The tag becomes CHECKBOX only when FldTagValues has exactly two "|"-separated
				// options, each with exactly two ","-separated parts. The first parts, after
				// AGPVars.doublequote, must form Y/N, y/n or 1/0 in either order. A label
				// containing a comma gives three parts and leaves RADIO, and so does a mixed-case
				// pair such as Y/n.
				if (!string.IsNullOrEmpty(this.FldTagValues)) {
					string[] FldTagValueArray;
					// RemoveEmptyEntries drops empty items, so "a,b||c,d" still counts as two
					// options.
					FldTagValueArray = this.FldTagValues.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
					if (FldTagValueArray.Length == 2) {
						string[] FldTagValue1;
						string[] FldTagValue2;
						FldTagValue1 = FldTagValueArray[0].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
						FldTagValue2 = FldTagValueArray[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
						if (FldTagValue1.Length == 2 && FldTagValue2.Length == 2) {
							string Option1 = AGPVars.doublequote(FldTagValue1[0], 0);
							string Option2 = AGPVars.doublequote(FldTagValue2[0], 0);
							if ((Option1 == "Y" && Option2 == "N") || (Option1 == "N" && Option2 == "Y") || (Option1 == "y" && Option2 == "n") || (Option1 == "n" && Option2 == "y") || (Option1 == "1" && Option2 == "0") || (Option1 == "0" && Option2 == "1"))
								this.FldHtmlTag = "CHECKBOX";
						}
					}
				}
			} else if (NativeDataType == 248) { // PostgreSQL boolean
				// Native type 248 is always a CHECKBOX, whatever FldTagValues holds.
				this.FldHtmlTag = "CHECKBOX";
			}
		} // LoadFldDataTypeDefault

		// Get HTML tag type
		private void SetHtmlTag() {
			// Auto-increment columns get the tag "NO" and none of the type-based sizes, formats or
			// calendar.
			if (!FldAutoIncrement) {
				// Each case changes only the properties it names. Values left by an earlier run,
				// such as FldTagCols after a type change, are kept.
				switch (FldType) {
					case 11:
						// Type 11 always gets the fixed "1"/"0" choices, replacing any
						// FldTagValues set earlier.
						FldHtmlTag = "CHECKBOX";
						FldTagValues = "\"1\",\"Yes\"|\"0\",\"No\"";
						break;
					case 141:
					case 201:
					case 203:
						FldHtmlTag = "TEXTAREA";
						FldTagCols = 35;
						FldTagRows = 4;
						break;
					case 129:
					case 130:
					case 200:
					case 202:
						FldHtmlTag = "TEXT";
						FldTagSize = 30;
						// Copies FldSize, so FldSize must be set first; a size of 0 gives max
						// length 0.
						FldTagMaxLength = FldSize;
						break;
					case 7:
					case 133:
					case 135:
					case 146:
						FldHtmlTag = "TEXT";
						FldFmtType = "Date/Time";
						FldPopCalendar = true;
						break;
					case 134:
					case 145:
						FldHtmlTag = "TEXT";
						FldFmtType = "Date/Time";
						// These two are validated as TIME in SetJSValidate and also get
						// FldDtFormat 4. The date types above keep their current FldDtFormat.
						FldDtFormat = 4;
						FldPopCalendar = true;
						break;
					case 72:
						FldHtmlTag = "TEXT";
						// Type 72 is validated as GUID, and its box is fixed at 38 wide and 38
						// long regardless of FldSize.
						FldTagSize = 38;
						FldTagMaxLength = 38;
						break;
					case 204:
					case 205:
						FldHtmlTag = "FILE";
						FldTagSize = 30;
						// A FILE input points FldHrefFld at the field itself.
						FldHrefFld = FldName;
						break;
					case 2:
					case 3:
					case 16:
					case 17:
					case 18:
					case 19:
					case 20:
					case 21:
						FldHtmlTag = "TEXT";
						FldTagSize = 30;
						// INTEGER-validated types show 0 decimals; the FLOAT group below shows 2.
						FldFmtType = "Number";
						FldNumDigits = 0;
						break;
					case 4:
					case 5:
					case 6:
					case 14:
					case 131:
						FldHtmlTag = "TEXT";
						FldTagSize = 30;
						FldFmtType = "Number";
						FldNumDigits = 2;
						break;
					default:
						// Any other type gets a plain 30-wide box with no format or validation set
						// here.
						FldHtmlTag = "TEXT";
						FldTagSize = 30;
						break;
				}
			} else {
				FldHtmlTag = "NO";
			}
		} // SetHtmlTag

		// Defines JS validation string
		private void SetJSValidate() {
			// Types not listed, including every text type, leave FldValidate as it was instead of
			// clearing it.
			switch (FldType) {
				case 2:
				case 3:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
					FldValidate = "INTEGER";
					break;
				case 4:
				case 5:
				case 6:
				case 14:
				case 131:
					FldValidate = "FLOAT";
					break;
				case 7:
				case 133:
				case 135:
				case 146:
					FldValidate = "DATE";
					break;
				case 134:
				case 145:
					FldValidate = "TIME";
					break;
				case 72:
					FldValidate = "GUID";
					break;
			}
		} // SetJSValidate

		// Set search operator
		private void SetFldSrchOpr() {
			// Native types 247 and 248 always use "=", whatever FldType is.
			if (NativeDataType == 247 || NativeDataType == 248) { // Access YesNo or PostgreSQL
				FldSrchOpr = "=";
			} else {
				switch (FldType) {
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 14:
					case 16:
					case 17:
					case 18:
					case 19:
					case 20:
					case 21:
					case 131:
					case 139:
						FldSrchOpr = "="; // Equals
						break;
					case 11:
						FldSrchOpr = "=";
						break;
					case 8:
					case 129:
					case 130:
					case 200:
					case 201:
					case 202:
					case 203:
						// Text types, including 8 and the long types 201 and 203, search with
						// LIKE. Every other type, listed or not, uses "=".
						FldSrchOpr = "LIKE";
						break;
					case 7:
					case 133:
					case 134:
					case 135:
					case 146:
						FldSrchOpr = "="; // Another option is like "%2007-12-20%"
						break;
					default:
						FldSrchOpr = "=";
						break;
				}
			}
		} // SetFldSrchOpr

		#endregion // " Default Field Values Handling"

		#region " Method equivalent to ADOX"

		// Defines data type support and quotations
		private void SetADOFldType(int iFldType, int iPrecision) {
			// FldType is stored even when the type turns out to be unsupported.
			FldType = iFldType;
			// A type name already set, for example from the database, is kept. iPrecision is used
			// only to build a name here.
			if (string.IsNullOrEmpty(FldTypeName))
				FldTypeName = common.GetFldTypeName(iFldType, iPrecision);
			switch (iFldType) {
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 11:
				case 14:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 131:
				case 139:
					// Numeric and boolean types are written into SQL unquoted.
					FldSupport = true;
					FldQuoteS = string.Empty;
					FldQuoteE = string.Empty;
					break;
				case 7:
				case 8:
				case 72:
				case 129:
				case 130:
				case 133:
				case 134:
				case 135:
				case 200:
				case 201:
				case 202:
				case 203:
					FldSupport = true;
					FldQuoteS = "'";
					FldQuoteE = "'";
					// On DBMS type 1 these four date types are quoted with "#". Types 145 and 146
					// keep single quotes on every DBMS.
					if (iFldType == 7 || iFldType == 133 || iFldType == 134 || iFldType == 135) { // Date/Time
						if ((AGPVars.CurrentDBMSType == 1)) { // MS Access date
							FldQuoteS = "#";
							FldQuoteE = "#";
						}
					}
					break;
				// These remaining types are supported and single-quoted like text.
				case 205:
					FldSupport = true;
					FldQuoteS = "'";
					FldQuoteE = "'";
					break;
				case 204:
					FldSupport = true;
					FldQuoteS = "'";
					FldQuoteE = "'";
					break;
				case 141:
					FldSupport = true;
					FldQuoteS = "'";
					FldQuoteE = "'";
					break;
				case 145:
					FldSupport = true;
					FldQuoteS = "'";
					FldQuoteE = "'";
					break;
				case 146:
					FldSupport = true;
					FldQuoteS = "'";
					FldQuoteE = "'";
					break;
				default:
					// Unsupported types keep whatever FldQuoteS and FldQuoteE held before.
					FldSupport = false;
					break;
			}
		} // SetADOFldType

		#endregion // " Method equivalent to ADOX"

		/// <summary>
		/// These initializers run before the constructor body, so registry values from LoadDefault
		/// replace them. Besides _FldPageIndex 1 and _FldColumnWrap true here, _FldSort and
		/// _FldAjax start true and _FldRepeatColumns starts at 5.
		/// </summary>
		private string _FldSourceName = string.Empty;
		private string _FldSourceTable = string.Empty;
		private string _FldSourceField = string.Empty;
		private bool _FldZeroLen = false;
		private string _FldMin = string.Empty;
		private string _FldMax = string.Empty;
		private string _FldErrMsg = string.Empty;
		private string _FldValidate = string.Empty;
		private string _FldServerValidateArgs = string.Empty;
		private string _FldClientValidateArgs = string.Empty;
		private bool _FldPopCalendar = false;
		private bool _FldGenerate = false;
		private bool _FldList = false;
		private bool _FldExport = false;
		private bool _FldView = false;
		private bool _FldEdit = false;
		private bool _FldAdd = false;
		private bool _FldAddOpt = false;
		private bool _FldSearch = false;
		private bool _FldBasicSearch = false;
		private bool _FldExtendedBasicSearch = false;
		private bool _FldRegister = false;
		private string _FldSrchOpr = string.Empty;
		private string _FldSrchOpr2 = string.Empty;
		private string _FldDefault = string.Empty;
		private string _FldSearchDefault = string.Empty;
		private string _FldSearchDefault2 = string.Empty;
		private string _FldDbDefault = string.Empty;
		private string _FldCaption = string.Empty;
		private string _FldViewTag = string.Empty;
		private bool _FldViewThumbnail = false;
		private string _FldHtmlTag = string.Empty;
		private int _FldTagSize = 0;
		private long _FldTagMaxLength = 0;
		private string _FldTagValues = string.Empty;
		private bool _FldHtmlTagReadOnly = false;
		private string _FldTagHiddenValue = string.Empty;
		private string _FldSelectType = string.Empty;
		private string _FldTagLnkTbl = string.Empty;
		private string _FldTagLnkFld = string.Empty;
		private string _FldTagLnkDisplay = string.Empty;
		private string _FldTagLnkDisp2 = string.Empty;
		private string _FldTagLnkDisp3 = string.Empty;
		private string _FldTagLnkDisp4 = string.Empty;
		private string _FldTagLnkOrderBy = string.Empty;
		private string _FldTagLnkOrderType = string.Empty;
		private bool _FldTagLnkDistinct = false;
		private int _FldTagCols = 0;
		private int _FldTagRows = 0;
		private int _FldTagImgWidth = 0;
		private int _FldTagImgHeight = 0;
		private string _FldTagAType = string.Empty;
		private string _FldTagATarget = string.Empty;
		private string _FldTagAPrefix = string.Empty;
		private string _FldTagASuffix = string.Empty;
		private bool _FldBold = false;
		private bool _FldItalic = false;
		private string _FldAlign = string.Empty;
		private string _FldFmtType = string.Empty;
		private int _FldDtFormat = 0;
		private int _FldNumDigits = 0;
		private int _FldIncLeadDigit = 0;
		private int _FldUseParen = 0;
		private int _FldGpDigits = 0;
		private string _FileNameFld = string.Empty;
		private string _FileTypeFld = string.Empty;
		private string _FileSizeFld = string.Empty;
		private string _ImageWidthFld = string.Empty;
		private string _ImageHeightFld = string.Empty;
		private string _FldHrefFld = string.Empty;
		private bool _FldHrefFldOrig = false;
		private string _FldStrFunc = string.Empty;
		private bool _FldUseDHTMLEditor = false;
		private int _FldMemoMaxLength = 0;
		private int _FldSelectSize = 0;
		private bool _FldSelectMultiple = false;
		private string _FldSelectFilter = string.Empty;
		private string _FldAutoFillSourceFields = string.Empty;
		private string _FldAutoFillTargetFields = string.Empty;
		private string _FldParentSelect = string.Empty;
		private string _FldParentSelect2 = string.Empty;
		private string _FldParentSelect3 = string.Empty;
		private string _FldParentSelect4 = string.Empty;
		private string _FldSelectFilterFld = string.Empty;
		private string _FldSelectFilterFld2 = string.Empty;
		private string _FldSelectFilterFld3 = string.Empty;
		private string _FldSelectFilterFld4 = string.Empty;
		private string _FldParentSelectTbl = string.Empty;
		private string _FldParentSelectTbl2 = string.Empty;
		private string _FldParentSelectTbl3 = string.Empty;
		private string _FldParentSelectTbl4 = string.Empty;
		private bool _FldSelectAllowAdd = false;
		private string _FldQuoteS = string.Empty;
		private string _FldQuoteE = string.Empty;
		private string _FldColumnWidth = string.Empty;
		private bool _FldColumnWrap = true;
		private string _FldAggregate = string.Empty;
		private int _FldGroupBy = 0;
		private int _FldOrderBy = 0;
		private string _FldOrder = string.Empty;
		private bool _FldGroupByShowSummary = false;
		private bool _FldRptAggSum = false;
		private bool _FldRptAggAvg = false;
		private bool _FldRptAggMin = false;
		private bool _FldRptAggMax = false;
		private string _FldUploadPath = string.Empty;
		private bool _FldUploadMultiple = false;
		private string _UploadAllowedFileExt = string.Empty;
		private int _UploadMaxFileSize = 0;
		private int _UploadMaxFileCount = 0;
		private bool _FldCheckDuplicate = false;
		private int _FldPageIndex = 1;
		private string _FldAutoUpdateValue = string.Empty;
		private bool _FldUploadResize = false;
		private int _FldResizeWidth = 0;
		private int _FldResizeHeight = 0;
		private bool _FldMultiUpdate = false;
		private string _FldTitle = string.Empty;
		private string _FldAlt = string.Empty;
		private string _FldEditCustomAttributes = string.Empty;
		private string _FldViewCustomAttributes = string.Empty;
		private string _FldTagACustomAttributes = string.Empty;
		private int _FldResizeQuality = 0;
		private string _FldEditTableField = string.Empty;
		private bool _FldAutoFill = false;
		private bool _FldSelectForceSelection = false;
		private bool _FldMemoCRLFReplace = false;
		private string _FldTooltipFld = string.Empty;
		private long _FldTooltipWidth = 0;
		private bool _FldVirtualLookup = false;
		private bool _FldVirtualLookupSearch = false;
		private string _FldViewTemplate = string.Empty;
		private string _FldEditTemplate = string.Empty;
		private string _FldOptionTemplate = string.Empty;
		private bool _FldDropdown = false;
		private int _FldDropdownWidth = 0;
		private int _FldDropdownHeight = 0;
		private bool _FldModalLookup = false;
		private int _FldModalLookupPageSize = 0;
		private bool _FldCheckPasswordStrength = false;
		private bool _FldGeneratePassword = false;
	} // AGPField
} // EW
