/*
 * Generates a Node.js build script for the loaded project and returns its path, or an empty string
 * on failure with the reason usually left in Project.ProjErr. GenScript checks the database,
 * rebuilds the template and extension caches as needed, loads and version-checks control.xml, and
 * merges extensions. It then writes the project JSON and per-control cache files into the cache
 * folder. Along the way it collects JavaScript lines in objNodeJsScript, which SetupNodeJsScript
 * starts and GenScript finishes and saves. CreateSyscodeFile builds the combined system-code file
 * from a syscode.xml list. RunTempScript runs a saved script with node.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

namespace DORLERO
{
	public partial class AGP
    {
        #region "Generation"

        // Generate script
        public string GenScript()
        {

            // Check database
            if (!(Project.DB != null)) {
                // Errors go out through Project.ProjErr with an empty return, so a caller can
                // treat any non-empty result as the path of a usable script.
                Project.ProjErr = "Database not loaded. Generation aborted.";
                return string.Empty;
            }
            // This runs only after the null check above, so TableCount is never read from a
            // missing database.
            if (!(Project.DB.TableCount > 0)) {
                Project.ProjErr = "No tables found in the Database. Generation aborted.";
                return string.Empty;
            }

            // Check using Git
            bool bGit = DORLERO.common.UseGitSource(); // Using Git for PHP generator

            AGPVars.STATUS.SendMessage("Initializing generation...\r\n");
            // ProjErr is cleared here, after the database checks. The later "ProjErr not empty"
            // checks then react only to errors raised during this run, not to one left over from
            // an earlier run.
            Project.Cancelled = false; // Reset Cancelled flag
            Project.ProjErr = string.Empty; // Reset Project error

            // Load template
            string sTemplateFileName = LoadTemplateDefault(Project.Template);
            string sTemplateName = DORLERO.common.GetFileNameWithoutExtension(sTemplateFileName);

            // Create Template Cache object
            if (Project.GenCache != null)
                Project.GenCache = null;
            // A new cache object is made on every run, keyed by template name. Its CacheFolder is
            // where the JSON, the copied modules, the cache files and the final node script are
            // written.
            Project.GenCache = new AGPCache(sTemplateName); // Create Template Cache

            // Get Template folder
            AGPVars.TemplateFolder = GetTemplateFolder(sTemplateFileName, "Script", false, true, !AGPVars.p_bKeep, bGit);
            // An empty folder means the script folder could not be prepared, so nothing later can
            // read control.xml or templates.
            if (string.IsNullOrEmpty(AGPVars.TemplateFolder)) {
                Project.ProjErr = "Create script folder for " + sTemplateFileName + " failed. Delete template cache and try again.";
                return string.Empty;
            }

            // Check for extensions to delete.
            int cache_status = 0;
            bool delcache = false;
            // Names picked for deletion are gathered here and removed only after the loop, so
            // Project._Extensions is not changed while it is being enumerated.
            List<string> extDeleteList = new List<string>();
            if (AGPVars.STATUS.StatusIsCancelled())
                return string.Empty;
            AGPVars.STATUS.SendMessage("Checking extension files...\r\n");
            foreach (AGPExtension ext in Project._Extensions) {
                cache_status = 0;
                if (ext.Enabled) {
                    if (ext.IsViewTemplate) {
                        // The extension folder depends on the extension kind: view templates are
                        // checked first, then edit templates, then plain extensions.
                        ext.Folder = GetViewTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
                    } else if (ext.IsEditTemplate) {
                        ext.Folder = GetEditTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
                    } else {
                        ext.Folder = GetExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
                    }
                    string extName = ext.Name;
                    if (!string.IsNullOrEmpty(ext.Template)) {
                        string sCacheFile = DORLERO.common.CombinePath(ext.Folder, ext.Template);
                        // With Git sources the cache check is skipped and the status is forced to
                        // 0, so an extension is never reported as missing on this path.
                        if (bGit) {
                            cache_status = 0;
                        } else {
                            cache_status = CheckCache("extension", extName, sCacheFile);
                        }
                        if (cache_status < 0) { // Extension not found
                            AGPVars.ExtensionName = extName;
                            // ShowStatus3 returns the index of the chosen button in
                            // "Delete,Ignore,Cancel": 0 Delete, 1 Ignore, 2 Cancel. Delete and
                            // Ignore both disable the extension and force a cache rebuild, but
                            // only Delete also removes it from the project.
                            int result = AGPVars.STATUS.ShowStatus3("Extension " + extName + " not found", "Do you want to delete/ignore the extension or cancel generation?", "Delete,Ignore,Cancel");
                            if (result == 2) { // Cancel
                                Project.ProjErr = "Error in loading the '" + extName + "' extension. Generation aborted.";
                                return string.Empty;
                            } else if (result == 0) { // Delete
                                extDeleteList.Add(extName);
                            }
                            ext.Enabled = false; // Turn off extension
                            delcache = true; // Delete cache
                        }
                        // Even when the template was found, a failed CheckExtensionCache still
                        // forces a rebuild. It is paired with WriteExtensionCache further down.
                        if (!(cache_status < 0) && !CheckExtensionCache(extName))
                            delcache = true; // Delete cache
                    }
                }
            }
            foreach (string tname in extDeleteList) {
                Project.DeleteExtension(tname);
            }

            // Check disabled extensions
            List<string> enabledExtensions = new List<string>();
            foreach (AGPExtension ext in Project._Extensions) {
                if (ext.Enabled && !string.IsNullOrEmpty(ext.Template))
                    enabledExtensions.Add(ext.Name);
            }
            if (!Project.GenCache.MatchCacheGroup("extension", enabledExtensions)) {
                Project.GenCache.DeleteCacheGroup("extension");
                delcache = true;
            }

            // Check related project file
            string sAppRelatedProject = Project.AppRelatedProject;
            // Only the major part of the related project's root Version attribute is kept, so
            // "12.3" gives 12. Load or parse failures are swallowed, which leaves AppCompatVersion
            // unchanged.
            if (!string.IsNullOrEmpty(sAppRelatedProject) && File.Exists(sAppRelatedProject)) {
                if (AGPVars.STATUS.StatusIsCancelled())
                    return string.Empty;
                AGPVars.STATUS.SendMessage("Validating related project file...\r\n");
                try {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(sAppRelatedProject);
                    var xmlNodeApp = xmlDoc.DocumentElement;
                    string sVer = DORLERO.common.GetNodeAtt(xmlNodeApp, "Version");
                    if (!string.IsNullOrEmpty(sVer))
                        Project.AppCompatVersion = Convert.ToInt32(sVer.Split('.')[0]);
                } catch { }
            }

            // Save control list
            SaveControlList();

            // Set logo values
            SetDefaultLogo();

            // Check control file
            if (AGPVars.STATUS.StatusIsCancelled())
                return string.Empty;
            AGPVars.STATUS.SendMessage("Checking control file...\r\n");
            // control.xml is checked against the "control" cache entry. A missing file aborts the
            // run, and any other non-zero status marks the control file as changed.
            cache_status = CheckCache("control", "control", AGPVars.TemplateFolder + "\\control.xml");
            if (cache_status < 0) {
                Project.ProjErr = AGPVars.ProductDispName + ": control file not found. Generation aborted.";
                return string.Empty;
            }
            bool chkcontrol = ((cache_status != 0) ? true : false); // Control file changed

            // Load control file
            if (!Project.LoadControls(AGPVars.TemplateFolder + "\\control.xml", ref Project.Controls, ref Project.ControlFileMetaData)) {
                return string.Empty;
            }

            // Check versions for control file
            int iChkVer = CheckVersion(Project.ControlFileMetaData["version"], AGPVars.TemplateVersion);
            if (iChkVer == 2) { // Control version number greater than software version number
                Project.ProjErr = AGPVars.ProductDispName + ": Template version (" + Project.ControlFileMetaData["version"] + ") newer than software version (" + AGPVars.ProductFullVersion + "). Generation aborted.";
                return string.Empty;
            } else if (iChkVer < 0) { // Control version number less than minimum required version number
                Project.ProjErr = AGPVars.ProductDispName + ": Template version (" + Project.ControlFileMetaData["version"] + ") older than minimum required (" + AGPVars.TemplateVersion + "). Generation aborted.";
                return string.Empty;
            }

            // Load code base file
            if (AGPVars.STATUS.StatusIsCancelled())
                return string.Empty;
            AGPVars.STATUS.SendMessage("Loading codebase file...\r\n");
            // The codebase file is optional and is loaded only if the path from the registry
            // default exists.
            string sCodeBaseFile = DORLERO.common.LoadRegDefault("CodeBase");
            if (File.Exists(sCodeBaseFile))
                Project.CodeBase.Load(sCodeBaseFile);

            // Save cache files
            if (!AGPVars.p_bKeep || delcache || chkcontrol) {
                // Generated cache files are deleted when something changed, or when the cache is
                // not kept and Git is not in use. With Git, p_bKeep off and nothing changed, the
                // block is entered but nothing is deleted.
                if (delcache || chkcontrol || (!AGPVars.p_bKeep && !bGit)) {
                    if (AGPVars.STATUS.StatusIsCancelled())
                        return string.Empty;
                    AGPVars.STATUS.SendMessage("Deleting template cache...\r\n");
                    // Files named in ExceptionFileList, which SetupNodeJsScript adds to, are
                    // passed to DelFiles as exceptions. The matching cache group is then dropped
                    // so it can be rebuilt from the new files.
                    DelFiles(Project.GenCache.CacheFolder, Project.GenCacheExt, ExceptionFileList);
                    Project.GenCache.DeleteCacheGroup(Project.GenCacheExt);
                }
                if (delcache) {
                    if (AGPVars.STATUS.StatusIsCancelled())
                        return string.Empty;
                    AGPVars.STATUS.SendMessage("Updating extension cache...\r\n");
                    foreach (AGPExtension ext in Project._Extensions) {
                        if (ext.Enabled) {
                            string extName = ext.Name;
                            string srcFile = ext.Template;
                            if (!string.IsNullOrEmpty(srcFile)) {
                                bool bFolderExists = false;
                                // The cache source is the extension folder joined with its
                                // template file name.
                                srcFile = DORLERO.common.CombinePath(ext.Folder, ext.Template);
                                if (bGit) {
                                    // With Git the source is a folder named like the template
                                    // without its extension. For example, "ext\\grid.xml" becomes
                                    // "ext\\grid", and that folder is tested with Directory.Exists
                                    // instead of File.Exists.
                                    int dotIndex = srcFile.LastIndexOf(".");
                                    if (dotIndex >= 0)
                                        srcFile = srcFile.Substring(0, dotIndex);
                                    bFolderExists = Directory.Exists(srcFile);
                                } else {
                                    bFolderExists = File.Exists(srcFile);
                                }
                                if (bFolderExists) {
                                    if (bGit) {
                                        WriteCache("extension", extName, srcFile);
                                    } else {
                                        WriteCache("extension", extName, srcFile);
                                    }
                                    // Records the extension as cached, so CheckExtensionCache
                                    // succeeds for it on a later run.
                                    WriteExtensionCache(extName);
                                }
                            }
                        }
                    }
                }
                if (chkcontrol) {
                    if (AGPVars.STATUS.StatusIsCancelled())
                        return string.Empty;
                    AGPVars.STATUS.SendMessage("Updating control file cache...\r\n");
                    // The control file cache is refreshed only when CheckCache reported a change.
                    WriteCache("control", "control", AGPVars.TemplateFolder + "\\control.xml");
                }
            }

            // Check master/detail
            if (AGPVars.STATUS.StatusIsCancelled())
                return string.Empty;
            AGPVars.STATUS.SendMessage("Checking master/detail relationship...\r\n");
            Project.CheckMasterDetailSequence();

            // Create destination folder
            DORLERO.common.ForceFolder(Project.Destination);

            // Check for error before merge extensions as client object may be cleared
            if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                return string.Empty;

            // Merge extensions
            AGPVars.STATUS.SendMessage("Merging extensions...\r\n");
            bool mergeResult = true;
            List<string> extMergeError = new List<string>(); // Error extension names
            foreach (AGPExtension ext in Project._Extensions) {
                if (ext.Enabled) {
                    string srcFile = ext.Template;
                    if (!string.IsNullOrEmpty(srcFile)) {
                        string extName = ext.Name;
                        // The merge reads control.xml from the extension's current template
                        // folder, which comes from GetCurrentTemplateFolder and not from
                        // ext.Folder.
                        string extFolder = DORLERO.common.GetCurrentTemplateFolder(extName);
                        string ctrlFile = DORLERO.common.CombinePath(extFolder, "control.xml");
                        // A failed merge disables the extension and drops its cache entry, so the
                        // next run checks it again. Its name is kept for the prompt below.
                        if (!MergeExtension(ctrlFile, extName)) {
                            ext.Enabled = false; // disable extension
                            Project.GenCache.DeleteCache("extension", extName); // delete cache
                            extMergeError.Add(extName);
                            mergeResult = false;
                        }
                    }
                }
            }
            if (!mergeResult) {
                // Button 0 ("Yes") continues without the failed extensions. Any other answer
                // aborts, first writing the cache file so the dropped entries persist, then
                // clearing GenCache.
                int cont = AGPVars.STATUS.ShowStatus3("Error in loading extensions", "Extensions " + string.Join(", ", extMergeError) + " are disabled due to error in loading the extensions. Do you want to continue generation?", "Yes,No");
                if (cont != 0) {
                    Project.ProjErr = "Error in loading extensions. Generation aborted.";
                    Project.GenCache.WriteCacheFile();
                    Project.GenCache = null;
                    return string.Empty;
                }
            }

            string sCacheFolder = Project.GenCache.CacheFolder;
            string sFileName;
            // For example, with ProjVar "Shop" this gives "shop.json". The node script requires it
            // through a './' relative path, so both files must share the cache folder.
            sFileName = ScriptFileName("", "json");
            AGPVars.STATUS.DispStatus("Generating " + sFileName + "...");

            // Generate json file
            string sFileToCreate = DORLERO.common.CombinePath(sCacheFolder, sFileName);
            SaveToJsonFile(sFileToCreate);

            // Copy individual files ('function' type only)
            AGPVars.STATUS.DispStatus("Copying modules...");
            // Controls are indexed from 1 up to and including ControlCount.
            for (int i = 1; i <= Project.ControlCount; i++) {
                AGPControl ctrl = Project.ControlItem(i);
                // Function controls with an individual file are copied into the cache folder, so
                // the require('./file') lines written by SetupNodeJsScript resolve. A missing
                // source file is skipped silently.
                if (ctrl.CtrlID != "syscode" && ctrl.CtrlType == "function" && !string.IsNullOrEmpty(ctrl.CtrlIFiles)) {

                    // Copy file in individual files
                    string pageIFile = DORLERO.common.CombinePath(DORLERO.common.GetCurrentTemplateFolder(ctrl.CtrlExt), ctrl.CtrlIFiles);
                    if (File.Exists(pageIFile))
                        File.Copy(pageIFile, DORLERO.common.CombinePath(Project.GenCache.CacheFolder, ctrl.CtrlIFiles), true);
                }
            }

            // Set up Node.js script
            objNodeJsScript.Clear();
            SetupNodeJsScript();

            // Check for callback within the scripts
            if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                return string.Empty;
            AGPVars.STATUS.SendMessage("Validating control.xml...\r\n");
            // Validation pass: CtrlCreateScript runs for every control except copy, folder, system
            // and function types. Result 1 adds the control's session count, result 2 aborts, and
            // any other result is ignored.
            script_cnt = 0;
            script_cnt_all = 0;
            FileCacheList.Clear();
            for (int i = 1; i <= Project.ControlCount; i++) {
                AGPControl ctrl = Project.ControlItem(i);
                if (
                    ctrl.CtrlType.ToLowerInvariant() != "copy" &&
                    ctrl.CtrlType.ToLowerInvariant() != "folder" &&
                    ctrl.CtrlType.ToLowerInvariant() != "system" &&
                    ctrl.CtrlType.ToLowerInvariant() != "function") {
                    int iResult = CtrlCreateScript(ref ctrl);
                    if (iResult == 1) // Success
                        script_cnt_all += ctrl.SessionList.Count;
                    else if (iResult == 2) // Error
                        return string.Empty;
                }
            }
            // Templates are loaded and cache files built only if the validation pass counted at
            // least one session.
            if (script_cnt_all > 0) {

                // Load template
                if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                    return string.Empty;
                AGPVars.STATUS.SendMessage("Loading template...\r\n");
                Project.FileCache.Clear(); // Reset file content cache
                FileCacheList.Clear();

                // Generate script
                int gen_cnt = 0; // Count progress
                int gen_all_cnt = 0;
                // First pass: CtrlCreateCache runs for every control except copy, folder and
                // system (function controls are included here). The pass also counts CtrlGen
                // controls, which gives the progress denominator.
                for (int i = 1; i <= Project.ControlCount; i++) {
                    AGPControl ctrl = Project.ControlItem(i);
                    if (
                        ctrl.CtrlType.ToLowerInvariant() != "copy" &&
                        ctrl.CtrlType.ToLowerInvariant() != "folder" &&
                        ctrl.CtrlType.ToLowerInvariant() != "system") {

                        // Get template
                        CtrlCreateCache(ctrl);

                        // Get files to be generated
                        if (ctrl.CtrlGen)
                            gen_all_cnt++;
                    }
                }
                if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                    return string.Empty;
                if (gen_all_cnt > 0) {
                    AGPVars.STATUS.SendMessage("Creating cache files...\r\n");
                    ShowProgress(0);
                }
                for (int i = 1; i <= Project.ControlCount; i++) {
                    AGPControl ctrl = Project.ControlItem(i);
                    if (
                        ctrl.CtrlType.ToLowerInvariant() != "copy" &&
                        ctrl.CtrlType.ToLowerInvariant() != "folder" &&
                        ctrl.CtrlType.ToLowerInvariant() != "system") {
                        // Pumps the UI message queue, so the window stays responsive and a cancel
                        // request can be seen by the check below.
                        System.Windows.Forms.Application.DoEvents();

                        // Cache
                        if (ctrl.CtrlGen) {
                            gen_cnt++;
                            // Percent done, rounded with Math.Round's default to-even rule. For
                            // example, 3 of 8 gives 37.5, which rounds to 38.
                            ShowProgress(Convert.ToInt32(Math.Round(gen_cnt * 100.0 / gen_all_cnt)));
                            // The label shown is the control ID plus any tag extension, for
                            // example "list(grid)".
                            string fid =ctrl.CtrlID;
                            if (!string.IsNullOrEmpty(ctrl.CtrlTagExt))
                                fid += "(" + ctrl.CtrlTagExt + ")";
                            if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                                return string.Empty;
                            AGPVars.STATUS.SendMessage("Creating cache file for '" + fid + "'...\r\n");
                            string sTmpFileName = GetTmpFileName(ctrl);
                            MergePhase(ctrl, sTmpFileName);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())
                    return string.Empty;
                AGPVars.STATUS.SendMessage("Updating cache...\r\n");
                // Every file in the cache folder whose extension is not xml or txt (compared
                // case-insensitively) is recorded under GenCacheExt with its write time and
                // length. WriteCacheFile then persists the list.
                foreach (string fileName in Directory.GetFiles(Project.GenCache.CacheFolder)) {
                    string fn = DORLERO.common.GetFileName(fileName);
                    string fe = DORLERO.common.GetFileExtension(fileName);
                    if (fe.ToLowerInvariant() != "xml" && fe.ToLowerInvariant() != "txt") {
                        FileInfo fi = new FileInfo(fileName);
                        Project.GenCache.AddCache(Project.GenCacheExt, fn, fi.LastWriteTime, fi.Length);
                    }
                }
                Project.GenCache.WriteCacheFile();
            }

            // Generate ${proj}_functions.js
            for (int i = 1; i <= Project.ControlCount; i++) {
                AGPControl ctrl = Project.ControlItem(i);
                if (
                    ctrl.CtrlType.ToLowerInvariant() != "copy" &&
                    ctrl.CtrlType.ToLowerInvariant() != "folder" &&
                    ctrl.CtrlType.ToLowerInvariant() != "system" &&
                    ctrl.CtrlType.ToLowerInvariant() != "function") {

                    // Generate ${proj}_functions.js
                    string fName = GetTmpFileName(ctrl);
                    string fNameWithoutExt = DORLERO.common.GetFileNameWithoutExtension(fName);
                    fName = DORLERO.common.GetFileName(fName);
                    // For example, a temp file ".../list.js" yields "global.list =
                    // require('./list.js');", so each module becomes a global named after its
                    // file.
                    objNodeJsScript.Add("global." + fNameWithoutExt + " = require('./" + fName + "');\r\n");
                }
            }

            // Create output folders first
            string sNodeScriptFile = "";
            // Output folders are created before GenerateScript runs.
            CreateOutputFolders();

            // Generate scripts
            GenerateScript(false);

            // Update node.js script file
            if (string.IsNullOrEmpty(Project.ProjErr) && !AGPVars.STATUS.StatusIsCancelled()) {

                // Call Startup phase script
                objNodeJsScript.Add("GenerateAllFiles();\r\n");

                // Save node.js script file
                sNodeScriptFile = DORLERO.common.CombinePath(Project.GenCache.CacheFolder, ScriptFileName("", "js"));
                // The lines are joined with no separator because each already ends in \r\n. The
                // file is saved as ScriptFileName("", "js"), for example "shop.js", next to the
                // JSON.
                SaveDataToFile(sNodeScriptFile, string.Join(string.Empty, objNodeJsScript.ToArray()), false);
            }

            // Reset cache
            Project.GenCache = null;
            if (string.IsNullOrEmpty(Project.ProjErr)) {
                return sNodeScriptFile;
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the header of the node script. It requires the project JSON, sets the
        /// InstallPath, GitPath, PROJ, DB and CONTROLS globals, loads the system module, then the
        /// function modules and the user code. It resets gen_file_count and adds every copied file
        /// name to ExceptionFileList.
        /// </summary>
        internal void SetupNodeJsScript() {
            bool bNodeWriteFileSync = GetVBoolean("NodeWriteFileSync");
            gen_file_count = 0;

            // Project json
            objNodeJsScript.Add("// Project json\r\n");
            objNodeJsScript.Add("let json = require('./" + ScriptFileName("", "json") + "');\r\n");

            // Global object
            objNodeJsScript.Add("// Set up global objects\r\n");
            // JsEncode2 escapes the install path so it can be embedded inside a double-quoted
            // JavaScript string.
            objNodeJsScript.Add("global.InstallPath = \"" + AGPVars.JsEncode2(common.GetInstallPath()) + "\";\r\n");
            if (common.UseGitSource()) {
                objNodeJsScript.Add("global.GitPath = \"" + AGPVars.JsEncode2(common.GetGitPath()) + "\";\r\n");
            }
            objNodeJsScript.Add("global.PROJ = json;\r\n");
            objNodeJsScript.Add("global.DB = PROJ.DB;\r\n");
            objNodeJsScript.Add("global.CONTROLS = json.Controls;\r\n");

            // Add system code/user code
            objNodeJsScript.Add("// System module\r\n");
            // An empty SyscodeFileName, which LoadSyscodeFile sets when it falls back to the
            // bundled node module, makes the require go through InstallPath plus SyscodeFile.
            // Otherwise the file is loaded from the cache folder.
            if (string.IsNullOrEmpty(AGPVars.SyscodeFileName)) {
                objNodeJsScript.Add("require(global.InstallPath + '" + AGPVars.JsEncode(AGPVars.SyscodeFile) + "');\r\n");
            } else {
                objNodeJsScript.Add("require('./" + AGPVars.SyscodeFileName + "');\r\n");
                if (!ExceptionFileList.Contains(AGPVars.SyscodeFileName))
                    ExceptionFileList.Add(AGPVars.SyscodeFileName);
            }
            for (int i = 1; i <= Project.ControlCount; i++) {
                AGPControl ctrl = Project.ControlItem(i);
                if (ctrl.CtrlID != "syscode" && ctrl.CtrlType == "function" && !string.IsNullOrEmpty(ctrl.CtrlIFiles)) {
                    // For example, CtrlID "fmt" with file "fmt.js" yields "global.fmt =
                    // require('./fmt.js');". Duplicate names are kept out of ExceptionFileList.
                    objNodeJsScript.Add("global." + ctrl.CtrlID + " = require('./" + ctrl.CtrlIFiles + "');\r\n");
                    if (!ExceptionFileList.Contains(ctrl.CtrlIFiles))
                        ExceptionFileList.Add(ctrl.CtrlIFiles);
                }
            }
            // The user code file named in the registry is copied into the cache folder,
            // overwriting any earlier copy, and exposed to templates as global.usercode.
            string sUserCodeFile = DORLERO.common.LoadRegDefault("UserCode");
            if (!string.IsNullOrEmpty(sUserCodeFile)) {
                string sUserScript = DORLERO.common.GetFileName(sUserCodeFile);
                if (!ExceptionFileList.Contains(sUserScript))
                    ExceptionFileList.Add(sUserScript);
                string sCpyUserScript = DORLERO.common.CombinePath(Project.GenCache.CacheFolder, sUserScript);
                File.Copy(sUserCodeFile, sCpyUserScript, true);
                objNodeJsScript.Add("global.usercode = require('./" + sUserScript + "');\r\n");
            }
        }

        /// <summary>
        /// Lowercases ProjVar and appends an optional key with dots turned into underscores. For
        /// example, ProjVar "Shop", key "a.b" and ext "js" give "shop_a_b.js", and an empty key
        /// gives "shop.js".
        /// </summary>
        internal string ScriptFileName(string sKey = "", string sExt = "js") {
            return Project.ProjVar.ToLowerInvariant() + (string.IsNullOrEmpty(sKey) ? string.Empty : '_' + sKey.Replace(".", "_")) + '.' + sExt;
        }

        #endregion

        #region "Run temp script"

        // Run function
        public string RunScriptFunction(string sName)
        {
            return string.Empty;
        }

        // Run cache script
        public void RunCacheScript()
        {
            RunTempScript();
        }

        // Run script
        private void RunTempScript(string id = "")
        {
            // If no cache object exists, a temporary one is built only to learn the cache folder,
            // then cleared again so the caller's GenCache state is unchanged.
            bool savePGC = Project.GenCache == null;
            string script;
            if (savePGC) { // Create a Cache object
                string sTemplateName = DORLERO.common.GetFileNameWithoutExtension(Project.Template);
                Project.GenCache = new AGPCache(sTemplateName);
            }
            script = DORLERO.common.CombinePath(Project.GenCache.CacheFolder, ScriptFileName(id, "js"));
            if (savePGC)
                Project.GenCache = null;
            // Node runs with the install path's node folder as working directory and the script
            // path in quotes. Nothing runs if the script file is absent.
            if (File.Exists(script)) {
                string dir = DORLERO.common.GetInstallPath() + "\\node";
                string cmd = "node \"" + script + "\"";
                AGPVars.STATUS.ExecuteSend(cmd, dir);
            }
        }

        // Load syscode file
        private string LoadSyscodeFile(string sSyscodeFileName) {
            // First tries to build the system code in the cache folder. A failure that set ProjErr
            // returns empty. A failure without an error, such as having no syscode XML configured,
            // falls back to the bundled node module.
            string sSyscodeFile = DORLERO.common.CombinePath(Project.GenCache.CacheFolder, sSyscodeFileName);
            if (CreateSyscodeFile(sSyscodeFile, false)) {
                return sSyscodeFile;
            } else {
                if (!string.IsNullOrEmpty(Project.ProjErr)) {
                    return string.Empty;
                } else { // Use node module
                    // For example, ProductName "Dorlero" gives
                    // "\\node\\node_modules\\dorlero\\dorlero.js", relative to the install path.
                    string sSyscodeDist = "\\node\\node_modules\\" + AGPVars.ProductName.ToLowerInvariant() + "\\" + AGPVars.ProductName.ToLowerInvariant() + ".js";
                    if (File.Exists(DORLERO.common.GetInstallPath() + sSyscodeDist)) {
                        AGPVars.SyscodeFileName = string.Empty;
                        return sSyscodeDist;
                    } else {
                        Project.ProjErr = "Load node module " + AGPVars.ProductName.ToLowerInvariant() + ".js failed. Please check.";
                        return string.Empty;
                    }
                }
            }
        }

        // Create system code
        public bool CreateSyscodeFile(string SyscodeFile, bool IsBatch = true) {
            // Public entry point: the source folder comes from the registry default "syscode", and
            // the module name is "syscode".
            string SysFileXmlFolder = DORLERO.common.LoadRegDefault("syscode");
            return CreateSyscodeFile(SyscodeFile, IsBatch, SysFileXmlFolder, "syscode");
        }

        // Create system code
        private bool CreateSyscodeFile(string SyscodeFile, bool IsBatch, string SysFileFolder, string Module) {
            string SysFileXML="", SysFilePrefix="", SysFileSuffix="";
            // Syscode folder
            string SysFileXMLFld = SysFileFolder;
            if (!string.IsNullOrEmpty(SysFileXMLFld)) {
                SysFileXML = DORLERO.common.CombinePath(SysFileXMLFld, "syscode.xml");
                SysFilePrefix = DORLERO.common.CombinePath(SysFileXMLFld, "syscodeprefix.js");
                SysFileSuffix = DORLERO.common.CombinePath(SysFileXMLFld, "syscodesuffix.js");
                // All three files (syscode.xml, syscodeprefix.js, syscodesuffix.js) must exist in
                // the folder. If any is missing, the folder is ignored and the registry values
                // below are used instead.
                if (!(File.Exists(SysFileXML) && File.Exists(SysFilePrefix)) || !File.Exists(SysFileSuffix)) // Ignore if some files not exists
                    SysFileXML = "";
            }

            // From registry
            if (string.IsNullOrEmpty(SysFileXML)) {
                SysFileXML = DORLERO.common.LoadRegValue("HKCU", DORLERO.common.reg_Section_Settings_General, "SYSCODE");
                SysFilePrefix = DORLERO.common.LoadRegValue("HKCU", DORLERO.common.reg_Section_Settings_General, "SYSCODEPREFIX");
                SysFileSuffix = DORLERO.common.LoadRegValue("HKCU", DORLERO.common.reg_Section_Settings_General, "SYSCODESUFFIX");
            }
            // Returning false without setting ProjErr is what LoadSyscodeFile treats as "use the
            // bundled module".
            if (string.IsNullOrEmpty(SysFileXML))
                return false;

            // Create system code
            string SystemCode = SyscodeFile;
            try {
                if (!IsBatch)
                    AGPVars.STATUS.DispStatus("Checking " + Module + ".js...");
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(SysFileXML);
                string prefix = string.IsNullOrEmpty(SysFilePrefix) ? string.Empty : DORLERO.common.LoadFile(SysFilePrefix);
                string suffix = string.IsNullOrEmpty(SysFileSuffix) ? string.Empty : DORLERO.common.LoadFile(SysFileSuffix);
                string SysFolder = DORLERO.common.GetFilePath(SysFileXML);
                string srcAll = string.Empty;
                string funcAll = string.Empty;
                string userScript = string.Empty;
                var xmlNodeApp = xmlDoc.DocumentElement;
                // A rebuild is needed if the output file is missing, in batch mode, or if any
                // listed source fails its cache check. Every source is still parsed even when no
                // rebuild follows.
                bool bCreate = !File.Exists(SystemCode);
                XmlNodeList syscodeFileNodes = xmlNodeApp.SelectNodes("file");
                foreach(XmlNode syscodeFileNode in syscodeFileNodes) {
                    string val = DORLERO.common.GetNodeAtt(syscodeFileNode, "value");
                    if (!string.IsNullOrEmpty(val)) {
                        string func = string.Empty;
                        string parm = string.Empty;
                        // Each file node's value attribute is a path relative to the folder that
                        // holds syscode.xml.
                        string srcFile = DORLERO.common.CombinePath(SysFolder, val);
                        if (IsBatch) {
                            bCreate = true;
                        } else if (!CheckSyscodeFileCache(val, SysFolder, Module)) {
                            bCreate = true;
                        }
                        string src = DORLERO.common.LoadFile(srcFile);
                        // Attribute flags count as true only when they equal "1" exactly.
                        bool bisfunc = DORLERO.common.GetNodeAtt(syscodeFileNode, "function") == "1" ? true : false; // Is function
                        if(bisfunc) {
                            func = DORLERO.common.GetNodeAtt(syscodeFileNode, "id").Trim(); // Function name
                            parm = DORLERO.common.GetNodeAtt(syscodeFileNode, "parm").Trim(); // Parameter(s)
                        }
                        bool OverrideAction = DORLERO.common.GetNodeAtt(syscodeFileNode, "override") == "1" ? true : false; // Override on action
                        bool multiline = DORLERO.common.GetNodeAtt(syscodeFileNode, "multiline") == "1" ? true : false; // Support multiline
                        bool indent = DORLERO.common.GetNodeAtt(syscodeFileNode, "indent") == "1" ? true : false; // Support anonymous indent
                        src = CreateSyscodeScript(src, multiline, indent, func);
                        string head = string.Empty, tail = string.Empty;
                        if (bisfunc) {
                            // The placeholders <name>, {FunctionName}, <parm> and {Parameter} in
                            // the prefix and suffix are replaced by the function's id and parm
                            // attributes. The prefix then follows a "global.id = function(parm) {"
                            // header, and the suffix closes the function with "}".
                            head = prefix.Replace("<name>", func).Replace("{FunctionName}", func);
                            head = head.Replace("<parm>", parm).Replace("{Parameter}", parm);
                            head = "\r\n// " + func + "\r\nglobal." + func + " = function(" + parm + ") {\r\n" + head + "\r\n";
                            tail = suffix.Replace("<name>", func).Replace("{FunctionName}", func);
                            tail = tail.Replace("<parm>", parm).Replace("{Parameter}", parm);
                            tail += "\r\n}";
                            if (!OverrideAction) // Not override action
                                tail = Regex.Replace(tail, @"// Fire event for User Code[\s\S]*return args.code;", "return ewOut;");
                        }
                        src = head + src + tail;
                        // ProjErr here comes from the parser in CreateSyscodeScript. The message
                        // is prefixed with the source name, and the partial output plus the
                        // message is written beside the system code file under that source's name
                        // for inspection.
                        if (!string.IsNullOrEmpty(Project.ProjErr)) {
                            Project.ProjErr = val + ": " + Project.ProjErr;
                            src += "\r\n" + Project.ProjErr;
                            File.WriteAllText(DORLERO.common.CombinePath(DORLERO.common.GetFilePath(SystemCode), val), src);
                            return false;
                        } else {
                            // Function sources are collected separately, so the final file holds
                            // all plain sources first and then all functions.
                            if (bisfunc) {
                                userScript = userScript + "\r\n" + src;
                            } else {
                                srcAll = srcAll + src;
                            }
                        }
                    }
                }
                // Create system code
                if (!bCreate) {
                    return true;
                } else if (!string.IsNullOrEmpty(SysFilePrefix) && !string.IsNullOrEmpty(SysFileSuffix)) {
                    if (!IsBatch)
                        AGPVars.STATUS.DispStatus("Creating " + Module + ".js...");
                    string sysCode = srcAll + "\r\n" + userScript + "\r\n";
                    File.WriteAllText(SystemCode, sysCode);
                    // Per-file cache entries are saved only in interactive mode, so a batch build
                    // leaves the cache untouched.
                    if (!IsBatch) {
                        foreach(XmlNode syscodeFileNode in syscodeFileNodes) {
                            string val = DORLERO.common.GetNodeAtt(syscodeFileNode, "value");
                            if (!string.IsNullOrEmpty(val))
                            {
                                SaveSyscodeFileCache(val, SysFolder, Module);
                            }
                        }
                        Project.GenCache.WriteCacheFile();
                    }
                    return true;
                } else {
                    Project.ProjErr = "Missing syscodeprefix or syscodesuffix.";
                    return false;
                }
            } catch (Exception e) {
                // Any exception, such as an XML load or a file read or write failure, is turned
                // into a ProjErr naming the module and the XML path.
                Project.ProjErr = "Load " + Module + " file " + SysFileXML + " failed: " + e.Message;
                return false;
            }
        }

        // Create system code script
        private string CreateSyscodeScript(string sSrc, bool bMultiLine, bool bIndent, string sFunc) {
            // Turns parsed template blocks into JavaScript. Content blocks become "ewOut += part;"
            // statements when a function name is given, or are copied as raw text otherwise.
            // Script blocks are copied with a line break, and function blocks append "ewOut +=
            // name;".
            string content = "ewOut";
            string line = string.Empty;
            string asp = string.Empty;
            var parser = new AGPParser();
            parser.Parse(sSrc);
            // On a parse error the source is returned unchanged, and the caller sees the error
            // through ProjErr.
            if (!string.IsNullOrEmpty(Project.ProjErr))
                return sSrc;
            for (int i = 1; i <= parser.Count; i++) {
                System.Windows.Forms.Application.DoEvents();
                // Setting BlockID selects the current block, and BlockType, BlockValue and
                // BlockName then read from it. Blocks are numbered from 1.
                parser.BlockID = i;
                switch (parser.BlockType) {
                    case AGPParser.AGBlockType.Content:
                        line = parser.BlockValue;
                        // In single-line mode only "\r\n" pairs are removed, so "a\r\nb" becomes
                        // "ab".
                        if (!bMultiLine)
                            line = line.Replace("\r\n", string.Empty); //replace CrLf if singleline
                        string q = string.Empty;
                        if (!string.IsNullOrEmpty(line)) {
                            if (!string.IsNullOrEmpty(sFunc)) {
                                // ContentString splits the text into parts, and each part is
                                // appended to ewOut in its own statement.
                                List<string> parts = AGPVars.ContentString(line, q);
                                foreach (string part in parts)
                                    asp += content + " += " + part + ";\r\n";
                            } else {
                                asp += line;
                            }
                        }
                        break;
                    case AGPParser.AGBlockType.Script:
                        line = parser.BlockValue;
                        asp += line + "\r\n";
                        break;
                    case AGPParser.AGBlockType.Function:
                    case AGPParser.AGBlockType.FunctionIndent:
                        string fn = parser.BlockName;
                        asp += content + " += " + fn + ";\r\n";
                        break;
                }
            }
            return asp;
        }
        #endregion
    }
}
