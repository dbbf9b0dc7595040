using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace DORLERO
{
    public partial class AGP
    {
        /// <summary>
        /// Imports the menu of another project file into this project. It validates the file,
        /// checks its template and extensions, writes a menu.xml with shifted IDs and merges it. It
        /// then stores the current project's settings in that file, after a backup. Returns false
        /// on failure; the paths above set Project.ProjErr.
        /// </summary>
        public bool LoadMenuFromProj(string projFile) {
            // Load menu from project
            Project.ProjErr = string.Empty;
            XmlDocument xDoc = new XmlDocument();
            try
            {
                xDoc.Load(projFile);
            }
            catch (Exception ex)
            {
                Project.ProjErr = "Load project file failed: " + ex.Message;
                return false;
            }
            XmlElement projNode = xDoc.DocumentElement;
            // The checks before the ProjID write leave a rejected file unmodified on disk.
            if (projNode.Name != "Project") {
                Project.ProjErr = "Invalid project file.";
                return false;
            }
            string ProductName = common.GetNodeAtt(projNode, "Product");
            // Keeps the first two version parts: "12.0.3" gives "12.0". This string builds the
            // registry subkeys, and its first part becomes AppCompatVersion.
            string ProductVer = GetMajorVer(common.GetNodeAtt(projNode, "Version"));
            if (ProductName != "PHPReportMaker") {
                Project.ProjErr = "Incorrect product name '" + ProductName + "' for project file";
                return false;
            }
            XmlNodeList menuNodes = projNode.SelectNodes("Menu");
            if (menuNodes.Count == 0) {
                Project.ProjErr = "No menu item exists for this project";
                return false;
            }
            string projID = common.GetNodeAtt(projNode, "ProjID");
            if (string.IsNullOrEmpty(projID)) {
                projID = AGPVars.STATUS.GetGUID();
                projNode.SetAttribute("ProjID", projID);
                // The generated ProjID is written to the related project file at once, even if a
                // later check fails. It becomes MenuSource on every imported item, and
                // LoadMenuFromXml uses it to find this project's items on later imports.
                xDoc.Save(projFile);
            }
            //load database
            XmlElement dbNode = (XmlElement)projNode.SelectSingleNode("Database");
            // The stored SecDefault is compared only when the current project has a user level
            // field and static user levels.
            if (!string.IsNullOrEmpty(Project.DB.SecUserLevelFld) && !Project.DB.UseDynamicUserLevel) {
                string SecDefault = common.GetNodeAtt(dbNode, "SecDefault");
                if (!MatchSecDefault(Project.DB.SecDefault, SecDefault)) {
                    Project.ProjErr = "Incompatible user level security settings for this project";
                    return false;
                }
            }

            //load template
            string projTemplate = common.GetNodeAtt(projNode, "Template");
            bool bCtrlLoaded = false;
            string ScriptFolder = string.Empty;
            List<AGPControl> projControls = new List<AGPControl>(); // the related project's controls, the current project's are kept
            Dictionary<string, string> projControlFileMetaData = new Dictionary<string, string>();
            if (System.IO.File.Exists(projTemplate))
            {
                ScriptFolder = GetTemplateFolder(projTemplate, "Script", false, true, true, false);
                if (!string.IsNullOrEmpty(ScriptFolder))
                    bCtrlLoaded = Project.LoadControls(ScriptFolder + "\\control.xml", ref projControls, ref projControlFileMetaData, false);
                else
                    Project.ProjErr = "Incorrect template file used: " + projTemplate;
            }
            else
                Project.ProjErr = "Incorrect template file used: " + projTemplate;
            // Reached when the template file or its script folder is missing, in which case
            // ProjErr holds the template message, or when LoadControls returns false.
            if (!bCtrlLoaded)
            {
                return false;
            }
            //load extension
            string subkey = "Software\\" + ProductName + "\\" + ProductVer + "\\Extensions";
            string valuename = "SourceFolder";
            string ExtensionDir = common.LoadRegValue("HKCU", subkey, valuename);
            XmlNodeList ExtensionNodes = projNode.SelectNodes("Extension");
            foreach(XmlNode ExtensionNode in ExtensionNodes) {
                string exName = common.GetNodeAtt(ExtensionNode, "Name");
                string exTemplate = common.GetNodeAtt(ExtensionNode, "Template");
                string exXmlFile = common.GetNodeAtt(ExtensionNode, "XmlFile");
                // Each extension resolves its own folder from its XmlFile, and a relative Template
                // is combined with it.
                ExtensionDir = GetExtensionFolder(ProductName, ProductVer, exXmlFile, true);
                if (!string.IsNullOrEmpty(exTemplate)) {
                    exTemplate = common.CombinePath(ExtensionDir, exTemplate);
                    // Only whether a script folder is found matters here. An empty result aborts
                    // the whole import with the extension name prefixed to ProjErr.
                    string ScriptFolder1 = GetTemplateFolder(exTemplate, exName, true, true, true, false);
                    if (string.IsNullOrEmpty(ScriptFolder1)) {
                        Project.ProjErr = "Load extension " + exName + " failed. " + Project.ProjErr;
                        return false;
                    }
                }
            }
            //load new menu
            XmlDocument doc = new XmlDocument();
            XmlNode menusNode = doc.CreateElement("Menus");
            doc.AppendChild(menusNode);
            string orgTblName = string.Empty;
            foreach (XmlNode menuNode in menuNodes) {
                int MenuID = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuID"), out MenuID);
                int MenuParentID = -1;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuParentID"), out MenuParentID);
                string MenuShow = common.GetNodeAtt(menuNode, "MenuShow");
                string MenuText = common.GetNodeAtt(menuNode, "MenuText");
                string MenuGroup = common.GetNodeAtt(menuNode, "MenuGroup");
                string MenuUrl = common.GetNodeAtt(menuNode, "MenuUrl");
                string MenuCustomUrl = common.GetNodeAtt(menuNode, "MenuCustomUrl");
                string MenuLevel = common.GetNodeAtt(menuNode, "MenuLevel");
                int MenuDisplayOrder = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuDisplayOrder"), out MenuDisplayOrder);
                string MenuIconClass = common.GetNodeAtt(menuNode, "MenuIconClass");
                // A custom URL is exported unchanged. Otherwise the file name is built from the
                // related project's tables and the related template's controls.
                orgTblName = MenuCustomUrl == "1" ? MenuUrl : GenTableFileName(projNode, projControls, MenuUrl, ProductVer);
                string MenuAnonymous = GetTableAtt(projNode, MenuUrl, "TblAnonymous");
                string MenuSecurity = GetTableAtt(projNode, MenuUrl, "TblSecurity");

                //write to menu.xml
                XmlNode xmenu = doc.CreateElement("Menu");
                menusNode.AppendChild(xmenu);
                // Imported IDs are shifted by 10000 so they sit apart from the current project's
                // own items; MenuID 5 becomes 10005. Phrase IDs get the same shift below so each
                // phrase still points at its menu.
                MenuID += 10000;
                ((XmlElement)xmenu).SetAttribute("MenuID", MenuID.ToString());
                ((XmlElement)xmenu).SetAttribute("MenuText", MenuText);
                // Only positive parents are shifted, so root markers of 0 or -1 are kept; parent 3
                // becomes 10003. A missing or unparsable MenuParentID arrives here as 0, because
                // int.TryParse writes 0 on failure over the -1 start value.
                if (MenuParentID > 0)
                    MenuParentID += 10000;
                ((XmlElement)xmenu).SetAttribute("MenuParentID", MenuParentID.ToString());
                ((XmlElement)xmenu).SetAttribute("MenuGroup", MenuGroup);
                ((XmlElement)xmenu).SetAttribute("MenuSource", projID);
                ((XmlElement)xmenu).SetAttribute("MenuExtUrl", orgTblName);
                ((XmlElement)xmenu).SetAttribute("MenuAnonymous", MenuAnonymous);
                ((XmlElement)xmenu).SetAttribute("MenuSecurity", MenuSecurity);
                ((XmlElement)xmenu).SetAttribute("MenuUrl", MenuUrl);
                ((XmlElement)xmenu).SetAttribute("MenuCustomUrl", MenuCustomUrl);
                ((XmlElement)xmenu).SetAttribute("MenuLevel", MenuLevel);
                ((XmlElement)xmenu).SetAttribute("MenuShow", MenuShow);
                // Imported items sort after local ones. An order of 7 becomes 1000007, and a zero,
                // negative or unparsable order becomes 1000000.
                if (MenuDisplayOrder > 0)
                    MenuDisplayOrder += 1000000;
                else
                    MenuDisplayOrder = 1000000;
                ((XmlElement)xmenu).SetAttribute("MenuDisplayOrder", MenuDisplayOrder.ToString());
                ((XmlElement)xmenu).SetAttribute("MenuIconClass", MenuIconClass);
            } // end foreach
            XmlNodeList menuPhraseNodes = projNode.SelectNodes("MenuPhrase");
            foreach (XmlNode menuPhraseNode in menuPhraseNodes) {
                XmlNode xmenu = doc.CreateElement("MenuPhrase");
                menusNode.AppendChild(xmenu);
                //write to menu.xml
                string LanguageId = common.GetNodeAtt(menuPhraseNode, "LanguageId");
                int MenuId = 0;
                int.TryParse(common.GetNodeAtt(menuPhraseNode, "MenuId"), out MenuId);
                // Same +10000 shift as the menu IDs, so a phrase for menu 5 targets 10005.
                MenuId += 10000;
                string MenuAttribute = common.GetNodeAtt(menuPhraseNode, "MenuAttribute");
                string Phrase = common.GetNodeAtt(menuPhraseNode, "Phrase");
                ((XmlElement)xmenu).SetAttribute("LanguageId", LanguageId);
                ((XmlElement)xmenu).SetAttribute("MenuId", MenuId.ToString());
                ((XmlElement)xmenu).SetAttribute("MenuAttribute", MenuAttribute);
                ((XmlElement)xmenu).SetAttribute("Phrase", Phrase);
            } // end foreach

            // menu.xml is written to the related template's Menu folder and then merged straight
            // back into the current project.
            string MenuFolder = GetTemplateFolder(projTemplate, "Menu", false, false, false, false);
            if (string.IsNullOrEmpty(MenuFolder)) {
                Project.ProjErr = "Load menu folder failed. " + Project.ProjErr;
                return false;
            }
            doc.Save(MenuFolder + "\\" + "menu.xml");
            LoadMenuFromXml(MenuFolder + "\\" + "menu.xml");
            Project.AppRelatedProject = projFile;
            int intcompat = 0;
            // "12.0" yields 12. An empty ProductVer yields 0, so the version is not touched.
            int.TryParse(ProductVer.Split('.')[0], out intcompat);
            if (intcompat > 0)
                Project.AppCompatVersion = intcompat; // Update the version

            // From here the current project's own template is used, not the related one. Its
            // controls are loaded into Project.Controls, and the header, footer, login, logout and
            // default output names come from it.
            ScriptFolder = GetTemplateFolder(Project.Template, "Script", false, true, false, false);
            if (string.IsNullOrEmpty(ScriptFolder)) {
                Project.ProjErr = "Load template file failed. " + Project.ProjErr;
                return false;
            }

            string HeaderFile = string.Empty;
            string FooterFile = string.Empty;
            string LoginFile = string.Empty;
            string LogoutFile = string.Empty;
            string DefaultFile = string.Empty;
            if (Project.LoadControls(ScriptFolder + "\\control.xml", ref Project.Controls, ref Project.ControlFileMetaData, false)) {
                foreach (AGPControl ctrl in Project.Controls) {
                    if (ctrl.CtrlID == "header" ||
                        ctrl.CtrlID == "footer" ||
                        ctrl.CtrlID == "login" ||
                        ctrl.CtrlID == "logout" ||
                        ctrl.CtrlID == "default")
                    {
                        string outputName = GetFileNameByCtrl(ctrl, string.Empty, string.Empty);
                        switch (ctrl.CtrlID)
                        {
                            case "header":
                                HeaderFile = outputName;
                                break;
                            case "footer":
                                FooterFile = outputName;
                                break;
                            case "login":
                                LoginFile = outputName;
                                break;
                            case "logout":
                                LogoutFile = outputName;
                                break;
                            case "default":
                                DefaultFile = outputName;
                                break;
                        }
                    }

                }

                // These attributes overwrite the related project's application and security
                // settings with the current project's, and the database node gets the current user
                // level settings. They reach disk only at the save below.
                projNode.SetAttribute("ProjName", Project.ProjName);
                projNode.SetAttribute("AppCompat", "1");
                projNode.SetAttribute("AppHeader", HeaderFile);
                projNode.SetAttribute("AppFooter", FooterFile);
                projNode.SetAttribute("AppLogin", LoginFile);
                projNode.SetAttribute("AppLogout", LogoutFile);
                projNode.SetAttribute("AppDefault", DefaultFile);
                projNode.SetAttribute("AppExportMenu", "1");
                projNode.SetAttribute("Destination", Project.Destination);
                projNode.SetAttribute("AppRootFolder", Project.AppRootFolder);
                projNode.SetAttribute("AppCompatVersion", AGPVars.ProductMajorVersion);
                projNode.SetAttribute("SecType", Project.SecType);
                projNode.SetAttribute("SecLoginID", Project.SecLoginID);
                projNode.SetAttribute("SecPasswd", Project.SecPasswd);
                projNode.SetAttribute("SecTbl", Project.SecTbl);
                projNode.SetAttribute("SecLoginIDFld", Project.SecLoginIDFld);
                projNode.SetAttribute("SecPasswdFld", Project.SecPasswdFld);

                dbNode.SetAttribute("SecUserLevelFld", Project.DB.SecUserLevelFld);
                dbNode.SetAttribute("SecuUserIDFld", Project.DB.SecuUserIDFld);
                dbNode.SetAttribute("UseDynamicUserLevel", Project.DB.UseDynamicUserLevel ? "1" : "0");
                dbNode.SetAttribute("UserLevelTbl", Project.DB.UserLevelTbl);
                dbNode.SetAttribute("UserLevelIdFld", Project.DB.UserLevelIdFld);
                dbNode.SetAttribute("UserLevelNameFld", Project.DB.UserLevelNameFld);
                dbNode.SetAttribute("UserLevelPrivTbl", Project.DB.UserLevelPrivTbl);
                dbNode.SetAttribute("UserLevelPrivTblNameFld", Project.DB.UserLevelPrivTblNameFld);
                dbNode.SetAttribute("UserLevelPrivUserLevelFld", Project.DB.UserLevelPrivUserLevelFld);
                dbNode.SetAttribute("UserLevelPrivPrivFld", Project.DB.UserLevelPrivPrivFld);
                dbNode.SetAttribute("SecuParentUserIDFld", Project.DB.SecuParentUserIDFld);

                int MaxProjectBackupCount = 10;
                subkey = "Software\\" + ProductName + "\\" + ProductVer + "\\Settings\\General";
                // int.TryParse writes 0 when the value is missing or not a number; the check below
                // then restores the default of 10.
                int.TryParse(common.LoadRegValue("HKCU", subkey, "MaxProjectBackupCount"), out MaxProjectBackupCount);
                if (!(MaxProjectBackupCount > 0))
                    MaxProjectBackupCount = 10;
                string sBackupFolder = AGPVars.PersonalFolder + "\\" + ProductName + "\\Backup";
                common.ForceFolder(sBackupFolder);
                // The backup runs before the save below, so it holds the file as it is on disk,
                // including any ProjID written earlier, without these attribute changes.
                BackupProject(projFile, sBackupFolder, MaxProjectBackupCount);

                xDoc.Save(projFile);

                return true;
            } else {
                return false;
            }  // end if
        } // end LoadMenuFromProj

        /// <summary>
        /// Both strings are ';' lists and must have the same number of entries. Entry i is compared
        /// by its first two ',' parts, and only when both sides have more than two parts; otherwise
        /// it passes. "1,a,x;2,b,y" matches "1,a,z;2,b,w", while "1,a,x" does not match "1,c,x".
        /// </summary>
        private bool MatchSecDefault(string s1, string s2) {
            string[] items1 = s1.Split(';');
            string[] items2 = s2.Split(';');
            if (items1.Length != items2.Length)
                return false;
            for (int i = 0, cnt = items1.Length; i < cnt; i++) {
                string[] item1 = items1[i].Split(',');
                string[] item2 = items2[i].Split(',');
                if (item1.Length > 2 && item2.Length > 2) {
                    if (item1[0] != item2[0] || item1[1] != item2[1])
                        return false;
                }
            }
            return true;
        }

        // Get major version
        private string GetMajorVer(string v) {
            // A missing or single-part version gives "", which later leaves AppCompatVersion
            // unchanged.
            if (!string.IsNullOrEmpty(v)) {
                string[] items = v.Split('.');
                if (items.Length >= 2)
                    return items[0] + "." + items[1];
            }
            return string.Empty;
        }

        // Returns a table's attribute
        private string GetTableAtt(XmlNode projNode, string TblName, string TblAtt) {
            XmlNodeList tableNodes = projNode.SelectNodes("Database/Table");
            foreach (XmlNode tableNode in tableNodes) {
                string t = common.GetNodeAtt(tableNode, "TblName");
                if (t == TblName) {
                    return common.GetNodeAtt(tableNode, TblAtt);
                }
            }
            return string.Empty;
        }

        // Gen table file name
        private string GenTableFileName(XmlNode projNode, List<AGPControl> ctrls, string TblName, string ProductVer) {
            var ret = string.Empty;
            var name = string.Empty;
            var ext = string.Empty;
            int compatVer = 0;
            int.TryParse(ProductVer.Split('.')[0], out compatVer);
            if (TblName.IndexOf("|") >= 0) {
                // Only the first two '|' parts are read; any further part is ignored.
                name = TblName.Split('|')[0];
                ext = TblName.Split('|')[1];
            } else {
                name = TblName;
            }
            string extname = common.GetNodeAtt(projNode, "OutputNameExt");
            string nametype = common.GetNodeAtt(projNode, "OutputNameType");
            string ext2 = common.GetNodeAtt(projNode, "Ext");
            string namelcase = common.GetNodeAtt(projNode, "OutputNameLCase");
            XmlNodeList tableNodes = projNode.SelectNodes("Database/Table");
            foreach (XmlNode tableNode in tableNodes) {
                string TblLoaded = common.GetNodeAtt(tableNode, "TblLoaded");
                string TblType = common.GetNodeAtt(tableNode, "TblType");
                string TblName1 = common.GetNodeAtt(tableNode, "TblName");
                string TblVar = common.GetNodeAtt(tableNode, "TblVar");
                string ReportType = common.GetNodeAtt(tableNode, "TblReportType");

                if (string.IsNullOrEmpty(TblVar))
                    TblVar = AGPVars.strfieldName(TblName1, string.Empty);
                if (TblLoaded == "1" && TblName1 == name) {
                    if (ReportType == "custom") // Custom selected
                        return TblName1;
                    string fileName = string.Empty;
                    string ext1 = string.Empty;
                    //find out the control setting first
                    foreach (AGPControl ctrl in ctrls) {
                        bool bMatchCtrl = false;
                        if (TblType.ToLowerInvariant() != "report") {
                            bMatchCtrl = (ctrl.CtrlID.ToLowerInvariant() == ReportType.ToLowerInvariant());
                        } else {
                            bMatchCtrl = (ctrl.CtrlID.ToLowerInvariant() == ReportType.ToLowerInvariant() && CheckTableCond(tableNode, ctrl.CtrlCond));
                        }
                        if(bMatchCtrl) {
                            fileName = ctrl.CtrlOFile;
                            ext1 = ctrl.CtrlOExt;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(fileName)) {
                        if (ext1 == "*")
                            ext1 = ext2;
                        ret = DynamicFileNameEx(TblVar, "", fileName, nametype, extname, namelcase == "1");
                        if (!string.IsNullOrEmpty(ext1))
                            ret += "." + ext1;
                    } else {
                        // With no matching control the name stays empty, but the drill-down and
                        // chart suffixes below are still appended, so the result can start with
                        // "?" or "#".
                        ret = ""; // NOT found matched control
                    }
                    bool hasdrilldown = false;
                    XmlNodeList fldsNodes = tableNode.SelectNodes("Field");
                    foreach (XmlNode fldsNode in fldsNodes) {
                        if (common.GetNodeAtt(fldsNode, "FldDrillParameter") == "1") {
                            hasdrilldown = true;
                            break;
                        }
                    }
                    // Any field marked as a drill-down parameter adds the reset query, which comes
                    // before any chart anchor.
                    if (hasdrilldown)
                        ret += "?cmd=resetdrilldown";
                    if (!string.IsNullOrEmpty(ext)) {// Chart
                        string chartVar = string.Empty;
                        XmlNodeList chartNodes = tableNode.SelectNodes("Chart");
                        foreach (XmlNode chartNode in chartNodes) {
                            string chartName = common.GetNodeAtt(chartNode, "ChartName");
                            if (chartName == ext) {
                                chartVar = common.GetNodeAtt(chartNode, "ChartVar");
                                if (string.IsNullOrEmpty(chartVar)) {
                                    chartVar = AGPVars.strfieldName(chartName, string.Empty);
                                    // A derived chart variable equal to TblVar, ignoring case,
                                    // gets "_1" so the anchor parts differ. TblVar "Sales" with
                                    // derived "Sales" gives "#cht_Sales_Sales_1".
                                    if (chartVar.ToLowerInvariant() == TblVar.ToLowerInvariant())
                                        chartVar += "_1";
                                }
                                break;
                            }
                        }
                        ret += "#cht_" + TblVar + "_" + chartVar;
                        // Lowercasing applies to the whole result, and only in the chart case.
                        if (namelcase == "1")
                            ret = ret.ToLowerInvariant();
                    }
                    break;
                }
            } // end foreach
            return ret;
        } // end GenTableFileName

        public bool LoadMenuFromXml(string XmlFile) {
            // Load menu
            XmlDocument doc = new XmlDocument();
            try {
                doc.Load(XmlFile);
            } catch {
                return false;
            }
            XmlNode menus = doc.DocumentElement;
            XmlNodeList menuNodes = menus.SelectNodes("Menu");
            XmlNodeList menuPhraseNodes = menus.SelectNodes("MenuPhrase");
            string MySource = string.Empty;
            // The first non-empty MenuSource names the project being merged, and only items with
            // that source are touched. A file with none returns false before any phrase is loaded.
            foreach (XmlNode menuNode in menuNodes) {
                MySource = common.GetNodeAtt(menuNode, "MenuSource");
                if (!string.IsNullOrEmpty(MySource)){
                    break;
                }
            }
            if (string.IsNullOrEmpty(MySource))
                return false;
            // Items of this source whose MenuUrl no longer appears are collected first and deleted
            // afterwards, so Project._Menus is not modified while it is being enumerated.
            List<int> collectionMenuID = new List<int>();
            foreach (AGPMenu menu in Project._Menus) {
                if (menu.MenuSource == MySource) {
                    bool found = false;
                    foreach (XmlNode menuNode in menuNodes) {
                        string MenuSource = common.GetNodeAtt(menuNode, "MenuSource");
                        string MenuUrl = common.GetNodeAtt(menuNode, "MenuUrl");
                        if (MenuSource == menu.MenuSource && MenuUrl == menu.MenuUrl) {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        collectionMenuID.Add(menu.MenuId);
                }
            }
            // Delete menu items of this source which no longer exist in menu.xml.
            foreach (int d in collectionMenuID)
                Project.DeleteMenu(d);
            foreach (XmlNode menuNode in menuNodes) {
                int MenuID = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuID"), out MenuID);
                string MenuText = common.GetNodeAtt(menuNode, "MenuText");
                int MenuParentID = -1;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuParentID"), out MenuParentID);
                bool MenuGroup = common.GetNodeAtt(menuNode, "MenuGroup") == "1";
                string MenuSource = common.GetNodeAtt(menuNode, "MenuSource");
                string MenuExtUrl = common.GetNodeAtt(menuNode, "MenuExtUrl");
                int MenuAnonymous = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuAnonymous"), out MenuAnonymous);
                string MenuSecurity = common.GetNodeAtt(menuNode, "MenuSecurity");
                string MenuUrl = common.GetNodeAtt(menuNode, "MenuUrl");
                bool MenuCustomUrl = common.GetNodeAtt(menuNode, "MenuCustomUrl") == "1";
                int MenuLevel = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuLevel"), out MenuLevel);
                bool MenuShow = common.GetNodeAtt(menuNode, "MenuShow") == "1";
                int MenuDisplayOrder = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuDisplayOrder"), out MenuDisplayOrder);
                string MenuIconClass = common.GetNodeAtt(menuNode, "MenuIconClass");

                if (MenuSource == MySource) {
                    //MenuSource <> ""(not custom), use table's MenuSource, MenuUrl
                    if (Project.MenuHasTable(MenuSource, MenuUrl)) {
                        AGPMenu menu = Project.GetMenuItemByTableName(MenuSource, MenuUrl);
                        menu.MenuExtUrl = MenuExtUrl;
                        menu.MenuAnonymous = MenuAnonymous;
                        menu.MenuSecurity = MenuSecurity;
                        menu.MenuShow = MenuShow;
                        menu.MenuIconClass = MenuIconClass;
                    } else {
                        Project.AddMenu(MenuID, MenuText, MenuParentID, MenuGroup, MenuSource, MenuExtUrl, MenuAnonymous, MenuSecurity, MenuUrl, MenuCustomUrl, MenuLevel, MenuShow, MenuDisplayOrder, MenuIconClass, false);
                    }
                }
            } // end foreach

            Dictionary<int, int> collectionReplaceId = new Dictionary<int, int>();
            // After the merge, an item that already existed keeps its own MenuId, which can differ
            // from the one in the file. Each such pair is recorded as file ID → project ID so
            // parents and phrases can be redirected.
            foreach (XmlNode menuNode in menuNodes) {
                int MenuID = 0;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuID"), out MenuID);
                int MenuParentID = -1;
                int.TryParse(common.GetNodeAtt(menuNode, "MenuParentID"), out MenuParentID);
                string MenuSource = common.GetNodeAtt(menuNode, "MenuSource");
                string MenuUrl = common.GetNodeAtt(menuNode, "MenuUrl");
                if (MenuSource == MySource) {
                    if (Project.MenuHasTable(MenuSource, MenuUrl)) {
                        AGPMenu menu = Project.GetMenuItemByTableName(MenuSource, MenuUrl);
                        if (menu.MenuId != MenuID) {
                            // Dictionary.Add throws ArgumentException if two Menu nodes of this
                            // source carry the same MenuID and both map to existing items with
                            // other IDs.
                            collectionReplaceId.Add(MenuID, menu.MenuId);
                        }
                    }
                }
            }
            // Change MenuItems which MenuId is changed (because of deletion), in order to keep the correct parent/child structure. Also need to update MenuId in phrase.xml because of changed MenuId.
            List<string> phraseMenuIds = new List<string>(); // the phrases' MenuIds before any is replaced
            foreach (XmlNode menuNode in menuPhraseNodes)
                phraseMenuIds.Add(common.GetNodeAtt(menuNode, "MenuId"));
            foreach (KeyValuePair<int, int> replaceId in collectionReplaceId) {
                foreach (XmlNode menuNode in menuNodes) {
                    int MenuParentID = -1;
                    int.TryParse(common.GetNodeAtt(menuNode, "MenuParentID"), out MenuParentID);
                    string MenuSource = common.GetNodeAtt(menuNode, "MenuSource");
                    string MenuUrl = common.GetNodeAtt(menuNode, "MenuUrl");
                    if (MenuSource == MySource) {
                        if (Project.MenuHasTable(MenuSource, MenuUrl)) {
                            AGPMenu menu = Project.GetMenuItemByTableName(MenuSource, MenuUrl);
                            // The comparison uses the file's parent ID. For example, a child whose
                            // file parent is 10003 moves under item 7 when 10003 was mapped to 7.
                            if (MenuParentID == replaceId.Key)
                                menu.MenuParentId = replaceId.Value;
                        }
                    }
                }
                // This rewrite only changes the loaded XML document in memory. The loop below
                // reads it back, and menu.xml on disk keeps the file IDs.
                for (int i = 0; i < menuPhraseNodes.Count; i++) {
                    if (phraseMenuIds[i] == replaceId.Key.ToString())
                        ((XmlElement)menuPhraseNodes[i]).SetAttribute("MenuId", replaceId.Value.ToString());
                }
            }

            // Load menu phrase
            foreach (XmlNode menuNode in menuPhraseNodes) {
                string LanguageId = common.GetNodeAtt(menuNode, "LanguageId");
                string MenuId = common.GetNodeAtt(menuNode, "MenuId");
                string MenuAttribute = common.GetNodeAtt(menuNode, "MenuAttribute");
                string Phrase = common.GetNodeAtt(menuNode, "Phrase");
                Project.Language.SetMenuPhrase(LanguageId, MenuId, MenuAttribute, Phrase);
            }
            return true;
        } // end LoadMenuFromXml

        // Check if a table matches condition
        private bool CheckTableCond(XmlNode node, string cond) {
            return CheckCond(cond, node);
        } // end CheckTableCond

        // Check version
        private int CheckVersion(string s1, string s2) {
            try {
                string[] items1 = s1.Split('.');
                string[] items2 = s2.Split('.');
                int n = items1.Length;
                if (n > items2.Length)
                    n = items2.Length;
                if (n >= 0) {
                    if (Convert.ToInt32(items1[0]) > Convert.ToInt32(items2[0]))
                        return 2;
                    else if (Convert.ToInt32(items1[0]) == Convert.ToInt32(items2[0])) {
                        if (n >= 1) {
                            if (Convert.ToInt32(items1[1]) > Convert.ToInt32(items2[1]))
                                return 1;
                            else if (Convert.ToInt32(items1[1]) < Convert.ToInt32(items2[1]))
                                return -1;
                            else
                                return 0;
                        } else {
                            return 0;
                        }
                    } else {
                        return -2;
                    }
                }
            } catch (Exception) {
                return 0;
            }
            return 0;
        } // end CheckVersion

        // Generic Functions

        // Get default settings from registry
        public void LoadDefault() {
            common.GetInfo();

            #region Load project settings

            RegistryKey rk = Registry.CurrentUser;
            string subkey = common.reg_Section_Settings + "\\Project";
            RegistryKey sk1 = rk.OpenSubKey(subkey);
            if (sk1 != null) {
                string[] valuenames = sk1.GetValueNames();
                foreach (string valuename in valuenames) {
                    object val = sk1.GetValue(valuename);
                    // Each value under the Project key is applied to the Project property of the
                    // same name, converted to bool, int or long when needed. A DWORD 0/1 or a
                    // "True"/"False" string converts to bool. Values that fail to convert are
                    // skipped, and the property keeps its current value.
                    PropertyInfo pi = Project.GetType().GetProperty(valuename);
                    if (pi != null) {
                        try {
                            if (pi.PropertyType == typeof(bool))
                                pi.SetValue(Project, Convert.ToBoolean(val), null);
                            else if (pi.PropertyType == typeof(int))
                                pi.SetValue(Project, Convert.ToInt32(val), null);
                            else if (pi.PropertyType == typeof(long))
                                pi.SetValue(Project, Convert.ToInt64(val), null);
                            else
                                pi.SetValue(Project, val, null);
                        } catch (Exception) {
                        }
                    }
                }
            }

            #endregion
            #region Load other default settings

            AGPVars.LanguageFolder = common.LoadRegDefault("LanguageFolder");
            sUserfile = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "UserCode");
            // These assignments run after the registry pass, so they override any same-named
            // values read above.
            Project.SecType = "None"; // No security
            Project.SecLoginID = string.Empty; // No login ID
            Project.SecPasswd = string.Empty; // No row password
            Project.SecTbl = string.Empty; // No table option (default = none)
            Project.SecLoginIDFld = string.Empty; // No login ID field
            Project.SecPasswdFld = string.Empty; // No password field
            Project.AutoSync = true; // Sync view pages and edit pages
            Project.AutoBrowse = false; // Not show record list after editing
            Project.OtherGen = true; // Gen other related pages
            Project.LinkOnLeft = false; // Links on right
            Project.PagerStyle = 2; // Pager style 2
            Project.MultiDelete = false; // User cannot select multi records to delete

            #endregion
        } // end LoadDefault

        // Copy advanced filters, settings & extensions from Local machine to CurrentUser
        private void CopyFromLocalMachine() {
            string subkey = common.reg_Section_AdvancedFilters;
            CopySectionFromLocalMachine(subkey);
            subkey = common.reg_Section_Settings;
            CopySectionFromLocalMachine(subkey);
            subkey = common.reg_Section_Extensions;
            CopySectionFromLocalMachine(subkey);
        } // end CopyFromLocalMachine

        private void CopySectionFromLocalMachine(string sSectionKey) {
            try {
                RegistryKey skey0 = Registry.LocalMachine;
                RegistryKey skey = Registry.CurrentUser;
                RegistryKey sk1 = skey0.OpenSubKey(sSectionKey);
                // On 64-bit Windows a 32-bit install writes under WOW6432Node, so the path is
                // retried there when the native key is missing.
                if (sk1 == null)
                    sk1 = skey0.OpenSubKey(sSectionKey.Replace("Software\\", "Software\\WOW6432Node\\"));
                if (sk1 == null)
                    return;
                // Values keep their registry kinds, and subkeys recurse with the same fallback.
                // Any exception silently ends the current key, while keys already copied stay.
                RegistryKey myKey = skey.CreateSubKey(sSectionKey);
                string[] valuenames = sk1.GetValueNames();
                foreach (string valuename in valuenames) {
                    object val = sk1.GetValue(valuename);
                    RegistryValueKind kind = sk1.GetValueKind(valuename);
                    myKey.SetValue(valuename, val, kind);
                }
                string[] subkeys = sk1.GetSubKeyNames();
                foreach (string subkey in subkeys) {
                    CopySectionFromLocalMachine(sSectionKey + "\\" + subkey);
                }
                myKey.Close();
                sk1.Close();
            } catch (Exception) {
            }
        } // end CopySectionFromLocalMachine

        // Save settings as default settings to the registry
        public void SaveDefault() {
            RegistryKey rk = Registry.CurrentUser;
            string subkey = common.reg_Section_Settings + "\\Project";
            // Only names that already exist under the key are written back, so the registry
            // decides which properties persist, and each keeps its stored value kind. Properties
            // that return null are skipped.
            RegistryKey sk1 = rk.OpenSubKey(subkey);
            if (sk1 != null) {
                string[] valuenames = sk1.GetValueNames();
                foreach (string valuename in valuenames) {
                    RegistryValueKind kind = sk1.GetValueKind(valuename);
                    PropertyInfo pi = Project.GetType().GetProperty(valuename);
                    if (pi != null) {
                        object str = pi.GetValue(Project, null);
                        if (str != null) // NOT write blank for path
                            common.SaveRegValue("HKCU", subkey, valuename, kind, str);
                    }
                }
            }
            // Save the database settings
            if (DBCnt != 0) {
                subkey = common.reg_Section_Settings + "\\Database";
                sk1 = rk.OpenSubKey(subkey);
                if (sk1 != null) {
                    string[] valuenames = sk1.GetValueNames();
                    foreach (string valuename in valuenames) {
                        RegistryValueKind kind = sk1.GetValueKind(valuename);
                        PropertyInfo pi = Project.DB.GetType().GetProperty(valuename);
                        if (pi != null) {
                            object str = pi.GetValue(Project.DB, null);
                            if (str != null) // NOT write blank for path
                                common.SaveRegValue("HKCU", subkey, valuename, kind, str);
                        }
                    }
                }
            }
            // save last used settings
            common.SaveRegValue("HKCU", common.reg_Section_Settings_General, "UserCode", Microsoft.Win32.RegistryValueKind.String, sUserfile);
        }

        // Get search operators with user select
        public string FldSrchOprs(int ftype) {
            // "USER SELECT" becomes the first line, ahead of the operator list.
            string ls1 = "\r\n";
            return "USER SELECT" + ls1 + FldSrchOprsList(ftype);
        } // End FldSrchOprs

        // Get search operators for listing
        private string FldSrchOprsList(int ftype) {
            // The result is a CRLF-separated list. Field type 4 gets only "=" and "<>". Type 3
            // adds the comparisons, BETWEEN and the LIKE forms. Any other type gets "=", "<>", the
            // comparisons and BETWEEN.
            string ls1 = "\r\n";
            string ret = "=" + ls1 + "<>";
            string ret1 = "<" + ls1 + "<=" + ls1 + ">" + ls1 + ">=" + ls1 + "BETWEEN";
            string ret2 = "LIKE" + ls1 + "NOT LIKE" + ls1 + "STARTS WITH";
            if (AGPVars.GetFieldType(ftype) == 4) {
            } else if (AGPVars.GetFieldType(ftype) == 3) {
                ret += ls1 + ret1 + ls1 + ret2;
            } else {
                ret += ls1 + ret1;
            }
            return ret;
        } // end FldSrchOprsList
        private void SetDefaultLogo() {
            // The defaults are applied only when the user check fails. The footer year comes from
            // the local clock at call time.
            if (AGPVars.STATUS.IsValidUser())
                return;
            Project.HeaderLogo = AGPVars.ProductDispName + " " + AGPVars.ProductMetaVersion;  // Default header logo
            Project.FooterText = "&copy;" + DateTime.Now.Year.ToString() + " Example Software Ltd. All rights reserved.";
        }
    }
} // end EW
