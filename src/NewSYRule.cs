/*
 * Works out the job level and salary grade (薪级) under the 2006 salary reform for employees whose
 * personnel type is 2, plus their probation and post-probation regional allowances, and checks the
 * computed grade against the reported one. Caculate loads and scopes the employee, builds a rule
 * instance that shares one static ParameterHelper, and calls Run. Run reads the first identity
 * record, then calls DiQuCha and TaoGaiGongZiBase in that order. Results are written to the static
 * fields GWJB, XJ, XinCanJiaDiQiCha and ZZDiQuCha, so every call shares them and they hold only
 * the latest employee's values. Compare depends on this by reading XJ right after Caculate.
 */
using System;
using System.Data;

using Salary.Common;
using Salary.DataAccess;
using Salary.DataConfig;
using Salary.Rule;
using System.Collections.Specialized;
using System.Xml;
using Salary.Rule.Parameter;
using Salary.Common.Time;

using Salary.Common.Context;

using Fetch.Common;

namespace Special.Lanlefen
{
	/// <summary>
	/// NewSYRule 的摘要说明
	/// </summary>
    public class NewSYRule
    {
        /// <summary>
        /// Set at the end of TaoGaiGongZiBase to the level it used for the latest record, as a
        /// string. It is "0" for identity "4" or for any identity code the switch does not match.
        /// </summary>
        public static string GWJB;
        /// <summary>
        /// Salary grade computed by TaoGaiGongZiBase. Compare clears it to null first, so a run
        /// that ends before TaoGaiGongZiBase leaves it null and Compare returns an empty string.
        /// </summary>
        public static string XJ;
        /// <summary>新参加工作人员试用期地区差</summary>
        public static decimal XinCanJiaDiQiCha;
        /// <summary>转正起地区差</summary>
        public static decimal ZZDiQuCha;
		
        #region NiuBility 静态过程
        /// <summary>
		/// 进行计算的静态过程
		/// </summary>
		public static bool Caculate(int empid,Salary.Common.Context.Context context,XmlElement exeInfoContainer)
		{
            // One helper is created on first use and then given to every rule instance built here.
            if (s_helper == null)
                s_helper = new Salary.Rule.Parameter.ParameterHelper();

            Employee emp = new Employee(empid);

			// If the employee cannot be scoped to the context, nothing is computed and false is
			// returned, which Compare turns into an empty string.
			if (!emp.SetEnv(context , new TimeScope(context))) return false;


            // Only personnel type 2 is computed. Other types fall through to return true, leaving
            // the static results untouched.
            if ((int)emp["人员类型ID"] == 2)
            {
                try
                {
                    NewSYRule r = new NewSYRule(emp, context);
                    r.exeInfoContainer = exeInfoContainer;
                    r.helper = s_helper;
                    r.Run(false);
                }
                catch (System.Exception ex)
                {
                    // The inner exception is kept as the cause, and the employee's name and ID are
                    // added so a batch failure can be traced.
                    throw new System.Exception("核算" + (string)emp["姓名"] + "(" + emp.EmpID + ")工资信息出现错误", ex);
                }
            }
            return true;
        }

        /// <summary>
        /// 检查核定结果：核算的薪级与上报的不同时返回说明
        /// </summary>
        public static string Compare(int empid, Salary.Common.Context.Context context, XmlElement exeInfoContainer)
        {
            GWJB = null;
            XJ = null;
            // Clearing GWJB and XJ before this call keeps a skipped employee from being compared
            // against the previous employee's grade.
            if (!Caculate(empid, context, exeInfoContainer))
                return "";
            Employee emp = new Employee(empid);
            // A fresh Employee is loaded to read the reported grade; the SetEnv result is not
            // checked here.
            emp.SetEnv(context, new TimeScope(context));
            if ((int)emp["人员类型ID"] != 2 || XJ == null)
                return "";
            // The reported integer is turned into a string and compared as text with XJ. For
            // example, reported 12 and computed "12" match and return an empty string.
            if (((int)emp["薪级"]).ToString() != XJ)
                return (string)emp["姓名"] + "“薪级”不匹配，上报为" + emp["薪级"] + "，系统核算为" + XJ + "。";
            return "";
        }
        #endregion
        public XmlElement exeInfoContainer;
        private HybridDictionary vars =	new HybridDictionary();
		
