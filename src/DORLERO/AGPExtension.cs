using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace DORLERO {
	/// <summary>
	/// AppGenerator Extension class
	/// </summary>
	[Serializable]
	public class AGPExtension {
		private string m_Name = string.Empty;
		private string m_Template = string.Empty;
		private string m_XmlFile = string.Empty;
		private bool m_Enabled = false;

		/// <summary>
		/// Extension name
		/// </summary>
		[XmlAttribute("Name")]
		public string Name {
			get { return m_Name; }
			set {
				AGPVars.IsDirty = true;
				m_Name = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Extension template file (under the extension folder)
		/// </summary>
		[XmlAttribute("Template")]
		public string Template {
			get { return m_Template; }
			set {
				AGPVars.IsDirty = true;
				m_Template = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Extension XML file (under the extension folder)
		/// </summary>
		[XmlAttribute("XmlFile")]
		public string XmlFile {
			get { return m_XmlFile; }
			set {
				AGPVars.IsDirty = true;
				m_XmlFile = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}

		/// <summary>
		/// Extension enabled
		/// </summary>
		[XmlIgnore]
		public bool Enabled {
			get { return m_Enabled; }
			set {
				AGPVars.IsDirty = true;
				m_Enabled = value;
			}
		}
		[JsonIgnore]
		[XmlAttribute("Enabled")]
		public string Enabled_Serialized { get { return Enabled ? "1" : "0"; } set { Enabled = value == "1"; } }

		/// <summary>
		/// Sequence no.
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public int Seq { get; set; }

		/// <summary>
		/// Extension folder (set on load and generation)
		/// </summary>
		[XmlIgnore]
		public string Folder { get; set; } = string.Empty;

		/// <summary>
		/// View/Edit template extension (removed before saving)
		/// </summary>
		[XmlIgnore]
		public bool IsViewTemplate { get; set; }
		[XmlIgnore]
		public bool IsEditTemplate { get; set; }

		/// <summary>
		/// Extension attributes of the project, database, tables and fields
		/// </summary>
		[XmlElement("ExtProject")]
		public AGPExtProj PROJ = new AGPExtProj();

		/// <summary>
		/// Extension property
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public class AGExtProperty {
			public string Id;
			public string Type;
			public object Value;
		}

		/// <summary>
		/// Extension properties helper
		/// </summary>
		internal class AGExtProperties {

			// Load the attributes of the extension XML (new extension: default values, loaded project: keep the saved values)
			internal void Load(XmlNode root, string xpath, ref List<AGExtProperty> Properties, bool IsNew) {
				foreach (XmlNode node in root.SelectNodes(xpath)) {
					string name = common.GetNodeAtt(node, "name");
					string type = common.GetNodeAtt(node, "type");
					if (string.IsNullOrEmpty(type))
						type = "String";
					AGExtProperty p = Properties.Find(x => x.Id == name);
					if (p == null) {
						p = new AGExtProperty();
						p.Id = name;
						Properties.Add(p);
					} else if (!IsNew) {
						p.Type = type;
						continue;
					}
					p.Type = type;
					p.Value = common.cData2(common.GetNodeAtt(node, "default"), type);
				}
			}

			internal void SetProperty(ref List<AGExtProperty> Properties, string Name, object Value) {
				AGExtProperty p = Properties.Find(x => x.Id == Name);
				if (p == null) {
					p = new AGExtProperty();
					p.Id = Name;
					p.Type = common.cType(common.getTypeName(Value?.GetType().FullName ?? string.Empty));
					Properties.Add(p);
				}
				AGPVars.IsDirty = true;
				p.Value = common.cData2(Value, p.Type);
			}

			internal bool PropertyExists(List<AGExtProperty> Properties, string Name) {
				return Properties.Exists(x => x.Id == Name);
			}

			internal object GetProperty(List<AGExtProperty> Properties, string Name) {
				AGExtProperty p = Properties.Find(x => x.Id == Name);
				return (p != null) ? common.cData(p.Value, p.Type) : null;
			}
		}
	}
}
