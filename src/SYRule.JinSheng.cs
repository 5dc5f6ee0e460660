/*
 * Part of SYRule: each private method here handles one kind of pay event for the employee in emp
 * on a given date. The shared vars dictionary holds the running 职务工资档次 and 职务工资待遇, so every call
 * starts from what earlier calls left there and the order of calls changes the results. A method
 * reads emp's history records, looks up rows through helper.GetValue (and helper.JiuGao when a
 * grade changes), and writes the new 档次, 待遇, 工资变动原因, 执行日期 and 变动日期 into vars. It then calls
 * AddGZList(strShenFen). strShenFen "1" to "4" selects the 行政, 专业, 工勤 or 成建制 branch, as the inline
 * comments mark.
 */
using System;
using System.Data;
using Salary.DataAccess;
using Salary.Rule.Parameter;
using Salary.Common.Time;
using Salary.Common.Context;
using Fetch.Common;
using QuerySchema;

namespace Special.Lanlefen
{
    public partial class SYRule : ICommandCaller
    {
        /// <summary>
        /// Records a post change for strShenFen "1" to "3" on exactly dtmDate. Any other strShenFen
        /// leaves ep null, so the method returns at once. When nothing changes it returns without
        /// calling AddGZList.
        /// </summary>
        private void ZhiWuJinSheng(string strShenFen, DateTime dtmDate)
        {
            string strZhiWuMingCheng = "";
            ExtProperty ep = null;
            if (strShenFen == "1") ep = emp.GetExtPorperty("事业行政职务历史记录");
            if (strShenFen == "2") ep = emp.GetExtPorperty("事业专业技术职务历史记录");
            if (strShenFen == "3") ep = emp.GetExtPorperty("事业技术等级历史记录");
            if (ep == null) return;
            // Only a history row dated exactly dtmDate counts. With no such row there is nothing
            // to record.
            if (ep.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0) return;
            ep.First();

            ExtProperty epEducated = emp.GetExtPorperty("学历历史记录");
            // Every branch needs the education in force, so a missing record before or on dtmDate
            // is an error rather than a silent skip. The method uses the last row of that
            // selection.
            if (epEducated.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0)
                throw new Exception("缺少" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "前学历历史记录");
            epEducated.Last();
            string strXueLi = (string)epEducated["学历"];

            // The current 待遇 from vars is the baseline that each branch compares the new post
            // against.
            string strEmpZhiWuDaiYu = (string)vars["职务工资待遇"];
            int intDangCi;
            string strDengJiDaiMa;
            int intBiaoHao;
            string[] AddItem;
            string strJiangLiDaiMa;
            string strDengJi;
            string strZhiYuanDengJi;
            decimal decJinE; string strZhiWuDaiMa;
            string strJiShuDaiMa;


            if (strShenFen == "1")//行政
            {

                // DWLX picks the pay table: 20 when it is 1, otherwise 77.
                if (DWLX != 1)
                    intBiaoHao = 77;
                else
                    intBiaoHao = 20;
                strDengJiDaiMa = (string)ep["职务工资待遇"];
                // RenZhiZhiWu and RenZhiSiJian are set before the early return below, so they
                // update even when no pay change is recorded.
                RenZhiZhiWu = strDengJiDaiMa;
                RenZhiSiJian = (DateTime)ep["日期"];
                strZhiWuMingCheng = (string)ep["职务名称"];
                if (strDengJiDaiMa == strEmpZhiWuDaiYu) return;
                intDangCi = (int)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "行政职员工资档次", _Context);
                strDengJi = (string)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "行政职员等级", _Context);
                // Table 63 maps a 待遇 code to its 职员等级代码. The new post's level and, further down,
                // the current one are compared in that form.
                strZhiYuanDengJi = (string)helper.GetValue(63, TimeController.CurrentDate(_Context), new string[] { strDengJiDaiMa }, "职员等级代码", _Context);
                // No change when the education-based level already equals the new post's level.
                // The exception is a new 待遇 of "07", which still goes on.
                if (strDengJi == strZhiYuanDengJi && strDengJiDaiMa != "07") return;
                strDengJi = strZhiYuanDengJi;
                strEmpZhiWuDaiYu = (string)helper.GetValue(63, TimeController.CurrentDate(_Context), new string[] { strEmpZhiWuDaiYu }, "职员等级代码", _Context);
                intDangCi = (int)vars["职务工资档次"];
                // The else belongs to the inner if. At an equal level, the first pass only sets
                // blnTaoGaiFanSi, and later passes add one 档次.
                if (int.Parse(strDengJi) == int.Parse(strEmpZhiWuDaiYu))
                    if (blnTaoGaiFanSi)
                        intDangCi++;
                    else
                        blnTaoGaiFanSi = true;
                // Applies when the new level has the smaller numeric code. It prices the current
                // level and 档次, then lets JiuGao place that amount in the new level.
                if (int.Parse(strDengJi) < int.Parse(strEmpZhiWuDaiYu))
                {
                    AddItem = new string[] { strEmpZhiWuDaiYu, intDangCi.ToString() };
                    decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, AddItem, "金额", _Context);
                    // AddItem is reused, so its second key is still the old 档次 string when JiuGao
                    // is called.
                    AddItem[0] = strDengJi;
                    intDangCi = (int)helper.JiuGao(intBiaoHao, dtmDate, AddItem, "金额", decJinE, _Context);

