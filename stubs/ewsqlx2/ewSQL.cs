// Stand-in for the maker's ewsqlx2 COM schema reader: reads MySQL/MariaDB schemas with MySqlConnector
// (information_schema for tables and views, result-set metadata for custom views).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace ewsqlx2
{
	public class ewSQL : IewSQL
	{
		private MySqlConnection Conn = null;
		private string Version = string.Empty;
		private string Quote = "`";
		private List<object[]> Tables = new List<object[]>(); // Name, type

		// MySQL data type => MYSQL_TYPE_* code, ADO DataTypeEnum code (, ADO code if unsigned)
		private static readonly Dictionary<string, int[]> Types = new Dictionary<string, int[]> {
			{ "tinyint", new[] { 1, 16, 17 } }, { "smallint", new[] { 2, 2, 18 } }, { "mediumint", new[] { 9, 3, 19 } },
			{ "int", new[] { 3, 3, 19 } }, { "bigint", new[] { 8, 20, 21 } }, { "decimal", new[] { 246, 131 } },
			{ "float", new[] { 4, 4 } }, { "double", new[] { 5, 5 } }, { "bit", new[] { 16, 128 } },
			{ "date", new[] { 10, 133 } }, { "time", new[] { 11, 134 } }, { "datetime", new[] { 12, 135 } },
			{ "timestamp", new[] { 7, 135 } }, { "year", new[] { 13, 2 } }, { "char", new[] { 254, 129 } },
			{ "varchar", new[] { 253, 200 } }, { "binary", new[] { 254, 128 } }, { "varbinary", new[] { 253, 204 } },
			{ "tinytext", new[] { 252, 201 } }, { "text", new[] { 252, 201 } }, { "mediumtext", new[] { 252, 201 } },
			{ "longtext", new[] { 252, 201 } }, { "json", new[] { 245, 201 } }, { "tinyblob", new[] { 252, 205 } },
			{ "blob", new[] { 252, 205 } }, { "mediumblob", new[] { 252, 205 } }, { "longblob", new[] { 252, 205 } },
			{ "enum", new[] { 247, 200 } }, { "set", new[] { 248, 200 } }, { "geometry", new[] { 255, 205 } }
		};

		public string License { set { } }

		public string Error { get; private set; } = string.Empty;

		public string ServerType { get; set; } = string.Empty;

		public string RegPath { get; set; } = string.Empty;

		public string Schema { get; set; } = string.Empty;

		public string DbQuote
		{
			get { return Quote; }
		}

		public string ServerVersion
		{
			get { return Version; }
		}

		public int TableCount
		{
			get { return Tables.Count; }
		}

		public string DatabaseNames
		{
			get
			{
				if (Conn == null)
					throw new InvalidOperationException(Error != string.Empty ? Error : "Not connected.");
				return string.Join("\r\n", Query("SHOW DATABASES").Select(r => r[0]));
			}
		}

		public void LoadDb(string Host, string DatabaseName, string User, string Password, int Port, string ConnectionMethod, string URL, string Encoding, string QuoteChr)
		{
			UnLoadDb();
			Error = string.Empty;
			Quote = string.IsNullOrEmpty(QuoteChr) ? "`" : QuoteChr;
			if ((ServerType ?? string.Empty).IndexOf("mysql", StringComparison.OrdinalIgnoreCase) < 0) {
				Error = "Server type " + ServerType + " is not supported.";
				return;
			}
			try {
				MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder();
				csb.Server = Host;
				csb.Port = (uint)(Port == 0 ? 3306 : Port);
				csb.UserID = User;
				csb.Password = Password;
				csb.Database = DatabaseName ?? string.Empty;
				Conn = new MySqlConnection(csb.ConnectionString);
				Conn.Open();
				Version = Conn.ServerVersion;
				if (!string.IsNullOrEmpty(DatabaseName))
					Tables = Query("SELECT TABLE_NAME, IF(TABLE_TYPE = 'VIEW', 'VIEW', 'TABLE') FROM information_schema.TABLES" +
						" WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE IN ('BASE TABLE', 'SYSTEM VERSIONED', 'VIEW') ORDER BY TABLE_NAME");
			} catch (Exception e) {
				UnLoadDb();
				Error = e.Message;
			}
		}

		public void UnLoadDb()
		{
			if (Conn != null)
				Conn.Dispose();
			Conn = null;
			Tables = new List<object[]>();
		}

		public string TableName(int Index)
		{
			return (Index >= 0 && Index < Tables.Count) ? (string)Tables[Index][0] : string.Empty;
		}

		public string TableType(int Index)
		{
			return (Index >= 0 && Index < Tables.Count) ? (string)Tables[Index][1] : string.Empty;
		}

		// Tables and views of the database ("" = all, else the one named)
		public object GetTable(string ATableName)
		{
			string name = ATableName ?? string.Empty;
			ewSQLTables tables = new ewSQLTables();
			foreach (object[] t in Tables.Where(t => name == string.Empty || (string)t[0] == name))
				tables.List.Add(new ewSQLTable { Name = (string)t[0], TableType = (string)t[1] });
			if (tables.Count > 0) {
				Dictionary<string, ewSQLTable> byName = tables.List.ToDictionary(t => t.Name);
				foreach (KeyValuePair<string, ewSQLField> f in ReadFields(Conn.Database, name, string.Empty)) {
					if (byName.ContainsKey(f.Key))
						byName[f.Key].Fields.List.Add(f.Value);
				}
			}
			return tables;
		}

		// Custom view: the columns of the SELECT, with the base column's properties where the server tells it
		public object GetView(string AName, string ASQL)
		{
			Error = string.Empty;
			try {
				ewSQLTable table = new ewSQLTable { Name = AName, TableType = "CUSTOMVIEW" };
				List<DbColumn> columns;
				using (MySqlCommand cmd = new MySqlCommand(ASQL, Conn))
				using (MySqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
					columns = reader.GetColumnSchema().ToList();
				foreach (DbColumn col in columns) {
					ewSQLField fld = null;
					if (!string.IsNullOrEmpty(col.BaseTableName) && !string.IsNullOrEmpty(col.BaseColumnName))
						fld = ReadFields(col.BaseSchemaName, col.BaseTableName, col.BaseColumnName).Select(f => f.Value).FirstOrDefault();
					if (fld == null) { // Expression, from result-set metadata
						MySqlDbType type = ((MySqlDbColumn)col).ProviderType;
						fld = new ewSQLField { Required = (col.AllowDBNull == false) };
						SetType(fld, TypeName(type), type.ToString().StartsWith("U"), col.NumericPrecision ?? col.ColumnSize ?? 0, false);
					}
					fld.Name = col.ColumnName;
					table.Fields.List.Add(fld);
				}
				return table;
			} catch (Exception e) {
				Error = e.Message;
				return null;
			}
		}

		// Columns from information_schema (table/column "" = all), as (table name, field)
		private List<KeyValuePair<string, ewSQLField>> ReadFields(string Db, string Table, string Column)
		{
			HashSet<string> primary = new HashSet<string>(), unique = new HashSet<string>();
			List<object[]> indexes = Query("SELECT TABLE_NAME, INDEX_NAME, COLUMN_NAME FROM information_schema.STATISTICS" +
				" WHERE TABLE_SCHEMA = @p0 AND (@p1 = '' OR TABLE_NAME = @p1) AND NON_UNIQUE = 0", Db, Table);
			foreach (IGrouping<string, object[]> index in indexes.GroupBy(r => r[0] + "\0" + r[1])) { // Primary and unique keys
				foreach (object[] r in index) {
					if ((string)r[1] == "PRIMARY")
						primary.Add(r[0] + "\0" + r[2]);
					if (index.Count() == 1)
						unique.Add(r[0] + "\0" + r[2]);
				}
			}
			bool mariaDb = Version.Contains("MariaDB");
			List<KeyValuePair<string, ewSQLField>> fields = new List<KeyValuePair<string, ewSQLField>>();
			List<object[]> columns = Query("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE, COLUMN_TYPE, IS_NULLABLE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION," +
				" COLUMN_DEFAULT, EXTRA, COLUMN_COMMENT FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @p0 AND (@p1 = '' OR TABLE_NAME = @p1)" +
				" AND (@p2 = '' OR COLUMN_NAME = @p2) ORDER BY TABLE_NAME, ORDINAL_POSITION", Db, Table, Column);
			foreach (object[] r in columns) {
				string key = r[0] + "\0" + r[1], columnType = (string)r[3];
				ewSQLField fld = new ewSQLField();
				fld.Name = (string)r[1];
				fld.Required = (string)r[4] == "NO";
				fld.IsPrimaryKey = primary.Contains(key);
				fld.Unique = unique.Contains(key);
				fld.AutoIncrement = ((string)r[8]).ToLowerInvariant().Contains("auto_increment");
				fld.Caption = (string)r[9];
				object size = (r[5] is DBNull) ? r[6] : r[5]; // Character length or numeric precision
				SetType(fld, (string)r[2], columnType.ToLowerInvariant().Contains("unsigned"), (size is DBNull) ? 0 : Convert.ToInt64(size), true);
				string def = r[7] as string;
				if (mariaDb && def == "NULL") // MariaDB shows a NULL default as NULL and quotes string literals
					def = null;
				else if (mariaDb && def != null && def.Length >= 2 && def.StartsWith("'") && def.EndsWith("'"))
					def = Regex.Unescape(def.Substring(1, def.Length - 2).Replace("''", "'"));
				fld.DefaultValue = def;
				if (fld.IsEnum || fld.IsSet) {
					IEnumerable<string> values = Regex.Matches(columnType, "'((?:[^']|'')*)'").Cast<Match>().Select(m => m.Groups[1].Value.Replace("''", "'"));
					fld.FieldTagValues = string.Join("|", values.Select(v => v + "," + v));
				}
				fields.Add(new KeyValuePair<string, ewSQLField>((string)r[0], fld));
			}
			return fields;
		}

		// Set the type properties from the MySQL data type name
		private static void SetType(ewSQLField Fld, string DataType, bool Unsigned, long Size, bool Updatable)
		{
			string type = DataType.ToLowerInvariant();
			int[] codes;
			if (!Types.TryGetValue(type, out codes)) // Spatial types, else as a string
				codes = Regex.IsMatch(type, "point|linestring|polygon|geometry") ? new[] { 255, 205 } : new[] { 253, 200 };
			Fld.DataTypeName = type.ToUpperInvariant();
			Fld.NativeDataType = codes[0];
			Fld.ADODataType = (type == "bit" && Size == 1) ? 11 : (Unsigned && codes.Length > 2) ? codes[2] : codes[1];
			Fld.Size = Size;
			Fld.IsEnum = (codes[0] == 247);
			Fld.IsSet = (codes[0] == 248);
			Fld.AllowZeroLength = new[] { 129, 200, 201 }.Contains(codes[1]);
			Fld.ADOAttributes = (Updatable ? 0x4 : 0) | (Fld.Required ? 0 : 0x60) | ((codes[1] == 201 || codes[1] == 205) ? 0x80 : 0);
		}

		// MySQL data type name of a result-set column type
		private static string TypeName(MySqlDbType Type)
		{
			switch (Type) {
				case MySqlDbType.Bool: case MySqlDbType.Byte: case MySqlDbType.UByte:
					return "tinyint";
				case MySqlDbType.Int16: case MySqlDbType.UInt16:
					return "smallint";
				case MySqlDbType.Int24: case MySqlDbType.UInt24:
					return "mediumint";
				case MySqlDbType.Int32: case MySqlDbType.UInt32:
					return "int";
				case MySqlDbType.Int64: case MySqlDbType.UInt64:
					return "bigint";
				case MySqlDbType.NewDecimal:
					return "decimal";
				case MySqlDbType.String: case MySqlDbType.Guid:
					return "char";
				case MySqlDbType.VarString:
					return "varchar";
				default: // Float, Double, Date, DateTime, Time, Text, Blob, Binary, VarBinary, Enum, Set, Bit, JSON ...
					return Type.ToString();
			}
		}

		private List<object[]> Query(string Sql, params string[] Args)
		{
			List<object[]> rows = new List<object[]>();
			using (MySqlCommand cmd = new MySqlCommand(Sql, Conn)) {
				for (int i = 0; i < Args.Length; i++)
					cmd.Parameters.AddWithValue("@p" + i, Args[i] ?? string.Empty);
				using (MySqlDataReader reader = cmd.ExecuteReader()) {
					while (reader.Read()) {
						object[] row = new object[reader.FieldCount];
						reader.GetValues(row);
						rows.Add(row);
					}
				}
			}
			return rows;
		}
	}

	public class ewSQLList<T>
	{
		internal List<T> List = new List<T>();

		public int Count
		{
			get { return List.Count; }
		}

		public T Item(int Index)
		{
			return List[Index];
		}
	}

	public class ewSQLTables : ewSQLList<ewSQLTable>
	{
	}

	public class ewSQLTable
	{
		public string Name { get; set; } = string.Empty;
		public string TableType { get; set; } = string.Empty;
		public string Schema { get; set; } = string.Empty; // MySQL has no schemas
		public ewSQLFields Fields { get; } = new ewSQLFields();
	}

	public class ewSQLFields : ewSQLList<ewSQLField>
	{
	}

	public class ewSQLField
	{
		public string Name { get; set; } = string.Empty;
		public string DataTypeName { get; set; } = string.Empty;
		public int NativeDataType { get; set; }
		public int ADODataType { get; set; }
		public long Size { get; set; }
		public bool Required { get; set; }
		public bool IsPrimaryKey { get; set; }
		public bool Unique { get; set; }
		public bool AutoIncrement { get; set; }
		public bool AllowZeroLength { get; set; }
		public int ADOAttributes { get; set; }
		public object DefaultValue { get; set; }
		public string Caption { get; set; } = string.Empty;
		public bool IsEnum { get; set; }
		public bool IsSet { get; set; }
		public string FieldTagValues { get; set; } = string.Empty;
	}
}
