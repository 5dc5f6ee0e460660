using Salary.Common.Context;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>The 行政 wage rules on the sample employees (working date 2010-03-01).</summary>
	[Collection("rule statics")]
	public class XZRuleTests
	{
		static object Unfix(Context context, int emp, string col)
		{
			return context.ExecuteScalar("select " + col + " from employeeunfix where emp_id=" + emp);
		}

		[Fact]
		public void XZRuleRecomputesFrom1993ReformThroughAssessments()
		{
			Context context = Sample.Open();
			Assert.True(XZRule.Caculate(101, context, null));
			// 1993 套改: 科员 档次 3 级别 13; 2007 称职 gives 档次 4 on 2008-10-01 and 级别 12 on 2008-10-02
			Assert.Equal(4, Unfix(context, 101, "eun00"));
			Assert.Equal(12, Unfix(context, 101, "euc05"));
			Assert.Equal("01", Unfix(context, 101, "euc03"));
			Assert.Equal("十月晋升", Unfix(context, 101, "euc06"));
			Assert.Equal("1993-10-01|15|3|13;2008-10-01|01|4|13;2008-10-02|01|4|12", context.ExecuteScalar(
				"select group_concat(bdsj||'|'||bdyy||'|'||dc||'|'||jb, ';') from (select * from [Ext_工资历史记录] where emp_id=101 order by sort_index)"));
		}

		[Fact]
		public void XZRuleGradesOnRegularisationAndSchedulesProbation()
		{
			Context context = Sample.Open();
			Assert.True(XZRule.Caculate(102, context, null));
			Assert.Equal("2005-08-01|08|2;2006-10-01|01|3;2008-10-01|01|4", context.ExecuteScalar(
				"select group_concat(bdsj||'|'||bdyy||'|'||dc, ';') from (select * from [Ext_工资历史记录] where emp_id=102 order by sort_index)"));
			Assert.True(XZRule.Caculate(103, context, null));
			Assert.Equal(new System.DateTime(2010, 8, 1), Unfix(context, 103, "eud04"));
			Assert.Equal("转正", Unfix(context, 103, "euc06"));
		}

		[Fact]
		public void NewXZRuleWritesTheNewGradeAndLeavesOthersAlone()
		{
			Context context = Sample.Open();
			Assert.True(NewXZRule.Caculate(104, context, null));
			// 转正 2008-08-01: 科员 24级 1档; 2008 称职 after 2007 gives 2档 on 2009-10-01
			Assert.Equal(2, Unfix(context, 104, "eun08"));
			Assert.Equal(24, Unfix(context, 104, "eun07"));
			Assert.Equal(430m, Unfix(context, 104, "eua32"));
			Assert.Equal(488m, Unfix(context, 104, "eua33"));
			// 2006 套改 with the former post's higher wage: 22级 5档, then 6档 on 2008-10-01
			Assert.True(NewXZRule.Caculate(101, context, null));
			Assert.Equal(6, Unfix(context, 101, "eun08"));
			Assert.Equal(22, Unfix(context, 101, "eun07"));
			// a 试用期 employee has no grade yet, a 事业 employee is not a 行政 one
			Assert.True(NewXZRule.Caculate(103, context, null));
			Assert.True(NewXZRule.Caculate(201, context, null));
			Assert.Equal(0, context.ExecuteScalar("select count(eun08) from employeeunfix where emp_id in (103, 201)"));
		}
	}
}
