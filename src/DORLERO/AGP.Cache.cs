/*
 * Before generation, ValidateProject reconciles the loaded project with its current schema and
 * settings. It renames a project variable that clashes with a control, resets each table's
 * generated state and recomputes it, clears table and field references that no longer resolve, and
 * checks table and field variables for case-insensitive uniqueness. Hard failures are reported by
 * setting Project.ProjErr and returning early. The remaining helpers compare file write times and
 * sizes with Project.GenCache entries, merge extension control files into the main controls
 * through MergeSessions, and decide and record whether copy controls must be regenerated.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Data.SqlClient;
using System.Xml;
using LibGit2Sharp;
using System.Windows.Forms;

namespace DORLERO {
public partial class AGP {

	// Validate project
	private void ValidateProject() {

		// Check project variable
		string sProjVar = Project.ProjVar;
		// The first candidate is ProjVar plus "2", then "3" and so on, until no control's CtrlID
		// plus CtrlTagExt equals it; for example "ew" becomes "ew2", or "ew3" if "ew2" is also
		// taken.
		int j = 1;
		while (Project.Controls.Find(x => x.CtrlID + x.CtrlTagExt == sProjVar) != null) { // Existing project variable
			j++;
			sProjVar = Project.ProjVar + j;
		}
		// This branch runs only when a suffix was added. With a related project, the file must
		// exist, load, have a "Project" root and Product "PHPReportMaker", and the user must
		// agree. Otherwise ProjErr is set and the method returns before ProjVar changes.
		if (Project.ProjVar != sProjVar) { // If project name changed
			if (!string.IsNullOrEmpty(Project.AppRelatedProject)) { // Exists related project
				string sFn = Project.AppRelatedProject;
				if (File.Exists(sFn)) { // Check related project
					XmlDocument rootdoc = new XmlDocument();
					// Clearing the resolver stops the loader from fetching external DTDs or
					// entities referenced by the file.
					rootdoc.XmlResolver = null;
					try {
						rootdoc.Load(sFn);
						XmlNode node = rootdoc.DocumentElement;
						if (node.Name != "Project") {
							Project.ProjErr = "Invalid related project file '" + sFn + "'";
							return;
						}
						string sProduct = common.GetNodeAtt(node, "Product");
						if (sProduct != "PHPReportMaker") {
							Project.ProjErr = "Incorrect product name '" + sProduct + "' for related project file '" + sFn + "'";
							return;
						}
						// On Yes, the new name goes into this project's ProjName and into the
						// related file's ProjName attribute, and the file is saved in place.
						DialogResult msgRes = MessageBox.Show("Project name '" + Project.ProjName + "' clashes with a reserved keyword and must be changed. Do you want " +
							"to change the project name to '" + sProjVar + "' for this project and the related project '" + sFn+ "'?",
							"Invalid project name '" + Project.ProjName + "'",
							MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
						if (msgRes == DialogResult.Yes) { // Change and save related project
							Project.ProjName = sProjVar;
							((XmlElement)node).SetAttribute("ProjName", sProjVar); // Update attribute
							rootdoc.Save(sFn);
							MessageBox.Show("Please close and open the related project '" + sFn + "' for generation.",
								"Project name changed to '" + sProjVar + "'", 
								MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						} else {
							Project.ProjErr = "Invalid project name '" + Project.ProjName + "'";
							return;
						}
					} catch (Exception) {
						// Any failure to load, read or save the related file ends up here with the
						// same message, so a save error is reported as an invalid file.
						Project.ProjErr = "Invalid related project file '" + sFn + "'";
						return;
					}
				} else {
					Project.ProjErr = "Related project file '" + sFn + "' not exists";
					return;
				}
			}
			// This is reached only when there is no related project or the user accepted the
			// rename.
			Project.ProjVar = sProjVar;
		}

		// Set property type
		foreach (AGPProject.AGProperty p in Project.Properties) {
			string id = p.Id;
			string typ = p.Type;
			// Property ids that start with "theme", in any case, are looked up in the "Theme"
			// settings category and all others in "Project". An empty or "Color" setting type is
			// stored as "String".
			string ct = !string.IsNullOrEmpty(id) &&
				id.ToLowerInvariant().StartsWith("theme") ? "Theme" : "Project";
			string sTyp = Project.Settings.LoadSettingType(ct, id);
			if (string.IsNullOrEmpty(sTyp) || sTyp == "Color") // Color
				sTyp = "String";
			if (sTyp != typ) p.Type = sTyp;
		}

		// Update extension's template folder
		foreach (AGPExtension x in Project._Extensions) {
			// View and edit templates, and extensions without an XML file, are skipped. Template
			// takes the text of the first "file" element anywhere in the extension XML, or empty
			// when there is none. Load errors are swallowed and leave Template as it was.
			if (!string.IsNullOrEmpty(x.XmlFile) && !x.IsViewTemplate && !x.IsEditTemplate) {
				string sExtFolder = GetExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, x.XmlFile, false);
				try {
					XmlDocument xmldoc = new XmlDocument();
					xmldoc.XmlResolver = null;
					xmldoc.Load(Path.Combine(sExtFolder, x.XmlFile));
					XmlElement pelm = xmldoc.DocumentElement;
					XmlNode fileNode = pelm.SelectSingleNode("//file");
					string sTemplateFolder = (fileNode != null) ? fileNode.InnerText : string.Empty;
					if (sTemplateFolder != x.Template)
						x.Template = sTemplateFolder;
				} catch {}
			}
		}

		// Table data
		foreach (AGPTable t in Project.DB._Tables) {
			// The generated units and options and the master, detail and add-optimization flags
			// are cleared here so that the sections below can set them again from current data.
			// Those sections rely on these resets running first.
			LoadTableVariables(t);
			if (!string.IsNullOrEmpty(t.TblUserIDFld) && !t.FieldExist(t.TblUserIDFld)) { // Check User ID field
				t.TblUserIDFld = string.Empty;
			}
			t.TblSysGenUnits = string.Empty; // Not restore generated state
			t.TblSysGenOption = string.Empty;
			t.TblUserGenOption = string.Empty;
			if (t.TblIsMaster) t.TblIsMaster = false;
			if (t.TblIsDetail) t.TblIsDetail = false;
			if (t.TblAddOpt) t.TblAddOpt = false;
		}

		// Security table
		if (Project.SecType == "Both" || Project.SecType == "Use Table") { // Both
			AGPTable tblSecu = Project.DB.TableItem(Project.SecTbl);
			if (!(tblSecu != null && tblSecu.FieldExist(Project.SecLoginIDFld) && tblSecu.FieldExist(Project.SecPasswdFld))) {
				tblSecu = null;
				if (Project.SecType == "Both")
					Project.SecType = "Hard Code";
				else if (Project.SecType == "Use Table")
					Project.SecType = "None";
				Project.SecTbl = string.Empty;
				Project.SecLoginIDFld = string.Empty;
				Project.SecPasswdFld = string.Empty;
			}
			// Group SecuUserIDFld
			if (!string.IsNullOrEmpty(Project.DB.SecuUserIDFld)) {
				if (!(tblSecu != null && tblSecu.FieldExist(Project.DB.SecuUserIDFld))) {
					Project.DB.SecuUserIDFld = string.Empty;
				}
			}
			// Group SecuParentUserIDFld
			if (!string.IsNullOrEmpty(Project.DB.SecuParentUserIDFld)) {
				if (!(tblSecu != null && tblSecu.FieldExist(Project.DB.SecuParentUserIDFld))) {
					Project.DB.SecuParentUserIDFld = string.Empty;
				}
			}
			// Group SecUserLevelFld
			if (!string.IsNullOrEmpty(Project.DB.SecUserLevelFld)) {
				if (!(tblSecu != null && tblSecu.FieldExist(Project.DB.SecUserLevelFld))) {
					Project.DB.SecUserLevelFld = string.Empty;
				}
			}
			// Group SecEmailFld
			if (!string.IsNullOrEmpty(Project.SecEmailFld)) {
				if (!(tblSecu != null && tblSecu.FieldExist(Project.SecEmailFld))) {
					Project.SecEmailFld = string.Empty;
				}
			}
			// Group SecRegisterActivateFld
			if (!string.IsNullOrEmpty(Project.SecRegisterActivateFld)) {
				if (!(tblSecu != null && tblSecu.FieldExist(Project.SecRegisterActivateFld))) {
					Project.SecRegisterActivateFld = string.Empty;
				}
			}
			// Group SecUserProfileFld
			if (!string.IsNullOrEmpty(Project.DB.SecUserProfileFld)) {
				if (!(tblSecu != null && tblSecu.FieldExist(Project.DB.SecUserProfileFld))) {
					Project.DB.SecUserProfileFld = string.Empty;
				}
			}

			// User level tables
			if (Project.DB.UseDynamicUserLevel) {
				AGPTable tblUserLevel = Project.DB.TableItem(Project.DB.UserLevelTbl);
				AGPTable tblUserLevelPriv = Project.DB.TableItem(Project.DB.UserLevelPrivTbl);
				// Dynamic user levels stay on only when the user level table has its ID and name
				// fields and the privilege table has its table name, user level and privilege
				// fields. A null privilege table makes the second clause true, so the third clause
				// is never reached with null.
				if (!(tblUserLevel != null && tblUserLevel.FieldExist(Project.DB.UserLevelIdFld) && tblUserLevel.FieldExist(Project.DB.UserLevelNameFld)) ||
					!(tblUserLevelPriv != null && tblUserLevelPriv.FieldExist(Project.DB.UserLevelPrivTblNameFld) && tblUserLevelPriv.FieldExist(Project.DB.UserLevelPrivUserLevelFld)) ||
					!(tblUserLevelPriv.FieldExist(Project.DB.UserLevelPrivPrivFld))) {
					Project.DB.UseDynamicUserLevel = false;
					Project.DB.UserLevelTbl = string.Empty;
					Project.DB.UserLevelIdFld = string.Empty;
					Project.DB.UserLevelNameFld = string.Empty;
					Project.DB.UserLevelPrivTbl = string.Empty;
					Project.DB.UserLevelPrivTblNameFld = string.Empty;
					Project.DB.UserLevelPrivUserLevelFld = string.Empty;
					Project.DB.UserLevelPrivPrivFld = string.Empty;
				}
			}

			// Security table not generated
			if (tblSecu != null && !tblSecu.TblGen) { // Set info unit to avoid recreate table
				tblSecu.TblSysGenUnits = AddSysGenUnits(tblSecu.TblSysGenUnits, "info");
			}
		}

		// Master details
		List<Tuple<String, String>> dels = new List<Tuple<String, String>>();
		foreach (AGPMasterDetail m in Project.MasterDetails) {
			AGPTable masterTbl = Project.DB.TableItem(m.MasterTable);
			AGPTable detailTbl = Project.DB.TableItem(m.DetailTable);
			bool mMaster = (masterTbl != null);
			bool mDetail = (detailTbl != null);
			if (mMaster && mDetail) {
				// A single relation whose master or detail field is missing invalidates that side.
				// Only tables marked for generation are flagged as master or detail.
				foreach (AGPRelation r in m.Relations) {
					if (!masterTbl.FieldExist(r.MasterField)) mMaster = false;
					if (!detailTbl.FieldExist(r.DetailField)) mDetail = false;
				}
			}
			if (mMaster && mDetail) { // Valid master detail
				if (masterTbl.TblGen) masterTbl.TblIsMaster = true;
				if (detailTbl.TblGen) detailTbl.TblIsDetail = true;
			} else { // Remove master detail
				dels.Add(System.Tuple.Create(m.MasterTable, m.DetailTable));
			}
		}
		foreach (Tuple<String, String> t in dels)
			Project.DeleteMasterDetail(t.Item1, t.Item2);

		// Menu
		List<int> delids = new List<int>();
		// A menu item is removed when it has no custom URL, no MenuSource, and a MenuUrl that
		// names no existing table. As with master/detail, the deletion happens after enumeration.
		foreach (AGPMenu m in Project._Menus) {
			if (!m.MenuCustomUrl && String.IsNullOrEmpty(m.MenuSource) && !Project.DB.TableExist(m.MenuUrl))
				delids.Add(m.MenuId);
		}
		foreach (int i in delids)
			Project.DeleteMenu(i);

		// Check table and field validation
		List<string> ctxs = new List<string>();
		// Only generated tables are checked. Their TblVar values are compared in lower case, so
		// "Orders" and "orders" abort generation with ProjErr.
		foreach (AGPTable t in Project.DB._Tables) { // Check tables
			if (t.TblGen) {

				// Check uniqueness
				if (ctxs.Contains(t.TblVar.ToLowerInvariant())) {
					Project.ProjErr = "Table variable '" + t.TblVar + "' for table '" + t.TblName + "' already exists. Generation aborted. Table name is case-insensitive, please rename the table name.";
					return;
				}
				ctxs.Add(t.TblVar.ToLowerInvariant());

				// Check fields
				bool canUpdate = false;
				// Field variables are checked per table with the same lower-case rule, and an
				// empty FldTypeName is filled in from FldType.
				List<string> cfldxs = new List<string>();
				foreach (AGPField f in t._Fields) {
					if (cfldxs.Contains(f.FldVar.ToLowerInvariant())) {
						Project.ProjErr = "Field variable '" + f.FldVar + "' for table '" + t.TblName + "' / field '" + f.FldName + "' already exists. Generated aborted. Field name is case-insensitive, please rename the field name.";
						return;
					}
					cfldxs.Add(f.FldVar.ToLowerInvariant());
					if (String.IsNullOrEmpty(f.FldTypeName))
						f.FldTypeName = common.GetFldTypeName(f.FldType, 0);

					// Lookup
					if (!string.IsNullOrEmpty(f.FldTagLnkTbl)) {
						// A lookup is kept only when its table exists, the link and display fields
						// exist, and display fields 2 to 4 are either empty or exist. Otherwise
						// the field reverts to TEXT and lkpTable is set to null, so every check
						// below treats the lookup as gone.
						AGPTable lkpTable = Project.DB.TableItem(f.FldTagLnkTbl);
						if (!(lkpTable != null && lkpTable.FieldExist(f.FldTagLnkFld) && lkpTable.FieldExist(f.FldTagLnkDisplay) &&
							(String.IsNullOrEmpty(f.FldTagLnkDisp2) || lkpTable.FieldExist(f.FldTagLnkDisp2)) &&
							(String.IsNullOrEmpty(f.FldTagLnkDisp3) || lkpTable.FieldExist(f.FldTagLnkDisp3)) &&
							(String.IsNullOrEmpty(f.FldTagLnkDisp4) || lkpTable.FieldExist(f.FldTagLnkDisp4))
							)) {
							lkpTable = null;
							f.FldHtmlTag = "TEXT";
							f.FldTagLnkTbl = String.Empty;
							f.FldTagLnkFld = String.Empty;
							f.FldTagLnkDisplay = String.Empty;
							f.FldTagLnkDisp2 = String.Empty;
							f.FldTagLnkDisp3 = String.Empty;
							f.FldTagLnkDisp4 = String.Empty;
						}
						// Multiple selection is kept only when AGPVars.GetFieldType returns 3 for
						// the field's type.
						if (f.FldSelectMultiple) {
							if (AGPVars.GetFieldType(f.FldType) != 3)
								f.FldSelectMultiple = false;
						}
						if (!string.IsNullOrEmpty(f.FldTagLnkOrderBy)) {
							if (!(lkpTable != null && lkpTable.FieldExist(f.FldTagLnkOrderBy)))
								f.FldTagLnkOrderBy = string.Empty;
						}
						if (f.FldVirtualLookup) {
							// A virtual lookup needs the lookup table to have the same LinkDBID as
							// the field's own table.
							if (!(lkpTable != null && lkpTable.LinkDBID == t.LinkDBID))
								f.FldVirtualLookup = false;
						}
						// k runs from 0 to 3 and covers four property sets. k = 0 uses
						// "FldParentSelect", "FldSelectFilterFld" and "FldParentSelectTbl", and k
						// = 1 uses "FldParentSelect2" and so on, up to "4". An empty parent table
						// name means the current table. The pair is cleared unless the parent
						// field exists there and the filter field exists in the lookup table, and
						// the parent table value is left as it is.
						for (int k = 0; k <= 3; k++) {
							string prefix1 = "FldParentSelect", prefix2 = "FldSelectFilterFld", prefix3 = "FldParentSelectTbl";
							if (k > 0) {
								prefix1 = prefix1 + Convert.ToString(k + 1);
								prefix2 = prefix2 + Convert.ToString(k + 1);
								prefix3 = prefix3 + Convert.ToString(k + 1);
							}
							string pSelectFld = Convert.ToString(f.GetV(prefix1));
							string pSelectFilter = Convert.ToString(f.GetV(prefix2));
							string ptf = Convert.ToString(f.GetV(prefix3));
							AGPTable ptblPrc = String.IsNullOrEmpty(ptf) ? t : Project.DB.TableItem(ptf);
							if (!(ptblPrc != null && ptblPrc.FieldExist(pSelectFld) && lkpTable != null && lkpTable.FieldExist(pSelectFilter))) {
								f.SetV(prefix1, String.Empty);
								f.SetV(prefix2, String.Empty);
							}
						}
						if (f.FldAutoFill) {
							if (lkpTable != null && !string.IsNullOrEmpty(f.FldAutoFillSourceFields) && !string.IsNullOrEmpty(f.FldAutoFillTargetFields)) {
								// Sources and targets are split on "||" with empty entries
								// dropped, cut to the shorter length, and filtered to pairs whose
								// source exists in the lookup table and whose target exists in
								// this table. For example, "A||B||C" and "X||Y" give cnt 2, and if
								// B is missing the result is "A" and "X". The stored strings are
								// rewritten only when the number of valid pairs differs from the
								// truncated count.
								List<string> afls = f.FldAutoFillSourceFields.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries).ToList();
								List<string> aflt = f.FldAutoFillTargetFields.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries).ToList();
								int cnt = Math.Min(afls.Count, aflt.Count);
								if (afls.Count > cnt)
									afls.RemoveRange(cnt, afls.Count - cnt);
								if (aflt.Count > cnt)
									aflt.RemoveRange(cnt, aflt.Count - cnt);
								List<string> nafls = new List<string>();
								List<string> naflt = new List<string>();
								for (int i = 0; i < cnt; i++) {
									if (lkpTable.FieldExist(afls.ElementAt(i)) && t.FieldExist(aflt.ElementAt(i))) {
										nafls.Add(afls.ElementAt(i));
										naflt.Add(aflt.ElementAt(i));
									}
								}
								if (nafls.Count != afls.Count) {
									f.FldAutoFillSourceFields = String.Join("||", nafls);
									f.FldAutoFillTargetFields = String.Join("||", naflt);
									if (nafls.Count == 0) // No valid auto fill
										f.FldAutoFill = false;
								}
							} else {
								// Auto fill is turned off and both lists are cleared when the
								// lookup is gone or either list is empty.
								f.FldAutoFill = false;
								f.FldAutoFillSourceFields = String.Empty;
								f.FldAutoFillTargetFields = String.Empty;
							}
						}

						// Lookup table not generated
						if (lkpTable != null && !lkpTable.TblGen) { // Set info unit to avoid recreate table
							lkpTable.TblSysGenUnits = AddSysGenUnits(lkpTable.TblSysGenUnits, "info");
						}
					}

					// Upload field
					if (f.FldHtmlTag == "FILE") {
						// Each companion field of an upload field is cleared when it does not
						// exist in the same table.
						if (!String.IsNullOrEmpty(f.FileNameFld) && !t.FieldExist(f.FileNameFld)) f.FileNameFld = String.Empty;
						if (!String.IsNullOrEmpty(f.FileTypeFld) && !t.FieldExist(f.FileTypeFld)) f.FileTypeFld = String.Empty;
						if (!String.IsNullOrEmpty(f.FileSizeFld) && !t.FieldExist(f.FileSizeFld)) f.FileSizeFld = String.Empty;
						if (!String.IsNullOrEmpty(f.ImageWidthFld) && !t.FieldExist(f.ImageWidthFld)) f.ImageWidthFld = String.Empty;
						if (!String.IsNullOrEmpty(f.ImageHeightFld) && !t.FieldExist(f.ImageHeightFld)) f.ImageHeightFld = String.Empty;
					}

					// Href and tooltip field
					if (!string.IsNullOrEmpty(f.FldHrefFld) && !t.FieldExist(f.FldHrefFld)) {
						f.FldHrefFld = string.Empty;
					}
					if (!string.IsNullOrEmpty(f.FldTooltipFld) && !t.FieldExist(f.FldTooltipFld)) {
						f.FldTooltipFld = string.Empty;
					}

					// Select allow add
					if (f.FldSelectAllowAdd) {
						// The table is looked up again from the current FldTagLnkTbl, apart from
						// the lookup block above. Setting TblAddOpt here is why the flag was reset
						// at the start. A lookup table that is not generated gets the "info",
						// "addopt" and "add" units.
						AGPTable lkpTable = Project.DB.TableItem(f.FldTagLnkTbl);
						if (lkpTable != null) {
							if (!lkpTable.TblAddOpt) { // Add optimization
								lkpTable.TblAddOpt = true;
							}
							if (!lkpTable.TblGen) { // Set info/add/addopt unit to avoid recreate table (as remove code)
								lkpTable.TblSysGenUnits = AddSysGenUnits(lkpTable.TblSysGenUnits, "info");
								lkpTable.TblSysGenUnits = AddSysGenUnits(lkpTable.TblSysGenUnits, "addopt");
								lkpTable.TblSysGenUnits = AddSysGenUnits(lkpTable.TblSysGenUnits, "add");
							}
						}
					}

					// File field
					if (t.TblType == "REPORT") {
						// For REPORT tables, FILE fields whose FldType is 128, 204 or 205 give a
						// non-generated report source table an "info" unit.
						if (f.FldHtmlTag == "FILE" && (f.FldType == 128 || f.FldType == 204 || f.FldType == 205)) {
							AGPTable srcTbl = Project.DB.TableItem(t.TblRptSrc);
							if (srcTbl != null && !srcTbl.TblGen) { // Set info unit to avoid recreate table
								srcTbl.TblSysGenUnits = AddSysGenUnits(srcTbl.TblSysGenUnits, "info");
							}
						}
					}

					// Search option
					if (f.FldSrchOpr == "BETWEEN" || f.FldSrchOpr2 == "BETWEEN") {
						// BETWEEN on either operator is normalized so that only the first operator
						// holds BETWEEN and the second is empty.
						if (f.FldSrchOpr != "BETWEEN") f.FldSrchOpr = "BETWEEN";
						if (!String.IsNullOrEmpty(f.FldSrchOpr2)) f.FldSrchOpr2 = String.Empty;
					}
					// Multi-update field
					if (f.FldMultiUpdate)
						canUpdate = true;
				}

				// Multi-update table
				if (t.TblMultiUpdate && !canUpdate)
					t.TblMultiUpdate = false;

				// Related phrase
				string[] fldAtts = new string[] { "FldTagLnkDisplay", "FldTagLnkDisp2", "FldTagLnkDisp3", "FldTagLnkDisp4" };
				// This loop sits inside the per-table loop, so it scans every field phrase once
				// for each generated table. A phrase on a lookup display attribute is cleared when
				// its table, field or lookup table is missing, or when it does not name a field of
				// the lookup table.
				foreach (AGPLanguage.AGFieldPhrase p in Project.FieldPhrases) {
					if (fldAtts.Contains(p.FieldAttribute) && !string.IsNullOrEmpty(p.Phrase)) {
						AGPTable tbl = Project.DB.TableItem(p.TableName);
						if (tbl == null) {
							p.Phrase = string.Empty;
						} else {
							AGPField fld = tbl.FieldItem(p.FieldName);
							if (fld == null) {
								p.Phrase = string.Empty;
							} else {
								AGPTable lkpTable = Project.DB.TableItem(fld.FldTagLnkTbl);
								if (lkpTable == null) p.Phrase = string.Empty;
								else if (!lkpTable.FieldExist(p.Phrase)) p.Phrase = string.Empty;
							}
						}
					}
				}
			}
		}

		// Audit trail
		bool bAudit = false;
		// A missing or unparsable setting leaves bAudit false, so the audit table is not touched.
		Boolean.TryParse(Convert.ToString(GetV("AuditTrailToDB")), out bAudit);
		if (bAudit) {
			string dbTrAudit = Convert.ToString(GetV("AuditTrailTable"));
			AGPTable tblAudit = Project.DB.TableItem(dbTrAudit);
			if (tblAudit != null && !tblAudit.TblGen) { // Set info unit to avoid recreate table
				tblAudit.TblSysGenUnits = AddSysGenUnits(tblAudit.TblSysGenUnits, "info");
			}			
		}		
	}

	// Check cache (return 0: unchanged, -1: non-existent, 1: changed)
	private int CheckCache(string sGroup, string sKey, string sFile) {
		if (File.Exists(sFile)) {
			FileInfo f = new FileInfo(sFile);
			// The cached entry is compared by last write time and file length. A path that exists
			// only as a directory counts as non-existent here.
			return Project.GenCache.CheckCache(sGroup, sKey, f.LastWriteTime, f.Length);
		} else {
			return -1;
		}
	}

	// Write cache (file/folder)
	private void WriteCache(string sGroup, string sKey, string sFile) {
		// Files record their write time and length. Directories record their write time with
		// length 0, and a path that does not exist records nothing.
		if (File.Exists(sFile)) {
			FileInfo f = new FileInfo(sFile);
			Project.GenCache.AddCache(sGroup, sKey, f.LastWriteTime, f.Length);
		} else if (Directory.Exists(sFile)) {
			DirectoryInfo f = new DirectoryInfo(sFile);
			Project.GenCache.AddCache(sGroup, sKey, f.LastWriteTime, 0);
		}
	}

	// Get cached file name for copy control
	private string GetTmpFileName(AGPControl Ctrl) {
		string sCtrlId = Ctrl.CtrlID;
		// Dots in the ID become underscores. For example, CtrlID "a.b" with CtrlTagExt "x" and
		// cache extension "tmp" gives CacheFolder\a_bx.tmp.
		sCtrlId = sCtrlId.Replace(".", "_");
		string sTmpFileName = Project.GenCache.CacheFolder + "\\" + sCtrlId + Ctrl.CtrlTagExt + "." + Project.GenCacheExt;
		return sTmpFileName;
	}

	// Merge extension control xml (to main)
	private bool MergeExtension(string sFn, string sExtensionName) {

		// Check extension
		if (!Project.ExtensionExist(sExtensionName)) {
			// Error code 1 covers both an unknown extension and a missing file. A failed
			// LoadControls returns false without setting a code here.
			AGPVars.p_projerrcode = 1;
			return false;
		}
		if (!File.Exists(sFn)) { // Not exist
			AGPVars.p_projerrcode = 1;
			return false;
		}
		if (!Project.LoadControls(sFn, ref Project.ExtControls, ref Project.ExtControlFileMetaData, true)) // Load extension control
			return false;

		// Check extension version
		int iCheck = CheckVersion(AGPVars.ProductVersion, Project.ExtControlFileMetaData["version"]);
		// A CheckVersion result outside -1 to 1 is treated as incompatible, and the offending
		// version is kept for the error message.
		if (iCheck < -1 || iCheck > 1) {
			AGPVars.p_projerrcode = 3; // Bad extension version
			AGPVars.p_projver_ext = Project.ExtControlFileMetaData["version"];
			return false;
		}

		// Change IDs
		for (int i = 0; i < Project.ExtControls.Count; i++) {
			// Each extension control is tagged with the extension name. "change" merges into the
			// first main control with the same ID, type and tag extension and is silently ignored
			// when none matches. Actions other than add, change and delete are ignored.
			AGPControl extCtrl = Project.ExtControls.ElementAt(i);
			extCtrl.CtrlExt = sExtensionName;

			// Change main control
			if (extCtrl.CtrlAction == "add") { // Add control
				Project.AddControl(extCtrl);
			} else if (extCtrl.CtrlAction == "change") { // Change control
				for (int j = 0; j < Project.Controls.Count; j++) {
					AGPControl ctrl = Project.Controls.ElementAt(j);
					if (ctrl.CtrlID == extCtrl.CtrlID && ctrl.CtrlType == extCtrl.CtrlType && ctrl.CtrlTagExt == extCtrl.CtrlTagExt) {
						MergeSessions(ref ctrl, ref extCtrl);
						break;
					}
				}
			} else if (extCtrl.CtrlAction == "delete") { // Delete control
				Project.DeleteControl(extCtrl);
			}
		}
		return true;
	}

	// Check extension cache (return false if changed)
	private bool CheckExtensionCache(string sExtensionName) {
		// True means unchanged, and it is also returned when the extension is unknown or
		// control.xml is missing or fails to load. The method returns false at the first tracked
		// file whose cache check is not 0. Loading here replaces Project.ExtControls.
		if (!Project.ExtensionExist(sExtensionName)) return true;
		AGPExtension extension = Project.ExtensionItem(sExtensionName);
		int iCheck = 0;
		string sCurrentExtensionFolder = common.GetCurrentTemplateFolder(sExtensionName);
		string sExtCtrlFile = common.CombinePath(sCurrentExtensionFolder, "control.xml");
		string sCheckFile = string.Empty;
		string sCheckFolder = string.Empty;

		// Check extension control file
		if (File.Exists(sExtCtrlFile)) {
			if (Project.LoadControls(sExtCtrlFile, ref Project.ExtControls, ref Project.ExtControlFileMetaData, true)) { // Load control file successfully
				// Cache keys are the extension name, a backslash and the path relative to the
				// extension folder, and WriteExtensionCache uses the same keys.
				iCheck = CheckCache("extensionfiles", sExtensionName + "\\control.xml", sExtCtrlFile);
				if (iCheck != 0) return false;

				// Check extension files
				for (int i = 0; i < Project.ExtControls.Count; i++) {
					AGPControl extCtrl = Project.ExtControls.ElementAt(i);
					// Copy controls are skipped. Here CtrlIFiles is treated as one path under
					// CtrlIFolder, while session files resolve from the extension folder root.
					// Files that do not exist are not checked.
					if (extCtrl.CtrlType.ToLowerInvariant() != "copy") {
						sCheckFile = extCtrl.CtrlIFiles;
						if (!string.IsNullOrEmpty(sCheckFile)) {
							sCheckFolder = sCurrentExtensionFolder;
							if (!string.IsNullOrEmpty(extCtrl.CtrlIFolder))
								sCheckFolder = common.CombinePath(sCheckFolder, extCtrl.CtrlIFolder);
							sCheckFolder = common.CombinePath(sCheckFolder, sCheckFile);
							if (File.Exists(sCheckFolder)) {
								iCheck = CheckCache("extensionfiles", sExtensionName + "\\" + sCheckFile, sCheckFolder);
								if (iCheck != 0) return false;
							}
						}
						for (int j = 0; j < extCtrl.SessionList.Count; j++) {
							AGPSession session = extCtrl.SessionList.ElementAt(j);
							sCheckFile = session.SessIFile;
							if (!string.IsNullOrEmpty(sCheckFile)) {
								sCheckFolder = common.CombinePath(sCurrentExtensionFolder, sCheckFile);
								if (File.Exists(sCheckFolder)) {
									iCheck = CheckCache("extensionfiles", sExtensionName + "\\" + sCheckFile, sCheckFolder);
									if (iCheck != 0) return false;
								}
							}
						}
					}
				}
			}
		}
		return true;
	}

	// Write extension caches
	private void WriteExtensionCache(string sExtensionName) {
		// The path building and skip rules match CheckExtensionCache, so the entries written here
		// are the ones that method later compares.
		if (!Project.ExtensionExist(sExtensionName)) return;
		string sCurrentExtensionFolder = common.GetCurrentTemplateFolder(sExtensionName);
		string sExtCtrlFile = common.CombinePath(sCurrentExtensionFolder, "control.xml");
		if (!File.Exists(sExtCtrlFile)) return;
		string sCheckFile = string.Empty;
		string sCheckFolder = string.Empty;

		// Write extension control file
		if (Project.LoadControls(sExtCtrlFile, ref Project.ExtControls, ref Project.ExtControlFileMetaData, true)) { // Load control file successfully
			WriteCache("extensionfiles", sExtensionName + "\\control.xml", sExtCtrlFile);

			// Write extension files
			for (int i = 0; i < Project.ExtControls.Count; i++) {
				AGPControl extCtrl = Project.ExtControls.ElementAt(i);
				if (extCtrl.CtrlType.ToLowerInvariant() != "copy") {
					sCheckFile = extCtrl.CtrlIFiles;
					if (!string.IsNullOrEmpty(sCheckFile)) {
						sCheckFolder = sCurrentExtensionFolder;
						if (!string.IsNullOrEmpty(extCtrl.CtrlIFolder))
							sCheckFolder = common.CombinePath(sCheckFolder, extCtrl.CtrlIFolder);
						sCheckFolder = common.CombinePath(sCheckFolder, sCheckFile);
						if (File.Exists(sCheckFolder))
						WriteCache("extensionfiles", sExtensionName + "\\" + sCheckFile, sCheckFolder);
					}
					for (int j = 0; j < extCtrl.SessionList.Count; j++) {
						AGPSession session = extCtrl.SessionList.ElementAt(j);
						sCheckFile = session.SessIFile;
						if (!string.IsNullOrEmpty(sCheckFile)) {
							sCheckFolder = common.CombinePath(sCurrentExtensionFolder, sCheckFile);
							if (File.Exists(sCheckFolder))
								WriteCache("extensionfiles", sExtensionName + "\\" + sCheckFile, sCheckFolder);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each new session is stamped with the new control's extension. "change" replaces a session
	/// only when the old control already has one with the same SessValue, and "delete" removes by
	/// SessValue.
	/// </summary>
	private void MergeSessions(ref AGPControl oCtrl, ref AGPControl nCtrl) { // Merge session (from new to old) 
		for (int j = 0; j < nCtrl.SessionCount; j++) {
			AGPSession nSess = nCtrl.SessionList.ElementAt(j);
			nSess.SessExt = nCtrl.CtrlExt;
			if (nSess.SessAction == "add") {
				oCtrl.AddSession(nSess, nSess.SessLocation, nSess.SessLocType);
			} else if (nSess.SessAction == "change") {
				for (int k = 0; k < oCtrl.SessionCount; k++) {
					AGPSession oSess = oCtrl.SessionList.ElementAt(k);
					if (oSess.SessValue == nSess.SessValue) {
						oCtrl.ChangeSession(nSess.SessValue, nSess);
						break;
					}
				}
			} else if (nSess.SessAction == "delete") {
				oCtrl.DeleteSession(nSess.SessValue);
			}
		}
	}

	/// <summary>
	/// The return value is 2 when a template folder or file is missing, 1 when there is no cache
	/// date or no cached file, otherwise CheckFileCache's nonzero result, and 0 when unchanged.
	/// CtrlGen is set to true for every nonzero result except 2. AGPVars.CurrentFolder is set here
	/// for this control's extension.
	/// </summary>
	private int CtrlCreateScript(ref AGPControl Ctrl) { // Create cached file for copy control
		Ctrl.CtrlGen = false;
		AGPVars.CurrentFolder = common.GetCurrentTemplateFolder(Ctrl.CtrlExt);
		string sfns = Ctrl.CtrlIFolder;
		if (!String.IsNullOrEmpty(sfns)) { // Check folder
			string sfn = common.CombinePath(AGPVars.CurrentFolder, sfns.Trim());
			if (!Directory.Exists(sfn)) {
				return 2; // Missing template folder
			}
		}
		string sTmpFile = common.GetFileName(GetTmpFileName(Ctrl));
		DateTime tCached = Project.GenCache.GetCacheDate(Project.GenCacheExt, sTmpFile);
		// DateTime.MinValue from GetCacheDate means no cache entry exists for the cached file
		// name.
		if (tCached == DateTime.MinValue) { // Not cached
			Ctrl.CtrlGen = true;
			return 1;
		}
		string sFileName = GetTmpFileName(Ctrl);
		if (!File.Exists(sFileName)) {
			Ctrl.CtrlGen = true; // Changed
			return 1;
		}
		sfns = Ctrl.CtrlIFiles;
		if (!String.IsNullOrEmpty(sfns)) { // Check files
			// Here CtrlIFiles is a comma-separated list whose trimmed entries are relative to
			// CurrentFolder. A missing entry sets ProjErr, whereas a missing folder above returns
			// 2 without a message.
			string[] fns = Ctrl.CtrlIFiles.Split(new char[] { ',' });
			foreach (string fn in fns) {
				string ffn = common.CombinePath(AGPVars.CurrentFolder, fn.Trim());
				if (File.Exists(ffn)) {
					int iCF = CheckFileCache(Ctrl.CtrlID + Ctrl.CtrlTagExt, fn, AGPVars.CurrentFolder, tCached);
					if (iCF != 0) {
						Ctrl.CtrlGen = true;
						return iCF;
					}
				} else {
					Project.ProjErr = "Missing \"" + fn + "\" in template folder \"" + AGPVars.CurrentFolder + "\". Generation aborted.";
					return 2;
				}
			}
		}

			// Check key session file
			for (int i = 0; i < Ctrl.SessionList.Count; i++) {
				AGPSession ss = Ctrl.SessionList.ElementAt(i);
				// A key session file is looked for first in its session's extension folder and
				// then in AGPVars.TemplateFolder. The cache key uses the raw CtrlID plus
				// CtrlTagExt, without replacing dots.
				if (ss.SessType == "key" && !String.IsNullOrEmpty(ss.SessIFile)) { // Cache key session file
					string scf = common.GetCurrentTemplateFolder(ss.SessExt); // Session attribute "ext"
					sfns = ss.SessIFile.Trim(); // Session attribute "file"
					string sffn = common.CombinePath(scf, sfns);
					if (!File.Exists(sffn)) {
						if (scf != AGPVars.TemplateFolder) scf = AGPVars.TemplateFolder;
						sffn = common.CombinePath(scf, sfns.Trim());
					}
					if (File.Exists(sffn)) {
						int iCF = CheckFileCache(Ctrl.CtrlID + Ctrl.CtrlTagExt, sfns, scf, tCached);
						if (iCF != 0) {
							Ctrl.CtrlGen = true;
							return iCF;
						}
					} else {
						Project.ProjErr = "Missing \"" + sfns + "\" in template folder \"" + scf + "\". Generation aborted.";
						return 2;
					}
				}
			}
		return 0;
	}

	// Create cache file (for copy control)
	private void CtrlCreateCache(AGPControl Ctrl) {
		// The same names that CtrlCreateScript checks are passed to AddFileCache, as relative,
		// trimmed entries: each comma-separated CtrlIFiles entry and each key session file.
		string sfns = Ctrl.CtrlIFiles;
		// Create file caches
		if (!String.IsNullOrEmpty(sfns)) {
			string[] fns = sfns.Split(new char[] { ',' });
			foreach (string fn in fns) {
				sfns = fn.Trim();
				AddFileCache(sfns);
			}
		}

		// Create key session file cache
		for (int i = 0; i < Ctrl.SessionCount; i++) {
			AGPSession Sess = Ctrl.SessionList.ElementAt(i);
			if (Sess.SessType == "key") {
				if (!String.IsNullOrEmpty(Sess.SessIFile)) {
					sfns = Sess.SessIFile.Trim();
					AddFileCache(sfns);
				}
			}
		}
	}
}
}
