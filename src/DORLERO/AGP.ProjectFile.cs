/*
 * Reads and writes the project model as XML, with JSON export and language-phrase files alongside.
 * Load deserializes the file, converts it to the current format or version when needed, patches
 * legacy settings, and may synchronize the database definition, menus and master/detail links.
 * Save removes temporary templates, validates, re-sorts, backs up, serializes, clears the shared
 * dirty flag and commits. The dirty flag, the loaded-property list and the project file name live
 * on AGPVars, so load, save and the dirty check all act on the same state. Failures are mostly
 * reported through Project.ProjErr rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace DORLERO {
	public partial class AGP {

		/// <summary>
		/// Drops every master/detail link whose master table, detail table or any related field no
		/// longer exists in the database definition.
		/// </summary>
		private void SyncMasterDetails() {
			// Links are collected first and deleted after the loop, so Project.MasterDetails is
			// not changed while it is being enumerated.
			List<AGPMasterDetail> mds = new List<AGPMasterDetail>(); // several may share a master
			foreach (AGPMasterDetail masterdetail in Project.MasterDetails) {
				bool dbOK = Project.DB.TableExist(masterdetail.MasterTable) && Project.DB.TableExist(masterdetail.DetailTable);
				if (dbOK) {
					AGPTable master = Project.DB.TableItem(masterdetail.MasterTable);
					AGPTable detail = Project.DB.TableItem(masterdetail.DetailTable);
					foreach (AGPRelation r in masterdetail.Relations) {
						// A single missing field on either side of any relation is enough to mark
						// the whole link broken.
						if (!master.FieldExist(r.MasterField) || !detail.FieldExist(r.DetailField)) {
							dbOK = false;
							break;
						}
					}
				}
				if (!dbOK)
					if (!mds.Contains(masterdetail))
						mds.Add(masterdetail);
			}
			foreach (AGPMasterDetail md in mds)
				Project.DeleteMasterDetail(md.MasterTable, md.DetailTable);
		}
		//sync menu with tables
		private void SyncMenu() {
			string mnu = string.Empty;
			List<int> delMenus = new List<int>();
			foreach (AGPMenu menu in Project._Menus) {
				// Only menus with no source and no custom URL count as table menus; for these
				// MenuUrl holds the table name.
				if (string.IsNullOrEmpty(menu.MenuSource) && !menu.MenuCustomUrl) {
					mnu = menu.MenuUrl;
					if (!Project.DB.TableExist(mnu) || !Project.DB.TableItem(mnu).TblLoaded) // Not exist or not loaded
						delMenus.Add(menu.MenuId);
				}
			}
			// Deletion runs after the scan for the same reason as in SyncMasterDetails: the menu
			// list must not change during enumeration.
			foreach (int mnuId in delMenus)
				Project.DeleteMenu(mnuId);
			// Each loaded table that has no menu yet gets a new menu entry titled with its
			// caption, so loaded tables and table menus end up matched.
			foreach (AGPTable tbl in Project.DB._Tables) {
				if (tbl.TblLoaded) { // Loaded
					if (!Project.MenuHasTable(string.Empty, tbl.TblName))
						Project.AddMenu(-1, tbl.TblCaption, -1, false, string.Empty, string.Empty, 0, string.Empty, tbl.TblName, false, 0, tbl.TblList && tbl.TblGen, -1, "", false);
				} // end if
			} // end for
		}

		// Save to Json file
		public void SaveToJsonFile(string jsonFile) {
			try {
				// The registry option chooses indented or compact JSON; any text that
				// ConvertToBoolean treats as false gives compact output.
				string optFormatJson = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "FormatJson");
				bool bFormatJson = common.ConvertToBoolean(optFormatJson);
				string strJson = Newtonsoft.Json.JsonConvert.SerializeObject(Project, (bFormatJson ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None));
				using (TextWriter txtProject = new StreamWriter(jsonFile)) {
					txtProject.Write(strJson);
					txtProject.Close();
				}
			} catch (Exception e) {
				// A write or serialization error is stored as the project error message and is not
				// rethrown.
				Project.ProjErr = e.Message;
			}
		}

		//Save project file
		public void Save(string projFile) {
			// Remove temporary View/Edit/Search/Register/Google Maps templates
			RemoveViewEditTemplates();

			// Validate project
			ValidateProject();

			// Sort seq
			SortSeq();

			// Backup
			string optionMaxBackupCount = common.LoadRegValue("HKCU", common.reg_Section_Settings_General, "MaxProjectBackupCount");
			// When the registry value is missing or unparsable, TryParse writes 0, which the next
			// check turns back into 10; a stored "0" or "-3" also ends up as 10, while "25" keeps
			// 25.
			int intMaxBackupCount = 10;
			Int32.TryParse(optionMaxBackupCount, out intMaxBackupCount);
			if (!(intMaxBackupCount > 0))
				intMaxBackupCount = 10;
			// The backup is taken before the project file is overwritten below.
			BackupProject(projFile, AGPVars.BackupFolder, intMaxBackupCount);

			XmlSerializer xmlProject = new XmlSerializer(typeof(AGPProject)); // Dim for project
			try {
				// Save project file
				string strProj = "Saving project";
				AGPVars.STATUS.ShowStatus2(lhWnd, strProj);
				AGPVars.STATUS.DispStatus("Please wait...");

				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				// An empty prefix mapped to an empty namespace stops XmlSerializer from adding the
				// default xsi and xsd declarations to the root element.
				ns.Add("", "");
				using (TextWriter txtProject = new StreamWriter(projFile)) {
					xmlProject.Serialize(txtProject, Project, ns);
					txtProject.Close();
				}

				// Reset is dirty flag
				ResetDirtyFlag();

				// The dirty flag is cleared only after the write succeeds; if serialization
				// throws, the flag, the commit and the project file name are all left untouched.
				AGPVars.STATUS.CloseStatus();

				// Commit
				CommitProject(projFile);

				// Set project file name
				AGPVars.ProjectFileName = projFile;
			} catch (Exception e) {
				AGPVars.STATUS.CloseStatus();
				Project.ProjErr = e.Message;
			}
		}

		/// <summary>
		/// Does nothing when the file is missing, so callers need not check first.
		/// </summary>
		private void DeleteFile(string fn) {
			if (File.Exists(fn))
				File.Delete(fn);
		}

		/// <summary>
		/// Bundles the project's four phrase collections into one object and writes it as XML;
		/// returns false and sets ProjErr on any failure.
		/// </summary>
		public bool SaveLanguagePhrasesToFile(string FileName) {
			AGPLanguagePhrases Phrases = new AGPLanguagePhrases();
			Phrases.ProjectPhrases = Project.ProjectPhrases;
			Phrases.MenuPhrases = Project.MenuPhrases;
			Phrases.TablePhrases = Project.TablePhrases;
			Phrases.FieldPhrases = Project.FieldPhrases;
			XmlSerializer xmlProject = new XmlSerializer(typeof(AGPLanguagePhrases)); // Dim for project
			try {
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", "");
				using (TextWriter txtProject = new StreamWriter(FileName)) {
					xmlProject.Serialize(txtProject, Phrases, ns);
					txtProject.Close();
				}
				return true;
			} catch (Exception e) {
				Project.ProjErr = e.Message;
				return false;
			} finally {
				Phrases = null;
			}
		}

		/// <summary>
		/// Replaces all four phrase collections at once from an XML file and returns false with
		/// ProjErr set on failure.
		/// </summary>
		public bool LoadLanguagePhrasesFromFile(string FileName) {
		  XmlSerializer xmlProject = new XmlSerializer(typeof(AGPLanguagePhrases));
		  XmlTextReader txtProject = new XmlTextReader(FileName);
		  // With no resolver, external DTDs and entities named in the file are not fetched.
		  txtProject.XmlResolver = null;
		  try {
			// The project is assigned only after deserialization succeeds, so a bad file leaves
			// the current phrases unchanged.
			AGPLanguagePhrases Phrases = (AGPLanguagePhrases)xmlProject.Deserialize(txtProject);
			Project.ProjectPhrases = Phrases.ProjectPhrases;
			Project.MenuPhrases = Phrases.MenuPhrases;
			Project.TablePhrases = Phrases.TablePhrases;
			Project.FieldPhrases = Phrases.FieldPhrases;
			Phrases = null;
		  } catch (Exception e) {
			Project.ProjErr = e.Message;
			return false;
		  } finally {
		  txtProject.Close();
		  }
		  return true;
		}

		public bool IsDirty() {
			return AGPVars.IsDirty;
		}

		private void ResetDirtyFlag() {
			AGPVars.IsDirty = false;
		}

		/// <summary>
		/// Writes the text either as ASCII, where characters outside ASCII become '?', or as UTF-8
		/// without a byte order mark; errors go to ProjErr.
		/// </summary>
		private void SaveDataToFile(string sFile, string sData, bool bAscii = false) {
			try {
				if (File.Exists(sFile)) {
					File.Delete(sFile);
				}
				if (bAscii) {
					using (StreamWriter sw = new StreamWriter(sFile, false, Encoding.ASCII)) {
						sw.Write(sData);
					}
				} else {
					UTF8Encoding utf8 = new UTF8Encoding(false);
					using (StreamWriter sw = new StreamWriter(sFile, false, utf8)) {
						sw.Write(sData);
					}
				}
			} catch (Exception e) {
				Project.ProjErr = e.Message;
			}
		}

		private string ConvertBoolean(object v) {
			try {
				// Anything Convert.ToBoolean accepts maps to "1" or "0"; null gives "0", and input
				// it cannot convert, such as "abc", is caught and also gives "0".
				return (Convert.ToBoolean(v) ? "1" : "0");
			} catch {
				return "0";
			}
		}

		// Save attribute
		private void SaveAttribute(XmlElement elem, string Name, string Value) {
			// SetNamedItem replaces an existing attribute of the same name, so saving twice
			// overwrites the value instead of duplicating it.
			XmlAttribute att = elem.OwnerDocument.CreateAttribute(Name);
			att.InnerText = Value;
			elem.Attributes.SetNamedItem(att);
		}

		// Save CDATA
		private void SaveCData(XmlElement elem, string val) {
			// The section is appended, so each call adds a further CDATA node to the element.
			XmlCDataSection xmlCData = elem.OwnerDocument.CreateCDataSection(val);
			elem.AppendChild(xmlCData);
		}

		/// <summary>
		/// Runs after every deserialization: it applies unknown attributes collected during load,
		/// then renumbers tables, fields, linked databases, extensions, master/details and custom
		/// scripts 1, 2, 3… in their current list order.
		/// </summary>
		private void UpdateProjectSettings() {
			if (Project.DB == null)
				return;
			// Update project settings
			foreach (AGPProject.AGProperty Prop in AGPVars.Properties_Loaded) // Set loaded properties
				SetV(Prop.Id, Prop.Value);
			// Reloads the settings object from the property list, so the values written by SetV
			// above are reflected there as well.
			Project.Settings.Load(ref Project.Properties);

			// Update tables seq
			int intTbl = 0;
			foreach (AGPTable tbl in Project.DB._Tables) {
				intTbl = intTbl + 1;
				tbl.TblSeq = intTbl;
				int intFld = 0;
				foreach (AGPField fld in tbl._Fields) {
					intFld = intFld + 1;
					fld.FldSeq = intFld;
				}

				// For old project file that not contains TblLoaded property
				if (!tbl.TblLoaded && (!Project.DynamicLoadDB || intFld > 0))
					tbl.TblLoaded = true;
			}

			// Update db seq
			int intDB = 0;
			foreach (AGPLinkDatabase db in Project.LinkDBs) {
				intDB = intDB + 1;
				db.DBSeq = intDB;
				// DBVar is reset to the database ID each time, so a value read from the file is
				// not kept.
				db.DBVar = db.DBID;
			}

			// Update extensions seq
			int intExtensions = 0;
			foreach (AGPExtension ext in Project._Extensions) {
				intExtensions = intExtensions + 1;
				ext.Seq = intExtensions;

				// Check Extension XML & properties
				ext.Folder = GetExtensionFolder(AGPVars.ProductName, AGPVars.ProductVersion, ext.XmlFile, false);
				if (!String.IsNullOrEmpty(ext.XmlFile)) {
					string extPath = ext.Folder;
					if (!String.IsNullOrEmpty(extPath)) {
						string extFilePath = common.CombinePath(extPath, ext.XmlFile);
						try {
							XmlDocument xmlDoc = new XmlDocument();
							xmlDoc.XmlResolver = null;
							xmlDoc.Load(extFilePath);
							XmlNode xmlNode = xmlDoc.DocumentElement;
							// Property definitions for the project, database, each table and each
							// field are reloaded from the extension's own XML, each level from its
							// own Attribute path.
							ext.PROJ.ExtProperties.Load(xmlNode, "//Project/Attribute", ref ext.PROJ.Properties, false);
							ext.PROJ.DB.ExtProperties.Load(xmlNode, "//Project/Database/Attribute", ref ext.PROJ.DB.Properties, false);
							foreach (AGPExtTable extTable in ext.PROJ.DB._Tables) {
								extTable.ExtProperties.Load(xmlNode, "//Project/Database/Table/Attribute", ref extTable.Properties, false);
								foreach (AGPExtField extField in extTable._Fields) {
									extField.ExtProperties.Load(xmlNode, "//Project/Database/Table/Field/Attribute", ref extField.Properties, false);
								}
							}
						} catch { }
					}
				}
			}

			// Update master/detail seq
			int intMasterDetails = 0;
			foreach (AGPMasterDetail md in Project.MasterDetails) {
				intMasterDetails = intMasterDetails + 1;
				md.Seq = intMasterDetails;
			}

			// Update custom scripts seq
			int Idx = 0;
			foreach (AGPCustomScript script in Project.CustomScripts) {
				Idx = Idx + 1;
				script.Seq = Idx;
			}
		}

		// Sort seq
		private void SortSeq() {
			// Does nothing when there is no database, so a project without database info can still
			// be saved.
			if (Project.DB == null)
				return;
			// Sort by extensions seq
			Project._Extensions.Sort((x, y) => x.Seq.CompareTo(y.Seq));
			// Sort master/detail by seq
			Project.MasterDetails.Sort((x, y) => x.Seq.CompareTo(y.Seq));
			// Sort fields by field seq
			foreach (var tbl in Project.DB._Tables)
				tbl._Fields.Sort((x, y) => x.FldSeq.CompareTo(y.FldSeq));
			// Sort tables by table seq
			Project.DB._Tables.Sort((x, y) => x.TblSeq.CompareTo(y.TblSeq));
		}

		// Load project, set Sync
		public void Load(string projFile, bool Sync) {
			// A second load is refused while a project is initialized; the message is reported
			// through ProjErr.
			if (ProjInit) {
				Project.ProjErr = "Project already loaded.";
				return;
			}
			LoadDefault();
			try {
				Project.ProjErr = string.Empty;

				// Load project file
				string strProj = "Loading " + common.GetFileName(projFile);
				AGPVars.STATUS.ShowStatus2(lhWnd, strProj);
				AGPVars.STATUS.DispStatus("Please wait...");
				// The status window is closed before the result is checked, so a failed load does
				// not leave it open.
				bool loadOK = LoadProject(projFile);
				AGPVars.STATUS.CloseStatus();
				if (!loadOK)
					return;
				string ProjVer = Project.Version;

				// Convert project file if necessary
				bool dirty = false;
				// A file whose extension differs from the current project extension is first
				// converted to a new file, and loading then continues from that file; the project
				// is marked dirty so the converted result is saved.
				if (common.GetFileExtension(projFile).ToLowerInvariant() != AGPVars.ProjectExt) {
					strProj = "Converting project file to " + AGPVars.ProductDispName;
					AGPVars.STATUS.ShowStatus2(lhWnd, strProj);
					AGPVars.STATUS.DispStatus("Please wait...");
					ewconvert.EWConverter.Converter conv = new ewconvert.EWConverter.Converter();
					string newProjFile = conv.ConvertProject(projFile, AGPVars.ProductCode, AGPVars.ProductFullVersion);
					loadOK = LoadProject(newProjFile);
					AGPVars.STATUS.CloseStatus();
					if (!loadOK) {
						conv = null;
						Project.ProjErr = "Unable to convert project file from '" + common.GetFileExtension(projFile) + "' to '" + AGPVars.ProjectExt + "'.";
						return;
					}
					projFile = newProjFile;
					ProjVer = Project.Version;
					dirty = true;
					conv = null;
				}

				// Check version
				int chk = CheckVersion(ProjVer, AGPVars.ProjectFileVersion);
				if (chk < -1) {
					strProj = "Converting project file to new version (" + AGPVars.ProductFullMetaVersion + ")";
					AGPVars.STATUS.ShowStatus2(lhWnd, strProj);
					AGPVars.STATUS.DispStatus("Please wait...");
						ewconvert.EWConverter.Converter conv = new ewconvert.EWConverter.Converter();
						string newProjFile = conv.ConvertProject(projFile, AGPVars.ProductCode, AGPVars.ProductFullVersion);
						loadOK = LoadProject(newProjFile);
						AGPVars.STATUS.CloseStatus();
						if (!loadOK) {
							// If loading the version-converted file fails, the original file is
							// reloaded and loading goes on with it.
							loadOK = LoadProject(projFile);
						} else {
							projFile = newProjFile;
							dirty = true;
						}
						conv = null;
				} else if (chk == 2) {
					Project.ProjErr = "Project file version (" + ProjVer + ") newer than software (" + AGPVars.ProductFullVersion + "). Please check.";
					return;
				}

				if (String.IsNullOrEmpty(Project.SmtpServer)) {
					Project.SmtpServer = "localhost";
					Project.SmtpServerPort = 25;
				}

				// Default theme value from theme.json
				string ThemeBrandPrimary = Convert.ToString(GetV("ThemeBrandPrimary"));
				if (!string.IsNullOrEmpty(ThemeBrandPrimary)) {
					// A seven-character hex color such as "#1A2B3C" becomes "darken(#1a2b3c,
					// 6.5%)"; values in any other form, or already wrapped, are left alone.
					if (ThemeBrandPrimary.StartsWith("#") && ThemeBrandPrimary.Length == 7) {
						SetV("ThemeBrandPrimary", "darken(" + ThemeBrandPrimary.ToLowerInvariant() + ", 6.5%)");
					}
				}
				// Remove old properties
				AGPProject.AGProperty themeTableHeaderBackColorFrom = Project.PropertyItem("ThemeTableHeaderBackColorFrom");
				if (themeTableHeaderBackColorFrom != null)
					Project.Properties.Remove(themeTableHeaderBackColorFrom);
				AGPProject.AGProperty themeTableHeaderBackColorTo = Project.PropertyItem("ThemeTableHeaderBackColorTo");
				if (themeTableHeaderBackColorTo != null)
					Project.Properties.Remove(themeTableHeaderBackColorTo);
				// A missing or empty margin value gets the default "15".
				string ThemeFormGroupMarginBottom = Convert.ToString(GetV("ThemeFormGroupMarginBottom"));
				if (string.IsNullOrEmpty(ThemeFormGroupMarginBottom)) {
					SetV("ThemeFormGroupMarginBottom", "15");
				}

				// Update AppCompatVersion
				string relatedProjFile = Project.AppRelatedProject;
				if (!string.IsNullOrEmpty(relatedProjFile)) {
					if (File.Exists(relatedProjFile)) {
						try {
							XmlDocument xmlDoc = new XmlDocument();
							xmlDoc.XmlResolver = null;
							xmlDoc.Load(relatedProjFile);
							XmlNode xmlNode = xmlDoc.DocumentElement;
							string strProduct = common.GetNodeAtt(xmlNode, "Product");
							string strAppCompatVersion = common.GetNodeAtt(xmlNode, "Version");
							int verMax = 0;
							if (!string.IsNullOrEmpty(strAppCompatVersion)) {
								// Only the part before the first dot is used: a related project
								// Version of "12.3" gives 12, and a result of 0 leaves
								// AppCompatVersion unchanged.
								Int32.TryParse(strAppCompatVersion.Split('.')[0], out verMax);
								if (verMax > 0)
									Project.AppCompatVersion = verMax;
							}
							int verCur = 0;
							Int32.TryParse(AGPVars.ProductMajorVersion, out verCur);
							string strAppCompatVersionCur = common.GetNodeAtt(xmlNode, "AppCompatVersion");
							// verMax is reused here to hold the related project's AppCompatVersion
							// attribute; when it differs from the product's major version, the
							// attribute is updated and the related file is backed up and then
							// rewritten.
							Int32.TryParse(strAppCompatVersionCur, out verMax);
							if (verCur != verMax) {
								XmlElement elemProject = (XmlElement)xmlNode;
								elemProject.SetAttribute("AppCompatVersion", verCur.ToString());
								string backupFolder = AGPVars.PersonalFolder + "\\" + strProduct + "\\Backup";
								common.ForceFolder(backupFolder);
								BackupProject(relatedProjFile, backupFolder, 10);
								xmlDoc.Save(relatedProjFile);
							}
						} catch {}
					}
				}

				// Signals dirty
				AGPVars.IsDirty = dirty;

				// Check ProjID, create if necessary
				CheckProjectID();

				// Upgrade to current version
				if (Project.Version != AGPVars.ProductFullVersion)
					Project.Version = AGPVars.ProductFullVersion;

				// Check custom template, if not found, get from registry
				if (!File.Exists(Project.Template)) {
					common.reg_ValueKey = "Template";
					// The registry default is used whenever the stored template path does not
					// exist on disk.
					Project.Template = common.LoadRegValue("HKCU", common.reg_Section_Settings_Project, common.reg_ValueKey);
				}

				if (Project.DB != null) { // Has DB info
					// Synchronization happens only when both the project's AutoSync setting and
					// the caller's Sync argument are true.
					if (Project.AutoSync & Sync) { // Auto sync?
						int chkdb = CheckDB();
						if (chkdb != 0) {
							// Button index 0 is "Keep"; choosing "Update" synchronizes the
							// definition with the changed database.
							AGPVars.p_bKeep = AGPVars.STATUS.ShowStatus3("Database changed", "Do you want to keep old definition or update to new definition?", "Keep,Update") == 0;
							if (!AGPVars.p_bKeep)
								SynchronizeDB(true);
						}

						// Check if any error
						if (!String.IsNullOrEmpty(Project.ProjErr)) {
							// The continue-or-stop prompt is shown only when the error belongs to
							// the main database; answering "No" (index 1) clears the project and
							// stops loading.
							if (Project.DB.DBID == Project.ProjErrDb) {
								if (AGPVars.STATUS.ShowStatus3("Load database failed", Project.ProjErr + "\r\n\r\nDo you want to continue loading project?", "Yes,No") == 1) {
									DeleteProj(); // Clear project
									Project.ProjErrDb = Project.ProjErr;
									return;
								}
							}
							// In every other case the error is cleared, so a database error does
							// not stop the load.
							Project.ProjErrDb = string.Empty;
							Project.ProjErr = string.Empty;
						}
					}
					//Sync menus
					SyncMenu();

					// Check table variable
					CheckTblVar(false);
				} else {
					Project.ProjErr = "No Database Information in Project File.";
				}

				// Load default extensions if not defined
				if (string.IsNullOrEmpty(Project.ProjErr)) {
					// Default extensions are added only when loading produced no error and the
					// project defines none.
					if (Project.ExtensionCount == 0) { // No extension in project
						LoadDefaultExtensions();
					}
				}

				// Set DBDataTypeCompat
				SetDBDataTypeCompat();

				// Set project file name
				AGPVars.ProjectFileName = projFile;
			} catch (Exception e) {
				Project.ProjErr = e.Message;
				return;
			}
		}

		private void SetDBDataTypeCompat() {
			// Resets the compatibility flag on the main database and on every linked database,
			// then sets it again for each database that is SQL Server and has a loaded table with
			// a matching field type.
			bool chk = true, dbOld = false;
			Project.DB.DBDataTypeCompat = false;
			foreach (AGPLinkDatabase linkDB in Project.LinkDBs) {
				linkDB.DBDataTypeCompat = false;
			}
			foreach (AGPTable tbl in Project.DB._Tables) {
				if (tbl.TblLoaded) { // Check loaded only
					if (tbl.TblType == "TABLE" || tbl.TblType == "VIEW" || tbl.TblType == "CUSTOMVIEW") {
						chk = Project.DB.DBType.ToUpperInvariant().Contains("MICROSOFT SQL SERVER");
						dbOld = Project.DB.DBDataTypeCompat;
						// Once a database's flag is true, further tables are not checked, so one
						// matching table is enough.
						if (chk && !dbOld)
							Project.DB.DBDataTypeCompat = GetDataTypeCompat(tbl);
					}
					else if (tbl.TblType == "LINKTABLE") {
						string linkID = tbl.LinkDBID;
						// A link table whose linked database ID is not found is skipped.
						if (Project.LINKDBS.DBExist(linkID)) {
							AGPLinkDatabase linkDB = Project.LINKDBS.Item(linkID);
							chk = linkDB.DBType.ToUpperInvariant().Contains("MICROSOFT SQL SERVER");
							dbOld = linkDB.DBDataTypeCompat;
							if (chk && !dbOld) linkDB.DBDataTypeCompat = GetDataTypeCompat(tbl);
						}
					}
				}
			}
		}

		// Check Microsoft SQL Server date/time fields
		private bool GetDataTypeCompat(AGPTable Tbl) {
			// Returns true as soon as any field has type code 141, 145 or 146; a table with no
			// fields returns false.
			foreach (AGPField fld in Tbl._Fields) {
				if (fld.FldType == 141 || fld.FldType == 145 || fld.FldType == 146)
					return true;
			}
			return false;
		}

		// Load project
		private bool LoadProject(string sProjFile) {
			XmlSerializer objProjectReader = new XmlSerializer(typeof(AGPProject));
			// Init properties
			AGPVars.Properties_Loaded = null;
			// The list is recreated before each deserialization so that unknown attributes from an
			// earlier load are not applied again.
			AGPVars.Properties_Loaded = new List<AGPProject.AGProperty>();
			objProjectReader.UnknownAttribute += new XmlAttributeEventHandler(LoadUnknownAttribute);
			XmlTextReader txtProject = new XmlTextReader(sProjFile);
			txtProject.XmlResolver = null;
			try {
				AGPVars.LoadExtensionException = false;
				// Unknown attributes met here are routed to LoadUnknownAttribute, which fills the
				// list used by UpdateProjectSettings.
				AGPVars.PROJ = (AGPProject)objProjectReader.Deserialize(txtProject);

				UpdateProjectSettings();
				SetTableKey();

				// Set table variable
				AGPVars.PROJ.DB.SetTableItem(1); // Clicked on the first table
			} catch (InvalidOperationException e) {
				// XmlSerializer wraps read and format errors in InvalidOperationException; other
				// exception types are not caught here and propagate to the caller.
				Project.ProjErr = " Message: " + e.Message + ", Inner exception: " + e.InnerException + ", Source: " + e.Source + ", Stack trace: " + e.StackTrace;
				return false;
			} finally {
				txtProject.Close();
			}
			return true;
		}

		// Load unknown attribute
		private void LoadUnknownAttribute(object sender, XmlAttributeEventArgs e) {
			// Unknown attributes on the project are queued for later application; those on
			// extension project, database, table or field objects are stored directly into that
			// object's properties and set the extension flag.
			if (e.ObjectBeingDeserialized is AGPProject) {
				SetProperty_Loaded(e.Attr.Name, e.Attr.Value);
			} else if (e.ObjectBeingDeserialized is AGPExtProj) {
				AGPVars.LoadExtensionException = true;
				AGPExtProj ProjExt = (AGPExtProj)e.ObjectBeingDeserialized;
				ProjExt.ExtProperties.SetProperty(ref ProjExt.Properties, e.Attr.Name, e.Attr.Value);
			} else if (e.ObjectBeingDeserialized is AGPExtDb) {
				AGPVars.LoadExtensionException = true;
				AGPExtDb DBExt = (AGPExtDb)e.ObjectBeingDeserialized;
				DBExt.ExtProperties.SetProperty(ref DBExt.Properties, e.Attr.Name, e.Attr.Value);
			} else if (e.ObjectBeingDeserialized is AGPExtTable) {
				AGPVars.LoadExtensionException = true;
				AGPExtTable TblExt = (AGPExtTable)e.ObjectBeingDeserialized;
				TblExt.ExtProperties.SetProperty(ref TblExt.Properties, e.Attr.Name, e.Attr.Value);
			} else if (e.ObjectBeingDeserialized is AGPExtField) {
				AGPVars.LoadExtensionException = true;
				AGPExtField FldExt = (AGPExtField)e.ObjectBeingDeserialized;
				FldExt.ExtProperties.SetProperty(ref FldExt.Properties, e.Attr.Name, e.Attr.Value);
			}
		}

		private void CheckProjectID() {

			// Generate new GUID if empty for legacy mode
			if (string.IsNullOrEmpty(Project.ProjID)) Project.ProjID = AGPVars.STATUS.GetGUID();

			// Make sure the app related project has a project ID
			string relatedProjFile = Project.AppRelatedProject;
			if (!string.IsNullOrEmpty(relatedProjFile)) {
				if (File.Exists(relatedProjFile)) {
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					try {
						xmlDoc.Load(relatedProjFile);
						XmlNode xmlNode = xmlDoc.DocumentElement;
						string strProjID = common.GetNodeAtt(xmlNode, "ProjID");
						// The related project file is rewritten only when its ProjID attribute is
						// missing or empty; a read or save failure is ignored.
						if (string.IsNullOrEmpty(strProjID)) {
							strProjID = AGPVars.STATUS.GetGUID();
							xmlDoc.DocumentElement.SetAttribute("ProjID", strProjID);
							xmlDoc.Save(relatedProjFile);
						}
					} catch (Exception) {
					}
				}
			}
		}
  }
}  // end namespace
