// Stand-in for the salary system's framework: the runtime scope of a run (which employees, at which time) and WHERE building.
using System.Collections;
using System.Data;
using Salary.Common.Time;

namespace Salary.DataAccess
{
	/// <summary>The employees a run covers (one employee, a section, departments; none set: everyone) and its time.</summary>
	public partial class RuntimeInfo
	{
		public int EmpID;
		public int SecID;
		public int DeptID;
		public int[] DeptIDs = new int[0];
		public object Scope;
		public TimeScope Time;

		public RuntimeInfo() { }

		public RuntimeInfo(Salary.Common.Context.Context context)
		{
			Time = new TimeScope(context);
		}

		public RuntimeInfo Clone()
		{
			RuntimeInfo info = (RuntimeInfo)MemberwiseClone();
			if (Time != null) info.Time = Time.Clone();
			return info;
		}

		public bool IsNull()
		{
			return EmpID == 0 && SecID == 0 && DeptID == 0 && (DeptIDs == null || DeptIDs.Length == 0);
		}

		/// <summary>The condition on emp_id, sec_id and dept_id that the scope sets.</summary>
		public string Clause(Salary.Common.Context.Context context)
		{
			Salary.Common.DataSqlHelper.WhereBuilder wb = new Salary.Common.DataSqlHelper.WhereBuilder();
			if (EmpID != 0) wb.AddAnd("emp_id=" + EmpID);
			if (SecID != 0) wb.AddAnd("sec_id=" + SecID);
			if (DeptID != 0) wb.AddAnd("dept_id=" + DeptID);
			if (DeptIDs != null && DeptIDs.Length > 0)
			{
				ArrayList ids = new ArrayList();
				foreach (int id in DeptIDs) ids.Add(id.ToString());
				wb.AddAnd("dept_id in (" + string.Join(",", (string[])ids.ToArray(typeof(string))) + ")");
			}
			return wb.Conditions;
		}
	}
}

namespace Salary.Common.DataSqlHelper
{
	/// <summary>Joins conditions with and; EndString is the WHERE clause ("" when there are none).</summary>
	public class WhereBuilder
	{
		ArrayList conditions = new ArrayList();

		public void AddAnd(string condition)
		{
			if (condition != null && condition.Trim() != "") conditions.Add(condition);
		}

		public string Conditions
		{
			get { return string.Join(" and ", (string[])conditions.ToArray(typeof(string))); }
		}

		public string EndString()
		{
			return conditions.Count == 0 ? "" : " where " + Conditions;
		}
	}
}

namespace Salary.DataAccess
{
	public partial class RuntimeInfo
	{
		/// <summary>The employee types the run covers.</summary>
		public Salary.Common.Etype.EtypeCollection EC;

		/// <summary>The values of a key column (as DataTable._Etype) of the employees in the scope, one array per employee.</summary>
		public int[][] QuickIDs(string column, Salary.Common.Context.Context context)
		{
			ArrayList ids = new ArrayList();
			IDataReader r = context.Clone().ExecuteReader("select " + column + " from employeefix where "
				+ (IsNull() ? "1=1" : Clause(context)) + " and " + new TimeScope(context).TableTimeString("employeefix", context));
			while (r.Read()) ids.Add(new int[] { r.GetInt32(0) });
			r.Close();
			return (int[][])ids.ToArray(typeof(int[]));
		}
	}
}
