using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LibGit2Sharp; //install-package LibGit2Sharp

// Common API class used to develop Application Generator products under .Net Framework

namespace DORLERO
{
	public partial class AGP
	{
		#region "File cache"

		// Add template/extension file cache for single template file ('view.html', 'edit.js', 'AutoSuggestList.html', etc)
		// - sFileName (string) = Template file name (template file relative path is the same as the XML file)
		private void AddFileCache(string sFileName)
		{
			// The name is listed before its includes are followed, so files that include each
			// other do not recurse forever.
			if (FileCacheList.Contains(sFileName)) // Already added
				return;
			FileCacheList.Add(sFileName);
			List<string> files = GetFileList(sFileName);
			foreach (string file in files) {
				if (File.Exists(file)) {
					Project.FileCache.AddFileCache(file, sFileName);

					// Add included file cache
					string str = common.LoadFile(file);
					List<string> includeFiles = IncludeFiles(str);
					foreach (string includeFile in includeFiles) {
						AddFileCache(includeFile);
					}
				}
			}
		}

		// Get template and extension list
		// - sFile (string) = Template file name (template file relative path is the same as the XML file)
		private List<string> GetFileList(string sFile)
		{
			List<string> files = new List<string>();
			string tplFile = common.CombinePath(AGPVars.TemplateFolder, sFile);
			if (File.Exists(tplFile))
				files.Add(tplFile);
			for (int i = 1; i <= Project.ExtensionCount; i++) {
				AGPExtension ext = Project.ExtensionSeq(i);
				string sName = ext.Name;
				if (ext.Enabled) {
					string extFile = common.CombinePath(common.GetCurrentTemplateFolder(sName), sFile);
					if (File.Exists(extFile))
						files.Add(extFile);
				}
			}
			return files;
		}

		// Check syscode file cache
		// - sFile (string) = Template file name
		// - sFolder (string) = Template folder or extension folder
		// - sModule (string) = Module name (inline/option) => Sorting sequence string
		private bool CheckSyscodeFileCache(string sFile, string sFolder, string sModule)
		{
			string file = common.CombinePath(sFolder, sFile);
			if (File.Exists(file)) {
				FileInfo info = new FileInfo(file);
				DateTime dt = info.LastWriteTime;
				long lSize = info.Length;
				// The file counts as unchanged only when the cache entry for this module and file
				// matches both its write time and its size.
				return Project.GenCache.CheckCache(sModule, sFile, dt, lSize) == 0;
			}
			else
				return false;
		}

		// Save syscode file cache
		// - sFile (string) = Template file name
		// - sFolder (string) = Template folder or extension folder
		// - sModule (string) = Module name (inline/option) => Sorting sequence string
		private void SaveSyscodeFileCache(string sFile, string sFolder, string sModule)
		{
			string file = common.CombinePath(sFolder, sFile);
			if (File.Exists(file)) {
				FileInfo info = new FileInfo(file);
				DateTime dt = info.LastWriteTime;
				long lSize = info.Length;
				Project.GenCache.AddCache(sModule, sFile, dt, lSize);
			}
		}

		// Check file cache (template/extension file date/time)
		// - sID (string) = Module id ('Template' or 'Extension')
		// - sFile (string) = Template file name
		// - sFolder (string) = Template folder or extension folder
		// - Dt (datetime) = Last modified datetime
		private int CheckFileCache(string sID, string sFile, string sFolder, DateTime Dt)
		{
			// Returns 0 if nothing is newer than Dt, 1 as soon as the file or any file it includes
			// was written after Dt, and 2 if the file is missing (ProjErr is set).
			int i = 0;
			if (FileCacheList.Find(delegate (string s) { return s == sID + "|" + sFile; }) != null) // Already checked
				return 0;

			// Check file date/time
			string file = common.CombinePath(sFolder, sFile);
			// An extension that lacks the file falls back to the copy in the template folder.
			if (!File.Exists(file)) {
				if (sFolder != AGPVars.TemplateFolder) // Not template => Check template
					file = common.CombinePath(AGPVars.TemplateFolder, sFile);
			}
			if (File.Exists(file)) {
				FileInfo info = new FileInfo(file);
				if (DateTime.Compare(info.LastWriteTime, Dt) > 0)
					return 1;

				string str = common.LoadFile(file);
				List<string> includeFiles = IncludeFiles(str);
				foreach (string sIncludeFile in includeFiles) {
					// Each include is recorded under an "id|file" key after it is checked, so it
					// is not checked again within the same id. These keys do not collide with the
					// plain names that AddFileCache stores in the same list.
					if (sIncludeFile != sFile && FileCacheList.Find(delegate (string s) { return s == sID + "|" + sIncludeFile; }) == null) { // Not added yet, add to list
						i = CheckFileCache(sID, sIncludeFile, sFolder, Dt);
						FileCacheList.Add(sID + "|" + sIncludeFile);
						if (i != 0)
							return i;
					}
				}
			}
			else {
				Project.ProjErr = "Missing \"" + sFile + "\" in template folder \"" + sFolder + "\". Generation aborted.";
				return 2;
			}
			return i;
		}

