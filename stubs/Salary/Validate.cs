// Stand-in for the salary system's validation engine, batch modification of extended properties and purview.
// A validation is rows of validate_item (name, order, title, an SQL condition over the coded columns that holds
// when an employee's data is wrong, message); a batch is rows of ext_batch_item (ext property, batch, field,
// SQL expression) that make one record per employee.
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Salary.Common.Time;
using Salary.DataAccess;

namespace Salary.Query
{
	public class DataValidate
	{
		public string Name;
		public DataTable Items;
		public static DataValidate GetValidate(string name)
		{
			DataValidate v = new DataValidate();
			v.Name = name;
			return v;
		}
	}

	/// <summary>Runs a validation over the employees of the scope: one result row per failed item.</summary>
	public class ValidateExecutor
	{
		DataValidate validate;
		RuntimeInfo info;
		static readonly string[] Columns = { "emp_id", "dept_id", "sec_id", "人员编号", "姓名", "身份证号码", "单位", "科室", "验证", "项目", "说明" };

		public ValidateExecutor(DataValidate validate, RuntimeInfo info)
		{
			this.validate = validate;
			this.info = info;
		}

		public void PrepareRun(Context context)
		{
			DataSet ds = new DataSet();
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = "select title, condition, message from validate_item where validate_name=" + context.db.DBString(validate.Name) + " order by seq";
			context.db.Fill(cmd, ds);
			validate.Items = ds.Tables[0];
		}

		public QueryResultCollection Execute(Context context, int from, int count)
		{
			DataTable result = new DataTable(validate.Name);
			foreach (string c in Columns) result.Columns.Add(c);
			TimeScope ts = info.Time ?? new TimeScope(context);
			foreach (DataRow item in validate.Items.Rows)
			{
				TableClause tc = new TableClause();
				string fields = "emp_id,dept_id,sec_id,efc02,emp_name,efc05,dept_name,sec_name";
				tc.AddTable(fields);
				tc.AddTable((string)item["condition"]);
				WhereBuilder wb = new WhereBuilder();
				wb.AddAnd("(" + item["condition"] + ")");
				if (!info.IsNull()) wb.AddAnd(info.Clause(context));
				wb.AddAnd(tc.BuildRelationSql());
				wb.AddAnd(tc.BuildTimeSql(ts, context));
				wb.AddAnd(tc.BuildVersionSql(ts, context));
				IDataReader r = context.Clone().ExecuteReader(tc.AttechFieldPrefix("select " + fields + " from " + tc.FromTableString() + wb.EndString()));
				while (r.Read())
					result.Rows.Add(r.GetValue(0), r.GetValue(1), r.GetValue(2), r.GetValue(3), r.GetValue(4), r.GetValue(5), r.GetValue(6), r.GetValue(7),
						validate.Name, item["title"], item["message"]);
				r.Close();
			}
			QueryResultCollection rc = new QueryResultCollection();
			rc.AddItem(new QueryResult(validate.Name, new QueryItem[0], result));
			return rc;
		}
	}
}

namespace Salary.DataModi.ExtPropertyBatchModi
{
	/// <summary>Sets one record of an extended property for each employee of the scope, replacing the one with the same first value.</summary>
	public class ExtPropBatchModi
	{
		public ExtTable table;
		string name;
		public string[] ErrorMessage = new string[0];

		public ExtPropBatchModi(ExtTable table, string name, Context context)
		{
			this.table = table;
			this.name = name;
		}

		public bool Execute(RuntimeInfo info, Context context)
		{
			DataSet ds = new DataSet();
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = "select field, expression from ext_batch_item where ext_name=" + context.db.DBString(table.Name) + " and batch_name=" + context.db.DBString(name) + " order by seq";
			context.db.Fill(cmd, ds);
			DataTable items = ds.Tables[0];
			if (items.Rows.Count == 0)
			{
				ErrorMessage = new string[] { "没有批量修改“" + name + "”" };
				return false;
			}
			TimeScope ts = info.Time ?? new TimeScope(context);
			foreach (int[] id in info.QuickIDs("emp_id", context))
			{
				ListDictionary ld = new ListDictionary();
				foreach (DataRow item in items.Rows)
				{
					TableClause tc = new TableClause();
					tc.AddTable((string)item["expression"]);
					WhereBuilder wb = new WhereBuilder();
					wb.AddAnd("emp_id=" + id[0]);
					wb.AddAnd(tc.BuildRelationSql());
					wb.AddAnd(tc.BuildTimeSql(ts, context));
					wb.AddAnd(tc.BuildVersionSql(ts, context));
					ld[(string)item["field"]] = context.ExecuteScalar(tc.AttechFieldPrefix("select " + item["expression"] + " from " + tc.FromTableString() + wb.EndString()));
				}
				ExtProperty ext = new ExtProperty(new ExtProperties(id[0], context), table, context);
				string first = (string)items.Rows[0]["field"];
				for (bool more = ext.First(); more; )
				{
					if (System.Convert.ToString(ext[first]) == System.Convert.ToString(ld[first])) { ext.Delete(-1); more = ext.First(); }
					else more = ext.Next();
				}
				ext.AcceptSingleListDictionary(ld, context);
				ext.SaveDirect(context);
			}
			return true;
		}
	}
}

namespace Salary.Purview
{
	public class PurviewManager
	{
		/// <summary>Whether the field's table may be written: one the field dictionary holds.</summary>
		public static bool CanWrite(object scope, Salary.Common.Field.DataField field, Salary.Common.Etype.EtypeCollection etypes, Context context)
		{
			return context.ExecuteScalar("select 1 from field_dict where table_name=" + context.db.DBString("Ext_" + field.FieldName) + " or table_name=" + context.db.DBString(field.FieldName) + " limit 1") != null;
		}
	}
}
