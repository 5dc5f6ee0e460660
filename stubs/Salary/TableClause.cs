// Stand-in for the salary system's framework (Salary.Common.DataSqlHelper): finds the tables of coded columns.
using System.Collections;
using System.Text.RegularExpressions;
using Salary.Common.Time;

namespace Salary.Common.DataSqlHelper
{
	/// <summary>
	/// Collects the system tables that the columns it is given live in, by their coded names
	/// (ef.. employeefix, eu.. employeeunfix, df.. departmentfix, du.. departmentunfix, sec_.. [Section]),
	/// and writes the FROM list, the joins and the time and version conditions of those tables.
	/// </summary>
	public class TableClause
	{
		static readonly string[] Tables = { "employeefix", "employeeunfix", "departmentfix", "departmentunfix", "[Section]" };
		// the key columns each table holds, in the order of Tables.
		static readonly string[][] Keys = {
			new[] { "emp_id", "dept_id", "sec_id", "etype_id" }, new[] { "emp_id" },
			new[] { "dept_id" }, new[] { "dept_id" }, new[] { "sec_id", "dept_id" } };
		static readonly string[] JoinKey = { null, "emp_id", "dept_id", "dept_id", "sec_id" };
		bool[] used = new bool[Tables.Length];

		static int TableOf(string word)
		{
			string w = word.ToLower().Trim('[', ']');
			for (int i = 0; i < Tables.Length; i++)
				if (w == Tables[i].Trim('[', ']').ToLower()) return i;
			if (Regex.IsMatch(w, @"^ef[a-z]\d+$") || w == "emp_name") return 0;
			if (Regex.IsMatch(w, @"^eu[a-z]\d+$")) return 1;
			if (Regex.IsMatch(w, @"^df[a-z]\d+$") || w == "dept_name" || w == "dept_super") return 2;
			if (Regex.IsMatch(w, @"^du[a-z]\d+$")) return 3;
			if (w == "sec_name" || w == "sec_super" || Regex.IsMatch(w, @"^s[fu][a-z]\d+$")) return 4;
			return -1;
		}

		/// <summary>Adds the tables of the column or table names in s (a name, a list, or a select clause).</summary>
		public void AddTable(string s)
		{
			foreach (Match m in Regex.Matches(Regex.Replace(s, "'[^']*'", ""), @"(?<![\w.])\[?\w+\]?(?!\s*\.)"))
			{
				int t = TableOf(m.Value);
				if (t >= 0) used[t] = true;
			}
		}

		public void AddTable(Salary.Common.Field.DataField field)
		{
			AddTable(field.FieldName);
		}

		ArrayList Used()
		{
			ArrayList list = new ArrayList();
			for (int i = 0; i < Tables.Length; i++)
				if (used[i]) list.Add(i);
			if (list.Count == 0) list.Add(0);
			return list;
		}

		public string FromTableString()
		{
			ArrayList names = new ArrayList();
			foreach (int i in Used()) names.Add(Tables[i]);
			return string.Join(",", (string[])names.ToArray(typeof(string)));
		}

		/// <summary>The first used table holding a key column.</summary>
		string Owner(string key)
		{
			foreach (int i in Used())
				if (System.Array.IndexOf(Keys[i], key) >= 0) return Tables[i];
			return null;
		}

		public string FromTableString(TimeScope ts, Context.Context context)
		{
			return FromTableString();
		}

		/// <summary>Joins each used table by its key to the first used table before it holding that key.</summary>
		public string BuildRelationSql()
		{
			ArrayList rel = new ArrayList();
			foreach (int i in Used())
			{
				string key = JoinKey[i], owner = Owner(key);
				if (key != null && owner != Tables[i])
					rel.Add(owner + "." + key + "=" + Tables[i] + "." + key);
			}
			return string.Join(" and ", (string[])rel.ToArray(typeof(string)));
		}

		string Each(System.Func<string, string> f)
		{
			ArrayList list = new ArrayList();
			foreach (int i in Used()) list.Add(f(Tables[i]));
			return string.Join(" and ", (string[])list.ToArray(typeof(string)));
		}

		public string BuildTimeSql(TimeScope ts, Context.Context context)
		{
			return Each(t => ts.TableTimeString(t, context));
		}

		public string BuildVersionSql(TimeScope ts, Context.Context context)
		{
			return Each(t => ts.TableVersionString(t, context));
		}

		/// <summary>Qualifies the key and history columns of sql that more than one used table holds with their owner.</summary>
		public string AttechFieldPrefix(string sql)
		{
			string[] parts = sql.Split('\'');
			for (int p = 0; p < parts.Length; p += 2)
				parts[p] = Regex.Replace(parts[p], @"(?<![\w.\]])(emp_id|dept_id|sec_id|etype_id|bgn_date|end_date|implement_date|disable_date)\b", m =>
				{
					if (m.Value.EndsWith("_date"))	// every table keeps history: the first used one's
						return Used().Count > 1 ? Tables[(int)Used()[0]] + "." + m.Value : m.Value;
					int n = 0;
					foreach (int i in Used()) if (System.Array.IndexOf(Keys[i], m.Value) >= 0) n++;
					return n > 1 ? Owner(m.Value) + "." + m.Value : m.Value;
				});
			return string.Join("'", parts);
		}
	}
}