		/// <summary>
		/// 错误信息
		/// </summary>
        public string ErrorMessage = "";

        private Salary.DataAccess.Employee emp;

        //保存转正时间
        private DateTime ZuanZenSiJian;
        //参加工作时间
        private DateTime CanJiaGongZuoSiJian;
        //进入本单位时间
        private DateTime JinRuDanWeiSiJian;
        private string JinRuDanWeiYuanYin;
        private DateTime SJDate = DateTime.Now;
        private int HGYear;
        private int YXYear;
        public string Message;
        private bool blnTaoGaiFanSi = true;

        private string strDiQu;             //地区类型: A B C D
        private string strDiQuGongZi;
        private string strFenLei;
        private DateTime FirstTime = default(DateTime);
        private DateTime EndTime = default(DateTime);

        private ExtProperty CaYi;
        //保存当前单位的原始地区差
        private decimal VarsYuanSiDiQuCa;
        private DateTime dtmDangDiGongGai;

        private Salary.Rule.Parameter.ParameterHelper _helper = null;
        /// <summary>
		/// 参数获取辅助类
		/// </summary>
		public Salary.Rule.Parameter.ParameterHelper helper
		{
			// Created lazily when no helper was assigned. Caculate always assigns the shared
			// static one.
			get
			{
				if (_helper == null)
					_helper = new Salary.Rule.Parameter.ParameterHelper();

				return _helper;
			}
			set
			{
				_helper = value;
			}
		}

        private Salary.Common.Context.Context _Context;

        /// <summary>
        /// 浮动费等次
        /// </summary>
        private int DWFDDC = 0;
        /// <summary>
        /// 单位类型 1:企业  2：事业
        /// </summary>
        private int DWLX = 1;
 
        /// <summary>
        /// Copies the work, confirmation and entry dates, the wage standard and the original
        /// regional allowance from the employee, and the regional wage category, reform date,
        /// floating-wage tier and standard type from its department. DiQuCha, TaoGaiGongZiBase and
        /// Run read the dates and regional category from these fields.
        /// </summary>
        public NewSYRule(Salary.DataAccess.Employee _emp, Salary.Common.Context.Context context)
        {
            emp = _emp;

            ZuanZenSiJian = (DateTime)emp["转正时间"];
            CanJiaGongZuoSiJian = (DateTime)emp["参加工作时间"];
            JinRuDanWeiSiJian = (DateTime)emp["进入单位时间"];
            JinRuDanWeiYuanYin = (string)emp["进入单位原因"];
            vars["中断工作年限"] = emp["93以前中断工龄"];
            strFenLei = (string)emp["执行工资标准"];
            VarsYuanSiDiQuCa = (decimal)_emp["原始地区差"];
            _Context = context;

            strDiQu = emp.Section["部门地区类型"] as string;
            strDiQuGongZi = emp.Department["地区工资类别"].ToString();
            dtmDangDiGongGai = (DateTime)emp.Department["工改职务确定时间"];
            DWFDDC = (int)emp.Department["浮动工资档次"];
            DWLX = (int)emp.Department["事业标准类型"];
        }

