// Stand-in for the salary system's form framework (Salary.DataModi.Form): a form of employee fields and the rows
// entered in it; the executors check the rows and write them (new employees, or changes to existing ones).
using System;
using System.Collections;
using System.Data;
using Salary.Common.Context;
using Salary.Common.Etype;
using Salary.Common.Field;
using Salary.Common.Time;
using Salary.DataAccess;

namespace Salary.DataModi.Form
{
	public class FormItem
	{
		public ColumnField ColumnField;
		public string ItemTitle;
		public bool ItemReadOnly;

		public FormItem(ColumnField field)
		{
			ColumnField = field;
			ItemTitle = field.Title;
		}
	}

	/// <summary>The items (employee fields by Chinese name) and the rows entered: one column per item, then dept_id, sec_id, emp_id.</summary>
	public class Form
	{
		public int EtypeID;
		public FormItem[] Items;
		public System.Data.DataTable Rows = new System.Data.DataTable("Form");

		public Form(Context context, int etypeID, string[] fields)
		{
			EtypeID = etypeID;
			ArrayList items = new ArrayList();
			foreach (string name in fields)
			{
				object column = context.ExecuteScalar("select column_name from field_dict where table_name in ('employeefix','employeeunfix') and name=" + context.db.DBString(name));
				if (column == null) throw new Salary.SystemFramework.ApplicationException("人员没有字段“" + name + "”");
				FormItem item = new FormItem(new ColumnField((string)column, name));
				Rows.Columns.Add(item.ColumnField.FieldName, item.ColumnField.DataType.Type);
				items.Add(item);
			}
			Items = (FormItem[])items.ToArray(typeof(FormItem));
			Rows.Columns.Add("dept_id", typeof(int));
			Rows.Columns.Add("sec_id", typeof(int));
			Rows.Columns.Add("emp_id", typeof(int));
		}
	}

	public abstract class FormExecutor
	{
		protected Form _Form;
		protected TimeScope _WorkingDate;
		protected Context _context;
		public string[] ErrorMessages = new string[0];

		protected FormExecutor(Form form, RuntimeInfo info, TimeScope workingDate, Context context)
		{
			_Form = form;
			_WorkingDate = workingDate;
			_context = context;
		}

		/// <summary>The index of the item of the field, -1 when the form has none.</summary>
		protected int HasField(string name)
		{
			for (int i = 0; i < _Form.Items.Length; i++)
				if (_Form.Items[i].ColumnField.Title == name) return i;
			return -1;
		}

		/// <summary>Checks the rows and, when they pass, writes them in one update.</summary>
		public virtual bool CheckForm()
		{
			DataSet ds = _PrepareData();
			if (!CheckData(ds)) return false;
			Update update = new Update(_context, new EtypeSelection("*" + _Form.EtypeID).AllEtypes);
			update.BeginUpdate();
			try
			{
				if (!_AcceptData(ds, update))
				{
					update.CancelUpdate();
					return false;
				}
			}
			catch
			{
				update.CancelUpdate();
				throw;
			}
			update.EndUpdate();
			return true;
		}

		protected virtual DataSet _PrepareData()
		{
			DataSet ds = new DataSet();
			ds.Tables.Add(_Form.Rows.Copy());
			return ds;
		}

		protected virtual bool CheckData(DataSet ds)
		{
			return true;
		}

		protected abstract bool _AcceptData(DataSet ds, Update update);

		protected static bool IsFix(string column) { return column.StartsWith("ef") || column == "emp_name"; }

		/// <summary>"col=value" of the items of the fix or unfix table, in a row.</summary>
		protected ArrayList Values(DataRow row, bool fix, Context context)
		{
			ArrayList list = new ArrayList();
			foreach (FormItem item in _Form.Items)
				if (IsFix(item.ColumnField.FieldName) == fix)
					list.Add(item.ColumnField.FieldName + "=" + context.db.DBString(row[item.ColumnField.FieldName]));
			return list;
		}
	}

	/// <summary>A form that creates employees: each row becomes a new employee from the working date.</summary>
	public class FormCreateExecutor : FormExecutor
	{
		public FormCreateExecutor(Form form, RuntimeInfo info, TimeScope workingDate, Context context) : base(form, info, workingDate, context) { }

		protected override bool _AcceptData(DataSet ds, Update update)
		{
			Context context = update.Context;
			string date = context.db.DBString(_WorkingDate.ToDate), now = context.db.DBString(TimeController.CurrentDate(context));
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				int empid = Convert.ToInt32(context.ExecuteScalar("select ifnull(max(emp_id),0)+1 from employeefix"));
				row["emp_id"] = empid;
				foreach (bool fix in new[] { true, false })
				{
					string cols = "emp_id,bgn_date,implement_date", vals = empid + "," + date + "," + now;
					if (fix)
					{
						cols += ",dept_id,sec_id,etype_id";
						vals += "," + context.db.DBString(row["dept_id"]) + "," + context.db.DBString(row["sec_id"]) + "," + _Form.EtypeID;
					}
					foreach (string v in Values(row, fix, context))
					{
						cols += "," + v.Substring(0, v.IndexOf('='));
						vals += "," + v.Substring(v.IndexOf('=') + 1);
					}
					context.ExecuteNonQuery("insert into " + (fix ? "employeefix" : "employeeunfix") + " (" + cols + ") values (" + vals + ")");
				}
			}
			return true;
		}
	}

	/// <summary>A form that edits employees: each row's values are written into the employee's current rows.</summary>
	public class FormNormalExecutor : FormExecutor
	{
		public FormNormalExecutor(Form form, RuntimeInfo info, TimeScope workingDate, Context context) : base(form, info, workingDate, context) { }

		protected override bool _AcceptData(DataSet ds, Update update)
		{
			Context context = update.Context;
			foreach (DataRow row in ds.Tables[0].Rows)
				foreach (bool fix in new[] { true, false })
				{
					string table = fix ? "employeefix" : "employeeunfix";
					ArrayList values = Values(row, fix, context);
					if (values.Count > 0)
						context.ExecuteNonQuery("update " + table + " set " + string.Join(",", (string[])values.ToArray(typeof(string)))
							+ " where emp_id=" + row["emp_id"] + " and " + _WorkingDate.TableTimeString(table, context) + " and " + _WorkingDate.TableVersionString(table, context));
				}
			return true;
		}
	}
}
