// Stand-in for the salary system's framework (Fetch.DatabaseAccess): a reader over SQLite that hands values in the
// types SQL Server would (int, decimal, datetime by the declared column type; whole numbers as int).
using System;
using System.Data;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace Fetch.DatabaseAccess
{
	internal class SqlReader : IDataReader
	{
		SqliteDataReader r;

		public SqlReader(SqliteDataReader reader) { r = reader; }

		string Declared(int i)
		{
			string t = r.GetDataTypeName(i).ToLower();
			return t.StartsWith("int") ? "int" : t.StartsWith("numeric") || t.StartsWith("decimal") || t.StartsWith("real") ? "decimal" : t.StartsWith("datetime") ? "date" : t;
		}

		public Type GetFieldType(int i)
		{
			switch (Declared(i))
			{
				case "int": return typeof(int);
				case "decimal": return typeof(decimal);
				case "date": return typeof(DateTime);
				case "text": return typeof(string);
				default:
					Type t = r.GetFieldType(i);
					return t == typeof(long) ? typeof(int) : t == typeof(double) ? typeof(decimal) : t;
			}
		}

		public object GetValue(int i)
		{
			object v = r.GetValue(i);
			if (v is DBNull) return v;
			switch (Declared(i))
			{
				case "int": return Convert.ToInt32(v, CultureInfo.InvariantCulture);
				case "decimal": return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
				case "date": return v is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture) : v;
			}
			if (v is long l && l >= int.MinValue && l <= int.MaxValue) return (int)l;
			if (v is double d) return (decimal)d;
			return v;
		}

		public int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, r.FieldCount);
			for (int i = 0; i < n; i++) values[i] = GetValue(i);
			return n;
		}

		public object this[int i] { get { return GetValue(i); } }
		public object this[string name] { get { return GetValue(r.GetOrdinal(name)); } }
		public int FieldCount { get { return r.FieldCount; } }
		public string GetName(int i) { return r.GetName(i); }
		public int GetOrdinal(string name) { return r.GetOrdinal(name); }
		public string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
		public bool IsDBNull(int i) { return r.IsDBNull(i); }
		public bool Read() { return r.Read(); }
		public bool NextResult() { return r.NextResult(); }
		public void Close() { r.Close(); }
		public void Dispose() { r.Dispose(); }
		public bool IsClosed { get { return r.IsClosed; } }
		public int Depth { get { return r.Depth; } }
		public int RecordsAffected { get { return r.RecordsAffected; } }
		public DataTable GetSchemaTable() { return r.GetSchemaTable(); }
		/// <summary>
		/// These typed getters convert whatever the column holds, so GetInt32 on a decimal or
		/// GetString on a number succeeds here, whereas SqlDataReader throws InvalidCastException
		/// unless the column already has that type.
		/// </summary>
		public bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
		public byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
		public long GetBytes(int i, long o, byte[] b, int bo, int len) { return r.GetBytes(i, o, b, bo, len); }
		public char GetChar(int i) { return r.GetChar(i); }
		public long GetChars(int i, long o, char[] b, int bo, int len) { return r.GetChars(i, o, b, bo, len); }
		public IDataReader GetData(int i) { return r.GetData(i); }
		public DateTime GetDateTime(int i) { object v = GetValue(i); return v is DateTime d ? d : DateTime.Parse(Convert.ToString(v), CultureInfo.InvariantCulture); }
		public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i), CultureInfo.InvariantCulture); }
		public double GetDouble(int i) { return Convert.ToDouble(GetValue(i), CultureInfo.InvariantCulture); }
		public float GetFloat(int i) { return Convert.ToSingle(GetValue(i), CultureInfo.InvariantCulture); }
		public Guid GetGuid(int i) { return r.GetGuid(i); }
		public short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
		public int GetInt32(int i) { return Convert.ToInt32(GetValue(i), CultureInfo.InvariantCulture); }
		public long GetInt64(int i) { return Convert.ToInt64(GetValue(i), CultureInfo.InvariantCulture); }
		public string GetString(int i) { object v = GetValue(i); if (v is DBNull) throw new System.Data.SqlTypes.SqlNullValueException(); return v is DateTime d ? d.ToString(DB.DateForm) : Convert.ToString(v, CultureInfo.InvariantCulture); }
	}
}