        //事业身份用这个职务进行套改
        private void TaoGaiGongZiBase(string strShenfen, bool issf)
        {
            // Every education record adds its years that do not count toward service. The last
            // record's 学历 is kept in BuJiRuGongLingExpress.
            ExtProperty JiaoYu = emp.GetExtPorperty("学历历史记录");
            int BuJiRuGongLingYear = 0;
            string BuJiRuGongLingExpress = "";
            while (JiaoYu.Next())
            {
                BuJiRuGongLingExpress = (string)JiaoYu["学历"];
                BuJiRuGongLingYear += (int)JiaoYu["不计入工龄的年限"];
            }


            DateTime OldRZDate = new DateTime(1900, 1, 1);		//职务历史 中的原时间，比较大小用
            DateTime OldZWDate = new DateTime(1900, 1, 1);		//职务历史 中的原时间，比较大小用
            DateTime SFMaxDate = new DateTime(1900, 1, 1);		//通过比较求出最大的时间
            string ZWZW = "-1";
            // Cut-off date for the reform. History records dated on or before it decide the level,
            // and years are measured against 2006.
            DateTime SFKSSJ = new DateTime(2006, 6, 30);				 //06套改的套改时间
            int ZWZWGZDY = 0;               //最初的职务工资待遇
            int rzzw = 0;	//工改人职后职务级别	//GWJB'R 	
            int zwzw = 0;		//最高职务
            string RZXJ = "0";	 //人职后薪级
            string ZWXJ = "0";   //最高职务的薪级
            string office = "";
            string LSZW = "";               //临时职务
            int TaoGaiNianXian = 0;         //套改年限
            int intTaoGaiNianXian;
            bool blnChangeSFST = false;

            ZWXJ = "-1";
            // Example: work started in 1990, GetKHF returns 1, GetZDGL returns 2 and 3 years are
            // excluded. The result is 2006 − 1990 − 1 − 2 + 3 = 16.
            TaoGaiNianXian = SFKSSJ.Year - CanJiaGongZuoSiJian.Year - GetKHF(SFKSSJ) - GetZDGL(SFKSSJ) + BuJiRuGongLingYear;

            // Identity codes "1", "2" and "3" use administrative, professional-technical and
            // technical-grade histories. "4" uses reform years only, and any other code leaves the
            // level and grade at "0".
            switch (strShenfen)
            {
                case "1":
                    ZWZWGZDY = 10;
                    rzzw = 0;			//人职后职务级别
                    RZXJ = "0";	//人职后薪级
                    ZWXJ = "0";	//最高职务的薪级

                    ExtProperty XingZheng = emp.GetExtPorperty("事业行政职务历史记录");
                    ExtProperty ZhuanYe = emp.GetExtPorperty("事业专业技术职务历史记录");
                    // Select returns the count of records dated on or before the cut-off. Zero
                    // means no level can be found, so the run fails.
                    if (XingZheng.Select("rq<='" + DateFormat.Format(SFKSSJ, "yyyy-MM-dd") + "'") == 0)
                        throw new Exception("缺少06工改前事业行政职务历史记录");
                    // The last selected record gives the level held at the cut-off. Years in it
                    // (2006 minus its year) and reform years produce the first grade candidate.
                    XingZheng.Last();
                    OldZWDate = (DateTime)XingZheng["日期"];
                    office = (string)XingZheng["职务工资待遇"];
                    ZWZWGZDY = int.Parse(office);
                    rzzw = SFKSSJ.Year - OldZWDate.Year;
                    RZXJ = GetXinJi(strShenfen, ZWZWGZDY.ToString(), rzzw.ToString(), TaoGaiNianXian.ToString());

                    // Step back one record. If there is none, the flag ends both loops below and
                    // ZWZW stays "-1", which marks that there is no earlier level.
                    if (XingZheng.Pre())
                    {
                        ZWZW = (string)(XingZheng["职务工资待遇"]);
                        SFMaxDate = (DateTime)XingZheng["日期"];
                    }
                    else
                        blnChangeSFST = true;

                    // Keeps stepping back while the current level number is numerically below the
                    // earlier one. It stops at the first earlier record whose number is less than
                    // or equal to the current one, or at the start of the history.
                    while (int.Parse(office) < int.Parse(ZWZW) && blnChangeSFST == false)
                    {
                        if (XingZheng.Pre())
                        {
                            ZWZW = (string)(XingZheng["职务工资待遇"]);
                            SFMaxDate = (DateTime)XingZheng["日期"];
                        }
                        else
                            blnChangeSFST = true;
                    }

                    // Walks back through the rest of the history. Each record with the same level
                    // as ZWZW moves SFMaxDate to that record's date.
                    while (blnChangeSFST == false)
                    {
                        if (XingZheng.Pre())
                            LSZW = (string)(XingZheng["职务工资待遇"]);
                        else
                            blnChangeSFST = true;

                        // When Pre fails, LSZW keeps its last value, so this test can run once
                        // more on the record the cursor stays on.
                        if (ZWZW == LSZW)
                            SFMaxDate = (DateTime)XingZheng["日期"];
                    }

                    // The earlier level gets its own grade from the years since SFMaxDate. The
                    // larger of the two grades, compared as integers, wins.
                    if (ZWZW != "-1")
                    {
                        intTaoGaiNianXian = SFKSSJ.Year - SFMaxDate.Year;
                        zwzw = int.Parse(ZWZW);
                        ZWXJ = GetXinJi(strShenfen, zwzw.ToString(), intTaoGaiNianXian.ToString(), TaoGaiNianXian.ToString());
                    }
                    if (int.Parse(RZXJ) < int.Parse(ZWXJ))
                        RZXJ = ZWXJ;
                    break;

                case "2":
                    ExtProperty XingZheng1 = emp.GetExtPorperty("事业行政职务历史记录");
                    ExtProperty ZhuanYe1 = emp.GetExtPorperty("事业专业技术职务历史记录");
                    // Professional-technical titles are codes such as "01". The grade lookup uses
                    // the level mapped by GetZYJSZWJB.
                    if (ZhuanYe1.Select("rq<='" + DateFormat.Format(SFKSSJ, "yyyy-MM-dd") + "'") == 0)
                        throw new Exception("缺少06年工改前事业专业技术职务历史记录");
                    ZhuanYe1.Last();
                    OldZWDate = (DateTime)ZhuanYe1["日期"];
                    office = (string)ZhuanYe1["专业技术职务"];
                    ZWZWGZDY = 13;
                    ZWZWGZDY = GetZYJSZWJB(office);
                    rzzw = SFKSSJ.Year - OldZWDate.Year;
                    RZXJ = GetXinJi(strShenfen, ZWZWGZDY.ToString(), rzzw.ToString(), TaoGaiNianXian.ToString());

                    if (ZhuanYe1.Pre())
                    {
                        ZWZW = (string)(ZhuanYe1["专业技术职务"]);
                        SFMaxDate = (DateTime)ZhuanYe1["日期"];
                    }
                    else
                        blnChangeSFST = true;
                    // Here the raw title codes are compared as integers, for example "03" as 3,
                    // not the mapped levels.
                    while (int.Parse(office) < int.Parse(ZWZW) && blnChangeSFST == false)
                    {
                        if (ZhuanYe1.Pre())
                        {
                            ZWZW = (string)(ZhuanYe1["专业技术职务"]);
                            SFMaxDate = (DateTime)ZhuanYe1["日期"];
                        }
                        else
                            blnChangeSFST = true;
                    }
                    while (blnChangeSFST == false)
                    {
                        if (ZhuanYe1.Pre())
                            LSZW = (string)(ZhuanYe1["专业技术职务"]);
                        else
                            blnChangeSFST = true;
                        if (ZWZW == LSZW)
                            SFMaxDate = (DateTime)ZhuanYe1["日期"];
                    }
                    if (ZWZW != "-1")
                    {
                        intTaoGaiNianXian = SFKSSJ.Year - SFMaxDate.Year;
                        // The earlier title is mapped to a level before its grade is looked up, as
                        // for the latest title.
                        zwzw = GetZYJSZWJB(ZWZW);
                        ZWXJ = GetXinJi(strShenfen, zwzw.ToString(), intTaoGaiNianXian.ToString(), TaoGaiNianXian.ToString());
                    }
                    if (int.Parse(RZXJ) < int.Parse(ZWXJ))
                        RZXJ = ZWXJ;
                    break;

                case "3":
                    ExtProperty JiShu = emp.GetExtPorperty("事业技术等级历史记录");

                    // Same steps as identity "1", applied to technical grades, which are parsed
                    // directly as integers.
                    if (JiShu.Select("rq<='" + DateFormat.Format(SFKSSJ, "yyyy-MM-dd") + "'") == 0)
                        throw new Exception("缺少06年工改前事业技术等级历史记录");
                    JiShu.Last();
                    office = (string)JiShu["技术等级"];
                    OldZWDate = (DateTime)JiShu["日期"];
                    ZWZWGZDY = int.Parse(office);
                    rzzw = SFKSSJ.Year - OldZWDate.Year;
                    RZXJ = GetXinJi(strShenfen, ZWZWGZDY.ToString(), rzzw.ToString(), TaoGaiNianXian.ToString());

                    if (JiShu.Pre())
                    {
                        ZWZW = (string)(JiShu["技术等级"]);
                        SFMaxDate = (DateTime)JiShu["日期"];
                    }
                    else
                        blnChangeSFST = true;

                    while (int.Parse(office) < int.Parse(ZWZW) && blnChangeSFST == false)
                    {
                        if (JiShu.Pre())
                        {
                            ZWZW = (string)(JiShu["技术等级"]);
                            SFMaxDate = (DateTime)JiShu["日期"];
                        }
                        else
                            blnChangeSFST = true;
                    }

                    while (blnChangeSFST == false)
                    {
                        if (JiShu.Pre())
                            LSZW = (string)(JiShu["技术等级"]);
                        else
                            blnChangeSFST = true;
                        if (ZWZW == LSZW)
                            SFMaxDate = (DateTime)JiShu["日期"];
                    }
                    if (ZWZW != "-1")
                    {
                        intTaoGaiNianXian = SFKSSJ.Year - SFMaxDate.Year;
                        zwzw = int.Parse(ZWZW);
                        ZWXJ = GetXinJi(strShenfen, zwzw.ToString(), intTaoGaiNianXian.ToString(), TaoGaiNianXian.ToString());
                    }
                    if (int.Parse(RZXJ) < int.Parse(ZWXJ))
                        RZXJ = ZWXJ;
                    break;

                case "4":
                    // Workers get a grade from reform years alone, through parameter table 138.
                    RZXJ = GetXinJi(strShenfen, TaoGaiNianXian.ToString());
                    break;
            }

            // For identity "4", ZWZWGZDY is never set, so GWJB becomes "0".
            GWJB = ZWZWGZDY.ToString();
            XJ = RZXJ.ToString();
        }


