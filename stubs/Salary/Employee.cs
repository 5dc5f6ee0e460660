// Stand-in for the salary system's framework (Salary.DataAccess): an employee, its department and section,
// and its extended properties, read and written by Chinese field name through the field dictionary (field_dict).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Xml;
using Salary.Common.Context;
using Salary.Common.Etype;
using Salary.Common.Time;

namespace Salary.DataAccess
{
	/// <summary>The field dictionary: Chinese field name to table, column and type (int, decimal, date, string).</summary>
	internal static class FieldDict
	{
		public static DataTable Of(Context context, string tables)
		{
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = "select name, table_name, column_name, type, sort, enum_id from field_dict where table_name in (" + tables + ")";
			DataSet ds = new DataSet();
			context.db.Fill(cmd, ds);
			DataTable dt = ds.Tables[0];
			dt.PrimaryKey = new[] { dt.Columns["name"] };
			return dt;
		}

		public static DataRow Field(DataTable dict, string name, string owner)
		{
			DataRow f = dict.Rows.Find(name);
			if (f == null)
				throw new Salary.SystemFramework.ApplicationException(owner + "没有字段“" + name + "”");
			return f;
		}

		/// <summary>A stored value as the type of its field; null reads as 0, "" or 1900-1-1.</summary>
		public static object Typed(object raw, string type)
		{
			bool empty = raw == null || raw is DBNull;
			switch (type)
			{
				case "int": return empty ? 0 : Convert.ToInt32(raw, CultureInfo.InvariantCulture);
				case "decimal": return empty ? 0m : Convert.ToDecimal(raw, CultureInfo.InvariantCulture);
				case "date": return empty || raw as string == "" ? new DateTime(1900, 1, 1) : raw is DateTime d ? d : DateTime.Parse((string)raw, CultureInfo.InvariantCulture);
				default: return empty ? "" : Convert.ToString(raw, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>A value to store: 1900-1-1 and null are null.</summary>
		public static object Stored(object value)
		{
			if (value == null || value is DateTime d && d == new DateTime(1900, 1, 1)) return DBNull.Value;
			return value;
		}

		public static Type ClrType(string type)
		{
			switch (type)
			{
				case "int": return typeof(int);
				case "decimal": return typeof(decimal);
				case "date": return typeof(DateTime);
				default: return typeof(string);
			}
		}

		public static void Log(XmlElement container, string what, string detail)
		{
			if (container == null) return;
			XmlElement e = container.OwnerDocument.CreateElement(what);
			e.InnerText = detail;
			container.AppendChild(e);
		}
	}

	/// <summary>A record of the system, read and written by Chinese field name.</summary>
	public abstract class DataObject
	{
		public abstract object this[string name] { get; set; }

		public virtual EtypeData Etype
		{
			get { return new EtypeData((int)this["人员类型ID"]); }
			set { this["人员类型ID"] = value.ID; }
		}
	}

	/// <summary>One row of history tables valid at a date, read by Chinese field name; values set stay in memory.</summary>
	public class Record : DataObject
	{
		protected Context context;
		protected DataTable dict;
		protected Hashtable row = new Hashtable();	// column -> stored value
		protected string owner;
		protected OrderedDictionary changed = new OrderedDictionary();	// name -> value set

		protected Record(string owner)
		{
			this.owner = owner;
		}

		internal bool Load(string sql)
		{
			row.Clear();
			IDataReader r = context.Clone().ExecuteReader(sql);
			bool found = r.Read();
			if (found)
				for (int i = 0; i < r.FieldCount; i++)
					if (!row.ContainsKey(r.GetName(i)) || row[r.GetName(i)] is DBNull) row[r.GetName(i)] = r.GetValue(i);
			r.Close();
			return found;
		}

		public override object this[string name]
		{
			get
			{
				if (name.EndsWith("|"))	// the field's definition, not its value
				{
					DataRow d = FieldDict.Field(dict, name.TrimEnd('|'), owner);
					return new Salary.DataConfig.Field.Field(name.TrimEnd('|'), Convert.ToInt32(d["enum_id"]));
				}
				DataRow f = FieldDict.Field(dict, name, owner);
				return FieldDict.Typed(changed.Contains(name) ? changed[name] : row[(string)f["column_name"]], (string)f["type"]);
			}
			set
			{
				if (dict != null) FieldDict.Field(dict, name, owner);	// a record not yet read takes any field
				changed[name] = value;
			}
		}

		internal static string Valid(string table, TimeScope ts, Context context)
		{
			return ts.TableTimeString(table, context) + " and " + ts.TableVersionString(table, context);
		}
	}

	public class Department : Record
	{
		int deptid;

		public Department(int deptid) : base("单位") { this.deptid = deptid; }

		public int ID { get { return deptid; } }

		/// <summary>The department itself: the one id its callers take (IDS[0]); those above it are not read.</summary>
		public int[] IDS { get { return new int[] { deptid }; } }

		internal Department(Context context, int deptid, TimeScope ts) : this(deptid) { SetEnv(context, ts); }

		/// <summary>Reads the department's rows valid in the time scope; false when there are none.</summary>
		public bool SetEnv(Context context, TimeScope ts)
		{
			this.context = context;
			dict = FieldDict.Of(context, "'departmentfix','departmentunfix'");
			return Load(string.Format("select * from departmentfix left join departmentunfix on departmentunfix.dept_id=departmentfix.dept_id and {1} where departmentfix.dept_id={0} and {2}",
				deptid, Valid("departmentunfix", ts, context), Valid("departmentfix", ts, context)));
		}
	}

	public class Section : Record
	{
		int deptid, secid;

		public Section(int deptid, int secid) : base("科室")
		{
			this.deptid = deptid;
			this.secid = secid;
		}

		internal Section(Context context, int deptid, int secid, TimeScope ts) : this(deptid, secid) { SetEnv(context, ts); }

		public int ID { get { return secid; } }

		public bool SetEnv(Context context, TimeScope ts)
		{
			this.context = context;
			dict = FieldDict.Of(context, "'Section'");
			return Load(string.Format("select * from [Section] where dept_id={0} and sec_id={1} and {2}", deptid, secid, Valid("[Section]", ts, context)));
		}
	}

	public class Employee : Record
	{
		int empid;
		TimeScope ts;
		Hashtable exts = new Hashtable();
		ICommandCaller caller;
		bool updating;

		public Employee(int empid) : base("人员")
		{
			this.empid = empid;
		}

		public int EmpID { get { return empid; } }

		/// <summary>Reads the employee's fix and unfix rows valid in the time scope; false when there are none.</summary>
		public bool SetEnv(Context context, TimeScope ts)
		{
			this.context = context;
			this.ts = ts;
			dict = FieldDict.Of(context, "'employeefix','employeeunfix'");
			exts.Clear();
			return Load(string.Format("select * from employeefix left join employeeunfix on employeeunfix.emp_id=employeefix.emp_id and {1} where employeefix.emp_id={0} and {2}",
				empid, Valid("employeeunfix", ts, context), Valid("employeefix", ts, context)));
		}

		/// <summary>As SetEnv, writing through the update of a caller whose ExeInfoContainer logs the changes.</summary>
		public bool SetEnv(ICommandCaller caller, Update update, TimeScope ts)
		{
			this.caller = caller;
			return SetEnv(update.Context, ts);
		}

		/// <summary>The caller whose ExeInfoContainer logs the changes.</summary>
		public ICommandCaller _Caller
		{
			get { return caller; }
			set { caller = value; }
		}

		public Department Department
		{
			get { return new Department(context, Convert.ToInt32(changed.Contains("单位ID") ? changed["单位ID"] : row["dept_id"]), ts); }
			set { this["单位ID"] = value.ID; }
		}

		public Section Section
		{
			get { return new Section(context, Department.ID, Convert.ToInt32(changed.Contains("部门ID") ? changed["部门ID"] : row["sec_id"]), ts); }
			set { this["部门ID"] = value.ID; }
		}

		/// <summary>The employee's rows of the extended property (table Ext_name), kept while the environment holds.</summary>
		public ExtProperty GetExtPorperty(string name)
		{
			if (!exts.Contains(name)) exts[name] = new ExtProperty(empid, name, context, ts);
			return (ExtProperty)exts[name];
		}

		public void BeginUpdate()
		{
			changed.Clear();
			updating = true;
		}

		/// <summary>Writes the fields set since BeginUpdate into the rows valid in the time scope.</summary>
		public void EndUpdate()
		{
			if (!updating) return;
			foreach (DictionaryEntry e in changed)
			{
				DataRow f = FieldDict.Field(dict, (string)e.Key, owner);
				string table = (string)f["table_name"], col = (string)f["column_name"];
				object value = FieldDict.Stored(e.Value is DBNull ? null : e.Value);
				context.ExecuteNonQuery(string.Format("update {0} set {1}={2} where emp_id={3} and {4}",
					table, col, context.db.DBString(value), empid, Valid(table, ts, context)));
				row[col] = value;
				FieldDict.Log(caller == null ? null : caller.ExeInfoContainer, "修改", string.Format("{0}({1}) {2}={3}",
					row["emp_name"], empid, e.Key, value is DBNull ? "" : value is DateTime d ? d.ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture)));
			}
			changed.Clear();
			updating = false;
		}
	}

