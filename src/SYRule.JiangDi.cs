/*
 * Private SYRule methods that each turn one wage-change event for the employee `emp` at `dtmDate`
 * into a pay record. Each reads the employee's history records through `GetExtPorperty`, narrows
 * them with a date filter in `Select`, and then positions with `First` or `Last`. Amounts and
 * steps come from parameter tables via `helper.GetValue`, `JiuDi` and `JiuGao`. Results go into
 * the shared `vars` dictionary: step (职务工资档次), treatment (职务工资待遇), reason code, execution date and
 * change date. Each handler then calls `AddGZList`. Most handlers unbox 职务工资档次 and 职务工资待遇 from
 * `vars`, so an earlier handler must already have set them.
 */
using System;
using System.Data;
using Salary.Common;
using Salary.Common.Time;
using Salary.Common.Context;
using Salary.DataAccess;
using Salary.DataModi;
using Salary.Rule;
using Salary.Rule.Parameter;
using Fetch.Common;
using Feedback;
namespace Special.Lanlefen
{
    public partial class SYRule : ICommandCaller
    {
        /// <summary>
        /// Sets the starting step and treatment from the 学历 of the last education row dated on or
        /// before `CanJiaGongZuoSiJian`. It throws if no such row exists. The identity code picks
        /// the lookup tables, and the region difference is kept only when it raises the stored one.
        /// </summary>
        private void ZhuanZhengDingJi(string strShenFen, DateTime dtmDate)
        {
            ExtProperty h = emp.GetExtPorperty("学历历史记录");
            // `Select` returns the number of matching rows; the date is compared as a 'yyyy-MM-dd'
            // string.
            if (h.Select("rq<='" + DateFormat.Format(CanJiaGongZuoSiJian, "yyyy-MM-dd") + "'") == 0) throw new Exception("缺少参加工作前学历历史记录");
            h.Last();
            String strLevel = (String)h["学历"];
            decimal varDQC = 0;
            // Key for the region-difference lookup: education code plus `strDiQuGongZi`, with "4"
            // used when that is null or empty.
            String[] d = new String[] { strLevel, (strDiQuGongZi != null && strDiQuGongZi != "") ? strDiQuGongZi : "4" };
            if (strShenFen == "1")
            {
                int intDJ = (int)helper.GetValue(95, dtmDate, new string[] { strLevel }, "行政职员工资档次", _Context);
                string strDD = (string)helper.GetValue(95, dtmDate, new string[] { strLevel }, "行政职员等级", _Context);
                // `strDiQu` "2" adds one step and "3" adds two; a table step of 5 with `strDiQu`
                // "3" becomes 7.
                if (strDiQu == "2") intDJ++;
                if (strDiQu == "3") intDJ += 2;
                // `int.Parse` throws on a non-numeric education code. For codes up to 14, only the
                // table treatment "05" becomes "09" and anything else becomes "10". Above 14 the
                // treatment comes from 硕博高定一级职务 alone: 1 gives "07", otherwise "08".
                if (int.Parse(strLevel) <= 14) {if (strDD == "05") strDD = "09";else strDD = "10";}
                else
                {
                    int q = (int)emp["硕博高定一级职务"]; 
                    if (q == 1) strDD = "07"; else strDD = "08";
                }
                varDQC = (decimal)helper.GetValue(111, dtmDate, d, "地区差", _Context);
                vars["职务工资档次"] = intDJ;vars["职务工资待遇"] = strDD;
            }
            if (strShenFen == "2")
            {
                int intDJ = (int)helper.GetValue(95, dtmDate, new string[] { strLevel }, "专业技术职务工资档次", _Context);
                  string strDD = (string)helper.GetValue(95, dtmDate, new string[] { strLevel }, "专业技术职务等级", _Context);
                if (strDiQu == "2") intDJ++;
                 if (strDiQu == "3") intDJ += 2;
                varDQC = (decimal)helper.GetValue(111, dtmDate, d, "地区差", _Context);
                vars["职务工资档次"] = intDJ;vars["职务工资待遇"] = strDD;
            }
            // Identity "3" reads step, treatment and region difference from one table keyed only
            // by education, and `strDiQu` does not shift the step.
            if (strShenFen == "3")
            {
                int intDJ = (int)helper.GetValue(82, dtmDate, new string[] { strLevel }, "岗位工资档次", _Context);
                string strDD = (string)helper.GetValue(82, dtmDate, new string[] { strLevel }, "技术等级", _Context);
                varDQC = (decimal)helper.GetValue(82, dtmDate, new string[] { strLevel }, "地区差", _Context);
                vars["职务工资档次"] = intDJ;vars["职务工资待遇"] = strDD;
               
            }
            // Identity "4" sets only the step; 职务工资待遇 keeps its earlier value.
            if (strShenFen == "4")
            {
                int intDJ = (int)helper.GetValue(83, dtmDate, new string[] { strLevel }, "岗位工资档次", _Context);
                varDQC = (decimal)helper.GetValue(83, dtmDate, new string[] { strLevel }, "地区差", _Context);
                vars["职务工资档次"] = intDJ;
            }
            // The larger region difference wins: a stored 30 stays when the new value is 25. An
            // unmatched identity leaves `varDQC` at 0, which only fills an empty slot.
            if (vars["地区差"] == null || (decimal)vars["地区差"] < varDQC) 
            { 
                vars["地区差"] = varDQC; 
                // The value is also copied to `VarsYuanSiDiQuCa` when `dtmDate` is after `EndTime`
                // and `EndTime` is set later than the year-1900 sentinel.
                if (dtmDate > EndTime && EndTime > new DateTime(1900, 1, 1)) VarsYuanSiDiQuCa = varDQC; 
            }
            vars["工资变动原因"] = "04"; 
            // Execution is the first day of the month after the change; a December change rolls
            // into January of the next year.
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            vars["变动日期"] = dtmDate; 
            AddGZList(strShenFen); 
        }

