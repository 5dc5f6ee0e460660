/*
 * Builds wage-change records for one employee within the partial SYRule class, working per
 * identity code "1" to "4". The record builders read the employee's history tables through
 * emp.GetExtPorperty and look up wage tables through helper. Each builder writes its results into
 * the shared vars dictionary and then calls AddGZList, so every vars entry must be set before that
 * call. Per-identity GZItem lists are trimmed, parked and merged back by ZXDate. The SJ methods
 * schedule dated event codes into per-identity SortedLists through AddSJ, and GetSJ reads those
 * entries back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using Fetch;
using Salary.DataAccess;
using Salary.DataModi;
using Salary.Employee;
using Salary.Common;
using Salary.Common.Time;
using Salary.Common.Library.StringUtility;
using Salary.Common.UserRights;
using Salary.Common.Library;
using Salary.Rule.Parameter;
using Salary.Rule;
using Fetch.Common;
using Fetch.Data;
using Salary.Common.Context;
using Salary.DataAccess.Library;
namespace Special.Lanlefen
{
    public partial class SYRule : ICommandCaller
    {
        /// <summary>
        /// Recomputes the duty wage after an education change. It takes the latest education record
        /// dated on or before dtmDate, looks up the default treatment and grade for that education
        /// at SJDate, and adds one record to list "1" whatever strShenFen is.
        /// </summary>
        private void JZXueLiBianDong(string strShenFen, DateTime dtmDate)
        {
            string strXueLi;
            ExtProperty ep = emp.GetExtPorperty("学历历史记录");

            // Select narrows the history to rows up to the date and returns the row count; Last
            // then moves to the latest of those rows. A count of zero throws, so no record is
            // added.
            if (ep.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0)
                throw new Exception("缺少" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "前学历历史记录");
            ep.Last();
            strXueLi = (string)ep["学历"];
            vars["学历"] = strXueLi;

            string strOldZhiWuGZDY, strZhiWuGZDY;
            int iOldZhiWuDangCi, iZhiWuDangCi;

            strOldZhiWuGZDY = (string)vars["职务工资待遇"];
            iOldZhiWuDangCi = (int)vars["职务工资档次"];
            strZhiWuGZDY = (string)helper.GetValue((int)ParameterId.职务学历对应职务工资及工资待遇, SJDate,
                new string[] { strXueLi }, "职务工资待遇", _Context);
            iZhiWuDangCi = (int)helper.GetValue((int)ParameterId.职务学历对应职务工资及工资待遇, SJDate,
                    new string[] { strXueLi }, "职务工资档次", _Context);

            // When the treatment stays the same, the grade only moves up to the new default grade
            // and never down.
            if (strOldZhiWuGZDY == strZhiWuGZDY && iOldZhiWuDangCi < iZhiWuDangCi)
                iOldZhiWuDangCi = iZhiWuDangCi;

            // The codes are compared as integers, so the treatment changes only when the old code
            // is numerically larger than the new one; otherwise the old treatment is kept.
            if (int.Parse(strOldZhiWuGZDY) > int.Parse(strZhiWuGZDY))
            {
                decimal decZhiWuGongZi;
                // The current wage amount under the old treatment and grade, read at dtmDate, is
                // the amount to be matched in the new treatment.
                decZhiWuGongZi = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表, dtmDate,
                      new string[] { strOldZhiWuGZDY, iOldZhiWuDangCi.ToString() }, "职务工资", _Context);

                // JiuGao returns the grade within the new treatment that fits the old amount; the
                // grade is then raised to the default grade if it came out lower.
                iOldZhiWuDangCi =
                (int)helper.JiuGao((int)ParameterId.职务工资级次待目表, dtmDate, new string[] { strZhiWuGZDY, "" }, "职务工资",
                       decZhiWuGongZi, _Context);
                if (iOldZhiWuDangCi < iZhiWuDangCi)
                    iOldZhiWuDangCi = iZhiWuDangCi;

                strOldZhiWuGZDY = strZhiWuGZDY;
            }

            vars["职务工资档次"] = iOldZhiWuDangCi;
            vars["职务工资待遇"] = strOldZhiWuGZDY;
            vars["工资变动原因"] = "12";
            // Takes effect on the first day of the following month; for example, a change on
            // 2005-03-17 gives 2005-04-01 as the effective date, while 变动日期 stays 2005-03-17.
            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
            vars["变动日期"] = dtmDate;

            AddGZList("1");
        }

        //增加第一笔工资
        private bool JZFirstRecord(string strShenFen, DateTime dtmDate)
        {
            // Only identity codes "1" and "2" get a first record, and only while GZ1List is still
            // empty; in every other case the method returns false without touching vars.
            if (strShenFen != "1" && strShenFen != "2")
                return false;
            if (GZ1List.Count > 0)
                return false;

            string strXueLi, strZhiWuGZDY, strZhiWuMC;
            int iZhiWuDangCi;

            ExtProperty ep = emp.GetExtPorperty("学历历史记录");

            if (ep.Select("rq<='" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "'") == 0)
                throw new Exception("缺少" + DateFormat.Format(dtmDate, "yyyy-MM-dd") + "前学历历史记录");

            ep.Last();
            strXueLi = (string)ep["学历"];

            // Unlike JZXueLiBianDong, the treatment and grade come straight from the education
            // default, read at dtmDate through GetValueEx.
            strZhiWuGZDY = (string)helper.GetValueEx((int)ParameterId.职务学历对应职务工资及工资待遇, dtmDate,
                 new string[] { strXueLi }, "职务工资待遇", _Context);

            iZhiWuDangCi = (int)helper.GetValueEx((int)ParameterId.职务学历对应职务工资及工资待遇, dtmDate,
                      new string[] { strXueLi }, "职务工资档次", _Context);

            // The treatment name is read with a fixed far-future date rather than dtmDate.
            strZhiWuMC = (string)helper.GetValue((int)ParameterId.工资制度常见表, new DateTime(9999, 12, 30),
                     new string[] { strZhiWuGZDY }, "待遇名称", _Context);

            vars["职务工资档次"] = iZhiWuDangCi;
            vars["职务工资待遇"] = strZhiWuGZDY;
            vars["执行日期"] = dtmDate;
            vars["变动日期"] = dtmDate;
            vars["工资变动原因"] = "02";
            vars["职务名称"] = strZhiWuMC;

            AddGZList("1");
            return true;
        }

        //参改
        private void JZTaoGai(string strShenFen)
        {
            // Builds the record effective 1993-10-01 from the employee's duty, education and
            // seniority as of dtmDangDiGongGai. It picks the best of up to three candidate amounts
            // and then maps that amount back into a grade.
            string strXueLi;

            string strGLGZDY = "";
            int GLDTS = 0, GLZDTS = 0, ZYDTS = 0;

            //取得改革前职务工资
            ExtProperty ep = emp.GetExtPorperty("事业行政职务历史记录");

            // A duty history row must exist on or before the reform date; otherwise the method
            // throws before any vars are set.
            if (ep.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'") == 0)
                throw new Exception("缺少工改前事业行政职务历史记录");
            ep.Last();

            strGLGZDY = (string)ep["职务工资待遇"];
            String strGLZGZDY = "";//当改待遇
            String strZYZGZDY = "";//比管理待遇高

            // Walks the selected rows from first to last and keeps the date of the last row whose
            // code is numerically at or below strGLGZDY. The final row is the one strGLGZDY came
            // from, so dateGLZ ends as that row's date.
            ep.First();
            DateTime dateGLZ = (DateTime)ep["日期"];
            while (true)
            {
                if (int.Parse(strGLGZDY) >= int.Parse((String)ep["职务工资待遇"]))
                {
                    dateGLZ = (DateTime)ep["日期"];
                }
                if (!ep.Next())
                    break;
            }

            // Counts years inclusively; for example, a reform year of 1993 and a row year of 1990
            // give 4.
            GLDTS = dtmDangDiGongGai.Year - dateGLZ.Year + 1;

            //开始：新增 现行政待遇不是10级时比较现行政+1级是否比专业技术高
            if (int.Parse(strGLGZDY) < 10)
            {
                // The code one step higher is padded to two digits, so "07" becomes "08". Its year
                // count comes from the first history row with that code on or before the reform
                // date, and the code is cleared if no such row exists.
                strGLZGZDY = (int.Parse(strGLGZDY) + 1).ToString().PadLeft(2, '0');
                if (ep.Select("zw='" + strGLZGZDY + "' and rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'") > 0)
                {
                    ep.First();
                    DateTime dateZYZ = (DateTime)ep["日期"];
                    if (dateZYZ <= dtmDangDiGongGai)
                        GLZDTS = dtmDangDiGongGai.Year - dateZYZ.Year + 1;
                }
                else
                    strGLZGZDY = "";
            }
            //结束：新增 现行政待遇不是10级时比较现行政+1级是否比专业技术高

            //若当前待遇不为9级则将改革当天的待遇+2级作为专业技术待遇
            if (int.Parse(strGLGZDY) < 9)
            {
                // The two-step candidate works the same way. Its Select replaces the one-step
                // selection on ep, which is no longer needed at this point.
                strZYZGZDY = (int.Parse(strGLGZDY) + 2).ToString().PadLeft(2, '0');
                if (ep.Select("zw='" + strZYZGZDY + "' and rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'") > 0)
                {
                    ep.First();
                    DateTime dateZYZ = (DateTime)ep["日期"];
                    if (dateZYZ <= dtmDangDiGongGai)
                        ZYDTS = dtmDangDiGongGai.Year - dateZYZ.Year + 1;
                }
                else
                    strZYZGZDY = "";
            }

            // Defaults to "00" when no education row exists up to the reform date. Otherwise the
            // last row visited gives the education, and every row's 不计入工龄的年限 is summed.
            strXueLi = "00";
            int GXLBJL = 0;
            ep = emp.GetExtPorperty("学历历史记录");
            ep.Select("rq<='" + DateFormat.Format(dtmDangDiGongGai, "yyyy-MM-dd") + "'");
            while (ep.Next())
            {
                strXueLi = (string)ep["学历"];
                GXLBJL += (int)ep["不计入工龄的年限"];
            }
            vars["学历"] = strXueLi;

            int DZGL = 0;

            //第一次统改工资额
            //江西省时间为1993-10-01
            DZGL = 1994 - CanJiaGongZuoSiJian.Year + 1 + GXLBJL + (int)emp["参加工作前工龄"]
                - (int)emp["93以前中断工龄"];

            string[] strparam = new string[] { strGLGZDY, DZGL.ToString(), GLDTS.ToString() };

            // The grade is chosen by treatment, seniority and years held. The amount is then read
            // at the fixed 1993-10-01 date.
            int iGLDC = (int)helper.GetValueEx((int)ParameterId.职务工资档次, TimeController.CurrentDate(_Context), strparam, "档次", _Context);

            strparam = new string[] { strGLGZDY, iGLDC.ToString() };

            decimal decGLGZ = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表,
                 new DateTime(1993, 10, 1), strparam, "职务工资", _Context);

            //若有当改
            if (strGLZGZDY != "")
            {
                strparam = new string[] { strGLZGZDY, DZGL.ToString(), GLZDTS.ToString() };

                iGLDC = (int)helper.GetValueEx((int)ParameterId.职务工资档次, TimeController.CurrentDate(_Context), strparam, "档次", _Context);

                strparam = new string[] { strGLZGZDY, iGLDC.ToString() };

                decimal decGLZGZ = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表,
                 new DateTime(1993, 10, 1), strparam, "职务工资", _Context);

                // Each candidate replaces the amount only when it is strictly higher, so decGLGZ
                // ends as the largest of up to three amounts.
                if (decGLZGZ > decGLGZ)
                    decGLGZ = decGLZGZ;
            }

            //若有专当改
            if (strZYZGZDY != "")
            {
                strparam = new string[] { strZYZGZDY, DZGL.ToString(), ZYDTS.ToString() };

                iGLDC = (int)helper.GetValueEx((int)ParameterId.职务工资档次, TimeController.CurrentDate(_Context), strparam, "档次", _Context);

                strparam = new string[] { strZYZGZDY, iGLDC.ToString() };

                decimal decZYZGZ = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表,
                 new DateTime(1993, 10, 1), strparam, "职务工资", _Context);

                if (decZYZGZ > decGLGZ)
                    decGLGZ = decZYZGZ;
            }

            // Maps the best amount less 1 back into a grade within the current treatment
            // strGLGZDY, not within the candidate treatment that produced it.
            int iJGDC = (int)helper.JiuGao((int)ParameterId.职务工资级次待目表, new DateTime(1993, 10, 1), new string[] { strGLGZDY, "" }, "职务工资",
                    decGLGZ - 1, _Context);

            decimal decBCBZ;
            decBCBZ = SearchBCBZ1(strShenFen, CanJiaGongZuoSiJian, strXueLi, strGLGZDY);

            // ReConfirm raises the reference amount to the minimum for this education and start
            // date. The result is stored on the employee before the 64 is taken off.
            decBCBZ = ReConfirm(strXueLi, CanJiaGongZuoSiJian, decBCBZ);
            emp["93工改前工资额"] = decBCBZ;

            //保留至角的高于改革前工资额
            decimal decOldGZ = decBCBZ;
            decBCBZ = decBCBZ - 64;//比基本工资小0.5元的小数值直接减去（按四级工待遇04档来减）
            //开始：差数已经保留至角分，要想倒算出基本工资，必须把0.5元小数减掉


            string strZWDY;
            int iZWDefaultDC;

            //职务工资待遇（取得第一次改工资对应的待遇）
            strZWDY = (string)helper.GetValueEx((int)ParameterId.职务学历对应职务工资及工资待遇, new DateTime(1993, 10, 1),
                  new string[] { strXueLi }, "职务工资待遇", _Context);
            //职务工资档次
            iZWDefaultDC = (int)helper.GetValueEx((int)ParameterId.职务学历对应职务工资及工资待遇,
                new DateTime(1993, 10, 1), new string[] { strXueLi }, "职务工资档次", _Context);

            // A default treatment that is numerically lower than the current one makes the
            // employee move to the default treatment. The amount at the grade found above is
            // carried over through JiuGao, and the result is not allowed below the default grade.
            if (int.Parse(strZWDY) < int.Parse(strGLGZDY))
            {
                decBCBZ = (decimal)helper.GetValue((int)ParameterId.职务工资级次待目表,
                new DateTime(1993, 10, 1), new string[] { strGLGZDY, iJGDC.ToString() }, "职务工资", _Context);

                decOldGZ = decBCBZ;//将基本工资赋值给decOldGZ

                strGLGZDY = strZWDY;

                decBCBZ = decBCBZ - 64;

                iJGDC =
                   (int)helper.JiuGao((int)ParameterId.职务工资级次待目表, new DateTime(1993, 10, 1),
                   new string[] { strGLGZDY, "" }, "职务工资",
                   decBCBZ, _Context);

                if (iJGDC < iZWDefaultDC)
                    iJGDC = iZWDefaultDC;
            }
            else if (int.Parse(strZWDY) == int.Parse(strGLGZDY) && iZWDefaultDC > iJGDC)
                iJGDC = iZWDefaultDC;

            // The area allowance uses decOldGZ, which is either the ReConfirm amount or the
            // treatment amount set in the branch above.
            vars["地区差"] = PublicDefine.ComputeDistSubsidy(decOldGZ, strDiQuGongZi, _Context);

            ExtProperty epFD;
            epFD = emp.GetExtPorperty("浮动工资历史记录");

            // The floating-wage grade comes from the latest row on or before 1993-10-01 and
            // defaults to 0 when there is none.
            if (epFD.Select("rq<='1993-10-01'") > 0)
            {
                epFD.Last();

                vars["浮动工资档次"] = (int)epFD["浮动工资档次"];
            }
            else
                vars["浮动工资档次"] = 0;

            string mc = (string)helper.GetValue((int)ParameterId.工资制度常见表, new DateTime(9999, 12, 30),
                      new string[] { strGLGZDY }, "待遇名称", _Context);
            vars["职务工资档次"] = iJGDC;
            vars["职务工资待遇"] = strGLGZDY;
            vars["执行日期"] = new DateTime(1993, 10, 1);
            vars["变动日期"] = new DateTime(1993, 10, 1);
            vars["工资变动原因"] = "01";
            vars["职务名称"] = mc;

            AddGZList("1");
        }


        //身份变动（包括从无到有）
        private void ShenFenBianDong(string ShenFen, DateTime dtmDate)
        {
            // Records an identity change on dtmDate with reason "21" in the list for the given
            // identity code.
            vars["执行日期"] = dtmDate;
            vars["变动日期"] = dtmDate;
            vars["工资变动原因"] = "21";
            AddGZList(ShenFen);
        }

        //首次插入身份
        private void FirstShenFenBianDong(string ShenFen, DateTime dtmDate)
        {
            // Entries before 1993-10-01 add nothing. Entry causes other than "3" to "7" set both
            // dates but add no record, and the cause checks exclude each other, so at most one
            // record is added.
            if (dtmDate >= new DateTime(1993, 10, 1))
            {
                vars["执行日期"] = dtmDate;
                vars["变动日期"] = dtmDate;
                if (JinRuDanWeiYuanYin == "3")
                {
                    vars["工资变动原因"] = "15";
                    AddGZList(ShenFen);
                }
                if (JinRuDanWeiYuanYin == "4" || JinRuDanWeiYuanYin == "5" || JinRuDanWeiYuanYin == "6")
                {
                    vars["工资变动原因"] = "03";
                    AddGZList(ShenFen);
                }
                if (JinRuDanWeiYuanYin == "7")
                {
                    vars["工资变动原因"] = "25";
                    AddGZList(ShenFen);
                }
            }
        }

        //删除当前时间以后的所有工资，并删除当前工资
        private void DelRecord1(string strShenFen, DateTime dtmDate)
        {
            // Keeps the leading items of the chosen list up to and including dtmDate and stops at
            // the first later item. This relies on the list being ordered by ZXDate. The field
            // then points at a new ArrayList, and the old list object is left unchanged.
            ArrayList gz = new ArrayList();
            ArrayList l = null;
            switch (strShenFen)
            {
                case "1": l = GZ1List; break;
                case "2": l = GZ2List; break;
                case "3": l = GZ3List; break;
                case "4": l = GZ4List; break;
            }
            for (int i = 0; i < l.Count; i++)
            {
                GZItem gi = (GZItem)l[i];
                if (gi.ZXDate > dtmDate)
                    break;
                gz.Add(gi);
            }

            switch (strShenFen)
            {
                case "1": GZ1List = gz; break;
                case "2": GZ2List = gz; break;
                case "3": GZ3List = gz; break;
                case "4": GZ4List = gz; break;
            }
        }
        //删除新区分时间以外的记录
        private void NewDelRecord(string strShenFen)
        {
            // Keeps each item whose ZXDate falls inside any SFData range for this identity code,
            // with both ends included. Each SFData entry is an object array holding the code, a
            // start date and an end date. If the code has no range, the list ends up empty.
            ArrayList gz = new ArrayList();
            ArrayList l = null;
            switch (strShenFen)
            {
                case "1": l = GZ1List; break;
                case "2": l = GZ2List; break;
                case "3": l = GZ3List; break;
                case "4": l = GZ4List; break;
            }
            for (int i = 0; i < l.Count; i++)
            {
                GZItem gi = (GZItem)l[i];
                for (int j = 0; j < SFData.Count; j++)
                {
                    object[] tempSFDate = (object[])SFData[j];
                    if (strShenFen == (string)tempSFDate[0]
                        && gi.ZXDate >= (DateTime)tempSFDate[1]
                        && gi.ZXDate <= (DateTime)tempSFDate[2])
                    {
                        gz.Add(l[i]);
                        break;
                    }
                }
            }

            switch (strShenFen)
            {
                case "1": GZ1List = gz; break;
                case "2": GZ2List = gz; break;
                case "3": GZ3List = gz; break;
                case "4": GZ4List = gz; break;
            }
        }

        //删除身份的第一个时间点之后的来往调配信息----用于修改第一个时间点的身份信息时
        private void DelRecord(string strShenFen, DateTime dtmDate, bool sfGaiBian)
        {
            ArrayList gz = new ArrayList();
            ArrayList l = null;
            switch (strShenFen)
            {
                case "1": l = GZ1List; break;
                case "2": l = GZ2List; break;
                case "3": l = GZ3List; break;
                case "4": l = GZ4List; break;
            }
            // Finds the last item dated on or before dtmDate and keeps it together with everything
            // after it. Example: items dated Jan, Mar and Jun with dtmDate in Apr stop at Jun
            // (index 2), so i becomes 1 and Mar and Jun are kept.
            int i = 0;
            for (; i < l.Count; i++)
            {
                GZItem gi = (GZItem)l[i];
                if (gi.ZXDate > dtmDate)
                {
                    i = i - 1;
                    break;
                }
            }
            // When no item is later than dtmDate, only the last item is kept. An empty list, or a
            // list whose first item is already later, gives i = -1 and leaves the list as it is.
            if (i == l.Count)
                i = i - 1;
            if (i >= 0 && l.Count > 0 && i < l.Count)
            {
                for (; i < l.Count; i++)
                    gz.Add(l[i]);
                switch (strShenFen)
                {
                    case "1": GZ1List = gz; break;
                    case "2": GZ2List = gz; break;
                    case "3": GZ3List = gz; break;
                    case "4": GZ4List = gz; break;
                }
            }
        }

        //将身份的记录移走（删除）
        private void RemoveRecord(string ShenFen)
        {
            // Parks the identity's records in the matching Temp list, which is cleared first, and
            // then empties the live list. Both lists are changed in place rather than replaced.
            ArrayList a = null;
            ArrayList t = null;
            switch (ShenFen)
            {
                case "1": a = GZ1List; t = GZ1ListTemp; break;
                case "2": a = GZ2List; t = GZ2ListTemp; break;
                case "3": a = GZ3List; t = GZ3ListTemp; break;
                case "4": a = GZ4List; t = GZ4ListTemp; break;
            }

            t.Clear();
            for (int i = 0; i < a.Count; i++)
                t.Add(a[i]);

            a.Clear();
        }

        //将身份的记录移回
        private void RestoreRecord(string ShenFen)
        {
            ArrayList a = null;
            ArrayList t = null;
            switch (ShenFen)
            {
                case "1": a = GZ1ListTemp; t = GZ1List; break;
                case "2": a = GZ2ListTemp; t = GZ2List; break;
                case "3": a = GZ3ListTemp; t = GZ3List; break;
                case "4": a = GZ4ListTemp; t = GZ4List; break;
            }

            // Merges each parked item back into the live list before the first item with a
            // strictly later ZXDate, so items with equal dates go after the existing ones. A live
            // list that is sorted stays sorted. The Temp list is emptied afterwards.
            for (int i = 0; i < a.Count; i++)
            {
                GZItem TempItem = (GZItem)a[i];
                bool tmp = false;
                for (int j = 0; j < t.Count; j++)
                {
                    GZItem CurItem = (GZItem)t[j];
                    if (CurItem.ZXDate > TempItem.ZXDate)
                    {
                        t.Insert(j, TempItem);
                        tmp = true;
                        break;
                    }
                }
                if (!tmp)
                    t.Add(a[i]);
            }
            a.Clear();
        }

        private decimal SearchLowerBCBZ1(decimal je, int dc)
        {
            //因为1956以前的学员要取工人16级，故多设一级
            int[] bcbz = new int[] {46, 52, 58, 64, 70, 76, 82, 89, 97, 105, 113, 122, 131, 140, 150, 160, 170, 180, 190, 205,210,230};

            // Finds the highest table entry not above je; an amount below the first entry is
            // returned unchanged.
            int j = bcbz.Length - 1;
            for (; j >= 0; j--)
                if (bcbz[j] <= je)
                    break;
            if (j < 0)
                return je;
            // Then steps down dc entries without going below the first entry. Example: je = 100
            // and dc = 2 match 97 at index 8, then step down to index 6, which gives 82.
            for (int i = 0; i < dc; i++)
                if (j > 0)
                    j--;
                else
                    break;
            return bcbz[j];
        }

        //工改前基本工资参考值
        private decimal SearchBCBZ1(string sf, DateTime dtmStartWork, string strXueLi, string strZhiWu)
        {
            decimal decBCBZ = 0;

            int iYear = dtmStartWork.Year;

            // The second key is a start-year band from "1" to "8"; the bands cover every year
            // without gaps, so for example 1975 falls in band "5".
            string[] strparam = new string[2];

            if (iYear <= 1956)
                strparam[1] = "1";
            if (iYear >= 1957 && iYear <= 1960)
                strparam[1] = "2";
            if (iYear >= 1961 && iYear <= 1966)
                strparam[1] = "3";
            if (iYear >= 1967 && iYear <= 1972)
                strparam[1] = "4";
            if (iYear >= 1973 && iYear <= 1978)
                strparam[1] = "5";
            if (iYear >= 1979 && iYear <= 1982)
                strparam[1] = "6";
            if (iYear >= 1983 && iYear <= 1988)
                strparam[1] = "7";
            if (iYear >= 1989)
                strparam[1] = "8";


            string strXZZWDJ, strZYJSZWDJ;
            if (sf == "1")
            {
                strparam[0] = strZhiWu;

                // For identity "1" with a start year up to 1988, the band drops by one when the
                // duty code equals the education's grade from table 95, is above 10, and the band
                // is above "1". For example, band "5" becomes "4".
                if (iYear <= 1988)
                {
                    strXZZWDJ = (string)helper.GetValue(95,
                 new DateTime(1993, 10, 1), new string[] { strXueLi }, "行政职员等级", _Context);
                    if (int.Parse(strXZZWDJ) == int.Parse(strZhiWu)
                     && int.Parse(strZhiWu) > 10
                     && int.Parse(strparam[1]) > 1)
                        strparam[1] = (int.Parse(strparam[1]) - 1).ToString();
                }
            }

            if (sf == "2")
            {
                strparam[0] = strZhiWu;

                if (iYear <= 1988)
                {
                    strZYJSZWDJ = (string)helper.GetValue(95,
                 new DateTime(1993, 10, 1), new string[] { strXueLi }, "专业技术职务等级", _Context);
                    if (int.Parse(strZYJSZWDJ) == int.Parse(strZhiWu)
                     && int.Parse(strZhiWu) > 10
                     && int.Parse(strparam[1]) > 1)
                        strparam[1] = (int.Parse(strparam[1]) - 1).ToString();
                }
            }

            // Identities "3" and "4" use the fixed first keys "16" and "17" instead of the duty
            // code.
            if (sf == "3")
                strparam[0] = "16";

            if (sf == "4")
                strparam[0] = "17";

            decBCBZ = (decimal)(helper.GetValue((int)ParameterId.基本工资标准表, TimeController.CurrentDate(_Context), strparam, "金额", _Context));

            return decBCBZ;
        }


        //回朔提高基本工资标准
        ////江西省1979年1月1日开始提高老职工
        ////其他省可能时间不同
        public decimal ReConfirm(string strXueLi, DateTime dtmWork, decimal curGongZi)
        {
            // Returns curGongZi raised to a floor chosen by start date and education. Start dates
            // from 1979 up to the end of 1982 give floors of 122 for "15" and 113 for "14"; start
            // dates from 1983 up to the end of 1988 give 97 for "10" to "13".
            decimal dec = 0;
            if (dtmWork >= new DateTime(1979, 1, 1) && dtmWork < new DateTime(1983, 1, 1))
            {
                if (strXueLi == "15")
                    if (curGongZi < 122)
                        dec = 122;
                    else
                        dec = curGongZi;
                if (strXueLi == "14")
                    if (curGongZi < 113)
                        dec = 113;
                    else
                        dec = curGongZi;
            }
            else if (dtmWork >= new DateTime(1983, 1, 1) && dtmWork < new DateTime(1989, 1, 1))
                if (strXueLi == "10" || strXueLi == "11" || strXueLi == "12" || strXueLi == "13")
                    if (curGongZi < 97)
                        dec = 97;
                    else
                        dec = curGongZi;

            // dec is still 0 only when no date-based rule applied, because every rule that applies
            // sets a positive value. Example: a 1980 start with education "12" has no date rule,
            // so it falls through to the general floor of 97.
            if (dec == 0)//未按参加工作时间提高的，按学历取一般标准
            switch (strXueLi)
            {
                case "15":
                    if (curGongZi < 113)
                        dec = 113;
                    else
                        dec = curGongZi;
                    break;
                case "14":
                    if (curGongZi < 105)
                        dec = 105;
                    else
                        dec = curGongZi;
                    break;
                case "13":
                case "12":
                case "11":
                    if (curGongZi < 97)
                        dec = 97;
                    else
                        dec = curGongZi;
                    break;
                case "10":
                    if (curGongZi < 82)
                        dec = 82;
                    else
                        dec = curGongZi;
                    break;
                case "09":
                    if (curGongZi < 76)
                        dec = 76;
                    else
                        dec = curGongZi;
                    break;

                default:
                    if (curGongZi < 70)
                        dec = 70;
                    else
                        dec = curGongZi;
                    break;
            }

            return dec;

        }


        //取得工龄
        private int GetZDGL(DateTime dtmDate)
        {
            ExtProperty ep = emp.GetExtPorperty("考核结果历史记录");

            // Starts from the pre-1993 interruption count and adds one for each assessment year
            // from 1993 through the year before dtmDate whose result code is "6". For dtmDate in
            // 2000, that covers 1993 to 1999.
            ep.Select("khnd>=1993 and khnd<" + dtmDate.Year);
            int glzdgl = (int)emp["93以前中断工龄"];
            while (ep.Next())
            {
                if ((string)ep["考核结果代码"] == "6")
                    glzdgl++;
            }
            return glzdgl;
        }

        private void GetSJ(SortedList sl, int index, ref DateTime rq, ref string sj)
        {
            // Splits a value written by AddSJ: the first 8 characters are the real yyyyMMdd date
            // and the next 2 are the event code. index follows the sorted key order.
            string str = (string)sl.GetByIndex(index);
            rq = DateFormat.Format(str.Substring(0, 8), "yyyyMMdd");
            sj = str.Substring(8, 2);
        }

        private void AddSJ(string sf, DateTime date, string SJCode, int px)
        {
            // The sort key uses day px in place of the real day when px is non-zero, and it
            // includes the hour. Example: SJ03 with an entry on 1995-06-20 gets key "1995060400"
            // and value "1995062003".
            if (px == 0)
                px = date.Day;
            string key = DateFormat.Format(new DateTime(date.Year, date.Month, px, date.Hour, date.Minute, date.Second), "yyyyMMddHH");
            SortedList sl = null;
            if (sf == "1") sl = GLSJ;
            if (sf == "2") sl = ZYSJ;
            if (sf == "3") sl = JGSJ;
            if (sf == "4") sl = PGSJ;
            // A second event with the same key overwrites the first, so each key keeps only its
            // last code.
            if (!sl.Contains(key))
                sl.Add(key, DateFormat.Format(date, "yyyyMMdd") + SJCode);
            else
                sl[key] = DateFormat.Format(date, "yyyyMMdd") + SJCode;
        }


        private void SJ01(string strShenFen)
        {
            // Schedules event "01" at 1993-10-01 only when ZuanZenSiJian falls before that date
            // and not before the start-work date.
            if (ZuanZenSiJian < new DateTime(1993, 10, 1) && ZuanZenSiJian >= CanJiaGongZuoSiJian)
                AddSJ(strShenFen, new DateTime(1993, 10, 1), "01", 0);
        }

        private void SJ02(string strShenFen)
        {
            if (JinRuDanWeiYuanYin == "2")
            {
                AddSJ(strShenFen, JinRuDanWeiSiJian, "02", 0);

                ExtProperty ep;


                // 取得进单位前的事业行政职务情况
                ep = emp.GetExtPorperty("事业行政职务历史记录");
                // This selection on the duty history decides which rows
                // AcceptSingleListDictionaryIfNotExist below checks and adds to.
                ep.Select("rq<'" + DateFormat.Format(JinRuDanWeiSiJian, "yyyy-MM-dd") + "'");


                ExtProperty epJD = emp.GetExtPorperty("军队转业人员职务历史记录");

                if (epJD.Select("1=1") > 0)
                    while (epJD.Next())
                    {
                        string strJGDJ = (string)epJD["军官等级"];
                        string zyjsDJ = (string)epJD["专业技术等级"];//专业技术各职务职员等级
                        string wzgbDJ = (string)epJD["文职干部等级"];//文职干部等级

                        if (strJGDJ == "") strJGDJ = "00";
                        if (zyjsDJ == "") zyjsDJ = "00";
                        if (wzgbDJ == "") wzgbDJ = "00";

                        string strZWZWDJ;
                        //军区分职务待遇比较待遇高低，取高定级
                        if (strJGDJ == "00" && zyjsDJ == "00")
                            strZWZWDJ = wzgbDJ;
                        else if (strJGDJ == "00")
                            strZWZWDJ = zyjsDJ;
                        else
                            strZWZWDJ = strJGDJ;
                        if (strZWZWDJ == "00")
                            continue;

                        string strZWDY = (string)helper.GetValue((int)ParameterId.地方职务工资及待遇对照表, JinRuDanWeiSiJian,
                               new string[] { strZWZWDJ }, "地方职务", _Context);

                        ListDictionary dr = new ListDictionary();
                        dr["日期"] = epJD["任职时间"];
                        dr["职务名称"] = "";
                        dr["职务工资待遇"] = strZWDY;
                        dr["变动原因"] = epJD["职务变动原因"];
                        ep.AcceptSingleListDictionaryIfNotExist(dr, _Context);
                    }

                JZSimulateDuty();//军转人员职务递增



                int iStartWorkYear, iMaxWorkYear, iCount;
                //进武装工龄
                iStartWorkYear = CanJiaGongZuoSiJian.Year - 1992 + 1;
                if (iStartWorkYear <= 0)
                    iStartWorkYear = 1;
                iMaxWorkYear = JinRuDanWeiSiJian.Year - 1992;

                iCount = 0;
                while (iStartWorkYear < iMaxWorkYear)
                {
                    iCount++;

                    if (iCount == 2)
                    {
                        // Events dated on or after the current date are skipped. The 12:00 hour
                        // puts key hour "12" in the key, so the event sorts after a midnight event
                        // keyed to the same day.
                        if (new DateTime(1993 + iStartWorkYear, 10, 1) < TimeController.CurrentDate(_Context))
                            AddSJ(strShenFen, new DateTime(1993 + iStartWorkYear, 10, 1, 12, 0, 0), "05", 0);
                        iCount = 0;
                    }

                    iStartWorkYear++;
                }



                // Both values work out to the year of entry into the unit, since iMaxWorkYear +
                // 1992 gives that year back.
                HGYear = iMaxWorkYear + (1992);
                YXYear = iMaxWorkYear + (1992);
            }
        }

        private void SJ03(string strShenFen)
        {
            // Entries from 1993-10-01 onward with cause "4", "5" or "6" add event "03", keyed to
            // day 4 of the entry month.
            if (JinRuDanWeiSiJian >= new DateTime(1993, 10, 1))
                if (JinRuDanWeiYuanYin == "4" || JinRuDanWeiYuanYin == "5" || JinRuDanWeiYuanYin == "6")
                    AddSJ(strShenFen, JinRuDanWeiSiJian, "03", 4);
        }

        private void SJ04(string strShenFen)
        {
            // A ZuanZenSiJian on or after 1993-10-01 adds event "04" on that date.
            if (ZuanZenSiJian >= new DateTime(1993, 10, 1))
                AddSJ(strShenFen, ZuanZenSiJian, "04", 0);
        }
    }
}