        /// <summary>
        /// Maps "01" to 4, "02" to 7, "03" to 10 and "04" to 12. "05" and every other code give 13,
        /// so the initial −4 is never returned.
        /// </summary>
        private int GetZYJSZWJB(string office1)
        {
            int ZYJSZWJB = -4;
            switch (office1)
            {
                case "01":
                    ZYJSZWJB = 4;
                    break;

                case "02":
                    ZYJSZWJB = 7;
                    break;

                case "03":
                    ZYJSZWJB = 10;
                    break;

                case "04":
                    ZYJSZWJB = 12;
                    break;

                case "05":
                    ZYJSZWJB = 13;
                    break;

                default:
                    ZYJSZWJB = 13;
                    break;
            }
            return ZYJSZWJB;
        }

        /// <summary>
        /// Identities "1", "2" and "3" read the "薪级" column from parameter tables 135, 136 and 137
        /// at the context's current date. Any other identity returns "0".
        /// </summary>
        private string GetXinJi(string strShenfen, string GangWeiJiBie, string RenZhiNianXian, string TaoGaiNianXian)
        {
            string TempResult = "0";

            switch (strShenfen)
            {
                case "1":
                    // Keys are passed as level, reform years, years in post, which is not the
                    // order of this method's parameters.
                    TempResult = (string)helper.GetValueEx(
                        135,
                        TimeController.CurrentDate(_Context),
                        new string[] { GangWeiJiBie, TaoGaiNianXian, RenZhiNianXian },
                        "薪级",
                        _Context);
                    break;

                case "2":
                    TempResult = (string)helper.GetValueEx(
                        136,
                        TimeController.CurrentDate(_Context),
                        new string[] { GangWeiJiBie, TaoGaiNianXian, RenZhiNianXian },
                        "薪级",
                        _Context);
                    break;

                case "3":
                    TempResult = (string)helper.GetValueEx(
                        137,
                        TimeController.CurrentDate(_Context),
                        new string[] { GangWeiJiBie, TaoGaiNianXian, RenZhiNianXian },
                        "薪级",
                        _Context);
                    break;
            }
            return TempResult;
        }

