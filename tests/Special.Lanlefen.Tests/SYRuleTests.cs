/*
 * Runs the 事业 wage rules on sample employees and compares the rows they write. In each test the
 * sample rows are altered or parameter_value standards added first; SYRule.Caculate then rebuilds
 * the wage history from the 1993 reform on, and History reads the result back as one string.
 * NewSYRule works out the 2006 薪级 and leaves it in the static XJ; its Compare checks that 薪级
 * against the stored eun11. PlayerRule rebuilds athletes' and climbers' histories and report rows,
 * and ShenZhiGongZuoJinTie_SY201111 writes the 2011 工作性津贴 rows. Sharing the "rule statics"
 * collection keeps xUnit from running these classes in parallel with each other or with
 * RetireTests.
 */
using System;
using Salary.Common.Context;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>The 事业 wage rules on the sample employees (working date 2010-03-01).</summary>
	[Collection("rule statics")]
	public class SYRuleTests
	{
		/// <summary>
		/// Joins bdrq|bdyy|dc of the employee's 事业专业人员 history rows, in sort_index order and
		/// separated by ';', so that one assertion checks the whole sequence.
		/// </summary>
		static object History(Context context, int emp)
		{
			return context.ExecuteScalar("select group_concat(bdrq||'|'||bdyy||'|'||dc, ';') from (select * from [Ext_事业专业人员工资历史记录] where emp_id="
				+ emp + " order by sort_index)");
		}

		/// <summary>
		/// Same, with zwdy added, for whichever Ext_ table the caller names; the name is
		/// concatenated into the SQL.
		/// </summary>
		static object History(Context context, string table, int emp)
		{
			return context.ExecuteScalar("select group_concat(bdrq||'|'||bdyy||'|'||zwdy||'|'||dc, ';') from (select * from [Ext_" + table + "] where emp_id="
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
			// eun00 holds that last 档, 10.
			Assert.Equal(10, context.ExecuteScalar("select eun00 from employeeunfix where emp_id=201"));
			Assert.Equal(12.5m, context.ExecuteScalar("select eua30 from employeeunfix where emp_id=201"));
			Assert.Equal(82m, context.ExecuteScalar("select efa00 from employeefix where emp_id=201"));
			// a 浮动工资 from 2000-02-29 turns fixed after 5 合格 years: on 2005-02-28
			context.ExecuteNonQuery("insert into [Ext_浮动工资历史记录] (emp_id, sort_index, rq, fdqs, fddc, fdzgd) values (201, 1, '2000-02-29', '2000-02-29', 1, 5), (201, 2, '2005-02-28', '2005-02-28', 1, 5)");
			Assert.True(SYRule.Caculate(201, context, null));
			// The first run gave 8 on 2005-10-01; now the fixing on 2005-02-28 takes 8, with
			// reason 11, and each later step is one higher.
			Assert.Contains(";2003-10-01|05|7;2005-02-28|11|8;2005-10-01|05|9;", (string)History(context, 201));
		}

		[Fact]
		public void SYRuleGradesANewcomerAndSchedulesTheNextStep()
		{
			Context context = Sample.Open();
			Assert.True(SYRule.Caculate(202, context, null));
			// 202 starts in 2005 at 档 2 with reason 04; its next steps fall on 2006-10-01 and
			// 2008-10-01.
			Assert.Equal("2005-08-01|04|2;2006-10-01|05|3;2008-10-01|05|4", History(context, 202));
			Assert.Equal(300m, context.ExecuteScalar("select eua35 from employeeunfix where emp_id=202"));
			Assert.Equal("十月晋升", context.ExecuteScalar("select euc06 from employeeunfix where emp_id=202"));
			// a 行政 employee is not a 事业 one
			Assert.True(SYRule.Caculate(101, context, null));
			Assert.Equal(0, Convert.ToInt32(context.ExecuteScalar("select count(*) from [Ext_事业专业人员工资历史记录] where emp_id=101")));
			// 降职 from 04 to 05 in 2009: 档次 4 less one of 04 (180), 就低 in 05
			context.ExecuteNonQuery("insert into [Ext_事业专业技术职务历史记录] (emp_id, sort_index, rq, zw, zwmc, bdyy) values (202, 2, '2009-06-01', '05', '教员', '04');"
				+ "insert into [Ext_事业处分历史记录] (emp_id, sort_index, rq, cflsdm) values (202, 1, '2009-06-01', '04')");
			Assert.True(SYRule.Caculate(202, context, null));
			// The rows before 2009 keep the 04 title; the punishment row gets reason 18 and the 05
			// title.
			Assert.Equal("2005-08-01|04|04|2;2006-10-01|05|04|3;2008-10-01|05|04|4;2009-06-01|18|05|4", History(context, "事业专业人员工资历史记录", 202));
		}

		[Fact]
		public void SYRuleReformsA1985StarterFromHisEarliestTitles()
		{
			Context context = Sample.Open();
			// 201 since 1985 (基本工资 82 of 本科, raised to 97 for 1983-1988), 05 from 1986, 04 from 1990, 03 from 1992
			context.ExecuteNonQuery("update employeefix set efd01='1985-09-01' where emp_id=201; delete from [Ext_事业专业技术职务历史记录] where emp_id=201;"
				+ "insert into [Ext_事业专业技术职务历史记录] (emp_id, sort_index, rq, zw, zwmc) values (201, 1, '1986-09-01', '05', '教员'), (201, 2, '1988-09-01', '05', '教员'),"
				+ " (201, 3, '1990-09-01', '04', '讲师'), (201, 4, '1992-09-01', '03', '副教授');"
				+ "insert into parameter_value (param_id, bgn_date, keys, col, value) values (11, '1993-10-01', '10|7', '金额', 82.0),"
				+ " (86, '1993-10-01', '03|10|3', '档次', 1), (86, '1993-10-01', '04|10|5', '档次', 1), (86, '1993-10-01', '05|10|7', '档次', 3), (86, '1993-10-01', '05|10|9', '档次', 6),"
				+ " (23, '1993-10-01', '03|1', '金额', 175.0), (23, '1993-10-01', '03|2', '金额', 185.0), (23, '1993-10-01', '03|3', '金额', 195.0), (23, '1993-10-01', '03|4', '金额', 205.0)");
			Assert.True(SYRule.Caculate(201, context, null));
			Assert.Equal(97m, context.ExecuteScalar("select efa00 from employeefix where emp_id=201"));
			// 05 held 9 years (since 1986): its 档次 6 (190) is the highest, 就高 in 03
			Assert.StartsWith("1993-10-01|01|03|3;", (string)History(context, "事业专业人员工资历史记录", 201));
		}

		[Fact]
		public void SYRuleGradesWorkersAndLowersAPunishedOne()
		{
			Context context = Sample.Open();
			// 201 as a 技术工人 since 1964 (31 years at the 1993 reform, 30 in his trade): simulated 03 before it
			context.ExecuteNonQuery("update [Ext_事业身份历史记录] set sf='3' where emp_id=201; update employeefix set efd01='1964-09-01', efn11=30 where emp_id=201;"
				+ "insert into parameter_value (param_id, bgn_date, keys, col, value) values (11, '1993-10-01', '16|3', '金额', 100.0), (112, '1993-10-01', '03|31', '档次', 3),"
				+ " (39, '1993-10-01', '03|1', '金额', 200.0), (39, '1993-10-01', '03|2', '金额', 215.0), (39, '1993-10-01', '03|3', '金额', 230.0)");
			// The reform lands the worker at 档 3 of 03, and the 1995 step takes him to 4.
			Assert.True(SYRule.Caculate(201, context, null));
			Assert.StartsWith("1993-10-01|01|03|3;1995-10-01|05|03|4;", (string)History(context, "事业技术工人工资历史记录", 201));

			// 202 as a 技术工人 (04 中级工), 开除留用 in 2009 and lowered to 05 初级工: 档次 4 less three of 04 (100), 就低 in 05
			context = Sample.Open();
			context.ExecuteNonQuery("update [Ext_事业身份历史记录] set sf='3' where emp_id=202;"
				+ "insert into [Ext_事业技术等级历史记录] (emp_id, sort_index, rq, zw, jsdjmc, bdyy) values (202, 1, '2005-08-01', '04', '中级工', '00'), (202, 2, '2009-06-01', '05', '初级工', '05');"
				+ "insert into [Ext_事业处分历史记录] (emp_id, sort_index, rq, cflsdm) values (202, 1, '2009-06-01', '05');"
				+ "insert into parameter_value (param_id, bgn_date, keys, col, value) values (82, '1993-10-01', '10', '岗位工资档次', 3), (82, '1993-10-01', '10', '技术等级', '04'),"
				+ " (82, '1993-10-01', '10', '地区差', 10.0), (39, '1993-10-01', '04|1', '金额', 100.0), (39, '1993-10-01', '04|2', '金额', 110.0), (39, '1993-10-01', '04|3', '金额', 120.0),"
				+ " (39, '1993-10-01', '04|4', '金额', 130.0), (39, '1993-10-01', '05|1', '金额', 90.0), (39, '1993-10-01', '05|2', '金额', 98.0), (39, '1993-10-01', '05|3', '金额', 106.0)");
			Assert.True(SYRule.Caculate(202, context, null));
			// The 39 standards give 130 for 档 4 of 04; three 档 lower is 100, and the highest 05
			// amount not above 100 is 98, at 档 2, with reason 19.
			Assert.Equal("2005-08-01|04|04|3;2008-10-01|05|04|4;2009-06-01|19|05|2", History(context, "事业技术工人工资历史记录", 202));
		}

		[Fact]
		public void SYRuleGradesAnArmyTransfereeByHisTitleOnEntering()
		{
			Context context = Sample.Open();
			// 202 from the army (since 2002, 专业技术等级 21) entering in 2004 as 04, an 05 of 2003 before it
			context.ExecuteNonQuery("update employeefix set efc12='2', efd01='2002-08-01' where emp_id=202; update [Ext_学历历史记录] set rq='2002-07-01' where emp_id=202;"
				+ "update [Ext_事业专业技术职务历史记录] set rq='2004-08-01' where emp_id=202;"
				+ "insert into [Ext_事业专业技术职务历史记录] (emp_id, sort_index, rq, zw, zwmc, bdyy) values (202, 0, '2003-01-01', '05', '技术员', '00');"
				+ "insert into [Ext_考核结果历史记录] (emp_id, sort_index, khnd, kaohe) values (202, 0, 2004, '2');"
				+ "insert into [Ext_军队转业人员职务历史记录] (emp_id, sort_index, rq, jgdj, zyjsdj, wzgbdj, zydc) values (202, 1, '2000-01-01', '', '21', '', 3);"
				+ "insert into parameter_value (param_id, bgn_date, keys, col, value) values (97, '1993-10-01', '21', '地方职务', '09'), (46, '1993-10-01', '21|3', '金额', 120.0),"
				+ " (1, '1993-10-01', '04|1', '职务工资', 100.0), (1, '1993-10-01', '04|2', '职务工资', 110.0), (44, '1993-10-01', '09|3', '级别', 13),"
				+ " (94, '1993-10-01', '10', '工资级别', 14), (94, '1993-10-01', '10', '基础工资', 40.0)");
			Assert.True(SYRule.Caculate(202, context, null));
			// (级别工资 88 + 职务工资 110 + 基础工资 40 + 工龄 3) * 0.7 = 168.7, 就高 in 04
			Assert.StartsWith("2004-08-01|02|04|2;", (string)History(context, "事业专业人员工资历史记录", 202));
		}

		[Fact]
		public void NewSYRuleFindsTheSalaryStepAndComparesIt()
		{
			Context context = Sample.Open();
			// For 202 the 薪级 comes out as 5.
			Assert.True(NewSYRule.Caculate(202, context, null));
			Assert.Equal("5", NewSYRule.XJ);
			// The Zhuanzheng report for 202's 转正 into 04 on 2005-08-01 writes its row to
			// Ext_06工资审批表数据信息.
			new ReportDataProvider.Zhuanzheng(context, 202, new DateTime(2005, 8, 1), new DateTime(2005, 8, 1), "04").BuildData();
			Assert.Equal(12m, context.ExecuteScalar("select a02 from [Ext_06工资审批表数据信息] where emp_id=202"));	// 111: 试用期地区差 of 10|2
			// Compare names the mismatch between the stored 0 and the computed 14, and returns ""
			// once eun11 agrees.
			Assert.Equal("陈静“薪级”不匹配，上报为0，系统核算为14。", NewSYRule.Compare(201, context, null));
			context.ExecuteNonQuery("update employeeunfix set eun11=14 where emp_id=201");
			Assert.Equal("", NewSYRule.Compare(201, context, null));

			// 套改年限 2006-1992 less one year of 93以前中断工龄, taken once: 13
			context.ExecuteNonQuery("update employeefix set efn07=1 where emp_id=201");
			// The 136 row added for this case is the one that yields 薪级 13.
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (136, '2006-07-01', '13|13|14', '薪级', '13')");
			Assert.True(NewSYRule.Caculate(201, context, null));
			Assert.Equal("13", NewSYRule.XJ);
			// 专业技术 03, 05, then 04: the 薪级 of the earlier, higher 03 (10) over its 14 years
			context.ExecuteNonQuery("delete from [Ext_事业专业技术职务历史记录] where emp_id=201");
			context.ExecuteNonQuery("insert into [Ext_事业专业技术职务历史记录] (emp_id, sort_index, rq, zw, bdyy) values (201, 1, '1992-09-01', '03', '00'), (201, 2, '1998-09-01', '05', '00'), (201, 3, '2003-09-01', '04', '00')");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (136, '2006-07-01', '12|13|3', '薪级', '10'), (136, '2006-07-01', '10|13|14', '薪级', '16')");
			Assert.True(NewSYRule.Caculate(201, context, null));
			// XJ takes the standard given for the earlier 03, 16, not one for the later 04.
			Assert.Equal("16", NewSYRule.XJ);
			// 工勤 (身份 3): the last 技术等级 before the 套改 (04 of 2000), and the earlier, higher 03 of 1995
			context.ExecuteNonQuery("update [Ext_事业身份历史记录] set sf='3' where emp_id=201");
			// The 02 of 2008 comes after the 套改 and is not used.
			context.ExecuteNonQuery("insert into [Ext_事业技术等级历史记录] (emp_id, sort_index, rq, zw, bdyy) values (201, 1, '1992-09-01', '05', '00'), (201, 2, '1995-09-01', '03', '00'), (201, 3, '1998-09-01', '05', '00'), (201, 4, '2000-09-01', '04', '00'), (201, 5, '2008-09-01', '02', '00')");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (137, '2006-07-01', '4|13|6', '薪级', '12'), (137, '2006-07-01', '3|13|11', '薪级', '17')");
			Assert.True(NewSYRule.Caculate(201, context, null));
			// 17 is the 137 standard given for the 03 of 1995.
			Assert.Equal("17", NewSYRule.XJ);
			// 管理 (身份 1) 07, 09, then 08: its own 套改年限 11, and the earlier, higher 07 over 10 years
			context.ExecuteNonQuery("update [Ext_事业行政职务历史记录] set zw='07' where emp_id=203 and sort_index=1");
			context.ExecuteNonQuery("insert into [Ext_事业行政职务历史记录] (emp_id, sort_index, rq, zw, bdyy) values (203, 3, '2000-08-01', '09', '02')");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (135, '2006-07-01', '7|11|10', '薪级', '13')");
			Assert.True(NewSYRule.Caculate(203, context, null));
			Assert.Equal("13", NewSYRule.XJ);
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
			// Caculate returns true for athlete 301 and rebuilds its 运动员 history.
			Assert.True(PlayerRule.Caculate(301, context, null));
			// 试训 2008, 转正 2009 at 档 2, the 2009 result (03 层次, 2nd) and the 2010 yearly step
			Assert.Equal("32|0;04|2;30|2;05|3", context.ExecuteScalar("select group_concat(bdyy||'|'||jtdc, ';') from (select * from [Ext_06工资制度事业运动员工资历史记录] where emp_id=301 order by sort_index)"));
			// eun11 holds the last 档, 3, and euc17 holds the 层次 03 of the result.
			Assert.Equal(3, context.ExecuteScalar("select eun11 from employeeunfix where emp_id=301"));
			Assert.Equal("03", context.ExecuteScalar("select euc17 from employeeunfix where emp_id=301"));
			// Each history change also adds a report row: the 新参加工作人员审批表 on starting, the 转正定级,
			// then three 工资变动.
			Assert.Equal("新参加工作人员审批表;转正定级;工资变动;工资变动;工资变动", context.ExecuteScalar("select group_concat(bblx, ';') from (select * from [Ext_06工资审批表数据信息] where emp_id=301 order by sort_index)"));
			Assert.Equal("", PlayerRule.Compare(301, context, null));
			// not an athlete: nothing to do
			Assert.Equal("", PlayerRule.Compare(101, context, null));

			// started and graded today: no wage change yet, for 艺术体育 (8) and 登山 (9) alike
			context = Sample.Open();
			// All three dates are set to the working date 2010-03-01, and Caculate still succeeds.
			context.ExecuteNonQuery("update employeefix set efd01='2010-03-01', efd03='2010-03-01', efd05='2010-03-01' where emp_id=301");
			Assert.True(PlayerRule.Caculate(301, context, null));
			// sfn00 of 9 turns section 3 into a 登山 section, and the same employee passes again.
			context.ExecuteNonQuery("update [Section] set sfn00=9 where sec_id=3");
			Assert.True(PlayerRule.Caculate(301, context, null));

			// 登山: the 2009 result after the 2010 晋升 adds no change; after a transfer it does, and the 套改年限 (4) stays
			context = Sample.Open();
			context.ExecuteNonQuery("update [Section] set sfn00=9 where sec_id=3");
			context.ExecuteNonQuery("insert into [Ext_登山运动员比赛成绩历史记录] (emp_id, sort_index, hdrq, bscc, bsmc) values (302, 1, '2009-06-01', '02', '03')");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (190, '2006-07-01', '02|03', '标准', 200.0), (190, '2006-07-01', '11|11', '标准', 0.0)");
			string climbs = "select group_concat(bdyy, ';') from (select * from [Ext_06工资制度事业登山运动员工资历史记录] where emp_id=302 order by sort_index)";
			Assert.True(PlayerRule.Caculate(302, context, null));
			// The 2009 result adds no row: the start, 01, and then two 05.
			Assert.Equal("01;05;05", context.ExecuteScalar(climbs));
			// With efc12 set to 5, efd05 set to 2008-05-01 and no 考核 rows, the history becomes 01,
			// 03, 30.
			context.ExecuteNonQuery("update employeefix set efc12='5', efd05='2008-05-01' where emp_id=302");
			context.ExecuteNonQuery("delete from [Ext_考核结果历史记录] where emp_id=302");
			Assert.True(PlayerRule.Caculate(302, context, null));
			Assert.Equal("01;03;30", context.ExecuteScalar(climbs));
			// tgnx is read from the latest 套改信息 row.
			Assert.Equal(4, context.ExecuteScalar("select tgnx from [Ext_06工资套改信息] where emp_id=302 order by sort_index desc limit 1"));
		}

		[Fact]
		public void ShenZhiListsTheManagersPostYears()
		{
			Context context = Sample.Open();
			string name = "";
			// Execute returns true and fills name through ref; the rows read back are
			// xh|gwdy|rznx|gzxjt.
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));	// a second run replaces the rows
			Assert.Equal("孙丽", name);
			Assert.Equal("0|08|10|300;1|08|8|280;2|09|15|300", context.ExecuteScalar("select group_concat(xh||'|'||gwdy||'|'||rznx||'|'||cast(gzxjt as integer), ';') from (select * from [Ext_2011事业管理津贴套改信息] where emp_id=203 order by sort_index)"));
			// {0} is the middle of the table name, 管理 or 工勤; the 任职时间 date is added, or an empty
			// string when it is null.
			string years = "select group_concat(xh||'|'||gwdy||'|'||ifnull(substr(rzsj,1,10),'')||'|'||rznx||'|'||cast(gzxjt as integer), ';') from (select * from [Ext_2011事业{0}津贴套改信息] where emp_id=203 order by sort_index)";

			// a post given with no record of it yet: no 任职时间
			context.ExecuteNonQuery("update employeeunfix set euc12='07' where emp_id=203");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (210, '2006-07-01', '07|1', '工作性津贴', 310.0)");
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));
			Assert.Equal("0|07||1|310;1|07||1|310;2|08|2003-08-01|8|280", context.ExecuteScalar(string.Format(years, "管理")));

			// 军转 in 2006-03, before the reform, and the 转换 asked twice for one army post: the 文职 21 maps to nothing both times, the 专业技术 09 stands
			context = Sample.Open();
			context.ExecuteNonQuery("update employeefix set efc12='2', efn12=200603 where emp_id=203");
			context.ExecuteNonQuery("insert into [Ext_军队转业人员职务历史记录] (emp_id, sort_index, rq, jgdj, zyjsdj, wzgbdj) values (203, 1, '1993-08-01', '00', '09', '21')");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (210, '2006-07-01', '09|18', '工作性津贴', 330.0)");
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));
			Assert.Equal("0|08||13|330;1|08|2003-08-01|8|280;2|09|1993-08-01|18|330", context.ExecuteScalar(string.Format(years, "管理")));
			// a 专业技术 02 of 2008 comes after that 军转: the army post 04 keeps its own date
			context = Sample.Open();
			context.ExecuteNonQuery("update employeefix set efc12='2', efn12=200603 where emp_id=203");
			context.ExecuteNonQuery("insert into [Ext_军队转业人员职务历史记录] (emp_id, sort_index, rq, jgdj, zyjsdj, wzgbdj) values (203, 1, '1993-08-01', '00', '04', '00')");
			context.ExecuteNonQuery("insert into [Ext_事业专业技术职务历史记录] (emp_id, sort_index, rq, zw, bdyy) values (203, 1, '2008-01-01', '02', '00')");
			context.ExecuteNonQuery("insert into parameter_value (param_id, bgn_date, keys, col, value) values (210, '2006-07-01', '08|18', '工作性津贴', 380.0), (210, '2006-07-01', '09|18', '工作性津贴', 330.0)");
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));
			Assert.Equal("0|08||18|380;1|08|1993-08-01|18|380;2|09|1993-08-01|18|330", context.ExecuteScalar(string.Format(years, "管理")));

			// 工勤 in 2012: 05, 04 (变动原因 60), then 03 in 2011: a rise from the 04 of the wages, no fall, so no 降低前津贴
			context = Sample.Open();
			// The current date in settings moves to 2012-03-01 for this case.
			context.ExecuteNonQuery("update settings set value='2012-03-01' where name='CurrentDate'");
			// efc03 of 3 and euc12 of 03 make 203 a 工勤 employee on 03.
			context.ExecuteNonQuery("update employeefix set efc03='3' where emp_id=203");
			context.ExecuteNonQuery("update employeeunfix set euc12='03' where emp_id=203");
			context.ExecuteNonQuery("insert into [Ext_事业技术等级历史记录] (emp_id, sort_index, rq, zw, bdyy, zzsj) values (203, 1, '1996-08-01', '05', '01', '2008-07-31'), (203, 2, '2008-08-01', '04', '60', '2011-05-31'), (203, 3, '2011-06-01', '03', '02', null)");
			context.ExecuteNonQuery("insert into [Ext_06工资制度技术工人工资历史记录] (emp_id, sort_index, zxrq, bdrq, gwdy) values (203, 1, '2008-08-01', '2008-08-01', '04'), (203, 2, '2011-06-01', '2011-06-01', '03')");
			// Fills the 211 standards for 0 to 20 years: 200 + 5n for 03, 150 + 5n for 04, and 100
			// + 5n for 05.
			for (int n = 0; n <= 20; n++)
				context.ExecuteNonQuery(string.Format("insert into parameter_value (param_id, bgn_date, keys, col, value) values (211, '2006-07-01', '03|{0}', '工作性津贴', {1}.0), (211, '2006-07-01', '04|{0}', '工作性津贴', {2}.0), (211, '2006-07-01', '05|{0}', '工作性津贴', {3}.0)",
					n, 200 + 5 * n, 150 + 5 * n, 100 + 5 * n));
			Assert.True(ShenZhiGongZuoJinTie_SY201111.Execute(203, ref name, context, null));
			// 03 for 2 years gives 200 + 5 × 2 = 210, and 05 from 1996 for 17 years gives 100 + 5
			// × 17 = 185; the 04 of 2008 does not appear.
			Assert.Equal("0|03||2|210;1|03|2011-06-01|2|210;2|05|1996-08-01|17|185", context.ExecuteScalar(string.Format(years, "工勤")));
		}
	}
}
