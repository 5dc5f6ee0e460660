/*
 * Computes a distance subsidy as the salary times a coefficient, rounded to a half unit; the
 * coefficient is read by the dqgzlb key from the first instance of parameter 4.
 */
using System;
using Salary.Common.Context;
using Salary.Rule.Parameter;
using Salary.Rule.Parameter.RuleXmlSchema;
namespace Special.Lanlefen
{
	/// <summary>
	/// 工资计算中使用的公共函数.
	/// </summary>
	public class PublicDefine
	{
		#region 计算距离补贴.
		/// <summary>
		///  计算距离补贴.
		/// </summary>
		public static decimal ComputeDistSubsidy(decimal curSalary, string dqlb, Context context)
		{
			// Rounds to the nearest 0.5: 10.2 gives 10.0, 10.3 gives 10.5, and 10.25 goes up to
			// 10.5.
			decimal value = (decimal)Math.Floor(decimal.ToDouble(curSalary
				* GetDistSalaCoef(dqlb, context) + 0.25m) * 2) / 2;
			
			return value;
		}

		/// <summary>
		/// 获取距离补贴的工资系数.
		/// </summary>
		public static decimal GetDistSalaCoef(string dqgzlb, Context context)
		{
			Parameter para = ParameterDataAccess.SearchByID(4, context);
			ParameterInstance pi = ParameterInstanceDataAccess.SearchFirstByParameter(para, context);
			return (decimal)pi.GetValue(new string[]{dqgzlb}, "系数", context);
		}
		#endregion
	}	
}
