/*
 * Builds one 转正定级 (probation to permanent) report row for a single employee and passes it to
 * SaveToDb. The constructor stores the employee ID, change date bdrq, execution date zxrq and
 * reason, and builds the ordered label list. BuildOneData then addresses those labels by position
 * through fields.GetKey(i). It loads the employee, the department and many history extension
 * properties, and fills basic data, service-year counts and a dated position history. Next it
 * fills a probation block (labels 16–22) from records before bdrq or zxrq, and a post-confirmation
 * block (labels 23–30) mostly from records dated exactly zxrq. Only personnel types 1 and 2
 * produce a row; athlete sections and the 交通部 standard type 5 take their own paths, with amounts
 * coming from calcGZ or from ParameterHelper tables.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Xsl;
using Salary.DataAccess;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Common.Log;
using Salary.Common.CtrlUtil.Grid;
using Salary.Common;
using Salary.Common.Enum;
using Salary.Common.Util;
using Salary.Rule.FuncExtenders;
using Salary.Common.Node;
using Salary.Purview.Utility;
using Salary.DataConfig.Field;
using Salary.Rule.Parameter;
using Fetch.Common;
using Fetch.DatabaseAccess;
namespace Special.Lanlefen.ReportDataProvider
{
	/// <summary>
	/// 转正定级
	/// </summary>
	public class Zhuanzheng : SpbDataBuilder
	{
        /// <summary>
        /// 转正定级 
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="emp_id">人员ID</param>
        /// <param name="bdrq">变动日期</param>
        /// <param name="zxrq">执行日期</param>
        /// <param name="bdyy">变动原因</param>
		public Zhuanzheng(Context context,int emp_id, DateTime bdrq, DateTime zxrq, string bdyy)
        {
           // bblx names the report kind. Like context, emp_id, bdrq, zxrq, bdyy and fields, it is
           // not declared here, but BuildOneData reads all of them later.
           bblx = "转正定级";
			this.context=context;
			this.emp_id=emp_id;
			this.bdrq=bdrq;
			this.zxrq=zxrq;
			this.bdyy=bdyy;
			// Insertion order is the contract. BuildOneData writes reportInfo[fields.GetKey(i)],
			// and NameValueCollection.GetKey returns the i-th distinct key. So index 0 is 单位名称, 14
			// is 职务(岗位), 16 is 试用期职务(岗位), 23 is 转正后职务(岗位) and 30 is 执行时间. Inserting, removing or
			// reordering an Add shifts every later index and writes values under the wrong labels.
			// Each label is paired with a short code as its value.
			fields=new NameValueCollection();
			fields.Add("单位名称","c00");
			fields.Add("姓名","c01");
			fields.Add("性别","c02");
			fields.Add("出生年月","d00");
			fields.Add("参加工作时间","d01");
			fields.Add("学历","c03");
			// Index 6 receives the sum of 不计入工龄的年限 over the earlier education records, not a
			// single stored value.
			fields.Add("不计入工龄的年限","n00");
			fields.Add("参加工作前工龄","n01");
			// Index 8 is computed from the 93以前中断工龄 periods plus qualifying assessment records.
			fields.Add("中断工作年限","n02");
			fields.Add("岗位","c04");
			fields.Add("进入单位原因","c05");
			fields.Add("浮动工资起始时间","d02");
			fields.Add("试用期限","n03");
			fields.Add("转正时间","d03");
			fields.Add("职务(岗位)","c06");
			fields.Add("任职情况","c07");
			fields.Add("试用期职务(岗位)","c08");
			fields.Add("试用期是否领导职务","c09");
			// Indexes 16 to 22 form the probation block, filled from records in force before the
			// change or before zxrq.
			fields.Add("试用期职务工资额","a00");
			fields.Add("试用期级别(薪级)","c10");
			fields.Add("试用期档次","n04");
			fields.Add("试用期级别工资额","a01");
			fields.Add("试用期地区工资补贴","a02");
			// Indexes 23 to 30 form the post-confirmation block, filled mainly from records whose
			// execution date equals zxrq or whose bdrq equals the change date.
			fields.Add("转正后职务(岗位)","c11");
			fields.Add("转正后是否领导职务","c12");
			fields.Add("转正后职务工资额","a03");
			fields.Add("转正后级别(薪级)","c13");
			fields.Add("转正后档次","c14");
			fields.Add("转正后级别工资额","a04");		
			fields.Add("转正后地区工资补贴","a05");
            // Index 30 holds the execution date taken from the matched post-confirmation wage
            // record, not zxrq itself.
            fields.Add("执行时间","d04");
		}
		/// <summary>
		/// GWYType starts from the employee's 公务员套改类型 and may be replaced by the latest 2017
		/// duty-sequence code. It selects both the cutoff held in TaoGaiSJ and which 公务员 duty
		/// history is listed.
		/// </summary>
		int GWYType = 0;
        /// <summary>
        /// 生成一条数据，并保存
        /// </summary>
		internal override void BuildOneData()
        {
           
            // The employee is bound to the builder's context with a TimeScope built from that
            // context before any indexer read, and _Caller points back at this builder.
            Employee emp = new Employee(emp_id);
            emp.SetEnv(context, new TimeScope(context));
            emp._Caller = this;
            

            
            // etype gates everything that follows: only 1 (公务员) and 2 (事业人员) continue. gw keeps
            // the 岗位 code, which the 事业 branches may later replace from the position change
            // history.
            int etype =emp.Etype.ID;
           string gw =emp["岗位"] as string;
            // Any other personnel type returns here, so no row is built and SaveToDb is never
            // called.
            if (etype!=1 && etype!=2)
            {
                return;
            }

            // Keys are the labels from fields. Values may be strings, numbers or dates depending
            // on the source, and a later assignment to the same key replaces an earlier one, which
            // the code below relies on heavily.
            ListDictionary reportInfo=new ListDictionary ();

            // The unit name comes from a Department loaded by the employee's 单位ID and bound to the
            // same context with a fresh TimeScope.
            int dept_id = (int)emp["单位ID"];
            Department dept = new Department(dept_id);
            dept.SetEnv(context, new TimeScope(context));
            reportInfo[fields.GetKey(0)] = dept["单位名称"];
            reportInfo[fields.GetKey(1)] = emp["姓名"];
            // The stored sex key is translated to display text through enumeration 10 before it is
            // stored.
            reportInfo[fields.GetKey(2)] = EnumDataAccess.GetEnumByID(10, context).GetByKey((string)emp["性别"]);
            reportInfo[fields.GetKey(3)] = emp["出生日期"];

            reportInfo[fields.GetKey(4)] = emp["参加工作时间"];
            // SenFen, ZuanZenSiJian and CanJiaGongZuoSiJian are captured for the classification
            // test further down. The casts require the employee values to be present with these
            // types.
            SenFen = (string)emp["岗位"];

            GWYType = (int)emp["公务员套改类型"];
            ZuanZenSiJian = (DateTime)emp["转正时间"];
            CanJiaGongZuoSiJian = (DateTime)emp["参加工作时间"];
            // Types 1 and 2 take the cutoff held in TaoGaiSJ_GongAn, and types 10 to 12 take
            // TaoGaiSJ_ZhiJi. Any other value leaves TaoGaiSJ as it was.
            switch (GWYType)
            {
                case 1:
                case 2:
                    TaoGaiSJ = TaoGaiSJ_GongAn;
                    break;
                case 10:
                case 11:
                case 12:
                   TaoGaiSJ = TaoGaiSJ_ZhiJi;
                    break;
            }
            //---人员分类
            ExtProperty gwlx = emp.GetExtPorperty("2017职务序列历史记录");
            // The filter here is rq <= bdrq, unlike the strict < used for most other histories.
            // The last matching record gives the new duty sequence, and the record before it,
            // reached with Pre, gives the old one.
            if (gwlx.Select("rq<=" + context.db.DBString(bdrq)) > 0)
            {
                gwlx.Last();
                newgwlx = (string)gwlx["职务序列"];
                if (gwlx.Pre())
                {
                    oldgwlx = (string)gwlx["职务序列"];
                }                
                // gwlxflag is indexed by the parsed sequence codes. For example, with new "10" and
                // old "1", entries 10 and 1 are marked, GWYType becomes 10, and the loop below
                // turns classification on.
                gwlxflag[int.Parse (newgwlx)] = 1;
                gwlxflag[int.Parse (oldgwlx)] = 1;

                GWYType = int.Parse(newgwlx);
                
            }
            // The loop starts at index 1, so a mark at index 0 never enables classification.
            // Nothing in this method sets IsZXFenLei back to false.
            for (int i = 1; i < gwlxflag.Length; i++)
            {
                if (gwlxflag[i] > 0)
                {
                    IsZXFenLei = true;  
                    
                }
            }
            //---
            string xl = "";
            // xl and xlff both stay at their defaults when no education record precedes bdrq.
            int xlff = 0;
            ExtProperty xl_ext = emp.GetExtPorperty("学历历史记录");
            if (xl_ext.Select("rq<" + context.db.DBString(bdrq)) > 0)
            {
                // Each record before bdrq overwrites xl, so the last one visited supplies 学历
                // (decoded through enumeration 5), while 不计入工龄的年限 accumulates. For two records
                // with 1 and 2 years, xlff is 3.
                while (xl_ext.Next())
                {
                    xl = EnumDataAccess.GetEnumByID(5, context).GetByKey((string)xl_ext["学历"]);

                    xlff = xlff + (int)xl_ext["不计入工龄的年限"];
                }
            }
            reportInfo[fields.GetKey(5)] = xl;
            reportInfo[fields.GetKey(6)] = xlff;
            reportInfo[fields.GetKey(7)] = emp["参加工作前工龄"];

            int zdgl = 0;
            ExtProperty zdgl_ext = emp.GetExtPorperty("93以前中断工龄");
            // The "1=1" filter selects every interruption period regardless of date.
            if (zdgl_ext.Select("1=1") > 0)
            {
                while (zdgl_ext.Next())
                {
                    // Only positive month differences count. Each period adds whole years plus one
                    // more year when the leftover months reach 6. For example, 30 months gives 2 +
                    // 6/6 = 3 years, and 29 months gives 2 + 5/6 = 2 years.
                    int diff = PowerTools.DateDiff("m", (DateTime)zdgl_ext["终止时间"], (DateTime)zdgl_ext["开始时间"]);
                    if (diff > 0)
                    {
                        zdgl = zdgl + diff / 12 + (diff - (diff / (12)) * 12) / 6;
                    }
                }
            }
            // Every assessment record, regardless of date, whose 考核结果 equals "6" adds one more
            // year to the same interruption count.
            ExtProperty kaohe = emp.GetExtPorperty("考核结果历史记录");
            if (kaohe.Select("1=1") > 0)
            {
                while (kaohe.Next())
                {
                    if ((string)kaohe["考核结果"] == "6")
                        zdgl = zdgl + 1;
                }
            }
            reportInfo[fields.GetKey(8)] = zdgl;

            //---
            ProxyEnum glx = (ProxyEnum)EnumDataAccess.GetEnumByID(83, context);
            glx.SetProxyKey(etype.ToString(), context);
            reportInfo[fields.GetKey(9)] = glx.GetByKey(gw);
            glx = (ProxyEnum) EnumDataAccess.GetEnumByID(83, context);
            glx.SetProxyKey(etype.ToString(), context);
            reportInfo[fields.GetKey(9)] = glx.GetByKey(gw);

            // Enumeration 102, also proxied by personnel type, decodes the entry reason into index
            // 10.
            glx = (ProxyEnum)EnumDataAccess.GetEnumByID(102, context);
            glx.SetProxyKey(etype.ToString(), context);
            reportInfo[fields.GetKey(10)] = glx.GetByKey((string)emp["进入单位原因"]);
            // Only the last floating-wage record before bdrq supplies 浮动工资起始时间. Without one, index
            // 11 is never set.
            ExtProperty flgz = emp.GetExtPorperty("浮动工资历史记录");
            if (flgz.Select("rq<" + context.db.DBString(bdrq)) > 0)
            {
                if (flgz.Last())
                {
                    reportInfo[fields.GetKey(11)] = flgz["浮动工资起始时间"];
                }
            }
            reportInfo[fields.GetKey(12)] = emp["试用期限"];
            // The 转正时间 column receives bdrq itself, not the employee's stored 转正时间.
            reportInfo[fields.GetKey(13)] = bdrq;

            if (etype == 1)//公务员
            {
                // For 公务员, reading the indexer key with a trailing | yields a Field. Its EnumID is
                // then used to decode the plain 实际职务代码 value.
                Field f = (Field)emp["实际职务代码|"];
                reportInfo[fields.GetKey(14)] = EnumDataAccess.GetEnumByID(f.EnumID, context).GetByKey((string)emp["实际职务代码"]);
            }
            if (etype == 2)//事业人员
            {
                // For 事业 staff, post code "4" is shown as 普工. Other posts decode 岗位工资待遇 through
                // enumeration 104 proxied by the post code.
                if (gw == "4")
                    reportInfo[fields.GetKey(14)] = "普工";
                else
                {
                    glx = (ProxyEnum)EnumDataAccess.GetEnumByID(104, context);
                    glx.SetProxyKey(gw, context);
                    reportInfo[fields.GetKey(14)] = glx.GetByKey((string)emp["岗位工资待遇"]);
                }
            }
            string rzqk = "";
            ExtProperty zw = null;

            // zwList is keyed by appointment date, so the 任职情况 text comes out in ascending date
            // order. SortedList.Add throws if two selected records share the same date.
            SortedList zwList = new SortedList();
            if (etype == 1)//公务员
            {
                // Classification also switches on for a 公务员 with 岗位 "1" and type 1, 2, 10, 11 or
                // 12 whose 转正时间 is later than the cutoff chosen into TaoGaiSJ.
                if (SenFen == "1")
                {
                    if (GWYType == 10 || GWYType == 11
                       || GWYType == 12||GWYType==1 || GWYType==2)
                    {
                        if (ZuanZenSiJian > TaoGaiSJ)
                        {
                            IsZXFenLei = true;

                            
                        }
                    }
                }
                if (!IsZXFenLei)
                {
                    // Without classification, only the first selected record before bdrq is listed
                    // from the general duty history and from the worker technical grade history.
                    zw = emp.GetExtPorperty("职务历史记录");
                    if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                    {
                        zwList.Add(zw["任职时间"], zw["职务名称"]);
                    }
                    zw = emp.GetExtPorperty("行政技术工人技术等级历史记录");
                    if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                    {
                        zwList.Add(zw["任职时间"], zw["技术等级"]);
                    }
                }
                else
                {
                    zw = emp.GetExtPorperty("职务历史记录");

                    // With classification, GWYType picks one 2017 police or 2019 rank history.
                    // Only its first record before bdrq is listed, and other type values list
                    // nothing from these tables.
                    switch (GWYType)
                    {
                        case 1:
                            zw = emp.GetExtPorperty("2017公安执法勤务警员职务历史记录");
                            if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                            {
                                zwList.Add(zw["任职时间"], zw["职务名称"]);
                            }

                            break;

                        case 2:
                            zw = emp.GetExtPorperty("2017公安警务技术职务历史记录");
                            if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                            {
                                zwList.Add(zw["任职时间"], zw["职务名称"]);
                            }
                            break;
                        case 10:
                            zw = emp.GetExtPorperty("2019综合管理类职级历史记录");
                            if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                            {
                                zwList.Add(zw["任职时间"], zw["职务名称"]);
                            }
                            break;
                        case 11:
                            zw = emp.GetExtPorperty("2019专业技术类职级历史记录");
                            if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                            {
                                zwList.Add(zw["任职时间"], zw["职务名称"]);
                            }
                            break;
                        case 12:
                            zw = emp.GetExtPorperty("2019行政执法类职级历史记录");
                            if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                            {
                                zwList.Add(zw["任职时间"], zw["职务名称"]);
                            }
                            break;

                    }

                }
            }

            if (etype == 2)//事业人员
            {
                // 事业 staff list the first record before bdrq from each of the administrative,
                // professional technical and technical grade histories, keyed by 聘任日期.
                zw = emp.GetExtPorperty("事业行政职务历史记录");
                if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                {
                    zwList.Add(zw["聘任日期"], zw["管理岗位名称"]);
                }
                zw = emp.GetExtPorperty("事业专业技术职务历史记录");
                if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                {
                    zwList.Add(zw["聘任日期"], zw["职务名称"]);
                }
                zw = emp.GetExtPorperty("事业技术等级历史记录");
                if (zw.Select("rq<" + context.db.DBString(bdrq)) > 0 && zw.Next())
                {
                    zwList.Add(zw["聘任日期"], zw["技术等级名称"]);
                }

            }
            // Each line is the key cast to DateTime in short date form, two spaces, the title and
            // CRLF. An empty list leaves index 15 as an empty string.
            for (int i = 0; i < zwList.Count; i++)
            {
                rzqk = rzqk + ((DateTime)zwList.GetKey(i)).ToShortDateString() + "  " + (string)zwList.GetByIndex(i) + "\r\n";

            }

            reportInfo[fields.GetKey(15)] = rzqk;

            // p serves the parameter table lookups used in the athlete and 交通部 branches, all
            // evaluated at the context's current date.
            ParameterHelper p=new ParameterHelper();

            // The value held by NewXZRule is filled only while it is still zero. It becomes the
            // employee's 地区差 when zxrq is before the fixed cutoff, and 0 otherwise.
            if (NewXZRule.XinCanJiaDiQiCha == 0)
            {
                NewXZRule.XinCanJiaDiQiCha = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");

            }
            #region 新参加 特殊人员

            // The default probation regional allowance (index 22) depends on 人员类型ID, using
            // NewXZRule for type 1 and NewSYRule for type 2. The branches below may overwrite it.
            if ((int)emp["人员类型ID"] == 1)//公务员
            {
                reportInfo[fields.GetKey(22)] = NewXZRule.XinCanJiaDiQiCha;

            }
            if ((int)emp["人员类型ID"] == 2)//事业
            {
                reportInfo[fields.GetKey(22)] = NewSYRule.XinCanJiaDiQiCha;
            }
            int leixing = 0;
            // leixing takes the department's 事业标准类型 unless the section value is nonzero, in which
            // case the section value wins. Only the 交通部 test at the end reads leixing.
            int standType = (int)emp.Department["事业标准类型"];
            int deptStandType = (int)emp.Section["部门事业标准类型"];
            if (deptStandType == 0)
            {
                leixing = standType;
            }
            else
            {
                leixing = deptStandType;
            }
            // isSportsman stays false unless the athlete branch runs, and when true it skips the
            // whole general probation and post-confirmation section.
            bool isSportsman = false;
            if (etype == 2)//事业
            {
                // This test reads the section value directly. Value 8 uses the athlete wage
                // history with enumeration 127 and parameter 189. Value 9 uses the mountaineer
                // history with enumeration 129 and parameter 190.
                if (deptStandType == 8 || deptStandType == 9) // 运动员
                {
                    DateTime dt = new DateTime(1900, 1, 1);
                    string gangwei = (string)emp["岗位"];
                    if (deptStandType == 8)
                    {
                        ExtProperty sbyd = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
                        // Both regional allowance columns (22 and 29) get 地区差 when zxrq is before
                        // the fixed cutoff, and 0 otherwise.
                        reportInfo[fields.GetKey(22)] = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                        reportInfo[fields.GetKey(29)] = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                        // A record with bdrq before the change date feeds the probation block.
                        // Indexes 19 and 20 are zeroed, and index 16 finally holds 普工 after first
                        // holding the decoded grade.
                        if (sbyd.Select("bdrq<" + context.db.DBString(bdrq)) > 0 && sbyd.Last())
                        {
                            sbyd = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
                            string grade = (string)sbyd["执行比赛成绩级别"];
                            string range = (string)sbyd["执行比赛成绩名次"];
                            string dang = sbyd["基础津贴档次"].ToString();
                            reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(127, context).GetByKey(grade);
                            reportInfo[fields.GetKey(19)] = 0;
                            reportInfo[fields.GetKey(20)] = 0;
                            // The allowance tier is padded to two characters, so "3" becomes "03",
                            // to match the key format passed to parameter 188.
                            if (dang.Length == 1)
                            {
                                dang = "0" + dang;
                            }
                            // The post wage is looked up in table 189 by grade and placing,
                            // reading the 标准 column at the current date.
                            decimal gwgz = (decimal)p.GetValueEx(189, TimeController.CurrentDate(context), new string[] { grade, range }, "标准", context);
                            decimal jcgz = 0;
                            // Tier "00" skips the lookup, so jcgz stays 0.
                            if (dang != "00")
                            {
                                jcgz = (decimal)p.GetValueEx(188, TimeController.CurrentDate(context), new string[] { dang }, "标准", context);
                            }
                            DateTime zjs = (DateTime)sbyd["执行日期"];
                            string ycml = sbyd["执行比赛成绩名次"].ToString();
                            string scms = EnumDataAccess.GetEnumByID(127, context).GetByKey((string)sbyd["执行比赛成绩级别"]);
                            int newsqdc = (int)sbyd["基础津贴档次"];
                            reportInfo[fields.GetKey(16)] = "普工";  // 到岗位名称
                            reportInfo[fields.GetKey(18)] = gwgz;
                            reportInfo[fields.GetKey(21)] = jcgz;
                        }
                        // A record whose bdrq equals the change date feeds the post-confirmation
                        // block, including the execution date at index 30.
                        if (sbyd.Select("bdrq=" + context.db.DBString(bdrq)) > 0 && sbyd.Last())
                        {
                            sbyd = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
                            string grade = (string)sbyd["执行比赛成绩级别"];
                            string range = (string)sbyd["执行比赛成绩名次"];
                            string dang = sbyd["基础津贴档次"].ToString();
                            reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(127, context).GetByKey(grade);
                            // Index 26 receives the unpadded tier text because the padding below
                            // happens after this assignment.
                            reportInfo[fields.GetKey(26)] = dang;
                            reportInfo[fields.GetKey(27)] = 0;
                            if (dang.Length == 1)
                            {
                                dang = "0" + dang;
                            }
                            decimal gwgz = (decimal)p.GetValueEx(189, TimeController.CurrentDate(context), new string[] { grade, range }, "标准", context);
                            decimal jcgz = 0;
                            if (dang != "00")
                            {
                                jcgz = (decimal)p.GetValueEx(188, TimeController.CurrentDate(context), new string[] { dang }, "标准", context);
                            }
                            DateTime zjs = (DateTime)sbyd["执行日期"];
                            string ycml = sbyd["执行比赛成绩名次"].ToString();
                            string scms = EnumDataAccess.GetEnumByID(127, context).GetByKey((string)sbyd["执行比赛成绩级别"]);
                            int newsqdc = (int)sbyd["基础津贴档次"];

                            reportInfo[fields.GetKey(23)] = "普工";  // 放到岗位名称位置
                            reportInfo[fields.GetKey(25)] = gwgz;
                            reportInfo[fields.GetKey(28)] = jcgz;
                            reportInfo[fields.GetKey(30)] = sbyd["执行日期"];
                        }



                    }
                    if (deptStandType == 9)
                    {
                        ExtProperty sbyd = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
                        reportInfo[fields.GetKey(22)] = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                        reportInfo[fields.GetKey(29)] = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                        // Mountaineers follow the same two-step pattern: probation data comes from
                        // a record before bdrq and post-confirmation data from a record on bdrq,
                        // with table 190 for the post wage.
                        if (sbyd.Select("bdrq<" + context.db.DBString(bdrq)) > 0 && sbyd.Last())
                        {
                            sbyd = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
                            string grade = (string)sbyd["执行登山成绩级别"];
                            string range = (string)sbyd["执行登山成绩名次"];
                            string dang = sbyd["基础津贴档次"].ToString();
                            reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(129, context).GetByKey(grade);
                            reportInfo[fields.GetKey(19)] = 0;
                            reportInfo[fields.GetKey(20)] = 0;
                            if (dang.Length == 1)
                            {
                                dang = "0" + dang;
                            }
                            decimal gwgz = (decimal)p.GetValueEx(190, TimeController.CurrentDate(context), new string[] { grade, range }, "标准", context);
                            decimal jcgz = 0;
                            if (dang != "00")
                            {
                                jcgz = (decimal)p.GetValueEx(188, TimeController.CurrentDate(context), new string[] { dang }, "标准", context);
                            }
                            DateTime zjs = (DateTime)sbyd["执行日期"];
                            string ycml = sbyd["执行登山成绩名次"].ToString();
                            string scms = EnumDataAccess.GetEnumByID(129, context).GetByKey((string)sbyd["执行登山成绩级别"]);
                            int newsqdc = (int)sbyd["基础津贴档次"];
                            reportInfo[fields.GetKey(16)] = "普工";
                            reportInfo[fields.GetKey(18)] = gwgz;
                            reportInfo[fields.GetKey(21)] = jcgz;

                        }
                        if (sbyd.Select("bdrq=" + context.db.DBString(bdrq)) > 0 && sbyd.Last())
                        {
                            sbyd = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
                            string grade = (string)sbyd["执行登山成绩级别"];
                            string range = (string)sbyd["执行登山成绩名次"];
                            string dang = sbyd["基础津贴档次"].ToString();
                            reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(129, context).GetByKey(grade);
                            // As in the athlete case, index 26 keeps the tier as stored, before
                            // padding.
                            reportInfo[fields.GetKey(26)] = dang;
                            reportInfo[fields.GetKey(27)] = 0;
                            if (dang.Length == 1)
                            {
                                dang = "0" + dang;
                            }
                            decimal gwgz = (decimal)p.GetValueEx(190, TimeController.CurrentDate(context), new string[] { grade, range }, "标准", context);
                            decimal jcgz = 0;
                            if (dang != "00")
                            {
                                jcgz = (decimal)p.GetValueEx(188, TimeController.CurrentDate(context), new string[] { dang }, "标准", context);
                            }
                            DateTime zjs = (DateTime)sbyd["执行日期"];
                            string ycml = sbyd["执行登山成绩名次"].ToString();
                            string scms = EnumDataAccess.GetEnumByID(129, context).GetByKey((string)sbyd["执行登山成绩级别"]);
                            int newsqdc = (int)sbyd["基础津贴档次"];

                            reportInfo[fields.GetKey(23)] = "普工";
                            reportInfo[fields.GetKey(25)] = gwgz;
                            reportInfo[fields.GetKey(28)] = jcgz;
                            reportInfo[fields.GetKey(30)] = sbyd["执行日期"];
                        }
                    }
                    // Set for both section values 8 and 9, so the general path below is skipped
                    // for these employees.
                    isSportsman = true;
                }
            }
            if (!isSportsman)
            {
                // Entry reason "1" takes the 新参加 path: index 16 is fixed text, and 17 and 19–21
                // get blank or zero defaults that a matching wage record may replace.
                if (((string)emp["进入单位原因"]).ToString() == "1")
                {
                    reportInfo[fields.GetKey(16)] = "新参加";
                    reportInfo[fields.GetKey(17)] = "";
                    reportInfo[fields.GetKey(19)] = "";
                    reportInfo[fields.GetKey(20)] = 0;
                    reportInfo[fields.GetKey(21)] = 0;
                    if (etype == 1)
                    {
                        ExtProperty xc = emp.GetExtPorperty("06工资制度历史记录");
                        // The latest 06 wage record with zxrq strictly before this zxrq supplies
                        // the probation amounts directly, without calcGZ.
                        if (xc.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                        {
                            if (xc.Last())
                            {
                                reportInfo[fields.GetKey(18)] = xc["职务工资"];
                                reportInfo[fields.GetKey(17)] = "否";
                                reportInfo[fields.GetKey(19)] = xc["级别"];
                                reportInfo[fields.GetKey(20)] = xc["级别工资档次"];
                                reportInfo[fields.GetKey(21)] = xc["级别工资"];
                                // Here the regional allowance compares the record's own 工资标准执行时间
                                // with the fixed cutoff, not zxrq.
                                reportInfo[fields.GetKey(22)] = (((DateTime)xc["工资标准执行时间"]) < DateTime.Parse("2018-01-01")) ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                            }
                        }
                    }
                    if (etype == 2)
                    {
                        // 事业 newcomers only get 试用期工资 at index 18, from the latest probation wage
                        // record before zxrq.
                        ExtProperty gz = emp.GetExtPorperty("06工资制度试用期历史记录");
                        if (gz.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                        {
                            if (gz.Last())
                            {
                                reportInfo[fields.GetKey(18)] = gz["试用期工资"];
                            }
                        }
                    }

                }
                else
                {
                    if (etype == 1)
                    {
                        // A 公务员 whose entry reason and change date pass these fixed cutoffs uses
                        // the 06 wage history. Otherwise the last 06工改前工资信息 record is used.
                        if ((((string)emp["进入单位原因"]).ToString() == "1" && bdrq >= new DateTime(2006, 8, 1) )
                             || (((string)emp["进入单位原因"]).ToString() == "2" && bdrq > new DateTime(2006, 7, 1)))
                        {
                            ExtProperty gz = emp.GetExtPorperty("06工资制度历史记录");

                            if (gz.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                            {
                                if (gz.Last())
                                {
                                    // Duty treatment is decoded through enumeration 90 and the
                                    // leader flag through enumeration 24.
                                    reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(90, context).GetByKey((string)gz["职务工资待遇"]);
                                    reportInfo[fields.GetKey(17)] = EnumDataAccess.GetEnumByID(24, context).GetByKey(gz["是否领导"].ToString());
                                    reportInfo[fields.GetKey(18)] = 0;
                                    // A nonzero floating tier is appended to the level, so level
                                    // 14 with floating tier 1 shows as "14浮1". Likewise a nonzero
                                    // 倒档差 turns tier 5 with 2 into "5倒2".
                                    if ((int)gz["浮动档次"] == 0)
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["级别"];
                                    }
                                    else
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["级别"] + "浮" + gz["浮动档次"];
                                    }
                                    if ((int)gz["倒档差"] == 0)
                                    {
                                        reportInfo[fields.GetKey(20)] = gz["级别工资档次"];

                                    }
                                    else
                                    {
                                        reportInfo[fields.GetKey(20)] = gz["级别工资档次"] + "倒" + gz["倒档差"];
                                    }
                                    reportInfo[fields.GetKey(21)] = 0;
                                    decimal[] gzes;
                                    // The amounts are priced at an earlier month. For 岗位 "1" the
                                    // date is the first day of the month containing the day before
                                    // bdrq, so a bdrq on the 1st lands in the previous month.
                                    // Other posts use the first day of the month before bdrq.
                                    if (gw == "1")
                                    {
                                        gzes = calcGZ(context, PowerTools.FirstDayOfMonth(PowerTools.DateAdd("d", -1, bdrq)), emp, etype, gw, (string)gz["职务工资待遇"], gz["是否领导"].ToString(), (int)gz["级别"], (int)gz["级别工资档次"], (int)gz["倒档差"], (int)gz["浮动档次"]);
                                    }
                                    else
                                    {
                                        gzes = calcGZ(context, PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", -1, bdrq)), emp, etype, gw, (string)gz["职务工资待遇"], "0", (int)gz["级别"], (int)gz["级别工资档次"], (int)gz["倒档差"], (int)gz["浮动档次"]);
                                    }
                                    // calcGZ returns two amounts: element 0 becomes the duty wage
                                    // (index 18) and element 1 the level wage (index 21).
                                    reportInfo[fields.GetKey(18)] = gzes[0];
                                    reportInfo[fields.GetKey(21)] = gzes[1];
                                    reportInfo[fields.GetKey(22)] = (((DateTime)gz["工资标准执行时间"]) < DateTime.Parse("2018-01-01")) ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                                }
                            }
                        }
                        else
                        {
                            ExtProperty gz = emp.GetExtPorperty("06工改前工资信息");
                            if (gz.Select("1=1") > 0)
                            {
                                gz.Last();
                                // Pre-reform data comes from the last record of 06工改前工资信息, and
                                // index 17 is stored as 0 rather than text.
                                reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(90, context).GetByKey((string)gz["职务（等级）"]);
                                reportInfo[fields.GetKey(17)] = 0;

                                reportInfo[fields.GetKey(18)] = 0;
                                reportInfo[fields.GetKey(19)] = gz["级别"];
                                reportInfo[fields.GetKey(20)] = gz["档次"];
                                reportInfo[fields.GetKey(21)] = 0;
                                decimal[] gzes = { 0, 0 };
                                // For 岗位 "1" the duty wage is the sum of 职务（等级）工资额, 活工资额 and 基础工资.
                                // Other posts use 技术等级工资. Both take 级别工资额 as the level amount.
                                if (gw == "1")
                                {
                                    gzes[0] = (decimal)gz["职务（等级）工资额"];
                                    gzes[0] += (decimal)gz["活工资额"];
                                    gzes[0] += (decimal)gz["基础工资"];
                                    gzes[1] = (decimal)gz["级别工资额"];
                                }
                                else
                                {
                                    gzes[0] = (decimal)gz["技术等级工资"];
                                    gzes[1] = (decimal)gz["级别工资额"];

                                }
                                reportInfo[fields.GetKey(18)] = gzes[0];
                                reportInfo[fields.GetKey(21)] = gzes[1];

                            }
                            else
                            {
                                // Without pre-reform records, entry reason "4" returns without
                                // saving a row, and any other reason stops with an
                                // ApplicationException asking for the data.
                                if (((string)emp["进入单位原因"]).ToString() == "4")
                                    return;
                                throw new Salary.SystemFramework.ApplicationException("缺少06工改前工资信息，请补充。");
                            }
                            
  
                        }
                    }
                    if (etype == 2)
                    {
                        ExtProperty rest = emp.GetExtPorperty("06事业岗位变动历史记录");
                        // The post code is replaced by the last 事业 position change before bdrq,
                        // which decides the wage table used below.
                        if (rest.Select("rq<" + context.db.DBString(bdrq)) > 0 && rest.Last())
                        {
                            gw = (string)rest["岗位"];
                        }
                        // Each post code reads its own wage history before zxrq and decodes
                        // treatment through its own enumeration (18, 103 or 86). Code "4" shows 普工
                        // instead, and index 20 is always 0.
                        if (gw == "1")//管理人员
                        {
                            ExtProperty gz = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
                            if (gz.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                            {
                                if (gz.Last())
                                {
                                    reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(18, context).GetByKey((string)gz["岗位工资待遇"]);
                                    if ((int)gz["浮动薪级"] == 0)
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"].ToString();
                                    }
                                    else
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                    }
                                    reportInfo[fields.GetKey(20)] = 0;
                                    // 事业 wages have no tier or 倒档差, so calcGZ gets 0 for both,
                                    // with the floating salary step passed last.
                                    decimal[] gzes = calcGZ(context, PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", -1, bdrq)), emp, etype, gw, (string)gz["岗位工资待遇"], "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                    reportInfo[fields.GetKey(18)] = gzes[0];
                                    reportInfo[fields.GetKey(21)] = gzes[1];
                                }
                            }
                        }
                        if (gw == "2")//专业技术人员
                        {
                            ExtProperty gz = emp.GetExtPorperty("06工资制度专业技术人员工资历史记录");
                            if (gz.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                            {
                                if (gz.Last())
                                {
                                    reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(103, context).GetByKey(gz["岗位"].ToString());
                                    if ((int)gz["浮动薪级"] == 0)
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"].ToString();
                                    }
                                    else
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                    }
                                    reportInfo[fields.GetKey(20)] = 0;
                                    decimal[] gzes = calcGZ(context, PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", -1, bdrq)), emp, etype, gw, gz["岗位"].ToString(), "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                    reportInfo[fields.GetKey(18)] = gzes[0];
                                    reportInfo[fields.GetKey(21)] = gzes[1];
                                }
                            }
                        }
                        if (gw == "3")//技术工人
                        {
                            ExtProperty gz = emp.GetExtPorperty("06工资制度技术工人工资历史记录");
                            if (gz.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                            {
                                if (gz.Last())
                                {
                                    reportInfo[fields.GetKey(16)] = EnumDataAccess.GetEnumByID(86, context).GetByKey((string)gz["岗位工资待遇"]);
                                    if ((int)gz["浮动薪级"] == 0)
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"].ToString();
                                    }
                                    else
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                    }
                                    reportInfo[fields.GetKey(20)] = 0;
                                    decimal[] gzes = calcGZ(context, PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", -1, bdrq)), emp, etype, gw, (string)gz["岗位工资待遇"], "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                    reportInfo[fields.GetKey(18)] = gzes[0];
                                    reportInfo[fields.GetKey(21)] = gzes[1];
                                }
                            }
                        }
                        if (gw == "4")//普通工人
                        {
                            ExtProperty gz = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");
                            if (gz.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                            {
                                if (gz.Last())
                                {
                                    reportInfo[fields.GetKey(16)] = "普工";

                                    if ((int)gz["浮动薪级"] == 0)
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"].ToString();
                                    }
                                    else
                                    {
                                        reportInfo[fields.GetKey(19)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                    }
                                    reportInfo[fields.GetKey(20)] = 0;
                                    // Ordinary workers are priced with treatment "1" regardless of
                                    // the record.
                                    decimal[] gzes = calcGZ(context, PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", -1, bdrq)), emp, etype, gw, "1", "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                    reportInfo[fields.GetKey(18)] = gzes[0];
                                    reportInfo[fields.GetKey(21)] = gzes[1];
                                }
                            }
                        }
                    }
                }
                //执行日期工资标准
                if (emp.GetExtPorperty("学历历史记录").Select("rq>" + context.db.DBString(emp["转正时间"])) > 0)
                {
                    if ((int)emp["人员类型ID"] == 2)
                    {
                        reportInfo[fields.GetKey(29)] = zxrq < DateTime.Parse("2018-01-01") ? NewSYRule.ZZDiQuCha : decimal.Parse("0");//事业人员，转正起地区差

                    }
                    else
                    {
                        reportInfo[fields.GetKey(29)] = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                    }
                }
                else
                {
                    reportInfo[fields.GetKey(29)] = zxrq < DateTime.Parse("2018-01-01") ? ((decimal)emp["地区差"]) : decimal.Parse("0");
                }
                if (etype == 1)//公务员
                {
                    ExtProperty gz = emp.GetExtPorperty("06工资制度历史记录");
                    // The post-confirmation 公务员 data requires a 06 wage record whose zxrq equals
                    // this zxrq exactly. Without one, indexes 23–28 and 30 stay unset.
                    if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0)
                    {
                        if (gz.Last())
                        {
                            reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(90, context).GetByKey((string)gz["职务工资待遇"]);
                            reportInfo[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(24, context).GetByKey(gz["是否领导"].ToString());
                            if ((int)gz["浮动档次"] == 0)
                            {
                                reportInfo[fields.GetKey(26)] = gz["级别"];
                            }
                            else
                            {
                                reportInfo[fields.GetKey(26)] = gz["级别"] + "浮" + gz["浮动档次"];
                            }
                            if ((int)gz["倒档差"] == 0)
                            {
                                reportInfo[fields.GetKey(27)] = gz["级别工资档次"];

                            }
                            else
                            {
                                reportInfo[fields.GetKey(27)] = gz["级别工资档次"] + "倒" + gz["倒档差"];
                            }
                            
                                // Unlike the probation call, this one prices the wages at zxrq
                                // itself.
                                decimal[] gzes= calcGZ(context, zxrq, emp, etype, gw, (string)gz["职务工资待遇"], gz["是否领导"].ToString(), (int)gz["级别"], (int)gz["级别工资档次"], (int)gz["倒档差"], (int)gz["浮动档次"]);
                                reportInfo[fields.GetKey(25)] = gzes[0];
                                reportInfo[fields.GetKey(28)] = gzes[1];
                                reportInfo[fields.GetKey(30)] = gz["工资标准执行时间"];
                              // With classification on, the classified duty (enumeration 156),
                              // wage, grade, tier and grade wage replace the values just written.
                              // Index 24 is forced to 否.
                              if (IsZXFenLei )
                                {

                                    reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(156, context).GetByKey((string)gz["分类职务"]);
                                    reportInfo[fields.GetKey(25)] = gz["分类职务工资"];
                                    reportInfo[fields.GetKey(24)] = "否";
                                    reportInfo[fields.GetKey(26)] = gz["分类等级"];
                                    reportInfo[fields.GetKey(27)] = gz["分类档次"];
                                    reportInfo[fields.GetKey(28)] = gz["分类等级工资"];
                                    
                                      
                                }
                            
                            
                        }
                    }
                }

                if (etype == 2)
                {
                    ExtProperty rest = emp.GetExtPorperty("06事业岗位变动历史记录");
                    // gw is re-read from the position change history before bdrq so the
                    // post-confirmation table matches the probation one.
                    if (rest.Select("rq<" + context.db.DBString(bdrq)) > 0 && rest.Last())
                    {
                        gw = (string)rest["岗位"];
                    }
                    if (gw == "1")//管理人员
                    {
                        ExtProperty gz = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
                        // Each 事业 post uses a record with zxrq equal to this zxrq. Index 27 is
                        // always 0, and index 30 takes the record's 执行日期.
                        if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0)
                        {
                            if (gz.Last())
                            {
                                reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(18, context).GetByKey((string)gz["岗位工资待遇"]);
                                if ((int)gz["浮动薪级"] == 0)
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"].ToString();
                                }
                                else
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                }
                                reportInfo[fields.GetKey(27)] = 0;
                                decimal[] gzes = calcGZ(context, zxrq, emp, etype, gw, (string)gz["岗位工资待遇"], "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                reportInfo[fields.GetKey(25)] = gzes[0];
                                reportInfo[fields.GetKey(28)] = gzes[1];
                                reportInfo[fields.GetKey(30)] = gz["执行日期"];
                            }
                        }
                    }
                    if (gw == "2")//专业技术人员
                    {
                        ExtProperty gz = emp.GetExtPorperty("06工资制度专业技术人员工资历史记录");
                        if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0)
                        {
                            if (gz.Last())
                            {
                                reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(103, context).GetByKey(gz["岗位"].ToString());
                                if ((int)gz["浮动薪级"] == 0)
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"].ToString();
                                }
                                else
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                }
                                reportInfo[fields.GetKey(27)] = 0;
                                decimal[] gzes = calcGZ(context, zxrq, emp, etype, gw, gz["岗位"].ToString(), "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                reportInfo[fields.GetKey(25)] = gzes[0];
                                reportInfo[fields.GetKey(28)] = gzes[1];
                                reportInfo[fields.GetKey(30)] = gz["执行日期"];
                            }
                        }
                    }
                    if (gw == "3")//技术工人
                    {
                        ExtProperty gz = emp.GetExtPorperty("06工资制度技术工人工资历史记录");
                        if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0)
                        {
                            if (gz.Last())
                            {
                                reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(86, context).GetByKey((string)gz["岗位工资待遇"]);
                                if ((int)gz["浮动薪级"] == 0)
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"].ToString();
                                }
                                else
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                }
                                reportInfo[fields.GetKey(27)] = 0;
                                decimal[] gzes = calcGZ(context, zxrq, emp, etype, gw, (string)gz["岗位工资待遇"], "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                reportInfo[fields.GetKey(25)] = gzes[0];
                                reportInfo[fields.GetKey(28)] = gzes[1];
                                reportInfo[fields.GetKey(30)] = gz["执行日期"];
                            }
                        }
                    }
                    if (gw == "4")//普通工人
                    {
                        ExtProperty gz = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");
                        if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0)
                        {
                            if (gz.Last())
                            {
                                reportInfo[fields.GetKey(23)] = "普工";
                                if ((int)gz["浮动薪级"] == 0)
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"].ToString();
                                }
                                else
                                {
                                    reportInfo[fields.GetKey(26)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                                }
                                reportInfo[fields.GetKey(27)] = 0;
                                decimal[] gzes = calcGZ(context, zxrq, emp, etype, gw, "1", "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                                reportInfo[fields.GetKey(25)] = gzes[0];
                                reportInfo[fields.GetKey(28)] = gzes[1];
                                reportInfo[fields.GetKey(30)] = gz["执行日期"];
                            }
                        }
                    }
                }
            }
          #endregion

            #region 交通部特殊处理

            // 交通部 sections (standard type 5) overwrite the post-confirmation post and wage for 事业
            // staff. This runs even for athletes, because it sits outside the athlete and general
            // branches.
            if (etype == 2 && leixing == 5)
            {
                // for 交通部特殊处理
                string ycgw = "";
                ExtProperty gwl = null;
                // Management and ordinary-worker posts repeat the exact-zxrq lookups above, so a
                // matching record overwrites the same indexes again.
                if (gw == "1")// 1交通部:-管理人员
                {
                    ExtProperty rest = emp.GetExtPorperty("06事业岗位变动历史记录");
                    if (rest.Select("rq<" + context.db.DBString(bdrq)) > 0 && rest.Last())
                    {
                        gw = (string)rest["岗位"];
                    }
                    ExtProperty gz = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
                    if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0 && gz.Last())
                    {
                        reportInfo[fields.GetKey(23)] = EnumDataAccess.GetEnumByID(18, context).GetByKey((string)gz["岗位工资待遇"]);
                        if ((int)gz["浮动薪级"] == 0)
                        {
                            reportInfo[fields.GetKey(26)] = gz["薪级"].ToString();
                        }
                        else
                        {
                            reportInfo[fields.GetKey(26)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                        }
                        reportInfo[fields.GetKey(27)] = 0;
                        decimal[] gzes = calcGZ(context, zxrq, emp, etype, gw, (string)gz["岗位工资待遇"], "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                        reportInfo[fields.GetKey(25)] = gzes[0];
                        reportInfo[fields.GetKey(28)] = gzes[1];
                        reportInfo[fields.GetKey(30)] = gz["执行日期"];
                    }
                }
                else if (gw == "4")// 4交通部:-普通工人
                {
                    ExtProperty rest = emp.GetExtPorperty("06事业岗位变动历史记录");
                    if (rest.Select("rq<" + context.db.DBString(bdrq)) > 0 && rest.Last())
                    {
                        gw = (string)rest["岗位"];
                    }
                    ExtProperty gz = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");
                    if (gz.Select("zxrq=" + context.db.DBString(zxrq)) > 0 && gz.Last())
                    {
                        reportInfo[fields.GetKey(23)] = "普工";
                        if ((int)gz["浮动薪级"] == 0)
                        {
                            reportInfo[fields.GetKey(26)] = gz["薪级"].ToString();
                        }
                        else
                        {
                            reportInfo[fields.GetKey(26)] = gz["薪级"] + "浮" + gz["浮动薪级"].ToString();
                        }
                        reportInfo[fields.GetKey(27)] = 0;
                        decimal[] gzes = calcGZ(context, zxrq, emp, etype, gw, "1", "0", (int)gz["薪级"], 0, 0, (int)gz["浮动薪级"]);
                        reportInfo[fields.GetKey(25)] = gzes[0];
                        reportInfo[fields.GetKey(28)] = gzes[1];
                        reportInfo[fields.GetKey(30)] = gz["执行日期"];
                    }
                }
                else // 2,3交通部:-专业技术船员，普通船员/潜水员-人员变动时没有修改岗位信息，需要单独取值
                {

                    // Posts "2" and "3" read crew post and ship type from the last record of their
                    // dedicated 交通部 histories.
                    if (gw == "2")
                    {
                        gwl = emp.GetExtPorperty("06交通部专业技术船员岗位历史记录");
                    }
                    if (gw == "3")
                    {
                        gwl = emp.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");
                    }
                    gwl.Last();
                    string ycgwdm = (string)gwl["岗位"]; // 当前职务
                    string ycclx = (string)gwl["船舶类型"]; // 船舶类型
                    decimal ycgwgz = 0;
                    // The post is decoded through enumeration 120 for post "2" or 121 for post
                    // "3". Its 岗位工资 comes from parameter 178 or 179 keyed by post and ship type,
                    // and a zero wage throws so that the post is chosen again.
                    if (gw == "2")	//专业技术船员岗位
                    {
                        // 职务名称
                        ycgw = EnumDataAccess.GetEnumByID(120, context).GetByKey(ycgwdm);
                        //职务工资额
                        ycgwgz = (decimal)p.GetValueEx(178, TimeController.CurrentDate(context), new string[] { ycgwdm, ycclx }, "岗位工资", context); //取得岗位工资标准
                        if (ycgwgz == 0)
                        {
                            // 如果没有岗位工资，通知要求重新选择岗位
                            throw new System.ApplicationException("专业技术船员岗位不正确，请重新选择！");
                        }
                    }
                    if (gw == "3")	//普通船员/潜水员岗位
                    {
                        // 职务名称
                        ycgw = EnumDataAccess.GetEnumByID(121, context).GetByKey(ycgwdm);
                        //职务工资额
                        ycgwgz = (decimal)p.GetValueEx(179, TimeController.CurrentDate(context), new string[] { ycgwdm, ycclx }, "岗位工资", context);	//取得岗位工资标准
                        if (ycgwgz == 0)
                        {
                            // 如果没有岗位工资，通知要求重新选择岗位
                            throw new System.ApplicationException("普通船员岗位不正确，请重新选择！");
                        }
                    }
                    // Only the post name and post wage are replaced for crew posts. The level
                    // columns keep whatever the earlier branches stored.
                    reportInfo[fields.GetKey(23)] = ycgw;
                    reportInfo[fields.GetKey(25)] = ycgwgz;
                }
            }
            #endregion
            // The assembled reportInfo is handed over together with the employee, both dates and
            // the reason. Every early return above skips this call.
            SaveToDb(emp, bdrq, zxrq, bdyy, reportInfo);

        }

        
        /// <summary>
        /// Returns a new two-element decimal array holding zeros.
        /// </summary>
        public decimal[] get06GGQGZ(Employee emp)
        {
            decimal[] gzes = { 0, 0 };
            ExtProperty gz = emp.GetExtPorperty("06工改前工资信息");

            return gzes;
        }

    }

   
}