	/// <summary>
	/// The rows of one extended property of an employee, ordered by their sort field, with a cursor over
	/// the rows that the last Select kept. Changes stay in memory until SaveDirect.
	/// </summary>
	public class ExtProperty
	{
		int empid;
		string name, table, sortCol = "_seq";
		DataTable dict, rows = new DataTable();
		DataRow[] sel = new DataRow[0], made = new DataRow[0];
		int pos = -1, seq;
		XmlElement exeInfo;

		/// <summary>The ext property of the table for the employee of ex, as it stands at the working date.</summary>
		public ExtProperty(ExtProperties ex, ExtTable table, Context context) : this(ex.EmpID, table.Name, context, new TimeScope(context)) { }

		internal ExtProperty(int empid, string name, Context context, TimeScope ts)
		{
			this.empid = empid;
			this.name = name;
			table = "[Ext_" + name + "]";
			dict = FieldDict.Of(context, "'Ext_" + name + "'");
			foreach (DataRow f in dict.Rows)	// a column may carry several field names: the first one types it
			{
				if (!rows.Columns.Contains((string)f["column_name"]))
					rows.Columns.Add((string)f["column_name"], FieldDict.ClrType((string)f["type"]));
				if (Convert.ToInt32(f["sort"]) == 1) sortCol = (string)f["column_name"];
			}
			rows.Columns.Add("_seq", typeof(int));
			IDataReader r = context.Clone().ExecuteReader(string.Format("select * from {0} where emp_id={1} and {2} order by sort_index",
				table, empid, ts.TableVersionString(table, context)));
			while (r.Read())
			{
				DataRow row = rows.NewRow();
				foreach (DataColumn c in rows.Columns)
					if (c.ColumnName != "_seq")
						row[c] = r[c.ColumnName] is DBNull ? DBNull.Value : Convert.ChangeType(r[c.ColumnName], c.DataType, CultureInfo.InvariantCulture);
				row["_seq"] = ++seq;
				rows.Rows.Add(row);
			}
			r.Close();
			Select("");	// all rows, the cursor before the first
		}

