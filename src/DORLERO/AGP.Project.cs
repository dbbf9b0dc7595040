/*
 * Exposes the current project object, held in AGPVars.PROJ, to COM clients through an AutoDual
 * class interface, and wraps the operations callers run against it. Named values are read and
 * written either as real properties of the project, found by reflection, or as entries in its
 * dynamic Properties list backed by settings. Extensions are attached from XML files in folders
 * found through registry values and defaults, and their attributes are kept per project, database,
 * table and field. The file also holds master/detail links, custom scripts, and the loading of the
 * main and linked databases. Many members dereference Project without a null check, so AddProj (or
 * an assignment to Project) must come first, and the main database must be loaded before
 * extensions can pick up table and field data.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace DORLERO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class AGP
    {
        /// <summary>
        /// Reads and writes AGPVars.PROJ. The other members go through this property or through
        /// AGPVars.PROJ directly, so assigning here swaps the project they all work on.
        /// </summary>
        public AGPProject Project
        {
            get
            {
                return AGPVars.PROJ;
            }
            set
            {
                AGPVars.PROJ = value;
            }
        }
        /// <summary>
        /// Returns 1 only when a project exists and its main database has both a non-empty DBName
        /// and a non-empty DBType, otherwise 0. For example, DBName "Northwind" with an empty
        /// DBType gives 0. LoadDB uses this as its "already loaded" guard, and AddExtension uses it
        /// to decide whether to read database, table and field data.
        /// </summary>
        public int DBCnt
        {
            get
            {
                return (Project != null && !String.IsNullOrEmpty(Project.DB.DBName) && !String.IsNullOrEmpty(Project.DB.DBType)) ? 1 : 0;
            }
        }
        /// <summary>
        /// True only when a project exists and its main database reports at least one table. A
        /// database that loaded with zero tables still counts as not initialised.
        /// </summary>
        public bool ProjInit
        {
            get
            {
                return Project != null && Project.DB.TableCount > 0;
            }
        }
        /// <summary>
        /// Returns null when there is no project, where ProjErr, Cancelled and ProjErrDb below
        /// would throw instead.
        /// </summary>
        public AGPMenus MenuList
        {
            get
            {
                if (Project == null)
                    return null;
                return Project.Menus;
            }
        }
        public AGPExtensions Extensions
        {
            get
            {
                if (Project == null)
                    return null;
                return Project.Extensions;
            }
        }

        /// <summary>
        /// Keeps a window handle value in lhWnd as a plain int. Nothing in this file reads it.
        /// </summary>
        public int hwnd
        {
            get
            {
                return lhWnd;
            }
            set
            {
                lhWnd = value;
            }
        }
        /// <summary>
        /// Forwards to the project with no null check, so it needs a project to exist. LoadDB and
        /// LoadLinkDB report their failures through this text.
        /// </summary>
        public string ProjErr
        {
            get { return Project.ProjErr; }
            set { Project.ProjErr = value; }
        }

        /// <summary>
        /// Forwards to the project's Cancelled flag and needs a project to exist.
        /// </summary>
        public bool Cancelled
        {
            get { return Project.Cancelled; }
            set { Project.Cancelled = value; }
        }

        /// <summary>
        /// Forwards to the project's ProjErrDb text and needs a project to exist.
        /// </summary>
        public string ProjErrDb
        {
            get { return Project.ProjErrDb; }
            set { Project.ProjErrDb = value; }
        }

        /// <summary>
        /// Turns whatever GetV returns into a bool. A bool is returned unchanged. A string is true
        /// only if it is exactly "1", so the string "True" gives false. Any other value is true
        /// only if its string form parses with bool.TryParse, for example "True". A name GetV
        /// cannot resolve comes back as string.Empty and gives false.
        /// </summary>
        internal bool GetVBoolean(string Name)
        {
            object objValue = GetV(Name);
            bool bValue;
            if (objValue is bool)
                bValue = (bool)objValue;
            else if (objValue is string)
                bValue = Convert.ToString(objValue) == "1";
            else
                bool.TryParse(Convert.ToString(objValue), out bValue);
            return bValue;
        }
        /// <summary>
        /// Resolves a name in three steps. First it looks for a public property of that exact name
        /// on the project's type, using reflection. Next it looks for an entry in
        /// Project.Properties whose Id matches. Last it reads the value from the settings. A value
        /// found in settings is cached as a new Properties entry, so later calls stop at the second
        /// step. A name found nowhere returns string.Empty and is not cached, so every miss reads
        /// the settings again.
        /// </summary>
        public object GetV(string Name)
        {
            var pi = Project.GetType().GetProperty(Name); // Get property index
            if (pi != null)
            {
                return pi.GetValue(Project, null);
            }
            else // dynamic property
            {
                var prop = Project.Properties.Find(p => p.Id == Name);
                if (prop != null)
                {
                    return prop.Value;
                }
                else // Not in project, load from settings
                {
                    // Names starting with "theme" in any case take their type from the Theme
                    // section, and all others from Project. A null or empty name uses Project.
                    string strProp = !String.IsNullOrEmpty(Name) && Name.ToLowerInvariant().StartsWith("theme") ? "Theme" : "Project";
                    string strType = Project.Settings.LoadSettingType(strProp, Name);
                    if (String.IsNullOrEmpty(strType))
                        strType = "String";
                    // For a name like "ThemeColor", the type therefore comes from the Theme
                    // section while the value comes from the Project section.
                    string strValue = Project.Settings.LoadSettingValue("Project", Name); // Always load from Project section
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        prop = new AGPProject.AGProperty();
                        prop.Id = Name;
                        prop.Type = strType;
                        // The cached Type may say Integer or Boolean, yet the value kept and
                        // returned is the raw string, such as "5", both now and on later hits in
                        // the Properties list.
                        prop.Value = strValue; // Store as String
                        Project.Properties.Add(prop);
                        return strValue;
                    }
                    else // Not in Project and not in settings
                    {
                        return string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// For a real property of the project, the value is converted with Convert.ChangeType to
        /// that property's type before it is set. For example, SetV("ProjName", 5) stores "5". If
        /// the conversion or the setter throws, the result is false and the old value stays. Any
        /// other name goes to SetProperty and always returns true.
        /// </summary>
        public bool SetV(string Name, object Value)
        {
            var pi = Project.GetType().GetProperty(Name); // Get property index
            if (pi != null) // Property in object model
            {
                try
                {
                    pi.SetValue(Project, System.Convert.ChangeType(Value, pi.PropertyType), null);
                }
                catch (Exception)
                {
                    return false; // Type convert error
                }
            }
            else // dynamic property
            {
                SetProperty(Name, Value);
            }
            return true;
        }

        /// <summary>
        /// Checks only the object model and the Properties list. Unlike GetV, it does not consult
        /// the settings.
        /// </summary>
        private bool PropertyExists(string Name)
        {
            var pi = Project.GetType().GetProperty(Name); // Get property index
            if (pi != null)
                return true;
            var prop = Project.Properties.Find(p => p.Id == Name);
            return (prop != null);
        }

        /// <summary>
        /// Maps the runtime type of a value to the type name stored on AGProperty and passed to
        /// common.cData2. For example, 3.5f gives "Single" and 3.5 gives "Double". Every other
        /// value, including null, decimal and short, gives "String".
        /// </summary>
        private string GetValueType(object Value)
        {
            if (Value is bool)
                return "Boolean";
            if (Value is int)
                return "Integer";
            if (Value is long)
                return "Long";
            if (Value is float)
                return "Single";
            if (Value is double)
                return "Double";
            return "String";
        }

        /// <summary>
        /// Picks the type from settings first, using the Theme section for names starting with
        /// "theme". If settings have no type, it falls back to the runtime type of the value. A
        /// missing entry is created with that type. Type is recorded only when the entry is
        /// created, but the value is always converted with the type worked out on this call.
        /// </summary>
        private void SetProperty(string Name, object Value)
        {
            var p = Project.Properties.Find(pp => pp.Id == Name);
            string strProp = !String.IsNullOrEmpty(Name) && Name.ToLowerInvariant().StartsWith("theme") ? "Theme" : "Project"; // Store theme properties to 'Theme' section
            string strType = Project.Settings.LoadSettingType(strProp, Name);
            if (String.IsNullOrEmpty(strType))
                strType = GetValueType(Value);
            if (p == null)
            {
                p = new AGPProject.AGProperty();
                p.Id = Name;
                p.Type = strType;
                Project.Properties.Add(p);
            }
            p.Value = common.cData2(Value, strType);
        }

        /// <summary>
        /// Works like SetProperty but writes into AGPVars.Properties_Loaded. It still reads types
        /// through Project.Settings, so it too needs a project.
        /// </summary>
        private void SetProperty_Loaded(string Name, object Value)
        {
            var p = AGPVars.Properties_Loaded.Find(pp => pp.Id == Name);
            string strProp = !String.IsNullOrEmpty(Name) && Name.ToLowerInvariant().StartsWith("theme") ? "Theme" : "Project"; // Store theme properties to 'Theme' section
            string strType = Project.Settings.LoadSettingType(strProp, Name);
            if (String.IsNullOrEmpty(strType))
                strType = GetValueType(Value);
            if (p == null)
            {
                p = new AGPProject.AGProperty();
                p.Id = Name;
                p.Type = strType;
                AGPVars.Properties_Loaded.Add(p);
            }
            p.Value = common.cData2(Value, strType);
        }

        public string ReadRegValue(string sClass, string sSection, string sKey)
        {
            return common.LoadRegValue(sClass, sSection, sKey);
        }

        /// <summary>
        /// Appends to AGPVars.p_projtrace, putting a newline only between entries. Adding "a" to an
        /// empty trace gives "a". Adding "b" after that gives "a", Environment.NewLine, "b".
        /// </summary>
        public void AddTrace(string str)
        {
            if (AGPVars.p_projtrace != "")
            {
                AGPVars.p_projtrace += Environment.NewLine;
            }
            AGPVars.p_projtrace += str;
        }

        /// <summary>
        /// Replaces the current project with a new AGPProject, names it only when a name is given,
        /// and then runs LoadDefault. The previous project's database, extensions and scripts are
        /// no longer reachable through Project.
        /// </summary>
        public void AddProj(string strProjName)
        { // Add new project
            AGPVars.PROJ = new AGPProject();
            if (!String.IsNullOrEmpty(strProjName))
                AGPVars.PROJ.ProjName = strProjName;
            LoadDefault();
        }

        /// <summary>
        /// Leaves a fresh, empty project in place rather than null. After this, MenuList and
        /// Extensions return the new project's collections instead of null.
        /// </summary>
        public void DeleteProj()
        {
            AGPVars.PROJ = null;
            AGPVars.PROJ = new AGPProject();
        }

        /// <summary>
        /// Maps "*" to sDefaultExt. Any other value, including null or empty, is returned
        /// unchanged.
        /// </summary>
        string LoadExt(string Ext)
        {
            string strReturn = "";
            if (Ext == "*")
                strReturn = sDefaultExt;
            else
                strReturn = Ext;
            return strReturn;
        }

        /// <summary>
        /// Succeeds only when sXmlFile exists in the view-template folder and Extensions.Add
        /// reports true. The new entry is enabled, flagged IsViewTemplate, and given the template
        /// name read from the file element of its XML. Extensions is null when there is no project,
        /// so this needs a project.
        /// </summary>
        public bool AddViewTemplateExtension(string sName, string sXmlFile)
        {
            string strExtFolder = GetViewTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, sXmlFile);
            if (String.IsNullOrEmpty(strExtFolder))
                return false;
            if (Extensions.Add(sName))
            {
                AGPExtension tExtension = Extensions.Item(sName);
                tExtension.XmlFile = sXmlFile;
                tExtension.Template = ExtensionTemplateFile(strExtFolder, sXmlFile); // Load template file (if any)
                tExtension.Enabled = true;
                tExtension.IsViewTemplate = true;
                tExtension.Folder = strExtFolder;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Loads ExtFolder plus XmlFile and returns the text of the first file element anywhere in
        /// the document. It returns an empty string when either argument is empty, when the file is
        /// missing, or when loading fails. It also returns empty when there is no file element:
        /// node is then null, and the resulting exception is caught.
        /// </summary>
        string ExtensionTemplateFile(string ExtFolder, string XmlFile)
        {
            if (!String.IsNullOrEmpty(ExtFolder) && !String.IsNullOrEmpty(XmlFile))
            {
                string strXmlFile = common.CombinePath(ExtFolder, XmlFile);
                if (File.Exists(strXmlFile))
                {
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load(strXmlFile);
                        XmlElement root = xmldoc.DocumentElement;
                        XmlNode node = root.SelectSingleNode("//file");
                        if (!String.IsNullOrEmpty(node.InnerText))
                            return node.InnerText;
                        else
                            return "";
                    }
                    catch 
                    {
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Works the same as AddViewTemplateExtension, except that it looks in the edit-template
        /// folder and sets IsEditTemplate.
        /// </summary>
        public bool AddEditTemplateExtension(string sName, string sXmlFile)
        {
            string strExtFolder = GetEditTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, sXmlFile);
            if (String.IsNullOrEmpty(strExtFolder))
                return false;
            if (Extensions.Add(sName))
            {
                AGPExtension tExtension = Extensions.Item(sName);
                tExtension.XmlFile = sXmlFile;
                tExtension.Template = ExtensionTemplateFile(strExtFolder, sXmlFile); // Load template file (if any)
                tExtension.Enabled = true;
                tExtension.IsEditTemplate = true;
                tExtension.Folder = strExtFolder;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// If sXmlFile is not found in either extension folder, the extension is still added (with
        /// template, XML name and Enabled, but no Folder), yet the method returns false. So a false
        /// result can still leave a new entry behind. Otherwise the XML is read to fill in the
        /// template and the extension's project, database, table and field attributes. Any
        /// exception in that reading is swallowed and the result is still true, keeping whatever
        /// was loaded before the failure.
        /// </summary>
        public bool AddExtension(string sName, string sTemplate, string sXmlFile)
        { // XML must be set
            string strExtFolder = GetExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, sXmlFile);
            if (String.IsNullOrEmpty(strExtFolder))
            {
                if (Project.AddExtension(sName))
                {
                    AGPExtension tExtension = Project.ExtensionItem(sName);
                    tExtension.Template = sTemplate;
                    tExtension.XmlFile = sXmlFile;
                    tExtension.Enabled = true;                    
                }
                return false;
            }
            if (Project.AddExtension(sName))
            {
                AGPExtension tExtension = Project.ExtensionItem(sName);
                tExtension.Template = sTemplate;
                tExtension.Folder = strExtFolder;
                tExtension.XmlFile = sXmlFile;
                tExtension.Enabled = true;
                if (!String.IsNullOrEmpty(sXmlFile))
                {
                    string strXmlFile = common.CombinePath(tExtension.Folder, sXmlFile);
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load(strXmlFile);
                        XmlElement root = xmldoc.DocumentElement;
                        XmlNode node = root.SelectSingleNode("//file");
                        // If the XML has no file element, node is null here. The exception then
                        // jumps to the empty catch, so none of the attributes below are loaded.
                        if (!String.IsNullOrEmpty(node.InnerText))
                            tExtension.Template = node.InnerText;
                        AGPExtProj tExtProj = tExtension.PROJ;
                        node = root.SelectSingleNode("//Project");
                        // The Project node carries a condition string. Project-level Attribute
                        // nodes are loaded into tExtProj.Properties only when CheckCond accepts
                        // that condition.
                        string strCond = common.LoadNodeCondition(node);
                        if (CheckCond(strCond))
                        {
                            tExtProj.ExtProperties.Load(root, "//Project/Attribute", ref tExtProj.Properties, true);
                        }
                        // With no main database loaded, the database, table and field parts of the
                        // XML are skipped entirely.
                        if (DBCnt != 0)
                        {
                            AGPExtDb tExtDb = tExtProj.DB;
                            node = root.SelectSingleNode("//Project/Database");
                            strCond = common.LoadNodeCondition(node);
                            if (CheckCond(strCond))
                            {
                                tExtDb.ExtProperties.Load(root, "//Project/Database/Attribute", ref tExtDb.Properties, true);
                            }
                            // Tables are processed only if the XML describes a Table node, and
                            // then only tables whose TblLoaded is set.
                            node = root.SelectSingleNode("//Project/Database/Table");
                            if (node != null)
                            {
                                foreach (AGPTable t in Project.DB._Tables)
                                {
                                    if (t.TblLoaded)
                                    {
                                        XmlNodeList NodeList;
                                        // The same Table/Attribute query runs for each table. When
                                        // such attributes exist and AddExtendedTable fails for a
                                        // table, that table's fields are skipped as well.
                                        NodeList = root.SelectNodes("//Project/Database/Table/Attribute");
                                        if (NodeList.Count > 0)
                                        {
                                            if (!AddExtendedTable(sName, t.TblName, root))
                                            {
                                                continue;
                                            }
                                        }
                                        node = root.SelectSingleNode("//Project/Database/Table/Field");
                                        if (node != null)
                                        {
                                            // Each field of the table is tried in turn. A field
                                            // that AddExtendedField rejects is skipped, and the
                                            // rest are still tried.
                                            foreach (AGPField f in t._Fields)
                                            {
                                                if (!AddExtendedField(sName, t.TblName, f.FldName, root))
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch 
                    {                         
                    }
                }                
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tries up to two candidate folders and returns the first one that contains sXmlFile, or
        /// empty if neither does. Each candidate comes from common.LoadRegDefault, unless
        /// bAlwaysLoadFromRegistry is set. If that gives nothing, it comes from HKCU under
        /// Software\ProductName\ProductVersion\Extensions, using the values SourceFolder and
        /// SourceFolder2. For product "App" version "10" the key is Software\App\10\Extensions.
        /// common.reg_ValueKey is left holding the last value name read.
        /// </summary>
        private string GetExtensionFolder(string sProductName, string sProductVer, string sXmlFile, bool bAlwaysLoadFromRegistry = false) // Get template extension folder
        {
            string strFolder = bAlwaysLoadFromRegistry ? String.Empty : common.LoadRegDefault("ExtensionFolder");
            string strSubKey = @"Software\" + sProductName + @"\" + sProductVer + @"\Extensions";
            if (String.IsNullOrEmpty(strFolder))
            {
                common.reg_ValueKey = "SourceFolder";
                strFolder = common.LoadRegValue("HKCU", strSubKey, common.reg_ValueKey);
            }
            if (!String.IsNullOrEmpty(strFolder) && File.Exists(common.CombinePath(strFolder, sXmlFile)))
                return strFolder;
            strFolder = bAlwaysLoadFromRegistry ? String.Empty : common.LoadRegDefault("ExtensionFolder2");
            if (String.IsNullOrEmpty(strFolder))
            {
                common.reg_ValueKey = "SourceFolder2";
                strFolder = common.LoadRegValue("HKCU", strSubKey, common.reg_ValueKey);
            }
            if (!String.IsNullOrEmpty(strFolder) && File.Exists(common.CombinePath(strFolder, sXmlFile)))
                return strFolder;
            else
                return string.Empty;
        }

        /// <summary>
        /// Has a single candidate: the CustomViewTagsFolder default, or else the registry value of
        /// the same name. That folder is returned only if sXmlFile exists in it.
        /// common.reg_ValueKey is changed only when the registry is read.
        /// </summary>
        private string GetViewTemplateExtensionFolder(string sProductName, string sProductVer, string sXmlFile) // Get view template extension folder
        {
            string strFolder = common.LoadRegDefault("CustomViewTagsFolder");
            if (String.IsNullOrEmpty(strFolder))
            {
                string strSubKey = @"Software\" + sProductName + @"\" + sProductVer + @"\Extensions";
                common.reg_ValueKey = "CustomViewTagsFolder";
                strFolder = common.LoadRegValue("HKCU", strSubKey, common.reg_ValueKey);
            }
            if (File.Exists(common.CombinePath(strFolder, sXmlFile)))
                return strFolder;
            else
                return string.Empty;
        }

        /// <summary>
        /// Works the same as the view-template lookup, but uses CustomEditTagsFolder.
        /// </summary>
        private string GetEditTemplateExtensionFolder(string sProductName, string sProductVer, string sXmlFile) // Gets edit template extension folder
        {
            string strFolder = common.LoadRegDefault("CustomEditTagsFolder");
            if (String.IsNullOrEmpty(strFolder))
            {
                string strSubKey = @"Software\" + sProductName + @"\" + sProductVer + @"\Extensions";
                common.reg_ValueKey = "CustomEditTagsFolder";
                strFolder = common.LoadRegValue("HKCU", strSubKey, common.reg_ValueKey);
            }
            if (File.Exists(common.CombinePath(strFolder, sXmlFile)))
                return strFolder;
            else
                return string.Empty;
        }

        /// <summary>
        /// Maps sNodeType, in any case, to an XPath for Attribute nodes. For example, "Field" maps
        /// to //Project/Database/Table/Field/Attribute, and unknown types fall back to the project
        /// level. The extension's XML is reloaded on every call. The first Attribute whose name
        /// matches exactly supplies its type (String if blank) and its default, and common.cData
        /// converts them. With no match, cData gets two empty strings. The result is null when the
        /// extension is unknown or loading fails.
        /// </summary>
        public object GetExtDefault(string sExtName, string sNodeType, string sAttName)
        {
            string strNodeType = string.Empty;
            switch (sNodeType.ToLowerInvariant())
            {
                case "project":
                    strNodeType = "//Project/Attribute";
                    break;
                case "database":
                    strNodeType = "//Project/Database/Attribute";
                    break;
                case "table":
                    strNodeType = "//Project/Database/Table/Attribute";
                    break;
                case "chart":
                    strNodeType = "//Project/Database/Table/Chart/Attribute";
                    break;
                case "field":
                    strNodeType = "//Project/Database/Table/Field/Attribute";
                    break;
                default:
                    strNodeType = "//Project/Attribute";
                    break;
            }
            string strName = string.Empty;
            string strType = string.Empty;
            string strDefault = string.Empty;
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null)
            {
                string strXmlFile = common.CombinePath(tExtension.Folder, tExtension.XmlFile);
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(strXmlFile);
                    XmlNodeList NodeList = xmldoc.DocumentElement.SelectNodes(strNodeType);
                    foreach (XmlNode Node in NodeList)
                    {
                        strName = common.GetNodeAtt(Node, "name");
                        if (strName == sAttName)
                        {
                            strType = common.GetNodeAtt(Node, "type");
                            if (String.IsNullOrEmpty(strType))
                                strType = "String";
                            strDefault = common.GetNodeAtt(Node, "default");
                            break;
                        }
                    }
                    return common.cData(strDefault, strType);
                }
                catch 
                { 
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false when the extension, its PROJ or its ExtProperties is missing. Otherwise it
        /// writes through ExtProperties.SetProperty into PROJ.Properties and returns true whatever
        /// SetProperty does.
        /// </summary>
        public bool SetExtProjAtt(string sExtName, string sAttName, object val)
        {
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null && tExtension.PROJ != null && tExtension.PROJ.ExtProperties != null)
            {
                tExtension.PROJ.ExtProperties.SetProperty(ref tExtension.PROJ.Properties, sAttName, val);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns null when the extension is unknown or the attribute is not present in its
        /// project properties.
        /// </summary>
        public object GetExtProjAtt(string sExtName, string sAttName)
        {
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null && tExtension.PROJ.ExtProperties.PropertyExists(tExtension.PROJ.Properties, sAttName))
            {
                return tExtension.PROJ.ExtProperties.GetProperty(tExtension.PROJ.Properties, sAttName);
            }
            else
                return null;
        }

        /// <summary>
        /// Works like SetExtProjAtt one level down, on the extension's database properties. Here
        /// the value is typed as string, while the project, table and field setters take object.
        /// </summary>
        public bool SetExtDbAtt(string sExtName, string sAttName, string val)
        {
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null && tExtension.PROJ != null && tExtension.PROJ.DB != null && tExtension.PROJ.DB.ExtProperties != null)
            {
                tExtension.PROJ.DB.ExtProperties.SetProperty(ref tExtension.PROJ.DB.Properties, sAttName, val);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns null when the extension is unknown or the attribute is not present in its
        /// database properties.
        /// </summary>
        public object GetExtDbAtt(string sExtName, string sAttName)
        {
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null && tExtension.PROJ.DB.ExtProperties.PropertyExists(tExtension.PROJ.DB.Properties, sAttName))
            {
                return tExtension.PROJ.DB.ExtProperties.GetProperty(tExtension.PROJ.DB.Properties, sAttName);
            }
            else
                return null;
        }

        /// <summary>
        /// The table must exist in the main database. If the extension has no entry for the table
        /// yet, the XML is reloaded and AddExtendedTable may create one; that can be refused by the
        /// table condition, and load errors are swallowed. The result is true only when an
        /// extension table exists after that step and the value has been handed to it.
        /// </summary>
        public bool SetExtTblAtt(string sExtName, string sTblName, string sAttName, object val)
        {
            AGPTable tTable = Project.DB.TableItem(sTblName);
            if (tTable == null)
                return false;
            AGPExtension tExtension = Project.ExtensionItem(sExtName);            
            if (tExtension != null)
            {
                AGPExtDb tExtDb = tExtension.PROJ.DB;
                AGPExtTable tExtTable;
                if (!tExtDb.TableExist(sTblName))
                {
                    string strXmlFile = common.CombinePath(tExtension.Folder, tExtension.XmlFile);
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load(strXmlFile);
                        XmlNode root = xmldoc.DocumentElement;
                        AddExtendedTable(sExtName, sTblName, root);
                    }
                    catch 
                    {
                    }
                }
                tExtTable = tExtDb.TableItem(sTblName);
                if (tExtTable != null)
                {
                    tExtTable.ExtProperties.SetProperty(ref tExtTable.Properties, sAttName, val);
                    return true;
                }
            }
            return false;           
        }
        /// <summary>
        /// Does not create anything. It returns null unless both the main table and the extension's
        /// entry for it exist.
        /// </summary>
        public object GetExtTblAtt(string sExtName, string sTblName, string sAttName)
        {
            AGPTable tTable = Project.DB.TableItem(sTblName);
            if (tTable == null)
                return null;
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null && tExtension.PROJ.DB.TableExist(sTblName))
                return tExtension.PROJ.DB.TableItem(sTblName).ExtProperties.GetProperty(tExtension.PROJ.DB.TableItem(sTblName).Properties, sAttName);
            else
                return null;
         }

        /// <summary>
        /// Creates missing extension entries lazily at two levels, first the table through
        /// AddExtendedTable and then the field through AddExtendedField, reloading the XML for
        /// each. Both the table and the field must exist in the main database. The result is true
        /// only when an extension field entry exists at the end and has received the value.
        /// </summary>
        public bool SetExtFldAtt(string sExtName, string sTblName, string sFldName, string sAttName, object val)
        {
            AGPTable tTable = Project.DB.TableItem(sTblName);
            if (tTable == null)
                return false;
            AGPField tField = tTable.FieldItem(sFldName);
            if (tField == null)
                return false;
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null)
            {
                AGPExtDb tExtDb = tExtension.PROJ.DB;
                AGPExtTable tExtTable;
                if (!tExtDb.TableExist(sTblName))
                {
                    string strXmlFile = common.CombinePath(tExtension.Folder, tExtension.XmlFile);
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load(strXmlFile);
                        XmlNode root = xmldoc.DocumentElement;
                        AddExtendedTable(sExtName, sTblName, root);
                    }
                    catch 
                    {
                    }
                }
                tExtTable = tExtDb.TableItem(sTblName);
                if (tExtTable != null)
                {
                    AGPExtField tExtField;
                    if (!tExtTable.FieldExist(sFldName))
                    {
                        string strXmlFile = common.CombinePath(tExtension.Folder, tExtension.XmlFile);
                        try
                        {
                            XmlDocument xmldoc = new XmlDocument();
                            xmldoc.Load(strXmlFile);
                            XmlNode root = xmldoc.DocumentElement;
                            AddExtendedField(sExtName, sTblName, sFldName, root);
                        }
                        catch 
                        {
                        }
                    }
                    tExtField = tExtTable.FieldItem(sFldName);
                    if (tExtField != null)
                    {
                        tExtField.ExtProperties.SetProperty(ref tExtField.Properties, sAttName, val);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a value only when the main table and field exist and the extension already has
        /// entries for both. Nothing is created here.
        /// </summary>
        public object GetExtFldAtt(string sExtName, string sTblName, string sFldName, string sAttName)
        {
            AGPTable tTable = Project.DB.TableItem(sTblName);
            if (tTable == null)
                return null;
            AGPField tField = tTable.FieldItem(sFldName);
            if (tField == null)
                return null;
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension != null && tExtension.PROJ.DB.TableExist(sTblName) && tExtension.PROJ.DB.TableItem(sTblName).FieldExist(sFldName))
                return tExtension.PROJ.DB.TableItem(sTblName).FieldItem(sFldName).ExtProperties.GetProperty(
                    tExtension.PROJ.DB.TableItem(sTblName).FieldItem(sFldName).Properties, sAttName);
            else
                return null;
        }

        /// <summary>
        /// SetTableItem runs before CheckCond, so whatever state it sets is in place when the
        /// condition is checked. That state stays set even when the method then returns false. The
        /// table is added to the extension only if the condition passes and AddTable reports
        /// success, and then its Table/Attribute nodes are loaded.
        /// </summary>
        private bool AddExtendedTable(string sExtName, string sTblName, XmlNode root)
        {
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension == null)
                return false;
            AGPTable tTable = Project.DB.TableItem(sTblName);
            if (tTable == null)
                return false;
            XmlNode node = root.SelectSingleNode("//Project/Database/Table");            
            string strCond = common.LoadNodeCondition(node);
            Project.DB.SetTableItem(tTable.TblName);            
            if (!CheckCond(strCond))
                return false;
            if (!tExtension.PROJ.DB.AddTable(sTblName))
                return false;            
            AGPExtTable tExtTable = tExtension.PROJ.DB.TableItem(tTable.TblName);
            tExtTable.ExtProperties.Load(root, "//Project/Database/Table/Attribute", ref tExtTable.Properties, true);          
            return true;
        }

        /// <summary>
        /// Works like AddExtendedTable, but it also sets the current field item before checking the
        /// Field node's condition. Both AddTable and AddField must report success before the
        /// field's attributes are loaded.
        /// </summary>
        private bool AddExtendedField(string sExtName, string sTblName, string sFldName, XmlNode root)
        {
            AGPExtension tExtension = Project.ExtensionItem(sExtName);
            if (tExtension == null)
                return false;
            AGPTable tTable = Project.DB.TableItem(sTblName);
            if (tTable == null)
                return false;
            AGPField tField = tTable.FieldItem(sFldName);
            if (tField == null)
                return false;
            XmlNode node = root.SelectSingleNode("//Project/Database/Table/Field");
            string strCond = common.LoadNodeCondition(node);
            Project.DB.SetTableItem(tTable.TblName);
            tTable.SetFieldItem(tField.FldName);
            if (!CheckCond(strCond))
                return false;
            if (!tExtension.PROJ.DB.AddTable(sTblName))
                return false;
            AGPExtTable tExtTable = tExtension.PROJ.DB.TableItem(sTblName);
            if (!tExtTable.AddField(sFldName))
                return false;
            AGPExtField tExtField = tExtTable.FieldItem(sFldName);
            tExtField.ExtProperties.Load(root, "//Project/Database/Table/Field/Attribute", ref tExtField.Properties, true);            
            return true;
        }

        public bool DeleteExtension(string sName)
        {
            return Project.DeleteExtension(sName);
        }

        /// <summary>
        /// Always returns true. An empty master or detail name is silently ignored.
        /// </summary>
        public bool AddMasterDetail(string sMasterTable, string sDetailTable)
        {
            if (!String.IsNullOrEmpty(sMasterTable) && !String.IsNullOrEmpty(sDetailTable))
            {
                Project.AddMasterDetail(sMasterTable, sDetailTable);
            }
            return true;
        }

        /// <summary>
        /// A relation is added only when the master/detail pair already exists. The result is true
        /// in every case, including when nothing was added.
        /// </summary>
        public bool AddMasterDetailRelation(string sMasterTable, string sDetailTable, string sMasterField, string sDetailField)
        {
            if (!String.IsNullOrEmpty(sMasterTable) && !String.IsNullOrEmpty(sDetailTable) &&
                !String.IsNullOrEmpty(sMasterField) && !String.IsNullOrEmpty(sDetailField))
            {
                if (Project.MasterDetailExist(sMasterTable, sDetailTable))
                {
                    Project.MasterDetailItem(sMasterTable, sDetailTable).AddRelation(sMasterField, sDetailField);
                }
            }
            return true;
        }

        /// <summary>
        /// Always returns true. The delete is attempted only when both names are non-empty.
        /// </summary>
        public bool DeleteMasterDetail(string sMasterTable, string sDetailTable)
        {
            if (!String.IsNullOrEmpty(sMasterTable) && !String.IsNullOrEmpty(sDetailTable))
            {
                Project.DeleteMasterDetail(sMasterTable, sDetailTable);
            }
            return true;
        }

        /// <summary>
        /// Removes a relation only from an existing pair. The result is true in every case.
        /// </summary>
        public bool DeleteMasterDetailRelation(string sMasterTable, string sDetailTable, string sMasterField, string sDetailField)
        {
            if (!String.IsNullOrEmpty(sMasterTable) && !String.IsNullOrEmpty(sDetailTable) &&
                !String.IsNullOrEmpty(sMasterField) && !String.IsNullOrEmpty(sDetailField))
            {
                if (Project.MasterDetailExist(sMasterTable, sDetailTable))
                {
                    Project.MasterDetailItem(sMasterTable, sDetailTable).DeleteRelation(sMasterField, sDetailField);
                }
            }
            return true;
        }
        /// <summary>
        /// A script is identified by all six keys together. The code is stored only when AddScript
        /// reports success. On false, an existing script with the same keys keeps its code.
        /// </summary>
        public bool AddCustomScript(string sScriptType, string sCodeType, string sName, string sCtrlID, string sL1Key, string sL2Key, string sCode)
        {
            if (Project.AddScript(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key))
            {
                Project.ScriptItem(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key).ScriptCode = sCode;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string when no script matches all six keys.
        /// </summary>
        public string GetCustomScript(string sScriptType, string sCodeType, string sName, string sCtrlID, string sL1Key, string sL2Key)
        {
            if (Project.ScriptExist(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key))
            {
                return Project.ScriptItem(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key).ScriptCode;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Changes only an existing script. It returns false, and creates nothing, when the keys
        /// match no script.
        /// </summary>
        public bool UpdateCustomScript(string sScriptType, string sCodeType, string sName, string sCtrlID, string sL1Key, string sL2Key, string sCode)
        {
            if (Project.ScriptExist(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key))
            {
                Project.ScriptItem(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key).ScriptCode = sCode;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DeleteCustomScript(string sScriptType, string sCodeType, string sName, string sCtrlID, string sL1Key, string sL2Key)
        {
            return Project.DeleteScript(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key);
        }

        public string LoadCodeBase(string sScriptType, string sCodeType, string sName)
        {
            return Project.CodeBase.CodeSource(sScriptType, sCodeType, sName);
        }

        public bool CodeBaseExist(string sScriptType, string sCodeType, string sName)
        {
            return Project.CodeBase.CodeExist(sScriptType, sCodeType, sName);
        }

        /// <summary>
        /// Gives the same result as GetCustomScript, but tests the looked-up item for null instead
        /// of calling ScriptExist first.
        /// </summary>
        public string LoadCustomScriptCode(string sScriptType, string sCodeType, string sName, string sCtrlID, string sL1Key, string sL2Key)
        {
            AGPCustomScript tScript = Project.ScriptItem(sScriptType, sCodeType, sName, sCtrlID, sL1Key, sL2Key);
            if (tScript != null)
                return tScript.ScriptCode;
            else
                return string.Empty;
        }

        /// <summary>
        /// Refuses to run, setting ProjErr, when a main database is already loaded. It checks the
        /// input per type, in any case. MySQL, PostgreSQL and Oracle need sDbName, and strDBName
        /// stays empty for them. Access and SQLite take the name from sPhyPath, so C:\data\shop.mdb
        /// gives "shop". ODBC defaults the name to "ODBC" and builds "dsn=ODBC;uid=u;pwd=p" when no
        /// connection string is given. Other types default the name to "DB".
        /// </summary>
        public void LoadDB(string sDbName, string sDbType, string sPath, string sPhyPath, bool bUseServerMapPath, string sConnStr,
        string sSchema, string sHost, string sPort, string sUID, string sPwd, string sSID, string sMethod, string sUrl, string sEncoding)
        {
            if (DBCnt != 0)
            {
                Project.ProjErr = "Database already loaded.";
                return;
            }
            string strDBName = string.Empty;
            switch (sDbType.ToUpperInvariant())
            {
                case "MYSQL":
                case "POSTGRESQL":
                case "ORACLE":
                    if (String.IsNullOrEmpty(sDbName))
                    {
                        Project.ProjErr = "Invalid DBName specified.";
                        return;
                    }
                    break;
                case "ACCESS":
                    if (!String.IsNullOrEmpty(sPhyPath))
                        strDBName = common.GetFileNameWithoutExtension(sPhyPath);
                    else
                    {
                        Project.ProjErr = "Invalid database path.";
                        return;
                    }
                    break;
                case "SQLITE":
                    if (!String.IsNullOrEmpty(sPhyPath))
                        strDBName = common.GetFileNameWithoutExtension(sPhyPath);
                    else
                    {
                        Project.ProjErr = "Invalid database path.";
                        return;
                    }
                    break;
                case "ODBC":
                    strDBName = !String.IsNullOrEmpty(sDbName) ? sDbName : "ODBC";
                    if (String.IsNullOrEmpty(sConnStr))
                        sConnStr = "dsn=" + strDBName + ";uid=" + sUID + ";pwd=" + sPwd;
                    break;
                default:
                    strDBName = !String.IsNullOrEmpty(sDbName) ? sDbName : "DB";
                    break;
            }
            LoadBootstrapSettings();
            // DBID, DBName and DBType are set before LoadDb runs. On failure, DBID and DBName are
            // cleared so that DBCnt returns 0 and a later LoadDB is allowed; DBType stays as set.
            // An error text written by LoadDb is kept, and the generic message is used only if
            // none was written.
            Project.DB.DBID = "DB";
            Project.DB.DBName = strDBName;
            Project.DB.DBType = sDbType;
            Project.XMLEncoding = sEncoding;
            int iReturn = Project.DB.LoadDb(sDbName, sDbType, sPath, sPhyPath, bUseServerMapPath, sConnStr,
                sSchema, sHost, sPort, sUID, sPwd, sSID, sMethod, sUrl, sEncoding, "", "");
            if (iReturn != 0)
            {
                Project.DB.DBID = "";
                Project.DB.DBName = "";
                if (string.IsNullOrEmpty(Project.ProjErr))
                    Project.ProjErr = "Load Database failed.";
                return;
            }
            // These steps run only after a successful load. ProjErr is cleared last, so a success
            // leaves it empty even if an earlier step wrote to it.
            LoadDefaultExtensions();
            SyncMenu();
            CheckTblVar(false);
            Project.ProjErr = String.Empty;
        }

        /// <summary>
        /// Builds the DBID from the name: text after the first dot is cut off, so
        /// "file.mdb.Customers" gives "file". Invalid characters are then removed and GetDBID
        /// finishes the id. ProjErr is cleared at the start so that a failure of AddLinkDb can be
        /// detected by its text. The database is loaded into a temporary AGPDatabase, and its
        /// properties are copied to the link entry only on success. On failure the link entry is
        /// removed. The result is the DBID, or empty on failure.
        /// </summary>
        public string LoadLinkDB(string sDbName, string sDbType, string sPath, string sPhyPath, bool bDBUseServerMapPath, string sConnStr,
            string sSchema, string sHost, string sPort, string sUID, string sPwd, string sSID, string sMethod, string sUrl, string sEncoding) // Add linked DB Return DBID
        {
            Project.ProjErr = string.Empty;
            string strSafeDbName_CS = sDbName; // For XXXX.mdb file or a table file.mdb.Customers
            if (strSafeDbName_CS.IndexOf(".") >= 0)
                strSafeDbName_CS = strSafeDbName_CS.Substring(0, strSafeDbName_CS.IndexOf("."));
            strSafeDbName_CS = AGPVars.strfieldName(strSafeDbName_CS, string.Empty); // Remove invalid characters from DB name            
            string strDBID = GetDBID(strSafeDbName_CS);
            Project.AddLinkDb(strDBID);
            if (!String.IsNullOrEmpty(Project.ProjErr))
            {
                this.Project.ProjErr = "Add link database " + strDBID + " failed";
                return string.Empty;
            }
            AGPLinkDatabase tLinkDB = Project.LinkDBItem(strDBID);
            tLinkDB.DBName = sDbName;
            tLinkDB.DBVar = strDBID;
            // This test is case-sensitive, so only "ODBC" exactly gets the defaults here, unlike
            // LoadDB, which upper-cases the type. tLinkDB.DBName keeps the name as passed in, even
            // when it is filled in below.
            if (sDbType == "ODBC")
            {
                if (String.IsNullOrEmpty(sDbName))
                    sDbName = "ODBC";                
                if (String.IsNullOrEmpty(sConnStr))
                    sConnStr = "dsn=" + sDbName + ";uid=" + sUID + ";pwd=" + sPwd;
            }
            AGPDatabase tDatabase = new AGPDatabase();
            int iReturn = tDatabase.LoadDb(sDbName, sDbType, sPath, sPhyPath, bDBUseServerMapPath, sConnStr,
                sSchema, sHost, sPort, sUID, sPwd, sSID, sMethod, sUrl, sEncoding, "@", "@"); // Load first to get table collection
            if (iReturn == 0)
            {
                CopyLinkDBPrps(tDatabase, ref tLinkDB);
            }
            else
            {
                if (String.IsNullOrEmpty(Project.ProjErr)) Project.ProjErr = "Load link database " + strDBID + " failed";
                Project.DeleteLinkDb(strDBID);
            }
            tDatabase = null;
            return (iReturn == 0) ? strDBID : string.Empty;
        }

        /// <summary>
        /// Copies, by reflection, every public property of the loaded database whose name is
        /// neither in AGPVars.LinkDbCopyExceptionList nor ends with "_Serialized". Only names that
        /// the link entry has as a writable property are copied. Null values are skipped, so the
        /// link entry keeps its own value for them. Values are assigned as they are, so a
        /// same-named property of an incompatible type makes SetValue throw.
        /// </summary>
        private void CopyLinkDBPrps(AGPDatabase db, ref AGPLinkDatabase linkdb)
        {
            var props = db.GetType().GetProperties();
            foreach (var prp in props) // For each property in Database
            {
                if (!AGPVars.LinkDbCopyExceptionList.Contains(prp.Name) && !prp.Name.EndsWith("_Serialized"))
                {
                    var linkprp = linkdb.GetType().GetProperty(prp.Name);
                    if (linkprp != null && linkprp.CanWrite) {                 
                        object val = prp.GetValue(db, null);
                        if (val != null)
                            linkprp.SetValue(linkdb, val, null);
                    }
                }
            }
        }

    }
}
