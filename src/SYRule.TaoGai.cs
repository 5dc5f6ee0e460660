/*
 * Works out one employee's 职务工资档次 (grade) for the wage conversion (套改). It picks one of four
 * routes by strShenFen and writes the results into vars: 职务工资档次, 地区差 and, in routes 1–3, 职务工资待遇.
 * Each route reads dated history records through emp.GetExtPorperty and turns service years and
 * post tenure into candidate grades through helper.GetValue, GetValueEx and JiuGao, using numbered
 * tables keyed by the current date or by 1993-10-01. The highest candidate is kept, then raised to
 * an education-based floor. The pre-conversion pay is cached on emp["93工改前工资额"], and when the
 * 是否有奖励 flag is 1 a second pass also writes emp["工改后应奖励档次"]. Routes 2–4 also leave results in the
 * class fields intMax1–intMax3, and route 1 may change blnTaoGaiFanSi.
 */
using System;
using Salary.Rule;
using Salary.DataAccess;
using Salary.Common.Time;
using System.Data;
using Fetch.Common;

namespace Special.Lanlefen
{
    public partial class SYRule : ICommandCaller
    {
        /// <summary>
        /// strShenFen selects the route: "1" admin, "2" professional, "3" technical worker, "4"
        /// general worker. Any other value only sets vars["学历"] and computes the year counts. When
        /// issf is true, emp["93工改前工资额"] must already hold a value, because nothing computes it.
        /// issf also skips the tie bumps and replaces the reward-grade reconciliation with a plain
        /// addition of 工改前奖励档次.
        /// </summary>
        private void TaoGaiGongZiBase(string strShenFen, bool issf)
        {
            // Route 2 keeps the original "06" here while it computes as "05", so the code can be
            // put back just before the outputs are written.
            string GG_old_tmp = "";
            // Stays "06" when 学历 is empty, so the education checks in routes 1 and 2 then compare
            // the post's level code against 6 with a floor grade of 0.
            string tmpzw = "06";
            // The 1900-01-01 start values survive only when no candidate is built. In that case
            // the matching intNianXian becomes large, for example 1993 - 1900 + 1 + 1 = 95. That
            // value is never used, because the paired tmpjs1 or tmpjs2 stays empty.
            DateTime tmpsj = new DateTime(1900, 1, 1);
            DateTime tmpsj1 = new DateTime(1900, 1, 1);
            DateTime tmpsj2 = new DateTime(1900, 1, 1);
            // These hold the level codes of the current post and of the next two higher candidate
            // posts. An empty string means "no candidate", and every later comparison block is
            // gated on that.
            string tmpjs = "";
            string tmpjs1 = "";
            string tmpjs2 = "";
            // These are tenure years in the current post and in the two candidate posts, counted
            // inclusively up to the conversion year.
            int intNianXian1 = 0;
            int intNianXian2 = 0;
            int intNianXian3 = 0;
            // zw1 is only replaced in route 1, so routes 3 and 4 pass "10" to SearchBCBZ1.
            string zw1 = "10";
            string zw2 = "10";
            string zw3 = "10";
            string CanJiaGongZuoXueLi = "";
            int i;
            string[] par;
            // This is the education-based floor grade. It stays 0 when 学历 is empty, or in route 3
            // when the technical grade is not "05".
            int zwdc = 0;
            // bRet ends up true only when no education adjustment changed the grade. The reward
            // pass uses it to decide which reconciliation to run.
            bool bRet;
            int zhiWuDangCi;
            int ExtYears = 0;
            int dangci;
            int biaoHao;
            decimal jinE1;
            decimal jinE2;
            decimal jinETmp;
            int taoGaiDangCi;
            int tiJiDangCi;
            object objGongZi;
            // Keeps only the education records dated on or before dtmDangDiGongGai. The date is
            // compared as a yyyy-MM-dd string.
            ExtProperty xlhistory = emp.GetExtPorperty("学历历史记录");
            xlhistory.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'");
            // The 学历 from the last record visited wins, while 不计入工龄的年限 is summed over every
            // selected record. With no records, 学历 stays empty and ExtYears stays 0.
            while (xlhistory.Next())
            {
                CanJiaGongZuoXueLi = (string)xlhistory["学历"];
                ExtYears += (int)xlhistory["不计入工龄的年限"];
            }
            vars["学历"] = CanJiaGongZuoXueLi;

            // This is the service-year count fed to the GetValueEx tables and used as a row value
            // in the reward pass. Example: started 1980, ExtYears 1, 2 years before work, 1 year
            // interrupted gives 1994 - 1980 + 1 + 1 + 2 - 1 = 17.
            i = 1994 - CanJiaGongZuoSiJian.Year + 1 + ExtYears + (int)((DataObject)emp)["参加工作前工龄"]
                    - (int)((DataObject)emp)["93以前中断工龄"];

            // GongLing is counted to the conversion year and leaves out ExtYears. Example:
            // conversion year 1993, started 1980, 2 years before work, 1 interrupted gives 1993 -
            // 1980 + 1 + 2 - 1 = 15. It is added to the pre-conversion pay together with the fixed
            // 64.
            decimal GongLing = (decimal)(dtmDangDiGongGai.Year - CanJiaGongZuoSiJian.Year + 1
                    + (int)((DataObject)emp)["参加工作前工龄"] - (int)((DataObject)emp)["93以前中断工龄"]);

            // Every route ends by writing 职务工资档次. Routes 1–3 also write 职务工资待遇, and every route
            // writes 地区差.
            switch (strShenFen)
            {
                // The admin route builds up to three candidates: the current post zw1 and the two
                // posts whose codes are one and two higher. It keeps the best amount among them,
                // reconciles it with the pay-based grade and applies the education floor.
                case "1": // 行政人员套改
                    // Both histories are needed, because tenure in an admin post can be extended
                    // back over a run of lower-coded professional posts.
                    ExtProperty hisextCurXZZW = emp.GetExtPorperty("事业行政职务历史记录");
                    ExtProperty hisextCurZYZW = emp.GetExtPorperty("事业专业技术职务历史记录");
                    // The route cannot continue without an admin post in force at the conversion
                    // date, so the missing record is reported as an exception.
                    if (hisextCurXZZW.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'") == 0)
                        throw new Exception("缺少工改前事业行政职务历史记录");
                    // The latest admin record before the conversion supplies both the start date
                    // of the current post and its 职务工资待遇 code.
                    hisextCurXZZW.Last();
                    tmpsj = (DateTime)hisextCurXZZW["日期"];
                    zw1 = (string)hisextCurXZZW["职务工资待遇"];

                    // Table 63 maps the 职务工资待遇 code to a 职员等级代码. An empty result skips all three
                    // candidates, leaving intNianXian1 at 0.
                    tmpjs = (string)helper.GetValue(63, TimeController.CurrentDate(_Context), new string[] 
                        {zw1}, "职员等级代码", _Context);

                    if (tmpjs != "")
                    {
                        // Moves the admin cursor to its first selected record. The backward walk
                        // below uses the professional cursor instead.
                        hisextCurXZZW.First();
                        // Only level codes of 4 or lower can borrow tenure from professional
                        // posts, and only when such posts exist before the conversion date.
                        if ((int.Parse(tmpjs) <= 4) && hisextCurZYZW.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai,
                            "yyyy-MM-dd") + "'") > 0)
                        {
                            hisextCurZYZW.Last();
                            // Walks back from the latest professional post while its code is
                            // numerically below tmpjs, pulling tmpsj to the earliest date seen.
                            // Example: tmpjs "03", posts coded 02 then 01 going back give the
                            // earlier of their dates; the first post coded 03 or higher stops the
                            // walk.
                            while (true)
                            {
                                string zyzw = (string)hisextCurZYZW["专业技术职务"];
                                DateTime zyrq = (DateTime)hisextCurZYZW["日期"];
                                if (int.Parse(zyzw) < int.Parse(tmpjs))
                                {
                                    if (tmpsj > zyrq)
                                        tmpsj = zyrq;
                                }
                                else
                                    break;
                                if (!hisextCurZYZW.Pre())
                                    break;
                            }
                        }
                        // Tenure counts both end years, and a 1993 conversion adds one more.
                        // Example: conversion 1993 and tmpsj in 1988 give 1993 - 1988 + 1 = 6,
                        // then 7.
                        intNianXian1 = dtmDangDiGongGai.Year - tmpsj.Year + 1;
                        if (dtmDangDiGongGai.Year == 1993) intNianXian1++;

                        // zw2 is the next code up, zero-padded to two digits, so "07" becomes
                        // "08". Codes of 10 or above get no second candidate.
                        if (int.Parse(zw1) < 10)
                        {
                            zw2 = (int.Parse(zw1) + 1).ToString().PadLeft(2, '0');
                            // Finds the earliest admin record in post zw2 dated before the current
                            // post started. Without one, tenure is counted from 1993-09-30, which
                            // gives 2 years for a 1993 conversion.
                            if (hisextCurXZZW.Select("rq<'" + DateFormat.Format(tmpsj, "yyyy-MM-dd") + "' and zw='" +
                                zw2 + "'") > 0)
                            {
                                hisextCurXZZW.First();
                                tmpsj1 = (DateTime)hisextCurXZZW["日期"];
                            }
                            else
                                tmpsj1 = new DateTime(1993, 9, 30);
                            // This is the level code of the second candidate. Its non-empty value
                            // is what later enables the second-candidate comparisons.
                            tmpjs1 = (string)helper.GetValue(63, TimeController.CurrentDate(_Context),
                                new string[] { zw2 }, "职员等级代码", _Context);
                            // Same backward walk as for the current post, now measured against
                            // tmpjs1 and extending tmpsj1.
                            if ((int.Parse(tmpjs1) <= 4) && hisextCurZYZW.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai,
                                ("yyyy-MM-dd")) + "'") > 0)
                            {
                                hisextCurZYZW.Last();
                                while (true)
                                {
                                    string zyzw = (string)hisextCurZYZW["专业技术职务"];
                                    DateTime zyrq = (DateTime)hisextCurZYZW["日期"];
                                    if (int.Parse(zyzw) < int.Parse(tmpjs1))
                                    {
                                        if (tmpsj1 > zyrq)
                                            tmpsj1 = zyrq;
                                    }
                                    else
                                        break;
                                    if (!hisextCurZYZW.Pre())
                                        break;
                                }                                
                            }
                        }
                        // This is computed even when zw1 is 10 or above. In that case tmpsj1 is
                        // still 1900-01-01, but the result goes unused because tmpjs1 stays empty.
                        intNianXian2 = dtmDangDiGongGai.Year - tmpsj1.Year + 1;
                        if (dtmDangDiGongGai.Year == 1993) intNianXian2++;
                        // zw3 is two codes up, for example "07" to "09". It is built only when zw1
                        // is below 9, and it uses the day before the zw2 fallback, 1993-09-29,
                        // when no earlier record exists.
                        if (int.Parse(zw1) < 9)
                        {
                            zw3 = (int.Parse(zw1) + 2).ToString().PadLeft(2, '0');
                            // The search is bounded by tmpsj1, the start of the zw2 candidate,
                            // rather than by tmpsj.
                            if (hisextCurXZZW.Select("rq<'" + DateFormat.Format(tmpsj1, "yyyy-MM-dd") + "' and zw='" +
                                zw3 + "'") > 0)
                            {
                                hisextCurXZZW.First();
                                tmpsj2 = (DateTime)hisextCurXZZW["日期"];
                            }
                            else
                                tmpsj2 = new DateTime(1993, 9, 29);
                            tmpjs2 = (string)helper.GetValue(63, TimeController.CurrentDate(_Context),
                                new string[] { zw3 }, "职员等级代码", _Context);
                            if ((int.Parse(tmpjs2) <= 4) && hisextCurZYZW.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai,
                                ("yyyy-MM-dd")) + "'") > 0)
                            {
                                hisextCurZYZW.Last();
                                while (true)
                                {
                                    string zyzw = (string)hisextCurZYZW["专业技术职务"];
                                    DateTime zyrq = (DateTime)hisextCurZYZW["日期"];
                                    if (int.Parse(zyzw) < int.Parse(tmpjs2))
                                    {
                                        if (tmpsj2 > zyrq)
                                            tmpsj2 = zyrq;
                                    }
                                    else
                                        break;
                                    if (!hisextCurZYZW.Pre())
                                        break;
                                }
                            }
                        }
                        // As for the second candidate, this value matters only when tmpjs2 was
                        // filled.
                        intNianXian3 = dtmDangDiGongGai.Year - tmpsj2.Year + 1;
                        if (dtmDangDiGongGai.Year == 1993) intNianXian3++;
                    }

                    // Table 85 gives a grade for the post, the service years i and the tenure.
                    // That grade and the level code then select an amount in table biaoHao.
                    par = new string[] { zw1, i.ToString(), intNianXian1.ToString() };
                    dangci = (int)helper.GetValueEx(85, TimeController.CurrentDate(_Context), par, "档次", _Context);
                    par = new string[] { tmpjs, dangci.ToString() };
                    // DWLX chooses between two amount tables. The choice is reused for every later
                    // lookup in this route.
                    if (DWLX != 1)
                        biaoHao = 77;
                    else
                        biaoHao = 20;
                    // Amounts are always read as of 1993-10-01, while the grade lookups use the
                    // current date.
                    jinE1 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                    // When the second candidate pays the same and maps to the same level code, and
                    // issf is false, jinE1 is raised by 1. That cancels the minus one applied
                    // before JiuGao below, which moves the result up.
                    if (tmpjs1 != "")
                    {
                        par = new string[] { zw2, i.ToString(), intNianXian2.ToString() };
                        dangci = (int)helper.GetValueEx(85, TimeController.CurrentDate(_Context), par, "档次", _Context);
                        par = new string[] { tmpjs1, dangci.ToString() };
                        jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        if (jinE2 > jinE1)
                            jinE1 = jinE2;
                        else
                            // 报酬金额相同，且套改到同一职务工资待遇，则向上提一个档次
                            if (!issf && (jinE2 == jinE1) && tmpjs == tmpjs1) jinE1++;
                    }
                    // The third candidate replaces the best amount only when it is strictly
                    // higher. It has no tie bump.
                    if (tmpjs2 != "")
                    {
                        par = new string[] { zw3, i.ToString(), intNianXian3.ToString() };
                        dangci = (int)helper.GetValueEx(85, TimeController.CurrentDate(_Context), par, "档次", _Context);
                        par = new string[] { tmpjs2, dangci.ToString() };
                        jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        if (jinE2 > jinE1) jinE1 = jinE2;
                    }

                    // JiuGao is given the best amount minus 1. Example: best 300 maps the grade
                    // for 299 in row tmpjs, while after a tie bump 301 maps the grade for 300.
                    par = new string[] { tmpjs, "" };
                    taoGaiDangCi = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinE1 - new decimal(1), _Context);
                    decimal BaoChou = new decimal(0);
                    // Pre-conversion pay is computed only once: when the stored value is null or
                    // zero and issf is false. It is then written back to emp, so later calls read
                    // it instead.
                    objGongZi = ((DataObject)emp)["93工改前工资额"];
                    if (!issf && (objGongZi == null || (decimal)objGongZi == 0))
                    {
                        BaoChou = SearchBCBZ1(strShenFen, CanJiaGongZuoSiJian, CanJiaGongZuoXueLi, zw1);
                        BaoChou = ReConfirm(CanJiaGongZuoXueLi, CanJiaGongZuoSiJian, BaoChou);
                        ((DataObject)emp)["93工改前工资额"] = BaoChou;
                    }
                    else
                        BaoChou = (decimal)objGongZi;

                    // Keeps the pay before the fixed additions. Both 地区差 and the reward
                    // reconciliation need the unadjusted amount.
                    decimal BaoChouDC = BaoChou;//增加地区差保存变量
                    // Example: stored pay 120 and GongLing 15 give 120 + 64 + 15 = 199, which
                    // JiuGao then maps to a grade in row tmpjs.
                    BaoChou += 64 + GongLing;
                    // par[1] still holds the last table-85 grade. The pay-based grade comes back
                    // as tiJiDangCi.
                    par = new string[] { tmpjs, dangci.ToString() };
                    dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);

                    tiJiDangCi = dangci;
                    // Cross-level check: find the grade the pay reaches in the candidate's row,
                    // read that grade's amount, and map the amount back into the current row. The
                    // larger current-row grade is kept.
                    if ((tmpjs1 != "") && (tmpjs != tmpjs1))
                    {
                        par[0] = tmpjs1;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        par[1] = dangci.ToString();
                        jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                        if (dangci > tiJiDangCi)
                            tiJiDangCi = dangci;
                        else
                            // 报酬金额相同，且套改到同一职务工资待遇，则向上提一个档次
                            if (!issf && (dangci == tiJiDangCi) && tmpjs == tmpjs1) tiJiDangCi++;
                    }
                    // Same cross-level check against the third candidate, keeping the higher
                    // grade.
                    if (tmpjs2 != "")
                    {
                        par[0] = tmpjs2;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        par[1] = dangci.ToString();
                        jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                        if (dangci > tiJiDangCi) tiJiDangCi = dangci;
                    }
                    // The pay-based grade wins only when strictly higher than the tenure-based
                    // one. For level codes 02, 04, 06 and 08 it also clears blnTaoGaiFanSi.
                    if (taoGaiDangCi < tiJiDangCi)
                    {
                        zhiWuDangCi = tiJiDangCi;
                        if (tmpjs == "02" || tmpjs == "04" || tmpjs == "06" || tmpjs == "08") blnTaoGaiFanSi = false;
                    }
                    else
                        zhiWuDangCi = taoGaiDangCi;

                    // Table 95 gives an education-based floor grade and the level it applies to.
                    // Region "2" raises the floor by 1 and region "3" by 2.
                    if (CanJiaGongZuoXueLi != "")
                    {//副职
                        zwdc = (int)helper.GetValue(95, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "行政职员工资档次", _Context);
                        tmpzw = (string)helper.GetValue(95, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "行政职员等级", _Context);
                        if (strDiQu == "2") zwdc = zwdc + 1;
                        if (strDiQu == "3") zwdc = zwdc + 2;
                    }
                    bRet = true;
                    // The three education checks below apply at most once. The first needs equal
                    // levels. The second switches tmpjs to tmpzw, which makes the third's "higher"
                    // test false. The first leaves tmpjs unchanged, so the third cannot pass after
                    // it.
                    if (int.Parse(tmpzw) == int.Parse(tmpjs) && zwdc > zhiWuDangCi)
                    {
                        zhiWuDangCi = zwdc;
                        blnTaoGaiFanSi = true;
                        bRet = false;
                    }
                    // When the education level code is lower, the amount at the current grade is
                    // carried into that level's row and the post code is stepped. A new level "04"
                    // sets zw1 to "07" if 硕博高定一级职务 is 1 and "08" otherwise; any other level
                    // decrements zw1, for example "09" to "08".
                    if (int.Parse(tmpzw) < int.Parse(tmpjs))
                    {
                        par = new string[] { tmpjs, zhiWuDangCi.ToString() };
                        BaoChou = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        tmpjs = tmpzw;
                        if (tmpjs == "04")
                        {
                            if ((int)((DataObject)emp)["硕博高定一级职务"] == 1) zw1 = "07"; else zw1 = "08";
                        }
                        else zw1 = (int.Parse(zw1) - 1).ToString().PadLeft(2, '0');
                        par[0] = tmpjs;

                        // The carried amount is mapped into the new row, and the result never
                        // falls below the education floor zwdc.
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        if (dangci <= zwdc)
                            zhiWuDangCi = zwdc;
                        else
                            zhiWuDangCi = dangci;
                        blnTaoGaiFanSi = true;
                        bRet = false;
                    }
                    // When the education level code is higher, its floor amount is mapped back
                    // into the current row. That grade replaces the current one only when it is
                    // higher, and it is then also kept as zwdc.
                    if (int.Parse(tmpzw) > int.Parse(tmpjs))
                    {
                        par = new string[] { tmpzw, zwdc.ToString() };

                        BaoChou = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        if (dangci > zhiWuDangCi)
                        {
                            zhiWuDangCi = dangci;
                            zwdc = dangci;
                            blnTaoGaiFanSi = true;
                            bRet = false;
                        }
                    }
                    // 地区差 is computed from the unadjusted pay, without the 64 and GongLing
                    // additions.
                    vars["地区差"] = PublicDefine.ComputeDistSubsidy(BaoChouDC, strDiQuGongZi,_Context);

                    // These four categories take 110% rounded to the nearest half unit. Example:
                    // 23 × 1.1 = 25.3, doubled 50.6, rounded 51, halved 25.5.
                    switch (strFenLei)
                    {
                        case "02": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "03": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "11": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "15": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                    }

                    //先调档，然后确定奖励档次，奖励档次的调档要考虑通过97年工改所有的补贴和100%进档的因素
                    //即先调到工改时应享受到工资档次，将工改前薪酬通过公式套改地工资通过这段时间的所有补贴返过来得到工改时的工资，再通过补贴100%算法提即得到奖励档次
                    if ((int)((DataObject)emp)["是否有奖励"] == 1)
                    {
                        // When the education checks left bRet true, it stays true only if the
                        // pay-based grade beat the tenure-based one.
                        if (bRet) bRet = (tiJiDangCi > taoGaiDangCi);//若正常提一级报酬时比套改时高，则提一级是正确的，否则是提不到一级的情况
                        if (bRet)
                        {
                            // The reward pass rebuilds the pay from the lower standard that
                            // SearchLowerBCBZ1 returns for the pre-conversion reward grade, plus
                            // the same fixed additions.
                            BaoChou = SearchLowerBCBZ1(BaoChouDC, (int)((DataObject)emp)["工改前奖励档次"]) + 64 + GongLing;
                            // The second element here is the service-year count i. The cross-level
                            // blocks below overwrite it with grades.
                            par = new string[] { tmpjs, i.ToString() };
                            dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                            intMax3 = dangci;
                            // Same cross-level comparison as the main pass, so intMax3 is the
                            // grade the pay would reach without the reward.
                            if ((tmpjs1 != "") && (tmpjs != tmpjs1))
                            {
                                par[0] = tmpjs1;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                par[1] = dangci.ToString();
                                jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                par[0] = tmpjs;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                if (dangci > intMax3) intMax3 = dangci;
                            }
                            if (tmpjs2 != "")
                            {
                                par[0] = tmpjs2;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                par[1] = dangci.ToString();
                                jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                par[0] = tmpjs;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                if (dangci > intMax3) intMax3 = dangci;
                            }
                            if (!issf)
                            {
                                // When the reward-free grade equals the current one, the reward's
                                // money difference is added to the current grade's amount and
                                // mapped back to a grade.
                                if (zhiWuDangCi == intMax3)//档次没变
                                {
                                    par[0] = tmpjs;
                                    par[1] = zhiWuDangCi.ToString();
                                    jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    // BaoChou - 64 - GongLing equals the lower standard amount, so
                                    // the added value is BaoChouDC minus that standard. Example:
                                    // 120 - 105 adds 15.
                                    jinETmp += BaoChouDC - (BaoChou - 64 - GongLing);
                                    zhiWuDangCi = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                }
                                else// 由于进档算法不同，使得奖励时档次与薪酬按报酬基准计算的档次不一至，需提一个档次
                                {
                                    // When the grades differ, the current grade moves up one step
                                    // if the amount gap between the two grades is smaller than the
                                    // reward's money difference.
                                    par[0] = tmpjs;
                                    par[1] = zhiWuDangCi.ToString();
                                    jinE1 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    par[1] = intMax3.ToString();
                                    jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    // Example: grade amounts 300 and 280 leave a gap of 20. A
                                    // reward difference of 25 moves the grade up one step; a
                                    // difference of 15 leaves it as it is.
                                    if (jinE1 - jinE2 < BaoChouDC - (BaoChou - 64 - GongLing))
                                        zhiWuDangCi++;
                                }
                                // The reward count stored is the distance between the two grades.
                                // When the current grade is not above intMax3, it is set back to
                                // intMax3.
                                if (zhiWuDangCi > intMax3)
                                {// 工改后应奖励档次,以方便按规则计算合计				
                                    ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                                }
                                else
                                {
                                    ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                                    zhiWuDangCi = intMax3;
                                }

                                // Employees with 是否享受专家高定两级待遇 set and a one-grade reward get two
                                // grades instead, and the final grade moves up once more.
                                if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                                {// 工改后应奖励档次,以方便按规则计算合计
                                    ((DataObject)emp)["工改后应奖励档次"] = 2;
                                    zhiWuDangCi++;
                                }
                            }
                            else
                            {
                                // In issf mode the stored pre-conversion reward grades are added
                                // to the reward-free grade, which then acts as a floor.
                                intMax3 += (int)((DataObject)emp)["工改前奖励档次"];
                                if (zhiWuDangCi < intMax3) zhiWuDangCi = intMax3;
                            }

                        }
                        else if (!issf)
                        {
                            // When the reward-free comparison does not apply, the reward's money
                            // difference is added at the current grade. The grade it maps to
                            // becomes the new grade whether it is higher or lower.
                            BaoChou = SearchLowerBCBZ1(BaoChouDC, (int)((DataObject)emp)["工改前奖励档次"]);
                            par = new string[] { tmpjs, zhiWuDangCi.ToString() };
                            jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                            jinETmp = jinETmp + BaoChouDC - BaoChou;
                            // par[1] holds the current grade here. JiuGao returns the grade the
                            // increased amount reaches in row tmpjs.
                            intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                            if (zhiWuDangCi > intMax3)
                            {// 工改后应奖励档次,以方便按规则计算合计				
                                ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                            }
                            else
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                            }
                            zhiWuDangCi = intMax3;
                            if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                            {
                                // 工改后应奖励档次,以方便按规则计算合计
                                ((DataObject)emp)["工改后应奖励档次"] = 2;
                                zhiWuDangCi++;
                            }
                        }
                        else
                        {
                            // In issf mode without bRet, the stored reward grades are simply added
                            // to the current grade.
                            zhiWuDangCi += (int)((DataObject)emp)["工改前奖励档次"];
                        }

                    }

                    // zw1 may have been decremented by the education check above, so the series
                    // and name codes come from the first admin record in that adjusted post.
                    if (zw1 != "")
                    {
                        // tmpjs and tmpjs1 are reused here to hold series and name codes, so
                        // 职务工资待遇 below comes from zw1.
                        if (hisextCurXZZW.Select("zw='" + zw1 + "'") > 0)
                        {
                            hisextCurXZZW.First();
                            tmpjs = (string)hisextCurXZZW["职务系列代码"];
                            tmpjs1 = (string)hisextCurXZZW["职务名称代码"];
                            // Series 02 with name code 01 or 03 gets one extra grade.
                            if (tmpjs == "02")
                                if ((tmpjs1 == "01") || (tmpjs1 == "03")) zhiWuDangCi += 1;
                            // Series 03, 06, 10 or 12 with name code 01 or 02 also gets one extra
                            // grade. The two series tests never both pass.
                            if ((tmpjs == "03") || (tmpjs == "06") || (tmpjs == "10") || (tmpjs == "12"))
                                if ((tmpjs1 == "01") || (tmpjs1 == "02")) zhiWuDangCi += 1;
                        }
                    }
                    // Route 1 reports zw1 as the 职务工资待遇, not a level code.
                    vars["职务工资档次"] = zhiWuDangCi;
                    vars["职务工资待遇"] = zw1;

                    break;
                // The professional route mirrors route 1. The current professional post and the
                // two higher codes are the candidates, and tenure can be extended over admin posts
                // whose 职员等级代码 is at most one above the professional code.
                case "2": // 专技人员套改
                    // Despite the names, hisextCurZYZW1 holds the admin history and hisextCurZYZW2
                    // the professional history.
                    ExtProperty hisextCurZYZW1 = emp.GetExtPorperty("事业行政职务历史记录");
                    ExtProperty hisextCurZYZW2 = emp.GetExtPorperty("事业专业技术职务历史记录");

                    // A professional post in force at the conversion date is required. Without one
                    // the route raises an exception.
                    if (hisextCurZYZW2.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'") == 0)
                        throw new Exception("缺少工改前事业专业技术职务历史记录");
                    hisextCurZYZW2.Last();
                    tmpsj = (DateTime)hisextCurZYZW2["日期"];
                    tmpjs = (string)hisextCurZYZW2["专业技术职务"];
                    // Outside issf mode, code "06" is computed as "05". The original value is kept
                    // in GG_old_tmp so it can be restored at the end.
                    if (!issf && tmpjs == "06") { GG_old_tmp = tmpjs; tmpjs = "05"; }

                    if (tmpjs != "")
                    {
                        // Walks back from the latest admin post while its level code is at most
                        // tmpjs + 1, moving tmpsj earlier. Example: tmpjs "02" keeps walking over
                        // admin posts of level 03 or lower.
                        if ((int.Parse(tmpjs) <= 3) && hisextCurZYZW1.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'") > 0)
                        {
                            hisextCurZYZW1.Last();

                            // 套改成二级教授（实验师）向前回溯时考虑在职务工资待遇上套改的公式 
                            while (true)
                            {
                                DateTime xzrq = (DateTime)hisextCurZYZW1["日期"];
                                string xzdj = (string)helper.GetValue(63, TimeController.CurrentDate(_Context),
                                     new string[] { (string)hisextCurZYZW1["职务工资待遇"] }, "职员等级代码", _Context);
                                if (int.Parse(tmpjs) + 1 >= int.Parse(xzdj))
                                {
                                    if (tmpsj > xzrq)
                                        tmpsj = xzrq;
                                }
                                else
                                    break;
                                if (!hisextCurZYZW1.Pre())
                                    break;
                            }
                        }
                        // Same inclusive tenure count as route 1, including the extra year for a
                        // 1993 conversion.
                        intNianXian1 = dtmDangDiGongGai.Year - tmpsj.Year + 1;
                        if (dtmDangDiGongGai.Year == 1993) intNianXian1++;

                        // The next code up, for example "03" to "04", is a candidate only for
                        // codes of 4 or lower. Without an earlier record its tenure starts at
                        // 1993-09-30.
                        if (int.Parse(tmpjs) <= 4)
                        {
                            tmpjs1 = (int.Parse(tmpjs) + 1).ToString().PadLeft(2, '0');
                            if (hisextCurZYZW2.Select("rq<'" + DateFormat.Format(tmpsj, "yyyy-MM-dd") + "' and zw='" +
                                tmpjs1 + "'") > 0)
                            {
                                hisextCurZYZW2.First();
                                tmpsj1 = (DateTime)hisextCurZYZW2["日期"];
                            }
                            else
                                tmpsj1 = new DateTime(1993, 9, 30);

                            // The second candidate may borrow admin tenure only when its own code
                            // is 3 or lower.
                            if (int.Parse(tmpjs1) <= 3 && hisextCurZYZW1.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai,
                                ("yyyy-MM-dd")) + "'") > 0)
                            {
                                hisextCurZYZW1.Last();
                                // 套改成二级教授（实验师）向前回溯时考虑在职务工资待遇上套改的公式 
                                while (true)
                                {
                                    string xzdy = (string)hisextCurZYZW1["职务工资待遇"];
                                    string xzdj = (string)helper.GetValue(63, TimeController.CurrentDate(_Context),
                                        new string[] { xzdy }, "职员等级代码", _Context);
                                    DateTime xzrq = (DateTime)hisextCurZYZW1["日期"];
                                    if (int.Parse(xzdj) <= int.Parse(tmpjs1) + 1)
                                    {
                                        if (tmpsj1 > xzrq)
                                            tmpsj1 = xzrq;
                                    }
                                    else
                                        break;
                                    if (!hisextCurZYZW1.Pre())
                                        break;
                                }
                            }
                            // Unlike route 1, this stays inside the candidate block, so
                            // intNianXian2 remains 0 when no second candidate exists.
                            intNianXian2 = dtmDangDiGongGai.Year - tmpsj1.Year + 1;
                            if (dtmDangDiGongGai.Year == 1993) intNianXian2++;
                        }
                        // The code two up is a candidate only for codes of 3 or lower. Its
                        // fallback start is 1993-09-29, and its search is bounded by tmpsj as
                        // well.
                        if (int.Parse(tmpjs) <= 3)
                        {
                            tmpjs2 = (int.Parse(tmpjs) + 2).ToString().PadLeft(2, '0');
                            if (hisextCurZYZW2.Select("rq<'" + DateFormat.Format(tmpsj, "yyyy-MM-dd") + "' and zw='" +
                                tmpjs2 + "'") > 0)
                            {
                                hisextCurZYZW2.First();
                                tmpsj2 = (DateTime)hisextCurZYZW2["日期"];
                            }
                            else
                                tmpsj2 = new DateTime(1993, 9, 29);
                            if (int.Parse(tmpjs2) <= 3 && hisextCurZYZW1.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai,
                                ("yyyy-MM-dd")) + "'") > 0)
                            {
                                hisextCurZYZW1.Last();
                                while (true)
                                {
                                    string xzdy = (string)hisextCurZYZW1["职务工资待遇"];
                                    string xzdj = (string)helper.GetValue(63, TimeController.CurrentDate(_Context),
                                         new string[] { xzdy }, "职员等级代码", _Context);
                                    DateTime xzrq = (DateTime)hisextCurZYZW1["日期"];
                                    if (int.Parse(xzdj) <= int.Parse(tmpjs2) + 1)
                                    {
                                        if (tmpsj2 > xzrq)
                                            tmpsj2 = xzrq;
                                    }
                                    else
                                        break;
                                    if (!hisextCurZYZW1.Pre())
                                        break;
                                }
                            }
                            intNianXian3 = dtmDangDiGongGai.Year - tmpsj2.Year + 1;
                            if (dtmDangDiGongGai.Year == 1993) intNianXian3++;
                        }
                    }

                    // Categories 12 and 13 use their own amount tables. Every other category uses
                    // table 23 regardless of DWLX.
                    biaoHao = 23;
                    if (strFenLei == "12")
                        biaoHao = 34;
                    if (strFenLei == "13")
                        biaoHao = 35;
                    // Table 86 gives the tenure grade for the professional route, in the same way
                    // table 85 does for admin.
                    par = new string[] { tmpjs, i.ToString(), intNianXian1.ToString() };
                    dangci = (int)helper.GetValueEx(86, TimeController.CurrentDate(_Context), par, "档次", _Context);
                    par = new string[] { tmpjs, dangci.ToString() };

                    jinE1 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                    // Route 2 keeps the strictly higher amount and has no tie bump.
                    if (tmpjs1 != "")
                    {
                        par = new string[] { tmpjs1, i.ToString(), intNianXian2.ToString() };
                        dangci = (int)helper.GetValueEx(86, TimeController.CurrentDate(_Context), par, "档次", _Context);
                        par = new string[] { tmpjs1, dangci.ToString() };
                        jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        if (jinE2 > jinE1)
                            jinE1 = jinE2;
                    }
                    if (tmpjs2 != "")
                    {
                        par = new string[] { tmpjs2, i.ToString(), intNianXian3.ToString() };
                        dangci = (int)helper.GetValueEx(86, TimeController.CurrentDate(_Context), par, "档次", _Context);
                        par = new string[] { tmpjs2, dangci.ToString() };
                        jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        if (jinE2 > jinE1) jinE1 = jinE2;
                    }

                    par = new string[] { tmpjs, "" };
                    // intMax1 is the tenure-based grade, mapped from the best amount minus 1 as in
                    // route 1.
                    intMax1 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinE1 - new decimal(1), _Context);

                    BaoChou = new decimal(0);
                    // Caches the pre-conversion pay in the same way as route 1.
                    objGongZi = ((DataObject)emp)["93工改前工资额"];
                    if (!issf && (objGongZi == null || (decimal)objGongZi == 0))
                    {
                        BaoChou = SearchBCBZ1(strShenFen, CanJiaGongZuoSiJian, CanJiaGongZuoXueLi, zw1);
                        BaoChou = ReConfirm(CanJiaGongZuoXueLi, CanJiaGongZuoSiJian, BaoChou);//特殊条件确定金额
                        // Two extra rules apply to category 02, code 02, and only to freshly
                        // computed pay. They run in order, so 23 years of tenure with 113 becomes
                        // 122 and then 131, while 25 years with 113 stops at 122.
                        if (strFenLei == "02" && tmpjs == "02")
                        {
                            if (intNianXian1 >= 23 && intNianXian1 <= 27 && BaoChou == 113) BaoChou = 122;// 处理漏判断副主任护士
                            if (intNianXian1 == 23 && BaoChou == 122) BaoChou = 131;
                        }
                        ((DataObject)emp)["93工改前工资额"] = BaoChou;
                    }
                    else
                        BaoChou = (decimal)objGongZi;

                    // The pay before the fixed additions is kept for 地区差 and the reward pass.
                    decimal BaoChouDC1 = BaoChou;//增加地区差保存变量

                    // intMax2 is the pay-based grade in the current row, then raised by the
                    // cross-level checks.
                    BaoChou += 64 + GongLing;
                    par = new string[] { tmpjs, dangci.ToString() };
                    dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                    intMax2 = dangci;
                    // tmpjs1 is always tmpjs plus one, so no equality test is needed before the
                    // cross-level check.
                    if (tmpjs1 != "")
                    {
                        par[0] = tmpjs1;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        par[1] = dangci.ToString();
                        jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                        if (dangci > intMax2)
                            intMax2 = dangci;
                    }
                    if (tmpjs2 != "")
                    {
                        par[0] = tmpjs2;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        par[1] = dangci.ToString();
                        jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                        if (dangci > intMax2) intMax2 = dangci;
                    }
                    // The higher of the tenure-based and pay-based grades is used. A tie keeps
                    // intMax1, which is the same value.
                    if (intMax1 < intMax2) zhiWuDangCi = intMax2; else zhiWuDangCi = intMax1;

                    // The same table 95 provides separate professional columns for the education
                    // floor and its level, with the same regional increments.
                    if (CanJiaGongZuoXueLi != "")
                    //副职
                    {
                        zwdc = (int)helper.GetValue(95, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "专业技术职务工资档次", _Context);
                        tmpzw = (string)helper.GetValue(95, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "专业技术职务等级", _Context);
                        if (strDiQu == "2") zwdc = zwdc + 1;
                        if (strDiQu == "3") zwdc = zwdc + 2;
                    }
                    bRet = true;
                    // The same three mutually exclusive education checks as route 1. They do not
                    // touch blnTaoGaiFanSi or zw1.
                    if ((int.Parse(tmpzw) == int.Parse(tmpjs)) && zwdc > zhiWuDangCi)
                    {
                        zhiWuDangCi = zwdc;
                        bRet = false;
                    }
                    if (int.Parse(tmpzw) < int.Parse(tmpjs))
                    {
                        par = new string[] { tmpjs, zhiWuDangCi.ToString() };
                        BaoChou = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                        tmpjs = tmpzw;
                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        // The carried amount's grade is raised to at least the education floor.
                        if (dangci < zwdc)
                            zhiWuDangCi = zwdc;
                        else
                            zhiWuDangCi = dangci;
                        bRet = false;
                    }
                    // A higher education level's floor amount is mapped back into the current row
                    // and replaces the grade only if higher.
                    if (int.Parse(tmpzw) > int.Parse(tmpjs))
                    {
                        par = new string[] { tmpzw, zwdc.ToString() };
                        BaoChou = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);

                        par[0] = tmpjs;
                        dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                        if (dangci > zhiWuDangCi)
                        {
                            zhiWuDangCi = dangci;
                            zwdc = dangci;
                            bRet = false;
                        }
                    }
                    // 地区差 uses the unadjusted pay, with the same 110% half-unit rounding for four
                    // categories.
                    vars["地区差"] = PublicDefine.ComputeDistSubsidy(BaoChouDC1, strDiQuGongZi, _Context);

                    switch (strFenLei)
                    {
                        case "02": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "03": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "11": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "15": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                    }

                    if ((int)((DataObject)emp)["是否有奖励"] == 1)
                    {
                        // Outside issf mode, bRet stays true only if the education checks left it
                        // alone and the pay-based grade beat the tenure-based one.
                        if (!issf)
                        {
                            if (bRet)
                            {
                                bRet = intMax2 > intMax1;
                            }

                        }
                        else
                        {
                            // In issf mode bRet is rebuilt. It is false when there is no second
                            // candidate and the code is above 5, or when the code exceeds tmpjs1
                            // by more than 1. Otherwise it is true only if intMax2 beats both
                            // intMax1 and zwdc.
                            bRet = false;
                            if (tmpjs1 == "")
                            {
                                if ((int.Parse(tmpjs) > 5))
                                    bRet = false;
                                else if (intMax2 > intMax1 && intMax2 > zwdc)
                                    bRet = true;
                            }
                            else
                            {
                                if ((int.Parse(tmpjs) - int.Parse(tmpjs1) > 1))
                                    bRet = false;
                                else if (intMax2 > intMax1 && intMax2 > zwdc)
                                    bRet = true;
                            }
                        }
                        if (bRet)
                        {
                            // The reward-free pay is built from the lower standard plus the fixed
                            // additions, as in route 1.
                            BaoChou = SearchLowerBCBZ1(BaoChouDC1, (int)((DataObject)emp)["工改前奖励档次"]) + 64 + GongLing;

                            par = new string[] { tmpjs, i.ToString() };
                            dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                            intMax3 = dangci;
                            // The cross-level comparison finds the grade the reward-free pay would
                            // reach.
                            if ((tmpjs1 != "") && (tmpjs != tmpjs1))
                            {
                                par[0] = tmpjs1;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                par[1] = dangci.ToString();
                                jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                par[0] = tmpjs;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                if (dangci > intMax3) intMax3 = dangci;
                            }
                            if (tmpjs2 != "")
                            {
                                par[0] = tmpjs2;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                par[1] = dangci.ToString();
                                jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                par[0] = tmpjs;
                                dangci = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                if (dangci > intMax3) intMax3 = dangci;
                            }
                            // Reconciliation is identical to route 1, using BaoChouDC1 as the
                            // unadjusted pay.
                            if (!issf)
                            {
                                if (zhiWuDangCi == intMax3)
                                {
                                    par[0] = tmpjs;
                                    par[1] = zhiWuDangCi.ToString();
                                    jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    jinETmp += BaoChouDC1 - (BaoChou - 64 - GongLing);
                                    zhiWuDangCi = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                }
                                else
                                {
                                    par[0] = tmpjs;
                                    par[1] = zhiWuDangCi.ToString();
                                    jinE1 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    par[1] = intMax3.ToString();
                                    jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    // The grade moves up one step when the gap between the two
                                    // grades' amounts is smaller than the reward's money
                                    // difference.
                                    if (jinE1 - jinE2 < BaoChouDC1 - (BaoChou - 64 - GongLing))
                                        zhiWuDangCi++;
                                }

                                // Stores the grade distance as the reward count and never leaves
                                // the grade below intMax3.
                                if (zhiWuDangCi > intMax3)
                                {// 工改后应奖励档次,以方便按规则计算合计				
                                    ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                                }
                                else
                                {
                                    ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                                    zhiWuDangCi = intMax3;
                                }
                                // The expert two-level rule turns a one-grade reward into two.
                                if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                                {// 工改后应奖励档次,以方便按规则计算合计
                                    ((DataObject)emp)["工改后应奖励档次"] = 2;
                                    zhiWuDangCi++;
                                }
                            }
                            else
                            {
                                intMax3 += (int)((DataObject)emp)["工改前奖励档次"];
                                if (zhiWuDangCi < intMax3) zhiWuDangCi = intMax3;
                            }

                        }
                        else if (!issf)
                        {
                            // Without bRet, the reward difference is added at the current grade
                            // and the resulting grade always replaces it.
                            BaoChou = SearchLowerBCBZ1(BaoChouDC1, (int)((DataObject)emp)["工改前奖励档次"]);
                            par = new string[] { tmpjs, zhiWuDangCi.ToString() };
                            jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                            jinETmp = jinETmp + BaoChouDC1 - BaoChou;
                            intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                            if (zhiWuDangCi > intMax3)
                            {// 工改后应奖励档次,以方便按规则计算合计				
                                ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                            }
                            else
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                            }
                            zhiWuDangCi = intMax3;
                            if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = 2;
                                zhiWuDangCi++;
                            }//if
                        }
                        else
                        {
                            // In issf mode without bRet, the stored reward grades are added
                            // directly.
                            zhiWuDangCi += (int)((DataObject)emp)["工改前奖励档次"];
                        }//if
                        #region
                        // The series and name adjustments run here only when the reward flag is
                        // set. The codes are read without a First or Last call, so they come from
                        // the record the cursor is on after Select.
                        if (hisextCurZYZW1.Select("rq<='1993-10-1'") > 0)
                        {
                            tmpjs1 = (string)hisextCurZYZW1["职务系列代码"];
                            tmpjs2 = (string)hisextCurZYZW1["职务名称代码"];
                            if (tmpjs1 == "02")
                                if ((tmpjs2 == "01") || (tmpjs2 == "03")) zhiWuDangCi += 1;
                            if ((tmpjs1 == "03") || (tmpjs1 == "06") || (tmpjs1 == "10") || (tmpjs1 == "12"))
                                if ((tmpjs2 == "01") || (tmpjs2 == "02")) zhiWuDangCi += 1;
                        }
                        #endregion
                    }
                    // Category 02 code 02 with 23–27 years of tenure, pay 122 and grade 2 is
                    // lifted to grade 3.
                    if (strFenLei == "02" && tmpjs == "02" && (intNianXian1 >= 23 && intNianXian1 <= 27) && BaoChouDC1 == 122 && zhiWuDangCi == 2) zhiWuDangCi = 3;// 处理漏判断副主任护士职务工资档次
                    // A "06" computed as "05" is reported as "06" again only when a numeric 学历
                    // below 3 exists.
                    if (tmpjs == "05" && GG_old_tmp == "06" && CanJiaGongZuoXueLi != "" && int.Parse(CanJiaGongZuoXueLi) < 3)tmpjs=GG_old_tmp;
                    vars["职务工资档次"] = zhiWuDangCi;
                    // Route 2 reports the level code (possibly the education-adjusted one) as the
                    // 职务工资待遇.
                    vars["职务工资待遇"] = tmpjs;
                    break;
                // Technical workers get their grade from the latest technical grade and service
                // years. It is raised by pay and, for grade "05" only, by an education floor.
                case "3": // 工人技术等级套改
                    ExtProperty hisextCurZYZW3 = emp.GetExtPorperty("事业技术等级历史记录");

                    // A technical-grade record in force at the conversion date is required.
                    if (hisextCurZYZW3.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, 
                        "yyyy-MM-dd") + "'") == 0)
                        throw new Exception("缺少工改前事业技术等级历史记录");
                    hisextCurZYZW3.Last();
                    tmpjs = (string)hisextCurZYZW3["技术等级"];
                    par = new string[] { tmpjs, i.ToString() };
                    // Table 112 maps the technical grade and service years i to the starting grade
                    // intMax1.
                    intMax1 = (int)helper.GetValueEx(112, TimeController.CurrentDate(_Context), par, "档次", _Context);

                    zhiWuDangCi = intMax1;

                    decimal BaoChouTS = new decimal(0);//特殊处理
                    objGongZi = ((DataObject)emp)["93工改前工资额"];
                    // Same pay cache as the other routes. zw1 is still its initial "10" here.
                    if (!issf && (objGongZi == null || (decimal)objGongZi == 0))
                    {
                        BaoChou = SearchBCBZ1(strShenFen, CanJiaGongZuoSiJian, CanJiaGongZuoXueLi, zw1);
                        BaoChou = ReConfirm(CanJiaGongZuoXueLi, CanJiaGongZuoSiJian, BaoChou);//特殊条件确定金额
                        ((DataObject)emp)["93工改前工资额"] = BaoChou;
                    }
                    else
                        BaoChou = (decimal)objGongZi;
                    // The unadjusted pay is kept for 地区差 and the reward pass.
                    BaoChouTS = BaoChou;//20071009特殊保存
                    BaoChou += 64 + GongLing;
                    par = new string[] { tmpjs, "" };
                    // DWLX picks between the two worker amount tables.
                    if (DWLX != 1)
                        biaoHao = 78;
                    else
                        biaoHao = 39;
                    // The pay-based grade replaces the table grade only when higher.
                    intMax2 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                    if (intMax2 > zhiWuDangCi) zhiWuDangCi = intMax2;
                    // Only grade "05" has an education floor from table 82. For other grades zwdc
                    // stays 0.
                    if (tmpjs == "05")
                    {
                        zwdc = (int)helper.GetValue(82, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "岗位工资档次", _Context);
                        tmpzw = (string)helper.GetValue(82, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "技术等级", _Context);
                        if (zhiWuDangCi < zwdc) zhiWuDangCi = zwdc;
                    }

                    // 地区差 uses the unadjusted pay, with the same 110% half-unit rounding for four
                    // categories.
                    vars["地区差"] = PublicDefine.ComputeDistSubsidy(BaoChouTS, strDiQuGongZi, _Context);

                    switch (strFenLei)
                    {
                        case "02": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "03": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "11": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "15": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                    }

                    // The following if and its two else branches all sit inside the reward check,
                    // so nothing below runs when the flag is not 1.
                    if ((int)((DataObject)emp)["是否有奖励"] == 1)
                        if ((intMax2 > intMax1) && (intMax2 > zwdc))
                        {
                            // The reward-free pay uses the lower standard plus the fixed
                            // additions. intMax3 is its grade in row tmpjs.
                            BaoChou = SearchLowerBCBZ1(BaoChouTS, (int)((DataObject)emp)["工改前奖励档次"]) + 64 + GongLing;
                            if (!issf)
                            {
                                par = new string[] { tmpjs, "" };
                                intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                // Equal grades add the reward's money difference to the current
                                // grade's amount and map it back, as in the other routes.
                                if (zhiWuDangCi == intMax3)
                                {
                                    par[1] = zhiWuDangCi.ToString();
                                    jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context) + BaoChouTS - (BaoChou - 64 - GongLing);
                                    zhiWuDangCi = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                }
                                else
                                {
                                    // When the grades differ, the grade moves up one step if the
                                    // amount gap between them is smaller than the reward
                                    // difference.
                                    par[0] = tmpjs;
                                    par[1] = zhiWuDangCi.ToString();
                                    jinE1 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    par[1] = intMax3.ToString();
                                    jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    if (jinE1 - jinE2 < BaoChouTS - (BaoChou - 64 - GongLing)) zhiWuDangCi++;
                                }
                                // Stores the grade distance as the reward count and keeps the
                                // grade at least intMax3.
                                if (zhiWuDangCi > intMax3)
                                {// 工改后应奖励档次,以方便按规则计算合计				
                                    ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                                }
                                else
                                {
                                    ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                                    zhiWuDangCi = intMax3;
                                }
                                // The expert two-level rule applies here too.
                                if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                                {// 工改后应奖励档次,以方便按规则计算合计
                                    ((DataObject)emp)["工改后应奖励档次"] = 2;
                                    zhiWuDangCi++;
                                }
                            }
                            else
                            {
                                // In issf mode the reward-free grade plus the stored reward grades
                                // becomes a floor.
                                par = new string[] { tmpjs, "" };
                                intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                intMax3 += (int)((DataObject)emp)["工改前奖励档次"];
                                if (zhiWuDangCi < intMax3) zhiWuDangCi = intMax3;
                            }
                        }
                        else if (!issf)
                        {
                            // When the pay-based grade did not beat both other grades, the reward
                            // difference is added at the current grade and the grade it reaches is
                            // always taken.
                            BaoChou = SearchLowerBCBZ1(BaoChouTS, (int)((DataObject)emp)["工改前奖励档次"]);
                            par = new string[] { tmpjs, zhiWuDangCi.ToString() };
                            jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context) + BaoChouTS - BaoChou;
                            intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                            if (zhiWuDangCi > intMax3)
                            {// 工改后应奖励档次,以方便按规则计算合计				
                                ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                            }
                            else
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                            }
                            zhiWuDangCi = intMax3;
                            if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = 2;
                                zhiWuDangCi++;
                            }//if
                        }
                        else
                        {
                            // In issf mode the stored reward grades are added directly.
                            zhiWuDangCi += (int)((DataObject)emp)["工改前奖励档次"];
                        }//if
                    vars["职务工资档次"] = zhiWuDangCi;
                    // Route 3 reports the technical grade as the 职务工资待遇.
                    vars["职务工资待遇"] = tmpjs;
                    break;
                // General workers always use row "01". The starting grade comes from table 92 and
                // service years i, and is raised by pay and by the education floor.
                case "4": // 工勤人员套改
                    // DWLX picks between the two general-worker amount tables.
                    if (DWLX != 1)
                        biaoHao = 79;
                    else
                        biaoHao = 42;
                    // Table 92 is read for row "01" and service years i.
                    intMax1 = (int)helper.GetValueEx(92, TimeController.CurrentDate(_Context), new string[] { "01", i.ToString() }, "档次", _Context);

                    zhiWuDangCi = intMax1;

                    decimal BaoChouTS1 = new decimal(0);//特殊处理
                    // Same pay cache as the other routes.
                    objGongZi = ((DataObject)emp)["93工改前工资额"];
                    if (!issf && (objGongZi == null || (decimal)objGongZi == 0))
                    {
                        BaoChou = SearchBCBZ1(strShenFen, CanJiaGongZuoSiJian, CanJiaGongZuoXueLi, zw1);
                        BaoChou = ReConfirm(CanJiaGongZuoXueLi, CanJiaGongZuoSiJian, BaoChou);//特殊条件确定金额
                        ((DataObject)emp)["93工改前工资额"] = BaoChou;
                    }
                    else
                        BaoChou = (decimal)objGongZi;

                    // The unadjusted pay is kept for 地区差 and the reward pass.
                    BaoChouTS1 = BaoChou;//20071009特殊保存

                    BaoChou += 64 + GongLing;
                    par = new string[] { "01", "" };
                    // The pay-based grade in row "01" replaces the table grade only when higher.
                    intMax2 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                    if (intMax2 > zhiWuDangCi) zhiWuDangCi = intMax2;

                    // Unlike route 3, the table 83 education floor applies to every general
                    // worker.
                    zwdc = (int)helper.GetValue(83, new DateTime(1993, 10, 1), new string[] { CanJiaGongZuoXueLi }, "岗位工资档次", _Context);
                    if (zhiWuDangCi < zwdc) zhiWuDangCi = zwdc;

                    // 地区差 uses the unadjusted pay, with the same category rounding.
                    vars["地区差"] = PublicDefine.ComputeDistSubsidy(BaoChouTS1, strDiQuGongZi, _Context);

                    switch (strFenLei)
                    {
                        case "02": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "03": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "11": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                        case "15": vars["地区差"] = Math.Round(double.Parse(vars["地区差"].ToString()) * 1.1 * 2.0, 0) / 2.0; break;
                    }

                    // As in route 3, both else branches below belong to the grade comparison
                    // inside the reward check.
                    if ((int)((DataObject)emp)["是否有奖励"] == 1)
                        if ((intMax2 > intMax1) && (intMax2 > zwdc))
                        {
                            // The reward-free pay is the lower standard plus the fixed additions,
                            // mapped in row "01".
                            BaoChou = SearchLowerBCBZ1(BaoChouTS1, (int)((DataObject)emp)["工改前奖励档次"]) + 64 + GongLing;
                            par = new string[] { "01", "" };
                            if (!issf)
                            {
                                intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                // Equal grades add the reward difference to the current grade's
                                // amount and map it back.
                                if (zhiWuDangCi == intMax3)
                                {
                                    par[1] = zhiWuDangCi.ToString();
                                    jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context) + BaoChouTS1 - (BaoChou - 64 - GongLing);
                                    zhiWuDangCi = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                                }
                                else
                                {
                                    // When the grades differ, the grade moves up one step when the
                                    // amount gap is smaller than the reward difference.
                                    par[0] = "01";
                                    par[1] = zhiWuDangCi.ToString();
                                    jinE1 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    par[1] = intMax3.ToString();
                                    jinE2 = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context);
                                    if (jinE1 - jinE2 < BaoChouTS1 - (BaoChou - 64 - GongLing))
                                        zhiWuDangCi++;
                                }
                                // Stores the grade distance as the reward count and keeps the
                                // grade at least intMax3.
                                if (zhiWuDangCi > intMax3)
                                {// 工改后应奖励档次,以方便按规则计算合计				
                                    ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                                }
                                else
                                {
                                    ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                                    zhiWuDangCi = intMax3;
                                }
                                // The expert two-level rule applies here too.
                                if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                                {// 工改后应奖励档次,以方便按规则计算合计
                                    ((DataObject)emp)["工改后应奖励档次"] = 2;
                                    zhiWuDangCi++;
                                }
                            }
                            else
                            {
                                // In issf mode the reward-free grade plus the stored reward grades
                                // acts as a floor.
                                par = new string[] { "01", "" };
                                intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", BaoChou, _Context);
                                intMax3 += (int)((DataObject)emp)["工改前奖励档次"];
                                if (zhiWuDangCi < intMax3) zhiWuDangCi = intMax3;
                            }
                        }
                        else if (!issf)
                        {
                            // Otherwise the reward difference is added at the current grade and
                            // the resulting grade always replaces it.
                            BaoChou = SearchLowerBCBZ1(BaoChouTS1, (int)((DataObject)emp)["工改前奖励档次"]);
                            par = new string[] { "01", zhiWuDangCi.ToString() };
                            jinETmp = (decimal)helper.GetValue(biaoHao, new DateTime(1993, 10, 1), par, "金额", _Context) + BaoChouTS1 - BaoChou;
                            intMax3 = (int)helper.JiuGao(biaoHao, new DateTime(1993, 10, 1), par, "金额", jinETmp, _Context);
                            if (zhiWuDangCi > intMax3)
                            {// 工改后应奖励档次,以方便按规则计算合计				
                                ((DataObject)emp)["工改后应奖励档次"] = zhiWuDangCi - intMax3;
                            }
                            else
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = intMax3 - zhiWuDangCi;
                            }
                            zhiWuDangCi = intMax3;
                            if ((int)((DataObject)emp)["是否享受专家高定两级待遇"] == 1 && (int)((DataObject)emp)["工改后应奖励档次"] == 1)
                            {
                                ((DataObject)emp)["工改后应奖励档次"] = 2;
                                zhiWuDangCi++;
                            }//if
                        }
                        else
                        {
                            // In issf mode the stored reward grades are added directly.
                            zhiWuDangCi += (int)((DataObject)emp)["工改前奖励档次"];
                        }//if
                    // Route 4 writes only the grade. 职务工资待遇 is left as it was in vars.
                    vars["职务工资档次"] = zhiWuDangCi;
                    break;

            }
        }
    }
}