		/// <summary>Keeps the rows matching filter (a DataTable expression on the columns), in order; returns their count.</summary>
		public int Select(string filter)
		{
			made = sel = rows.Select(filter, sortCol == "_seq" ? "_seq" : sortCol + ",_seq");
			pos = -1;
			return sel.Length;
		}

		public bool First() { pos = 0; return pos < sel.Length; }
		public bool Last() { pos = sel.Length - 1; return pos >= 0; }
		public bool Next() { if (pos < sel.Length) pos++; return pos < sel.Length; }
		public bool Pre() { if (pos >= 0) pos--; return pos >= 0; }

		DataRow Current
		{
			get
			{
				if (Math.Max(pos, 0) >= sel.Length)	// before the first row, the first row is current
					throw new Salary.SystemFramework.ApplicationException(name + "没有当前记录");
				return sel[Math.Max(pos, 0)];
			}
		}

		string Column(string field) { return (string)FieldDict.Field(dict, field, name)["column_name"]; }

		public object this[string field]
		{
			get { return FieldDict.Typed(Current[Column(field)], (string)FieldDict.Field(dict, field, name)["type"]); }
			set { Current[Column(field)] = FieldDict.Stored(value); }
		}

		/// <summary>Deletes the current row (-1) or the row at that index of the selection as Select made it (none past its end, none deleted before); the cursor stays where the row was.</summary>
		public void Delete(int index)
		{
			DataRow row = index < 0 ? Current : index < made.Length ? made[index] : null;
			int at = Array.IndexOf(sel, row);
			if (at < 0) return;
			ArrayList rest = new ArrayList(sel);
			rest.RemoveAt(at);
			sel = (DataRow[])rest.ToArray(typeof(DataRow));
			rows.Rows.Remove(row);
		}

		public void Add(ListDictionary ld)
		{
			DataRow row = rows.NewRow();
			foreach (DictionaryEntry e in ld)
				row[Column((string)e.Key)] = FieldDict.Stored(e.Value);
			row["_seq"] = ++seq;
			rows.Rows.Add(row);
		}

		public void AcceptSingleListDictionary(ListDictionary ld, Context context)
		{
			Add(ld);
		}