		// Get included files ('<!--##include [filename]/[relative physical path]##-->')
		// - str (string) = File content string
		private List<string> IncludeFiles(string str)
		{
			List<string> includeFiles = new List<string>();
			// Group 1 is the lazy run before the first '/', and the path after it is ignored. For
			// example, "<!--##include view.html/x/y##-->" yields "view.html". Names are matched
			// case-insensitively and kept once, in first-seen order.
			string pattern = "<!--##include ([\\S]*?)/([\\S]*?)##-->";
			foreach (Match m in Regex.Matches(str, pattern, RegexOptions.IgnoreCase)) {
				string sIncludeFile = m.Groups[1].Value;
				if (!includeFiles.Contains(sIncludeFile))
					includeFiles.Add(sIncludeFile);
			}
			return includeFiles;
		}

		#endregion

		#region "Check"

		// Checks for generating an application, returns the generation count (return 0 if not successful)
		public int GenCheck()
		{
			// Every failure path returns 0 with ProjErr set and the status window closed; new
			// exits must do the same.
			Project.ProjErr = String.Empty;

			// Check destination
			if (String.IsNullOrEmpty(Project.Destination)) {
				Project.ProjErr = "Destination folder is empty. Please check.";
				return 0;
			}

			// Set AppRootFolder
			if (String.IsNullOrEmpty(Project.AppRootFolder))
				Project.AppRootFolder = Project.Destination;

			// Check GenAll
			AGPVars.GenAllFiles = GetVBoolean("GenAll");

			// Preparing for generation
			string statusTitle = "Preparing for generation";
			AGPVars.STATUS.ShowStatus2(lhWnd, statusTitle);
			AGPVars.STATUS.DispStatus("Please wait...");

			// Check user defined logo
			SetDefaultLogo();

			// Check git 
			bool bGit = common.UseGitSource();
			string sGitCache = String.Empty;
			
			// Get Template
			string sTemplate = Project.Template;
			string sTemplateId = common.GetFileNameWithoutExtension(sTemplate);

			// Setup generation cache
			if (Project.GenCache != null)
				Project.GenCache = null; // Remove old cache
			// Each generation starts with a fresh cache keyed by the template id, and the cache is
			// dropped again at the end.
			Project.GenCache = new AGPCache(sTemplateId); // Create new cache

			// Check errors
			if (!String.IsNullOrEmpty(Project.ProjErr)) {
				AGPVars.STATUS.CloseStatus();
				return 0;
			}

			// Setup Template folder
			string sGitCacheFile = string.Empty;
			if (bGit) {
				// commit.txt holds the "git log -1" output written by SaveGitCache after the last
				// successful run. Its commit is the base for the diff of changed files.
				sGitCacheFile = common.CombinePath(Project.GenCache.CacheFolder, "commit.txt");
				sGitCache = LoadGitCache(sGitCacheFile);
				sTemplate = LoadTemplateDefault(sTemplate);
				AGPVars.TemplateFolder = GetTemplateFolder(sTemplate, "Script", false, true, true, true); // Script folder, check only, force copy
				if (String.IsNullOrEmpty(AGPVars.TemplateFolder)) {
					Project.ProjErr = "Create git cache folder for " + sTemplate + " failed. Delete template cache and try again.";
					AGPVars.STATUS.CloseStatus();
					return 0;
				}
				// In git mode the template folder is always kept and refreshed only with the
				// changed files.
				AGPVars.p_bKeep = true;
                CopyGitSource(sGitCache, sTemplate, AGPVars.TemplateFolder);
                if (!String.IsNullOrEmpty(Project.ProjErr)) {
                    AGPVars.STATUS.CloseStatus();
                    return 0;
                }
            } else {
                // Keep or overwrite the existing Web root folder?
                AGPVars.p_UserKeep = false; // Default => Template changed, overwrite from the new zip file
                // -1 means the file was not found, 1 means the files changed and 0 means they did
                // not.
                int iRet = CheckCache("template", "template", sTemplate);	// Check Cache - Return: -1-File not found; 1-Files changed; 0-Files not changed
                if (iRet < 0) {
                    Project.ProjErr = "Template file " + common.GetFileName(sTemplate) + " not found! Generation aborted!";
                    AGPVars.STATUS.CloseStatus();
                    return 0;
                }
                AGPVars.p_bKeep = (iRet == 0);
                if (iRet == 1) {
                    int iOption = AGPVars.STATUS.ShowStatus3("Template changed", 
						"Do you want to keep the existing files in the template folder or overwrite from the zip file?", "Keep,Overwrite");
                    // Option 0 is "Keep", the first button.
                    AGPVars.p_bKeep = (iOption == 0);
                    AGPVars.p_UserKeep = AGPVars.p_bKeep;
                }
                AGPVars.TemplateFolder = GetTemplateFolder(sTemplate, "Script", false, true, !AGPVars.p_bKeep, false); // Sub folder 'Script', No check, force copy according AGPVars.p_bKeep
                if (String.IsNullOrEmpty(AGPVars.TemplateFolder)) {
                    Project.ProjErr = "Create script folder for " + sTemplate + " failed. Delete template cache and try again.";
                    AGPVars.STATUS.CloseStatus();
                    return 0;
                }

				// Update cache
				if (!AGPVars.p_UserKeep) {
					WriteCache("template", "template", sTemplate);
					Project.GenCache.WriteCacheFile(); // Write cache file
				}

                // Template changed => Delete all cache
                if (!AGPVars.p_bKeep) {
					DelFiles(Project.GenCache.CacheFolder, Project.GenCacheExt, new List<string>()); // Delete all cache files
					Project.GenCache.DeleteCacheGroup(Project.GenCacheExt); // Remove all
				}
			}

			// Load controls
			AGPVars.STATUS.DispStatus("Loading control.xml...");
			string controlFile = common.CombinePath(AGPVars.TemplateFolder, "control.xml");
			// control.xml must be loaded before extensions are merged into it.
			if (!Project.LoadControls(controlFile, ref Project.Controls, ref Project.ControlFileMetaData, true)) {
				AGPVars.STATUS.CloseStatus();
				return 0;
			}

			// Prepare for merging extensions
			Dictionary<string, string> extMerged = new Dictionary<string, string>();

			// Add template/extension file cache if any
			SetupViewEditTemplates();

			// Get source code from github if configured and restore to template/extension folder
			if (bGit) {
				AGPVars.STATUS.DispStatus("Copying source files from git folder...");

				// Template/extension folder
				for (int i = 1; i <= Project.ExtensionCount; i++) {
					AGPExtension ext = Project.ExtensionSeq(i);
					if (ext.Enabled) {
						if (ext.IsViewTemplate)
							ext.Folder = GetViewTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
						else if (ext.IsEditTemplate)
                            ext.Folder = GetEditTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
						else
                            ext.Folder = GetExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile, false);

                        // Merge only if template group enabled, or extension member within the template group which is enabled
                        string extTemplate = ext.Template; // Extension template folder (under ext.Folder)
						if (!String.IsNullOrEmpty(extTemplate)) {
							// The file extension is stripped from the extension template name; for
							// example, "abc.zip" becomes "abc". When there is no dot, pos is 0 and
							// the name is left as it is.
							int pos = extTemplate.LastIndexOf(".") + 1;
							if (pos > 0)
								extTemplate = extTemplate.Substring(0, pos - 1);
							extTemplate = common.CombinePath(ext.Folder, extTemplate);
							string extName = ext.Name;
							string extTemplateFolder = GetTemplateFolder(extTemplate, extName, true, true, true, true); // Check, Loc specific, Template changed, Force copy
							if (String.IsNullOrEmpty(extTemplateFolder)) {
								Project.ProjErr = "Get extension (" + extName + ") folder failed. " + Project.ProjErr;
								AGPVars.STATUS.CloseStatus();
								return 0;
							}
							CopyGitSource(sGitCache, extTemplate, extTemplateFolder);
							if (!String.IsNullOrEmpty(Project.ProjErr)) {
								AGPVars.STATUS.CloseStatus();
								return 0;
							}
						}
					}
				}
			}

