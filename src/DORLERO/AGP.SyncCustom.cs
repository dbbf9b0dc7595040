/*
 * Synchronizes the project's stored tables, views, custom views, link tables and reports against
 * freshly loaded schemas, and records each change as a sync item. Each sync follows one pattern.
 * First it marks custom fields as synced and all other fields as unsynced. Next it matches schema
 * fields by name and native type, then by name alone (a type change), and adds any field still
 * unmatched. Finally it deletes whatever is still unsynced. The SyncAll* methods wrap one table
 * type in a status window and renumber the tables at the end. Link tables first pass through
 * SyncLinkDialogue, so the user can map new schema fields onto old ones before any unmatched field
 * is deleted.
 */
namespace DORLERO
{
	using System;
	using System.Linq;
	using System.Xml.XPath;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Data;
    using System.Globalization;
	using ewUtils;


	public partial class AGP
	{
		#region "Synchronize"
        // Synchronize link tables dialogue
        void SyncLinkDialogue(ref AGPTable Tbl, AGPTable SchemaTbl)
        {
            // newfld collects schema field names that have no project field of the same name, and
            // oldfld collects non-custom project fields that have no schema counterpart.
            List<string> oldfld = new List<string>();
            List<string> newfld = new List<string>();
            // Tables that are not loaded, or calls with a null argument, do nothing.
            if (Tbl != null && Tbl.TblLoaded && SchemaTbl != null)
            {
                // Custom fields start as synced, so they are never offered as old names to map.
                foreach (AGPField Fld in Tbl._Fields)
                {
                    if (Fld.FldIsCustom)
                        Fld.FldSync = true;
                    else
                        Fld.FldSync = false;
                }
                newfld.Clear();
                oldfld.Clear();
                // Matching here is by name only, with no native type check, unlike the matching in
                // SyncLinkTable.
                foreach (AGPField SchemaFld in SchemaTbl._Fields)
                {
                    if (Tbl.FieldExist(SchemaFld.FldName))
                        Tbl.FieldItem(SchemaFld.FldName).FldSync = true;
                    else
                        newfld.Add(SchemaFld.FldName);
                }
                foreach (AGPField Fld in Tbl._Fields)
                {
                    if (!Fld.FldSync)
                        oldfld.Add(Fld.FldName);
                }
                // The mapping form is shown only when both sides have leftovers, e.g. the schema
                // adds "CustName" while the project still holds "Name".
                if (newfld.Count > 0 && oldfld.Count > 0)
                {
                    // The returned list runs parallel to newfld: each entry is either the old name
                    // the user picked or the new name itself, so oldnames[i] == newnames[i] means
                    // "leave this field alone".
                    string[] oldnames = MatchNewNames("Link Table: " + Tbl.TblName + " - New fields found in schema",
														"To use old settings, please select the old fields which you would like to map to the new fields",
														"New field", "Old field", newfld, oldfld).ToArray();
                    string[] newnames = newfld.ToArray();
                    for (int i = 0; i < newnames.Length; i++)
                    {
                        if (oldnames[i] != newnames[i])
                        {

                            // Renaming the old field to the new name lets SyncLinkTable match it
                            // later and keep its settings, instead of deleting it and adding a
                            // blank field.
                            Tbl.ChangeField(oldnames[i], newnames[i]);
                            // The rename is logged only if a field with the new name exists after
                            // ChangeField.
                            if (Tbl.FieldExist(newnames[i]))
                            {
					            AddSyncItem("C", "Field", Tbl.TblName, oldnames[i], "Rename " + oldnames[i] + " to " + newnames[i], Tbl.TblName, newnames[i]);
                            }
                            // Master/detail relations that name the old field on either side are
                            // repointed to the new name, so links stay valid after the rename.
                            foreach (AGPMasterDetail Md in Project.MasterDetails)
                            {
                                if (Md.MasterTable == Tbl.TblName)
                                {
                                    foreach (AGPRelation Rel in Md.Relations)
                                    {
                                        if (Rel.MasterField == oldnames[i])
                                            Rel.MasterField = newnames[i];
                                    }
                                }
                                if (Md.DetailTable == Tbl.TblName)
                                {
                                    foreach (AGPRelation Rel in Md.Relations)
                                    {
                                        if (Rel.DetailField == oldnames[i])
                                            Rel.DetailField = newnames[i];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Shows a two-column mapping form and returns one name per entry of newNameList, in the
		/// same order.
		/// </summary>
		private List<string> MatchNewNames(string caption, string title, string leftColumnCaption, string rightColumnCaption,
			List<string> newNameList, List<string> oldNameList)
		{
			MappingForm frm = new MappingForm();

			// Set options
			frm.Caption = caption;
			frm.Title = title;
			frm.LeftColumnCaption = leftColumnCaption;
			frm.RightColumnCaption = rightColumnCaption;

			// Each new name becomes a row, and each old name becomes a selectable option for those
			// rows.
			for (int i = 0; i < newNameList.Count; i++)
				frm.AddItem(newNameList.ElementAt(i));

			for (int i = 0; i < oldNameList.Count; i++)
				frm.AddOption(oldNameList.ElementAt(i));

			if (frm.Execute())
			{

				List<string> oList = new List<string>();
				// oList is built parallel to newNameList, so the caller can pair the two by index.
				for (int i = 0; i < newNameList.Count; i++)
				{
					string str = frm.GetItem(newNameList.ElementAt(i));
					// A row left empty falls back to its own new name, which the caller reads as
					// "no mapping".
					if (!string.IsNullOrEmpty(str))
						oList.Add(str);
					else
						oList.Add(newNameList.ElementAt(i));
				}
				frm = null;
				return oList;
			}
			else
			{
                frm = null;
				// When Execute returns false, the input list itself comes back, so every pair
				// compares equal and the caller renames nothing.
				return newNameList;

			}

		}

		/// <summary>
		/// Synchronize schema against project schema
		/// </summary>
		/// <param name="TableName"></param>
		void SyncSchema(string TableName="")
		{
			// The host is taken from the schema only when the project's host is empty; the DBMS
			// version is copied whenever the schema has one.
			if (string.IsNullOrEmpty(Project.DB.DBHost) && !string.IsNullOrEmpty(Project.DBSchema.DBHost))
				Project.DB.DBHost = Project.DBSchema.DBHost;
			if (!string.IsNullOrEmpty(Project.DBSchema.DBDBMSVer))
				Project.DB.DBDBMSVer = Project.DBSchema.DBDBMSVer;
			// An empty TableName means a full sync: the status window is shown and the connection
			// properties are copied across. A table name limits every pass below to that one table
			// and runs without status.
			bool dispStatus = string.IsNullOrEmpty(TableName);
			if (dispStatus)
			{
				Project.DB.DBHost = Project.DBSchema.DBHost;
				Project.DB.DBDBMSVer = Project.DBSchema.DBDBMSVer;
				Project.DB.DBProviderName = Project.DBSchema.DBProviderName;
				string status = "Synchronizing Tables and Views";
				AGPVars.STATUS.ShowStatus2(lhWnd, status);
				AGPVars.STATUS.DispStatus("Please wait...");
			}

            // First pass over in-scope tables and views: clears sync flags and messages. Any table
            // or field still unsynced after the schema pass is deleted further down.
            foreach (AGPTable Tbl in Project.DB._Tables)
            {
                if ((string.IsNullOrEmpty(TableName) || TableName == Tbl.TblName) &&
                (Tbl.TblType == "TABLE" || Tbl.TblType == "VIEW"))
                {

						Tbl.TblSync = false;
						Tbl.TblSyncMessage = String.Empty;
						foreach (AGPField Fld in Tbl._Fields)
						{
							if (Fld.FldIsCustom)
								Fld.FldSync = true;
							else
								Fld.FldSync = false;
							Fld.FldSyncMessage = String.Empty;
						}

                }
            }

			// Second pass walks the schema tables and views, updating, retyping or adding the
			// matching project tables.
			foreach (AGPTable SchemaTbl in Project.DBSchema._Tables)
			{
				if ((string.IsNullOrEmpty(TableName) || TableName == SchemaTbl.TblName) &&
				(SchemaTbl.TblType == "TABLE" || SchemaTbl.TblType == "VIEW"))
				{
					// An existing table counts as a match only if both its name and its type
					// agree.
					AGPTable sTbl = Project.DB._Tables.Find(t => t.TblName == SchemaTbl.TblName && t.TblType == SchemaTbl.TblType);
					if (sTbl != null)
					{
						// A matched table survives even when it is not loaded, but only loaded
						// tables get field-level sync.
						sTbl.TblSync = true;
						if (sTbl.TblLoaded)
						{
							// With bInit false, the project's key is kept unless it is empty.
							CopyTableSchema(ref sTbl, SchemaTbl, false);

							foreach (AGPField SchemaFld in SchemaTbl._Fields)
							{
								// An exact name and native-type match keeps the field and its
								// settings; the custom flag is cleared because the field is now a
								// real column.
								AGPField sFld = sTbl._Fields.Find(f => f.FldName == SchemaFld.FldName && f.NativeDataType == SchemaFld.NativeDataType);
								if (sFld != null)
								{
									sFld.FldSync = true;
									if (sFld.FldIsCustom)
										sFld.FldIsCustom = false;
									CopyFieldSchema(SchemaFld, ref sFld, false);
								}
								else
								{
									// Same name with a different type: the change is logged and
									// the schema is copied. Data-type defaults are reloaded only
									// when GetFieldType puts the old and new types in different
									// categories.
									sFld = sTbl.FieldItem(SchemaFld.FldName);
									if (sFld != null)
									{

											if (SchemaFld.NativeDataType != sFld.NativeDataType)	// diff type
											{
													sFld.FldSyncMessage = "Changed type from " + sFld.NativeDataType + " to " + SchemaFld.NativeDataType;
													AddSyncItem("C", "Field", sTbl.TblName, sFld.FldName, sFld.FldSyncMessage);
													sFld.FldSync = true;
													CopyFieldSchema(SchemaFld, ref sFld, false);
													if (AGPVars.GetFieldType(SchemaFld.FldType) != AGPVars.GetFieldType(sFld.FldType))
														sFld.LoadFldDataTypeDefault();
											}
									}
									else
									{
										// A field unknown to the project is added, initialized
										// from the schema with bInit true, and registered with the
										// extensions.
										if (sTbl.AddField(SchemaFld.FldName))
										{

											sFld = sTbl.FieldItem(SchemaFld.FldName);
											sFld.FldSyncMessage = "Added field";
											AddSyncItem("A", "Field", sTbl.TblName, sFld.FldName, sFld.FldSyncMessage);
											sFld.FldSync = true;
											CopyFieldSchema(SchemaFld, ref sFld, true);

											AddFieldToExtensions(sTbl.TblName, sFld.FldName);
										}
									}
								}
							}
							// Field sequence numbers are reassigned from 1 after the additions.
							sTbl.SetFieldSeq(1);
							if (sTbl.TblType == "TABLE")
							{
								// Keys are compared after SortKey, so an order-only difference
								// raises no prompt. An answer of 1 replaces the key with the
								// schema's; any other answer keeps the project key.
								if (common.SortKey(sTbl.TblKey) != common.SortKey(SchemaTbl.TblKey))
								{
									int answer = AGPVars.STATUS.ShowStatus3("Primary key for '" + sTbl.TblName + "' has been modified", "Do you want to keep or update the primary key?", "Keep,Update");
									if (answer == 1)
									{
										sTbl.TblSyncMessage = "Changed key from " + sTbl.TblKey + " to " + SchemaTbl.TblKey;
										AddSyncItem("C", sTbl.TblType, sTbl.TblName, String.Empty, sTbl.TblSyncMessage);
										sTbl.TblKey = SchemaTbl.TblKey;
									}
								}
							}
							// Runs after the key decision, so field settings follow whichever key
							// was kept.
							SetFldFromTblKey(sTbl.TblName);
						}
					}
					else // Add
					{
						// No match on both name and type, so either the name exists with another
						// type or the table is new.
						bool bChangeTable = false;
						sTbl = Project.DB.TableItem(SchemaTbl.TblName);

						if (sTbl != null) // swap type
						{
							if (sTbl.TblType != SchemaTbl.TblType)
							{
								sTbl.TblSyncMessage = "Changed type from " + sTbl.TblType + " to " + SchemaTbl.TblType;
								AddSyncItem("C", sTbl.TblType, sTbl.TblName, String.Empty, sTbl.TblSyncMessage);
								bChangeTable = true;
								// On a type swap the old fields are discarded, so every schema
								// field is re-added below as new.
								sTbl._Fields.Clear();
							}
						}
						else // add
						{
                            // If AddTable fails, bChangeTable stays false and the schema table is
                            // skipped.
                            if (Project.DB.AddTable(SchemaTbl.TblName))
							{
								sTbl = Project.DB.TableItem(SchemaTbl.TblName);
								sTbl.TblSyncMessage = "Add " + SchemaTbl.TblType;
								AddSyncItem("A", SchemaTbl.TblType, sTbl.TblName, String.Empty, sTbl.TblSyncMessage);
								sTbl.TblSchema = SchemaTbl.TblSchema;
								bChangeTable = true;
							}
						}
						if (bChangeTable)
						{
							sTbl.TblSync = true;
							sTbl.TblType = SchemaTbl.TblType;
							// Under dynamic loading the table is only registered as not loaded and
							// not generated; otherwise it is fully initialized, its fields are
							// added and it is registered with the extensions.
							if (Project.DynamicLoadDB)
							{
								sTbl.TblLoaded = false;
								sTbl.TblGen = false;
							}
							else
							{
								sTbl.TblLoaded = true;
								sTbl.TblGen = true;
								CopyTableSchema(ref sTbl, SchemaTbl, true);

								foreach (AGPField SchemaFld in SchemaTbl._Fields)
								{
									if (sTbl.AddField(SchemaFld.FldName))
									{
										AGPField sFld = sTbl.FieldItem(SchemaFld.FldName);
										sFld.FldSyncMessage = "New field";
										AddSyncItem("A", "Field", sTbl.TblName, sFld.FldName, sFld.FldSyncMessage);
										CopyFieldSchema(SchemaFld, ref sFld, true);
										sFld.FldSync = true;
									}
								}
								AddTableToExtensions(sTbl.TblName);
							}
						}
					}
				}
			}
			// Third pass: in-scope tables still unsynced have no schema counterpart. Their names
			// are collected first and deleted after the loop, so _Tables is not changed while it
			// is being enumerated.
			List<string> tbldel = new List<string>();
			foreach (AGPTable Tbl in Project.DB._Tables)
			{
				if ((string.IsNullOrEmpty(TableName) || Tbl.TblName == TableName) &&
				(Tbl.TblType == "TABLE" || Tbl.TblType == "VIEW"))
				{
					if (!Tbl.TblSync)
					{
						// A delete item is logged for the table and for each of its fields before
						// the table is removed.
						AddSyncItem("D", Tbl.TblType, Tbl.TblName, String.Empty, "Delete table");
						foreach (AGPField Fld in Tbl._Fields)
						{
							AddSyncItem("D", "Field", Tbl.TblName, Fld.FldName, "Delete field");
						}
						tbldel.Add(Tbl.TblName);
					}
				}
			}

			foreach(string delname in tbldel)
				Project.DB.DeleteTable(delname);

			// Fourth pass: unsynced fields of the remaining tables are deleted, reusing tbldel as
			// a per-table list of field names.
			foreach (AGPTable Tbl in Project.DB._Tables)
			{
				if ((string.IsNullOrEmpty(TableName) || Tbl.TblName == TableName) &&
				(Tbl.TblType == "TABLE" || Tbl.TblType == "VIEW"))
				{
					tbldel.Clear();
					foreach (AGPField Fld in Tbl._Fields)
					{
						if (!Fld.FldSync)
						{
							AddSyncItem("D", "Field", Tbl.TblName, Fld.FldName, "Delete field");
							tbldel.Add(Fld.FldName);
						}
					}

					foreach (string delname in tbldel)
						Tbl.DeleteField(delname);
				}
			}

            Project.DB.SetTableSeq(1);

			// The status window is closed only on a full sync, which is the only case where it was
			// opened.
			if (dispStatus)
			{
				AGPVars.STATUS.CloseStatus();
			}
		}
		/// <summary>
		/// Appends one entry to SyncList. This file uses the action codes "A" (add), "C" (change)
		/// and "D" (delete), with ItemType "Field" or a table type. The new names are filled only
		/// for renames.
		/// </summary>
		void AddSyncItem(string Action, string ItemType, string TableName, string FieldName, string ItemMessage, string NewTableName="", string NewFieldName="")
		{
			AGSyncItem Item = new AGSyncItem();
            Item.ItemAction = Action;
            Item.ItemType = ItemType;
			Item.ItemTableName = TableName;
			Item.ItemFieldName = FieldName;
			Item.ItemMessage = ItemMessage;
			Item.ItemNewTableName = NewTableName;
			Item.ItemNewFieldName = NewFieldName;
			SyncList.Add(Item);
		}
		// Copy table properties of a schema table
		void CopyTableSchema(ref AGPTable Tbl, AGPTable SchemaTbl, bool bInit)
		{
			// The updatable flag and the SQL are always copied. bInit true is used for newly added
			// tables and also copies type, key and defaults; otherwise the project key is kept
			// unless it is empty.
			Tbl.TblUpdatable = SchemaTbl.TblUpdatable;
			Tbl.TblSQL = SchemaTbl.TblSQL;
			if (bInit)
			{
				Tbl.TblType = SchemaTbl.TblType;
				Tbl.TblKey = SchemaTbl.TblKey;
				Tbl.LoadTableDefault();
			}
			else
			{
				if (string.IsNullOrEmpty(Tbl.TblKey))
					Tbl.TblKey = SchemaTbl.TblKey;
			}
		}

		// Copy field properties of a schema field
		void CopyFieldSchema(AGPField SrcFld, ref AGPField DestFld, bool bInit)
		{
			if (SrcFld == null) return;
			if (DestFld == null) return;
			DestFld.FldType = SrcFld.FldType;
			DestFld.FldTypeName = SrcFld.FldTypeName;
			DestFld.NativeDataType = SrcFld.NativeDataType;
			DestFld.FldSupport = SrcFld.FldSupport;
			// Generation follows the support flag, so a field the schema marks unsupported is also
			// excluded from generation.
			DestFld.FldGenerate = DestFld.FldSupport;
			DestFld.FldIsPrimaryKey = SrcFld.FldIsPrimaryKey;

			// This must run before FldAutoIncrement is overwritten below. Becoming auto-increment
			// turns off add, optional add and multi-update and sets the HTML tag to "NO"; losing
			// it restores them with "TEXT". An unchanged state leaves the user's settings alone.
			if (!DestFld.FldAutoIncrement && SrcFld.FldAutoIncrement) // change to autoincrement
			{
				DestFld.FldAdd = false;
				DestFld.FldAddOpt = false;
				DestFld.FldMultiUpdate = false;
				DestFld.FldHtmlTag = "NO";
			}
			else if (DestFld.FldAutoIncrement && !SrcFld.FldAutoIncrement)// remove autoincrement
			{
				DestFld.FldAdd = true;
				DestFld.FldAddOpt = true;
				DestFld.FldMultiUpdate = true;
				DestFld.FldHtmlTag = "TEXT";
			}
			DestFld.FldAutoIncrement = SrcFld.FldAutoIncrement;
			DestFld.FldAttribute = SrcFld.FldAttribute;
			DestFld.FldReq = SrcFld.FldReq;
			DestFld.FldSize = SrcFld.FldSize;
			DestFld.FldUniqueIdx = SrcFld.FldUniqueIdx;
			DestFld.FldZeroLen = SrcFld.FldZeroLen;
			DestFld.FldQuoteS = SrcFld.FldQuoteS;
			DestFld.FldQuoteE = SrcFld.FldQuoteE;
			DestFld.FldDbDefault = SrcFld.FldDbDefault;
			// bInit true is used only for newly added fields: defaults, tag values and caption
			// come from the schema, then LoadFldDefault fills in the rest.
			if (bInit)
			{
				// Copy defaults from schema
				DestFld.FldDefault = SrcFld.FldDefault;
				DestFld.FldTagValues = SrcFld.FldTagValues;
				DestFld.FldCaption = SrcFld.FldCaption;
				DestFld.LoadFldDefault();
			}
			else
			{
				// Special check for lookup	value update
				if (SrcFld.NativeDataType == 0xF7 || SrcFld.NativeDataType == 0xF8) // lookup tagvalues
				{
					string sTagValues = string.Empty;
					if (!string.IsNullOrEmpty(SrcFld.FldSourceTable) && !string.IsNullOrEmpty(SrcFld.FldSourceField))
						sTagValues = GetFldTagValues(SrcFld.FldSourceTable, SrcFld.FldSourceField);
					else
						sTagValues = SrcFld.FldTagValues;
					if (!string.IsNullOrEmpty(sTagValues))
						DestFld.FldTagValues = MergeTagValues(sTagValues, DestFld.FldTagValues);
				}
			}
		}

		// Synchronize all custom views
		void SyncAllCustoms()
		{
			string status = "Synchronizing Custom Views";
			AGPVars.STATUS.ShowStatus2(lhWnd, status);
			AGPVars.STATUS.DispStatus("Please wait...");

			foreach (AGPTable Tbl in Project.DB._Tables)
			{
				// Only CUSTOMVIEW tables are synced here, each reloading its own SQL.
				if (Tbl.TblType == "CUSTOMVIEW")
					SyncCustom(Tbl.TblName);					
			}

            Project.DB.SetTableSeq(1);
			AGPVars.STATUS.CloseStatus();

		}

		// Synchronize a custom view
		public void SyncCustom(string sTable)
		{
			// Does nothing when DBCnt is 0 or the table is unknown.
			if (DBCnt == 0) return;
			AGPTable Tbl = Project.DB.TableItem(sTable);
			if (Tbl == null)
				return;

			// Load custom schema
			Project.CustomViewSchema = new AGPDatabase();
			Project.CustomViewSchema.DBLoadSchema = true;
			int rc = Project.CustomViewSchema.LoadCustomView(Project.DB.DBName, Project.DB.DBType, Project.DB.DBPath, Project.DB.DBPhyPath, Project.DB.DBUseServerMapPath, Project.DB.DBConnstr, Project.DB.DBSchema, Project.DB.DBHost, Project.DB.DBPort, Project.DB.DBUID, Project.DB.DBPwd, Project.DB.DBSID, Project.DB.DBConnectionMethod, Project.DB.DBURL, Project.DB.DBEncoding, sTable, Tbl.TblCustomSQL);
			// On a load error, the message is stored on the table and logged, and ProjErr is
			// cleared so it does not leak into the next sync.
			if (rc != 0)	// Error
			{
				Tbl.TblCustomError = Project.ProjErr;
				Tbl.TblSyncMessage = Tbl.TblCustomError;
				AddSyncItem("C", Tbl.TblType, Tbl.TblName, String.Empty, Tbl.TblSyncMessage);
				Project.ProjErr = string.Empty;
			}
			else
			{
				Tbl.TblCustomError = string.Empty;
				// Only the first table of the loaded schema is used as the view's shape.
				AGPTable SchemaTbl = Project.CustomViewSchema.TableSeq(1);
				foreach (AGPField Fld in Tbl._Fields)
				{
					if (Fld.FldIsCustom)
						Fld.FldSync = true;
					else
						Fld.FldSync = false;
				}
				CopyTableSchema(ref Tbl, SchemaTbl, false);
				foreach (AGPField SchemaFld in SchemaTbl._Fields)
				{
					// The same three-way matching as SyncSchema: name plus native type, then name
					// alone for a type change, then add.
					AGPField Fld = Tbl._Fields.Find(f => f.FldName == SchemaFld.FldName && f.NativeDataType == SchemaFld.NativeDataType);
					if (Fld != null)
					{
						Fld.FldSync = true;
						CopyFieldSchema(SchemaFld, ref Fld, false);
					}
					else
					{
						Fld = Tbl.FieldItem(SchemaFld.FldName);
						if (Fld != null)
						{
                            
								if (SchemaFld.NativeDataType != Fld.NativeDataType)	// diff type
								{
										Fld.FldSyncMessage = "Change type from " + Fld.NativeDataType + " to " + SchemaFld.NativeDataType;
										AddSyncItem("C", "Field", Tbl.TblName, Fld.FldName, Fld.FldSyncMessage);
										Fld.FldSync = true;
										CopyFieldSchema(SchemaFld, ref Fld, false);
										if (AGPVars.GetFieldType(SchemaFld.FldType) != AGPVars.GetFieldType(Fld.FldType))
											Fld.LoadFldDataTypeDefault();
                                }
						}
						else
						{
							if (Tbl.AddField(SchemaFld.FldName))
							{
								Fld = Tbl.FieldItem(SchemaFld.FldName);
								Fld.FldSyncMessage = "Add field";
								AddSyncItem("A", "Field", Tbl.TblName,Fld.FldName, Fld.FldSyncMessage);
								Fld.FldSync = true;
								CopyFieldSchema(SchemaFld, ref Fld, true);

								AddFieldToExtensions(Tbl.TblName, Fld.FldName);
							}
						}
					}
				}
			}
			List<string> tbldel = new List<string>();
			foreach (AGPField Fld in Tbl._Fields)
			{
				// The rc check keeps every field when the custom SQL failed to load, since the
				// flags were not reset on that path.
				if (!Fld.FldSync && rc == 0) // Keep the fields if the SQL failed
				{
					AddSyncItem("D", "Field", Tbl.TblName, Fld.FldName, "Delete field");
					tbldel.Add(Fld.FldName);
				}
			}
			foreach (string delname in tbldel)
				Tbl.DeleteField(delname);
			// Key-driven field settings are applied only when the view has a key.
			if (!string.IsNullOrEmpty(Tbl.TblKey))
				SetFldFromTblKey(Tbl.TblName);

			// The custom SQL is parsed after the field list is final, before fields are
			// renumbered.
			Tbl.ParseCustomSql();
			Tbl.SetFieldSeq(1);

			// Also sync all reports
			if (AGPVars.SyncType != "ALL") {
				foreach (AGPTable rpt in Project.DB._Tables) {
					if (rpt.TblType == "REPORT" && rpt.TblRptSrc == Tbl.TblName)
						SyncReport(rpt.TblName);
				}
			}

			Project.CustomViewSchema = null; // free resources
		}

		// Synchronize all link tables
		void SyncAllLinkTables()
		{
			string status = "Synchronizing Link Tables";
			AGPVars.STATUS.ShowStatus2(lhWnd, status);
			AGPVars.STATUS.DispStatus("Please wait...");
			// Link tables are grouped by LinkDBID, so each link database is loaded once for all of
			// its tables.
			Dictionary<string, List<AGPLinkTable>> dbList = new Dictionary<string, List<AGPLinkTable>>();

			foreach (AGPTable Tbl in Project.DB._Tables)
			{
				if (Tbl.TblType == "LINKTABLE")
				{
					if (!dbList.ContainsKey(Tbl.LinkDBID))
						dbList.Add(Tbl.LinkDBID, new List<AGPLinkTable>());

					// LinkTableName is the table's name in the link database; TblName is its name
					// in the project.
					dbList[Tbl.LinkDBID].Add(new AGPLinkTable { TableName = Tbl.LinkTableName, ProjectTableName = Tbl.TblName });
				}
			}
			foreach (KeyValuePair<string, List<AGPLinkTable>> item in dbList)
			{
				SyncLinkTables(item.Key, item.Value, false);
			}

            Project.DB.SetTableSeq(1);
			AGPVars.STATUS.CloseStatus();

		}

		void SyncLinkTables(string Dbid, List<AGPLinkTable> LinkTables, bool CopySchema = false, AGPLinkDatabase SrcLinkDb = null)
         {
			// An unknown database id does nothing. SrcLinkDb, when given, supplies the connection
			// details instead of the stored record.
			if (!Project.LinkDBExist(Dbid)) return;
			AGPLinkDatabase DbRec = (SrcLinkDb != null) ? SrcLinkDb : Project.LinkDBItem(Dbid);

			// Load db
			Project.LinkDBSchema = new AGPDatabase();
			Project.LinkDBSchema.DBLoadSchema = true;
			Project.LinkDBSchema.DBLinkTableList = LinkTables;
			// LoadDb receives "#" for the table and view lists when LinkTables has entries and "@"
			// when it is empty; the tables themselves travel through DBLinkTableList.
			string tList = "#";
			string vList = "#";
			if (LinkTables.Count == 0) {
				tList = "@";
				vList = "@";
			}
			int rc = Project.LinkDBSchema.LoadDb(DbRec.DBName, DbRec.DBType, DbRec.DBPath, DbRec.DBPhyPath, DbRec.DBUseServerMapPath, DbRec.DBConnstr, DbRec.DBSchema, DbRec.DBHost, DbRec.DBPort, DbRec.DBUID, DbRec.DBPwd, DbRec.DBSID, DbRec.DBConnectionMethod, DbRec.DBURL, DbRec.DBEncoding, tList, vList);

			// Load db error
			if (rc != 0) 
            {
				// On load failure, ProjErrDb records the id and the prefixed error is set on every
				// link table and logged for each; ProjErr is cleared afterwards.
				Project.ProjErrDb = Dbid;
				Project.ProjErr = "Load link database " + DbRec.DBName + "(" + DbRec.DBType + ") failed. Reason: " + Project.ProjErr;
				string sEMessage = "Database (" + Dbid + "): " + Project.ProjErr;
				this.SetTblCustomError(LinkTables, sEMessage);
				foreach (AGPLinkTable LinkItem in LinkTables)
                {
					AddSyncItem("C", "LINKTABLE", LinkItem.ProjectTableName, String.Empty, sEMessage);

				}
				Project.ProjErr = string.Empty;
             
			}
			else
			{
					// Copy schema first 
					if (CopySchema) 
                    {
						AGPLinkDatabase RefDb = Project.LinkDBItem(Dbid);
						CopyLinkDBPrps(Project.LinkDBSchema, ref RefDb);
					}
	
					// now check tables
					foreach (AGPLinkTable LinkItem in LinkTables)
	                {
						string sTbl = LinkItem.ProjectTableName;
						// Tables missing from the project are skipped silently. Tables missing
						// from the loaded schema get an error and keep their fields untouched.
						if (!Project.DB.TableExist(sTbl)) continue;
						AGPTable Tbl = Project.DB.TableItem(sTbl);
						if (!Project.LinkDBSchema.TableExist(sTbl))	// table not found, error	
						{						
							Tbl.TblCustomError = "Table not found in link database (" + DbRec.DBName + ")";
							Tbl.TblSyncMessage = Tbl.TblCustomError;
							AddSyncItem("C", Tbl.TblType, Tbl.TblName, String.Empty, Tbl.TblSyncMessage);
							continue;
						}

						AGPTable SchemaTbl = Project.LinkDBSchema.TableItem(sTbl);
						SyncLinkTable(ref Tbl, SchemaTbl);
	                }

					Project.LinkDBSchema = null; // free resources
			}
		}
		
		void SyncLinkTable(ref AGPTable Tbl, AGPTable TblSchema)
        {
            // The previous error is cleared. SyncLinkDialogue may rename fields before the flags
            // are reset, so renamed fields then match the schema by name and type below.
            Tbl.TblCustomError = string.Empty;
            SyncLinkDialogue(ref Tbl, TblSchema);
            foreach (AGPField Fld in Tbl._Fields)
            {
                if (Fld.FldIsCustom)
                    Fld.FldSync = true;
                else
                    Fld.FldSync = false;
            }
            CopyTableSchema(ref Tbl, TblSchema, false);
            foreach (AGPField SchemaFld in TblSchema._Fields)
            {
                // The same three-way matching as SyncCustom: name plus native type, then name
                // alone for a type change, then add.
                AGPField Fld = Tbl._Fields.Find(f => f.FldName == SchemaFld.FldName && f.NativeDataType == SchemaFld.NativeDataType);
                if (Fld != null)
                {
                    Fld.FldSync = true;
                    CopyFieldSchema(SchemaFld, ref Fld, false);
                }
                else
                {
                    Fld = Tbl.FieldItem(SchemaFld.FldName);
                    if (Fld != null)
                    {

							if (SchemaFld.NativeDataType != Fld.NativeDataType)	// diff type
							{

								Fld.FldSyncMessage = "Change type from " + Fld.NativeDataType + " to " + SchemaFld.NativeDataType;
								AddSyncItem("C", "Field", Tbl.TblName, Fld.FldName, Fld.FldSyncMessage);
								Fld.FldSync = true;
								CopyFieldSchema(SchemaFld, ref Fld, false);
								if (AGPVars.GetFieldType(SchemaFld.FldType) != AGPVars.GetFieldType(Fld.FldType))
									Fld.LoadFldDataTypeDefault();
							}

                    }
                    else
                    {
                        if (Tbl.AddField(SchemaFld.FldName))
                        {
                            Fld = Tbl.FieldItem(SchemaFld.FldName);
                            Fld.FldSyncMessage = "Add field";
                            AddSyncItem("A", "Field", Tbl.TblName, Fld.FldName, Fld.FldSyncMessage);
                            Fld.FldSync = true;
                            CopyFieldSchema(SchemaFld, ref Fld, true);
                            AddFieldToExtensions(Tbl.TblName, Fld.FldName);
                        }
                    }
                }
            }
            // Unsynced fields are collected, then deleted after the loop, so _Fields is not
            // modified during enumeration.
            List<string> tbldel = new List<string>();
            foreach (AGPField Fld in Tbl._Fields)
            {
                if (!Fld.FldSync)
                {
                    AddSyncItem("D", "Field", Tbl.TblName, Fld.FldName, "Delete field");
                    tbldel.Add(Fld.FldName);
                }
            }
            foreach (string delname in tbldel)
                Tbl.DeleteField(delname);
            if (!string.IsNullOrEmpty(Tbl.TblKey))
                SetFldFromTblKey(Tbl.TblName);
            Tbl.SetFieldSeq(1);
		}

		// Sync one link table
		public void SyncLinkTable(string sTable)
		{
			// Does nothing when DBCnt is 0, the table is unknown or its link database is not
			// registered.
			if (DBCnt == 0) return;
			AGPTable Tbl = Project.DB.TableItem(sTable);
			if (Tbl == null)
				return;
			if (!Project.LinkDBExist(Tbl.LinkDBID))
				return;
			AGPLinkDatabase DbRec = Project.LinkDBItem(Tbl.LinkDBID);

			// Load table schema
			Project.LinkDBSchema = new AGPDatabase();
			Project.LinkDBSchema.DBLoadSchema = true;
			// Passing LinkTableName and sTable as the list arguments loads just this table, so a
			// TableCount below 1 means it was not found.
			int rc = Project.LinkDBSchema.LoadDb(DbRec.DBName, DbRec.DBType, DbRec.DBPath, DbRec.DBPhyPath, DbRec.DBUseServerMapPath,  DbRec.DBConnstr, DbRec.DBSchema, DbRec.DBHost, DbRec.DBPort, DbRec.DBUID, DbRec.DBPwd, DbRec.DBSID, DbRec.DBConnectionMethod, DbRec.DBURL, DbRec.DBEncoding, Tbl.LinkTableName, sTable);

			// Load db error
			if (rc != 0) 
			{
				Project.ProjErr = "Load link database " + DbRec.DBName + "(" + DbRec.DBType + ") failed. Reason: " + Project.ProjErr;
				Tbl.TblCustomError = "Database (" + Tbl.LinkDBID + "): " + Project.ProjErr;
				Tbl.TblSyncMessage = Tbl.TblCustomError;
				AddSyncItem("C", Tbl.TblType, Tbl.TblName, String.Empty, Tbl.TblSyncMessage);
				Project.ProjErr = string.Empty;

			}
			else if (Project.LinkDBSchema.TableCount < 1) // table not found in link database - error
            {
				Tbl.TblCustomError = "Table not found in link database (" + DbRec.DBName + ")";
				Tbl.TblSyncMessage = Tbl.TblCustomError;
				AddSyncItem("C", Tbl.TblType, Tbl.TblName, String.Empty, Tbl.TblSyncMessage);
			}
			else
			{
				
				// Sync schema
				AGPTable SchemaTbl = Project.LinkDBSchema.TableSeq(1);
				SyncLinkTable(ref Tbl, SchemaTbl);
				// sync its reports
				if (AGPVars.SyncType != "ALL") {
					foreach (AGPTable rpt in Project.DB._Tables) {
						if (rpt.TblType == "REPORT" && rpt.TblRptSrc == Tbl.TblName)
							SyncReport(rpt.TblName);
					}
				}

				Project.LinkDBSchema = null;
			}
		}

		void SyncAllReports()
		{
			string status = "Synchronizing Reports";
			AGPVars.STATUS.ShowStatus2(lhWnd, status);
			AGPVars.STATUS.DispStatus("Please wait...");	
			foreach (AGPTable Tbl in Project.DB._Tables)
			{
				// Each REPORT table is synced against its source table already in the project, not
				// against a database schema.
				if (Tbl.TblType == "REPORT")
					SyncReport(Tbl.TblName);
			}

            Project.DB.SetTableSeq(1);
			AGPVars.STATUS.CloseStatus();

		}

		// Synchronize one report
		public void SyncReport(string sTable)
        {
			if (DBCnt == 0) return;
			AGPTable Tbl = Project.DB.TableItem(sTable);
			if (Tbl == null)
				return;
			// Custom reports are left untouched.
			if (Tbl.TblReportType == "custom") return;
			// If the source table is missing or carries an error, the report is marked and logged
			// and its fields stay as they were.
			if (!Project.DB.TableExist(Tbl.TblRptSrc)) // table not found - error
            {
				Tbl.TblCustomError = "Source Table not found";
				Tbl.TblSyncMessage = Tbl.TblCustomError;
				AddSyncItem("C", Tbl.TblType, Tbl.TblName, String.Empty, Tbl.TblSyncMessage);
			}
			else
            {	// Copy Table Schema
				AGPTable SrcTbl = Project.DB.TableItem(Tbl.TblRptSrc);
				if (!string.IsNullOrEmpty(SrcTbl.TblCustomError)) {
					Tbl.TblCustomError = "Source Table Error";
					Tbl.TblSyncMessage = Tbl.TblCustomError;
					AddSyncItem("C", Tbl.TblType, Tbl.TblName, String.Empty, Tbl.TblSyncMessage);
					return;
				}
				// The source table's properties are copied as if it were a schema table, keeping
				// the report's key unless it is empty.
				CopyTableSchema(ref Tbl, SrcTbl, false);
				foreach (AGPField Fld in Tbl._Fields) {
					if (Fld.FldIsCustom)
						Fld.FldSync = true;
					else
						Fld.FldSync = false;
				}
				// The source table's own sync flags are reset too, and matched fields are set true
				// below, so the call changes the source table's flags as well.
				foreach (AGPField Fld in SrcTbl._Fields)
				{
					if (Fld.FldIsCustom)
						Fld.FldSync = true;
					else
						Fld.FldSync = false;
				}
				// Copy / new fields
				foreach (AGPField SchemaFld in SrcTbl._Fields) {
					// Report fields match source fields by name only, and on every sync they take
					// over alias, source name, source table and source field from the source.
					AGPField rptFld = Tbl.FieldItem(SchemaFld.FldName);
					if (rptFld != null)
					{
						CopyFieldSchema(SchemaFld, ref rptFld, false);
						rptFld.FldAlias = SchemaFld.FldAlias;
						rptFld.FldSourceName = SchemaFld.FldSourceName;
						rptFld.FldSourceTable = SchemaFld.FldSourceTable;
						rptFld.FldSourceField = SchemaFld.FldSourceField;
						rptFld.FldSync = true;
						SchemaFld.FldSync = true;
					}
					else
					{
						if (Tbl.AddField(SchemaFld.FldName))
						{
							rptFld = Tbl.FieldItem(SchemaFld.FldName);
							rptFld.FldSyncMessage = "Add field";
							AddSyncItem("A", "Field", Tbl.TblName, rptFld.FldName, rptFld.FldSyncMessage);
							rptFld.FldSync = true;
							CopyFieldSchema(SchemaFld, ref rptFld, true);
							AddFieldToExtensions(Tbl.TblName, rptFld.FldName);
						}
					}
				}
				// Report fields with no source field of the same name are deleted; custom ones
				// survive because they started as synced.
				List<string> tbldel = new List<string>();
				foreach (AGPField rptFld in Tbl._Fields) {
					if (!rptFld.FldSync)
					{
						AddSyncItem("D", "Field", Tbl.TblName, rptFld.FldName, "Delete field");
						tbldel.Add(rptFld.FldName);
					}
				}
				foreach (string delname in tbldel)
					Tbl.DeleteField(delname);

				Tbl.SetFieldSeq(1);

				// The error is cleared only at the end of a successful sync.
				Tbl.TblCustomError = string.Empty;
			}
		}
		#endregion
	}
}
