/*
 * Runs Action commands the way the host does against the sample data from Sample.Open, then checks
 * their effect by reading the changed rows back with SQL. Each test opens its own context, and
 * most runs go through Run, which gives the action a log element and returns Execute's result. The
 * rule statics collection keeps these tests from running in parallel with other tests of that
 * collection, which matters because one test reads the static NewSYRule.XJ after its commands.
 */
using System;
using System.Xml;
using Salary.Common.Context;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>Every command of Action, as the host runs it on a sample employee.</summary>
	[Collection("rule statics")]
	public class ActionTests
	{
		/// <summary>
		/// The log container is an element created by, but not appended to, a new document, so no
		/// two runs share one; a false return or a throw from Execute reaches the test unchanged.
		/// </summary>
		static bool Run(Context context, int emp, string command)
		{
			Action action = new Action(emp, command);
			action.ExeInfoContainer = new XmlDocument().CreateElement("ExeInfo");
			return action.Execute(context);
		}

		/// <summary>
		/// The value comes back as the provider returns it, so asserts must match its type: int for
		/// eun00, decimal such as 958m for money columns, strings for coded text and DBNull.Value
		/// for a cleared column.
		/// </summary>
		static object Value(Context context, string sql) { return context.ExecuteScalar(sql); }

		[Fact]
		public void RuleCommandsReachTheRuleOfTheEmployeesType()
		{
			Context context = Sample.Open();
			// The same command writes eun00 as 4 for employee 101 and 10 for 201, and the 06
			// command writes eun08 for 104 but eun11 for 301, so the rule chosen follows the
			// employee.
			Assert.True(Run(context, 101, "核定工资"));
			Assert.Equal(4, Value(context, "select eun00 from employeeunfix where emp_id=101"));
			Assert.True(Run(context, 201, "核定工资"));
			Assert.Equal(10, Value(context, "select eun00 from employeeunfix where emp_id=201"));
			Assert.True(Run(context, 104, "06核定工资"));
			Assert.Equal(2, Value(context, "select eun08 from employeeunfix where emp_id=104"));
			Assert.True(Run(context, 301, "06核定工资"));	// 艺术体育: PlayerRule
			Assert.Equal(3, Value(context, "select eun11 from employeeunfix where emp_id=301"));
		}

		[Fact]
		public void OldRegularisationRecordsTheGradedPost()
		{
			Context context = Sample.Open();
			// 不称职 every year: no step after 转正定级, so 工资变动原因 stays 08
			context.ExecuteNonQuery("update [Ext_考核结果历史记录] set kaohe='6' where emp_id=102; delete from [Ext_职务历史记录] where emp_id=102");
			Assert.True(Run(context, 102, "转正"));
			Assert.Equal("09|1", Value(context, "select zwdy||'|'||bdyy from [Ext_职务历史记录] where emp_id=102 and rq='2005-08-01'"));
		}

		[Fact]
		public void CheckingAChangedGradeThrowsItsText()
		{
			Context context = Sample.Open();
			Run(context, 104, "06核定工资");
			// Grading first makes the check pass; moving eun08 from the computed 2 to 3 then makes
			// the same check throw, with both values in its text.
			Assert.True(Run(context, 104, "06检查核定结果"));
			context.ExecuteNonQuery("update employeeunfix set eun08=3 where emp_id=104");
			Exception e = Assert.Throws<Salary.SystemFramework.ApplicationException>(() => Run(context, 104, "06检查核定结果"));
			Assert.Equal("赵敏“档次”不匹配，上报为3，系统核算为2。", e.Message);
			// 事业: NewSYRule's text is thrown too
			e = Assert.Throws<Salary.SystemFramework.ApplicationException>(() => Run(context, 201, "06检查核定结果"));
			Assert.Equal("陈静“薪级”不匹配，上报为0，系统核算为14。", e.Message);
		}

		[Fact]
		public void ValidationStopsOnWrongDataAndGradesOtherwise()
		{
			Context context = Sample.Open();
			Assert.True(Run(context, 104, "06校验后核定工资"));
			Assert.Equal(2, Value(context, "select eun08 from employeeunfix where emp_id=104"));
			context.ExecuteNonQuery("update employeefix set efc05='12345' where emp_id=102");
			// Built without Run so that action.Message can be read after the throw; it holds the
			// failed item's title and message, each ended with CRLF, and the exception carries the
			// same text.
			Action action = new Action(102, "06校验后核定工资");
			Exception e = Assert.Throws<Salary.SystemFramework.ApplicationException>(() => action.Execute(context));
			Assert.Equal("身份证号码\r\n身份证号码应为15或18位\r\n", action.Message);
			Assert.Equal(action.Message, e.Message);
		}

		[Fact]
		public void CaculatingRunsTheFormulasOfTheType()
		{
			Context context = Sample.Open();
			Run(context, 104, "06核定工资");
			Assert.True(Run(context, 104, "计算工资"));
			Assert.Equal(958m, Value(context, "select eua17 from employeeunfix where emp_id=104"));	// 430 + 488 + 40
		}

		[Fact]
		public void RegularisationRecordsThePostAndAssessment()
		{
			Context context = Sample.Open();
			// The date set in efd03 becomes the rq of the post record checked below.
			context.ExecuteNonQuery("update employeefix set efd03='2010-02-01' where emp_id=103");
			Assert.True(Run(context, 103, "06转正"));
			Assert.Equal("8", Value(context, "select bdyy from [Ext_职务历史记录] where emp_id=103 and rq='2010-02-01'"));
			Assert.Equal("2", Value(context, "select kaohe from [Ext_考核结果历史记录] where emp_id=103 and khnd=2009"));
			Assert.Equal(459m, Value(context, "select eua33 from employeeunfix where emp_id=103"));
		}

		[Fact]
		public void PunishmentIsRecordedAndItsInputsCleared()
		{
			Context context = Sample.Open();
			// After the run efd06 reads back as DBNull.
			context.ExecuteNonQuery("update employeefix set efd06='2010-01-01', efd07='2011-12-31', efc17='处分' where emp_id=104");
			Assert.True(Run(context, 104, "06降级处分"));
			Assert.Equal("04", Value(context, "select cfxm from [Ext_处分历史记录] where emp_id=104"));
			Assert.Equal("4", Value(context, "select bdyy from [Ext_职务历史记录] where emp_id=104 and rq='2010-01-01'"));
			Assert.Equal(DBNull.Value, Value(context, "select efd06 from employeefix where emp_id=104"));
			// a retiree, neither 行政 nor 事业: nothing to do
			context.ExecuteNonQuery("update employeefix set efd06='2010-01-01' where emp_id=401");
			Assert.True(Run(context, 401, "06降级处分"));
		}

		[Fact]
		public void AnInstitutionsPunishmentNeedsAnEndAfterItsStart()
		{
			Context context = Sample.Open();
			context.ExecuteNonQuery("update employeefix set efd06='2010-01-01', efd07='2009-12-01' where emp_id=203");
			// An end date before the start throws a plain Exception; once efd07 is moved past
			// efd06 the same command succeeds.
			Assert.Equal("处分终止时间不能早于执行时间", Assert.Throws<Exception>(() => Run(context, 203, "06降职处分")).Message);
			context.ExecuteNonQuery("update employeefix set efd07='2011-12-31' where emp_id=203");
			Assert.True(Run(context, 203, "06降职处分"));
			Assert.Equal(23, Value(context, "select cfq from [Ext_处分历史记录] where emp_id=203"));	// 2010-01 to 2011-12
			Assert.Equal("04|08", Value(context, "select bdyy||'|'||zwmcdm from [Ext_事业行政职务历史记录] where emp_id=203 and rq='2010-01-01'"));
		}

		[Fact]
		public void ShiYeChangesTakeTheLastRecord()
		{
			Context context = Sample.Open();
			// efc00 is set to 9 first, so reading 2 afterwards shows the command rewrote it.
			context.ExecuteNonQuery("update employeefix set efc00='9' where emp_id=201");
			Assert.True(Run(context, 201, "事业身份改变"));
			Assert.Equal("2", Value(context, "select efc00 from employeefix where emp_id=201"));
			Assert.True(Run(context, 201, "事业活工资比例"));
			Assert.Equal(70, Value(context, "select eun16 from employeeunfix where emp_id=201"));
			context.ExecuteNonQuery("update employeefix set efd06='2010-01-01' where emp_id=203");
			Assert.True(Run(context, 203, "06事业岗位改变"));
			Assert.Equal("07|08", Value(context, "select bdyy||'|'||zwmcdm from [Ext_事业行政职务历史记录] where emp_id=203 and rq='2010-01-01'"));
			Assert.Equal("11", NewSYRule.XJ);
		}

		[Fact]
		public void RankChangesSetTheAllowanceAndTheForm()
		{
			Context context = Sample.Open();
			Assert.True(Run(context, 104, "警衔变动"));
			Assert.Equal(300m, Value(context, "select je from [Ext_特殊岗位津贴] where emp_id=104 and jtxm='警衔津贴'"));
			Assert.True(Run(context, 102, "法官等级变动"));
			Assert.Equal(260m, Value(context, "select je from [Ext_特殊岗位津贴] where emp_id=102"));
			Assert.True(Run(context, 101, "检察官等级变动"));
			Assert.Equal("检察官等级变动", Value(context, "select bdyy from [Ext_06工资审批表数据信息] where emp_id=101"));
		}

		[Fact]
		public void EducationChangeRecomputes()
		{
			Context context = Sample.Open();
			// A second 学历 row (sort_index 2, xl 15) is added for employee 203 before the command
			// recomputes from it.
			context.ExecuteNonQuery("insert into [Ext_学历历史记录] (emp_id,sort_index,rq,xl,bjrgl) values (203,2,'2007-07-01','15',0)");
			Assert.True(Run(context, 203, "06学历变动"));
			// 本科 (15) raises the first 行政 post row (09) to 08, dated with the 学历
			Assert.Equal("2007-07-01|08|01", Value(context, "select substr(rq,1,10)||'|'||zw||'|'||zwxldm from [Ext_事业行政职务历史记录] where emp_id=203 and bdyy='06'"));
		}

		[Fact]
		public void WorkerConversionsFollowThePost()
		{
			Context context = Sample.Open();
			// The throwing run still leaves efc03 at 4, and a run starting from 4 returns true
			// instead of throwing; for employee 201, euc00 reads 06 after its throw.
			Assert.Equal("技术工人身份转为公务员应该按照新增加人员重新录入", Assert.Throws<Exception>(() => Run(context, 101, "06行政技工转普工")).Message);
			Assert.Equal("4", Value(context, "select efc03 from employeefix where emp_id=101"));
			Assert.True(Run(context, 101, "06行政技工转普工"));	// already 4
			Assert.Equal("普通工人身份转为公务员应该按照新增加人员重新录入", Assert.Throws<Exception>(() => Run(context, 102, "06行政普工转技工")).Message);
			Assert.Equal("普通工人岗位人员只能转变为技术工人岗位人员。", Assert.Throws<Exception>(() => Run(context, 201, "06事业普工转技工")).Message);
			Assert.Equal("06", Value(context, "select euc00 from employeeunfix where emp_id=201"));
		}

		[Fact]
		public void GeneratingApprovalDataPicksTheBuilderByTable()
		{
			Context context = Sample.Open();
			// Arguments follow the colon, separated by commas: 08, the approval table name and two
			// dates. Of the two runs, only the 转正定级 one leaves a bblx for employee 104 in the
			// table read below.
			Assert.True(Run(context, 104, "生成审批数据:08,转正定级审批表,2008-08-01,2008-08-01"));
			Assert.True(Run(context, 104, "生成审批数据:08,离退休审批表,2008-08-01,2008-08-01"));
			Assert.Equal("转正定级", Value(context, "select group_concat(bblx) from [Ext_06工资审批表数据信息] where emp_id=104"));
		}
	}
}
