/*
 * One master/detail field pair, serialized as XML attributes. Each setter marks the project dirty
 * through AGPVars.IsDirty and stores null as an empty string, so the getters never return null.
 */
namespace DORLERO
{
	using System;
	using System.Xml.Serialization;
	[System.Serializable()]
	public class AGPRelation
	{
		private string _MasterField = string.Empty;
		private string _DetailField = string.Empty;

		[XmlAttribute("MasterField")]
		public string MasterField
		{
			get { return _MasterField; }
			set
			{
				AGPVars.IsDirty = true;
				_MasterField = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
		[XmlAttribute("DetailField")]
		public string DetailField
		{
			get { return _DetailField; }
			set
			{
				AGPVars.IsDirty = true;
				_DetailField = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
	}
}
