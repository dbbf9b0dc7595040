/*
 * Manages the project file and runs one generation pass. It commits copies of the project file to
 * a git repository in the backup folder and keeps numbered rotating backups. GenerateScript
 * adjusts table flags, then runs these stages in order: database copy, source copy, table scripts,
 * field scripts, config/CSS/logo/favicon/language files, and other scripts. When testrun is true,
 * GenDB and GenMisc register each item in Project.ControlList for preview. A real run reads each
 * item's ItemGen flag from that list to decide whether to act. Errors travel through
 * Project.ProjErr. CheckCond reads whichever table and field were last made current on Project.DB,
 * so callers select them first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DORLERO
{
	/// <summary>
	/// AGP - AutoGen Project object
	/// </summary>
	public partial class AGP
	{
		/// <summary>
		/// Returns true only when a new commit was made. It returns false when versioning is off,
		/// the file is missing, the copy matches the last commit, or an exception occurs; an
		/// exception also leaves its message in Project.ProjErr.
		/// </summary>
		internal bool CommitProject(string projFile) {
			if (!UseProjectVersioning())
				return false;

			if (!File.Exists(projFile))
				return false;

			try {
				string sMsg = "Saving project version";
				AGPVars.STATUS.ShowStatus2(lhWnd, sMsg);
				AGPVars.STATUS.DispStatus("Please wait...");
				string wrkFolder = AGPVars.BackupFolder;
				common.ForceFolder(wrkFolder);
				string wrkFileName = common.GetFileNameWithoutExtension(projFile);
				string wrkFileExt = common.GetFileExtension(projFile);
				// The same relative name is used both as a subfolder on disk and as the path
				// inside the repository. That is why gitRelFile joins its parts with '/', the
				// separator git uses.
				string gitRelPath = GetGitRelPath(projFile);
				string gitFolder = common.CombinePath(wrkFolder, gitRelPath);
				common.ForceFolder(gitFolder);
				string gitFileName = wrkFileName + "." + wrkFileExt;
				string gitRelFile = gitRelPath + "/" + gitFileName; 
				string filestocommit = common.CombinePath(gitFolder, gitFileName);
				File.Copy(projFile, filestocommit, true);
				string gitDir = common.CombinePath(wrkFolder, ".git");
				// The repository is created on the first commit only; later calls open the
				// existing one in the backup folder.
				if (!Directory.Exists(gitDir)) {
					gitDir = LibGit2Sharp.Repository.Init(wrkFolder);
				}
				using (var repo = new LibGit2Sharp.Repository(wrkFolder)) {
					// Nonexistent or Unaltered means there is nothing to record. Any other status,
					// such as a new or changed copy, is staged and committed.
					LibGit2Sharp.FileStatus fileStatus = repo.RetrieveStatus(gitRelFile);
					// Check whether the file is new or modified.
					if (fileStatus != LibGit2Sharp.FileStatus.Nonexistent && fileStatus != LibGit2Sharp.FileStatus.Unaltered) {
						LibGit2Sharp.Commands.Stage(repo, gitRelFile);
						DateTime dtNow = DateTime.Now;
						// The signature takes the Windows user name as the name and the domain
						// name as the email. The same signature is used as both author and
						// committer.
						var author = new LibGit2Sharp.Signature(Environment.UserName, Environment.UserDomainName, dtNow);
						// The commit message is built from the file name and the time, e.g.
						// "Demo.agp saved on" followed by the long date and long time strings.
						LibGit2Sharp.RepositoryExtensions.Commit(repo, gitFileName + " saved on " + dtNow.ToLongDateString() + " " + dtNow.ToLongTimeString(), author, author);
						AGPVars.STATUS.CloseStatus();
						return true;
					}
				}
				// Every exit path, including the catch below, closes the status window opened
				// above.
				AGPVars.STATUS.CloseStatus();
				return false;
			}
			catch (Exception ex) {
				Project.ProjErr = ex.Message;
				AGPVars.STATUS.CloseStatus();
				return false;			
			}
		}

		/// <summary>
		/// Builds the folder name from the file name and the value common.GetMD5Hash returns for
		/// projFile, e.g. "Demo_" followed by that hash.
		/// </summary>
		private string GetGitRelPath(string projFile) {
			string wrkFileName = common.GetFileNameWithoutExtension(projFile);
			string strMD5 = common.GetMD5Hash(projFile);
			return wrkFileName + "_" + strMD5;
		}

		/// <summary>
		/// Reads the UseProjectVersioning value from the general settings under HKCU. The result is
		/// whatever common.ConvertToBoolean makes of that string.
		/// </summary>
		public bool UseProjectVersioning() {
			string str = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "UseProjectVersioning");
			return common.ConvertToBoolean(str);
		}

		/// <summary>
		/// Keeps numbered copies in backupFolder, where index 1 is always the newest. Any exception
		/// is swallowed after the status window is closed.
		/// </summary>
		private void BackupProject(string projFile, string backupFolder, int maxCount) {
			try {
				if (File.Exists(projFile)) {
					string sMsg = "Backing up project " + common.GetFileName(projFile); 
					AGPVars.STATUS.ShowStatus2(lhWnd, sMsg);
					AGPVars.STATUS.DispStatus("Please wait...");
					common.ForceFolder(backupFolder);
					string srcFileName = common.GetFileNameWithoutExtension(projFile);
					string fileExt = common.GetFileExtension(projFile);
					// Scans upward from index 1 until the first index with no file, so the scan
					// stops at the first gap.
					int i = 1;
					string destFile = common.CombinePath(backupFolder, BackupFileName(srcFileName, fileExt, i));
					while (File.Exists(destFile)) {
						i++;
						destFile = common.CombinePath(backupFolder, BackupFileName(srcFileName, fileExt, i));
					}
					// After the decrement, i is the highest existing index, or 0 when there are no
					// backups yet.
					i --;
					// Works from the highest index down, so each file is copied to j+1 before that
					// slot is reused. Indexes at or above maxCount are deleted instead. Example
					// with maxCount 3 and files (1), (2), (3): (3) is deleted, (2) goes to (3),
					// (1) goes to (2), then the project is copied to (1).
					for (int j = i; j > 0; j--) {
						destFile = common.CombinePath(backupFolder, BackupFileName(srcFileName, fileExt, j));
						if (j >= maxCount) {
							if (File.Exists(destFile))
								File.Delete(destFile);
						}
						else {
							string destFile2 = common.CombinePath(backupFolder, BackupFileName(srcFileName, fileExt, j + 1));
							if (File.Exists(destFile))
								File.Copy(destFile, destFile2, true);
						}
					}
					destFile = common.CombinePath(backupFolder, BackupFileName(srcFileName, fileExt, 1));
					File.Copy(projFile, destFile, true);
					AGPVars.STATUS.CloseStatus();
				}
			}
			catch (Exception) {
				AGPVars.STATUS.CloseStatus();
			}
		}

		/// <summary>
		/// Example: ("Proj", "agp", 2) gives "Proj(2).agp"; an empty extension gives "Proj(2)".
		/// </summary>
		private string BackupFileName(string FileName, string FileExt, int Index) {
			return FileName + "(" + Index.ToString() + ")"
				+ (string.IsNullOrEmpty(FileExt) ? string.Empty : "." + FileExt);
		}

		/// <summary>
		/// Deletes every file in Folder that has extension Ext unless its bare file name is in
		/// ExceptionList. The match uses List.Contains, so it is exact and case-sensitive.
		/// </summary>
		private void DelFiles(string Folder, string Ext, List<string> ExceptionList) {
			string[] files = Directory.GetFiles(Folder, "*." + Ext);
			foreach (var file in files) {
				string fileName = common.GetFileName(file);
				if (!ExceptionList.Contains(fileName))
					File.Delete(file);
			}
		}

		// Generate scripts
		private int GenerateScript(bool testrun)
		{
			// w sums the counts returned by every stage and is the value returned to the caller.
			int w = 0;
			CheckProjectID();
			LoadProjectVariables();
			AGPVars.gen_count_all = 0;
			// This first pass fixes each table's flags before anything is counted. For a custom
			// report, any stale error is cleared first, so the error branch below never applies to
			// it. Non-custom tables with no fields are switched off.
			foreach (var Tbl in Project.DB._Tables) {
				if (Tbl.TblReportType == "custom" && !string.IsNullOrEmpty(Tbl.TblCustomError))
					Tbl.TblCustomError = string.Empty;
				if (Tbl.TblReportType != "custom" && Tbl.FieldCount <= 0)
					Tbl.TblGen = false; // Do not generate tables without field
				// When a table still has a custom error, a CUSTOMVIEW or REPORT is excluded from
				// generation. Any other table type has both its error and its custom SQL cleared.
				if (!string.IsNullOrEmpty(Tbl.TblCustomError)) {
					if (Tbl.TblType == "CUSTOMVIEW" || Tbl.TblType == "REPORT") {
						Tbl.TblGen = false;
					}
					else {
						Tbl.TblCustomError = string.Empty;
						Tbl.TblCustomSQL = string.Empty;
					}
				}
				// Each table is made current before LoadTableVariables runs for it.
				Project.DB.SetTableItem(Tbl.TblName);
				LoadTableVariables(Tbl);
			}
			// The total is taken only after the loop above has settled TblGen for every table.
			AGPVars.gen_count_all = GetGenCount();
			AGPVars.gen_count = 0;
			// processProject is always true here, so both guarded blocks always run.
			bool processProject = true;
			if (processProject) {
				w += GenDB(Project.DB, testrun);
				foreach (var db in Project.LinkDBs)
					w += GenDB(db, testrun);

				// Copy and prepare files
				if (testrun) {
					w += CopySource(testrun, 0);
				}
				else {
					// A real run first calls CopySource in test mode only to count the files. It
					// then passes that count to the real copy.
					int files_to_copy = CopySource(true, 0);
					w += CopySource(testrun, files_to_copy);
					ShowProgress(0);
				}

				// After the database and source stages, a preview clears any error and keeps
				// going. A real run stops and returns the count so far.
				if (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled()) {
					if (testrun)
						Project.ProjErr = string.Empty; // Reset
					else
						return w;
				}
			}

			// Tables are visited by their 1-based sequence. A table gets a table script when
			// TblGen is set or when it has system generation units.
			for (int i = 1; i <= Project.DB.TableCount; i++) {
				AGPTable wrkTbl = Project.DB.TableSeq(i);
				if (wrkTbl.TblGen || !string.IsNullOrEmpty(wrkTbl.TblSysGenUnits)) {
					Project.DB.SetTableSeq(i);
					LoadTableVariables(wrkTbl);
					w += GenTableScript(wrkTbl, testrun);
					// In preview, the whole loop ends as soon as the running total w is positive.
					// This also skips field scripts for the remaining tables.
					if (testrun && w > 0) { // Preview
                        break; // Preview only one table
                    }
					if (!testrun && (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())) 
						return w; // Cancel
				}
				// Field scripts run only for tables with TblGen set, not for tables that have only
				// system units. Table and field are both made current before each GenFieldScript
				// call.
				if (wrkTbl.TblGen) { // TblGen not true if TblType is not TABLE or VIEW
					for (int j = 1; j <= wrkTbl.FieldCount; j++) {
						AGPField wrkFld = wrkTbl.FieldSeq(j);
						if (wrkFld.FldGenerate) {
							Project.DB.SetTableSeq(i);
							wrkTbl.SetFieldSeq(j);
							w += GenFieldScript(wrkFld, testrun);
							if (!testrun && (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())) {
								return w; // Cancel
							}
						}
					}
				}
			}

			// If no error from the main project, process other scripts
			if (processProject) {
				// Misc files run first, then every script of type other, simple or system. Each
				// stage is followed by the same cancel check, which applies only in a real run.
				w += GenMisc(testrun);
				if (!testrun && (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())) {
					return w; // Cancel
				}
				w += GenOtherScript(testrun, "other,simple,system", true);
				if (!testrun && (!string.IsNullOrEmpty(Project.ProjErr) || AGPVars.STATUS.StatusIsCancelled())) {
					return w; // Cancel
				}
			}
			return w;
		}

		// Check and create unique table variable
		private void CheckTblVar(bool CheckCtrl = false) {
			// Names already taken are collected here. Comparisons use CurrentCulture, so they are
			// case-sensitive.
			List<string> TblVars = new List<string>();
			List<string> FldVars = new List<string>();
			string wrkvar = string.Empty;
			StringComparison sc = StringComparison.CurrentCulture;
			// Only loaded tables are considered, with TblGen tables ordered first. Because OrderBy
			// is stable, generated tables keep their names and clashes are resolved on the others.
			List<AGPTable> Tbls = Project.DB._Tables.FindAll(x => x.TblLoaded).OrderBy(y => y.TblGen ? 0 : 1).ToList();

			// Append underscore to existing TblVar
			int j = 0;
			string sTblVar = string.Empty;
			foreach (var Tbl in Tbls) {
				j = 0;
				sTblVar = Tbl.TblVar;
				// Underscores are prefixed until the name is free. Example: a second "orders"
				// becomes "_orders", and a third becomes "__orders".
				while (TblVars.Exists(v => v.Equals(sTblVar, sc))) {
					j += 1;
					sTblVar = "_" + sTblVar;
				}
				if (sTblVar != Tbl.TblVar) Tbl.TblVar = sTblVar;
				TblVars.Add(sTblVar);
			}

			// This extra pass covers every TblGen table whose variable contains an underscore.
			// Such a name must not equal another table's variable followed by "_" and the ID of a
			// table or report control whose CtrlTagExt is empty.
			if (CheckCtrl) {
				// Check TblVar_CtrlID (for table control only)
				Tbls = Project.DB._Tables.FindAll(x => x.TblGen && x.TblVar.Contains("_")).ToList();
				List<string> TblCtrls = new List<string>();
				foreach (AGPControl ctl in Project.Controls) {
					if ((ctl.CtrlType == "table" || ctl.CtrlType == "report") && ctl.CtrlTagExt == "")
						TblCtrls.Add(ctl.CtrlID);
				}
				foreach (var Tbl in Tbls) {
					sTblVar = Tbl.TblVar;
					string TblVar1 = TblVars.Find(v => v.Equals(sTblVar, sc));
					// The table's own name is removed first so it cannot match itself. It is added
					// back, possibly renamed, after the loop.
					if (!string.IsNullOrEmpty(TblVar1)) TblVars.Remove(TblVar1);
					bool b = false;
					j = 1;
					// Repeats until no pair matches. Example: with "orders" taken and a control
					// "list", the name "orders_list" becomes "_orders_list" and is checked again.
					while (!b) {
						bool a = false;
						foreach (string s in TblCtrls) {
							foreach (string t in TblVars) {
								if (sTblVar.Equals(t + "_" + s, sc)) {
									sTblVar = "_" + sTblVar;
									j += 1;
									a = true;
									break; // Exit t loop
								}
							}
							if (a) {
								break; // Exit s loop
							}
						}
						if (!a) // Tbl OK
							b = true;
					}
					if (sTblVar != Tbl.TblVar) Tbl.TblVar = sTblVar;
					TblVars.Add(sTblVar);
				}
			}

			// Append underscore to existing FldParm
			foreach (var Tbl in Project.DB._Tables) {
				// Field names are checked per table, only for loaded tables being generated or
				// having system units. A field whose FldParm repeats an earlier one gets FldVar
				// "x_" plus the underscored name; for example, a second "id" gets "x__id". Unique
				// fields keep their FldVar, and the unmodified FldParm is what gets recorded.
				if (Tbl.TblLoaded && (Tbl.TblGen || !string.IsNullOrEmpty(Tbl.TblSysGenUnits))) {
					j = 0;
					FldVars.Clear();
					foreach (var Fld in Tbl._Fields) {
						string fldname = Fld.FldParm;
						wrkvar = fldname;
						while (FldVars.Exists(v => v.Equals(wrkvar, sc))) {
							j += 1;
							fldname = "_" + fldname;
                            wrkvar = fldname;
						}
						if (fldname != Fld.FldParm) Fld.FldVar = "x_" + fldname; // x prefix is safer
						wrkvar = Fld.FldParm;
						FldVars.Add(wrkvar);
					}
				}
			}
		}

		/// <summary>
		/// Returns a comma list with id added once and empty entries removed. Example: "a,,b" with
		/// "c" gives "a,b,c"; "a,b" with "a" gives "a,b"; "" with "x" gives "x".
		/// </summary>
		private string AddSysGenUnits(string units, string id) {
			List<string> unitslist = units.Split(',').ToList(); 
			if (!unitslist.Contains(id))
				unitslist.Add(id);
			unitslist = unitslist.Where(s => !String.IsNullOrEmpty(s)).Distinct().ToList();
			return String.Join(",", unitslist);
		}

		// Check Table unit 
		private bool GenTableUnit(AGPTable Tbl, string sId, string sType, string sCond) {
			// Starts from TblGen. A match of sId in TblSysGenUnits turns it on even when TblGen is
			// false.
			bool OK = Tbl.TblGen;
			if (!string.IsNullOrEmpty(Tbl.TblSysGenUnits)) {
				string[] sSysGenUnits = Tbl.TblSysGenUnits.Split(',');
				foreach (var s in sSysGenUnits) {
					if (s == sId) { // Gen unit 
						OK = true;
						break;
					}
				}
			}
			// The unit type must then fit the table type. "table" accepts TABLE, VIEW, CUSTOMVIEW
			// and LINKTABLE; "report" accepts only REPORT.
			if (OK) {
				if (sType == "table" && 
					(Tbl.TblType == "TABLE" || Tbl.TblType == "VIEW" || Tbl.TblType == "CUSTOMVIEW" || Tbl.TblType == "LINKTABLE"))
					OK = true;
                else if (sType == "report" && Tbl.TblType == "REPORT")
                    OK = true;
                else
					OK = false;
			}
			// The table is made current because CheckCond reads table and field properties from
			// Project.DB.CurrentTableItem.
			if (OK) {
				Project.DB.SetTableItem(Tbl.TblName);
				OK = CheckCond(sCond);
			}
			return OK;
		}

		// Generate common definitions
		private int GenDB(AGPDatabase_base DBObj, bool testrun) {
			// DBPath is the database's folder relative to the app root. An empty value sends the
			// copy to Project.Destination instead.
			string srcFile = string.IsNullOrEmpty(DBObj.DBPath) ? string.Empty : DBObj.DBPath;
			string destPath = string.Empty;
			string wrk = Project.AppRootFolder.Trim();

			// Create upload folder
			string uploadPath = string.IsNullOrEmpty(Project.UploadPath) ? string.Empty : Project.UploadPath;
			// A leading "~" and one following slash are stripped, so "~/uploads" becomes "uploads"
			// under the app root. Upload paths that are URLs or UNC shares are not created.
			if (uploadPath.Length >= 1 && uploadPath.Substring(0, 1) == "~") {
				uploadPath = uploadPath.Substring(1);
				if (uploadPath.Length >= 1 && (uploadPath.Substring(0, 1) == "/" || uploadPath.Substring(0, 1) == "\\"))
					uploadPath = uploadPath.Substring(1);
			}
			if (!string.IsNullOrEmpty(uploadPath) && !uploadPath.Contains("://") && !uploadPath.StartsWith("\\\\")) {
				destPath = common.CombinePath(wrk, uploadPath);
				common.ForceFolder(destPath);
			}

			// Create audit trail folder
			string auditPath = string.IsNullOrEmpty(Project.AuditTrailPath) ? string.Empty : Project.AuditTrailPath.Trim();
			// Uses the same "~" stripping as the upload path, but without the URL or UNC
			// exclusion.
			if (auditPath.Length >= 1 && auditPath.Substring(0, 1) == "~") {
				auditPath = auditPath.Substring(1);
				if (auditPath.Length >= 1 && (auditPath.Substring(0, 1) == "/" || auditPath.Substring(0, 1) == "\\"))
					auditPath = auditPath.Substring(1);
			}
			if (!string.IsNullOrEmpty(auditPath)) {
				destPath = common.CombinePath(wrk, auditPath);
				common.ForceFolder(destPath);
			}

			// Copy database
			string DBPhyPath = string.Empty;
			// destPath defaults to the app root and is replaced by Project.Destination when there
			// is no DBPath.
			destPath = wrk;
			string fullDBPath = string.Empty;
			if (string.IsNullOrEmpty(srcFile)) {
				destPath = Project.Destination;
			}
			else {
				if (srcFile.Length >= 1 && srcFile.Substring(0, 1) == "~") {
					srcFile = srcFile.Substring(1);
					if (srcFile.Length >= 1 && (srcFile.Substring(0, 1) == "/" || srcFile.Substring(0, 1) == "\\"))
						srcFile = srcFile.Substring(1);
				}
			}
			// Access and SQLite supply the physical file directly. Other types yield a path only
			// when the connection string has both AttachDbFilename and "\SQLExpress".
			if (DBObj.DBType?.ToUpperInvariant() == "ACCESS" || DBObj.DBType?.ToUpperInvariant() == "SQLITE") {
				DBPhyPath = DBObj.DBPhyPath;
			}
			else {
				if (!string.IsNullOrEmpty(DBObj.DBConnstr)) {
					int i = DBObj.DBConnstr.IndexOf("AttachDbFilename", StringComparison.InvariantCultureIgnoreCase);
					int j = DBObj.DBConnstr.IndexOf("\\SQLExpress", StringComparison.InvariantCultureIgnoreCase);
					if (i >= 0 && j >= 0) {
						// The value is taken from the first '=' after AttachDbFilename up to the
						// next ';' or the end of the string. Example:
						// "AttachDbFilename=C:\data\app.mdf;" yields "C:\data\app.mdf".
						j = DBObj.DBConnstr.IndexOf("=", i);
						int k = DBObj.DBConnstr.IndexOf(";", i);
						if (j >= 0) {
							if (k >= 0)
								DBPhyPath = DBObj.DBConnstr.Substring(j + 1, k - j - 1);
							else
								DBPhyPath = DBObj.DBConnstr.Substring(j + 1);
						}
					}
				}
			}
			string fileName = common.GetFileName(DBPhyPath);
			if (!string.IsNullOrEmpty(srcFile)) {
				destPath = common.CombinePath(destPath, srcFile);
			}
            // The target is destPath, plus the relative DBPath when one is set, plus the database
            // file name.
            fullDBPath = common.CombinePath(destPath, fileName);
			if (File.Exists(DBPhyPath)) {
				// Nothing is copied unless the physical file exists and DBPath is neither a UNC
				// path nor contains ':'.
				if (!srcFile.StartsWith("\\\\") && srcFile.IndexOf(":")  < 0) { // Skip network folder or full path in d: format
					bool bDestDBFolderNotExist = false;
					bool bCopyDBFile = false;
					if (!string.IsNullOrEmpty(destPath) && !Directory.Exists(destPath)) {
						int iAsk = 0;
						// ShowStatus3 returns 0 for the first button, "Yes".
						iAsk = AGPVars.STATUS.ShowStatus3("Folder does not exist", 
							"Destination folder '" + destPath + "' for database '" + fileName + "' does not exist.\r\n\r\nDo you want to create it?", 
							"Yes,No");
						if (iAsk == 0) { // Yes
							common.ForceFolder(destPath);
						}
						else { // No
							AGPVars.STATUS.SendMessage("Database Folder " + destPath + " not created. Database will not be copied. Make sure you set up the correct database path for the " + AGPVars.ProjectType + " scripts to work correctly.", true);
							bDestDBFolderNotExist = true;
						}
					}
					// Copy database file
					if (!string.IsNullOrEmpty(destPath) && Directory.Exists(destPath)) {
						// Copying is considered only when source and target resolve to different
						// full paths. Preview registers the key "@" plus the lowercased DBID, or
						// "@db" when there is none.
						if (Path.GetFullPath(DBPhyPath) != Path.GetFullPath(fullDBPath)) {
							string db_nm = DBObj.DBID;
							if (string.IsNullOrEmpty(db_nm))
								db_nm = "db";
							db_nm = "@" + db_nm.ToLowerInvariant();
							if (testrun) {
								Project.ControlList.Add(db_nm, fileName, true, "Copy database");
                                Project.ControlList.Item(db_nm).ItemHasHeaderFooter = false;
							}
							else {
								// bCopyDBFile starts false, so a real run copies only when the
								// preview registered the item and it is still marked ItemGen.
								if (Project.ControlList.ItemExist(db_nm))
									bCopyDBFile = Project.ControlList.Item(db_nm).ItemGen;
								if (bCopyDBFile) {
									UpdateProgress();
								}
							}
						}
					}
					try {
                        if (bCopyDBFile && !bDestDBFolderNotExist && !testrun) {
                            File.Copy(DBPhyPath, fullDBPath, true);

							// Check log file or LDF file (for mdf only)
							if (DBPhyPath.EndsWith(".mdf")) {
								DBPhyPath = DBPhyPath.Substring(0, DBPhyPath.Length - 4) + "_log.ldf";
								fullDBPath = fullDBPath.Substring(0, fullDBPath.Length - 4) + "_log.ldf";
								if (File.Exists(DBPhyPath))
                                    File.Copy(DBPhyPath, fullDBPath, true);
							}
						}    
					}
					catch (Exception ex) {
						string fileName2 = common.GetFileName(fullDBPath);
						// A failed copy sets ProjErr and returns 1. GenerateScript adds that 1 to
						// its total and then stops the real run on the error check.
						Project.ProjErr = "Failed to copy file '" + fileName2 + "'. Error: " + ex.Message + ".";
						return 1;
					}
				}
			}
			// Preview and every path that copies without error return 0.
			return 0;
		}

		/// <summary>
		/// Clears the stored overwrite-all answer and sets the default page extension and page to
		/// PHP.
		/// </summary>
		private void LoadProjectVariables() {
			// Global variables
			AGPVars.p_sOverwriteAll = string.Empty;

			// Page variables
			sDefaultExt = "php";
			sDefaultPage = "index.php";
		}

		// Check condition(s)
		private bool CheckCond(string str, XmlNode node = null) {
			// str is a comma list of conditions that must all hold. Each condition has the form
			// object/property/operator/values, and values separated by '|' count as alternatives.
			// Example: "table/TblType/eq/TABLE|VIEW". An empty string, or any exception, yields
			// true.
			try {
				if (string.IsNullOrEmpty(str)) return true;
				bool ret = true;
				string[] conds = str.Split(',');
				foreach (string sCond in conds) {
					string str2 = sCond.Trim();
					bool bFunc = false;
					// With the "function/" prefix, the first part names a public static method on
					// the condition type. That method is called with no arguments, and fromProp is
					// used as the type name for converting the result.
					if (str2.Length > 9 && str2.Substring(0, 9).ToLowerInvariant() == "function/") {
						str2 = str2.Substring(9).Trim();
						bFunc = true;
					}
					string[] fields = str2.Split('/');
					ret = false;
					// A condition with fewer than four parts counts as met.
					if (fields.Length >= 4) {
						string fromObj = fields[0];
						string fromProp = fields[1];
						string compare = fields[2];
						string to = fields[3];
						object oFrom = null;
						string sType = "String";
						object oTo = null;
						string[] toArray = to.Split('|');
						ret = false;
						if (bFunc) { // Call function
							Type calledType = typeof(condition);
							MethodInfo MI = calledType.GetMethod(fromObj);
							if (MI != null)
								oFrom = common.cData(MI.Invoke(null, null), fromProp);
						}
						else {
							PropertyInfo p1 = null;
							// "proj" tries a real property first and falls back to
							// Project.Properties by Id. "table" reads the XML node's attribute
							// when a node is given. An unknown object name counts as met. A
							// missing property leaves oFrom null, and null is what gets compared.
							switch (fromObj.ToLowerInvariant()) {
								case "ctrl":
									p1 = Project.CurrentControl().GetType().GetProperty(fromProp);
									if (p1 != null) {
										oFrom = p1.GetValue(Project.CurrentControl(), null);
										sType = common.getTypeName(p1.PropertyType.FullName);
									}
									break;
								case "proj":
									p1 = Project.GetType().GetProperty(fromProp);
									if (p1 != null) {
										oFrom = p1.GetValue(Project, null);
										sType = common.getTypeName(p1.PropertyType.FullName);
									} else {
										AGPProject.AGProperty prop = Project.Properties.Find(p => p.Id == fromProp);
										if (prop != null) {
											oFrom = prop.Value;
											sType = prop.Type;
											oFrom = common.cData(oFrom, sType);
										}
									}
									break;
								case "db":
									p1 = Project.DB.GetType().GetProperty(fromProp);
									if (p1 != null) {
										oFrom = p1.GetValue(Project.DB, null);
										sType = common.getTypeName(p1.PropertyType.FullName);
									}
									break;
								case "table":
									if (node != null) {
										oFrom = common.GetNodeAtt(node, fromProp);
										sType = "String";
									} else {
										p1 = Project.DB.CurrentTableItem.GetType().GetProperty(fromProp);
										if (p1 != null) {
											oFrom = p1.GetValue(Project.DB.CurrentTableItem, null);
											sType = common.getTypeName(p1.PropertyType.FullName);
										}
									}
									break;
								case "field":
									p1 = Project.DB.CurrentTableItem.CurrentFieldItem.GetType().GetProperty(fromProp);
									if (p1 != null) {
										oFrom = p1.GetValue(Project.DB.CurrentTableItem.CurrentFieldItem, null);
										sType = common.getTypeName(p1.PropertyType.FullName);
									}
									break;
								default:
									ret = true;
									break;
							}
						}
						// Each candidate value is converted before comparing: ctrl values are only
						// unquoted, while the rest are converted to the source's type.
						if (!ret) {
							foreach (string v in toArray) {
								if (ret) break;
								if (bFunc) {
									oTo = common.cData(v, fromProp); // oFrom must be string
								}
								else {
									switch (fromObj.ToLowerInvariant()) {
										case "ctrl":
											oTo = common.NoQuote(v);
											break;
										default:
											oTo = common.cData(v, sType);
											break;
									}
								}
								// eq and ne compare strings. gt, ge, lt and le compare with
								// Convert.ToInt32, so non-numeric text throws and the catch
								// returns true. in and ni test whether oTo is a substring of
								// oFrom. An unknown operator counts as met.
								switch (compare.ToLowerInvariant()) {
									case "eq":
										if (Convert.ToString(oFrom) == Convert.ToString(oTo))
											ret = true;
										break;
									case "ne":
										if (Convert.ToString(oFrom) != Convert.ToString(oTo))
											ret = true;
										break;
									case "gt":
										if (Convert.ToInt32(oFrom) > Convert.ToInt32(oTo))
											ret = true;
										break;
									case "ge":
										if (Convert.ToInt32(oFrom) >= Convert.ToInt32(oTo))
											ret = true;
										break;
									case "lt":
										if (Convert.ToInt32(oFrom) < Convert.ToInt32(oTo))
											ret = true;
										break;
									case "le":
										if (Convert.ToInt32(oFrom) <= Convert.ToInt32(oTo))
											ret = true;
										break;
									case "in":
										if (Convert.ToString(oFrom).IndexOf(Convert.ToString(oTo)) >= 0)
											ret = true;
										break;
									case "ni":
										if (Convert.ToString(oFrom).IndexOf(Convert.ToString(oTo)) < 0)
											ret = true;
										break;
									default:
										ret = true;
										break;
								}
							}
						}
					}
					else {
						ret = true;
					}
					// The first failing condition ends the loop, and false is returned.
					if (!ret) break;
				}
				return ret;
			}
			catch {
				return true;
			}
		}

		// Create Output folders from properties
		private void CreateOutputFolders() {
			// Controls are scanned by 1-based index. Folder controls with an output folder other
			// than "_security", and with no "{" in their JSON, are passed to OutDSN with no file
			// name and testrun false.
			for (int i = 1; i <= Project.ControlCount; i++) {
				AGPControl pAGPControl = Project.ControlItem(i);
				if (pAGPControl.CtrlType.ToLowerInvariant() == "folder" && !string.IsNullOrEmpty(pAGPControl.CtrlOFolder) &&
					pAGPControl.CtrlOFolder != "_security") {
					if (!pAGPControl.CtrlOFolderJson.Contains("{"))
						OutDSN(pAGPControl.CtrlOFolder, string.Empty, false);
				}
			}
		}

		// Get folder path by id
		private string GetFolder(string Id, string Folder) {
			// With an Id, the folder is joined with '/' unless it already ends in a separator;
			// e.g. "js" and "lib" give "js/lib". An unknown Id gives an empty folder, so the
			// result is "/lib".
			string path = string.Empty;
			if (!string.IsNullOrEmpty(Id)) {
				path = GetFolderByID(Id);
				if (Folder != string.Empty) {
					if (!path.EndsWith("\\") && !path.EndsWith("/"))
						path += "/";
					path += Folder;
				}
			}
			else {
				path = Folder;
			}
			return path;
		}

		/// <summary>
		/// Returns the output folder of the first folder control whose ID matches
		/// case-insensitively, or an empty string if none does.
		/// </summary>
		private string GetFolderByID(string Id) {
			for (int i = 1; i <= Project.ControlCount; i++) {
				AGPControl pAGPControl = Project.ControlItem(i);
				if (pAGPControl.CtrlType.ToLowerInvariant() == "folder" && pAGPControl.CtrlID.ToLowerInvariant() == Id.ToLowerInvariant()) {
					return pAGPControl.CtrlOFolder;
				}
			}
			return string.Empty;
		}

		// Generate config, css, logo, favicon and language files
		private int GenMisc(bool testrun) {
			// Each item follows one pattern. Preview registers it under an "@" key in ControlList
			// and counts it. A real run acts when the key is absent or its ItemGen is true; the
			// default here is true, unlike GenDB.
			int w = 0;
			string wrkFile = string.Empty;
			string destFile = "";
			// Create config file
			destFile = Project.ProjID + ".xml";
			if (testrun) {
				Project.ControlList.Add("@config", destFile, true, "Create project config file");
                Project.ControlList.Item("@config").ItemHasHeaderFooter = false;
				w++;
			}
			else {
				bool bCreateConfig = true;
				if (Project.ControlList.ItemExist("@config"))
					bCreateConfig = Project.ControlList.Item("@config").ItemGen;
				if (bCreateConfig) {
					// The config goes under the app root in ProjVar plus the "_security" folder,
					// next to a blank index.php. w is set to 1 rather than incremented, and the
					// log is written whether or not creation succeeded.
					string wrk = Project.AppRootFolder.Trim();
					string folder = Project.ProjVar + GetFolderByID("_security");
					wrk = common.CombinePath(wrk, folder);  
					common.ForceFolder(wrk);
					SaveDataToFile(common.CombinePath(wrk, "index.php"), "<?php // blank page ?>", false);
					AGPVars.STATUS.SendMessage("Creating project config file " + destFile + "...\r\n", false);
					if (CreateConfigFile(common.CombinePath(wrk, destFile)))
						w = 1;
					WriteGenLog(common.CombinePath(wrk, destFile));
					UpdateProgress();
				}
			}
			// The CSS file is copied into the "_css" folder only when the destination returned by
			// OutDSN differs from the source path.
			if (!string.IsNullOrEmpty(Project.CSS)) {
				string fileName = common.GetFileName(Project.CSS);
				string fldUID = GetFolderByID("_css");
				destFile = OutDSN(fldUID, fileName, testrun);
				if (Project.CSS != destFile) {
					if (testrun) {
						Project.ControlList.Add("@cssfile", destFile, true, "Copy user CSS");
                        Project.ControlList.Item("@cssfile").ItemHasHeaderFooter = false;
						w++;
					}
					else {
						bool bCopyCSSFile = true;
						if (Project.ControlList.ItemExist("@cssfile"))
							bCopyCSSFile = Project.ControlList.Item("@cssfile").ItemGen;
						if (bCopyCSSFile && File.Exists(Project.CSS)) {
							AGPVars.STATUS.SendMessage("Copying css " + fileName + "...\r\n", false);
							File.Copy(Project.CSS, destFile, true);
							WriteGenLog(destFile);
							UpdateProgress();
						}
					}
				}
			}
			wrkFile = Project.HeaderLogo;
			if (!string.IsNullOrEmpty(wrkFile) && File.Exists(wrkFile)) {
				destFile = common.GetFileName(wrkFile);
				// Preview registers the logo by its file name only. The destination in the
				// "_images" folder is worked out only in a real run.
				if (testrun) {
					Project.ControlList.Add("@logo", destFile, true, "Copy logo");
                    Project.ControlList.Item("@logo").ItemHasHeaderFooter = false;
					w++;
				}
				else {
					string fldUID = GetFolderByID("_images");
					string destfile = OutDSN(fldUID, destFile, testrun);
					bool bCopyHeaderLogo = true;
					if (Project.ControlList.ItemExist("@logo"))
						bCopyHeaderLogo = Project.ControlList.Item("@logo").ItemGen;
					if (bCopyHeaderLogo) {
						AGPVars.STATUS.SendMessage("Copying logo...\r\n", false);
						File.Copy(wrkFile, destfile, true);
						UpdateProgress();
					}
				}
			}
			wrkFile = Project.FavIcon;
			if (!string.IsNullOrEmpty(wrkFile)) {
				string fldUID = string.Empty;
				// The favicon goes through CopyFileToDest with an empty folder ID, and that method
				// handles both preview and real runs.
				if (CopyFileToDest("@favicon", "Copying favicon...", "Copy favicon", wrkFile, fldUID, testrun)) w++;
			}
			// Create language file
			AGPVars.LanguageFolder = common.LoadRegDefault("LanguageFolder");
			string slangfiles = string.Empty;
			if (Project.MultiLanguage)
				slangfiles = Project.LanguageFiles;
			else
				slangfiles = Project.DefaultLanguageFile;
			if (!string.IsNullOrEmpty(slangfiles)) {
				string[] langfiles = slangfiles.Split(',');
				string fldUID = GetFolderByID("_language");
				// langfileids runs parallel to langfiles, with the same index giving a file and
				// its ID.
				string[] langfileids = slangfiles.Split(',');
				for (int i = 0; i < langfileids.Length; i++) {
					langfileids[i] = Project.Language.GetFileId(langfileids[i]);
				}
				for (int i = 0; i < langfiles.Length; i++) {
					string slangfile = langfiles[i];
					string slangfileid = langfileids[i];
					// Create language file
					wrkFile = AGPVars.doublequote(slangfile, 0);
					string langFile = wrkFile;
					// Each language file is built from the registry's language folder under the
					// key "@lang_" plus its name. Its locale is then copied by file ID.
					if (CreateLangFile("@lang_" + langFile, "Creating language file " + langFile + "...", "Create language file", 
						AGPVars.LanguageFolder + "\\" + wrkFile, fldUID, langFile, testrun, Project.MultiLanguage, false)) w++;
					if (CopyLocaleFile(slangfileid, testrun)) w++;
				}
				// The extra "en" copy runs only when no listed file ID equals "en" exactly.
				if (!langfileids.Contains("en")) { // en is always required
					if (CopyLocaleFile("en", testrun)) w++;
				}
			}
			return w;
		}
	}
}
