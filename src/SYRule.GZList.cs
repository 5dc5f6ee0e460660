/*
 * Builds the pay-grade history of a public-institution employee and checks each computed wage
 * change against recorded legacy data. SimulateDuty and JZSimulateDuty adjust the employee's duty,
 * title and grade history records around the 1993-10-01 reform by back-dating the first
 * post-reform record or adding a row dated 1993-09-30. XinCanJia fills the shared vars dictionary
 * with starting values looked up from helper tables. AddGZList then turns the current vars into an
 * entry in one of four per-identity lists. When a CaYi source is present, AddGZList replaces
 * computed values with recorded ones, or logs the gap, through CaYiList.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using Salary.Common.Context;
using Salary.DataAccess;
using Salary.DataConfig;
using Salary.Rule;
using Salary.Rule.Parameter;
using Salary.Common.Time;
using Fetch.Common;


namespace Special.Lanlefen
{
    public partial class SYRule: ICommandCaller
    {
        /// <summary>
        /// Static, so every SYRule instance shares this one reference, which starts as null.
        /// </summary>
        static ParameterHelper s_helper = null;

        /// <summary>
        /// 模拟事业技术津贴之前的身份变动
        /// </summary>
        void SimulateDuty()
        {
            // The education code is the latest 学历 record dated on or before the join date. It
            // stays "00" when there is no such record.
            ExtProperty xueLi = emp.GetExtPorperty("学历历史记录");
            string strXueLi = "00";
            // The date goes into the filter as yyyy-MM-dd text, so the comparison relies on that
            // text sorting in date order.
            if (xueLi.Select("rq<='" + DateFormat.Format(CanJiaGongZuoSiJian, "yyyy-MM-dd") + "'") > 0)
            {
                xueLi.Last();
                strXueLi = (string)xueLi["学历"];
            }

            // The first record of the identity history decides which of the other histories are
            // rebuilt below. An empty history is not checked before the read.
            ExtProperty SFLS = emp.GetExtPorperty("事业身份历史记录");
            SFLS.Select("1=1");
            SFLS.First();
            string shenfen = (string)SFLS["身份"];

            // Only people who joined before the transfer date, and whose transfer came before the
            // 1993-10-01 reform, get simulated pre-reform rows. Everyone else takes the else
            // branch, which only sets change reasons.
            if (ZuanZenSiJian < new DateTime(1993, 10, 1) && ZuanZenSiJian >= CanJiaGongZuoSiJian)
            {
                // Each block below runs only for the histories that do not match the person's own
                // identity: 1 is the administrative duty history, 2 is the professional title
                // history and 3 is the technical grade history.
                if (shenfen != "1") //从行政职员等级后面开始算
                {
                    ExtProperty LS = emp.GetExtPorperty("事业行政职务历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        LS.First();
                        // This runs only when the earliest record already falls on or after the
                        // reform. A pre-reform record there would be left untouched.
                        if ((DateTime)LS["日期"] >= new DateTime(1993, 10, 1))
                        {
                            int dy = int.Parse( (string)LS["职务工资待遇"]);
                            // Below 10, a row one level higher (for example "07" gives "08") is
                            // added with date 1993-09-30 and reason "00", and the original record
                            // is marked "01". At 10 or above, the first record is simply
                            // back-dated to 1993-09-30.
                            if (dy < 10)
                            {
                                LS["变动原因"] = "01";
                                ListDictionary row = new ListDictionary();
                                row["职务工资待遇"] = (dy + 1).ToString().PadLeft(2, '0');
                                row["日期"] = new DateTime(1993, 09, 30);
                                row["变动原因"] = "00";
                                LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                            }
                            else
                                LS["日期"] = new DateTime(1993, 09, 30);
                        }
                    }
                }
                if (shenfen != "2")
                {
                    ExtProperty LS = emp.GetExtPorperty("事业专业技术职务历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        LS.First();
                        if ((DateTime)LS["日期"] >= new DateTime(1993, 10, 1))
                        {
                            int dy = int.Parse((string)LS["专业技术职务"]);
                            // A title code below 5, or exactly 5 on wage standard "02", gets a
                            // synthetic row one step higher. Any other code only has its date
                            // moved to 1993-09-30.
                            if ((dy < 5) || ((dy == 5) && ((string)LS["执行工资标准"]) == "02"))
                            {
                                LS["变动原因"] = "01";
                                ListDictionary row = new ListDictionary();
                                row["专业技术职务"] = (dy + 1).ToString().PadLeft(2, '0');
                                row["日期"] = new DateTime(1993, 09, 30);
                                row["变动原因"] = "00";
                                LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                            }
                            else
                                LS["日期"] = new DateTime(1993, 09, 30);
                        }
                    }
                }
                // The grade codes are zero-padded two-digit strings, and int.Parse fails if the
                // field is not numeric text.
                if (shenfen != "3")
                {
                    ExtProperty LS = emp.GetExtPorperty("事业技术等级历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        LS.First();
                        if ((DateTime)LS["日期"] >= new DateTime(1993, 10, 1))
                        {
                            int dy = int.Parse((string)LS["技术等级"]);
                            if (dy < 5)
                            {
                                LS["变动原因"] = "01";
                                ListDictionary row = new ListDictionary();
                                row["技术等级"] = (dy + 1).ToString().PadLeft(2, '0');
                                row["日期"] = new DateTime(1993, 09, 30);
                                row["变动原因"] = "00";
                                LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                            }
                            else
                                LS["日期"] = new DateTime(1993, 09, 30);
                        }
                    }
                }
                // For technical workers, the 1993 grade is derived from their years of service
                // instead of being stepped from the existing record.
                if (shenfen == "3")
                {
                    string dj = "";
                    // The year count includes the start year, plus any service before joining,
                    // minus any interrupted service before 1993. For example, joining in 1985 with
                    // 2 prior years and 1 interrupted year gives 1994-1985+2-1+1 = 11.
                    int njx = 1994 - ((DateTime)((DataObject)emp)["参加工作时间"]).Year +
                        (int)((DataObject)emp)["参加工作前工龄"]-
                        (int)((DataObject)emp)["93以前中断工龄"] + 1;
                    int gzsj = (int)((DataObject)emp)["工改时工种年限"];
                    // A count of 12 or less gives "05". From 13 to 14 it gives "03". At 15 or
                    // more, the trade years taken at the wage reform decide: below 15 gives "04",
                    // otherwise "03".
                    if (njx <= 12)
                        dj = "05";
                    else if (njx < 12)
                        dj = "04";
                    else if (njx < 15)
                        dj = "03";
                    else
                        if (gzsj < 15)
                            dj = "04";
                        else
                            dj = "03";
                    ExtProperty LS = emp.GetExtPorperty("事业技术等级历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        LS.First();
                        if ((DateTime)LS["日期"] >= new DateTime(1993, 10, 1))
                        {
                            int olddj = int.Parse((string)LS["技术等级"]);
                            // When the derived grade equals the existing one, only the date moves.
                            // When it differs, the existing record's reason is "02" if the derived
                            // value is smaller and "01" if it is larger, and a 1993-09-30 row with
                            // the derived grade and reason "00" is added.
                            if (int.Parse(dj) == olddj) LS["日期"] = new DateTime(1993, 09, 30);
                            if (int.Parse(dj) < olddj)
                            {
                                LS["变动原因"] = "02";
                                ListDictionary row = new ListDictionary();
                                row["技术等级"] = dj;
                                row["日期"] = new DateTime(1993, 09, 30);
                                row["变动原因"] = "00";
                                LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                            }
                            if (int.Parse(dj) > olddj)
                            {
                                LS["变动原因"] = "01";
                                ListDictionary row = new ListDictionary();
                                row["技术等级"] = dj;
                                row["日期"] = new DateTime(1993, 09, 30);
                                row["变动原因"] = "00";
                                LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                            }
                        }
                    }
                    else
                    {
                        // With no technical grade history at all, the derived grade becomes the
                        // only 1993-09-30 row.
                        ListDictionary row = new ListDictionary();
                        row["技术等级"] = dj;
                        row["日期"] = new DateTime(1993, 09, 30);
                        row["变动原因"] = "00";
                        LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                    }
                }
            }
            else
            {
                #region 原事业，不需要计提水平的人员历史记录
                // In this branch nothing is inserted or re-dated. The first record of each
                // non-matching history only gets a change reason from comparing it with the level
                // expected for the person's education.
                if (shenfen != "1") //从行政职员等级后面开始算
                {
                    ExtProperty LS = emp.GetExtPorperty("事业行政职务历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        DateTime dt = CanJiaGongZuoSiJian;
                        // The lookup date is clamped so that it never falls before the reform. For
                        // example, a 1990 join date is looked up as 1993-10-01.
                        if (dt < new DateTime(1993, 10, 1)) dt = new DateTime(1993, 10, 1);
                        string ZWDJ = (string)helper.GetValue(95, dt, new string[] { strXueLi }, "行政职员等级",_Context);
                        LS.First();
                        if ((DateTime)LS["日期"] >= new DateTime(1993, 10, 1))
                        {

                            string ZW = (string)LS["职务工资待遇"];
                            // The stored duty treatment code is first mapped to a grade code
                            // through table 63 as of the current date, so that both sides of the
                            // comparison use the same scale.
                            string COUZWDJ = (string)helper.GetValue(63, Salary.Common.Time.TimeController.CurrentDate(_Context), new string[] { ZW }, "职员等级代码",_Context);
                            if (int.Parse(ZWDJ) > int.Parse(COUZWDJ))
                                LS["变动原因"] = "01";
                            if (int.Parse(ZWDJ) < int.Parse(COUZWDJ))
                                LS["变动原因"] = "02";
                            // On a tie, treatment codes 01, 03, 05 and 07 are still marked "01".
                            // Other codes keep whatever reason they already had.
                            if (int.Parse(ZWDJ) == int.Parse(COUZWDJ))
                                if(ZW=="01"||ZW=="03"||ZW=="05"||ZW=="07")
                                LS["变动原因"] = "01";
                        }
                    }
                }
                if (shenfen != "2")
                {
                    ExtProperty LS = emp.GetExtPorperty("事业专业技术职务历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        DateTime dt = CanJiaGongZuoSiJian;
                        if (dt < new DateTime(1993, 10, 1)) dt = new DateTime(1993, 10, 1);
                        string ZYDJ = (string) helper.GetValue(95, dt, new string[] { strXueLi }, "专业技术职务等级",_Context);
                        LS.First();
                        string ZY = (string)LS["专业技术职务"];
                        // An expected title level above the recorded one gives reason "01", and a
                        // lower one gives "02". When they are equal, the reason is left unchanged.
                        if (int.Parse(ZYDJ) > int.Parse(ZY))
                            LS["变动原因"] = "01";
                        else if (int.Parse(ZYDJ) < int.Parse(ZY))
                            LS["变动原因"] = "02";
                    }
                }
                if (shenfen != "3")
                {
                    ExtProperty LS = emp.GetExtPorperty("事业技术等级历史记录");
                    if (LS.Select("1=1") > 0)
                    {
                        DateTime dt = CanJiaGongZuoSiJian;
                        if (dt < new DateTime(1993, 10, 1)) dt = new DateTime(1993, 10, 1);
                        // Technical grades come from table 82, not table 95, with the same clamped
                        // date and education key.
                        string ZYDJ = (string)helper.GetValue(82, dt, new string[] { strXueLi }, "技术等级",_Context);
                        LS.First();
                        string ZY = (string)LS["技术等级"];
                        if (int.Parse(ZYDJ) > int.Parse(ZY))
                            LS["变动原因"] = "01";
                        else if (int.Parse(ZYDJ) < int.Parse(ZY))
                            LS["变动原因"] = "02";
                    }
                }
                #endregion
            }
        }


        //当身份变化时调用
        void XinCanJia(string strShenFen, DateTime dtmDate)
        {
            // Unlike SimulateDuty, this method requires an education record dated on or before the
            // join date and throws when there is none.
            ExtProperty xueLi = emp.GetExtPorperty("学历历史记录");
            if (xueLi.Select("rq<='" + DateFormat.Format(CanJiaGongZuoSiJian, "yyyy-MM-dd") + "'") == 0)
                throw new Exception("缺少参加工作前学历历史记录");
            xueLi.Last();
            string strXueLi = (string)xueLi["学历"];

            decimal decDiQuCha = 0;
            //查地区差
            string[] stt = new string[2];
            stt[0] = strXueLi;
            // The second key for the regional difference falls back to "4" when no regional wage
            // code is set.
            if (strDiQuGongZi != null && strDiQuGongZi != "")
                stt[1] = strDiQuGongZi;
            else
                stt[1] = "4";
            
            // Identities 1 and 2 look up the regional difference by education and region in table
            // 111. Identities 3 and 4 use tables 82 and 83, keyed by education alone. Any other
            // identity leaves it at 0.
            switch (strShenFen)
            {
                case "1":
                    decDiQuCha = (decimal)helper.GetValue(111, dtmDate, stt, "地区差",_Context);
                    break;
                case "2":
                    decDiQuCha = (decimal)helper.GetValue(111, dtmDate, stt, "地区差",_Context);
                    break;
                case "3":
                    decDiQuCha = (decimal)helper.GetValue(82, dtmDate, new string[] { strXueLi }, "地区差",_Context);
                    break;
                case "4":
                    decDiQuCha = (decimal)helper.GetValue(83, dtmDate, new string[] { strXueLi }, "地区差",_Context);
                    break;
            }
            // The regional difference in vars only ever goes up, so a later identity change cannot
            // lower a value an earlier one set.
            if (vars["地区差"] == null || (decimal)vars["地区差"] < decDiQuCha)
            {
                vars["地区差"] = decDiQuCha;
                // When the change date falls after a real EndTime (one later than 1900-01-01), the
                // raised value is also kept in VarsYuanSiDiQuCa.
                if (dtmDate > EndTime && EndTime > new DateTime(1900, 1, 1))
                    VarsYuanSiDiQuCa = decDiQuCha;
            }

            // The probation wage always comes from table 95, whatever the identity.
            decimal decTest = (decimal)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "试用期工资",_Context);
            vars["试用期工资"] = decTest;

            if (strShenFen == "1")
            {
                int shuiping = -1;
                string ZWDJ = (string)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "行政职员等级",_Context);
                if (strDiQu == "1")
                {
                    shuiping = (int)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "行政职员工资档次",_Context);
                    vars["职务工资档次"] = shuiping;
                }

                // The else belongs to the inner if. So for education codes of 14 or below, "05"
                // becomes "09" and any other grade becomes "10". For example, education "12" with
                // grade "07" yields "10".
                if (int.Parse(strXueLi) <= 14)
                    if (ZWDJ == "05") ZWDJ = "09"; else ZWDJ = "10";

                vars["职务工资待遇"] = ZWDJ;
            }
            if (strShenFen == "2")
            {
                int shuiping = -1;
                string ZYDJ = (string)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "专业技术职务等级",_Context);
                if (strDiQu == "1")
                {
                    shuiping = (int)helper.GetValue(95, dtmDate, new string[] { strXueLi }, "专业技术职务工资档次",_Context);
                    vars["职务工资档次"] = shuiping;
                }
                vars["职务工资待遇"] = ZYDJ;
            }
            if (strShenFen == "3")
            {
                int shuiping = -1;
                if (strDiQu == "1")
                {
                    shuiping = (int)helper.GetValue(82, dtmDate, new string[] { strXueLi }, "岗位工资档次",_Context);
                    vars["职务工资档次"] = shuiping;
                }
                string ZYDJ = (string)helper.GetValue(82, dtmDate, new string[] { strXueLi }, "技术等级",_Context);
                vars["职务工资待遇"] = ZYDJ;
            }
            // Identity 4 gets a pay step only when strDiQu is "1". It never gets a treatment code.
            if (strShenFen == "4")
            {
                int shuiping = -1;
                if (strDiQu == "1")
                {
                    shuiping = (int)helper.GetValue(83, dtmDate, new string[] { strXueLi }, "岗位工资档次",_Context);
                    vars["职务工资档次"] = shuiping;
                }
            }
        }

        /// <summary>
        /// 校准事业身份是记录
        /// </summary>
        void JZSimulateDuty()
        {
            //处理行政记录
            if (CanJiaGongZuoSiJian < new DateTime(1993, 10, 1))
            {
                // This differs from SimulateDuty in several ways: only the administrative history
                // is handled, it runs for any join date before the reform, the original record's
                // reason is not changed and the inserted row carries reason "01".
                ExtProperty LS = emp.GetExtPorperty("事业行政职务历史记录");
                if (LS.Select("1=1") > 0)
                {
                    LS.First();
                    if ((DateTime)LS["日期"] >= new DateTime(1993, 10, 1))
                    {
                        int dy = int.Parse((string)LS["职务工资待遇"]);
                        if (dy < 10)
                        {
                            ListDictionary row = new ListDictionary();
                            row["职务工资待遇"] = (dy + 1).ToString().PadLeft(2, '0');
                            row["日期"] = new DateTime(1993, 09, 30);
                            row["变动原因"] = "01";
                            LS.AcceptSingleListDictionaryIfNotExist(row, _Context);
                        }
                        else
                            LS["日期"] = new DateTime(1993, 09, 30);
                    }
                }
            }
        }

        /// <summary>
        /// A snapshot of one wage change: dates, treatment, step, floating step, reason and duty
        /// name. The Old* fields and ShenFen are filled only when the entry is a discrepancy placed
        /// in CaYiList.
        /// </summary>
        class GZItem
        {
            public DateTime ZXDate;
            public DateTime BDDate;
            public string Zwdy;
            public string Zwmc;
            public int DanCi;
            public string Bdyy;
            public int FuDong;
            public string OldZwdy;
            public int OldDanCi;
            public int OldFuDong;
            public string ShenFen;
            /// <summary>
            /// This default describes a step or floating-step mismatch. A missing legacy record
            /// overwrites it with a message that starts with the employee's name.
            /// </summary>
            public string CaYiYY = "档次或浮动档次不对";
        }

        /// <summary>
        /// Captures the values computed before any recorded data replaces them. It does not set
        /// Zwmc, ShenFen or the Old* fields.
        /// </summary>
        void AddCaYiList(GZItem newItem)
        {
            newItem.BDDate = (DateTime)vars["变动日期"];
            newItem.ZXDate = (DateTime)vars["执行日期"];
            newItem.DanCi = (int)vars["职务工资档次"];
            newItem.Zwdy = (string)vars["职务工资待遇"];
            newItem.FuDong = (int)vars["浮动档次"];
            newItem.Bdyy = (string)vars["工资变动原因"];
        }

        public void AddGZList(string strShenFen)
        {
            // While the flag is set, no wage entries are collected.
            if (blnBegoreSFChange) return;

            ArrayList L = null;
            // Each identity has its own history list. The whole method depends on L being chosen
            // here.
            switch (strShenFen)
            {
                case "1": L = GZ1List; break;
                case "2": L = GZ2List; break;
                case "3": L = GZ3List; break;
                case "4": L = GZ4List; break;
            }

            GZItem newItem = new GZItem();
            newItem.Bdyy = (string)vars["工资变动原因"];

            // An entry needs a non-empty change reason and both dates. Otherwise nothing is
            // recorded and vars are left unchanged.
            if ( newItem.Bdyy == "" ||
                vars["变动日期"] == null ||
                vars["执行日期"] == null ||
                vars["工资变动原因"] == null)
                return;


            GZItem newCaYiItem = new GZItem();

            bool blnCaYi = false;
            bool blnCaYiWaiInsert = false;
            string strCaYiCondi = "1=2";

            bool blnNeedQuery = false;
            // Legacy data is consulted only when the execution date lies inside one of the SFData
            // periods ([identity, start, end]) for this same identity.
            for (int i = 0; i < SFData.Count; i++)
            {
                object[] sf = (object[])SFData[i];
                if ((string)sf[0] == strShenFen &&
                    (DateTime)vars["执行日期"] >= (DateTime)sf[1] && 
                    (DateTime)vars["执行日期"] <= (DateTime)sf[2])
                {
                    blnNeedQuery = true;
                    break;
                }
            }


            // Comparison also requires a CaYi source and a change date within FirstTime..EndTime.
            if (CaYi != null)
            {
                if ( blnNeedQuery &&
                    (DateTime)vars["变动日期"] >= FirstTime && 
                    (DateTime)vars["变动日期"] <= EndTime)
                {
                    // Identity 4 matches on column A4GZ105, while the others match on A{n}GZ106,
                    // all against the change date.
                    switch (strShenFen)
                    {
                        case "1":
                            strCaYiCondi = "A1GZ106='" + DateFormat.Format((DateTime)vars["变动日期"], "yyy-MM-dd") + "'";
                            break;
                        case "2":
                            strCaYiCondi = "A2GZ106='" + DateFormat.Format((DateTime)vars["变动日期"], "yyy-MM-dd") + "'";
                            break;
                        case "3":
                            strCaYiCondi = "A3GZ106='" + DateFormat.Format((DateTime)vars["变动日期"], "yyy-MM-dd") + "'";
                            break;
                        case "4":
                            strCaYiCondi = "A4GZ105='" + DateFormat.Format((DateTime)vars["变动日期"], "yyy-MM-dd") + "'";
                            break;
                    }
                    newCaYiItem.ShenFen = strShenFen;
                    // With several legacy rows on that date, the one whose reason equals the
                    // current reason is used. A single row is used whatever its reason.
                    int cycount = CaYi.Select(strCaYiCondi);
                    bool blnFind = false;
                    if (cycount > 0)
                    {
                        if (cycount > 1)
                        {
                            while (CaYi.Next())
                            {
                                if (vars["工资变动原因"].Equals(CaYi["变动原因"]))
                                {
                                    blnFind = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            blnFind = true;
                            CaYi.First();
                        }
                        if (blnFind)
                        {
                            switch (strShenFen)
                            {
                                case "1":
                                case "2":
                                case "3":
                                    // For identities 1-3, any difference in treatment, step or
                                    // floating step counts. The result is taken only if the
                                    // treatment is not the current duty, or if the legacy row
                                    // itself carries that duty.
                                    if (!vars["职务工资待遇"].Equals(CaYi["职务工资待遇"]) ||
                                            !vars["职务工资档次"].Equals(CaYi["职务工资档次"]) ||
                                            !vars["浮动档次"].Equals(CaYi["浮动工资档次"]))
                                        if (RenZhiZhiWu != (string)vars["职务工资待遇"] || (string)CaYi["职务工资待遇"] == RenZhiZhiWu)
                                        {
                                            blnCaYi = true;
                                            AddCaYiList(newCaYiItem);
                                            // The computed values, already saved in newCaYiItem,
                                            // are replaced by the legacy ones, including both
                                            // dates. The entry built below therefore follows the
                                            // old system.
                                            vars["职务工资待遇"] = CaYi["职务工资待遇"];
                                            vars["职务工资档次"] = CaYi["职务工资档次"];
                                            vars["浮动档次"] = CaYi["浮动工资档次"];

                                            vars["执行日期"] = CaYi["工资执行时间"];
                                            vars["变动日期"] = CaYi["工资变动时间"];
                                        }
                                    break;
                                case "4":
                                    // Identity 4 has no treatment code, so only the step and
                                    // floating step are compared.
                                    if (!vars["职务工资档次"].Equals(CaYi["职务工资档次"]) ||
                                        !vars["浮动档次"].Equals(CaYi["浮动工资档次"]))
                                    {
                                        blnCaYi = true;
                                        AddCaYiList(newCaYiItem);
                                        vars["职务工资档次"] = CaYi["职务工资档次"];
                                        vars["浮动档次"] = CaYi["浮动工资档次"];

                                        vars["执行日期"] = CaYi["工资执行时间"];
                                        vars["变动日期"] = CaYi["工资变动时间"];
                                    }
                                    break;
                            }
                        }
                    }
                    // When no legacy row matches, the computed entry is treated as one the old
                    // system lacks.
                    if (!blnFind)
                    {
                        blnCaYi = true;
                        blnCaYiWaiInsert = true;
                        AddCaYiList(newCaYiItem);
                    }
                }
            }

            // These values are read after any legacy override, so newItem reflects the data that
            // is finally accepted.
            newItem.BDDate = (DateTime)vars["变动日期"];
            newItem.ZXDate = (DateTime)vars["执行日期"];
            newItem.DanCi = (int)vars["职务工资档次"];
            newItem.Zwdy = (string)vars["职务工资待遇"];
            newItem.FuDong = (int)vars["浮动档次"];
            // Duty names exist only for identities 1-3, and they take part in the duplicate check
            // below.
            if (strShenFen!="4")
            newItem.Zwmc = (string)vars["职务名称"];

            // The comparison with the previous entry is skipped for the first entry, and for an
            // entry executed on the date of joining the unit.
            if (L.Count > 0 && newItem.ZXDate != JinRuDanWeiSiJian)
            {
                bool b = true;
                GZItem oldItem = (GZItem)L[L.Count - 1];
                if (oldItem.Zwdy != newItem.Zwdy) b = false;
                if (oldItem.DanCi != newItem.DanCi) b = false;
                if (oldItem.FuDong != newItem.FuDong) b = false;
                if (strShenFen != "4" && oldItem.Zwmc != newItem.Zwmc) b = false;

                // An unchanged entry is dropped unless a legacy override happened or the reason is
                // "21". A missing-legacy entry that matches the previous one is dropped before it
                // is logged.
                if (b == true)
                    if ((blnCaYi == false || blnCaYi == true && blnCaYiWaiInsert != false) &&
                        (string)vars["工资变动原因"] != "21")
                        return;

                if (b == false)
                {
                    // A changed entry with a different reason is never allowed to execute on or
                    // before the previous one. For example, a previous date of 2005-07-01 pushes
                    // the new one to 2005-07-02.
                    if (oldItem.ZXDate >= newItem.ZXDate && oldItem.Bdyy != newItem.Bdyy)
                        newItem.ZXDate = oldItem.ZXDate.AddDays(1);
                }
            }

            // A computed entry that has no legacy counterpart is logged but not added to L. vars
            // are rolled back to the last kept entry, so later changes build on the old system's
            // state.
            if (blnCaYi && blnCaYiWaiInsert != false)
            {
                newCaYiItem.CaYiYY = (string)((DataObject)emp)["姓名"] + "旧系统工资少了这条记录";
                CaYiList.Add(newCaYiItem);
                if (L.Count > 0)
                {
                    GZItem oldItem = (GZItem)L[L.Count - 1];
                    vars["变动日期"] = oldItem.BDDate;
                    vars["执行日期"] = oldItem.ZXDate;
                    vars["职务工资档次"] = oldItem.DanCi;
                    vars["职务工资待遇"] = oldItem.Zwdy;
                    vars["浮动档次"] = oldItem.FuDong;
                }
            }
            else
            {
                // For an overridden entry, the Old* fields receive the legacy values now in
                // newItem, while the main fields keep the computed ones from AddCaYiList.
                if (blnCaYi)
                {
                    newCaYiItem.OldDanCi = newItem.DanCi;
                    newCaYiItem.OldFuDong = newItem.FuDong;
                    newCaYiItem.OldZwdy = newItem.Zwdy;
                    CaYiList.Add(newCaYiItem);
                }
                L.Add(newItem);
            }
        }

        #region ICommandCaller 成员

        /// <summary>
        /// Caption reported to the command framework.
        /// </summary>
        public string CallerDescription
        {
            get { return "事业在职核定工资"; }
        }

        /// <summary>
        /// Independent style, with ID 0 and the shared execution-info element as the container.
        /// </summary>
        public ICommandCallerStyle CallerStyle
        {
            get { return ICommandCallerStyle.Independent; }
        }

        public int CallerID
        {
            get { return 0; }
        }

        public XmlElement ExeInfoContainer
        {
            get { return exeInfoContainer; }
        }

        #endregion

    }
}
