using System;
using System.Threading.Tasks;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.DataAccess;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>The 行政 wage rules on the sample employees (working date 2010-03-01).</summary>
	[Collection("rule statics")]
	public class XZRuleTests
	{
		static object Unfix(Context context, int emp, string col)
		{
			// col is spliced into the SQL, so pass only a column name.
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
			// Records are read as date|bdyy|dc|jb, joined by ';' in sort_index order: the 1993 套改,
			// then the two 2008 steps.
			Assert.Equal("1993-10-01|15|3|13;2008-10-01|01|4|13;2008-10-02|01|4|12", context.ExecuteScalar(
				"select group_concat(bdsj||'|'||bdyy||'|'||dc||'|'||jb, ';') from (select * from [Ext_工资历史记录] where emp_id=101 order by sort_index)"));
		}

		[Fact]
		public void PreReformWageComesFromTheOfficeAndIsMadeUpOnA1993Promotion()
		{
			Context context = Sample.Open();
			// no 93工改前工资额: 本科 since 1985, 办事员 until the 1993-05-01 promotion to 科员
			context.ExecuteNonQuery("update employeefix set efa00=0 where emp_id=101; update [Ext_学历历史记录] set xl='10' where emp_id=101;"
				+ "update [Ext_职务历史记录] set rq='1993-05-01' where emp_id=101 and sort_index=2;"
				+ "insert into parameter_value (param_id, bgn_date, keys, col, value) values (11, '1993-10-01', '10|7', '金额', 100.0),"
				+ " (11, '1993-10-01', '09|8', '金额', 90.0), (11, '1993-10-01', '09|2', '金额', 130.0), (11, '1993-10-01', '09|3', '金额', 120.0),"
				+ " (11, '1993-10-01', '09|4', '金额', 110.0), (11, '1993-10-01', '09|5', '金额', 100.0), (11, '1993-10-01', '09|6', '金额', 140.0),"
				+ " (12, '1993-10-01', '09|9|1', '档次', 2)");
			// 办事员's 100 (the 学历 sets no lower step for him), made up to 科员's next step above it, 110
			Task<bool> run = Task.Run(() => XZRule.Caculate(101, context, null));
			// && reads Result only after Wait has succeeded. On a timeout, Result would block on
			// the still-running task.
			Assert.True(run.Wait(TimeSpan.FromMinutes(1)) && run.Result);
			// efa00 was zeroed above, so this 110 is the rule's own.
			Assert.Equal(110m, context.ExecuteScalar("select efa00 from employeefix where emp_id=101"));
			// 本科 is graded 科员: one step less for a 科员 who joined 1983-1987
			Employee emp = new Employee(101);
			// G0201 is called on this Employee directly, so it is given the context and time scope
			// here first.
			emp.SetEnv(context, new TimeScope(context));
			Assert.True(new NewXZRule(emp, context).G0201("09", "10"));
			Assert.Equal(140m, emp["93工改前工资额"]);
		}

		[Fact]
		public void XZRuleGradesOnRegularisationAndSchedulesProbation()
		{
			Context context = Sample.Open();
			Assert.True(XZRule.Caculate(102, context, null));
			Assert.Equal("2005-08-01|08|2;2006-10-01|01|3;2008-10-01|01|4", context.ExecuteScalar(
				"select group_concat(bdsj||'|'||bdyy||'|'||dc, ';') from (select * from [Ext_工资历史记录] where emp_id=102 order by sort_index)"));
			// his 办事员 post from the start of 试用期, with no grade yet
			context.ExecuteNonQuery("insert into [Ext_职务历史记录] (emp_id, sort_index, rq, zwdy, zwmc, bdyy, sfld) values (103, 1, '2009-08-01', '10', '办事员', '1', 0)");
			Assert.True(XZRule.Caculate(103, context, null));
			// One year of 试用期: 转正 is due on 2010-08-01 from the 2009-08-01 start.
			Assert.Equal(new System.DateTime(2010, 8, 1), Unfix(context, 103, "eud04"));
			Assert.Equal("转正", Unfix(context, 103, "euc06"));
			Assert.Equal(new System.DateTime(2009, 8, 1), Unfix(context, 103, "eud03"));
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
			// a 不称职 year before 2006 is one 工作年限 less: 21 years, 4档, then 5档
			context.ExecuteNonQuery("insert into [Ext_考核结果历史记录] (emp_id, sort_index, khnd, kaohe) values (101, 0, 2004, '6');"
				+ "insert into parameter_value (param_id, bgn_date, keys, col, value) values (120, '2006-07-01', '09|21|17', '级别', 22),"
				+ " (120, '2006-07-01', '09|21|17', '档次', 3), (120, '2006-07-01', '10|21|22', '级别', 23), (120, '2006-07-01', '10|21|22', '档次', 5)");
			// Rerunning overwrites the earlier result, so 6档 becomes 5档.
			Assert.True(NewXZRule.Caculate(101, context, null));
			Assert.Equal(5, Unfix(context, 101, "eun08"));
			// a 试用期 employee (with the post he came to) has no grade yet, a 事业 employee is not a 行政 one
			context.ExecuteNonQuery("insert into [Ext_职务历史记录] (emp_id, sort_index, rq, zwdy, zwmc, bdyy, sfld) values (103, 1, '2009-08-01', '10', '办事员', '1', 0)");
			Assert.True(NewXZRule.Caculate(103, context, null));
			Assert.True(NewXZRule.Caculate(201, context, null));
			// count(eun08) counts only non-null values, so 0 means neither employee has a 档次
			// written.
			Assert.Equal(0, context.ExecuteScalar("select count(eun08) from employeeunfix where emp_id in (103, 201)"));
		}
	}
}
