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
			new ReportDataProvider.Zhuanzheng(context, 202, new DateTime(2005, 8, 1), new DateTime(2005, 8, 1), "04").BuildData();
			Assert.Equal(12m, context.ExecuteScalar("select a02 from [Ext_06工资审批表数据信息] where emp_id=202"));	// 111: 试用期地区差 of 10|2
			Assert.Equal("陈静“薪级”不匹配，上报为0，系统核算为14。", NewSYRule.Compare(201, context, null));
			context.ExecuteNonQuery("update employeeunfix set eun11=14 where emp_id=201");
			Assert.Equal("", NewSYRule.Compare(201, context, null));
		}
	}
}

namespace Special.Lanlefen.Tests
{
	/// <summary>The 艺术体育 rule and the 2011 工作性津贴 on the sample employees.</summary>
	[Collection("rule statics")]
	public class PlayerRuleTests
	{
		[Fact]
		public void PlayerRuleRaisesTheAthleteYearlyAndBuildsItsForms()
		{
			Context context = Sample.Open();
			Assert.True(PlayerRule.Caculate(301, context, null));
			// 试训 2008, 转正 2009 at 档 2, the 2009 result (03 层次, 2nd) and the 2010 yearly step
			Assert.Equal("32|0;04|2;30|2;05|3", context.ExecuteScalar("select group_concat(bdyy||'|'||jtdc, ';') from (select * from [Ext_06工资制度事业运动员工资历史记录] where emp_id=301 order by sort_index)"));
			Assert.Equal(3, context.ExecuteScalar("select eun11 from employeeunfix where emp_id=301"));
			Assert.Equal("03", context.ExecuteScalar("select euc17 from employeeunfix where emp_id=301"));
			Assert.Equal("新参加工作人员审批表;转正定级;工资变动;工资变动;工资变动", context.ExecuteScalar("select group_concat(bblx, ';') from (select * from [Ext_06工资审批表数据信息] where emp_id=301 order by sort_index)"));
			Assert.Equal("", PlayerRule.Compare(301, context, null));
			// not an athlete: nothing to do
			Assert.Equal("", PlayerRule.Compare(101, context, null));
		}

		[Fact]
		public void ShenZhiListsTheManagersPostYears()
		{
			Context context = Sample.Open();
			string name = "";
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));	// a second run replaces the rows
			Assert.Equal("孙丽", name);
			Assert.Equal("0|08|10|300;1|08|8|280;2|09|15|300", context.ExecuteScalar("select group_concat(xh||'|'||gwdy||'|'||rznx||'|'||cast(gzxjt as integer), ';') from (select * from [Ext_2011事业管理津贴套改信息] where emp_id=203 order by sort_index)"));
		}
	}
}
