// Stand-in for the salary system's framework (Fetch.DatabaseAccess): SQLite in place of SQL Server.
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Fetch.DatabaseAccess
{
	public class DB
	{
		public const string DateForm = "yyyy-MM-dd";
		public SqliteConnection Connection;
		public SqliteTransaction Transaction;

		/// <summary>type is the host's provider name ("sql", "oleDb"); the "Data source" of connstr is the SQLite file.</summary>
		public DB(string type, string connstr)
		{
			string file = Regex.Match(connstr, @"Data source\s*=\s*([^;]+)", RegexOptions.IgnoreCase).Groups[1].Value;
			Connection = new SqliteConnection("Data Source=" + (file == "" ? connstr : file));
			Connection.Open();
			Register(Connection);
		}

		static DateTime ToDate(object o)
		{
			return o is DateTime d ? d : DateTime.Parse(Convert.ToString(o, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}

		/// <summary>The SQL Server functions that the plug-in's SQL sends.</summary>
		static void Register(SqliteConnection c)
		{
			c.CreateFunction("isnull", (object a, object b) => a ?? b);
			// A start below 1 is moved to 1 with the length unchanged, so substring('abc', 0, 2)
			// gives 'ab' here, whereas SQL Server counts the positions before 1 and gives 'a'.
			c.CreateFunction("substring", (string s, int start, int len) =>
				s == null ? null : start > s.Length ? "" : s.Substring(Math.Max(start - 1, 0), Math.Min(len, s.Length - Math.Max(start - 1, 0))));
			c.CreateFunction("year", (object d) => d == null ? (int?)null : ToDate(d).Year);
			// Convert.ToInt64 of a decimal rounds to the nearest whole number (halves to even), so
			// convert(int, 2.7) gives 3 here, whereas SQL Server truncates it to 2.
			c.CreateFunction("cast_int", (object o) => o == null ? (long?)null : Convert.ToInt64(Convert.ToDecimal(o, CultureInfo.InvariantCulture)));
			// The result is a yyyy-MM-dd string, so the time of day is dropped and the date comes
			// back as text, whereas SQL Server's DATEADD returns a datetime that keeps the time.
			c.CreateFunction("dateadd", (string part, int n, object d) => d == null ? null : Fetch.Common.PowerTools.DateAdd(part, n, ToDate(d)).ToString(DateForm));
			c.CreateFunction("datediff", (string part, object a, object b) => a == null || b == null ? (int?)null : Fetch.Common.PowerTools.DateDiff(part, ToDate(b), ToDate(a)));
		}

		/// <summary>Rewrites convert(type, x) to cast(x as type); dateadd/datediff part names to strings.</summary>
		public static string Translate(string sql)
		{
			sql = Regex.Replace(sql, @"\bconvert\s*\(\s*(\w+)(\s*\(\s*\d+\s*\))?\s*,", m => "cast_" + m.Groups[1].Value.ToLower() + "(", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\b(dateadd|datediff)\s*\(\s*(\w+)\s*,", "$1('$2',", RegexOptions.IgnoreCase);
			return sql;
		}

		public SqliteCommand NewCommand(string sql)
		{
			if (Connection.State != ConnectionState.Open) Connection.Open();
			SqliteCommand cmd = Connection.CreateCommand();
			cmd.Transaction = Transaction;
			cmd.CommandText = sql;
			return cmd;
		}

		/// <summary>Writes a value as an SQL literal; dates in the one form yyyy-MM-dd.</summary>
		public string DBString(object o)
		{
			if (o == null || o is DBNull) return "null";
			if (o is DateTime d) return "'" + d.ToString(DateForm) + "'";
			if (o is bool b) return b ? "1" : "0";
			if (o is string s) return "'" + s.Replace("'", "''") + "'";
			return Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		public int Fill(IDbCommand cmd, DataSet ds) { return Fill(cmd, ds, "Table", true); }
		public int Fill(IDbCommand cmd, DataSet ds, string table) { return Fill(cmd, ds, table, true); }

		/// <summary>Loads the command's rows into ds.Tables[table] (as unchanged rows, or as added ones to copy elsewhere); returns the row count.</summary>
		public int Fill(IDbCommand cmd, DataSet ds, string table, bool acceptChanges)
		{
			if (cmd.CommandText == "") cmd.CommandText = "select * from [" + table + "] where 0";	// the table's columns only
			Prepare(cmd);
			DataTable dt = ds.Tables.Contains(table) ? ds.Tables[table] : ds.Tables.Add(table);
			int n = 0;
			using (IDataReader r = Reader(cmd))
			{
				for (int i = 0; i < r.FieldCount; i++)
					if (!dt.Columns.Contains(r.GetName(i))) dt.Columns.Add(r.GetName(i), r.GetFieldType(i));
				while (r.Read())
				{
					DataRow row = dt.NewRow();
					for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.GetValue(i);
					dt.Rows.Add(row);
					n++;
				}
			}
			if (acceptChanges) dt.AcceptChanges();
			return n;
		}

		public IDbConnection getConnection() { return Connection; }

		public IDbCommand getCommand() { return NewCommand(""); }

		public static void SetPrimaryKey(DataTable table, params string[] keys)
		{
			DataColumn[] cols = new DataColumn[keys.Length];
			for (int i = 0; i < keys.Length; i++) cols[i] = table.Columns[keys[i]];
			table.PrimaryKey = cols;
		}

		/// <summary>Writes the added, changed and deleted rows to their table (the DataTable's name), found by the primary key or else by all their original values.</summary>
		public void Update(IDbConnection con, DataRow[] rows)
		{
			if (con.State != ConnectionState.Open) con.Open();
			foreach (DataRow row in rows)
			{
				DataTable t = row.Table;
				string where = "";
				DataColumn[] keys = new DataColumn[t.Columns.Count];
				t.Columns.CopyTo(keys, 0);
				if (t.PrimaryKey.Length > 0) keys = t.PrimaryKey;
				foreach (DataColumn k in keys)
				{
					object v = row.HasVersion(DataRowVersion.Original) ? row[k, DataRowVersion.Original] : row[k];
					where += (where == "" ? "" : " and ") + "[" + k.ColumnName + "]" + (v is DBNull ? " is null" : "=" + DBString(v));
				}
				string sql = null;
				if (row.RowState == DataRowState.Added)
				{
					string cols = "", vals = "";
					foreach (DataColumn c in t.Columns)
					{
						cols += (cols == "" ? "" : ",") + "[" + c.ColumnName + "]";
						vals += (vals == "" ? "" : ",") + DBString(row[c]);
					}
					sql = "insert into [" + t.TableName + "] (" + cols + ") values (" + vals + ")";
				}
				else if (row.RowState == DataRowState.Modified)
				{
					string set = "";
					foreach (DataColumn c in t.Columns)
						set += (set == "" ? "" : ",") + "[" + c.ColumnName + "]=" + DBString(row[c]);
					sql = "update [" + t.TableName + "] set " + set + " where " + where;
				}
				else if (row.RowState == DataRowState.Deleted)
					sql = "delete from [" + t.TableName + "] where " + where;
				if (sql == null) continue;
				IDbCommand cmd = con.CreateCommand();
				if (con == Connection) ((SqliteCommand)cmd).Transaction = Transaction;
				cmd.CommandText = sql;
				cmd.ExecuteNonQuery();
				row.AcceptChanges();
			}
		}

		/// <summary>Runs the command; values come in SQL Server's types.</summary>
		public static IDataReader Reader(IDbCommand cmd)
		{
			return new SqlReader((SqliteDataReader)cmd.ExecuteReader());
		}

		public void Update(IDbConnection con, DataTable table)
		{
			Update(con, table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted));
		}

		internal void Prepare(IDbCommand cmd)
		{
			if (cmd.Connection == null) cmd.Connection = Connection;
			if (cmd is SqliteCommand sc && sc.Connection == Connection) sc.Transaction = Transaction;
			cmd.CommandText = Translate(cmd.CommandText);
		}
	}
}
