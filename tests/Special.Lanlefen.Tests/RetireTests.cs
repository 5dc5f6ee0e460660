/*
 * Converts sample employees from serving to retired types and checks what gets written. Each
 * conversion is built from an Employee, a kind such as 退休, and the date 2010-03-01. TuiXiu, LiXiu
 * or TuiZhi return an empty string when the conversion is accepted, or a message when it is
 * refused. Calculate and then EmpUpdate store the new etype and the retirement pay; after a
 * refusal, EmpUpdate leaves the etype unchanged. The punishment classes rewrite eua54 of retirees,
 * and TempBug fills empty columns of history rows.
 */
using System;
using Salary.Common.Context;
using Salary.DataAccess;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>Retirement conversions, punishments of retirees, and the repair of incomplete history rows.</summary>
	[Collection("rule statics")]
	public class RetireTests
	{
		[Fact]
		public void Etype1To3RetiresACivilServant()
		{
			Context context = Sample.Open();
			// The 行政 rule recomputes 101's wages before this conversion; the 2006 conversion test
			// below converts 101 without running it.
			XZRule.Caculate(101, context, null);
			Etype1To3 retire = new Etype1To3(new Employee(101), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("", retire.TuiXiu(1));
			retire.Calculate();
			retire.EmpUpdate();
			Assert.Equal(3, context.ExecuteScalar("select etype_id from employeefix where emp_id=101"));
			// Besides the etype, the conversion moves 101 into section 999.
			Assert.Equal(999, context.ExecuteScalar("select sec_id from employeefix where emp_id=101"));
			// 工龄 23: 75+3, and 15 for 退休类型 1: 93%; 127 (职务 09|4) + 88 (级别 12) + (96-88)*3/5 (附加, 称职 since 2008)
			// = 219.8 at 93%, then 90 基础工资 + 23 工龄工资 + 22.5 地区差
			Assert.Equal(339.9m, context.ExecuteScalar("select eua42 from employeeunfix where emp_id=101"));
			// eun19 keeps the percentage that was used.
			Assert.Equal(93, context.ExecuteScalar("select eun19 from employeeunfix where emp_id=101"));
		}

		[Fact]
		public void Etype2To4RetiresAnInstitutionsEmployee()
		{
			Context context = Sample.Open();
			SYRule.Caculate(201, context, null);
			new Action(201, "计算工资").Execute(context);	// the host's formula: 职务工资 250 of 04|10
			Etype2To4 retire = new Etype2To4(new Employee(201), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("", retire.TuiXiu(1));
			retire.Calculate();
			retire.EmpUpdate();
			Assert.Equal(4, context.ExecuteScalar("select etype_id from employeefix where emp_id=201"));
			Assert.Equal("助理", context.ExecuteScalar("select euc25 from employeeunfix where emp_id=201"));
			// 74% + 15 = 89%, and 250 × 89% = 222.5; adding 12.5 gives 235.
			Assert.Equal(235m, context.ExecuteScalar("select eua42 from employeeunfix where emp_id=201"));	// 250 * (74% for 工龄 19, +15) + 12.5 地区差
		}

		[Fact]
		public void NewEtype1To3RetiresA2006CivilServant()
		{
			Context context = Sample.Open();
			NewEtype1To3 retire = new NewEtype1To3(new Employee(101), "退休", new DateTime(2010, 3, 1), context);
			// The 2006 conversion's TuiXiu takes a second argument, 09 here, and still returns ""
			// on acceptance.
			Assert.Equal("", retire.TuiXiu(1, "09"));
			retire.Calculate();
			retire.EmpUpdate();
			Assert.Equal(3, context.ExecuteScalar("select etype_id from employeefix where emp_id=101"));
			// 430 + 688 + 38 = 1156, and 1156 × 95% = 1098.2.
			Assert.Equal(1098.2m, context.ExecuteScalar("select eua42 from employeeunfix where emp_id=101"));	// (430+688+38)*(80+15)%
			Assert.Equal(95, context.ExecuteScalar("select eun19 from employeeunfix where emp_id=101"));
			// 1156 × 5% = 57.8.
			Assert.Equal(57.8m, context.ExecuteScalar("select eua60 from employeeunfix where emp_id=101"));	// 省退休补助费 5%
			// Exactly one row with zjdm 11 is added to 101's history of increases.
			Assert.Equal(1, Convert.ToInt32(context.ExecuteScalar("select count(*) from [Ext_历次增加离退休费] where emp_id=101 and zjdm='11'")));
		}

		[Fact]
		public void NewEtype2To4RetiresA2006Manager()
		{
			Context context = Sample.Open();
			NewEtype2To4 retire = new NewEtype2To4(new Employee(203), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("", retire.TuiXiu("1"));
			retire.Calculate();
			retire.EmpUpdate();
			Assert.Equal(4, context.ExecuteScalar("select etype_id from employeefix where emp_id=203"));
			// 680 + 197 + 18 = 895, and 895 × 85% = 760.75.
			Assert.Equal(760.75m, context.ExecuteScalar("select eua42 from employeeunfix where emp_id=203"));	// (680+197+18)*(70+15)%
			// eun25 keeps the added 15.
			Assert.Equal(15, context.ExecuteScalar("select eun25 from employeeunfix where emp_id=203"));
			Assert.Equal(1, Convert.ToInt32(context.ExecuteScalar("select count(*) from [Ext_事业离退休历次增加费用] where emp_id=203 and wjlx='11'")));

			// in a 医学院校附属医院 (事业标准类型 3) the 岗位工资 comes from 169
			context = Sample.Open();
			// Only department 2's dun01 and the new 169 standard change; the rest of 203's pay is
			// as in the first case.
			context.ExecuteNonQuery("update departmentunfix set dun01=3 where dept_id=2");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (169, '2006-07-01', '8', '岗位工资', 700.0)");
			retire = new NewEtype2To4(new Employee(203), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("", retire.TuiXiu("1"));
			retire.Calculate();
			retire.EmpUpdate();
			Assert.Equal(777.75m, context.ExecuteScalar("select eua42 from employeeunfix where emp_id=203"));	// (700+197+18)*(70+15)%
		}

		[Fact]
		public void The2006ConversionsRefuseWhatTheRulesForbid()
		{
			Context context = Sample.Open();
			NewEtype1To3 civil = new NewEtype1To3(new Employee(101), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("离休人员应在1949年10月1日前参加工作", civil.LiXiu("09"));
			Assert.Equal("公务员不允许退职", civil.TuiZhi("09"));
			// EmpUpdate after refusals alone leaves 101 at etype 1.
			civil.EmpUpdate();
			Assert.Equal(1, context.ExecuteScalar("select etype_id from employeefix where emp_id=101"));
			NewEtype2To4 institution = new NewEtype2To4(new Employee(201), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("该人员未曾核定工资，请重新核定该人员工资后再操作在职转离退休。", institution.TuiXiu("1"));
			institution.EmpUpdate();
			Assert.Equal(2, context.ExecuteScalar("select etype_id from employeefix where emp_id=201"));
			NewEtype2To4 manager = new NewEtype2To4(new Employee(203), "离休", new DateTime(2010, 3, 1), context);
			Assert.Equal("非公务员不允许离休", manager.LiXiu());
			manager.EmpUpdate();
			Assert.Equal(2, context.ExecuteScalar("select etype_id from employeefix where emp_id=203"));
			// a 薪级 the standards do not hold
			context.ExecuteNonQuery("update employeeunfix set eun11=30 where emp_id=203");
			manager = new NewEtype2To4(new Employee(203), "退休", new DateTime(2010, 3, 1), context);
			Assert.Equal("取不到该人员的岗位工资或薪级工资标准，请检查数据!", manager.TuiXiu("1"));
			Assert.Equal("取不到该人员的岗位工资或薪级工资标准，请检查数据!", manager.TuiZhi());
			manager.EmpUpdate();
			Assert.Equal(2, context.ExecuteScalar("select etype_id from employeefix where emp_id=203"));
		}

		[Fact]
		public void PunishmentsReduceTheRetirementPay()
		{
			Context context = Sample.Open();
			new ChuFenChuFaTo3(new Employee(401), context).Execute();
			// 30 at 2% means a base of 1500.
			Assert.Equal(30m, context.ExecuteScalar("select eua54 from employeeunfix where emp_id=401"));	// 记过: 2%
			new ChuFenChuFaTo4(new Employee(402), context).Execute();
			// 350 at 25% means a base of 1400.
			Assert.Equal(350m, context.ExecuteScalar("select eua54 from employeeunfix where emp_id=402"));	// 开除留用: 25%
			// a 处罚 lowering the 职级 when no 离退休时职级 was kept: from the 享受离退休待遇的职级
			context.ExecuteNonQuery("update employeeunfix set euc23=null, euc28='08' where emp_id=402");
			context.ExecuteNonQuery("insert into [Ext_处罚历史记录] (emp_id, sort_index, zxrq, cfxm) values (402, 1, '2009-08-01', '05')");
			new ChuFenChuFaTo4(new Employee(402), context).Execute();
			Assert.Equal("09", context.ExecuteScalar("select euc28 from employeeunfix where emp_id=402"));
			Assert.Equal(700m, context.ExecuteScalar("select eua54 from employeeunfix where emp_id=402"));	// and 25% more
			// a serving employee is not a retiree
			new ChuFenChuFaTo3(new Employee(104), context).Execute();
			Assert.Equal(DBNull.Value, context.ExecuteScalar("select eua54 from employeeunfix where emp_id=104"));
		}

		[Fact]
		public void TempBugFillsTheGapsOfAKeysOnlyRow()
		{
			Context context = Sample.Open();
			new TempBug(context).Execute();
			Assert.Equal(0, Convert.ToInt32(context.ExecuteScalar("select count(*) from employeefix where emp_name is null")));
			// 102's row beginning 2004-08-01 now ends on 2005-07-31, and both of 102's rows carry
			// its name.
			Assert.Equal(new DateTime(2005, 7, 31), context.ExecuteScalar("select end_date from employeefix where emp_id=102 and bgn_date='2004-08-01'"));
			Assert.Equal(2, Convert.ToInt32(context.ExecuteScalar("select count(*) from employeefix where emp_id=102 and emp_name='李娜'")));
		}
	}
}
