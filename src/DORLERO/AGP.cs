/*
 * Sets up the generator's shared state and runs the copy and control-selection steps of a
 * generation run. The constructor fills the shared AGPVars and common settings (version strings,
 * registry section paths, working folders), creates the project, and then loads theme values and
 * defaults, so it must run before any other member. CopySource and GenOtherScript walk the
 * project's controls in order and filter them by type, by condition and by the project's control
 * list. With testrun true they only count or record destinations, and with it false they act.
 * Copies go through OutputFile and OutputFolder for overwrite checks and through
 * CopyAllFilesAndFolders for recursive copies, with errors reported through AGPVars.STATUS or
 * Project.ProjErr.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;

using ewsqlx2;

namespace DORLERO
{
	public partial class AGP
	{
		private List<string> objNodeJsScript = new List<string>(); // nodejs script
		private List<string> ExceptionFileList = new List<string>(); // Exception files list
		private List<string> objNodeJsBatchScript = new List<string>(); // nodejs batch script

		// Sync sesults
		private List<AGSyncItem> SyncList = new List<AGSyncItem>();

		// DB connection
		private string sDBConnStr = "";
		private object sDb = null;
		private object sHost = null;
		private object sPass = null;
		private object sUser = null;
		private string sPort = "";

		// Default URL
		private string sDefaultUrl = "";
		// Default page
		private string sDefaultPage = "";
		private string sDefaultExt = "";

		// Auto login
		private string sUserfile = "";
		private string sArName = ""; // Select one
		private int iArIdx = 0; // Select one

		// Render
		private List<string> objContent = new List<string>();
		private List<string> objScript = new List<string>();
		private List<string> objScriptOut = new List<string>();
		private int script_cnt = 0;
		private int script_cnt_all = 0;
		private int gen_file_count = 0;

		/// <summary>
		/// Plain record of one sync result kept in SyncList; every field starts as an empty string
		/// rather than null.
		/// </summary>
		private class AGSyncItem
		{
			public string ItemAction = string.Empty;
			public string ItemType = string.Empty;
			public string ItemTableName = string.Empty;
			public string ItemFieldName = string.Empty;
			public string ItemMessage = string.Empty;
			public string ItemNewTableName = string.Empty;
			public string ItemNewFieldName = string.Empty;
		}

		private XmlDocument m_extXml = new XmlDocument();
		public int lhWnd = 0;

		// Constructor
		public AGP() {

			// Init Vars
			AGPVars.SystemObjectName = "SYSTEMFUNCTIONS";
			AGPVars.StringBuilderName = "StringBuilder";

			// Get Project Information
			FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			// The file version of the running assembly drives every version string set below.
			int majorVersion = verInfo.FileMajorPart;
			int minorVersion = verInfo.FileMinorPart;
			int buildVersion = verInfo.FileBuildPart;
			// Majors from 13 up are mapped onto a running number: major 14 gives 2017 + 14 - 13 =
			// 2018, while major 12 stays "12".
			if (majorVersion >= 13) {
				AGPVars.ProductMetaVersion = Convert.ToString(2017 + majorVersion - 13);
			} else {
				AGPVars.ProductMetaVersion = majorVersion.ToString();
			}
			AGPVars.ProductMajorVersion = majorVersion.ToString();
			AGPVars.ProductMinorVersion = minorVersion.ToString();
			AGPVars.ProductRevisionVersion = buildVersion.ToString();
			// Both the project file version and the template version are copied from
			// AGPVars.ProductVersion as it stands at this point.
			AGPVars.ProjectFileVersion = AGPVars.ProductVersion;
			AGPVars.TemplateVersion = AGPVars.ProductVersion;

			m_cUnzip = new ewUtils.UnzipClass(); // Unzip

			// PHP
			AGPVars.ProjectType = "PHP";
			AGPVars.ProjectExt = "pmp";
			AGPVars.ProductCode = "PHP";
			AGPVars.ProductName = "PHPMaker";
			AGPVars.ProductDispName = "PHPMaker";
			sDefaultExt = "php";
			// The default page is built from the extension set just above, giving index.php.
			sDefaultPage = "index." + sDefaultExt;

			// Init registry key
			common.reg_Section_Settings = "Software\\" + AGPVars.ProductName + "\\" + AGPVars.ProductVersion + "\\Settings";
			// Every settings section hangs under the per-version Settings key built just above, so
			// these must be assigned before any LoadRegValue call below reads them.
			common.reg_Section_Settings_General = common.reg_Section_Settings + "\\General";
			common.reg_Section_Settings_Project = common.reg_Section_Settings + "\\Project";
			common.reg_Section_Settings_Database = common.reg_Section_Settings + "\\Database";
			common.reg_Section_Settings_Table = common.reg_Section_Settings + "\\Table";
			common.reg_Section_Settings_Chart = common.reg_Section_Settings + "\\Chart";
			common.reg_Section_Settings_Trendline = common.reg_Section_Settings + "\\Trendline";
			common.reg_Section_Settings_Field = common.reg_Section_Settings + "\\Field";
			common.reg_Section_AdvancedFilters = "Software\\" + AGPVars.ProductName + "\\" + AGPVars.ProductVersion + "\\AdvancedFilters";
			common.reg_Section_Extensions = "Software\\" + AGPVars.ProductName + "\\" + AGPVars.ProductVersion + "\\Extensions";
			common.reg_Section_ODBC = @"Software\ODBC\ODBC.INI";
			common.reg_Section_ODBCINST = @"Software\ODBC\ODBCINST.INI";
			#region Check default
			// An empty InstallPath under the current user's General section is treated as the
			// first load and triggers CopyFromLocalMachine.
			string sInstallPath = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "InstallPath");
			if (string.IsNullOrEmpty(sInstallPath)) {
				CopyFromLocalMachine(); // First time load
			}
			#endregion
			// reg_ValueKey is shared state, so it is set to Template right before the read that
			// uses it.
			common.reg_ValueKey = "Template";
			string sTemplate = common.LoadRegValue("HKCU", common.reg_Section_Settings_Project, common.reg_ValueKey);

			// Init paths
			AGPVars.PersonalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// AppData and Documents each get a ProductName subfolder, and ForceFolder is called on
			// every folder built here, including Backup and Report under the Documents one.
			AGPVars.AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			AGPVars.AppDataFolder = common.CombinePath(AGPVars.AppDataFolder.Trim(), AGPVars.ProductName);
			common.ForceFolder(AGPVars.AppDataFolder);
			AGPVars.RootFolder = AGPVars.PersonalFolder;
			AGPVars.RootFolder = common.CombinePath(AGPVars.RootFolder.Trim(), AGPVars.ProductName);
			common.ForceFolder(AGPVars.RootFolder);
			AGPVars.BackupFolder = common.CombinePath(AGPVars.RootFolder, "Backup");
			common.ForceFolder(AGPVars.BackupFolder);
			AGPVars.ReportFolder = common.CombinePath(AGPVars.RootFolder, "Report");
			common.ForceFolder(AGPVars.ReportFolder);

			// Create Project
			AGPVars.PROJ = new AGPProject();

			// Theme values are loaded after AGPVars.PROJ is created because LoadBootstrapSettings
			// reads Project.ApplicationTheme; the SQL helper is created last.
			LoadBootstrapSettings();
			LoadDefault();
			AGPVars.EWSQL = new ewsqlx2.ewSQL();
		}
		// Load Bootstrap settings
		private void LoadBootstrapSettings()
		{
			// Only the elements named by id under a theme element are read, so the XPath used
			// below is //theme/style.
			string id = "style";
			string themeFolder = common.LoadRegDefault("ThemeFolder");
			string themeFile = common.CombinePath(themeFolder, "bootstrap.xml");

			// Process base theme
			try {
				// Any failure while loading or reading the base file, such as a missing
				// bootstrap.xml, is swallowed and stops processing that file without a report.
				XmlDocument xmld = new XmlDocument();
				xmld.Load(themeFile);
				XmlNodeList nodes = xmld.DocumentElement.SelectNodes("//theme/" + id);
				foreach (XmlNode node in nodes) {
					string key = common.GetNodeAtt(node, "id");
					string value = common.GetNodeAtt(node, "value");
					SetV(key, value);
				}
			}
			catch {
			}

			// Process project default theme
			if (!string.IsNullOrEmpty(Project.ApplicationTheme)) { // Non base theme
				// The project theme file is read after the base file, so its SetV calls come later
				// for the same ids; a theme named Dark is read from dark.xml in the same folder.
				string themeFileUser = common.CombinePath(themeFolder, Project.ApplicationTheme.ToLowerInvariant() + ".xml");
				try {
					XmlDocument xmld = new XmlDocument();
					xmld.Load(themeFileUser);
					XmlNodeList nodes = xmld.DocumentElement.SelectNodes("//theme/" + id);
					foreach (XmlNode node in nodes) {
						string key = common.GetNodeAtt(node, "id");
						string value = common.GetNodeAtt(node, "value");
						SetV(key, value);
					}
				}
				catch {
				}
			}
		}

		// Destructor
		~AGP() {
			// Clears the shared project reference when this instance is finalized.
			AGPVars.PROJ = null;
		}

		/// <summary>
		/// Handles each control of type copy whose condition passes and whose control-list entry,
		/// when present, has ItemGen set, and returns how many such controls it met. With testrun
		/// true it only counts. totalcnt is the divisor for the progress percentage, so the 3rd of
		/// 4 controls shows 75%. When STATUS reports cancellation the method returns 0 and drops
		/// the count so far.
		/// </summary>
		private int CopySource(bool testrun, int totalcnt = 0) {
			int cnt = 0;
for (int ii = 1; ii <= Project.ControlCount; ii++) {
				AGPControl ctrl = Project.ControlItem(ii);
if (ctrl.CtrlType != "copy")
					continue;

				bool ischeck = CheckCond(ctrl.CtrlCond);
				if (ischeck)
					if (Project.ControlList.ItemExist(CtrlItemId(ctrl))) ischeck = Project.ControlList.Item(CtrlItemId(ctrl)).ItemGen;

				if (!ischeck)
					continue;

				cnt += 1;
				if (testrun) continue;
				// The template folder is chosen per control from its CtrlExt before input paths
				// are resolved against it.
				AGPVars.CurrentFolder = common.GetCurrentTemplateFolder(ctrl.CtrlExt);
				ShowProgress(Convert.ToInt32(Math.Round(cnt * 100.0 / totalcnt)));
				// The trimmed folder name, without a trailing slash, is used only in status
				// messages.
				string folder = ctrl.CtrlIFolder.Trim();
				if (folder.EndsWith(@"\") || folder.EndsWith("/"))
					folder = folder.Substring(0, folder.Length-1);
				if (!string.IsNullOrEmpty(ctrl.CtrlIFiles)) { // Copy files
					string infolder = InDSN(AGPVars.CurrentFolder, ctrl.CtrlIFolder);
					string ssFolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
					// The pattern *.* mirrors one folder level: files directly in the output
					// folder are deleted, with subfolders left alone, and then the top-level input
					// files are copied over.
					if (ctrl.CtrlIFiles == "*.*") {
						if (AGPVars.STATUS.StatusIsCancelled()) return 0;
						AGPVars.STATUS.SendMessage("Copying files from folder " + folder + "...\r\n", false);
						string outfolder = OutDSN(ssFolder, string.Empty, testrun);

						//  delete all files
						if (Directory.Exists(outfolder)) {
							try
							{
								// A failed delete is reported, but the copy below still runs.
								string[] filePaths = Directory.GetFiles(outfolder);
								foreach (string filePath in filePaths)
									File.Delete(filePath);

							}
							catch (Exception ex) {
								AGPVars.STATUS.SendMessage("Deleting files from folder " + folder + " failed: " + ex.Message + "\r\n", true);
							}
						} else {
							// A missing output folder is created instead of cleaned.
							common.ForceFolder(outfolder);
						}

						// copy files
						foreach (string fileName in Directory.GetFiles(infolder))
							File.Copy(fileName, Path.Combine(outfolder, Path.GetFileName(fileName)), true);

					} else if (ctrl.CtrlIFiles == "*") {
						if (AGPVars.STATUS.StatusIsCancelled()) return 0;
						AGPVars.STATUS.SendMessage("Copying folder " + folder + "...\r\n", false);
						string outfolder = OutDSN(ssFolder, string.Empty, testrun);
						if (outfolder.EndsWith(@"\"))
							outfolder = outfolder.Substring(0, outfolder.Length-1);
						// The pattern * copies the whole input tree recursively, and a missing
						// input folder is skipped without a message.
						if (Directory.Exists(infolder))
							CopyAllFilesAndFolders(infolder, outfolder);
					} else { // Specific files
						// Any other value is a comma-separated file list, and each name is
						// resolved under the input folder.
						string[] fileNames = ctrl.CtrlIFiles.Split(',');
						foreach (string fileName in fileNames) {
							string infilename = InDSN(infolder, fileName);
							string outfilename = fileName;
							// When an output folder is configured, the name is switched to
							// backslashes and passed through common.GetFileName before it is used
							// as the destination name.
							if (ctrl.CtrlOFolderID != string.Empty || ctrl.CtrlOFolder != string.Empty) {
								outfilename = outfilename.Replace("/", @"\");
								outfilename = common.GetFileName(outfilename);
							}
							if (!string.IsNullOrEmpty(infilename))
							{
								string outfilename2 = outfilename; // New output file name
								// CtrlOFile renames the output only when the list holds a single
								// file.
								if (fileNames.Length == 1) { // Only one file
									if (!string.IsNullOrEmpty(ctrl.CtrlOFile))
										outfilename2 = GetFileNameByCtrl(ctrl);
								}
								ssFolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
								string outfilename3 = OutDSN(ssFolder, outfilename2, testrun);
								// The resolved destination is stored on the control-list entry
								// when one exists.
								if (Project.ControlList.ItemExist(CtrlItemId(ctrl))) Project.ControlList.Item(CtrlItemId(ctrl)).ItemDest = outfilename3;
								// OutputFile allows the copy unless the target exists and
								// CtrlOverwrite is false; a failed copy is reported and the loop
								// moves on to the next file.
								if (OutputFile(outfilename3, ctrl.CtrlOverwrite, false, testrun)) {
									if (AGPVars.STATUS.StatusIsCancelled()) return 0;
									AGPVars.STATUS.SendMessage("Copying file " + fileName + "...\r\n", false);
									try {
										if (File.Exists(outfilename3)) {
											File.Delete(outfilename3);
										}
										File.Copy(infilename, outfilename3, true);
									}
									catch (Exception ex) {
										AGPVars.STATUS.SendMessage("Copying file " + fileName + " failed:" + ex.Message + "\r\n", true);
									}
								}
							}
						}
					}
				} else if (!string.IsNullOrEmpty(ctrl.CtrlIFolder)) { // Copy folder
					// With no file list, the input folder is copied recursively to the configured
					// output folder, or, when none is set, to the path OutDSN gives for
					// CtrlIFolder itself.
					string infolder = InDSN(AGPVars.CurrentFolder, ctrl.CtrlIFolder);
					if (!string.IsNullOrEmpty(infolder)) {
						string outfolder = string.Empty;
						if (!string.IsNullOrEmpty(ctrl.CtrlOFolderID) || !string.IsNullOrEmpty(ctrl.CtrlOFolder)) {
							string subfolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
							outfolder = OutDSN(subfolder, string.Empty, testrun);
						} else {
							outfolder = OutDSN(ctrl.CtrlIFolder, string.Empty, testrun);
						}
						// Trailing separators are stripped from both paths before the overwrite
						// check and the copy.
						if (infolder.EndsWith(@"\") || infolder.EndsWith("/")) infolder = infolder.Substring(0, infolder.Length-1);
						if (outfolder.EndsWith(@"\") || outfolder.EndsWith("/")) outfolder = outfolder.Substring(0, outfolder.Length-1);
						// An existing output folder is left untouched unless CtrlOverwrite is set.
						if (OutputFolder(outfolder, ctrl.CtrlOverwrite, false, testrun)) {
							if (AGPVars.STATUS.StatusIsCancelled()) return 0;
							AGPVars.STATUS.SendMessage("Copying folder " + folder + "...\r\n", false);
							CopyAllFilesAndFolders(infolder, outfolder);
						}
					}
				}
				// UpdateProgress runs once for each copy control handled in a real run.
				UpdateProgress();
			}
			return cnt;
		}

		// Show progress
		private void ShowProgress(int pct)
		{
			// The percentage is wrapped in ANSI escape codes that show it in green and then reset
			// the color.
			AGPVars.STATUS.SendMessage(String.Concat("\x1b[32m", pct, "%\x1b[0m"), false);
	    }

		// Copy files/folders
		void CopyAllFilesAndFolders(string infolder, string outfolder, Boolean copySubDirs = true) {
			// Copies the files of infolder, then each subfolder recursively when copySubDirs is
			// true. The first failure is written to Project.ProjErr and ends that level only, so
			// an error inside one subfolder call does not stop its sibling subfolders.
			DirectoryInfo dir = new DirectoryInfo(infolder);
			// Check if the source directory exists
			if (!dir.Exists) {
				Project.ProjErr = "Copy folder " + infolder + " failed. Folder not exists.";
				return;
			}
			// Subfolders are listed before the output folder is created, so an output folder
			// nested inside the source is not among them.
			DirectoryInfo[] dirs = dir.GetDirectories();

			// Create output folder will is not exist
			if(!Directory.Exists(outfolder)) {
		        try
		        {
					Directory.CreateDirectory(outfolder);
				}
		        catch (UnauthorizedAccessException ex) {
					Project.ProjErr = "Create directory " + outfolder + " failed. UnauthorizedAccessException: " + ex.Message;
					return;
				}
		        catch (IOException ex) {
					Project.ProjErr = "Create directory " + outfolder + " failed. IOException: " + ex.Message;
					return;
				}
		        catch (Exception ex) {
					Project.ProjErr = "Create directory " + outfolder + " failed. Exception: " + ex.Message;
					return;
				}
			}

			// Get the files in the directory and copy them to the new location.
			FileInfo[] files = dir.GetFiles();
			// Files that already exist at the destination are overwritten.
			foreach (FileInfo file in files) {
				string temppath = Path.Combine(outfolder, file.Name);
				try
				{
					file.CopyTo(temppath, true);
				}
				catch (UnauthorizedAccessException ex) {
					Project.ProjErr = "Copy file to " + temppath + " failed. UnauthorizedAccessException: " + ex.Message;		
					return;
				}
		        catch (IOException ex) {
					Project.ProjErr = "Copy file to " + temppath + " failed. IOException: " + ex.Message;		
					return;
				}
		        catch (Exception ex) {
					Project.ProjErr = "Copy file to " + temppath + " failed. Exception: " + ex.Message;
					return;
				}
			}

			// If copying subdirectories, copy them and their contents to new location.
			if (copySubDirs) {
				foreach (DirectoryInfo subdir in dirs) {
					string temppath = Path.Combine(outfolder, subdir.Name);
					CopyAllFilesAndFolders(subdir.FullName, temppath, copySubDirs);
				}
			}
		}

		//... Generate Other Scripts
		private int GenOtherScript(bool testrun, string CtrlType, bool Overwrite) {
			// Walks all controls and selects those whose type is in the comma-separated CtrlType
			// list (matched without case, so "system,script" matches "System"), whose condition
			// passes, and whose control-list entry, if any, has ItemGen set. In a test run the
			// destination of each selected control is stored and counted. In a real run only
			// system controls get a destination stored, and the returned count stays 0.
			bool processed;
			int iFileCnt = 0;
			var stlist = CtrlType.Split(',');

			//... Generate Control Scripts (Controls)
			if(!testrun)
				SetV("ComposerUpdate", "0");
			for (int ii = 1; ii <= Project.ControlCount; ii++) {
				AGPControl ctrl = Project.ControlItem(ii);
				// For the reportmenu control with no related project set, any existing output file
				// is deleted, whatever the run mode or type filter.
				if (ctrl.CtrlID == "reportmenu" && string.IsNullOrEmpty(Project.AppRelatedProject)) { // Delete report menu file
					string outfile = GetFileNameByCtrl(ctrl);
					string ssFolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
					string outfilename = OutDSN(ssFolder, outfile, testrun);
					if (File.Exists(outfilename))
						File.Delete(outfilename);
				}

				// Check control type
				processed = false;
				foreach (string stype in stlist)
				{
					if (stype.ToLowerInvariant() == ctrl.CtrlType.ToLowerInvariant()) {
						processed = true;
						break;
					}
				}

				// Check condition
				if (processed)
					processed = CheckCond(ctrl.CtrlCond);

				// Check Project.ControlList
				string key = CtrlItemId(ctrl);
				if (processed) {
					// The skip-header/footer flag is reset, then copied from the control-list
					// entry when one exists.
					ctrl.CtrlSkipHeaderFooter = false;
					if (Project.ControlList.ItemExist(key)) {
						processed = Project.ControlList.Item(key).ItemGen; // Progress
						ctrl.CtrlSkipHeaderFooter = Project.ControlList.Item(key).ItemSkipHeaderFooter;
					}
				}

				// Generate the parameter file without preview
				if (processed) {
 					if (testrun) { // Test run
						string outfile = GetFileNameByCtrl(ctrl);
						string ssFolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
						string outfilename = OutDSN(ssFolder, outfile, testrun);
						if (Project.ControlList.ItemExist(key)) Project.ControlList.Item(key).ItemDest = outfilename;
						// OutputFile returns true in a test run, so every selected control is
						// counted.
						if (OutputFile(outfilename, true, true, testrun)) { // Append
							iFileCnt++;
						}
					} else { // Actual run
						if (ctrl.CtrlType == "system") { // Get destination file
							string outfile = GetFileNameByCtrl(ctrl);
							string ssFolder = GetFolder(ctrl.CtrlOFolderID, ctrl.CtrlOFolder);
							string outfilename = OutDSN(ssFolder, outfile, testrun);
							if (Project.ControlList.ItemExist(key)) Project.ControlList.Item(key).ItemDest = outfilename;
						}
					}
				}
			}
			return iFileCnt;
		}

		// Get output file
		private bool OutputFile(string FileName, bool Overwrite, bool prompt, bool testrun) {
			// Writing is allowed in a test run, when the file does not exist, or when Overwrite is
			// set; only an existing file with Overwrite false is refused, and any exception during
			// the check counts as allowed.
			try {
				if (testrun) return true;
				if (!File.Exists(FileName)) return true; // No conflict
				if (!Overwrite) { // Not overwrite
				    return false;
				}
				return true;
			} catch (Exception) {
				return true;
			}
		}

		// Get output folder
		private bool OutputFolder(string foldername, bool Overwrite, bool prompt, bool testrun) {
			// Applies the same rule as OutputFile to a folder instead of a file.
			try {
				if (testrun) return true;
				if (!Directory.Exists(foldername)) return true; // No conflict
				if (!Overwrite) { // Not overwrite
				    return false;
				}
				return true;
			} catch (Exception) {
				return true;
			}
		}

		private ewUtils.Unzip m_cUnzip = null;
		private string sKeywordFile = "";

		public struct AGJSCtrl { // JS Control
			public string JSCtrlID; // JS Control ID
			public string JSCtrlType; // JS Control type
			public string JSCtrlIFile; // JS Control input file
			public string JSCtrlFormScript; // JS Control form script
			public string JSCtrlParm; // JS Control parameters
			public short JSCtrlJSCnt; // JS count
			public AGJSScript[] JSCtrlScript; // JS Control scripts (line break separated)

			/// <summary>
			/// Sets the string fields to empty, while JSCtrlJSCnt stays 0 and JSCtrlScript stays
			/// null as in any new struct.
			/// </summary>
			public static AGJSCtrl CreateInstance() {
				var result = new AGJSCtrl();
				result.JSCtrlID = string.Empty;
				result.JSCtrlType = string.Empty;
				result.JSCtrlIFile = string.Empty;
				result.JSCtrlFormScript = string.Empty;
				result.JSCtrlParm = string.Empty;
				return result;
			}
		};

		public struct AGJSScript { // JS Control script
			public string JSID; // JS ID
			public string JSDefaultMsg; // Default validation message
			public string JSScript; // JS script

			/// <summary>
			/// Gives all three strings an empty value instead of null.
			/// </summary>
			public static AGJSScript CreateInstance() {
				var result = new AGJSScript();
				result.JSID = string.Empty;
				result.JSDefaultMsg = string.Empty;
				result.JSScript = string.Empty;
				return result;
			}
		};

		private int m_JSCount = 0;
		private AGJSCtrl[] m_JSCtrl = null;
		private List<string> FileCacheList = new List<string>();
	}
}
