/*
 * Tests that run each 审批表 builder on a fresh copy of the sample database and check the row it
 * writes for one employee. Each test builds its data with a builder that takes the context, an
 * employee id, two dates and a code, calls BuildData, and then reads the row back through Row. The
 * [Collection] attribute puts these tests in the same xUnit collection as the other rule tests, so
 * they never run in parallel with them; this matters because some tests set static fields such as
 * NewXZRule.XinCanJiaDiQiCha.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using Salary.Common.Context;
using Salary.DataAccess;
using Special.Lanlefen.ReportDataProvider;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>The 审批表 builders: each writes one row of the employee's 06工资审批表数据信息.</summary>
	[Collection("rule statics")]
	public class SpbTests
	{
		/// <summary>
		/// Reads the builder's output back from the table. It asserts exactly one row for the
		/// employee, so a builder that wrote no row, or wrote a second one, fails here.
		/// </summary>
		static DataRow Row(Context context, int emp)
		{
			DataTable t = Example.Host.Query(context, "select * from [Ext_06工资审批表数据信息] where emp_id=" + emp);
			Assert.Equal(1, t.Rows.Count);
			return t.Rows[0];
		}

		[Fact]
		public void ZhuanzhengShowsProbationAndGradedWages()
		{
			Context context = Sample.Open();
			// A static value that stays set for the rest of the run, so the test sets it before
			// building rather than relying on an earlier test.
			NewXZRule.XinCanJiaDiQiCha = 0;
			new Zhuanzheng(context, 104, new DateTime(2008, 8, 1), new DateTime(2008, 8, 1), "08").BuildData();
			DataRow r = Row(context, 104);
			Assert.Equal("转正定级", r["bblx"]);
			Assert.Equal("转正定级", r["bdyy"]);
			Assert.Equal(1000m, r["a00"]);	// 试用期
			Assert.Equal("科员", r["c11"]);
			Assert.Equal(430m, r["a03"]);
			Assert.Equal("24", r["c13"]);
			Assert.Equal(459m, r["a04"]);
			Assert.Equal(40m, r["a02"]);	// no 新参加 地区差 computed: the employee's own

			// an athlete: the 试用期 wages of his record before the 转正, 成绩 02|01 (189) and 基础津贴档次 3 (188)
			context.ExecuteNonQuery("insert into [Ext_06工资制度事业运动员工资历史记录] (emp_id, sort_index, zxrq, bdrq, bsmc, bsjb, jtdc, bdyy) values (301, 1, '2008-03-01', '2008-03-01', '01', '02', 3, '32')");
			// The 转正 date, 2009-03-01, falls after the history record inserted just above, dated
			// 2008-03-01, so that record supplies the 试用期 wages read back as a00 and a01.
			new Zhuanzheng(context, 301, new DateTime(2009, 3, 1), new DateTime(2009, 3, 1), "08").BuildData();
			r = Row(context, 301);
			Assert.Equal("普工", r["c08"]);
			Assert.Equal(310m, r["a00"]);
			Assert.Equal(360m, r["a01"]);

			// a 管理 employee who came as 2: the 试用期 wages of his 管理 record before the 转正, by its 岗位工资待遇 08 and 薪级 10
			context.ExecuteNonQuery("update employeefix set efc12='2' where emp_id=203");
			// This runs after the efc12 update above, so the builder sees the changed value.
			new Zhuanzheng(context, 203, new DateTime(2008, 10, 1), new DateTime(2008, 10, 1), "08").BuildData();
			r = Row(context, 203);
			Assert.Equal(680m, r["a00"]);
			Assert.Equal(197m, r["a01"]);
		}

		[Fact]
		public void GongzibiandongShowsTheWagesBeforeAndAfter()
		{
			Context context = Sample.Open();
			new Gongzibiandong(context, 104, new DateTime(2008, 8, 1), new DateTime(2008, 8, 1), "08").BuildData();
			DataRow r = Row(context, 104);
			Assert.Equal("工资变动", r["bblx"]);
			Assert.Equal("转正定级", r["c07"]);
			Assert.Equal("新参加", r["c11"]);
			Assert.Equal(1000m, r["a00"]);
			Assert.Equal("科员", r["c15"]);
			Assert.Equal(430m, r["a04"]);
			Assert.Equal(459m, r["a05"]);
			// handed a list (as PlayerRule does), the row goes to the list and not to the table
			Gongzibiandong list = new Gongzibiandong(context, 104, new DateTime(2009, 10, 1), new DateTime(2009, 10, 1), "08");
			// With a list assigned, BuildData adds its row to SPBList instead of inserting it into
			// the table.
			list.SPBList = new ArrayList();
			list.BuildData();
			Assert.Single(list.SPBList);
			Assert.Equal(488m, ((IDictionary)list.SPBList[0])["a05"]);
			// The count stays at one because the only row is the one written by the first builder;
			// the list-based builder added none.
			Assert.Equal(1, Convert.ToInt32(context.ExecuteScalar("select count(*) from [Ext_06工资审批表数据信息] where emp_id=104")));
		}

		[Fact]
		public void XinluyongShowsTheNewcomersProbationWage()
		{
			Context context = Sample.Open();
			new Xinluyong(context, 103, new DateTime(2009, 8, 1), new DateTime(2009, 8, 1), "14").BuildData();
			DataRow r = Row(context, 103);
			Assert.Equal("新参加工作人员审批表", r["bblx"]);
			Assert.Equal("新录用", r["c04"]);
			Assert.Equal("新参加", r["c15"]);
			Assert.Equal(1000m, r["a00"]);
		}

		[Fact]
		public void TaogaiShowsThe2006Reform()
		{
			Context context = Sample.Open();
			new Taogai(context, 101, new DateTime(2006, 7, 1), new DateTime(2006, 7, 1), "15").BuildData();
			DataRow r = Row(context, 101);
			Assert.Equal("06套改", r["bblx"]);
			Assert.Equal("工资套改", r["bdyy"]);
			Assert.Equal("办公室", r["c01"]);
			Assert.Equal("科员", r["c10"]);
			Assert.Equal("22", r["c12"]);
			Assert.Equal("5", r["c13"]);
			Assert.Equal(430m, r["a08"]);
			Assert.Equal(688m, r["a09"]);
		}

		[Fact]
		public void TaogaiShowsAManagersReformFromTheInstitutionsStandards()
		{
			Context context = Sample.Open();
			new Taogai(context, 203, new DateTime(2006, 7, 1), new DateTime(2006, 7, 1), "15").BuildData();
			DataRow r = Row(context, 203);
			Assert.Equal("八级职员", r["c10"]);	// 管理 岗位 08 at 薪级 10 (岗位 1 since 1995)
			Assert.Equal("10", r["c12"]);
			Assert.Equal(680m, r["a08"]);	// 126: 岗位工资 of 8
			Assert.Equal(197m, r["a09"]);	// 127: 薪级工资 of 10
		}

		[Fact]
		public void LituixiuShowsTheRetirementReckoning()
		{
			Context context = Sample.Open();
			// The retirement is first calculated by NewEtype1To3 and then handed to the builder
			// through SetManager before BuildData, so the builder can read the reckoning from it.
			NewEtype1To3 retire = new NewEtype1To3(new Employee(101), "退休", new DateTime(2010, 3, 1), context);
			retire.TuiXiu(1, "09");
			retire.Calculate();
			Lituixiu spb = new Lituixiu(context, 101, new DateTime(2010, 3, 1), new DateTime(2010, 3, 1), "退休");
			spb.SetManager(retire);
			spb.BuildData();
			DataRow r = Row(context, 101);
			Assert.Equal("离退休审批表", r["bblx"]);
			Assert.Equal("大专", r["c05"]);
			Assert.Equal(430m, r["a00"]);
			Assert.Equal(726m, r["a01"]);	// 688 and one step more, 38
			Assert.Equal(1098.2m, r["a11"]);
		}

		[Fact]
		public void EmpDelShowsTheLastWages()
		{
			Context context = Sample.Open();
			new EmpDel(context, 104, new DateTime(2010, 3, 1), new DateTime(2010, 3, 1), "").BuildData();
			DataRow r = Row(context, 104);
			Assert.Equal("减员信息表", r["bblx"]);
			// zxrq is the date of the last wage change, 2009-10-01, not the 2010-03-01 passed to
			// the builder.
			Assert.Equal(new DateTime(2009, 10, 1), r["zxrq"]);
			Assert.Equal(430m, r["a00"]);
			Assert.Equal(488m, r["a01"]);
		}
	}
}