        /// <summary>
        /// Adds the 浮动工资档次 of the floating-wage row whose zgdsj equals `dtmDate` to the current
        /// step, using reason "11".
        /// </summary>
        private void FuDongZhuanGuDing(string strShenFen, DateTime dtmDate)
        {
            ExtProperty gzLS = emp.GetExtPorperty("浮动工资历史记录"); 
            gzLS.Select("zgdsj='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
            gzLS.First(); 
            vars["职务工资档次"] = (int)vars["职务工资档次"] + (int)gzLS["浮动工资档次"]; 
            vars["工资变动原因"] = "11"; 
            DateTime d1 = (DateTime)vars["执行日期"]; 
            DateTime dt = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            // When the existing execution date already falls in the month this change would use,
            // the new date is that date plus one day. For example, day 1 becomes day 2, so the two
            // dates differ.
            if (new DateTime(d1.Year, d1.Month, 1) == dt) 
                vars["执行日期"] = d1.AddDays(1); 
            else vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            vars["变动日期"] = dtmDate; 
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Applies the 档次 of the demotion row dated `dtmDate`, but only when it is lower. Current 8
        /// with record 6 gives 6; with record 9 it stays 8.
        /// </summary>
        private void JianJi(string strShenFen, DateTime dtmDate)
        {
             ExtProperty jsJLLS = emp.GetExtPorperty("事业降级历史记录"); 
             jsJLLS.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
             jsJLLS.First();
             int intDJ = (int)jsJLLS["档次"];
             if (intDJ < (int)vars["职务工资档次"]) vars["职务工资档次"] = intDJ; 
             vars["工资变动原因"] = "17"; 
             vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
             vars["变动日期"] = dtmDate; 
             AddGZList(strShenFen);
        }
        /// <summary>
        /// Moves down two steps onto the new position through `JD`. The change date is the first of
        /// the change month rather than the exact day.
        /// </summary>
        private void CheZhi(string strShenFen, DateTime dtmDate)
        {
            JD(strShenFen, dtmDate, 2, 2); 
            vars["工资变动原因"] = "10"; 
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            vars["变动日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1); 
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Same as `CheZhi` but one step down, with reason "18".
        /// </summary>
        private void JianZhi(string strShenFen, DateTime dtmDate)
        { 
            JD(strShenFen, dtmDate, 1, 1); 
            vars["工资变动原因"] = "18"; 
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            vars["变动日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1); 
            AddGZList(strShenFen); 
        }
        /// <summary>
        /// Drops the step by three. Identities "1" and "2" go through `JD`. The `dn2` values 1, 2
        /// and 3 for steps 3, 2 and 1 extrapolate the amount one, two or three step-widths below
        /// step 1, so every case lands three steps lower.
        /// </summary>
        private void KaiChuLiuYong(string strShenFen, DateTime dtmDate)
        {
            int intDJ = (int)vars["职务工资档次"]; 
            if (strShenFen == "1" || strShenFen == "2")
            {
                if (intDJ > 3) JD(strShenFen, dtmDate, 3, 3); 
                if (intDJ == 3) JD(strShenFen, dtmDate, 3, 1); 
                if (intDJ == 2) JD(strShenFen, dtmDate, 3, 2); 
                if (intDJ == 1) JD(strShenFen, dtmDate, 3, 3);
            }
            // Identity "4" subtracts three with a floor of 1: 5 gives 2, and 2 gives 1.
            if (strShenFen == "4") { if (intDJ > 3) vars["职务工资档次"] = (intDJ - 3); else vars["职务工资档次"] = 1; }
            if (strShenFen == "3")
            {
                // `DWLX` equal to 1 selects tables 39 and 42; any other value selects 78 and 79.
                int q1; if (DWLX != 1) q1 = 78; else q1 = 39;
                int q2; if (DWLX != 1) q2 = 79; else q2 = 42;
                ExtProperty sfLS = emp.GetExtPorperty("事业身份历史记录"); 
                int jiudiDC;
                // When the identity row dated `dtmDate` has sf '4', the amount three steps lower
                // under the old treatment is mapped by `JiuDi` onto table `q2` under treatment
                // "01".
                if (sfLS.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "' and sf = '4'") > 0)
                {
                    if (intDJ > 3)
                    {
                        String[] strTest = new String[] { (String)vars["职务工资待遇"], (intDJ - 3).ToString() };
                        decimal jine = (decimal)helper.GetValue(q1, dtmDate, strTest, "金额", _Context);
                        strTest[0] = "01"; 
                        jiudiDC = (int)helper.JiuDi(q2, dtmDate, strTest, "金额", jine, _Context);
                     }
                     else 
                     {  
                        String[] strFind = new String[] { (String)vars["职务工资待遇"], "1" };
                        decimal jineA = (decimal)helper.GetValue(q1, dtmDate, strFind, "金额", _Context);
                        strFind[1] = "2"; 
                        decimal jineB = (decimal)helper.GetValue(q1, dtmDate, strFind, "金额", _Context);
                        // `qj` is the width from step 1 to step 2, used to extrapolate below step
                        // 1. With step 1 at 1000 and step 2 at 1040, step 2 maps to 1000 - 2*40 =
                        // 920. For steps 1 to 3 the looked-up `jineC` is replaced.
                        decimal qj = jineB - jineA; 
                        strFind[1] = intDJ.ToString();
                        decimal jineC = (decimal)helper.GetValue(q1, dtmDate, strFind, "金额", _Context);
                        if(intDJ == 3) jineC = jineA-qj;
                        if(intDJ == 2) jineC = jineA-2*qj;
                        if(intDJ == 1) jineC = jineA-3*qj;
                        strFind[0] = "01";
                        jiudiDC = (int)helper.JiuDi(q2, dtmDate, strFind, "金额", jineC, _Context);
                      }
                      vars["职务工资档次"] = jiudiDC;
                  } 
                else
                {
                    string dj = ""; 
                    ExtProperty jsDJLS = null; 
                    jsDJLS = emp.GetExtPorperty("事业技术等级历史记录"); 
                    // With no technical-grade row on `dtmDate`, the step drops by three with a
                    // floor of 1 and the method returns early. The reason code, dates and
                    // `AddGZList` call below are skipped.
                    if (jsDJLS.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0) { if (intDJ > 3) vars["职务工资档次"] = (intDJ - 3); else vars["职务工资档次"] = 1; return; }
                    jsDJLS.First(); 
                    dj = (string)jsDJLS["技术等级"];
                    // If the technical grade is unchanged, the step simply drops by three;
                    // otherwise the same `JD` calls as identities "1" and "2" are made.
                    if (dj == (string)vars["职务工资待遇"])
                        { if (intDJ > 3) vars["职务工资档次"] = (intDJ - 3); else vars["职务工资档次"] = 1; } 
                    else{if (intDJ > 3) JD(strShenFen, dtmDate, 3, 3); if (intDJ == 3) JD(strShenFen, dtmDate, 3, 1); if (intDJ == 2) JD(strShenFen, dtmDate, 3, 2); if (intDJ == 1) JD(strShenFen, dtmDate, 3, 3);}
                 }
             }
              vars["工资变动原因"] = "19"; 
              vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
              vars["变动日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1); 
              AddGZList(strShenFen);
        }
        /// <summary>
        /// Re-grades onto the position row dated exactly `dtmDate` in the history picked by
        /// identity, and returns unchanged if there is no such row. The old amount at step `djbefor
        /// - dn` under the old treatment is mapped by `JiuDi` onto the new treatment. When `djbefor
        /// &lt;= dn`, the amount is extrapolated as step 1 minus `dn2` step-widths. The method then
        /// stores the step, the treatment and 职务名称.
        /// </summary>
        private void JD(string strShenFen, DateTime dtmDate, int dn, int dn2)
        {
            string d = ""; 
            int djbefor = (int)vars["职务工资档次"]; 
            string ddbefor = (string)vars["职务工资待遇"]; 
            ExtProperty zwLS = null;
            if (strShenFen == "1") zwLS = emp.GetExtPorperty("事业行政职务历史记录");
            if (strShenFen == "2") zwLS = emp.GetExtPorperty("事业专业技术职务历史记录");
            if (strShenFen == "3") zwLS = emp.GetExtPorperty("事业技术等级历史记录");
            // Identity "4" has no history here, so nothing changes, including 职务名称.
            if (zwLS == null) return;
            if (zwLS.Select("rq='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0) return; 
            zwLS.First();
            if (strShenFen == "1")
            {
                // Besides the table choice, identity "1" records `RenZhiZhiWu` and `RenZhiSiJian`.
                // Both the old and new treatments are translated to 职员等级代码 through table 63 at the
                // current date, not `dtmDate`.
                int q2; if (DWLX != 1) q2 = 77; else q2 = 20; 
                string ddA = (string)zwLS["职务工资待遇"]; 
                RenZhiZhiWu = ddA; 
                RenZhiSiJian = (DateTime)zwLS["日期"]; 
                d = (string)zwLS["职务名称"];
                string ddT = (string)helper.GetValue(63, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { ddA }, "职员等级代码", _Context); 
                ddbefor = (string)helper.GetValue(63, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { ddbefor }, "职员等级代码", _Context);
                int jiudiDC;
                if (djbefor > dn)
                {
                    // Step 7 with `dn` 2 reads the amount at step 5 under the old code; `JiuDi`
                    // then finds the step for that amount under the new code.
                    String[] strFind = new String[] { ddbefor, (djbefor - dn).ToString() };
                    decimal jine = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context);
                    strFind[0] = ddT; 
                    jiudiDC = (int)helper.JiuDi(q2, dtmDate, strFind, "金额", jine, _Context);
                }
                else
                {
                    // Only identity "1" stops here when the level code is unchanged. By this point
                    // `RenZhiZhiWu` and `RenZhiSiJian` are already updated, but `vars` is not.
                    if (ddT == ddbefor) return; 
                    String[] strFind = new String[] { ddT, "1" };
                    decimal xn = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    strFind[1] = "2";
                    decimal s = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    decimal t = s - xn; 
                    strFind[1] = djbefor.ToString();
                    decimal q3 = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    // The lookup above is overwritten. With step 1 at 800, step 2 at 830 and `dn2`
                    // 2, the result is 800 - 60 = 740. `strFind[1]` still holds the old step when
                    // passed to `JiuDi`.
                    q3 = xn - dn2 * t; 
                    jiudiDC = (int)helper.JiuDi(q2, dtmDate, strFind, "金额", q3, _Context);
                }
                vars["职务工资档次"] = jiudiDC; vars["职务工资待遇"] = ddA;
            }
            if (strShenFen == "2")
            {
                d = (string)zwLS["职务名称"]; 
                // Table 23 by default, 34 when `strFenLei` is "12", and 35 when it is "13".
                int vcs = 23; if (strFenLei == "12") vcs = 34; if (strFenLei == "13") vcs = 35; 
                string ddA = (string)zwLS["专业技术职务"]; 
                int jiudiDC;
                if (djbefor > dn)
                {
                    String[] strFind = new String[] { ddbefor, (djbefor - dn).ToString() };
                    decimal jine = (decimal)helper.GetValue(vcs, dtmDate, strFind, "金额", _Context); 
                    strFind[0] = ddA; 
                    jiudiDC = (int)helper.JiuDi(vcs, dtmDate, strFind, "金额", jine, _Context);
                }
                else
                {
                    String[] strFind = new String[] { ddA, "1" };
                    decimal xn = (decimal)helper.GetValue(vcs, dtmDate, strFind, "金额", _Context); 
                    strFind[1] = "2";
                    decimal s = (decimal)helper.GetValue(vcs, dtmDate, strFind, "金额", _Context);
                    decimal t = s - xn; 
                    strFind[1] = djbefor.ToString();
                    decimal q3 = (decimal)helper.GetValue(vcs, dtmDate, strFind, "金额", _Context); 
                    q3 = xn - dn2 * t; 
                    jiudiDC = (int)helper.JiuDi(vcs, dtmDate, strFind, "金额", q3, _Context);
                }
                vars["职务工资档次"] = jiudiDC; vars["职务工资待遇"] = ddA;
            }
            if (strShenFen == "3")
            {
                // Identity "3" uses table 78, or 39 when `DWLX` is 1, and keys on 技术等级 without
                // translating it.
                int q2; if (DWLX != 1) q2 = 78; else q2 = 39; 
                string ddA = (string)zwLS["技术等级"]; 
                d = (string)zwLS["技术等级名称"];
                int jiudiDC;
                if (djbefor > dn)
                {
                    String[] strFind = new String[] { ddbefor, (djbefor - dn).ToString() };
                    decimal jine = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    strFind[0] = ddA; 
                    jiudiDC = (int)helper.JiuDi(q2, dtmDate, strFind, "金额", jine, _Context);
                }
                else
                {
                    String[] strFind = new String[] { ddA, "1" };
                    decimal xn = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    strFind[1] = "2";
                    decimal s = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    decimal t = s - xn; 
                    strFind[1] = djbefor.ToString();
                    decimal q3 = (decimal)helper.GetValue(q2, dtmDate, strFind, "金额", _Context); 
                    q3 = xn - dn2 * t; 
                    jiudiDC = (int)helper.JiuDi(q2, dtmDate, strFind, "金额", q3, _Context);
                }
                vars["职务工资档次"] = jiudiDC; vars["职务工资待遇"] = ddA; 
            }
            vars["职务名称"] = d;
        }
        /// <summary>
        /// With `dn` 0, `JD` reads the amount at the current step under the old treatment and maps
        /// it onto the new one, so the pay level carries over. Reason "08".
        /// </summary>
        private void ZhiWuJianDi(string strShenFen, DateTime dtmDate)
        {
            if (strShenFen == "1")
            {
                JD(strShenFen, dtmDate, 0, 0);
                ExtProperty zwLS = emp.GetExtPorperty("事业行政职务历史记录");
                string xlDM = (string)zwLS["职务系列代码"];
                // Series codes 01, 03, 05 and 07 lift a resulting step of 1 to 2.
                if (xlDM == "01" || xlDM == "03" || xlDM == "05" || xlDM == "07") 
                    if ((int)vars["职务工资档次"] == 1) vars["职务工资档次"] = 2;
            }
            if (strShenFen == "2") JD(strShenFen, dtmDate, 0, 0);
            // For identity "3" with treatment "05", the current amount is mapped by `JiuDi` onto
            // table `q3` under "01". `strShenFen` becomes "4", so `AddGZList` records it under
            // identity "4".
            if (strShenFen == "3")
            {
                int q2; if (DWLX != 1) q2 = 78; else q2 = 39; 
                int q3; if (DWLX != 1) q3 = 79; else q3 = 42; 
                int intDj_te = (int)vars["职务工资档次"];
                string strDD = (string)vars["职务工资待遇"];
                decimal jine = (decimal)helper.GetValue(q2, dtmDate, new String[] { strDD, intDj_te.ToString() }, "金额", _Context);
                if (strDD == "05")
                {
                    vars["职务工资档次"] = (int)helper.JiuDi(q3, dtmDate, new string[] { "01", "" }, "金额", jine, _Context);
                    strShenFen = "4";
                }
                else JD(strShenFen, dtmDate, 0, 0);
            }
            vars["工资变动原因"] = "08"; 
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            vars["变动日期"] = dtmDate; 
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Sets the step for a transferred military cadre. It returns early with no record when
        /// there is no history row or all three grade fields are "00". The final step comes from
        /// `JiuGao` at 70% of the summed components, and both dates are `dtmDate` itself.
        /// </summary>
        private void JZDangCiQueDing(string strShenFen, DateTime dtmDate)
        {
            string strJGDJ = "00"; 
            string strZGDJ = "00"; 
            string strWZRYDJ = "00"; 
            string strZYDJ = "00"; 
            ExtProperty jdrygw = emp.GetExtPorperty("军队转业人员职务历史记录");
            if (jdrygw.Select("1=1") == 0) return; 
            jdrygw.Last(); 
            strJGDJ = (string)jdrygw["军官等级"]; 
            if (strJGDJ == "") strJGDJ = "00";
            strZGDJ = (string)jdrygw["专业技术等级"]; 
            if (strZGDJ == "") strZGDJ = "00";
            strWZRYDJ = (string)jdrygw["文职干部等级"]; 
            if (strWZRYDJ == "") strWZRYDJ = "00";
            int djZY = (int)jdrygw["转业职务工资档次"]; 
            // Officer grade wins, then professional grade, then civilian grade; empty values count
            // as "00". Officer "00" with professional "03" gives "03".
            if (strJGDJ == "00" && strZGDJ == "00") strZYDJ = strWZRYDJ; 
            else if (strJGDJ == "00") strZYDJ = strZGDJ; 
            else strZYDJ = strJGDJ; 
            if (strZYDJ == "00") return;
            string strZYzw = (string)helper.GetValue((int)ParameterId.地方职务工资及待遇对照表, JinRuDanWeiSiJian, new string[] { strZYDJ }, "地方职务", _Context);
            decimal zwgz = (decimal)helper.GetValue(46, JinRuDanWeiSiJian, new string[] { strZYDJ, djZY.ToString() }, "金额", _Context);
            DateTime canadd = this.CanJiaGongZuoSiJian.AddYears(1);
            int djA = (int)vars["职务工资档次"]; 
            string ddA = (string)vars["职务工资待遇"]; 
            // The target is 80% of the transferred amount, e.g. 800 for 1000. `JiuGao` returns a
            // starting step for it.
            int djGN = (int)helper.JiuGao((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { ddA, "" }, "职务工资", (zwgz * 0.8m), _Context);
            switch (djGN)
            {
                // Steps 1 and 20 are kept as they are. Otherwise the method steps down when the
                // lower step is closer: target 800, A 830, B 790 gives 30 > 10, so it takes the
                // lower step.
                case 1: break;
                case 20: break;
                default:
                    decimal A = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { ddA, djGN.ToString() }, "职务工资", _Context);
                    decimal B = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { ddA, (djGN - 1).ToString() }, "职务工资", _Context); 
                    if ((A - zwgz * 0.8m) > zwgz * 0.8m - B) djGN--;
                    break;
            }
            // The step is clamped between the current step and four above it: current 5 with a
            // computed 11 gives 9.
            if (djGN < djA) djGN = djA; 
            if ((djGN - djA) > 4) djGN = djA + 4; 
            decimal A1 = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { ddA, djGN.ToString() }, "职务工资", _Context); 
            decimal B1 = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { ddA, djA.ToString() }, "职务工资", _Context);
            // `A1` is never less than the amount at the current step.
            if (B1 > A1) A1 = B1; 
            ExtProperty XuelLSjilu = emp.GetExtPorperty("学历历史记录"); 
            XuelLSjilu.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
            int bjgl = 0; 
            string xlxl = "01"; 
            // Each row `Next` visits adds its 不计入工龄的年限 after the body runs, and `xlxl` ends as the
            // 学历 of the last row visited. If `Next` returns false at once, the values stay 0 and
            // "01".
            for (; XuelLSjilu.Next(); bjgl = bjgl + (int)XuelLSjilu["不计入工龄的年限"])
                xlxl = (string)XuelLSjilu["学历"]; 
            XuelLSjilu.Last(); 
            DateTime XLRiQi = (DateTime)XuelLSjilu["日期"]; 
            int zdwg = GetZDGL(dtmDate); 
            // Counts years inclusively. Starting work ten years before `dtmDate`'s year, with 2
            // prior years, `bjgl` 1 and `zdwg` 0, gives 10 + 2 + 1 + 1 = 14.
            int JD_N = dtmDate.Year - CanJiaGongZuoSiJian.Year + (int)emp["参加工作前工龄"] + bjgl - zdwg + 1; 
            int SY_GWJB = (int)helper.GetValueEx(44, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { strZYzw, JD_N.ToString() }, "级别", _Context);
            int XL_JB = (int)helper.GetValueEx(94, dtmDate, new string[] { xlxl }, "工资级别", _Context);
            int ZYYXQ = dtmDate.Year - ((DateTime)jdrygw["任职时间"]).Year + 1; 
            // The education date is counted from no earlier than one year after starting work.
            if (canadd > XLRiQi) XLRiQi = canadd; 
            int XLYXQ = dtmDate.Year - XLRiQi.Year + 1;
            int nCha = ZYYXQ; 
            int zgjb;
            // Each path's level drops by one per full five years. The education path replaces the
            // service path when its reduced level is numerically smaller, or when the levels tie
            // and it has fewer years. Both branches read the same bounds from table 90.
            if ((SY_GWJB - ZYYXQ / 5) > (XL_JB - XLYXQ / 5) || ((SY_GWJB - ZYYXQ / 5 == XL_JB - XLYXQ / 5) && XLYXQ < ZYYXQ))
            {
                SY_GWJB = XL_JB; 
                nCha = XLYXQ; 
                zgjb = (int)helper.GetValue(90, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { strZYzw }, "最高级别", _Context);
                JD_N = (int)helper.GetValue(90, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { strZYzw }, "最低级别", _Context);
            } else{
                zgjb = (int)helper.GetValue(90, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { strZYzw }, "最高级别", _Context);
                JD_N = (int)helper.GetValue(90, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { strZYzw }, "最低级别", _Context);
            }
            // The level is capped at the 最低级别 value. If it falls below 最高级别, the shortfall becomes
            // the step count in `JD_N`: level 10 with bound 12 gives `JD_N` 2 and level 12.
            // Otherwise `JD_N` is 0.
            SY_GWJB -= (nCha / 5); 
            if (SY_GWJB > JD_N) SY_GWJB = JD_N; 
            if (SY_GWJB < zgjb)
            {
                JD_N = zgjb - SY_GWJB; 
                SY_GWJB = zgjb;
            } else JD_N = 0; 
            decimal SY_GWGZ = (decimal)helper.GetValue(2, dtmDate, new string[] { SY_GWJB.ToString(), JD_N.ToString() }, "级别工资", _Context); 
            decimal SY_XLGZ = (decimal)helper.GetValue(94, dtmDate, new string[] { xlxl }, "基础工资", _Context); 
            // Counts years from starting work to entering the unit as an amount: 8 years, 2 prior
            // and `zdwg` 0 gives 11.
            decimal SY_GNGZ = (decimal)(JinRuDanWeiSiJian.Year - CanJiaGongZuoSiJian.Year + (int)emp["参加工作前工龄"] - zdwg + 1); 
            // 70% of the four components: (500 + 400 + 300 + 20) * 0.7 = 854.
            decimal SY_BGCGZ = (SY_GWGZ + A1 + SY_XLGZ + SY_GNGZ) * 0.7m;
            ExtProperty sf = null; 
            if (strShenFen == "1") 
                sf = emp.GetExtPorperty("事业行政职务历史记录"); 
            if (strShenFen == "2") 
                sf = emp.GetExtPorperty("事业专业技术职务历史记录"); 
            // Throws when no position row is dated on or after `dtmDate`; `First` then takes the
            // first such row.
            if (sf.Select("rq>='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0) 
                throw new Exception("缺少" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "后职务历史记录"); 
            sf.First();
            string zw = (string)sf["职务工资待遇"]; 
            if (strShenFen == "1")
            {
                int d1; if (DWLX != 1) d1 = 77; else d1 = 20; 
                vars["职务工资待遇"] = zw;
                string ddT = (string)helper.GetValue(63, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { zw }, "职员等级代码", _Context);
                djA = (int)helper.JiuGao(d1, dtmDate, new string[] { ddT, "" }, "金额", SY_BGCGZ, _Context);
            } 
            if (strShenFen == "2")
            {
                vars["职务工资待遇"] = zw;
                int d2 = 23; if (strFenLei == "12") d2 = 34; if (strFenLei == "13") d2 = 35;
                // Identity "2" replaces `zw` with 专业技术职务, and that value ends up in 职务工资待遇 on the
                // next write.
                sf.Select("rq>='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'"); sf.First(); 
                zw = (string)sf["专业技术职务"];
                djA = (int)helper.JiuGao(d2, dtmDate, new string[] { zw, "" }, "金额", SY_BGCGZ, _Context);
            }
            vars["职务工资待遇"] = zw; vars["职务工资档次"] = djA; vars["工资变动原因"] = "02"; 
            vars["执行日期"] = dtmDate; vars["变动日期"] = dtmDate; 
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Always runs `ZhengChangJinSheng` and records under identity "1", whatever `strShenFen`
        /// is. Execution is 1 October of the change year.
        /// </summary>
        private void JZZhengChangJinSheng(string strShenFen, DateTime dtmDate)
        {
            ZhengChangJinSheng("1", dtmDate); 
            vars["工资变动原因"] = "05"; 
            vars["执行日期"] = new DateTime(dtmDate.Year, 10, 1); 
            vars["变动日期"] = dtmDate; 
            AddGZList("1");
        }
        /// <summary>
        /// Takes treatment 职务工资待遇 from the first position row dated on or after `dtmDate`. Only a
        /// numerically smaller code, such as "05" replacing "07", re-grades the step: `JiuGao` runs
        /// on the old step's amount. Otherwise the step is kept.
        /// </summary>
        private void JZZhiWuJinSheng(string strShenFen, DateTime dtmDate)
        {
            string ps = (string)vars["职务工资待遇"]; 
            int pm = (int)vars["职务工资档次"]; 
            ExtProperty zw = emp.GetExtPorperty("事业行政职务历史记录");
            zw.Select("rq>='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'");
            zw.First(); 
            string no = (string)zw["职务工资待遇"]; 
            vars["职务工资待遇"] = no;
            if (int.Parse(no) < int.Parse(ps))
            {
                decimal gz = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { ps, pm.ToString() }, "职务工资", _Context); 
                int tdj = (int)helper.JiuGao((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { no, "" }, "职务工资", gz, _Context); 
                vars["职务工资档次"] = tdj;
            }
            vars["工资变动原因"] = "07"; 
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1); 
            vars["变动日期"] = dtmDate; 
            AddGZList("1");
        }
    }
}
