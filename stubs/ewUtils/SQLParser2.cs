// Stand-in for the maker's ewUtils SQL parser: splits the SELECT list of a custom view's SQL into its columns
// (source expression, table and field of a plain column reference, with table aliases resolved, alias).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ewUtils
{
	public class SQLParser2 : ISQLParser2
	{
		private const string Ident = @"(?:`[^`]*`|""[^""]*""|\[[^\]]*\]|[^\W\d][\w$]*)"; // Quoted or plain identifier
		private static readonly string[] Operators = { "AND", "OR", "XOR", "NOT", "IS", "DIV", "MOD", "LIKE", "REGEXP", "RLIKE", "IN", "BETWEEN",
			"CASE", "WHEN", "THEN", "ELSE", "COLLATE", "BINARY", "INTERVAL" }; // Words that cannot precede an alias
		private const string JoinWords = @"(?:ON|USING|JOIN|INNER|LEFT|RIGHT|CROSS|NATURAL|OUTER|FULL|STRAIGHT_JOIN|USE|IGNORE|FORCE)\b"; // Words that cannot be a table alias
		private static readonly Regex From = new Regex(@"\G(?<![\w$])FROM\b", RegexOptions.IgnoreCase);
		private List<string[]> Columns = new List<string[]>(); // Output name, expression, table, field, alias ("1" or "")

		// Parse the SELECT list, false if the SQL is not a SELECT
		public bool ParseSQL(string ASQL, int AType = 0)
		{
			Columns.Clear();
			string sql = (ASQL ?? string.Empty).Trim().TrimStart('(').Trim();
			Match select = Regex.Match(sql, @"^SELECT\s+((ALL|DISTINCT|DISTINCTROW|HIGH_PRIORITY|STRAIGHT_JOIN|SQL_\w+|TOP\s+\d+)\s+)*", RegexOptions.IgnoreCase);
			if (!select.Success)
				return false;
			List<string> items = new List<string>();
			int depth = 0, start = select.Length;
			string from = string.Empty;
			char quote = '\0';
			for (int i = start; i <= sql.Length; i++) { // Split at top-level commas, up to FROM
				char c = (i < sql.Length) ? sql[i] : ',';
				if (quote != '\0') {
					if (c == '\\' && quote != '`' && quote != ']')
						i++;
					else if (c == quote)
						quote = '\0';
				} else if (c == '\'' || c == '"' || c == '`') {
					quote = c;
				} else if (c == '[') {
					quote = ']';
				} else if (c == '(') {
					depth++;
				} else if (c == ')') {
					depth--;
				} else if (depth == 0 && (c == ',' || From.IsMatch(sql, i))) {
					items.Add(sql.Substring(start, i - start).Trim());
					start = i + 1;
					if (c != ',') {
						from = Regex.Split(sql.Substring(i), @"\b(?:WHERE|GROUP|HAVING|ORDER|LIMIT|UNION)\b", RegexOptions.IgnoreCase)[0];
						break;
					}
				}
			}
			Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // Table alias => table
			foreach (Match t in Regex.Matches(from, @"(?:\bFROM|\bJOIN|,)\s*(?:" + Ident + @"\s*\.\s*)?(" + Ident + @")(?:\s+(?:AS\s+)?(?!" + JoinWords + ")(" + Ident + "))?", RegexOptions.IgnoreCase))
				if (t.Groups[2].Success)
					aliases[Unquote(t.Groups[2].Value)] = Unquote(t.Groups[1].Value);
			foreach (string item in items.Where(s => s != string.Empty)) {
				string expr = item, alias = string.Empty, table = string.Empty, field = string.Empty;
				Match m = Regex.Match(item, @"^(.*?)\s+(AS\s+)?(" + Ident + ")$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (m.Success) {
					string last = Regex.Match(m.Groups[1].Value, @"(\w+)$").Value.ToUpperInvariant();
					if (m.Groups[2].Success || Regex.IsMatch(m.Groups[1].Value, @"[\w'""`\])]$") && !Operators.Contains(last) && !m.Groups[3].Value.Equals("END", StringComparison.OrdinalIgnoreCase)) {
						expr = m.Groups[1].Value.Trim();
						alias = Unquote(m.Groups[3].Value);
					}
				}
				Match col = Regex.Match(expr, @"^(?:(" + Ident + @")\s*\.\s*)?(?:(" + Ident + @")\s*\.\s*)?(" + Ident + ")$");
				if (col.Success) {
					table = Unquote(col.Groups[2].Success ? col.Groups[2].Value : col.Groups[1].Value);
					table = aliases.ContainsKey(table) ? aliases[table] : table;
					field = Unquote(col.Groups[3].Value);
				}
				string name = (alias != string.Empty) ? alias : (field != string.Empty) ? field : expr;
				Columns.Add(new[] { name, expr, table, field, (alias != string.Empty) ? "1" : string.Empty });
			}
			return true;
		}

		// Source of an output column (name compared ignoring case and quotes), all empty if unknown
		public void GetScript(string AnAlias, ref string Expression, ref string Table, ref string Field, ref bool IsAlias)
		{
			string name = Unquote(AnAlias ?? string.Empty);
			string[] col = Columns.Find(c => string.Equals(c[0], name, StringComparison.OrdinalIgnoreCase)) ?? new[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
			Expression = col[1];
			Table = col[2];
			Field = col[3];
			IsAlias = (col[4] != string.Empty);
		}

		private static string Unquote(string Name)
		{
			if (Name.Length >= 2 && ("`\"[".IndexOf(Name[0]) >= 0) && Name[Name.Length - 1] == (Name[0] == '[' ? ']' : Name[0]))
				return Name.Substring(1, Name.Length - 2);
			return Name;
		}
	}
}
