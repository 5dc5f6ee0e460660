/*
 * Builds one row of a staff-reduction report for a single employee and saves it. The constructor
 * fixes the report type and an ordered map from display labels to storage column codes.
 * BuildOneData loads the employee and department, fills a ListDictionary keyed by those labels
 * from history records filtered against the change date (bdrq) and the execution date (zxrq), then
 * passes the row to SaveToDb. Salary columns come from one of several wage-history tables, picked
 * by employee type and post, and calcGZ supplies the computed salary amounts.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using Fetch.Common;
using Salary.Common;
using Salary.Common.Enum;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.DataModi;
using Salary.Rule;
using Salary.Rule.Parameter;

namespace Special.Lanlefen.ReportDataProvider
{
    /// <summary>
    /// Report builder that turns one employee's records into a reduction-report row; it holds the
    /// employee id, change date, execution date and change reason given to the constructor.
    /// </summary>
    public class EmpDel : SpbDataBuilder
    {
        public EmpDel(Salary.Common.Context.Context context, int emp_id, DateTime bdrq, DateTime zxrq, string bdyy)
        {
            bblx = "减员信息表";
            this.context = context;
            this.emp_id = emp_id;
            this.bdrq = bdrq;
            this.zxrq = zxrq;
            this.bdyy = bdyy;

            // BuildOneData reaches these labels by position through fields.GetKey(i), so inserting
            // or reordering an entry shifts every later index used there.
            fields = new NameValueCollection();
            fields.Add("单位名称", "c00");
            fields.Add("姓名", "c01");
            fields.Add("性别", "c02");
            fields.Add("出生年月", "d00");
            fields.Add("参加工作时间", "d01");
            fields.Add("工作前工龄", "n00");
            fields.Add("中断工作年限", "n01");
            fields.Add("学历", "c03");
            fields.Add("不计入工龄的年限", "n02");
            fields.Add("职务", "c04");
            fields.Add("警衔", "c05");
            fields.Add("减员原因", "c06");
            fields.Add("年度考核情况", "c07");
            fields.Add("职务(岗位)", "c08");
            fields.Add("是否领导职务", "c09");
            fields.Add("职务工资额", "a00");
            fields.Add("级别(薪级)", "c10");
            fields.Add("档次", "c11");
            fields.Add("级别工资额", "a01");
            fields.Add("警衔津贴", "a02");
            fields.Add("地区工资补贴", "a03");
            fields.Add("执行时间", "d02");
        }

        /// <summary>
        /// Fills the row label by label, and saves it only when a salary record or new-entrant
        /// record was found; otherwise it returns without writing anything.
        /// </summary>
        internal override void BuildOneData()
        {
            ParameterHelper ph = new ParameterHelper();
            Employee em = new Employee(emp_id);
            em.SetEnv(context, new TimeScope(context));
            int etypeID = em.Etype.ID;
            em._Caller = this;

            ListDictionary ld = new ListDictionary();

            // The department is loaded separately, with its own time scope, only to supply the
            // unit name.
            int deptid = (int)em["单位ID"];
            Department dept = new Department(deptid);
            dept.SetEnv(context, new TimeScope(context));

            ld[fields.GetKey(0)] = dept["单位名称"];
            ld[fields.GetKey(1)] = em["姓名"];
            // Enum lookups like this turn a stored code into its display text; the enum ID picks
            // which code list is used.
            ld[fields.GetKey(2)] = EnumDataAccess.GetEnumByID(10, context).GetByKey((string)em["性别"]);
            ld[fields.GetKey(3)] = em["出生日期"];
            ld[fields.GetKey(4)] = em["参加工作时间"];
            ld[fields.GetKey(5)] = em["参加工作前工龄"];

            // Interrupted years: whole years from each break period, plus one year per assessment
            // record whose result code is "6".
            int zszdgz = 0;
            ExtProperty ep = em.GetExtPorperty("93以前中断工龄");
            if (ep.Select("1=1") > 0)
            {
                while (ep.Next())
                {
                    // w is the month count between the two dates as returned by DateDiff; only
                    // positive counts are added.
                    int w = Fetch.Common.PowerTools.DateDiff("m", (DateTime)ep["终止时间"], (DateTime)ep["开始时间"]);
                    // A remainder of six months or more counts as one more year: w = 30 gives 2 +
                    // 6/6 = 3, and w = 29 gives 2 + 5/6 = 2.
                    if (w > 0) { zszdgz += w / 12 + (w - w / 12 * 12) / 6; }
                }
            }
            ep = em.GetExtPorperty("考核结果历史记录");
            if (ep.Select("1=1") > 0)
            {
                while (ep.Next())
                {
                    if ((string)ep["考核结果"] == "6") { zszdgz++; }
                }
            }

            ld[fields.GetKey(6)] = zszdgz;

            // Education records before the change date are read in order: the degree shown is the
            // last one read, while excluded service years are summed over all of them.
            string xlqk = "";
            int bjrgl = 0;
            ep = em.GetExtPorperty("学历历史记录");
            if (ep.Select("rq<" + context.db.DBString(bdrq)) > 0)
            {
                while (ep.Next())
                {
                    xlqk = EnumDataAccess.GetEnumByID(5, context).GetByKey((string)ep["学历"]);
                    bjrgl += (int)ep["不计入工龄的年限"];
                }
            }
            ld[fields.GetKey(7)] = xlqk;
            ld[fields.GetKey(8)] = bjrgl;
            // Position starts blank and is overwritten later only if a salary or new-entrant
            // record is found.
            ld[fields.GetKey(9)] = "";
            ep = em.GetExtPorperty("警衔历史记录");
            // Police rank uses records on or before the change date; the last one gives both the
            // rank text and its allowance, looked up by rank code at the change date.
            if (ep.Select("rq<=" + context.db.DBString(bdrq)) > 0)
            {
                if (ep.Last())
                {
                    ld[fields.GetKey(10)] = EnumDataAccess.GetEnumByID(50, context).GetByKey((string)ep["警衔代码"]);
                    ld[fields.GetKey(19)] = ph.GetValueEx(113, bdrq, new[] { (string)ep["警衔代码"] }, "金额", context);
                }
            }
            else { ld[fields.GetKey(10)] = ""; }
            // The reduction-reason column is left blank here; bdyy is passed to SaveToDb as its
            // own argument.
            ld[fields.GetKey(11)] = "";
            string khnd2 = "";
            ep = em.GetExtPorperty("考核结果历史记录");
            // The assessment window covers the five years before the change year: for year Y it
            // reads Y-5 through Y-1.
            if (ep.Select("khnd>=" + (bdrq.Year - 5).ToString() + " and khnd<" + bdrq.Year.ToString()) > 0)
            {
                while (ep.Next())
                {
                    khnd2 += ep["考核年度"] + " " + EnumDataAccess.GetEnumByID(20, context).GetByKey((string)ep["考核结果"]) + ";";
                }
            }
            // Each entry ends in ';', so only the trailing separator is trimmed, which leaves ""
            // when there are no records.
            ld[fields.GetKey(12)] = khnd2.TrimEnd(';');

            string gw2 = (string)em["岗位"];
            string gz = "";
            string gz_gwdy = "";
            string gz_sfld = "";
            int gz_ysxj = 0;
            int gz_ysxjdc = 0;
            int gz_dddc = 0;
            int gz_fddc = 0;

            // Type 1 employees read the latest wage record before zxrq that is not a new-entrant
            // record.
            if (etypeID == 1)
            {
                ep = em.GetExtPorperty("06工资制度历史记录");
                if (ep.Select("zwdy <>'新参加' and zxrq<" + context.db.DBString(zxrq)) > 0)
                {
                    if (ep.Last())
                    {
                        gz = (string)ep["职务工资待遇"];
                        gz_gwdy = EnumDataAccess.GetEnumByID(90, context).GetByKey(gz);
                        gz_sfld = ep["是否领导"].ToString();
                        gz_ysxj = (int)ep["级别"];
                        gz_ysxjdc = (int)ep["级别工资档次"];
                        gz_dddc = (int)ep["倒档差"];
                        gz_fddc = (int)ep["浮动档次"];
                        // zxrq is the class field, so from here on it holds the record's execution
                        // date, and that date is what gets saved and compared at the end.
                        zxrq = (DateTime)ep["工资标准执行时间"];
                    }
                }
            }
            // Type 2 employees read a wage table chosen by post code "1" to "4"; these tables have
            // no leader flag or back-step tier, so those values stay "" or 0.
            if (etypeID == 2)
            {
                if (gw2 == "1")
                {
                    ep = em.GetExtPorperty("06工资制度事业管理人员工资历史记录");
                    if (ep.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                    {
                        if (ep.Last())
                        {
                            gz = (string)ep["岗位工资待遇"];
                            gz_gwdy = EnumDataAccess.GetEnumByID(18, context).GetByKey(gz);
                            gz_ysxj = (int)ep["薪级"];
                            gz_ysxjdc = 0;
                            gz_dddc = 0;
                            gz_fddc = (int)ep["浮动薪级"];
                            zxrq = (DateTime)ep["执行日期"];
                        }
                    }
                }
                if (gw2 == "2")
                {
                    ep = em.GetExtPorperty("06工资制度专业技术人员工资历史记录");
                    if (ep.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                    {
                        if (ep.Last())
                        {
                            gz = ep["岗位"].ToString();
                            gz_gwdy = EnumDataAccess.GetEnumByID(103, context).GetByKey(gz);
                            gz_ysxj = (int)ep["薪级"];
                            gz_ysxjdc = 0;
                            gz_dddc = 0;
                            gz_fddc = (int)ep["浮动薪级"];
                            zxrq = (DateTime)ep["执行日期"];
                        }
                    }
                }
                if (gw2 == "3")
                {
                    ep = em.GetExtPorperty("06工资制度技术工人工资历史记录");
                    if (ep.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                    {
                        if (ep.Last())
                        {
                            gz = ep["岗位"].ToString();
                            gz_gwdy = EnumDataAccess.GetEnumByID(86, context).GetByKey((string)ep["岗位工资待遇"]);
                            gz_ysxj = (int)ep["薪级"];
                            gz_ysxjdc = 0;
                            gz_dddc = 0;
                            gz_fddc = (int)ep["浮动薪级"];
                            zxrq = (DateTime)ep["执行日期"];
                        }
                    }
                }
                if (gw2 == "4")
                {
                    // This table has no post column, so a fixed post code and label are used.
                    ep = em.GetExtPorperty("06工资制度事业普通工人工资历史记录");
                    if (ep.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                    {
                        if (ep.Last())
                        {
                            gz = "1";
                            gz_gwdy = "普工";
                            gz_ysxj = (int)ep["薪级"];
                            gz_ysxjdc = 0;
                            gz_dddc = 0;
                            gz_fddc = (int)ep["浮动薪级"];
                            zxrq = (DateTime)ep["执行日期"];
                        }
                    }
                }
            }
            // b stays true until some salary source is found; it decides whether the row is saved.
            bool b = true;
            if (gz != "" && gz != "新参加")
            {
                b = false;
                ld[fields.GetKey(9)] = gz_gwdy;
                ld[fields.GetKey(13)] = gz_gwdy;
                ld[fields.GetKey(14)] = EnumDataAccess.GetEnumByID(24, context).GetByKey(gz_sfld.ToString());
                // calcGZ returns the salary amounts: element 0 fills the position salary and
                // element 1 the grade salary.
                decimal[] a1 = calcGZ(context, zxrq, em, etypeID, gw2, gz, gz_sfld, gz_ysxj, gz_ysxjdc, gz_dddc, gz_fddc);
                ld[fields.GetKey(15)] = a1[0];
                // A floating step is appended to the grade, for example grade 12 with float 2
                // gives "12浮2"; the tier uses the same format with "倒".
                if (gz_fddc > 0) { ld[fields.GetKey(16)] = gz_ysxj + "浮" + gz_fddc; }
                else { ld[fields.GetKey(16)] = gz_ysxj.ToString(); }
                if (gz_dddc > 0) { ld[fields.GetKey(17)] = gz_ysxjdc + "倒" + gz_dddc; }
                else { ld[fields.GetKey(17)] = gz_ysxjdc.ToString(); }
                ld[fields.GetKey(18)] = a1[1];
            }
            else if (em["进入单位原因"].ToString() == "1")
            {
                // New entrants take their salary straight from the latest stored record before
                // zxrq instead of calling calcGZ; the labels below are written even when no record
                // is found.
                if (etypeID == 1)
                {
                    ep = em.GetExtPorperty("06工资制度历史记录");
                    if (ep.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                    {
                        if (ep.Last())
                        {
                            ld[fields.GetKey(15)] = ep["职务工资"];
                            zxrq = (DateTime)ep["工资标准执行时间"];
                            b = false;
                        }
                    }
                }
                if (etypeID == 2)
                {
                    ep = em.GetExtPorperty("06工资制度试用期历史记录");
                    if (ep.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                    {
                        if (ep.Last())
                        {
                            ld[fields.GetKey(15)] = ep["试用期工资"];
                            zxrq = (DateTime)ep["执行日期"];
                            b = false;
                        }
                    }
                }
                ld[fields.GetKey(9)] = "新参加";
                ld[fields.GetKey(13)] = "新参加";
                ld[fields.GetKey(14)] = "";
                ld[fields.GetKey(16)] = "";
                ld[fields.GetKey(17)] = 0;
                ld[fields.GetKey(18)] = 0;

            }
            // With no salary source the method returns here, so no row is saved.
            if (b) { return; }
            // The regional subsidy comes from the employee only when the execution date is before
            // the fixed cutoff; otherwise it is zero.
            ld[fields.GetKey(20)] = zxrq < DateTime.Parse("2018-01-01") ? em["地区差"] : decimal.Parse("0");
            ld[fields.GetKey(21)] = zxrq;
            // The row is saved together with the employee, change date, adjusted execution date
            // and change reason.
            SaveToDb(em, bdrq, zxrq, bdyy, ld);
        }
    }
}
