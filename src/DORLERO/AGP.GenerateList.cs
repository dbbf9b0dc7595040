/*
 * Prepares and runs template-based generation for a project. It repairs field settings that point
 * at missing lookup or same-table fields, records each repair in SyncList and writes that list to
 * a timestamped report file. It finds or unzips a template folder, then builds the project and
 * per-table lists of controls to generate, restoring and saving each item's generate and
 * skip-header/footer flags as comma-separated "id=state" strings. It derives output file names
 * from control settings and the project naming options. For each control, MergePhase turns
 * template text into a JavaScript module through the shared buffers objContent and objScript,
 * which it resets before CreateScript appends to them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace DORLERO
{
    /// <summary>
    /// AGP object class
    /// </summary>
    public partial class AGP
    {

        // Sync lookup table
		private void SyncLookup()
		{
			// With no recorded sync changes nothing is checked and the status window is never
			// opened.
			if (SyncList.Count == 0) // No changes
				return;
			string s = "Checking and Updating Lookup Table Settings";
			AGPVars.STATUS.ShowStatus2(this.lhWnd, s);
			AGPVars.STATUS.DispStatus("Please wait...");
			// Only tables whose definitions are loaded are checked; the others keep their settings
			// untouched.
			foreach (AGPTable tbl in Project.DB._Tables) {
				if (tbl.TblLoaded) {
					foreach (AGPField fld in tbl._Fields) {
						if (!String.IsNullOrEmpty(fld.FldTagLnkTbl)) {
							AGPTable tbl2 = Project.DB.TableItem(fld.FldTagLnkTbl);
							// A missing lookup table, link field or display field makes the whole
							// lookup unusable, so it is cleared and the field falls back to a
							// plain text input with a "Values" select type.
							if (tbl2 == null || !tbl2.FieldExist(fld.FldTagLnkFld) || !tbl2.FieldExist(fld.FldTagLnkDisplay)) {
								AddSyncItem("C", "Field", tbl.TblName, fld.FldName, "Clear lookup table " + fld.FldTagLnkTbl);
								fld.FldTagLnkTbl = String.Empty;
								fld.FldTagLnkFld = String.Empty;
								fld.FldTagLnkDisplay = String.Empty;
								fld.FldSelectType = "Values";
								fld.FldHtmlTag = "TEXT";
							}
							// These optional lookup settings are checked one by one. When tbl2 is
							// null, every one that is set is also cleared and logged as its own
							// change.
							if (!String.IsNullOrEmpty(fld.FldTagLnkDisp2) && (tbl2 == null || !tbl2.FieldExist(fld.FldTagLnkDisp2))) {
								AddSyncItem("C", "Field", tbl.TblName, fld.FldName, "Clear lookup table display field 2 " + fld.FldTagLnkDisp2);
								fld.FldTagLnkDisp2 = String.Empty;
							}
							if (!String.IsNullOrEmpty(fld.FldTagLnkOrderBy) && (tbl2 == null || !tbl2.FieldExist(fld.FldTagLnkOrderBy))) {
								AddSyncItem("C", "Field", tbl.TblName, fld.FldName, "Clear lookup table order by field " + fld.FldTagLnkOrderBy);
								fld.FldTagLnkOrderBy = String.Empty;
							}
							if (!String.IsNullOrEmpty(fld.FldSelectFilterFld) && (tbl2 == null || !tbl2.FieldExist(fld.FldSelectFilterFld))) {
								AddSyncItem("C", "Field", tbl.TblName, fld.FldName, "Clear lookup table filter field " + fld.FldSelectFilterFld);
								fld.FldSelectFilterFld = String.Empty;
							}
						}
						// Each name is read by reflection from the field object and checked
						// against the field's own table (tbl), not the lookup table. A name the
						// field type lacks gives a null PropertyInfo and is skipped.
						string[] arFlds = {"FileNameFld", "FileTypeFld", "FileSizeFld", "ImageWidthFld",
							"ImageHeightFld", "FldHrefFld", "FldTooltipFld"};
						foreach (string s2 in arFlds) {
							PropertyInfo pi = fld.GetType().GetProperty(s2);
							if (pi != null) {
								// Convert.ToString turns a null property value into an empty
								// string, so unset properties are skipped by the next check.
								string s3 = System.Convert.ToString(pi.GetValue(fld, null));
								if (!String.IsNullOrEmpty(s3)) {
									if (tbl.FieldExist(s3) == false) {
										AddSyncItem("C", "Field",
											tbl.TblName,
											fld.FldName,
											"Clear " + s2 + " field");
										// The stale reference is blanked on the field object
										// itself, and the change has already been logged under the
										// owning table and field.
										pi.SetValue(fld, string.Empty, null);
									}
								}
							}
						}
					}
				}
			}
			// Closes the status window opened at the start; the early return above never opens it.
			AGPVars.STATUS.CloseStatus(); // Close status window
		}

		// Write sync log
		private void WriteSyncLog()
		{
			DateTime now = DateTime.Now; // one moment for every part
			// Zero padding keeps every part at a fixed width, e.g. month 3 becomes "03", so the
			// string has the form yyyy-MM-dd HH:mm:ss.
			string s_datetime = now.Year + "-" +
				common.ZeroPad(now.Month, 2) + "-" +
				common.ZeroPad(now.Day, 2) + " " +
				common.ZeroPad(now.Hour, 2) + ":" +
				common.ZeroPad(now.Minute, 2) + ":" +
				common.ZeroPad(now.Second, 2);
			// The file name keeps only the digits of the timestamp, giving
			// ReportFolder\<ProjVar>_yyyyMMddHHmmss.log. Because the file is opened in Append
			// mode, two writes within the same second add to one file.
			string s_filename = AGPVars.ReportFolder + "\\" + Project.ProjVar + "_" + s_datetime.Replace("-", "").Replace(":", "").Replace(" ", "") + ".log";
			// Sorting by table and then by field groups each table's items together, so the header
			// block below is written once per table.
			List<AGSyncItem> list = this.SyncList.OrderBy(s => s.ItemTableName).ThenBy(s => s.ItemFieldName).ToList();
			// The three header lines are written even when the list is empty, so a log file is
			// always created.
			using (StreamWriter writer = new StreamWriter(File.Open(s_filename, FileMode.Append), Encoding.UTF8)) {
				string s;
				s = "# Software: " + AGPVars.ProductDispName;
				writer.WriteLine(s);
				s = "# Version: " + AGPVars.ProductFullMetaVersion;
				writer.WriteLine(s);
				s = "# Date: " + s_datetime;
				writer.WriteLine(s);
				string s_table = String.Empty;
				for (int i = 0; i < list.Count; i++) {
					AGSyncItem itm = list.ElementAt(i);
					string s_action = String.Empty;
					string s_id = String.Empty;
					// Each action code maps to a label exactly seven characters wide ("ADDED"
					// carries two trailing spaces), which keeps the columns aligned. An unknown
					// code prints as asterisks.
					switch (itm.ItemAction) {
						case "A":
							s_action = "ADDED  ";
							break;
						case "C":
							s_action = "CHANGED";
							break;
						case "D":
							s_action = "DELETED";
							break;
						default:
							s_action = "*******";
							break;
					}
					// Field items are shown as Table->Field; every other item type shows only its
					// table name.
					switch (itm.ItemType.ToLowerInvariant()) {
						case "field":
							s_id = itm.ItemTableName + "->" + itm.ItemFieldName;
							break;
						default:
							s_id = itm.ItemTableName;
							break;
					}
					s = s_action + " : (" + itm.ItemType + ") " + s_id;
					// Only changed items carry a message; added and deleted items are written
					// without one.
					if (itm.ItemAction == "C")
						s += " - " + itm.ItemMessage;
					// s_table starts empty, so an item with an empty table name as the first entry
					// gets no header block.
					if (s_table != itm.ItemTableName) {
						s_table = itm.ItemTableName;
						writer.WriteLine("");
						writer.WriteLine("#");
						writer.WriteLine("#" + s_table);
						writer.WriteLine("#");
					}
					writer.WriteLine(s);
				}
			}
			// Save log file to project
			if (this.SyncList.Count > 0) {
				Project.SyncLog = s_filename;
			} else {
				Project.SyncLog = string.Empty;
			}
		}

		/// <summary>
        /// Get template folder
        /// </summary>
        /// <param name="TemplateFile">File that contains the template</param>
        /// <param name="ItemName">Template name</param>
        /// <returns>Template folder</returns>
        private string GetTemplateFolder(string TemplateFile, string ItemName, bool IsExtension, bool Unzip, bool ForceUnzip, bool bUseGitSource)
        {
            // Returns an empty string when no template file is given or when any step throws. In
            // the second case the exception message is left in Project.ProjErr for the caller.
            string TemplateFolder = string.Empty;
            if (!String.IsNullOrEmpty(TemplateFile))
            {
                try
                {
                    string TemplateFileName = common.GetFileNameWithoutExtension(TemplateFile);
                    TemplateFolder = AddFolder(TemplateFileName, ItemName, IsExtension);
                    // For a git source the computed folder is returned as is, with no lookup of an
                    // extracted root and no extraction.
                    if (bUseGitSource) // Source from git
                    {
                        // Do nothing
                    }
                    else
                    {
                        if (Unzip)
                        {
                            bool bForceUnzip = ForceUnzip;
                            // Unless unzipping is forced, an already extracted template is reused
                            // when GetTemplateRoot finds its root. Only a folder without a root
                            // falls through to extraction.
                            if (!bForceUnzip)
                            {
                                string sTemplateFolder = common.GetTemplateRoot(TemplateFolder);
                                if (String.IsNullOrEmpty(sTemplateFolder))
                                    bForceUnzip = true;
                                else
                                    TemplateFolder = sTemplateFolder;
                            }
                            if (bForceUnzip)
                            {
                                // If the zip file is absent, the computed folder is returned
                                // without extracting anything.
                                if (File.Exists(TemplateFile))
                                {
                                    // Separators are normalised and a trailing backslash is
                                    // dropped before the folder is checked. The old folder is then
                                    // deleted recursively, so no stale files from an earlier
                                    // extraction survive.
                                    string dir = TemplateFolder.Replace("/", "\\");
                                    if (dir.Substring(dir.Length - 1) == "\\")
                                        dir = dir.Substring(0, dir.Length - 1);
                                    if (Directory.Exists(dir))
                                        Directory.Delete(dir, true);
                                    // The shared m_cUnzip instance is fully reconfigured on each
                                    // call, so earlier settings cannot leak into this extraction.
                                    m_cUnzip.ZipName = TemplateFile;
                                    m_cUnzip.RetainAttributes = true;
                                    m_cUnzip.RecreateDirs = true;
                                    m_cUnzip.OverwriteMode = 1;
                                    m_cUnzip.DestDir = TemplateFolder;
                                    m_cUnzip.Unzip();
                                    // After extraction the template root is looked up again; if
                                    // none is found, the computed folder is returned.
                                    string sTemplateFolder = common.GetTemplateRoot(TemplateFolder);
                                    if (!String.IsNullOrEmpty(sTemplateFolder))
                                        TemplateFolder = sTemplateFolder;
                                }
                            }
                        }
                    }
                    return TemplateFolder;
                }
                catch (Exception e)
                {
                    Project.ProjErr = e.Message;
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        // Get file count
        private int GetGenCount()
        {
            // Counts the outputs a run will produce. For each list item marked for generation,
            // every control with the same ID whose condition holds adds one, so two such controls
            // sharing an ID count twice.
            int genCnt = 0;
            // Control lists are 1-based: Item(i) runs from 1 to Count().
            for (int i = 1; i <= Project.ControlList.Count(); i++)
            {
                AGControlItem itm = Project.ControlList.Item(i);
                if (itm.ItemGen)
                {
                    foreach (AGPControl ctrl in Project.Controls)
                    {
                        if (ctrl.CtrlID == itm.ItemId && CheckCond(ctrl.CtrlCond)) // Match condition
                            genCnt += 1;
                    }
                }
            }
            foreach (AGPTable tbl in Project.DB._Tables)
            {
                // Makes tbl the database's current table before the condition checks for its items
                // run.
                Project.DB.SetTableItem(tbl);
                for (int i = 1; i <= tbl.ControlList.Count(); i++)
                {
                    AGControlItem itm = tbl.ControlList.Item(i);
                    if (itm.ItemGen)
                    {
                        foreach (AGPControl ctrl in Project.Controls)
                        {
                            if (ctrl.CtrlID == itm.ItemId && CheckCond(ctrl.CtrlCond)) // Match condition
                                genCnt += 1;
                        }
                    }
                }
            }
            return genCnt;
        }

        // Clear generation list
        private void ClearGenerateList()
        {
            // Empties the project list and every table's list, so a following BuildGenerateList
            // starts from nothing.
            Project.ControlList.Clear();
            foreach (AGPTable tbl in Project.DB._Tables)
            {
                tbl.ControlList.Clear();
            }
        }

        // Build generation list
        private void BuildGenerateList()
        {
            for (int j = 0; j < Project.Controls.Count; j++)
            {
                AGPControl ctrl = Project.Controls.ElementAt(j);
                // The control's extension name is appended in parentheses, e.g. remark "List page"
                // with extension "x" becomes "List page (x)". An empty remark gives just "(x)".
                string sRemark = ctrl.CtrlRemark;
                if (!String.IsNullOrEmpty(ctrl.CtrlExt))
                {
                    if (sRemark != string.Empty)
                        sRemark += " ";
                    sRemark += "(" + ctrl.CtrlExt + ")";
                }
                // Function, folder and field controls get no entry in any generation list here.
                if (ctrl.CtrlType.ToLowerInvariant() == "function" ||
                    ctrl.CtrlType.ToLowerInvariant() == "folder" ||
                    ctrl.CtrlType.ToLowerInvariant() == "field")
                { // field
                }
                else if (ctrl.CtrlType.ToLowerInvariant() == "table" ||
                    ctrl.CtrlType.ToLowerInvariant() == "report")
                { // table / report
                    // Tables are visited in sequence order 1..TableCount. Only tables marked for
                    // generation or carrying system generation units are considered.
                    for (int k = 1; k <= Project.DB.TableCount; k++)
                    {
                        AGPTable tbl = Project.DB.TableSeq(k);
                        if (tbl.TblGen || !String.IsNullOrEmpty(tbl.TblSysGenUnits))
                        {
                            bool bGen = true;
                            // GenTableUnit decides whether this table gets this control; the
                            // preceding true is always overwritten.
                            bGen = GenTableUnit(tbl, ctrl.CtrlID, ctrl.CtrlType, ctrl.CtrlCond);
                            // Custom PHP file
                            if (tbl.TblType == "REPORT" && tbl.TblReportType == "custom" &&
                                ctrl.CtrlID == "custom" && ctrl.CtrlTagExt == "class") {
								// A custom report served by the class control is generated only
								// when its table name has a .php extension. A name without an
								// extension gives null, which also fails this check.
								if (common.GetFileExtension(tbl.TblName)?.ToLowerInvariant() != "php")
                                    bGen = false;
                            }
                            if (bGen)
                            {
                                // The list key includes the tag extension, so the same control ID
                                // with different tag extensions yields separate entries.
                                string c = this.CtrlItemId(ctrl);
                                // Items are added with generation switched on; MergeControlList
                                // later restores any saved state.
                                tbl.ControlList.Add(c,
                                    GetFileNameByCtrl(ctrl, tbl.TblVar),
                                    true,
                                    sRemark);
                                // Add custom control
                                if (tbl.ControlList.ItemExist(c)) {
									// A custom control has a header/footer only when the table
									// includes files and its name ends in ".php". Every other
									// control copies its own header/footer setting.
									if (ctrl.CtrlID == "custom") {
										tbl.ControlList.Item(c).ItemHasHeaderFooter = 
											tbl.IncludeFiles && tbl.TblName.ToLowerInvariant().EndsWith(".php"); // Must have header/footer
									} else {
										tbl.ControlList.Item(c).ItemHasHeaderFooter = ctrl.CtrlHasHeaderFooter;
									}
                                }
                            }
                        }
                    }
                }
                else if (ctrl.CtrlType.ToLowerInvariant() == "chart") { // chart category
                    // ignore
                }
                else {
                    // All remaining control types are project-level and are added only when their
                    // condition holds.
                    if (CheckCond(ctrl.CtrlCond)) {
                        string fc = this.CtrlItemId(ctrl);
                        string fn = GetFileNameByCtrl(ctrl);
                        // A wildcard output name stands for a whole folder. It is replaced by the
                        // input folder, or by the control ID when that is empty, with one trailing
                        // slash trimmed, e.g. "js/" becomes "js".
                        if (fn == "*" || fn == "*.*") {
							if (!String.IsNullOrEmpty(ctrl.CtrlIFolder))
								fn = ctrl.CtrlIFolder;
							else
								fn = ctrl.CtrlID;
							if (fn.EndsWith("/") || fn.EndsWith("\\"))
								fn = fn.Substring(0, fn.Length - 1);
                        }
                        // An empty file name adds no entry, so such a control is not generated.
                        if (!String.IsNullOrEmpty(fn)) {
                            Project.ControlList.Add(fc,
                                fn,
                                true,
                                sRemark);
                            Project.ControlList.Item(fc).ItemHasHeaderFooter = ctrl.CtrlHasHeaderFooter;
                        }
                    }
                }
            }
            // Merging runs after all entries exist, so saved selections override the default
            // generate flag set above.
            AGPVars.STATUS.DispStatus("Merging generation list...");
            MergeControlList();
        }

        // Control item ID
        private string CtrlItemId(AGPControl Ctrl) {
            // Example: ID "custom" with tag extension "class" gives "custom|class"; without a tag
            // extension the ID is used alone.
            string c = Ctrl.CtrlID;
            if (!String.IsNullOrEmpty(Ctrl.CtrlTagExt)) // Add custom control
                c += "|" + Ctrl.CtrlTagExt;
            return c;
        }

        // Merge control list
        private void MergeControlList()
        {
            // OtherGenList holds "id=state" entries separated by commas, as written by
            // SaveControlList. Only the whole string is trimmed, so a space after a comma stays
            // part of the next entry and stops it from matching.
            string s = Project.OtherGenList;
            if (!String.IsNullOrEmpty(s)) {
                s = s.Trim(); 
                string[] ss = s.Split(new Char[]{','});
                for (int i = 1; i <= Project.ControlList.Count(); i++) {
                    AGControlItem itm = Project.ControlList.Item(i);
                    MergeControlItem(ref itm, ss);
                }
            }
            // Each table's saved list is applied only to that table's own control list.
            for (int i = 1; i <= Project.DB.TableCount; i++) {
                AGPTable tbl = Project.DB.TableSeq(i);
                s = tbl.TblGenList;
                if (!String.IsNullOrEmpty(s)) {
                    s = s.Trim(); 
                    string[] ss = s.Split(new Char[]{','});
                    for (int j = 1; j <= tbl.ControlList.Count(); j++) {
                        AGControlItem itm = tbl.ControlList.Item(j);
                        MergeControlItem(ref itm, ss);
                    }
                }
            }
        }

        // Save Control list
        private void SaveControlList()
        {
            // Writes each item as "id=state", where bit 1 means generate and bit 2 means skip
            // header/footer. An item with both set is stored as "3", e.g. "list=1,view=3".
            string sControlList = string.Empty;
            for (int i = 1; i <= Project.ControlList.Count(); i++) {
                AGControlItem itm = Project.ControlList.Item(i);
                if (sControlList != string.Empty)
                    sControlList += ",";
                sControlList += itm.ItemId + "=";
                int iState = 0;
                if (itm.ItemGen) // Gen
                    iState |= 1;
                if (itm.ItemSkipHeaderFooter) // Skip header/footer
                    iState |= 2;
                sControlList += iState.ToString();
            }
            // The property is assigned only when the text really differs, so an unchanged list
            // leaves it untouched.
            if (Project.OtherGenList != sControlList)
                Project.OtherGenList = sControlList;
            for (int i = 1; i <= Project.DB.TableCount; i++) {
                AGPTable tbl = Project.DB.TableSeq(i);
                // Tables that are not generated keep their earlier saved list rather than having
                // it overwritten with an empty one.
                if (tbl.TblGen || !String.IsNullOrEmpty(tbl.TblSysGenUnits)) {
                    sControlList = string.Empty;
                    for (int j = 1; j <= tbl.ControlList.Count(); j++) {
                        AGControlItem itm = tbl.ControlList.Item(j);
                        if (sControlList != string.Empty)
                            sControlList += ",";
                        sControlList += itm.ItemId + "=";
                        int iState = 0;
                        if (itm.ItemGen) // Gen
                            iState |= 1;
                        if (itm.ItemSkipHeaderFooter) // Skip header/footer
                            iState |= 2;
                        sControlList += iState.ToString();
                    }
                    if (tbl.TblGenList != sControlList)
                        tbl.TblGenList = sControlList;
                }
            }
        }

        // Merge control item
        private void MergeControlItem(ref AGControlItem item, string[] ar)
        {
            // The search key includes "=", so ID "list" matches "list=1" but not "listx=1". An
            // entry must have at least one character after the "=".
            foreach (string sItem in ar) {
                string sFind = item.ItemId + "=";
                if (sItem.Length > sFind.Length &&
                    sFind == sItem.Substring(0, sFind.Length)) {
                    try {
                        // Only the first character after "=" is read as the state. "3" sets both
                        // flags; a non-digit throws and the search moves on to the next entry.
                        int i = Convert.ToInt32(sItem.Substring(sFind.Length, 1));
                        item.ItemGen = (i & 1) == 1;
                        item.ItemSkipHeaderFooter = (i & 2) == 2;
                    } catch {
                        continue;
                    }
                    // The first entry that parses wins; any later duplicates for the same ID are
                    // ignored.
                    break;
                }
            }
        }

        // Get input file name
        private string GetInputFileNameByCtrlID(string CtrlID)
        {
            // The control's input file is resolved against the template folder. A path that does
            // not exist yields an empty string, as does an unknown control ID.
            string s = GetCtrlIFiles(CtrlID);
            if (!String.IsNullOrEmpty(s)) {
                s = common.CombinePath(AGPVars.TemplateFolder, s);
                if (!File.Exists(s))
                    s = string.Empty;
            }
            return s;
        }

        // Get control IFiles by control ID
        private string GetCtrlIFiles(string CtrlID)
        {
            // IDs are compared case-insensitively, and the first matching control is used.
            foreach (AGPControl ctrl in Project.Controls) {
                if (ctrl.CtrlID.ToLowerInvariant() == CtrlID.ToLowerInvariant())
                    return ctrl.CtrlIFiles;
            }
            return string.Empty;
        }

        // Get file name by control ID
        private string GetFileNameByCtrlID(string CtrlID)
        {
            foreach (AGPControl ctrl in Project.Controls) {
                if (ctrl.CtrlID.ToLowerInvariant() == CtrlID.ToLowerInvariant())
                    return GetFileNameByCtrl(ctrl);
            }
            return string.Empty;
        }

        // Get output filename
        private string GetFileNameByCtrl(AGPControl Ctrl, string TblVar="", string FldParm="")
        {
            // A name set in sFileName is returned as is, without the extension. Otherwise the
            // result is ofile plus the extension, with "*" replaced by "index".
            string sFileName = string.Empty;
            string ofile = Ctrl.CtrlOFile;
            string ext = LoadExt(Ctrl.CtrlOExt);
            // Simple and web.config controls use the output file setting unchanged.
            if (Ctrl.CtrlType.ToLowerInvariant() == "simple" || Ctrl.CtrlType.ToLowerInvariant() == "web.config") {
                // Use ofile
            } else if (Ctrl.CtrlType.ToLowerInvariant() == "copy") { // Copy folder
                // A copy control without an output name is named after its input folder, or after
                // its ID when that is empty. A copy control with an output name falls through to
                // ofile.
                if (String.IsNullOrEmpty(Ctrl.CtrlOFile)) { // Use source folder
                    if (!String.IsNullOrEmpty(Ctrl.CtrlIFiles))
                        sFileName = Ctrl.CtrlIFiles; // Use IFile
                    else
                        sFileName = Ctrl.CtrlID;
                }
            } else if (Ctrl.CtrlType.ToLowerInvariant() == "other") { // Others
                // Class files and files in the "_classes" folder bypass the project's prefix,
                // suffix and lowercase naming options.
                if (Ctrl.CtrlTagExt == "class" || Ctrl.CtrlOFolderID == "_classes") // Custom PHP
                    ofile = DynamicFileName("", "", ofile, true);
                else
                    ofile = DynamicFileName("", "", ofile);
            } else if (Ctrl.CtrlType.ToLowerInvariant() == "table" || Ctrl.CtrlType.ToLowerInvariant() == "report") { // Table/Report
                // Custom controls are named from the database's current table, not from the TblVar
                // argument. With a tag extension the name is the table variable plus the
                // extension, defaulting to php, e.g. "orders" becomes "orders.php".
                if (Ctrl.CtrlID == "custom") { // Custom control
                    sFileName = Project.DB.CurrentTableItem.TblName;
                    if (Project.OutputNameLCase)
                        sFileName = sFileName.ToLowerInvariant();
                    if (Ctrl.CtrlTagExt != string.Empty) { // Custom PHP
                        sFileName = Project.DB.CurrentTableItem.TblVar;
                        if (String.IsNullOrEmpty(ext))
                            ext = "php";
                        sFileName = sFileName + "." + ext;
                    }
                } else {
                    if (Ctrl.CtrlTagExt == "class" || Ctrl.CtrlOFolderID == "_classes") // Custom PHP
                        ofile = DynamicFileName(TblVar, "", ofile, true);
                    else
                        ofile = DynamicFileName(TblVar, "", ofile);
                }
            } else if (Ctrl.CtrlType.ToLowerInvariant() == "field") { // Field
                // Field outputs combine table variable and field parameter, e.g. "orders_amount"
                // ahead of the control's file name.
                ofile = DynamicFileName(TblVar, FldParm, ofile);
            }
            if (!String.IsNullOrEmpty(sFileName)) { // Output file name
                return sFileName;
            } else {
                sFileName = ofile;
                if (!String.IsNullOrEmpty(ext))
                    sFileName = sFileName + "." + ext;
                // Example: output name "*" with extension "php" becomes "*.php" and then
                // "index.php".
                if (sFileName.IndexOf("*") >= 0) {
                    sFileName = sFileName.Replace("*", "index"); // Replace special character with index
                }
                return sFileName;
            }
        }

        // Gen dynamic output file name
        private string DynamicFileName(string sTblVar, string sFldParm, string sCtrlFn, bool original=false)
        {
        	// original=true passes no naming type, an empty separator and no lowercasing, so the
        	// result is plain concatenation.
        	if (original)
            	return DynamicFileNameEx(sTblVar, sFldParm, sCtrlFn, "", "", false);
        	else
            	return DynamicFileNameEx(sTblVar, sFldParm, sCtrlFn, Project.OutputNameType, Project.OutputNameExt, Project.OutputNameLCase);
        }

        // Gen dynamic output file name
        private string DynamicFileNameEx(string sTblVar, string sFldParm, string sCtrlFn,
        	string sOutputNameType, string sOutputNameExt, bool bOutputNameLCase)
        {
            // Worked example with table variable "orders", control name "list" and naming text
            // "_": prefix gives "_orderslist", infix "orders_list", suffix "orderslist_", and any
            // other type "orderslist".
            string sFn = sTblVar;
            if (!String.IsNullOrEmpty(sFldParm))
                sFn += "_" + sFldParm;
            if (sOutputNameType.ToLowerInvariant() == "prefix") { // Prefix
                sFn = sOutputNameExt + sFn + sCtrlFn;
            } else if (sOutputNameType.ToLowerInvariant() == "infix") { // Infix
                // Infix inserts the naming text only between a non-empty table part and the
                // control name; without a table part it is left out.
                if (!String.IsNullOrEmpty(sFn)) 
                    sFn = sFn + sOutputNameExt + sCtrlFn;
                else
                    sFn += sCtrlFn;
            } else if (sOutputNameType.ToLowerInvariant() == "suffix") { // Suffix
                sFn = sFn + sCtrlFn + sOutputNameExt;
            } else {
                sFn += sCtrlFn;
            }
            if (bOutputNameLCase)
                sFn = sFn.ToLowerInvariant();
            return sFn;
        }

        // Init input file
        private string InDSN(string Folder, string infile)
        {
            // Returns the combined path when it names an existing file or folder. Otherwise it
            // closes the status window and returns an empty string, which callers treat as
            // missing.
            string InFile = System.IO.Path.Combine(Folder, infile);
            if (!File.Exists(InFile) && !Directory.Exists(InFile)) {
                AGPVars.STATUS.CloseStatus(); // Close status window
                return string.Empty;
            } else {
                return InFile;
            }
        }

        // Init output file
        private string OutDSN(string outfolder, string outfile, bool testrun)
        {
            string sPhyAppRoot = string.Empty;
            string sOutFolder = string.Empty;

            // A leading "~\" or "~/" makes the folder relative to the application root, with the
            // two characters stripped, e.g. "~/js" becomes AppRootFolder\js. Any other folder is
            // relative to the destination.
            if (outfolder.StartsWith("~\\") || outfolder.StartsWith("~/")) { // Special character for app root
                sPhyAppRoot = Project.AppRootFolder;
                sOutFolder = outfolder.Substring(2);
            } else { // Relative from destination path
                sPhyAppRoot = Project.Destination;
                sOutFolder = outfolder;
            }
            string sOutFile = sPhyAppRoot;
            if (sOutFolder != "") {
                sOutFile = common.CombinePath(sOutFile, sOutFolder);
                // The output folder is created only on a real run; an empty folder name puts the
                // file straight under the root.
                if (!testrun) common.ForceFolder(sOutFile);
            }
            return common.CombinePath(sOutFile, outfile);
        }

        // Merge phase
        private void MergePhase(AGPControl Ctrl, string outfile)
        {
            // Process input files
            string src = GetFileContent(Ctrl.CtrlIFiles, Ctrl.CtrlExt);
            // The array index and buffers are reset so each output file numbers its content
            // entries from 1 and holds no text from the previous control.
            iArIdx = 0;
            objContent.Clear();
            objScript.Clear();
            // Loop through sessions
            if (Ctrl.SessionCount > 0) {        
                // Sessions are processed in list order, each wrapped in start and end marker
                // comments. A session whose type is neither key nor include, or whose key
                // condition fails, still gets markers around empty content.
                for (int i = 0; i < Ctrl.SessionCount; i++) {
                    AGPSession sess = Ctrl.SessionList.ElementAt(i);
                    AGPVars.STATUS.Refresh();
                    string src2 = string.Empty;
                    string sn = string.Empty;
                    // Key sessions take a named section either from their own input file or from
                    // the control's input files. In the second case the current template folder is
                    // set first.
                    if (sess.SessType == "key" && CheckCond(sess.SessCond)) {
                        if (!String.IsNullOrEmpty(sess.SessIFile)) { // Session has input file defined
                            sn = sess.SessIFile;
                            src2 = AGPParser.GetSession(sn, sess.SessValue);
                        } else {
                            AGPVars.CurrentFolder = common.GetCurrentTemplateFolder(Ctrl.CtrlExt);
                            sn = Ctrl.CtrlIFiles;
                            src2 = AGPParser.GetSession(sn, sess.SessValue);
                        }
                    } else if (sess.SessType == "include") {
                        // An include session becomes an IncludeFile directive in template syntax,
                        // which CreateScript then parses like any other text.
                        src2 = "<!--##=IncludeFile(\"" + sess.SessValue + "\",\"" + sess.SessParm + "\")##-->\r\n";
                    }
                    objScript.Add("// *** Start Session " + sess.SessValue + " (" + sess.SessType + ", " + DateTime.Now.ToString() + ")\r\n");
                    AGPVars.STATUS.Refresh();
                    CreateScript(src2);
                    objScript.Add("// *** End Session " + sess.SessValue + " (" + sess.SessType + ", " + DateTime.Now.ToString() + ")\r\n");
                    // On an error the partial script plus the message is written to the output
                    // file. The error is prefixed with its source file, and the function returns
                    // without building the module wrapper.
                    if (!String.IsNullOrEmpty(Project.ProjErr)) {
                        objScript.Add(Project.ProjErr + "\r\n");
                        src2 = String.Join("", objScript.ToArray());
                        SaveDataToFile(outfile, src2); // Save to file directly
                        Project.ProjErr = sn + ": " + Project.ProjErr;
                        return;
                    }
                    // script_cnt counts only sessions that finished without error.
                    script_cnt++;
                }                
                AGPVars.STATUS.Refresh();
            } else { // Template content
                AGPVars.STATUS.Refresh();
                CreateScript(src);
                if (!String.IsNullOrEmpty(Project.ProjErr)) {
				    // Without sessions an error writes the raw template text plus the message, not
				    // a partial script.
				    src = src + Project.ProjErr + "\r\n";
				    SaveDataToFile(outfile, src);
                    Project.ProjErr = Ctrl.CtrlIFiles + ": " + Project.ProjErr;
                    return;
                }
            }
            // Save to output file
            string sFunctionName = ScriptFunctionName(Ctrl);
            // The content lines are placed before the script lines, so every array slot is
            // assigned before an Append reads it. Any error inside the generated function is
            // logged and ends the process with exit code 1.
            objScriptOut.Clear();
            objScriptOut.Add("function " + sFunctionName + "() {\r\n");
            objScriptOut.Add("try {\r\n");
            objScriptOut.Add("var " + sArName + " = new Array();\r\n");
            objScriptOut.Add("var ewSB = new " + AGPVars.StringBuilderName + "();\r\n");
            objScriptOut.Add("ewSB.ProductVersion = \"" + AGPVars.ProductDispName + " v" + AGPVars.ProductFullMetaVersion + "\";\r\n");
            objScriptOut.Add("LoadCurrent();\r\n");
            objScriptOut.Add(String.Join(string.Empty, objContent.ToArray()) + "\r\n");
            objScriptOut.Add(String.Join(string.Empty, objScript.ToArray()) + "\r\n");
            objScriptOut.Add("return ewSB.ToString();\r\n");
            objScriptOut.Add("} catch (err) {\r\n");
            objScriptOut.Add("console.log(err);\r\n");
            objScriptOut.Add("process.exit(1);\r\n");
            objScriptOut.Add("return null;\r\n");
            objScriptOut.Add("}\r\n");
            objScriptOut.Add("}\r\n");
            objScriptOut.Add("module.exports = " + sFunctionName + ";\r\n");
            string s2 = String.Join(string.Empty, objScriptOut.ToArray());
            SaveDataToFile(outfile, s2);
        }

        // Script function name
		private string ScriptFunctionName(AGPControl Ctrl)
        {
            string sCName = "";
            // Dots are replaced because they are not valid in a JavaScript identifier, e.g. ID
            // "web.config" gives "ewExweb_config".
            sCName = "ewEx" + Ctrl.CtrlID + Ctrl.CtrlTagExt;
            sCName = sCName.Replace(".", "_");
            return sCName;
        }

        // Create javascript
		private void CreateScript(string sSrc)
		{
			// If AGPVars.PROJ.ProjErr is set after parsing, nothing is appended for this source
			// and the caller sees the error.
			this.sArName = "ewAr"; // Content array name
			string sOpenBrac = "[";
			string sCloseBrac = "]";
			string sDelimiter = ";";
			string sSsep = "\\\""; // Escaped quote
			AGPParser doc = new AGPParser();
			doc.Parse(sSrc);
			if (!String.IsNullOrEmpty(AGPVars.PROJ.ProjErr))
				return;
			string s1 = String.Empty;
			string s2 = String.Empty;
			// Blocks are 1-based; setting BlockID selects the block whose type, value, name and
			// indent are read next.
			for (int i = 1; i <= doc.Count; i++) {
				// Pumping window messages keeps the interface responsive while long templates are
				// processed.
				System.Windows.Forms.Application.DoEvents();
				doc.BlockID = i;
				switch (doc.BlockType) {
					case AGPParser.AGBlockType.Content:
						s1 = doc.BlockValue;
						// Each literal piece goes into the next array slot. The numbering
						// continues across sessions, e.g. with iArIdx at 4 two pieces become
						// ewAr[5] and ewAr[6], each with a matching Append line.
						List<string> ar = AGPVars.ContentString(s1);
						foreach (var c in ar) {
							iArIdx += 1;
							objContent.Add(this.sArName + sOpenBrac + iArIdx + sCloseBrac + " = " + c + sDelimiter + "\r\n");
							objScript.Add("ewSB.Append(" + this.sArName + sOpenBrac + iArIdx + sCloseBrac + ")" + sDelimiter + "\r\n");
						}
						break;
					case AGPParser.AGBlockType.Script:
						s1 = doc.BlockValue;
						// Script blocks are copied verbatim into the function body.
						objScript.Add(s1 + "\r\n");
						break;
					case AGPParser.AGBlockType.Function:
					case AGPParser.AGBlockType.FunctionIndent:
                        s2 = doc.BlockName;
						// For indented function blocks the JavaScript replace adds the indent
						// after every CRLF, so multi-line output keeps the template's indentation.
						if (!String.IsNullOrEmpty(doc.BlockIndent))
							objScript.Add("ewSB.Append(" + s2 + ".replace(/\\r\\n/g, '\\r\\n" + doc.BlockIndent + "'))" + sDelimiter + "\r\n");
						else
							objScript.Add("ewSB.Append(" + s2 + ")" + sDelimiter + "\r\n");
						break;
					case AGPParser.AGBlockType.Language:
                        // The phrase name is wrapped in escaped quotes, e.g. "Edit" gives
                        // ewSB.Append("<?php echo $Language->Phrase(\"Edit\") ?>");
                        s2 = doc.BlockName;
                        s2 = sSsep + s2 + sSsep;
						objScript.Add("ewSB.Append(\"<?php echo $Language->Phrase(" + s2 + ") ?>\")" + sDelimiter + "\r\n");
						break;
				}
			}
		}

        /// <summary>
        /// Get file content
        /// </summary>
        /// <param name="filelist">File(s)</param>
        /// <returns></returns>
        private string GetFileContent(string filelist, string sExtension)
        {
            // The template folder is chosen by extension before any file is resolved against it.
            AGPVars.CurrentFolder = common.GetCurrentTemplateFolder(sExtension);
            string[] ar = { filelist };
            // Comma-separated files are concatenated in list order. Names are not trimmed, and
            // missing files and folders are skipped silently.
            if (filelist.IndexOf(",") >= 0)
                ar = filelist.Split(',');
            string sc = string.Empty;
            foreach (string fn in ar) {
                string fn2 = InDSN(AGPVars.CurrentFolder, fn);
                if (!String.IsNullOrEmpty(fn2) && File.Exists(fn2)) {
                    sc += common.LoadFile(fn2);
                }
            }
            return sc;
        }

        // Update progress
        private void UpdateProgress()
        {
            // Adds one to the shared generated-file counter.
            AGPVars.gen_count += 1;
        }

        // Bring status window to front
        public void BringToFront()
        {
            AGPVars.STATUS.BringStatusToFront();
        }

        /// <summary>
        /// Tables without a key have view, copy, edit, delete, inline, grid-edit and multi-update
        /// pages switched off. A keyed table is left unchanged, and a null table is ignored.
        /// </summary>
        private void LoadTableVariables(AGPTable Tbl)
        {
            if (Tbl == null) return;
            string key = Tbl.TblKey;
            if (String.IsNullOrEmpty(key)) {
                Tbl.TblView = false;
                Tbl.TblCopy = false;
                Tbl.TblEdit = false;
                Tbl.TblInlineEdit = false;
                Tbl.TblDelete = false;
                Tbl.TblInlineCopy = false;
                Tbl.TblInlineDelete = false;
                Tbl.TblGridEdit = false;
                Tbl.TblMultiUpdate = false;
                return;
            }
        }

        /// <summary>
        /// Delegates to each table to set its own key.
        /// </summary>
        private void SetTableKey()
        {
            foreach (AGPTable tbl in Project.DB._Tables)
                tbl.SetTblKey();
        }

        /// <summary>
        /// TblKey holds field names separated by CRLF. Each field's primary-key flag is set true
        /// only when its name is listed, matched case-sensitively, e.g. "id\r\norder_no" flags
        /// exactly those two fields. An unknown table name changes nothing.
        /// </summary>
        private void SetFldFromTblKey(string TblName)
        {
            AGPTable tbl = Project.DB.TableItem(TblName);
            if (tbl != null)
            {
                string sTblKey = String.IsNullOrEmpty(tbl.TblKey) ? string.Empty : tbl.TblKey;
                List<string> list = sTblKey.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                foreach (AGPField fld in tbl._Fields) {
                    fld.FldIsPrimaryKey = list.Contains(fld.FldName);
                }
            }
        }

	}

}