		/// <summary>Adds the row unless a row with the same values is there.</summary>
		public void AcceptSingleListDictionaryIfNotExist(ListDictionary ld, Context context)
		{
			foreach (DataRow row in rows.Rows)
			{
				bool same = true;
				foreach (DictionaryEntry e in ld)
					same &= Equals(row[Column((string)e.Key)], FieldDict.Stored(e.Value)) || row[Column((string)e.Key)].ToString() == Convert.ToString(e.Value);
				if (same) return;
			}
			Add(ld);
		}

		/// <summary>Replaces all rows with these.</summary>
		public void AcceptListDictionaryArray(ListDictionary[] lds, Context context)
		{
			rows.Clear();
			made = sel = new DataRow[0];
			foreach (ListDictionary ld in lds) Add(ld);
		}

		public void SetExeInfo(XmlElement container)
		{
			exeInfo = container;
		}

		/// <summary>Writes the rows back: the employee's rows of the table are replaced by these, in order.</summary>
		public void SaveDirect(Context context)
		{
			context.ExecuteNonQuery(string.Format("delete from {0} where emp_id={1}", table, empid));
			DataRow[] all = rows.Select("", sortCol == "_seq" ? "_seq" : sortCol + ",_seq");
			string now = context.db.DBString(TimeController.CurrentDate(context)), max = context.db.DBString(TimeController.MaxDate());
			for (int i = 0; i < all.Length; i++)
			{
				string cols = "emp_id,sort_index,implement_date,disable_date", vals = empid + "," + (i + 1) + "," + now + "," + max;
				foreach (DataColumn c in rows.Columns)
					if (c.ColumnName != "_seq")
					{
						cols += "," + c.ColumnName;
						vals += "," + context.db.DBString(all[i][c]);
					}
				context.ExecuteNonQuery("insert into " + table + " (" + cols + ") values (" + vals + ")");
			}
			FieldDict.Log(exeInfo, "保存", string.Format("{0} {1}: {2}条", empid, name, all.Length));
		}
	}

	/// <summary>Sets coded fields of the employees that Where selects, in the rows valid in the time scope, within an update.</summary>
	public class UpdateCommand
	{
		ICommandCaller caller;
		string description;
		TimeScope ts;
		Update update;
		OrderedDictionary sets = new OrderedDictionary();
		public Salary.Common.Expression.Expression Where;

		public UpdateCommand(ICommandCaller caller, string description, TimeScope ts, Update update)
		{
			this.caller = caller;
			this.description = description;
			this.ts = ts;
			this.update = update;
		}

		public void Set(Salary.Common.Field.DataField field, object value)
		{
			sets[field.FieldName] = value;
		}

		public int Execute()
		{
			Context context = update.Context;
			int n = 0;
			foreach (string table in new[] { "employeefix", "employeeunfix" })
			{
				ArrayList set = new ArrayList();
				foreach (DictionaryEntry e in sets)
				{
					Salary.Common.DataSqlHelper.TableClause tc = new Salary.Common.DataSqlHelper.TableClause();
					tc.AddTable((string)e.Key);
					if (tc.FromTableString() == table) set.Add(e.Key + "=" + context.db.DBString(e.Value));
				}
				if (set.Count == 0) continue;
				n += context.ExecuteNonQuery("update " + table + " set " + string.Join(",", (string[])set.ToArray(typeof(string)))
					+ " where " + Where.Text + " and " + Record.Valid(table, ts, context));
				FieldDict.Log(caller == null ? null : caller.ExeInfoContainer, description, Where.Text + ": " + string.Join(",", (string[])set.ToArray(typeof(string))));
			}
			return n;
		}
	}

	/// <summary>An extended property's table, by name (table Ext_name).</summary>
	public class ExtTable
	{
		public string Name;
		public ExtTable(string name, Context context) { Name = name; }
		public string TableName { get { return Name; } }
	}

	/// <summary>The extended properties of one employee.</summary>
	public class ExtProperties
	{
		public int EmpID;
		public ExtProperties(int empid, Context context) { EmpID = empid; }
	}

	/// <summary>A batch of employee updates (of some employee types), in one transaction.</summary>
	public class Update
	{
		public Context Context;
		bool began;

		public Update(Context context, EtypeData[] etypes)
		{
			Context = context;
		}

		public Update(Context context, EtypeCollection etypes)
		{
			Context = context;
		}

		public void BeginUpdate()
		{
			began = Context.db.Transaction == null;
			if (began) Context.BeginTrans();
		}

		public void EndUpdate()
		{
			if (began) Context.Commit();
			began = false;
		}

		public void CancelUpdate()
		{
			if (began) Context.Rollback();
			began = false;
		}
	}
}
