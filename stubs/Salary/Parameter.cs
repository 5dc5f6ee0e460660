// Stand-in for the salary system's framework (Salary.Rule.Parameter): parameter tables kept as rows of parameter_value
// (param_id, bgn_date, end_date, keys joined by '|', col, value); an instance is one validity period of a parameter.
using System;
using System.Collections;
using System.Data;
using Salary.Common.Context;
using Salary.Common.Time;

namespace Salary.Rule.Parameter
{
	/// <summary>The ids of the parameters the host names.</summary>
	public enum ParameterId
	{
		职务工资级次待目表 = 1,
		职务学历对应职务工资及工资待遇 = 3,
		基本工资标准表 = 11,
		职务工资档次 = 12,
		地方职务工资及待遇对照表 = 97,
		工资制度常见表 = 99
	}

	public class Parameter
	{
		public int ID;
		public Parameter(int id) { ID = id; }

		/// <summary>Loads the parameter's detail, of which the plug-in reads nothing.</summary>
		public void LoadDetail(Context context) { }
	}

	public class ParameterDataAccess
	{
		public static Parameter SearchByID(int id, Context context)
		{
			return new Parameter(id);
		}
	}

	public partial class ParameterInstance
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

	public partial class ParameterInstance
	{
		/// <summary>
		/// The last key of the row, among those matching the other keys, whose col is the nearest to amount:
		/// the smallest above it (higher) or the largest below it (lower), or equal to it when equal counts;
		/// null when there is none.
		/// </summary>
		object Nearest(string[] keys, string col, object amount, bool higher, bool equal, Context context)
		{
			string prefix = string.Join("|", keys, 0, keys.Length - 1) + (keys.Length > 1 ? "|" : "");
			object key = context.ExecuteScalar(string.Format(
				"select keys from parameter_value where param_id={0} and bgn_date={1} and col={2} and keys like {3} and value {4} {5} order by value {6} limit 1",
				Parameter.ID, context.db.DBString(BgnDate), context.db.DBString(col), context.db.DBString(prefix.Replace("%", "") + "%"),
				(higher ? ">" : "<") + (equal ? "=" : ""), context.db.DBString(Convert.ToDecimal(amount)), higher ? "asc" : "desc"));
			if (key == null) return null;
			string last = ((string)key).Substring(prefix.Length);
			return int.TryParse(last, out int n) ? (object)n : last;
		}

		/// <summary>就高: the nearest step paying more than amount.</summary>
		public object JiuGao(string[] keys, string col, object amount, Context context) { return Nearest(keys, col, amount, true, false, context); }
		/// <summary>就低: the nearest step paying less than amount.</summary>
		public object JiuDi(string[] keys, string col, object amount, Context context) { return Nearest(keys, col, amount, false, false, context); }
		public object JiuGaoXiangDeng(string[] keys, string col, object amount, Context context) { return Nearest(keys, col, amount, true, true, context); }
		public object JiuDiXiangDeng(string[] keys, string col, object amount, Context context) { return Nearest(keys, col, amount, false, true, context); }
	}

	public class ParameterInstanceDataAccess
	{
		/// <summary>The instances of a parameter valid in the time scope, latest first.</summary>
		public static ParameterInstance[] SearchByParameter(Parameter p, TimeScope ts, Context context)
		{
			DataSet ds = new DataSet();
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = string.Format("select distinct bgn_date from parameter_value where param_id={0} and bgn_date<={1} and end_date>={2} order by bgn_date desc",
				p.ID, context.db.DBString(ts.ToDate), context.db.DBString(ts.FromDate));
			context.db.Fill(cmd, ds);
			DataTable dt = ds.Tables[0];
			ArrayList list = new ArrayList();
			foreach (DataRow row in dt.Rows) list.Add(new ParameterInstance(p, Convert.ToDateTime(row[0])));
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

		/// <summary>f on the instance valid at date; null when there is none.</summary>
		static object On(int id, DateTime date, Context context, Func<ParameterInstance, object> f)
		{
			ParameterInstance pi = Instance(id, date, context);
			return pi == null ? null : f(pi);
		}

		public object GetValue(int id, DateTime date, string[] keys, string col, Context context)
		{
			return On(id, date, context, pi => pi.GetValue(keys, col, context));
		}

		public object JiuGao(int id, DateTime date, string[] keys, string col, object amount, Context context)
		{
			return On(id, date, context, pi => pi.JiuGao(keys, col, amount, context));
		}

		public object JiuDi(int id, DateTime date, string[] keys, string col, object amount, Context context)
		{
			return On(id, date, context, pi => pi.JiuDi(keys, col, amount, context));
		}

		public object JiuGaoXiangDeng(int id, DateTime date, string[] keys, string col, object amount, Context context)
		{
			return On(id, date, context, pi => pi.JiuGaoXiangDeng(keys, col, amount, context));
		}

		public object JiuDiXiangDeng(int id, DateTime date, string[] keys, string col, object amount, Context context)
		{
			return On(id, date, context, pi => pi.JiuDiXiangDeng(keys, col, amount, context));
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
