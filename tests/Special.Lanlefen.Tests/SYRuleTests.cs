using System;
using Salary.Common.Context;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>The 事业 wage rules on the sample employees (working date 2010-03-01).</summary>
	[Collection("rule statics")]
	public class SYRuleTests
	{
		static object History(Context context, int emp)
		{
			return context.ExecuteScalar("select group_concat(bdrq||'|'||bdyy||'|'||dc, ';') from (select * from [Ext_事业专业人员工资历史记录] where emp_id="
				+ emp + " order by sort_index)");
		}

		[Fact]
		public void SYRuleRecomputesFrom1993ReformThroughAssessments()
		{
			Context context = Sample.Open();
			Assert.True(SYRule.Caculate(201, context, null));
			// 1993 套改 from 82.0 at 2 档 of 04 (学历 above the 05 post), then one 档 every two 称职 years
			Assert.Equal("1993-10-01|01|2;1995-10-01|05|3;1997-10-01|05|4;1999-10-01|05|5;2001-10-01|05|6;2003-10-01|05|7;2005-10-01|05|8;2007-10-01|05|9;2009-10-01|05|10",
				History(context, 201));
			Assert.Equal(10, context.ExecuteScalar("select eun00 from employeeunfix where emp_id=201"));
			Assert.Equal(12.5m, context.ExecuteScalar("select eua30 from employeeunfix where emp_id=201"));
			Assert.Equal(82m, context.ExecuteScalar("select efa00 from employeefix where emp_id=201"));
		}

		[Fact]
		public void SYRuleGradesANewcomerAndSchedulesTheNextStep()
		{
			Context context = Sample.Open();
			Assert.True(SYRule.Caculate(202, context, null));
			Assert.Equal("2005-08-01|04|2;2006-10-01|05|3;2008-10-01|05|4", History(context, 202));
			Assert.Equal(300m, context.ExecuteScalar("select eua35 from employeeunfix where emp_id=202"));
			Assert.Equal("十月晋升", context.ExecuteScalar("select euc06 from employeeunfix where emp_id=202"));
			// a 行政 employee is not a 事业 one
			Assert.True(SYRule.Caculate(101, context, null));
			Assert.Equal(0, Convert.ToInt32(context.ExecuteScalar("select count(*) from [Ext_事业专业人员工资历史记录] where emp_id=101")));
		}

		[Fact]
		public void NewSYRuleFindsTheSalaryStepAndComparesIt()
		{
			Context context = Sample.Open();
			Assert.True(NewSYRule.Caculate(202, context, null));
			Assert.Equal("5", NewSYRule.XJ);
			Assert.Equal(12m, NewSYRule.XinCanJiaDiQiCha);
			Assert.Equal(15m, NewSYRule.ZZDiQuCha);
			Assert.Equal("陈静“薪级”不匹配，上报为0，系统核算为14。", NewSYRule.Compare(201, context, null));
			context.ExecuteNonQuery("update employeeunfix set eun11=14 where emp_id=201");
			Assert.Equal("", NewSYRule.Compare(201, context, null));
		}
	}
}
