/*
 * Describes one link between a master table and a detail table, plus the field pairs that join
 * them. It serialises to XML as attributes followed by repeated Relation elements. The table and
 * flag setters mark the project dirty, and each flag reaches XML as "1" or "0" through a companion
 * _Serialized property that JSON skips. Field pairs are addressed by 1-based position.
 * CurrentField selects a pair, the Current*Field properties read or write the selected pair, and
 * MasterField(i) and DetailField(i) read a pair by position.
 */
namespace DORLERO
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Xml;
	using System.Xml.Serialization;
	[System.Serializable()]
	public class AGPMasterDetail
	{
		private string _MasterTable = string.Empty;
		private string _DetailTable = string.Empty;
		private bool _EnforceReferentialIntegrity = false;
		private bool _CascadeUpdate = false;
		private bool _CascadeDelete = false;

		/// <summary>
		/// Ignored by both serializers, so the sequence number is not saved with the link.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		[XmlIgnore]
		public int Seq { get; set; }
		[XmlAttribute("MasterTable")]
		public string MasterTable
		{
			get { return _MasterTable; }
			set
			{
				AGPVars.IsDirty = true;
				// A null name is stored as empty, so readers never see null.
				_MasterTable = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		[XmlAttribute("DetailTable")]
		public string DetailTable
		{
			get { return _DetailTable; }
			set
			{
				AGPVars.IsDirty = true;
				_DetailTable = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		[XmlIgnore]
		public bool EnforceReferentialIntegrity
		{
			get { return _EnforceReferentialIntegrity; }
			set
			{
				AGPVars.IsDirty = true;
				_EnforceReferentialIntegrity = value;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		[XmlAttribute("EnforceReferentialIntegrity")]
		public string EnforceReferentialIntegrity_Serialized { get { return EnforceReferentialIntegrity ? "1" : "0"; } set { EnforceReferentialIntegrity = value == "1"; } }
		[XmlIgnore]
		public bool CascadeUpdate
		{
			get { return _CascadeUpdate; }
			set
			{
				AGPVars.IsDirty = true;
				_CascadeUpdate = value;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		[XmlAttribute("CascadeUpdate")]
		public string CascadeUpdate_Serialized { get { return CascadeUpdate ? "1" : "0"; } set { CascadeUpdate = value == "1"; } }
		[XmlIgnore]
		public bool CascadeDelete
		{
			get { return _CascadeDelete; }
			set
			{
				AGPVars.IsDirty = true;
				_CascadeDelete = value;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		[XmlAttribute("CascadeDelete")]
		public string CascadeDelete_Serialized { get { return CascadeDelete ? "1" : "0"; } set { CascadeDelete = value == "1"; } }
		[XmlElement("Relation")]
		[ComVisible(false)]
		public List<AGPRelation> Relations = new List<AGPRelation>();
		[Newtonsoft.Json.JsonIgnore]
		[XmlIgnore]
		public int FieldCount
		{
			get
			{
				return Relations.Count;
			}
		}
		/// <summary>
		/// A value of 0 means no pair is selected, so the Current*Field properties return empty
		/// until a pair is chosen or added.
		/// </summary>
		private int m_curField = 0;
		[Newtonsoft.Json.JsonIgnore]
		[XmlIgnore]
		public int CurrentField
		{
			get
			{
				return m_curField;
			}
			set
			{
				// Out-of-range values are silently dropped: with three pairs, setting 4 keeps the
				// previous selection.
				if (value >= 1 && value <= FieldCount) m_curField = value;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		[XmlIgnore]
		public string CurrentMasterField
		{
			get
			{
				if (CurrentField >= 1 && CurrentField <= FieldCount)
					return Relations[CurrentField - 1].MasterField;
				else return string.Empty;
			}
			set
			{
				if (CurrentField >= 1 && CurrentField <= FieldCount)
					Relations[CurrentField - 1].MasterField = value;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		[XmlIgnore]
		public string CurrentDetailField
		{
			get
			{
				if (CurrentField >= 1 && CurrentField <= FieldCount)
					return Relations[CurrentField - 1].DetailField;
				else return string.Empty;
			}
			set
			{
				if (CurrentField >= 1 && CurrentField <= FieldCount)
					Relations[CurrentField - 1].DetailField = value;
			}
		}
		private void SetDirty()
		{
			AGPVars.IsDirty = true;
		}
		public bool AddRelation(string MasterField, string DetailField)
		{
			// Rejects empty names and exact duplicate pairs; comparison is case-sensitive.
			if (MasterField == string.Empty || DetailField == string.Empty) return false;
			foreach (AGPRelation r in Relations)
			{
				if (r.MasterField == MasterField && r.DetailField == DetailField) return false;
			}
			AGPRelation relation = new AGPRelation();
			relation.MasterField = MasterField;
			relation.DetailField = DetailField;
			Relations.Add(relation);
			// The new pair becomes current, e.g. adding a third pair makes CurrentField 3.
			m_curField = FieldCount;
			return true;
		}
		public bool DeleteRelation(string MasterField, string DetailField)
		{
			if (MasterField == string.Empty || DetailField == string.Empty) return false;
			AGPRelation relation = null;
			foreach (AGPRelation r in Relations)
			{
				if (r.MasterField == MasterField && r.DetailField == DetailField)
				{
					relation = r;
					break;
				}
			}
			if (relation != null)
			{
				// Only the first matching pair is removed, and CurrentField is left as it was, so
				// it may now point at a different pair or past the end.
				Relations.Remove(relation);
				SetDirty();
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// i is 1-based like CurrentField; an index outside 1..FieldCount gives an empty string.
		/// </summary>
		public string MasterField(int i)
		{
			if (i >= 1 && i <= FieldCount)
				return Relations[i - 1].MasterField;
			else return string.Empty;
		}
		public string DetailField(int i)
		{
			if (i >= 1 && i <= FieldCount)
				return Relations[i - 1].DetailField;
			else return string.Empty;
		}
	}
}