                    // Table 110, keyed by the new post's series and name codes, gives 最高档次. A
                    // matched 档次 at or below it is replaced by it.
                    int ZuiGaoDangCi = (int)helper.GetValue(110, TimeController.CurrentDate(_Context), new string[] { (string)ep["职务系列代码"], (string)ep["职务名称代码"] }, "最高档次", _Context);
                    if (intDangCi <= ZuiGaoDangCi)
                    {
                        intDangCi = ZuiGaoDangCi;

                        // Reward steps are added only in that case. Example: 最高档次 3, 工改后应奖励档次 1
                        // and two rewards each mapping to 1 in table 18 give 3+1+2 = 6.
                        if ((int)((DataObject)emp)["是否有奖励"] == 1)
                            intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                        ExtProperty epJiangLi = emp.GetExtPorperty("奖励历史记录");
                        epJiangLi.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                        while (epJiangLi.Next())
                        {
                            strJiangLiDaiMa = (string)epJiangLi["奖励代码"];
                            intDangCi += (int)helper.GetValue(18, TimeController.CurrentDate(_Context), new string[] { strJiangLiDaiMa }, "奖励对应档次", _Context);
                        }

                    }
                    blnTaoGaiFanSi = true;
                }
                // These writes run even when neither level comparison matched, so the new 待遇 is
                // stored with the unchanged 档次.
                vars["工资变动原因"] = "07";//职务工资调整
                vars["职务工资档次"] = intDangCi;
                vars["职务工资待遇"] = strDengJiDaiMa;
            }
            if (strShenFen == "2")//专业
            {

                strZhiWuDaiMa = (string)ep["专业技术职务"];
                RenZhiZhiWu = strZhiWuDaiMa;
                RenZhiSiJian = (DateTime)ep["日期"];
                strZhiWuMingCheng = (string)ep["职务名称"];
                // The professional branch compares the post code itself with the current 待遇, with
                // no table 63 mapping.
                if (strZhiWuDaiMa == strEmpZhiWuDaiYu) return;
                // These table 95 lookups use a fixed date written in the code, not dtmDate.
                intDangCi = (int)helper.GetValue(95, new DateTime(1993, 10, 1), new string[] { strXueLi }, "专业技术职务工资档次", _Context);
                strDengJiDaiMa = (string)helper.GetValue(95, new DateTime(1993, 10, 1), new string[] { strXueLi }, "专业技术职务等级", _Context);
                strJiShuDaiMa = (string)ep["职务名称"];
                // Returns only if three things hold together: the education level equals the new
                // code, that code is not numerically below the current 待遇, and the post name is
                // neither 博士后一站 nor 博士后二站.
                if (strDengJiDaiMa == strZhiWuDaiMa && int.Parse(strDengJiDaiMa) >= int.Parse(strEmpZhiWuDaiYu) && strJiShuDaiMa != "博士后一站" && strJiShuDaiMa != "博士后二站") return;

                // The table is 23 by default, 34 when strFenLei is "12" and 35 when it is "13".
                intBiaoHao = 23;
                if (strFenLei == "12") intBiaoHao = 34;
                if (strFenLei == "13") intBiaoHao = 35;
                strDengJiDaiMa = strZhiWuDaiMa;
                intDangCi = (int)vars["职务工资档次"];
                // For 博士后一站 the 档次 is set directly instead of priced. A smaller new code forces 4,
                // an equal code raises anything below 4 to 4, and an equal code with 档次 already at
                // least 4 returns with nothing recorded.
                if (strJiShuDaiMa == "博士后一站")
                {
                    if (int.Parse(strDengJiDaiMa) < int.Parse(strEmpZhiWuDaiYu)) intDangCi = 4;
                    if (int.Parse(strDengJiDaiMa) == int.Parse(strEmpZhiWuDaiYu))
                        if (intDangCi < 4) intDangCi = 4;
                        else return;
                }
                // Same rule as 博士后一站, with 5 as the floor.
                if (strJiShuDaiMa == "博士后二站")
                {
                    if (int.Parse(strDengJiDaiMa) < int.Parse(strEmpZhiWuDaiYu)) intDangCi = 5;
                    if (int.Parse(strDengJiDaiMa) == int.Parse(strEmpZhiWuDaiYu))
                        if (intDangCi < 5) intDangCi = 5;
                        else return;
                }
                if (strJiShuDaiMa != "博士后一站" && strJiShuDaiMa != "博士后二站")
                {
                    // The amount at the current 待遇 and 档次 is matched within the new code with an
                    // empty 档次 key. JiuGao's integer result becomes the new 档次.
                    decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, new string[] { strEmpZhiWuDaiYu, intDangCi.ToString() }, "金额", _Context);
                    intDangCi = (int)helper.JiuGao(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa, "" }, "金额", decJinE, _Context);
                }
                // Reward steps are added only when the matched 档次 is exactly 1. Example: 工改后应奖励档次
                // 1 plus three rewards each worth 1 gives 1+1+3 = 5.
                if (intDangCi == 1)
                {
                    if ((int)((DataObject)emp)["是否有奖励"] == 1)
                        intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                    ExtProperty epJiangLi = emp.GetExtPorperty("奖励历史记录");
                    epJiangLi.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                    while (epJiangLi.Next())
                    {
                        strJiangLiDaiMa = (string)epJiangLi["奖励代码"];
                        intDangCi += (int)helper.GetValue(18, TimeController.CurrentDate(_Context), new string[] { strJiangLiDaiMa }, "奖励对应档次", _Context);
                    }
                }
                vars["工资变动原因"] = "07";//职务工资调整
                vars["职务工资档次"] = intDangCi;
                vars["职务工资待遇"] = strZhiWuDaiMa;
            }
            if (strShenFen == "3")//工勤
            {

                // Same DWLX choice as the 行政 branch, between tables 39 and 78.
                if (DWLX != 1)
                    intBiaoHao = 78;
                else
                    intBiaoHao = 39;
                strJiShuDaiMa = (string)ep["技术等级"];
                RenZhiZhiWu = strJiShuDaiMa;
                RenZhiSiJian = (DateTime)ep["日期"];
                strZhiWuMingCheng = (string)ep["技术等级名称"];
                // The technical grade code is compared directly with the current 待遇. An unchanged
                // grade records nothing.
                if (strJiShuDaiMa == strEmpZhiWuDaiYu) return;
                intDangCi = (int)vars["职务工资档次"];
                // This is the same amount-matching step as in the professional branch: price the
                // old grade and 档次, then match in the new grade.
                decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, new string[] { strEmpZhiWuDaiYu, intDangCi.ToString() }, "金额", _Context);
                intDangCi = (int)helper.JiuGao(intBiaoHao, dtmDate, new string[] { strJiShuDaiMa, "" }, "金额", decJinE, _Context);
                if (intDangCi == 1)
                {
                    if ((int)((DataObject)emp)["是否有奖励"] == 1)
                        intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                    ExtProperty epJiangLi = emp.GetExtPorperty("奖励历史记录");
                    epJiangLi.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                    while (epJiangLi.Next())
                    {
                        strJiangLiDaiMa = (string)epJiangLi["奖励代码"];
                        intDangCi += (int)helper.GetValue(18, TimeController.CurrentDate(_Context), new string[] { strJiangLiDaiMa }, "奖励对应档次", _Context);
                    }
                }
                // This branch records cause "13"; the two other branches record "07".
                vars["工资变动原因"] = "13";
                vars["职务工资档次"] = intDangCi;
                vars["职务工资待遇"] = strJiShuDaiMa;
            }
            // The change takes effect on the 1st of the following month. A change in December
            // rolls over to January of the next year.
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
            vars["变动日期"] = dtmDate;
            vars["职务名称"] = strZhiWuMingCheng;
            AddGZList(strShenFen);
        }



        /// <summary>
        /// Recomputes 档次 and 待遇 after an education change. vars["学历"] is stored before the early
        /// returns, so it updates even when no pay entry follows.
        /// </summary>
        private void XueLiBianDong(string strShenFen, DateTime dtmDate)
        {
            ExtProperty epEducated = emp.GetExtPorperty("学历历史记录");
            epEducated.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
            epEducated.Last();
            string strXueLi = (string)epEducated["学历"];
            vars["学历"] = strXueLi;
            // Both dates are tested against fixed dates written in the code. A ZuanZenSiJian on or
            // before its cutoff, together with a CanJiaGongZuoSiJian on or after the other, ends
            // processing.
            if (ZuanZenSiJian <= new DateTime(1900, 1, 1) && CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1)) return;
            // A ZuanZenSiJian later than the education change also ends processing.
            if (ZuanZenSiJian > dtmDate) return;
            string strDengJiDaiMa2;
            string strZhiWuDaiYu;
            int intDengJiDangCi;
            string strDengJiDaiMa;
            string strDengJi;
            string strDengJiDaiMa2_1;
            int intDengJiDangCi_1;
            decimal decJinE;
            int intBiaoHao;
            int intDangCi;
            ExtProperty epFuDong;
            ExtProperty epFuDong2;
            ExtProperty epFuDong3;
            int GaiGeHouYingJiangLi;
            if (strShenFen == "1")//行政
            {
                if (DWLX != 1)
                    intBiaoHao = 77;
                else
                    intBiaoHao = 20;

                // Table 95 gives the level and 档次 that this education earns.
                intDengJiDangCi_1 = (int)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "行政职员工资档次", _Context);
                strDengJiDaiMa2_1 = (string)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "行政职员等级", _Context);
                // strDiQu "2" adds one 档次 to that baseline and "3" adds two. A table value of 5
                // becomes 6 or 7.
                if (strDiQu == "2") intDengJiDangCi_1++;
                if (strDiQu == "3") intDengJiDangCi_1 += 2;
                intDangCi = intDengJiDangCi_1;
                strDengJiDaiMa2 = strDengJiDaiMa2_1;
                // A stored 档次 of 0 or null counts as absent, so the baseline is used instead.
                if (vars["职务工资档次"] != null && (int)vars["职务工资档次"] != 0) intDangCi = (int)vars["职务工资档次"];
                strZhiWuDaiYu = (string)vars["职务工资待遇"];
                // With no current 待遇, strDengJiDaiMa2 stays the baseline level, which forces the
                // equal-level case below.
                if (strZhiWuDaiYu != null && strZhiWuDaiYu != "")
                    strDengJiDaiMa2 = (string)helper.GetValue(63, TimeController.CurrentDate(_Context), new string[] { strZhiWuDaiYu }, "职员等级代码", _Context);
                // At an equal level the 档次 is only lifted when the baseline is higher. The lifted
                // value adds 工改后应奖励档次 and every 浮动工资档次 with zgdsj on or before dtmDate.
                if (int.Parse(strDengJiDaiMa2_1) == int.Parse(strDengJiDaiMa2) && intDengJiDangCi_1 > intDangCi)
                {
                    intDangCi = intDengJiDangCi_1;
                    intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                    epFuDong = emp.GetExtPorperty("浮动工资历史记录");
                    epFuDong.Select("zgdsj<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                    while (epFuDong.Next())
                        intDangCi += (int)epFuDong["浮动工资档次"];
                }
                // The baseline level has the smaller numeric code. The current pay is priced
                // first, before 待遇 is changed.
                if (int.Parse(strDengJiDaiMa2_1) < int.Parse(strDengJiDaiMa2))
                {
                    decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa2, intDangCi.ToString() }, "金额", _Context);
                    // For 学历 "15" the new 待遇 is "07" when 硕博高定一级职务 is 1, otherwise "08".
                    if (strXueLi == "15")
                    {
                        GaiGeHouYingJiangLi = (int)((DataObject)emp)["硕博高定一级职务"];
                        if (GaiGeHouYingJiangLi == 1)
                            strZhiWuDaiYu = "07";
                        else
                            strZhiWuDaiYu = "08";
                    }
                    else
                        strZhiWuDaiYu = (int.Parse(strZhiWuDaiYu) - 1).ToString().PadLeft(2, '0');//其它学历提级后强制降一级
                    intDangCi = (int)helper.JiuGao(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa2_1, "" }, "金额", decJinE, _Context);

                    // When the matched 档次 falls below the education baseline, the baseline plus
                    // reward and 浮动 steps is used instead.
                    if (intDangCi < intDengJiDangCi_1)
                    {
                        intDangCi = intDengJiDangCi_1;
                        intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                        epFuDong2 = emp.GetExtPorperty("浮动工资历史记录");
                        epFuDong2.Select("zgdsj<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                        while (epFuDong2.Next())
                            intDangCi += (int)epFuDong2["浮动工资档次"];
                    }
                }
                // The baseline level has the larger numeric code. The baseline pay is matched into
                // the current level, and the higher of the two 档次 is kept.
                if (int.Parse(strDengJiDaiMa2_1) > int.Parse(strDengJiDaiMa2))
                {
                    decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa2_1, intDengJiDangCi_1.ToString() }, "金额", _Context);
                    intDengJiDangCi_1 = (int)helper.JiuGao(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa2, "" }, "金额", decJinE, _Context);
                    if (intDangCi < intDengJiDangCi_1)
                        intDangCi = intDengJiDangCi_1;
                }
                vars["职务工资档次"] = intDangCi;
                vars["职务工资待遇"] = strZhiWuDaiYu;
            }
            if (strShenFen == "2")//专业
            {
                intBiaoHao = 23;
                if (strFenLei == "12") intBiaoHao = 34;
                if (strFenLei == "13") intBiaoHao = 35;
                // The same steps as the 行政 branch, except that 待遇 is compared directly as a level
                // code without table 63.
                intDengJiDangCi = (int)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "专业技术职务工资档次", _Context);
                strDengJi = (string)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "专业技术职务等级", _Context);
                if (strDiQu == "2") intDengJiDangCi++;
                if (strDiQu == "3") intDengJiDangCi += 2;
                strDengJiDaiMa = strDengJi;
                intDangCi = intDengJiDangCi;
                if (vars["职务工资档次"] != null && (int)vars["职务工资档次"] != 0) intDangCi = (int)vars["职务工资档次"];
                if (vars["职务工资待遇"] != null && (string)vars["职务工资待遇"] != "") strDengJiDaiMa = (string)vars["职务工资待遇"];

                if (int.Parse(strDengJi) == int.Parse(strDengJiDaiMa) && intDengJiDangCi > intDangCi)
                {
                    intDangCi = intDengJiDangCi;
                    intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                    epFuDong3 = emp.GetExtPorperty("浮动工资历史记录");
                    epFuDong3.Select("zgdsj<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                    while (epFuDong3.Next())
                        intDangCi += (int)epFuDong3["浮动工资档次"];
                }
                if (int.Parse(strDengJi) < int.Parse(strDengJiDaiMa))
                {
                    decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa, intDangCi.ToString() }, "金额", _Context);
                    // The stored 待遇 is replaced by the education level, and JiuGao matches the old
                    // amount in it.
                    strDengJiDaiMa = strDengJi;
                    intDangCi = (int)helper.JiuGao(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa, "" }, "金额", decJinE, _Context);
                    if (intDangCi < intDengJiDangCi)
                    {
                        intDangCi = intDengJiDangCi;
                        intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                        epFuDong2 = emp.GetExtPorperty("浮动工资历史记录");
                        epFuDong2.Select("zgdsj<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                        while (epFuDong2.Next())
                            intDangCi += (int)epFuDong2["浮动工资档次"];
                    }
                }
                if (int.Parse(strDengJi) > int.Parse(strDengJiDaiMa))
                {
                    // The baseline's amount is matched into the current level. The 档次 is only ever
                    // raised here.
                    decJinE = (decimal)helper.GetValue(intBiaoHao, dtmDate, new string[] { strDengJi, intDengJiDangCi.ToString() }, "金额", _Context);
                    intDengJiDangCi = (int)helper.JiuGao(intBiaoHao, dtmDate, new string[] { strDengJiDaiMa, "" }, "金额", decJinE, _Context);
                    if (intDangCi < intDengJiDangCi)
                        intDangCi = intDengJiDangCi;
                }
                vars["职务工资档次"] = intDangCi;
                vars["职务工资待遇"] = strDengJiDaiMa;
            }
            if (strShenFen == "3")//工勤
            {

                if (DWLX != 1)
                    intBiaoHao = 78;
                else
                    intBiaoHao = 39;
                // 学历 codes above 10 are capped at "10" before the lookup in table 82. For example,
                // "15" is looked up as "10".
                if (int.Parse(strXueLi) > 10)
                    strXueLi = "10";
                intDengJiDangCi = (int)helper.GetValue(82, dtmDate, new string[] { strXueLi }, "岗位工资档次", _Context);
                strDengJiDaiMa = (string)helper.GetValue(82, dtmDate, new string[] { strXueLi }, "技术等级", _Context);
                strDengJiDaiMa2 = strDengJiDaiMa;
                intDangCi = intDengJiDangCi;
                if (vars["职务工资档次"] != null && (int)vars["职务工资档次"] != 0) intDangCi = (int)vars["职务工资档次"];
                if (vars["职务工资待遇"] != null && (string)vars["职务工资待遇"] != "") strDengJiDaiMa2 = (string)vars["职务工资待遇"];
                // At the same grade, a 档次 below the baseline is lifted with reward and 浮动 steps
                // added.
                if (strDengJiDaiMa2 == strDengJiDaiMa)
                {
                    if (intDangCi < intDengJiDangCi)
                    {
                        intDangCi = intDengJiDangCi;
                        intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                        epFuDong2 = emp.GetExtPorperty("浮动工资历史记录");
                        epFuDong2.Select("zgdsj<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                        while (epFuDong2.Next())
                            intDangCi += (int)epFuDong2["浮动工资档次"];
                    }
                }
                // When the education grade has the smaller numeric code, both the grade and the 档次
                // are reset to the baseline, with no reward or 浮动 steps.
                if (int.Parse(strDengJiDaiMa) < int.Parse(strDengJiDaiMa2))
                {
                    strDengJiDaiMa2 = strDengJiDaiMa;
                    intDangCi = intDengJiDangCi;
                }
                vars["职务工资档次"] = intDangCi;
                vars["职务工资待遇"] = strDengJiDaiMa2;
            }
            // Only the 档次 is recomputed here, from table 83. The 待遇 in vars is left untouched.
            if (strShenFen == "4")//成建制
            {
                if (int.Parse(strXueLi) > 10)
                    strXueLi = "10";
                intDangCi = 0;
                if (vars["职务工资档次"] != null && (int)vars["职务工资档次"] != 0) intDangCi = (int)vars["职务工资档次"];
                intDengJiDangCi = intDangCi;
                intDengJiDangCi = (int)helper.GetValue(83, dtmDate, new string[] { strXueLi }, "岗位工资档次", _Context);
                // The baseline wins only when it is strictly greater than the stored 档次.
                if (intDengJiDangCi > intDangCi)
                {
                    intDangCi = intDengJiDangCi;
                    intDangCi += (int)((DataObject)emp)["工改后应奖励档次"];
                    epFuDong3 = emp.GetExtPorperty("浮动工资历史记录");
                    epFuDong3.Select("zgdsj<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
                    while (epFuDong3.Next())
                        intDangCi += (int)epFuDong3["浮动工资档次"];
                }
                vars["职务工资档次"] = intDangCi;
            }
            // Any strShenFen that matched no branch still records an entry with the 档次 and 待遇 left
            // unchanged.
            vars["工资变动原因"] = "12";
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
            vars["变动日期"] = dtmDate;
            AddGZList(strShenFen);
        }

        /// <summary>
        /// Records cause "03" with vars otherwise unchanged. Unlike the post and education changes,
        /// it takes effect on dtmDate itself.
        /// </summary>
        private void DiaoJin(string strShenFen, DateTime dtmDate)
        {
            vars["工资变动原因"] = "03";
            vars["执行日期"] = dtmDate;
            vars["变动日期"] = dtmDate;
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Records cause "15" only for strShenFen "3" or "4". For any other value it does nothing.
        /// </summary>
        private void FuYuanTuiWu(string strShenFen, DateTime dtmDate)
        {
            if (strShenFen == "3" || strShenFen == "4")
            {
                vars["工资变动原因"] = "15";
                vars["执行日期"] = dtmDate;
                vars["变动日期"] = dtmDate;
                AddGZList(strShenFen);
            }
        }
        /// <summary>
        /// Records cause "25" only for strShenFen "1" or "2", effective on dtmDate.
        /// </summary>
        private void ZhaoGan(string strShenFen, DateTime dtmDate)
        {
            if (strShenFen == "1" || strShenFen == "2")
            {
                vars["工资变动原因"] = "25";
                vars["执行日期"] = dtmDate;
                vars["变动日期"] = dtmDate;
                AddGZList(strShenFen);
            }
        }
        /// <summary>
        /// Adds one 档次 and always takes effect on the 1st of month 10 in dtmDate's year, whatever
        /// month dtmDate falls in.
        /// </summary>
        private void ZhengChangJinSheng(string strShenFen, DateTime dtmDate)
        {
            // vars["职务工资档次"] must already hold an int, or the unboxing cast throws.
            vars["职务工资档次"] = (int)vars["职务工资档次"] + 1;
            vars["工资变动原因"] = "05";
            vars["执行日期"] = new DateTime(dtmDate.Year, 10, 1);
            vars["变动日期"] = dtmDate;
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Adds one 档次 under cause "06". vars["执行日期"] must already hold a DateTime for the
        /// comparison cast.
        /// </summary>
        private void TiQianYueJi(string strShenFen, DateTime dtmDate)
        {
            vars["职务工资档次"] = (int)vars["职务工资档次"] + 1;
            vars["工资变动原因"] = "06";
            // If the stored 执行日期 is already the 1st of dtmDate's month, this entry uses the 2nd,
            // so its date differs from the one already held.
            if ((DateTime)vars["执行日期"] == new DateTime(dtmDate.Year, dtmDate.Month, 1))
                vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 2);
            else
                vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1);
            vars["变动日期"] = dtmDate;
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Only a special-change row dated exactly dtmDate is used, and only its first row. Its 档次
        /// value is added to the current 档次.
        /// </summary>
        private void TeShuBianDong(string strShenFen, DateTime dtmDate)
        {
            ExtProperty epTeShu = emp.GetExtPorperty("事业特殊工资变动历史记录");
            epTeShu.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
            if (epTeShu.First())
            {
                vars["职务工资档次"] = (int)vars["职务工资档次"] + (int)epTeShu["档次"];
                vars["工资变动原因"] = "16";
                vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                vars["变动日期"] = dtmDate;
                AddGZList(strShenFen);
            }
        }
        /// <summary>
        /// Looks up the reward dated exactly dtmDate and adds its table 18 steps. A null lookup
        /// result records nothing.
        /// </summary>
        private void JiangLi(string strShenFen, DateTime dtmDate)
        {
            ExtProperty epJiangLi = emp.GetExtPorperty("奖励历史记录");
            epJiangLi.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
            object value;
            if (epJiangLi.First())
            {
                value = helper.GetValue(18, TimeController.CurrentDate(_Context), new string[] { epJiangLi["奖励代码"].ToString() }, "奖励对应档次", _Context);
                if (value == null) return;
                vars["职务工资档次"] = (int)vars["职务工资档次"] + (int)value;
                vars["工资变动原因"] = "09";
                vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                vars["变动日期"] = dtmDate;
                AddGZList(strShenFen);
            }
        }
        /// <summary>
        /// Adds one 档次 under cause "20". It always records under strShenFen "3", since it takes no
        /// strShenFen argument.
        /// </summary>
        private void ShouCiJinSheng(DateTime dtmDate)
        {
            vars["职务工资档次"] = (int)vars["职务工资档次"] + 1;
            vars["工资变动原因"] = "20";
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
            vars["变动日期"] = dtmDate;
            AddGZList("3");
        }

    }
}