			// Merge extensions
			AGPVars.STATUS.DispStatus("Merging extensions...");
			for (int i = 1; i <= Project.ExtensionCount; i++) {
				AGPExtension ext = Project.ExtensionSeq(i);
				if (ext.Enabled) {
					if (ext.IsViewTemplate)
						ext.Folder = GetViewTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
					else if (ext.IsEditTemplate)
                        ext.Folder = GetEditTemplateExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile);
					else
                        ext.Folder = GetExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile, false);

                    // Merge if no extension file merged (single file type extension only)
                    bool bMerge = true;
					// Among single-file extensions, only the first enabled one of each XML "type"
					// is merged and later ones are disabled. If the XML cannot be read, the
					// extension is merged.
					if (!ext.IsViewTemplate && !ext.IsEditTemplate) {
						string sXmlFile = common.CombinePath(ext.Folder, ext.XmlFile);
						try {
							var xmlExt = new XmlDocument();
							xmlExt.Load(sXmlFile);
							string sType = common.GetNodeAtt(xmlExt.DocumentElement, "type");
							if (extMerged.ContainsKey(sType)) { // Merged
								ext.Enabled = false;
								bMerge = false;
							}
							else {
								extMerged.Add(sType, ext.Name);
							}
						}
						catch (Exception) { }
					}
					if (bMerge) {

                        // Merge only if template group enabled, or extension member within the template group which is enabled
                        string extTemplate = ext.Template; // Extension template folder (under ext.Folder)
						string sControlFile = "";
						if (!String.IsNullOrEmpty(extTemplate)) {
							extTemplate = common.CombinePath(ext.Folder, extTemplate);
							string extName = ext.Name;
							string extTemplateFolder = string.Empty;
							if (bGit) {
								extTemplateFolder = GetTemplateFolder(extTemplate, extName, true, true, true, true); // Check, load specific, template changed, force copy
								sControlFile = common.CombinePath(extTemplateFolder, "control.xml");
							}
							else {
								int iRet = CheckCache("extension", extName, extTemplate); // Check Cache - Return: -1-File not found; 1-Files changed; 0-Not changed
								// The extension template is re-extracted only when its cache
								// reports a change (1); -1 does not force a copy.
								extTemplateFolder = GetTemplateFolder(extTemplate, extName, true, true, (iRet > 0), false); // Check, load specific, template changed, force copy
								sControlFile = common.CombinePath(extTemplateFolder, "control.xml");
							}
							if (String.IsNullOrEmpty(extTemplateFolder)) {
								Project.ProjErr = "Get extension (" + extName + ") folder failed. " + Project.ProjErr;
								AGPVars.STATUS.CloseStatus();
								return 0;
							}

							// Merge extension
							MergeExtension(sControlFile, extName);
						}
					}
				}
			}

			// Check master-detail sequence
			Project.CheckMasterDetailSequence();

			// Clear generate list
			ClearGenerateList();

			// Prepare for syscode file
			AGPVars.SyscodeFileName = "syscode.js";
			AGPVars.SyscodeFile = LoadSyscodeFile(AGPVars.SyscodeFileName);
			if (!String.IsNullOrEmpty(Project.ProjErr)) {
				AGPVars.STATUS.CloseStatus();
				return 0;
			}

			// Validate project
			AGPVars.STATUS.DispStatus("Validating project...");
			ValidateProject();
			if (!String.IsNullOrEmpty(Project.ProjErr)) {
				AGPVars.STATUS.CloseStatus();
				return 0;
			}

			// Load codebase
			AGPVars.STATUS.DispStatus("Loading codebase file...");
			string sCodeFile = common.LoadRegDefault("CodeBase");
			if (System.IO.File.Exists(sCodeFile))
				Project.CodeBase.Load(sCodeFile);

			// Reset language files
			AGPVars.STATUS.DispStatus("Validating language file...");
			Project.Language.ResetFiles();

			// Check language files
			string sLangFiles = (Project.MultiLanguage) ? Project.LanguageFiles : Project.DefaultLanguageFile;
			if (!String.IsNullOrEmpty(sLangFiles)) {
				string[] aLangFiles = sLangFiles.Split(',');
				AGPVars.LanguageFolder = common.LoadRegDefault("LanguageFolder");
				foreach (string _sLangFile in aLangFiles) {
					string sLangFile = AGPVars.doublequote(_sLangFile, 0);
					// If a language file fails to load, the default file from the registry is
					// tried. The user is asked only if that default loads; otherwise the answer
					// stays No and generation aborts.
					if (!Project.Language.Load(AGPVars.LanguageFolder + "\\" + sLangFile)) {
						DialogResult iAnswer = DialogResult.No;
						string sDefLocFile = common.LoadRegValue("HKCU", common.reg_Section_Settings_Project, "DefaultLanguageFile");
						if (Project.Language.Load(AGPVars.LanguageFolder + "\\" + sDefLocFile)) {
							if (Project.MultiLanguage) // Multi-language
								iAnswer = MessageBox.Show("Load language file '" + sLangFile + "' failed. Do you want to use the default language file to continue generation? The multi-language setting will be reset.", 
									AGPVars.ProductDispName, MessageBoxButtons.YesNo);
							else
								iAnswer = MessageBox.Show("Load language file '" + sLangFile + "' failed. Do you want to use the default language file to continue generation?", 
									AGPVars.ProductDispName, MessageBoxButtons.YesNo);
						}
						if (iAnswer != DialogResult.Yes) {
							Project.ProjErr = AGPVars.ProductDispName + ": Error in loading the language file '" + sLangFile + "'. Generation aborted.";
							AGPVars.STATUS.CloseStatus();
							return 0;
						}
						// Accepting the fallback turns multi-language off. The default file
						// replaces the list that builds the language ids below.
						Project.MultiLanguage = false;
						Project.ProjErr = string.Empty;
						Project.DefaultLanguageFile = sDefLocFile;
						sLangFiles = sDefLocFile;
					}
					else { // Language file loaded => Check version
						string sLangVer = Project.Language.GetFileVersion(sLangFile);
						// A mismatch in either direction aborts.
						int iCode = CheckVersion(AGPVars.ProductFullVersion, sLangVer); // 0-Matched, 1-ClientVersion greater, -1-ServerVersion greater
						if (iCode != 0) {
							Project.ProjErr = "Language file " + sLangFile + " version (" + sLangVer + ") not matched with the software version (" + AGPVars.ProductFullVersion + "). Generation aborted.";
							AGPVars.STATUS.CloseStatus();
							return 0;
						}
					}
				}
			}
			if (String.IsNullOrEmpty(sLangFiles)) {
				Project.ProjErr = "No language file specified in project. Generation aborted.";
				AGPVars.STATUS.CloseStatus();
				return 0;
			}

			// Get language ids string
			string sLangIds = String.Empty;
			// The ids are joined in file order; for example, two files give "id1,id2".
			string[] sLangFileArray = sLangFiles.Split(',');
			foreach (string sLangFile2 in sLangFileArray) {
				if (!String.IsNullOrEmpty(sLangIds))
					sLangIds += ",";
				sLangIds += Project.Language.GetFileId(sLangFile2);
			}
			Project.LanguageIds = sLangIds;

			// Sort menu
			AGPVars.STATUS.DispStatus("Sorting menu...");
			Project.SortMenu();

			// Check table vars
			CheckTblVar(true);

			// Sort sequence
			SortSeq();

			// Prepare NodeJS <<extension|options>>s
			objNodeJsScript.Clear();
			ExceptionFileList.Clear();
			SetupNodeJsScript();

			// Generate list
			AGPVars.STATUS.DispStatus("Preparing generation list...");
			// This first pass only counts the output, and that count is what GenCheck returns.
			int iCount = GenerateScript(true); // do not add to generate list first (used for getting generation count)

			// Build generate list
			AGPVars.STATUS.DispStatus("Building generation list...");
			BuildGenerateList(); // build actual generate list

			// Save git cache
			if (bGit)
				SaveGitCache(sGitCacheFile);

			// Done
			AGPVars.STATUS.CloseStatus();
			Project.GenCache = null; // Reset
			return iCount;
		}

		// If template (folder) is in github sub folder, set the git sub path to the Github Path setting
		private string LoadTemplateDefault(string sTemplate)
		{
			string sGithubPath = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "GitPath");
			if (!String.IsNullOrEmpty(sGithubPath)) {
				// A template whose id has a folder under the git "Template" path is taken from
				// there instead of from its zip file.
				string sDir = common.LoadPathName(sGithubPath, "Template");
				string sId = common.GetFileNameWithoutExtension(sTemplate);
				sDir = common.CombinePath(sDir, sId);
				if (Directory.Exists(sDir))
					return sDir;
			}
			return sTemplate;
		}

		// Get git cache
		private string LoadGitCache(string sGitCacheFile)
		{
			string sGitCache = string.Empty;
			if (File.Exists(sGitCacheFile)) {
				string sCmd = File.ReadAllText(sGitCacheFile);
				Match m = Regex.Match(sCmd, "\\s*commit\\s+(\\w+)\\s*", RegexOptions.IgnoreCase);
				if (m.Success)
					sCmd = m.Groups[1].Value;
				else
					sCmd = String.Empty;
				if (!String.IsNullOrEmpty(sCmd)) {
					string sFolder = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "GitPath");

					// Get files updated
					sCmd = "git diff --stat " + sCmd;
					sGitCache = AGPVars.STATUS.ExecuteCommand(sCmd, sFolder);
					// An empty diff becomes a bare line break so the result is non-empty, which
					// makes CopyGitSource take the incremental path instead of a full copy.
					if (String.IsNullOrEmpty(sGitCache))
						sGitCache = "\r\n";
					string sResFiles = sCmd + "\r\n" + sGitCache + "\r\n";

					// Get files not tracked
					sCmd = "git ls-files -o";
					string sCache = AGPVars.STATUS.ExecuteCommand(sCmd, sFolder);
					sResFiles += sCmd + "\r\n" + sCache + "\r\n";
					if (!String.IsNullOrEmpty(sCache))
						sGitCache += "\r\n" + sCache + "\r\n";

					// Save git cache file
					SaveDataToFile(common.CombinePath(Project.GenCache.CacheFolder, "gitcache.txt"), sResFiles, false);
				}
			}
			return sGitCache;
		}

		// Save git cache
		private void SaveGitCache(string sGitCacheFile)
		{
			// The old commit file is removed before the current "git log -1" output is written.
			if (File.Exists(sGitCacheFile))
				File.Delete(sGitCacheFile);
			string sFolder = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "GitPath");
			string sCmd = "git log -1";
			string sCache = AGPVars.STATUS.ExecuteCommand(sCmd, sFolder);
			SaveDataToFile(sGitCacheFile, sCache, false);
		}

		// Copy updated files from git
		// - sourcecache = Git cache
		// - sSourceFolder =  Template/extension folder under GitPath
		// - sDestFolder = App Generator Product\Templates folder
		private void CopyGitSource(string sGitCache, string sSourceFolder, string sDestFolder)
		{
			// Without a previous commit, a destination folder or its control.xml, only a full copy
			// gives a complete template.
			if (String.IsNullOrEmpty(sGitCache) || !Directory.Exists(sDestFolder) || !File.Exists(common.CombinePath(sDestFolder, "control.xml"))) {
				CopyAllFilesAndFolders(sSourceFolder, sDestFolder, true); // Sub-folders but no logo folders
			}
			else {
				string sGitPath = common.GetGitPath();
				sGitPath = common.IncludeTrailingDelimiter(sGitPath);
				// The source must lie below the git path, because the part after that path is what
				// appears in git's output. Backslashes become '/' to match git's path format.
				if (Directory.Exists(sSourceFolder) && sSourceFolder.Length > sGitPath.Length) {
					string sSource = sSourceFolder.Substring(sGitPath.Length);
					sSource = sSource.Replace("\\", "/");
					// The character class matches either '|' or '\r', so each hit runs from the
					// source prefix to the '|' of a "git diff --stat" line or to the end of a "git
					// ls-files -o" line. For example, with sSource "Template/abc", the line
					// "Template/abc/view.html | 3 ++-" gives "/view.html", which becomes
					// "\view.html".
					MatchCollection matches = Regex.Matches(sGitCache, EscapeRegEx(sSource) + "([\\s\\S]*?)[\\||\\r]", RegexOptions.IgnoreCase);
					foreach (Match m in matches) {
						string sRelFile = m.Groups[1].Value.Trim();
						sRelFile = sRelFile.Replace("/", "\\");
						// The captured relative path starts with the separator, so it is appended
						// directly to both folders without CombinePath.
						string sInFile = sSourceFolder + sRelFile;
						string sOutFile = sDestFolder + sRelFile;
						// The destination file is deleted before the copy. A file that was removed
						// in git therefore disappears from the destination, because the copy below
						// is skipped.
						if (File.Exists(sOutFile)) {
							try {
								File.Delete(sOutFile);
							}
							catch (UnauthorizedAccessException eUnAut) {
								Project.ProjErr = "Delete file " + sRelFile + " from GitPath failed. UnauthorizedAccessException: " + eUnAut.Message;
								return;
							}
							catch (IOException eIO) {
								Project.ProjErr = "Delete file " + sRelFile + " from GitPath failed. IOException: " + eIO.Message;
								return;
							}
							catch (Exception e) {
								Project.ProjErr = "Delete file " + sRelFile + " from GitPath failed. Exception: " + e.Message;
								return;
							}
						}
						if (File.Exists(sInFile)) {
							try {
								string sOutPath = common.GetFilePath(sOutFile);
								if (!Directory.Exists(sOutPath))
									common.ForceFolder(sOutPath);
								File.Copy(sInFile, sOutFile, true);
							}
							catch (UnauthorizedAccessException eUnAut) {
								Project.ProjErr = "Copy file " + sRelFile + " to GitPath failed. UnauthorizedAccessException: " + eUnAut.Message;
								return;
							}
							catch (IOException eIO) {
								Project.ProjErr = "Copy file " + sRelFile + " to GitPath failed. IOException: " + eIO.Message;
								return;
							}
							catch (Exception e) {
								Project.ProjErr = "Copy file " + sRelFile + " to GitPath failed. Exception: " + e.Message;
								return;
							}
						}
					}
				}
				else {
					Project.ProjErr = "Incorrect source folder: " + sSourceFolder + ". Copy failed.";
				}
			}
		}

		// Escape regex special characters
		private string EscapeRegEx(string sPattern)
        {
			return Regex.Escape(sPattern);
        }

		#endregion

		#region "View/Edit Templates"

		// Setup View/Edit templates
		private void SetupViewEditTemplates()
		{

			// Reset
			foreach (var ext in Project._Extensions) {
				if (ext.IsViewTemplate)
					ext.Enabled = false;
				if (ext.IsEditTemplate)
					ext.Enabled = false;
			}

			// Add templates if not exist
			foreach (var table in Project.DB._Tables) {
				if (table.TblGen) {
					foreach (var field in table._Fields) {
						if (!String.IsNullOrEmpty(field.FldViewTemplate))
							SetupViewEditTemplate(field.FldViewTemplate, true);
						if (!String.IsNullOrEmpty(field.FldEditTemplate))
							SetupViewEditTemplate(field.FldEditTemplate, false);
					}
				}
			}
		}

		// Setup view/edit template
		private void SetupViewEditTemplate(string Template, bool IsView)
		{
			try {
				// The field setting is JSON with an "id". Parse errors and a missing id are
				// ignored, and the field then adds no template.
				JObject json = JObject.Parse(Template);
				string sId = json["id"].ToString();
				if (!String.IsNullOrEmpty(sId)) {
					if (Project.ExtensionExist(sId)) { // Extension exists, mark as view/edit template
						Extensions.Item(sId).Enabled = true; // Make sure the ext is enabled
						if (IsView)
							Extensions.Item(sId).IsViewTemplate = true;
						if (!IsView)
							Extensions.Item(sId).IsEditTemplate = true;
					}
					else {
						// A new template extension uses the lowercased id plus ".xml" as its XML
						// file name.
						string sXmlFile = sId.ToLowerInvariant() + ".xml";
						if (IsView) // view
							AddViewTemplateExtension(sId, sXmlFile);
						if (!IsView) // edit
							AddEditTemplateExtension(sId, sXmlFile);
					}
				}
			}
			catch (Exception) {
			}
		}

		// Remove all view/edit template extensions
		private void RemoveViewEditTemplates()
		{
			// Names are collected first, because deleting inside the loop would modify the
			// collection being enumerated.
			List<string> ExtToDel = new List<string>();
			foreach (var ext in Project._Extensions) {
				if (ext.IsViewTemplate)
					ExtToDel.Add(ext.Name);
				if (ext.IsEditTemplate)
					ExtToDel.Add(ext.Name);
			}
			foreach (string Name in ExtToDel)
				Project.DeleteExtension(Name);
		}

		#endregion

		#region "For new project"

		// Add folder ('App Root' or 'Extension') if not exists
		private string AddFolder(string TemplateName, string ItemName, bool IsExtension)
		{
			if (String.IsNullOrEmpty(TemplateName))
				return String.Empty;
			if (IsExtension) { // Extension
				// An extension folder can only be created after an app root call has set
				// ExtensionRootFolder; otherwise an empty string is returned.
				if (!String.IsNullOrEmpty(AGPVars.ExtensionRootFolder)) {
					string dir = common.CombinePath(AGPVars.ExtensionRootFolder, ItemName);
					common.ForceFolder(dir);
					return dir;
				}
			}
			else { // App root
				AGPVars.TemplateRootFolder = common.CombinePath(AGPVars.RootFolder, "Templates\\" + TemplateName);
				common.ForceFolder(AGPVars.TemplateRootFolder);
				AGPVars.ExtensionRootFolder = common.CombinePath(AGPVars.TemplateRootFolder, "extensions");
				common.ForceFolder(AGPVars.ExtensionRootFolder);
				string dir = common.CombinePath(AGPVars.TemplateRootFolder, ItemName);
				common.ForceFolder(dir);
				return dir;
			}
			return String.Empty;
		}

		#endregion

		#region "Project version"

		// Get previous project commits
		public int GetProjectCommits(string projFile, int cnt)
		{
			if (!UseProjectVersioning())
				return 0;
			if (!File.Exists(projFile))
				return 0;
			try {
				// A count of zero or less means 20 commits.
				if (cnt <= 0)
					cnt = 20;

				// Get project versions
				string statusTitle = "Getting project versions";
				AGPVars.STATUS.ShowStatus2(lhWnd, statusTitle);
				AGPVars.STATUS.DispStatus("Please wait...");

				string projName = common.GetFileNameWithoutExtension(projFile);
				string projExt = common.GetFileExtension(projFile);
				string projPath = common.GetFilePath(projFile); // Project path without trailing delimiter

				// Get backup path and relative path
				string sBackupFolder = AGPVars.BackupFolder; // From Settings -> General -> App backup folder
				string relPath = GetGitRelPath(projFile);
				// Only a project folder directly inside the backup folder uses its folder name as
				// the relative path. For example, backup "C:\B" and project "C:\B\P" give "P", and
				// "P/name.ext" is used as the git path.
				if (IsSubDir(sBackupFolder, projPath))
					relPath = projPath.Substring(common.IncludeTrailingDelimiter(sBackupFolder).Length);
				string projFile2 = projName + "." + projExt;
				string fileRelName = relPath + "/" + projFile2;

				// Check .git folder exists
				string rootGitFolder = common.CombinePath(sBackupFolder, ".git"); // From Settings -> General -> App backup folder
				if (!Directory.Exists(rootGitFolder)) {
					AGPVars.STATUS.CloseStatus();
					return 0;
				}

				using (var repo = new Repository(sBackupFolder)) { // From Settings -> General -> App backup folder
					Project._ProjectCommits.Clear();
					// Only commits that touch this file are listed, newest first in topological
					// order, up to cnt.
					foreach (var c in repo.Commits.QueryBy(fileRelName, new CommitFilter { SortBy = CommitSortStrategies.Topological }).Select(x => x.Commit).Take(cnt)) {
						AGProjectCommit commit = new AGProjectCommit();
						commit.CommitId = c.Id.ToString();
						commit.Author = c.Author.Name;
						commit._CommitDate = c.Author.When;
						commit.Message = c.MessageShort;
						Project._ProjectCommits.Add(commit);
					}
					AGPVars.STATUS.CloseStatus();
					return Project.CommitCount;
				}
			}
            catch (Exception ex) {
				Project.ProjErr = ex.Message;
				AGPVars.STATUS.CloseStatus();
				return 0;
            }
        }

		// Check if dir2 is subfolder of dir1
		private bool IsSubDir(string dir1, string dir2)
        {
			var di1 = new DirectoryInfo(dir1);
			var di2 = new DirectoryInfo(dir2);
			// A root folder has no parent, so it never counts as a subfolder.
			return di2.Parent?.FullName == di1.FullName;
		}

		// Restore project to specific commit (commitId == 'Head' => latest), returns true if successful
		public bool ResetProjectToCommit(string projFile, string commitId)
		{
			if (!UseProjectVersioning()) {
				Project.ProjErr = "Project versioning is not enabled";
				return false;
			}
			if (!File.Exists(projFile)) {
				Project.ProjErr = "Project file '" + projFile + "' does not exist";
				return false;
			}
			try {

				// Get paths
				string projName = common.GetFileNameWithoutExtension(projFile);
				string projExt = common.GetFileExtension(projFile);
				string projPath = common.GetFilePath(projFile); // Project path without trailing delimiter

				// Get backup path and relative path
				string sBackupFolder = AGPVars.BackupFolder; // From Settings -> General -> App backup folder
    			string relPath = GetGitRelPath(projFile);
				if (IsSubDir(sBackupFolder, projPath))
					relPath = projPath.Substring(common.IncludeTrailingDelimiter(sBackupFolder).Length);
				string projPath2 = common.CombinePath(sBackupFolder, relPath);
				string projFile2 = projName + "." + projExt;
				string fileRelName = relPath + "/" + projFile2;
				string fileNameInGit = common.CombinePath(projPath2, projFile2);

				// Check .git folder exists
				string rootGitFolder = common.CombinePath(sBackupFolder, ".git"); // From Settings -> General -> App backup folder
				if (!Directory.Exists(rootGitFolder)) {
					Project.ProjErr = "GitPath '" + rootGitFolder + "' does not exist";
					return false;
				}

				// Restore project
				string statusTitle = "Restoring project";
				AGPVars.STATUS.ShowStatus2(lhWnd, statusTitle);
				AGPVars.STATUS.DispStatus("Please wait...");
				using (var repo = new Repository(sBackupFolder)) { // From Settings -> General -> App backup folder
					var activeBranch = repo.Head; // Git branch
					// "head" is matched case-insensitively. A null id never matches "head" or any
					// commit, so the call returns false.
					if (commitId?.ToLower() == "head") { // Get latest version
						Commands.Checkout(repo, activeBranch);
					}
					else { // Checkout commit
						Commit selectedCommit = null;
						foreach (var c in repo.Commits.QueryBy(fileRelName, new CommitFilter { SortBy = CommitSortStrategies.Topological }).Select(x => x.Commit)) {
							if (c.Id.ToString() == commitId) {
								selectedCommit = c;
								break;
							}
						}
						// A commit that does not touch this file is not found, and false is
						// returned without setting ProjErr.
						if (selectedCommit == null) {
							AGPVars.STATUS.CloseStatus();
							return false;
						}
						Commands.Checkout(repo, selectedCommit);
					}

					// Copy project file
					try {
						// The file is copied out of the checked-out commit. The finally block
						// returns the working tree to the branch even if the copy fails.
						File.Copy(fileNameInGit, projFile, true);
					} finally {
						// Checkout latest version
						if (commitId?.ToLower() != "head") // Previous version
							Commands.Checkout(repo, activeBranch);
					}

					AGPVars.STATUS.CloseStatus();
					return true;
				}
			}
			catch (Exception ex) {
				if (String.IsNullOrEmpty(ex.Message))
					Project.ProjErr = "Restore failed";
				else
					Project.ProjErr = "Restore failed. Error: " + ex.Message;
				AGPVars.STATUS.CloseStatus();
				return false;
			}
		}

		#endregion
	}
}
