// Stand-in for the salary system's framework (Salary.Rule.Parameter): parameter tables kept as rows of parameter_value
// (param_id, bgn_date, end_date, keys joined by '|', col, value); an instance is one validity period of a parameter.
using System;
using System.Collections;
using System.Data;
using Salary.Common.Context;
using Salary.Common.Time;

namespace Salary.Rule.Parameter
{
	public class Parameter
	{
		public int ID;
		public Parameter(int id) { ID = id; }
	}

	public class ParameterDataAccess
	{
		public static Parameter SearchByID(int id, Context context)
		{
			return new Parameter(id);
		}
	}

	public class ParameterInstance
	{
		public Parameter Parameter;
		public DateTime BgnDate;

		public ParameterInstance(Parameter p, DateTime bgn) { Parameter = p; BgnDate = bgn; }

		static object Typed(object o)
		{
			if (o is long l) return (int)l;
			if (o is double d) return (decimal)d;
			return o is DBNull ? null : o;
		}

		/// <summary>The value of column col in the row of keys; null when there is none.</summary>
		public object GetValue(string[] keys, string col, Context context)
		{
			return Typed(context.ExecuteScalar(string.Format(
				"select value from parameter_value where param_id={0} and bgn_date={1} and keys={2} and col={3}",
				Parameter.ID, context.db.DBString(BgnDate), context.db.DBString(string.Join("|", keys)), context.db.DBString(col))));
		}

		/// <summary>As GetValue, but a missing row is an error.</summary>
		public object GetValueEx(string[] keys, string col, Context context)
		{
			object o = GetValue(keys, col, context);
			if (o == null)
				throw new Salary.SystemFramework.ApplicationException(string.Format("参数{0}中没有[{1}]的{2}", Parameter.ID, string.Join(",", keys), col));
			return o;
		}
	}

	public class ParameterInstanceDataAccess
	{
		/// <summary>The instances of a parameter valid in the time scope, latest first.</summary>
		public static ParameterInstance[] SearchByParameter(Parameter p, TimeScope ts, Context context)
		{
			DataTable dt = new DataTable();
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = string.Format("select distinct bgn_date from parameter_value where param_id={0} and bgn_date<={1} and end_date>={2} order by bgn_date desc",
				p.ID, context.db.DBString(ts.ToDate), context.db.DBString(ts.FromDate));
			using (IDataReader r = cmd.ExecuteReader()) dt.Load(r);
			ArrayList list = new ArrayList();
			foreach (DataRow row in dt.Rows) list.Add(new ParameterInstance(p, DateTime.Parse((string)row[0])));
			return (ParameterInstance[])list.ToArray(typeof(ParameterInstance));
		}

		public static ParameterInstance SearchFirstByParameter(Parameter p, Context context)
		{
			ParameterInstance[] all = SearchByParameter(p, new TimeScope(context), context);
			if (all.Length == 0)
				throw new Salary.SystemFramework.ApplicationException("参数" + p.ID + "在当前日期没有有效的数据");
			return all[0];
		}
	}

	/// <summary>Looks a parameter up by its id and a date.</summary>
	public class ParameterHelper
	{
		static ParameterInstance Instance(int id, DateTime date, Context context)
		{
			ParameterInstance[] all = ParameterInstanceDataAccess.SearchByParameter(new Parameter(id), new TimeScope(date, context), context);
			return all.Length == 0 ? null : all[0];
		}

		public object GetValue(int id, DateTime date, string[] keys, string col, Context context)
		{
			ParameterInstance pi = Instance(id, date, context);
			return pi == null ? null : pi.GetValue(keys, col, context);
		}

		public object GetValueEx(int id, DateTime date, string[] keys, string col, Context context)
		{
			ParameterInstance pi = Instance(id, date, context);
			if (pi == null)
				throw new Salary.SystemFramework.ApplicationException("参数" + id + "在" + date.ToString("yyyy-MM-dd") + "没有有效的数据");
			return pi.GetValueEx(keys, col, context);
		}
	}
}

namespace Salary.Rule.Parameter.RuleXmlSchema
{
	// the rule XML schema of parameters: the plug-in names the namespace and uses none of it.
	internal class NamespaceMarker { }
}