        //生成普通工人的 薪等薪级
        private string GetXinJi(string strShenfen, string TaoGaiNianXian)
        {
            // Only identity "4" is accepted; any other code throws.
            if (strShenfen != "4")
                throw new Exception("普通工人身份代码不正确");
            return (string)helper.GetValueEx(
                138,
                TimeController.CurrentDate(_Context),
                new string[] { TaoGaiNianXian },
                "薪级",
                _Context);
        }


        //中断工龄按照考核来计算
        private int GetKHF(DateTime dtmDate)
        {
            ExtProperty KHResult = emp.GetExtPorperty("考核结果历史记录");
            // Counts assessment years from 1993 up to the year before dtmDate, so for the 2006
            // cut-off that is 1993–2005. Codes "4" and "5" each add one year.
            KHResult.Select("khnd>=1993 and khnd<" + dtmDate.Year);
            int kh = 0;
            while (KHResult.Next())
                if ((string)KHResult["考核结果代码"] == "5" ||
                    (string)KHResult["考核结果代码"] == "4")
                    kh++;
            return kh;
        }

        //中断工龄按照职工怠工
        private int GetZDGL(DateTime dtmDate)
        {
            ExtProperty KHResult = emp.GetExtPorperty("考核结果历史记录");
            KHResult.Select("khnd>=1993 and khnd<" + dtmDate.Year);
            // Starts from the interrupted service recorded before 1993 and adds one year per
            // assessment coded "6" in the same 1993–2005 range.
            int zdgl = (int)emp["93以前中断工龄"];
            while (KHResult.Next())
                if ((string)KHResult["考核结果代码"] == "6")
                    zdgl++;
            return zdgl;
        }


