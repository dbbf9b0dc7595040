/*
 * Produces the generated project's support files: an XML configuration listing the project and its
 * loaded tables, per-language phrase files in XML or JSON, copied locale and static files, and
 * queued generateFile script calls for table and field pages. CreateLangFile adds project, menu,
 * table and field phrases to a language template. It then hands the document to SaveLangToJson,
 * which builds the JSON text from fragments with LangPhraseToJson, SaveLangNodeToJson and
 * SaveAttributeToJson. The copy and language methods share one pattern: a test run only registers
 * an item in Project.ControlList, while a real run generates unless that registered item's ItemGen
 * is false. Errors reach the user through AGPVars.STATUS messages or Project.ProjErr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DORLERO
{
    public partial class AGP
    {

        // Create project configuration file (config.xml)
        private bool CreateConfigFile(string outfile)
        {
            // Returns false without writing anything when no output path is given. Otherwise the
            // whole document is built in memory and saved once at the end, and exceptions from
            // Save are not caught here.
            if (!string.IsNullOrEmpty(outfile))
            {

                // Create XML document
                var xmldoc = new XmlDocument();

                // <?xml version="1.0" encoding="utf-8"?>
                XmlDeclaration xmldeclare = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                // The document is still empty, so DocumentElement is null here, and InsertBefore
                // with a null reference node just appends. The declaration therefore becomes the
                // first child, ahead of the configuration element appended next.
                XmlElement root = xmldoc.DocumentElement;
                xmldoc.InsertBefore(xmldeclare, root);

                // <configuration date="" author="">
                XmlElement elemConfiguration = xmldoc.CreateElement(string.Empty, "configuration", string.Empty);
                // The date is written as year/month/day, each part zero padded through
                // common.ZeroPad, so month 3 becomes 03. The author attribute is a fixed literal.
                elemConfiguration.SetAttribute("date", common.ZeroPad(DateTime.Now.Year, 4) + "/" + common.ZeroPad(DateTime.Now.Month, 2) + "/" + common.ZeroPad(DateTime.Now.Day, 2));
                elemConfiguration.SetAttribute("author", "Sample Software Co.");
                xmldoc.AppendChild(elemConfiguration);

                // <project>
                string projectid = Project.ProjID;
                // The related project file is optional. Its id is read only if the file exists,
                // parses as XML and has a root element named project in any letter case. Any load
                // or parse error is swallowed, leaving related_projectid empty, so the relatedid
                // attribute is simply left out.
                string related_file = Project.AppRelatedProject;
                string related_projectid = string.Empty;
                if (!string.IsNullOrEmpty(related_file)) {
                    if (File.Exists(related_file)) {
                        var relatedxmldoc = new XmlDocument();
                        try {
                            relatedxmldoc.Load(related_file);
                            var docRoot = relatedxmldoc.DocumentElement;
                            if (docRoot.Name?.ToLowerInvariant() == "project")
                                related_projectid = common.GetNodeAtt(docRoot, "ProjID");
                        } catch (Exception) {
                        }
                    }
                }
                XmlElement elemProject = xmldoc.CreateElement(string.Empty, "project", string.Empty); 
                elemProject.SetAttribute("id", projectid);
                elemProject.SetAttribute("file", AGPVars.ProjectFileName);
                elemProject.SetAttribute("name", Project.ProjVar);
                elemProject.SetAttribute("product", AGPVars.ProductName);
                elemProject.SetAttribute("version", AGPVars.ProductVersion);
                // Same zero-padded date as the configuration element, followed by a 24-hour
                // hh:mm:ss time with each part padded to two digits.
                string projectdatetime = common.ZeroPad(DateTime.Now.Year, 4) + "/" + common.ZeroPad(DateTime.Now.Month, 2) + "/" + common.ZeroPad(DateTime.Now.Day, 2) + " " + common.ZeroPad(DateTime.Now.Hour, 2) + ":" + common.ZeroPad(DateTime.Now.Minute, 2) + ":" + common.ZeroPad(DateTime.Now.Second, 2);
                elemProject.SetAttribute("datetime", projectdatetime);
                // The language folder comes from GetFolderByID with the id _language, the same
                // lookup ConvertImageUrl uses for {tag} placeholders.
                elemProject.SetAttribute("languagefolder", GetFolderByID("_language"));
                string projectlevels = Project.DB.SecDefault;
                // An anonymous level entry with a fixed 0 is always put ahead of the database's
                // default security string and separated from it by a semicolon. When SecDefault is
                // empty, the result is that entry followed by a bare semicolon.
                projectlevels = "-2,\"Anonymous\",0;" + projectlevels;
                elemProject.SetAttribute("userlevel", projectlevels);  // For show column checking
                if (!string.IsNullOrEmpty(related_projectid))
                    elemProject.SetAttribute("relatedid", related_projectid);
                elemConfiguration.AppendChild(elemProject);

                // Add tables
                foreach (AGPTable Tbl in Project.DB._Tables)
                {
                    // Only tables with TblLoaded set are written. Unloaded tables get no table
                    // element, so their id, caption and security data are absent from the
                    // configuration.
                    if (Tbl.TblLoaded)
                    {
                        XmlElement elemTable = xmldoc.CreateElement(string.Empty, "table", string.Empty);
                        elemTable.SetAttribute("id", Tbl.TblVar);
                        elemTable.SetAttribute("name", Tbl.TblName);
                        elemTable.SetAttribute("caption", Tbl.TblCaption);
                        string userlevels = Tbl.TblSecurity;
                        // Like the project list, each table's level list starts with an anonymous
                        // entry, but its third part is the table's own TblAnonymous value
                        // converted to text.
                        userlevels = "-2,\"Anonymous\"," + Convert.ToString(Tbl.TblAnonymous) + ";" + userlevels;
                        elemTable.SetAttribute("userlevel", userlevels);  // For security check
                        elemTable.SetAttribute("priv", Tbl.TblUserLevelPriv ? "1" : "0"); // User level privilege

                        // Append table node
                        elemProject.AppendChild(elemTable);
                    }
                }

                // Save XML
                xmldoc.Save(outfile);
                // True means the file was saved. It does not mean any table was written, since
                // every table may have been skipped.
                return true;

            } else {

                // No output file
                return false;
            }
        }

        // Create language file
        private bool CreateLangFile(string ItemId, string ItemMsg, string ItemRemark, string infile, string outfolder, string outfile, bool testrun, bool IsMultiLanguage, bool UseJson)
        {
            // Fails silently when the template path is empty or missing. This check also runs in a
            // test run, so a missing template is never registered in the control list.
            if (string.IsNullOrEmpty(infile) || !File.Exists(infile))
                return false;
            // The outfile argument is only the output file name; the destination path comes from
            // OutDSN with outfolder. The name is also used as the item's display name.
            string lang = outfile;
            string outfilename = OutDSN(outfolder, lang, testrun);
            // A test run only registers the item as enabled and without header or footer, so the
            // user can later deselect it. No template is read and nothing is written.
            if (testrun) {
                Project.ControlList.Add(ItemId, lang, true, ItemRemark);
                Project.ControlList.Item(ItemId).ItemHasHeaderFooter = false;
                return true;
            } else {
                // In a real run, an item that was never registered is generated by default, while
                // a registered one follows its ItemGen flag. That flag is also returned, so a
                // deselected item yields false without any error.
                bool ItemGen = true;
                if (Project.ControlList.ItemExist(ItemId)) {
                    ItemGen = Project.ControlList.Item(ItemId).ItemGen;
                }
                if (ItemGen) {
                    AGPVars.STATUS.SendMessage(ItemMsg + "\r\n", false);
                    try {

                        // Load XML from language file
                        var xmldoc = new XmlDocument();
                        xmldoc.Load(infile);
                        XmlElement root = xmldoc.DocumentElement;
                        // langname is the language id taken from the template's file name. It keys
                        // every GetProjectPhrase, GetMenuPhrase, GetTablePhrase and GetFieldPhrase
                        // lookup below.
                        string langname = Project.Language.GetFileId(common.GetFileName(infile));

                        // Set Date
                        root.SetAttribute("date", DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString());

                        // Set locale
                        XmlNodeList nodes = xmldoc.SelectNodes("//global/locale");
                        // Locale ids under any global element are lower-cased and otherwise left
                        // as they are.
                        foreach (XmlNode node in nodes) {
                            string id = common.GetNodeAtt(node, "id");
                            ((XmlElement)node).SetAttribute("id", id.ToLowerInvariant());
                        }

                        // Set phrases
                        nodes = xmldoc.SelectNodes("//global/phrase");
                        // Phrase ids are lower-cased as well. Any imageurl attribute has its {tag}
                        // placeholders replaced with folder paths through ConvertImageUrl.
                        foreach (XmlNode node in nodes) {
                            string id = common.GetNodeAtt(node, "id");
                            ((XmlElement)node).SetAttribute("id", id.ToLowerInvariant());
                            string imgUrl = common.GetNodeAtt(node, "imageurl");
                            if (!string.IsNullOrEmpty(imgUrl)) {
                                imgUrl = ConvertImageUrl(imgUrl);
                                ((XmlElement)node).SetAttribute("imageurl", imgUrl);
                            }
                        }

                        // Remove current <project> elements
                        nodes = xmldoc.SelectNodes("//project");
                        // Project elements already in the template are removed before a new one is
                        // built, so the output carries only phrases computed for this project.
                        foreach (XmlNode projNode in nodes)
                            projNode.ParentNode.RemoveChild(projNode);

                        // Add project phrase
                        XmlNode tmpProj = xmldoc.CreateElement("project");
                        root.AppendChild(tmpProj);
                        // Each phrase group is driven by a comma-separated list of attribute names
                        // read with common.LoadRegValue; an empty setting skips that group
                        // entirely. Names are trimmed, and each name serves both as a phrase
                        // lookup key and as a property name.
                        string langAttrs = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "LanguageProjectAttributes");
                        if (!string.IsNullOrEmpty(langAttrs)) {
                            string[] projAttrs = langAttrs.Split(new char[] { ',' });
                            foreach (string s in projAttrs) {
                                string t = s.Trim();
                                string projval = string.Empty;
                                // Lookup order for each name: the translated project phrase when
                                // IsMultiLanguage is set, then the public property with exactly
                                // that name on AGPVars.PROJ, found by reflection. GetProperty
                                // matches case-sensitively, so a name spelled in different case
                                // finds nothing. A null property value becomes empty, and an empty
                                // result adds no phrase.
                                if (IsMultiLanguage)
                                    projval = Project.Language.GetProjectPhrase(langname, t);
                                if (string.IsNullOrEmpty(projval)) {
                                    System.Reflection.PropertyInfo prop = AGPVars.PROJ.GetType().GetProperty(t);
                                    if (prop != null)
                                        projval = prop.GetValue(AGPVars.PROJ, null)?.ToString() ?? string.Empty;
                                }
                                if (!string.IsNullOrEmpty(projval)) {
                                    // The phrase id is the lower-cased attribute name. The value
                                    // is stored as an XML attribute, so escaping is left to
                                    // XmlDocument when it saves.
                                    XmlNode tmpPhrase = xmldoc.CreateElement("phrase");
                                    tmpProj.AppendChild(tmpPhrase);
                                    ((XmlElement)tmpPhrase).SetAttribute("id", t.ToLowerInvariant());
                                    ((XmlElement)tmpPhrase).SetAttribute("value", projval);
                                }
                            }
                        }

                        //Add menu phrase
                        langAttrs = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "LanguageMenuAttributes");
                        if (!string.IsNullOrEmpty(langAttrs)) {
                            string[] menuAttrs = langAttrs.Split(new char[] { ',' });
                            // Menus are numbered from 1 through MenuCount inclusive. Each one gets
                            // a menu element keyed by MenuId even when none of its attributes
                            // yields a value, which leaves that element empty.
                            for (int i = 1; i <= Project.MenuCount; i++) {
                                AGPMenu menu = Project.MenuItem(i);
                                XmlNode tmpMenu = xmldoc.CreateElement("menu");
                                ((XmlElement)tmpMenu).SetAttribute("id", menu.MenuId.ToString());
                                tmpProj.AppendChild(tmpMenu);
                                foreach (string menuAttr in menuAttrs) {
                                    string m = menuAttr.Trim();
                                    string menuval = string.Empty;
                                    if (IsMultiLanguage)
                                        menuval = Project.Language.GetMenuPhrase(langname, menu.MenuId.ToString(), m);
                                    if (string.IsNullOrEmpty(menuval))
                                    {
                                        // Falls back to the menu object's public property with
                                        // exactly this name, using the same case-sensitive match
                                        // as for the project.
                                        System.Reflection.PropertyInfo prop = menu.GetType().GetProperty(m);
                                        if (prop != null)
                                            menuval = prop.GetValue(menu, null)?.ToString() ?? string.Empty;
                                    }
                                    if (!string.IsNullOrEmpty(menuval)) {
                                        XmlNode tmpPhrase = xmldoc.CreateElement("phrase");
                                        tmpMenu.AppendChild(tmpPhrase);
                                        ((XmlElement)tmpPhrase).SetAttribute("id", m.ToLowerInvariant());
                                        ((XmlElement)tmpPhrase).SetAttribute("value", menuval);
                                    }
                                }
                            }
                        }

                        // Add table phrase
                        langAttrs = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "LanguageTableAttributes");
                        // The field attribute list is read once here but used only inside the
                        // table loop. Fields therefore get phrases only when the table attribute
                        // setting is non-empty as well.
                        string langFieldAttrs = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "LanguageFieldAttributes");
                        if (!string.IsNullOrEmpty(langAttrs)) {
                            string[] tblAttrs = langAttrs.Split(new char[] { ',' });
                            foreach (AGPTable Tbl in Project.DB._Tables) {
                                if (!Tbl.TblLoaded)
                                    continue;
                                // The table element id is the lower-cased TblVar, while every
                                // phrase lookup for the table is keyed by TblName.
                                XmlNode tblNode = xmldoc.CreateElement("table");
                                ((XmlElement)tblNode).SetAttribute("id", Tbl.TblVar.ToLowerInvariant());
                                tmpProj.AppendChild(tblNode);
                                foreach (string tblAttr in tblAttrs) {
                                    string t = tblAttr.Trim();
                                    string tblval = string.Empty;
                                    // tblpagecaptions, in any letter case, is handled apart: each
                                    // pipe-separated page caption becomes its own phrase, rather
                                    // than one phrase holding the whole string.
                                    if (t.ToLowerInvariant() == "tblpagecaptions") {
                                        if (!string.IsNullOrEmpty(Tbl.TblPageCaptions)) {
                                            // Example: List|Edit produces tblpagecaption1 and
                                            // tblpagecaption2. RemoveEmptyEntries drops blank
                                            // segments before numbering, so in A||B, B is numbered
                                            // 2.
                                            string[] pgCaptions = Tbl.TblPageCaptions.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                                            for (int p = 0; p < pgCaptions.Length; p++) {
                                                string pgname = "TblPageCaption" + Convert.ToString(p + 1);
                                                tblval = string.Empty;
                                                if (IsMultiLanguage)
                                                    tblval = Project.Language.GetTablePhrase(langname, Tbl.TblName, pgname);
                                                // Without a translation, the raw caption segment
                                                // goes through AGPVars.doublequote with argument 0
                                                // and is used as the value.
                                                if (string.IsNullOrEmpty(tblval))
                                                    tblval = AGPVars.doublequote(pgCaptions[p], 0);
                                                if (!string.IsNullOrEmpty(tblval)) {
                                                    XmlNode tmpPhrase = xmldoc.CreateElement("phrase");
                                                    tblNode.AppendChild(tmpPhrase);
                                                    ((XmlElement)tmpPhrase).SetAttribute("id", pgname.ToLowerInvariant());
                                                    ((XmlElement)tmpPhrase).SetAttribute("value", tblval);
                                                }
                                            }
                                        }
                                    } else {
                                        // Other table attributes follow the project order: the
                                        // translation first, then the table object's public
                                        // property with exactly this name.
                                        if (IsMultiLanguage)
                                            tblval = Project.Language.GetTablePhrase(langname, Tbl.TblName, t);
                                        if (string.IsNullOrEmpty(tblval))
                                        {
                                            System.Reflection.PropertyInfo prop = Tbl.GetType().GetProperty(t);
                                            if (prop != null)
                                                tblval = prop.GetValue(Tbl, null)?.ToString() ?? string.Empty;
                                        }
                                        if (!string.IsNullOrEmpty(tblval)) {
                                            XmlNode tmpPhrase = xmldoc.CreateElement("phrase");
                                            tblNode.AppendChild(tmpPhrase);
                                            ((XmlElement)tmpPhrase).SetAttribute("id", t.ToLowerInvariant());
                                            ((XmlElement)tmpPhrase).SetAttribute("value", tblval);
                                        }
                                    }
                                }

                                // Add field phrase
                                if (!string.IsNullOrEmpty(langFieldAttrs)) {
                                    string[] fldAttrs = langFieldAttrs.Split(new char[] { ',' });
                                    // Every field of a loaded table gets a field element keyed by
                                    // its lower-cased FldParm, even if no phrase ends up inside
                                    // it. Phrase lookups use the table and field names instead.
                                    foreach (AGPField fld in Tbl._Fields) {
                                        XmlNode fldNode = xmldoc.CreateElement("field");
                                        ((XmlElement)fldNode).SetAttribute("id", fld.FldParm.ToLowerInvariant());
                                        tblNode.AppendChild(fldNode);
                                        foreach (string fldAttr in fldAttrs) {
                                            string f = fldAttr.Trim();
                                            string fldval = string.Empty;
                                            // fldtagvalues is split into value and caption pairs.
                                            // Example: Y,Yes|N,No gives fldtagvalue1 Y,
                                            // fldtagcaption1 Yes, fldtagvalue2 N and
                                            // fldtagcaption2 No.
                                            if (f.ToLowerInvariant() == "fldtagvalues") {
                                                if (!string.IsNullOrEmpty(fld.FldTagValues)) {
                                                    string[] lkupvalues = fld.FldTagValues.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                                                    for (int u = 0; u < lkupvalues.Length; u++) {
                                                        // Entries with fewer than two comma parts are
                                                        // skipped, but u still advances, so in Y,Yes|X|N,No
                                                        // the last pair is numbered 3. Parts after the
                                                        // second are ignored, so a caption containing a
                                                        // comma is cut at that comma.
                                                        string[] dispvalues = lkupvalues[u].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                                        if (dispvalues.Length >= 2) {
                                                            string valname = "FldTagValue" + Convert.ToString(u + 1);
                                                            // The stored tag value is never translated; only its
                                                            // caption below is looked up for the current
                                                            // language.
                                                            fldval = AGPVars.doublequote(dispvalues[0], 0);
                                                            XmlNode tmpPhrase = xmldoc.CreateElement("phrase");
                                                            fldNode.AppendChild(tmpPhrase);
                                                            ((XmlElement)tmpPhrase).SetAttribute("id", valname.ToLowerInvariant());
                                                            ((XmlElement)tmpPhrase).SetAttribute("value", fldval);
                                                            valname = "FldTagCaption" + Convert.ToString(u + 1);
                                                            fldval = string.Empty;
                                                            if (IsMultiLanguage)
                                                                fldval = Project.Language.GetFieldPhrase(langname, Tbl.TblName, fld.FldName, valname);
                                                            // A translated caption wins; otherwise the second
                                                            // comma part is used. No emptiness check is made
                                                            // before this pair of phrases is written.
                                                            if (string.IsNullOrEmpty(fldval))
                                                                fldval = AGPVars.doublequote(dispvalues[1], 0);
                                                            tmpPhrase = xmldoc.CreateElement("phrase");
                                                            fldNode.AppendChild(tmpPhrase);
                                                            ((XmlElement)tmpPhrase).SetAttribute("id", valname.ToLowerInvariant());
                                                            ((XmlElement)tmpPhrase).SetAttribute("value", fldval);
                                                        }
                                                    }
                                                }
                                            } else {
                                                // The remaining field attributes use the translation
                                                // first, then the field object's public property
                                                // with exactly this name. Empty results are skipped.
                                                if (IsMultiLanguage)
                                                    fldval = Project.Language.GetFieldPhrase(langname, Tbl.TblName, fld.FldName, f);
                                                if (string.IsNullOrEmpty(fldval))
                                                {
                                                    System.Reflection.PropertyInfo prop = fld.GetType().GetProperty(f);
                                                    if (prop != null)
                                                        fldval = prop.GetValue(fld, null)?.ToString() ?? string.Empty;
                                                }
                                                if (!string.IsNullOrEmpty(fldval)) {
                                                    XmlNode tmpPhrase = xmldoc.CreateElement("phrase");
                                                    fldNode.AppendChild(tmpPhrase);
                                                    ((XmlElement)tmpPhrase).SetAttribute("id", f.ToLowerInvariant());
                                                    ((XmlElement)tmpPhrase).SetAttribute("value", fldval);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Save language phrase
                        if (UseJson) {
                            // JSON and XML output use the same outfilename, so the file extension
                            // comes from the outfile argument. SaveLangToJson catches its own
                            // errors into Project.ProjErr, so a JSON write failure does not reach
                            // the handler below.
                            SaveLangToJson(outfilename, xmldoc);
                        } else {
                            xmldoc.Save(outfilename);
                        }

                        // Update gen progress
                        UpdateProgress();

                    } catch (Exception e) {
                        // Exceptions from loading the template, looking up phrases or saving the
                        // XML are reported as an error status message and turn into a false
                        // result.
                        AGPVars.STATUS.SendMessage("Create language file " + outfile + " failed: " + e.Message + "\r\n", true);
                        return false;
                    }
                }
                return ItemGen;
            }
        }

        /// <summary>
        /// Turns the language document into one JSON object, writing the file only when the root
        /// element is named ew-language in any letter case; any other root produces no file and no
        /// error. The text is kept as a list of fragments joined once at the end. Any exception is
        /// stored in Project.ProjErr instead of being thrown.
        /// </summary>
        private void SaveLangToJson(string langFile, XmlDocument xmldoc)
        {
            try {
                var objStream = new List<string>();
                XmlElement root = xmldoc.DocumentElement;
                if (root.Name.ToLowerInvariant() == "ew-language") {
                    objStream.Add("{ ");
                    // Root attributes become the first key/value pairs of the object, with no
                    // prefix because isRoot is false. The last of them has no trailing comma,
                    // which is why the next fragment begins with its own comma.
                    SaveLangNodeToJson(ref objStream, root, false);
                    XmlNodeList nodes;

                    // Phrases
                    nodes = root.SelectNodes("global/phrase");
                    // i counts only the entries actually written, so a comma goes before every
                    // entry but the first. Phrases that LangPhraseToJson rejects leave no stray
                    // comma.
                    int i = 0;
                    objStream.Add(", \"phrases\": {");
                    foreach (XmlNode node in nodes) {
                        string json = LangPhraseToJson(node);
                        if (!string.IsNullOrEmpty(json)) {
                            if (i > 0)
                                objStream.Add(", ");
                            i++;
                            objStream.Add(json);
                        }
                    }
                    objStream.Add("},\r\n");

                    // Project phrases
                    nodes = root.SelectNodes("project/phrase");
                    objStream.Add("\"projectPhrases\": {");
                    i = 0;
                    foreach (XmlNode node in nodes) {
                        string json = LangPhraseToJson(node);
                        if (!string.IsNullOrEmpty(json)) {
                            if (i > 0)
                                objStream.Add(", ");
                            i++;
                            objStream.Add(json);
                        }
                    }
                    objStream.Add("},\r\n");

                    // Menu phrases
                    nodes = root.SelectNodes("project/menu");
                    objStream.Add("\"menuPhrases\": {");
                    i = 0;
                    // Each menu adds one pair: its id mapped to the value of its first phrase
                    // child, whichever attribute that phrase came from. Menus lacking a phrase, an
                    // id or a value are skipped.
                    foreach (XmlNode node in nodes) {
                        string id = common.GetNodeAtt(node, "id");
                        XmlNode phraseNode = node.SelectSingleNode("phrase");
                        if (phraseNode != null) {
                            string value = common.GetNodeAtt(phraseNode, "value");
                            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(value)) {
                                if (i > 0)
                                    objStream.Add(", ");
                                i++;
                                objStream.Add("\"" + AGPVars.JsEncode2(id) + "\": \"" + AGPVars.JsEncode2(value) + "\"");
                            }
                        }
                    }
                    objStream.Add("},\r\n");

                    // Tables
                    nodes = root.SelectNodes("project/table");
                    objStream.Add("\"tables\": {");
                    i = 0;
                    foreach (XmlNode tableNode in nodes) {
                        string tableid = common.GetNodeAtt(tableNode, "id");
                        // Here i counts every table, including ones that write no caption or
                        // fields, and is compared with nodes.Count to put a comma after every
                        // table object but the last. Example: three table nodes give commas after
                        // the first and the second.
                        i++;
                        objStream.Add("\"" + AGPVars.JsEncode2(tableid) + "\": {");
                        // The caption is the value of the table's first phrase child, which is the
                        // first table attribute in the settings list that produced a value.
                        XmlNode phraseNode = tableNode.SelectSingleNode("phrase");
                        if (phraseNode != null) {
                            string value = common.GetNodeAtt(phraseNode, "value");
                            if (!string.IsNullOrEmpty(value))
                                objStream.Add("\"caption\": \"" + AGPVars.JsEncode2(value) + "\", ");
                        }
                        objStream.Add("\"fields\": {");
                        XmlNodeList fieldNodes = tableNode.SelectNodes("field");
                        int j = 0;
                        foreach (XmlNode fieldNode in fieldNodes)
                        {
                            string fieldid = common.GetNodeAtt(fieldNode, "id");
                            XmlNodeList phraseNodes = fieldNode.SelectNodes("phrase");
                            string objFieldStream = string.Empty;
                            foreach(XmlNode phraseNode2 in phraseNodes)
                            {
                                string id = common.GetNodeAtt(phraseNode2, "id");
                                string value = common.GetNodeAtt(phraseNode2, "value");
                                string key = string.Empty;
                                if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(value))
                                {
                                    // Only five field phrase ids are exported, each renamed to a
                                    // fixed key: fldcaption becomes caption, and the four link
                                    // display ids become linkdisplay1 to linkdisplay4. Every other
                                    // field phrase, including tag values and captions, is left out
                                    // of the JSON.
                                    if (id.ToLowerInvariant() == "fldcaption")
                                        key = "caption";
                                    else if (id.ToLowerInvariant() == "fldtaglnkdisplay")
                                        key = "linkdisplay1";
                                    else if (id.ToLowerInvariant() == "fldtaglnkdisp2")
                                        key = "linkdisplay2";
                                    else if (id.ToLowerInvariant() == "fldtaglnkdisp3")
                                        key = "linkdisplay3";
                                    else if (id.ToLowerInvariant() == "fldtaglnkdisp4")
                                        key = "linkdisplay4";
                                    else
                                        key = string.Empty;
                                    if (!string.IsNullOrEmpty(key))
                                    {
                                        if (!string.IsNullOrEmpty(objFieldStream))
                                            objFieldStream += ", ";
                                        objFieldStream += "\"" + key + "\": \"" + AGPVars.JsEncode2(value) + "\"";
                                    }
                                }
                            }
                            // A field with no exported phrase is omitted. j counts the fields
                            // written so that commas go only between them.
                            if (!string.IsNullOrEmpty(objFieldStream))
                                objStream.Add((j++ > 0 ? ", " : string.Empty) + "\"" + AGPVars.JsEncode2(fieldid) + "\": {" + objFieldStream + "}");
                        }
                        objStream.Add("}");
                        objStream.Add("}" + (i < nodes.Count ? "," : string.Empty) + "\r\n");
                    }
                    // The first brace closes tables, the second closes the outer object.
                    objStream.Add("}\r\n");
                    objStream.Add("}\r\n");

                    // Write to JSON file
                    using (var outfile = new StreamWriter(langFile, false, System.Text.Encoding.UTF8)) {
                        outfile.Write(string.Join(string.Empty, objStream.ToArray()));
                    }
                }
            } catch (Exception e) {
                Project.ProjErr = e.Message;
            }
        }

        /// <summary>
        /// Writes every attribute of the node as a JSON pair, flagging the last one so that
        /// SaveAttributeToJson leaves off its trailing comma. A node without attributes adds
        /// nothing.
        /// </summary>
        private void SaveLangNodeToJson(ref List<string> objStream, XmlNode node, bool isRoot = false)
        {
            int ac = node.Attributes.Count;
            int i = 0;
            foreach (XmlAttribute attr in node.Attributes) {
                i++;
                bool isLast = (i == ac);
                SaveAttributeToJson(ref objStream, attr, isLast, false, isRoot);
            }
        }

        private void SaveAttributeToJson(ref List<string> objStream, XmlAttribute attr, bool isLast, bool valueOnly, bool isRoot = false)
        {
            string value = attr.Value;
            // Values that are exactly true or false in lower case stay unquoted, so they become
            // JSON booleans. Everything else, including numbers and True, becomes a JS-encoded
            // quoted string.
            if (value == "true" || value == "false") {
            } else {
                value = "\"" + AGPVars.JsEncode2(value) + "\"";
            }
            // valueOnly writes just the value. Otherwise a name/value pair is written, and isRoot
            // prefixes the name with two underscores.
            if (valueOnly) {
                objStream.Add(value + (isLast ? "" : ","));
            } else {
                string name = attr.Name;
                if (isRoot)
                    name = "__" + name;
                objStream.Add("\"" + AGPVars.JsEncode2(name) + "\":" + value + (isLast ? "" : ","));
            }
        }

        /// <summary>
        /// Returns an id: value JSON pair with both parts JS-encoded, or an empty string when
        /// either attribute is missing or empty, which callers use to skip the phrase.
        /// </summary>
        private string LangPhraseToJson(XmlNode node)
        {
            string id = common.GetNodeAtt(node, "id");
            string value = common.GetNodeAtt(node, "value");
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(value))
                return "\"" + AGPVars.JsEncode2(id) + "\": \"" + AGPVars.JsEncode2(value) + "\"";
            else
                return string.Empty;
        }

        // Copy locale file
        private bool CopyLocaleFile(string locale, bool testrun)
        {
            // Returns false for an empty locale, or when locale.json is absent from the configured
            // LocaleFolder. In those cases nothing is registered, even in a test run.
            if (string.IsNullOrEmpty(locale))
                return false;
            string srcfolder = common.LoadRegDefault("LocaleFolder");
            string localefile = locale + ".json";
            var infile = common.CombinePath(srcfolder, localefile);
            if (!File.Exists(infile))
                return false;
            string folder = GetFolderByID("_locale");
            string outfilename = OutDSN(folder, localefile, testrun);
            // The item id is the locale behind a @@locale_ prefix, so each locale has its own
            // selectable entry.
            string ItemId = "@@locale_" + locale;
            string ItemRemark = "Copy locale file";
            string ItemMsg = "Copying locale file " + localefile + "...";
            if (testrun) {
                Project.ControlList.Add(ItemId, localefile, true, ItemRemark);
                Project.ControlList.Item(ItemId).ItemHasHeaderFooter = false;
                return true;
            } else {
                bool ItemGen = true;
                if (Project.ControlList.ItemExist(ItemId)) {
                    ItemGen = Project.ControlList.Item(ItemId).ItemGen;
                }
                if (ItemGen) {
                    AGPVars.STATUS.SendMessage(ItemMsg + "\r\n", false);
                    File.Copy(infile, outfilename, true);
                }
                // Returns true even when the item was deselected and nothing was copied, whereas
                // CopyFileToDest returns the ItemGen flag. File.Copy overwrites an existing
                // target, and its exceptions are not caught here.
                return true;
            }
        }

        // Convert image url
        private string ConvertImageUrl(string url)
        {
            string imgUrl = url;
            if (!string.IsNullOrEmpty(url)) {

                // Parse {table}, {menu} tags
                string pattern = "{([^}]*)}";
                // Each {tag} is replaced with the folder GetFolderByID returns for the trimmed tag
                // text. Example: {images}/logo.png becomes that folder followed by /logo.png.
                // Replace swaps every copy of a matched tag at once, so a repeated tag is handled
                // on its first match.
                foreach (Match m in Regex.Matches(url, pattern)) {
                    string tagid = m.Groups[1].Value.Trim();
                    tagid = GetFolderByID(tagid);
                    imgUrl = imgUrl.Replace(m.Groups[0].Value, tagid);
                }
            }
            return imgUrl;
        }

        // Copy file directly to destination folder
        private bool CopyFileToDest(string ItemId, string ItemMsg, string ItemRemark, string infile, string outfolder, bool testrun)
        {
            // The result is false when infile is empty or missing, true after a test run
            // registration, and otherwise the ItemGen flag, which is true for unregistered items.
            // The copy keeps the source file name and overwrites an existing target, and progress
            // is updated only after a copy.
            bool ItemGen = false;
            if (!string.IsNullOrEmpty(infile)) {
                if (File.Exists(infile)) {
                    string f = common.GetFileName(infile);
                    string outfilename = OutDSN(outfolder, f, testrun);
                    if (testrun) {
                        Project.ControlList.Add(ItemId, f, true, ItemRemark);
                        Project.ControlList.Item(ItemId).ItemHasHeaderFooter = false;
                        ItemGen = true;
                    } else {
                        ItemGen = true;
                        if (Project.ControlList.ItemExist(ItemId)) {
                            ItemGen = Project.ControlList.Item(ItemId).ItemGen;
                        }
                        if (ItemGen) {
                            AGPVars.STATUS.SendMessage(ItemMsg + "\r\n", false);
                            File.Copy(infile, outfilename, true);
                            UpdateProgress();
                        }
                    }
                }
            }
            return ItemGen;
        }

        // Generate files for table by script
        private int GenTableScript(AGPTable Tbl, bool testrun)
        {
            // Walks every project control, numbered from 1. For each control that applies to this
            // table, a test run counts the file it would produce, and a real run queues a
            // generateFile call into objNodeJsScript. Only the test run branch increments intCnt;
            // queued calls are counted in gen_file_count.
            int intCnt = 0;
            for (int i = 1; i <= Project.ControlCount; i++) {
                AGPControl ctrl = Project.ControlItem(i);
                // GenTableUnit decides, from the control's id, type and condition, whether the
                // control applies to this table. The control list can only narrow that decision,
                // apart from the audit override below.
                bool generate = GenTableUnit(Tbl, ctrl.CtrlID, ctrl.CtrlType, ctrl.CtrlCond);

                // Get table control (e.g. grid|edit|add)
                if (generate) {
                    // The default is to keep header and footer; this table's control list entry
                    // can switch that when one exists.
                    ctrl.CtrlSkipHeaderFooter = false;
                    string ItemId = CtrlItemId(ctrl);
                    if (Tbl.ControlList.ItemExist(ItemId)) {
                        generate = Tbl.ControlList.Item(ItemId).ItemGen;

                        // Audit
                        bool audit = false;
                        // bool.TryParse accepts true in any letter case, and any other setting
                        // leaves audit false. When it is enabled, pages of the audit table are
                        // forced to generate if that table's TblGen is off, overriding a
                        // deselected item.
                        bool.TryParse(Convert.ToString(GetV("AuditTrailToDB")), out audit);
                        if (audit && Tbl.TblName == Convert.ToString(GetV("AuditTrailTable")) && !Tbl.TblGen)
                            generate = true;

                        // The skip flag is read from the table's list entry keyed by CtrlID, while
                        // ItemGen above was read by the CtrlItemId key.
                        ctrl.CtrlSkipHeaderFooter = Tbl.ControlList.Item(ctrl.CtrlID).ItemSkipHeaderFooter;
                    }
                }
                if (generate) {

                    // Get existing ctrl property first
                    string folderid = ctrl.CtrlOFolderID;
                    string folder = ctrl.CtrlOFolder;

                    // Custom page and no tag extension, place file in root folder
                    string customOutFolder = string.Empty;
                    // A custom control without a tag extension writes into the table's own output
                    // folder under the root. It passes an empty folder id together with that path
                    // to GetFolder.
                    if (ctrl.CtrlID == "custom" && string.IsNullOrEmpty(ctrl.CtrlTagExt)) {
                        customOutFolder = Tbl.OutputFolder;
                        folderid = "";
                        folder = "~/" + customOutFolder;
                    }

                    // Test run
                    if (testrun) {

                        // Output folder
                        string f = GetFileNameByCtrl(ctrl, Tbl.TblVar, string.Empty);
                        // A test run only resolves the output path and counts the files for which
                        // OutputFile returns true. No temp file is read and no script line is
                        // queued.
                        string outfolder = GetFolder(folderid, folder);
                        string outfilename = OutDSN(outfolder, f, testrun);

                        // Output file
                        if (OutputFile(outfilename, true, true, testrun))
                            intCnt = intCnt + 1;

                    } else {

                        // Preparing gen file
                        string f = GetFileNameByCtrl(ctrl, Tbl.TblVar, string.Empty);

                        // Get temp file
                        string srcfile = GetTmpFileName(ctrl);

                        // No error, generate file
                        if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                            return intCnt;
                        // Reaching here means no project error is pending and the user has not
                        // cancelled. Either condition makes the method return the count so far
                        // before anything is done for this file.
                        AGPVars.STATUS.SendMessage("Preparing generation for file " + f + " (" + ctrl.CtrlID + ")...\r\n", false);
                        string outfolder = GetFolder(folderid, folder);
                        string outfilename = OutDSN(outfolder, f, testrun);
                        WriteGenLog(outfilename);

                        // Combine token
                        string tokens = common.GetFileNameWithoutExtension(srcfile);
                        // tokens is the temp file's base name, inserted without quotes, so the
                        // script reads it as an expression rather than a string. The paths,
                        // control id and table name are JS-encoded and single-quoted.
                        var outfileonly = common.GetFileName(outfilename);
                        // The call passes the full output path, the bare file name, tokens, the
                        // control id, the table name, null for the field, and the skip
                        // header/footer flag as a script boolean.
                        objNodeJsScript.Add("generateFile('" + AGPVars.JsEncode(outfilename) + "', '" + AGPVars.JsEncode(outfileonly) + "', " + tokens + ", '" + AGPVars.JsEncode(ctrl.CtrlID) + "', '" + AGPVars.JsEncode(Tbl.TblName) + "', null, " + (ctrl.CtrlSkipHeaderFooter ? "true" : "false") + ");\r\n");
                        gen_file_count++;

                        // Store destination to control list
                        if (Tbl.ControlList.ItemExist(ctrl.CtrlID))
                            Tbl.ControlList.Item(ctrl.CtrlID).ItemDest = outfilename;

                        // Show error details if error
                        if (!string.IsNullOrEmpty(Project.ProjErr)) {
                            // An error raised while queuing is prefixed with the product name,
                            // table and control id, and generation for this table stops there.
                            Project.ProjErr = AGPVars.ProductDispName + ": Generate Table " + Tbl.TblName + " " + ctrl.CtrlID + " page error\r\n" + Project.ProjErr;
                            return intCnt;
                        }
                    }
                }
            }
            return intCnt;
        }

        // Generate files for field by script
        private int GenFieldScript(AGPField Fld, bool testrun)
        {
            // Returns the number of files counted in a test run. A real run only queues
            // generateFile calls and leaves the count at 0.
            int intCnt = 0;

            // Check any controls marked as generate
            bool doGenFld = Fld.FldGenerate;
            // Field pages are produced only when the field is marked for generation and at least
            // one entry in the current table's control list is selected; the loop stops at the
            // first selected entry. Project.DB.CurrentTableItem must be the field's table, since
            // the table name and variable come from it.
            if (doGenFld) {
                doGenFld = false;
                for (int i = 1; i <= Project.DB.CurrentTableItem.ControlList.Count(); i++) {
                    var ctrl = Project.DB.CurrentTableItem.ControlList.Item(i);
                    if (ctrl.ItemGen) {
                        doGenFld = true;
                        break;
                    }
                }
            }
            if (doGenFld) {
                var tbl = Project.DB.CurrentTableItem.TblName;
                var tblvar = Project.DB.CurrentTableItem.TblVar;

                // Get table control (e.g. grid|edit|add)
                for (int i = 1; i <= Project.ControlCount; i++) {
                    AGPControl ctrl = Project.ControlItem(i);
                    // Only controls of type field apply, and each control's condition is evaluated
                    // by CheckCond with a null context.
                    if (ctrl.CtrlType == "field") {

                        // Check custom message
                        if (CheckCond(ctrl.CtrlCond, null)) {

                            // Test run
                            if (testrun) {

                                // Output folder
                                string f = GetFileNameByCtrl(ctrl, tblvar, Fld.FldParm);
                                // The file name combines the table variable with the field's
                                // FldParm, so each field gets its own file.
                                string outfolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
                                string outfilename = OutDSN(outfolder, f, testrun);

                                // Output file
                                if (OutputFile(outfilename, true, true, testrun))
                                    intCnt = intCnt + 1;
                            } else {

                                // Preparing gen file
                                string f = GetFileNameByCtrl(ctrl, tblvar, Fld.FldParm);
                                AGPVars.STATUS.SendMessage("Preparing generation for file " + f + "...\r\n", false);

                                // Get temp file
                                string srcfile = GetTmpFileName(ctrl);

                                // Generate file
                                string outfolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
                                string outfilename = OutDSN(outfolder, f, testrun);
                                WriteGenLog(outfilename);

                                // Combine token
                                string tokens = common.GetFileNameWithoutExtension(srcfile);
                                var outfileonly = common.GetFileName(outfilename);
                                // The queued call passes the field name as its sixth argument and,
                                // unlike the table calls, has no header/footer flag.
                                objNodeJsScript.Add("generateFile('" + AGPVars.JsEncode(outfilename) + "', '" + AGPVars.JsEncode(outfileonly) + "', " + tokens + ", '" + AGPVars.JsEncode(ctrl.CtrlID) + "', '" + AGPVars.JsEncode(tbl) + "', '" + AGPVars.JsEncode(Fld.FldName) + "');\r\n");
                                gen_file_count++;
                            }
                        }
                    }
                }
            }
            return intCnt;
        }

        // Write gen log
        private void WriteGenLog(string fn)
        {
        }
    }
}