        //执行核算
        private void Run(bool blnSFChange)
        {
            DateTime ScopeDate;		//时间区间
            DateTime StopDate = new DateTime(9999, 12, 31);
            decimal[] SFBF = new Decimal[4];
            bool blnBeginRZ = false;

            ExtProperty SFHis = this.emp.GetExtPorperty("事业身份历史记录");

            //对身份历史记录进行排序
            SFHis.Select("1=1");
            string SFStr;
            DateTime SFChangeDate;
            DateTime SFStopDate;
            string SFStr1;

            while (SFHis.Next())
            {
                SFStr = (string)SFHis["身份"];
                SFChangeDate = (DateTime)SFHis["日期"];

                if (SFHis.Next())
                {
                    SFStr1 = (string)SFHis["身份"];
                    SFStopDate = ((DateTime)SFHis["日期"]).AddDays(-1);
                    SFHis.Pre();
                }
                else
                    SFStopDate = new DateTime(9999, 12, 31);
            }

            // Selects again so First works on a fresh selection after the loop above has moved the
            // cursor.
            SFHis.Select("1=1");
            if (SFHis.First() == false)
            {
                // With no identity history, a start of work on or after 1993-10-01, or a
                // confirmation date no later than 1900-01-01, ends the run silently, before
                // DiQuCha. For example, a start in 1995 returns here, and Compare sees XJ as null.
                if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) || ZuanZenSiJian <= new DateTime(1900, 1, 1))
                    return;
                throw new Exception("必须要事业身份历史记录");
            }

            // Only the first identity record decides which history TaoGaiGongZiBase uses.
            string SFMZ = (string)SFHis["身份"];

            // The allowances are computed before the grade, so if TaoGaiGongZiBase throws, the
            // allowance statics still hold this employee's values.
            DiQuCha();
            TaoGaiGongZiBase(SFMZ, false);
        }

        //新参加工作人员试用期和转正起的地区差
        private void DiQuCha()
        {
            // Reset first, so an employee with no education record on or before the start-of-work
            // date ends with both allowances at zero.
            XinCanJiaDiQiCha = 0;
            ZZDiQuCha = 0;
            ExtProperty XueLi_EP = emp.GetExtPorperty("学历历史记录");
            if (XueLi_EP.Select("rq<='" + DateFormat.Format(CanJiaGongZuoSiJian, "yyyy-MM-dd") + "'") == 0)
                return;
            // The last education record on or before the start of work supplies the education key.
            XueLi_EP.Last();
            string[] strQyc = new string[2];
            strQyc[0] = (string)XueLi_EP["学历"];
            // A regional wage category below 5 is used as-is. A missing category or one of 5 or
            // more becomes "4". For example, "2" stays "2" and "7" becomes "4".
            if (strDiQuGongZi != null && strDiQuGongZi != "" && Int32.Parse(strDiQuGongZi) < 5)
                strQyc[1] = strDiQuGongZi;
            else
                strQyc[1] = "4";
            // Probation allowance is read from table 111 as of the start-of-work date. If the
            // lookup returns null, the value stays zero.
            object o = helper.GetValue(111, CanJiaGongZuoSiJian, strQyc, "试用期地区差", _Context);
            if (o != null)
                XinCanJiaDiQiCha = (decimal)o;
            // The post-probation allowance uses the same keys, but as of the context's current
            // date.
            o = helper.GetValue(111, TimeController.CurrentDate(_Context), strQyc, "地区差", _Context);
            if (o != null)
                ZZDiQuCha = (decimal)o;
        }
        /// <summary>
        /// Shared by all calls to Caculate, which creates it on the first call.
        /// </summary>
        private static Salary.Rule.Parameter.ParameterHelper s_helper = null;
    }
}
