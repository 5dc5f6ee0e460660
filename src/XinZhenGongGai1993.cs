/*
 * Places one employee into the 1993 wage-reform salary scale by reading and writing fields on the
 * shared Employee record. F0101 picks a path from the identity code ("1", "4" or "5"). Each path
 * first derives a pre-reform amount through G0201 (and G0203 for identity "1") when that amount is
 * zero. A second step then places the employee through G0202, places again after switching to the
 * education held before 1993-10-01 via XZRule.G0105, keeps the higher grade, and stamps the
 * effective date and change reason. The intGongLing field is shared state: each caller sets it
 * just before calling G0202 or G0203, which read it.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using Salary.DataAccess;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Rule;
using Salary.Rule.Parameter;
using Salary.Common;
using Fetch.Common;

namespace Special.Lanlefen
{
	/// <summary>
	/// 1993年工资制度改革工资计算
	/// </summary>
	public class XinZhenGongGai1993
	{
		#region Private Members 私有成员

		/// <summary>
		/// 上下文对象
		/// </summary>
		private Salary.Common.Context.Context _Context;

		/// <summary>
		/// 数据
		/// </summary>
		private Employee emp;

		/// <summary>
		/// 工龄
		/// </summary>
		private int intGongLing;

		/// <summary>
		/// 学历
		/// </summary>
		private string strXueLi;

		#endregion

		#region Constructor

		/// <summary>
		/// 构造函数
		/// </summary>
		public XinZhenGongGai1993(Employee _emp, Salary.Common.Context.Context context)
		{
			this.emp = _emp;
			this._Context = context;
		}

		#endregion

		#region Public Methods 公共方法
		/// <summary>
		/// 工改工资
		/// </summary>
		public bool F0101()
		{
			// The identity code chooses the path. Any other code returns false and leaves the
			// employee unchanged. A value that is not a string makes the cast throw.
			if ((string)emp["身份"] == "1")
				return F0101A();
			else if ((string)emp["身份"] == "4")
				return F0101B();
			else if ((string)emp["身份"] == "5")
				return F0101C();
			return false;
		}
		/// <summary>
		/// 机关管理人员
		/// </summary>
		public bool F0101A()
		{
			// When the pre-reform amount is zero, step one derives one through G0201, because step
			// two uses that amount for the area subsidy and for G0202. Step two always runs, and
			// its result is returned.
			if ((decimal)emp["93工改前工资额"] == 0)
				F0101A_1_x(true);
			return F0101A_2_x(true);
		}
		/// <summary>
		/// 专业技术人员
		/// </summary>
		public bool F0101C()
		{
			if ((decimal)emp["93工改前工资额"] == 0)
				F0101C_1();
			return F0101C_2();
		}
		/// <summary>
		/// 行政技术工人
		/// </summary>
		public bool F0101B()
		{
			if ((decimal)emp["93工改前工资额"] == 0)
				F0101B_1();
			return F0101B_2();
		}
		/// <summary>
		/// 机关管理人员(假设)
		/// </summary>
		public bool F0101D()
		{
			// Same as F0101A except that false is passed. Education comes from the employee's
			// current field rather than the history, and step two skips the education switch
			// entirely.
			if ((decimal)emp["93工改前工资额"] == 0)
				F0101A_1_x(false);
			return F0101A_2_x(false);
		}

		#endregion

		#region Private Methods 私有方法
		/// <summary>
		/// 机关管理人员(建立虚拟历史记录)
		/// </summary>
		private bool F0101A_1_x(bool blnXueLi)
		{
            // strOffice receives the post treatment used to look up the pre-reform amount.
            // strOffice2 gets the latest selected post, but only when blnOffice shows a post
            // change dated 1993-01-01 or later was found.
            string strOffice = "";
            string strOffice2 = "";
            bool blnOffice = false;
			//工资身份
			emp["身份"] = "1";
            //工龄
			intGongLing = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
			//职务工资待遇
			//获取根据历史记录修改后的数据
			ExtProperty ep = emp.GetExtPorperty("职务历史记录");
            // Only history records dated before the department's post-determination date are
            // selected. The cursor then walks them to find the first one dated in 1993 or later.
            if (ep.Select("rq<'" + DateFormat.Format((DateTime)emp.Department["工改职务确定时间"], "yyy-MM-dd") + "'") > 0)
			{
                while (ep.Next())
                {
                    if ((DateTime)ep["日期"] >= new DateTime(1993, 1, 1))
                    {
                        // Stepping back gives the post held going into 1993 (strOffice), and
                        // Last() gives the newest selected post (strOffice2). If Pre() fails,
                        // Next() is called and the loop ends with blnOffice still false.
                        if (ep.Pre())
                        {
                            blnOffice = true;
                            strOffice = ep["职务待遇"] as string;
                            ep.Last();
                            strOffice2 = ep["职务待遇"] as string;
                        }
                        else ep.Next();
                        break;
                    }
                }
                // No earlier post was found, so the newest selected record alone supplies
                // strOffice.
                if (!blnOffice)
                {
                    ep.Last();
                    strOffice = ep["职务待遇"] as string;
                }
			}
            else if (ep.Select("rq>'" + DateFormat.Format((DateTime)emp.Department["工改职务确定时间"], "yyy-MM-dd") + "'") > 0)
            {
                // Only records after the determination date exist, so the earliest is used. A code
                // below 10 is raised by one and zero-padded, e.g. "05" becomes "06"; codes 10 and
                // up stay. A non-numeric code makes int.Parse throw. If neither selection finds
                // records, strOffice stays "".
                ep.First();
				strOffice = ep["职务待遇"] as string;
                if (int.Parse(strOffice) < 10) strOffice = (int.Parse(strOffice) + 1).ToString().PadLeft(2,'0');
			}
            ExtProperty epXueLi;
			// With blnXueLi, education is the newest record dated before 1993-10-1, or "01" when
			// there is none.
			if (blnXueLi)
			{
				epXueLi = emp.GetExtPorperty("学历历史记录");
				if (epXueLi.Select("rq<'1993-10-1'") > 0)
				{
					epXueLi.Last();
					strXueLi = epXueLi["学历"] as string;
				}
				else
					strXueLi = "01";
			}
			else
				strXueLi = (string)emp["学历"];
			// Writes emp["93工改前工资额"] from the work-start year band and strOffice.
			G0201(strOffice, strXueLi);
            // Example: records "06" (1990) then "05" (1993-05) with determination in 1993-09 give
            // strOffice "06" and strOffice2 "05". Since 6 > 5, G0203("06","05") reworks the amount
            // against the newer post.
            if (blnOffice && int.Parse(strOffice) > int.Parse(strOffice2))
            {
                G0203(strOffice, strOffice2);
                strOffice = strOffice2;
            }
			// This step returns false on every path; F0101A and F0101D ignore the value.
			return false;
		}

		/// <summary>
		/// 机关管理人员
		/// </summary>
		internal bool F0101A_2_x(bool blnXueLi)
		{
            // Up to three post records are tracked. strOffice is the one in force at the
            // determination date; strOffice2 and strOffice3 are earlier ones, each kept only if
            // its code is exactly one higher than the record after it. iOfficeYear values count
            // years held inclusively, as determination year minus record year plus 1.
            string strOffice = "";
            string strOffice2 = "";
            string strOffice3 = "";
            int iOfficeYear = 0;
            int iOfficeYear2 = 0;
            int iOfficeYear3 = 0;
            // The area subsidy uses the pre-reform amount as left by step one, if step one ran.
            emp["地区差"] = PublicDefine.ComputeDistSubsidy((decimal)emp["93工改前工资额"], emp.Department["地区工资类别"].ToString(), _Context);
            int _iGongRank, _iGradeRank;
            ExtProperty ep = emp.GetExtPorperty("职务历史记录");
            // Every post record is visited, and any whose treatment code is not "00" through "10"
            // is removed. This way the lookups below and the tables used by G0202 only see those
            // codes. The loop runs only while identity is "1".
            ep.Select("1=1");
            while ((string)emp["身份"] == "1" && ep.Next())
            {
                string _strOffice = (string)ep["职务待遇"];
                bool blnFind = false;
                switch (_strOffice)
                {
                    case "00":
                        blnFind = true;
                        break;
                    case "01":
                        blnFind = true;
                        break;
                    case "02":
                        blnFind = true;
                        break;
                    case "03":
                        blnFind = true;
                        break;
                    case "04":
                        blnFind = true;
                        break;
                    case "05":
                        blnFind = true;
                        break;
                    case "06":
                        blnFind = true;
                        break;
                    case "07":
                        blnFind = true;
                        break;
                    case "08":
                        blnFind = true;
                        break;
                    case "09":
                        blnFind = true;
                        break;
                    case "10":
                        blnFind = true;
                        break;
                }
                if (!blnFind)
                {
                    ep.Delete(-1);
                }
            }
            //工改当年职务内容
            if (ep.Select("rq<'" + DateFormat.Format((DateTime)emp.Department["工改职务确定时间"], "yyy-MM-dd") + "'") > 0)
			{
				ep.Last();
				iOfficeYear = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)ep["日期"]).Year + 1;
				strOffice = ep["职务待遇"] as string;
				// IsInteger guards both codes before int.Parse. Example with determination in
				// 1993: records "07" (1986), "06" (1990), "05" (1993) give strOffice "05" for 1
				// year, strOffice2 "06" for 4 years and strOffice3 "07" for 8 years.
				if (ep.Pre() && PowerTools.IsInteger(strOffice) && PowerTools.IsInteger(ep["职务待遇"] as string) && (int.Parse(strOffice) - int.Parse(ep["职务待遇"] as string)) == -1)
				{
					strOffice2 = ep["职务待遇"] as string;
					iOfficeYear2 = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)ep["日期"]).Year + 1;
					if (ep.Pre() && PowerTools.IsInteger(strOffice2) && PowerTools.IsInteger(ep["职务待遇"] as string) && (int.Parse(strOffice2) - int.Parse(ep["职务待遇"] as string)) == -1)
					{
						strOffice3 = ep["职务待遇"] as string;
						iOfficeYear3 = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)ep["日期"]).Year + 1;
					}
				}
			}
            else if (ep.Select("rq>'" + DateFormat.Format((DateTime)emp.Department["工改职务确定时间"], "yyy-MM-dd") + "'") > 0)
            {
                // iOfficeYear stays 0 here, so G0202 takes its direct-grade branch. A synthetic
                // record dated 1993-09-30 with change reason "1" is added so the raised pre-reform
                // post appears in the history.
                ep.First();
                strOffice = ep["职务待遇"] as string;
                if (int.Parse(strOffice) < 10) strOffice = (int.Parse(strOffice) + 1).ToString().PadLeft(2,'0');
                //列入工改前职务
                ListDictionary ld = new ListDictionary();
                ld["职务待遇"] = strOffice;
                ld["日期"] = new DateTime(1993, 9, 30);
                ld["变动原因"] = "1";
                ep.Add(ld);
            }
            //工龄
            intGongLing = 1993 - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
            // The first placement uses seniority counted to 1993. Its grade and level become the
            // baseline that the later placement is compared against.
            G0202(strOffice, strOffice2, strOffice3, iOfficeYear, iOfficeYear2, iOfficeYear3);
            _iGongRank = (int)emp["职务工资档次"];
            _iGradeRank = (int)emp["级别"];
            ExtProperty epXueLi;
			// The switch date starts at 1993-10-1 and is replaced by the education date below when
			// a record exists.
			XZRule xzRule = new XZRule(emp, this._Context);
			xzRule.SetSJDate(new DateTime(1993, 10, 1));
			emp["职务工资待遇"] = strOffice;
			// Only with blnXueLi is the latest education before 1993-10-01 copied onto the
			// employee, and G0105 re-places the employee at that date.
			if (blnXueLi)
			{
				epXueLi = emp.GetExtPorperty("学历历史记录");
				if (epXueLi.Select("rq<'1993-10-01'") > 0)
				{
					epXueLi.Last();
					emp["学历"] = (string)epXueLi["学历"];
					emp["学历取得时间"] = (DateTime)epXueLi["日期"];
					xzRule.SetSJDate((DateTime)epXueLi["日期"]);
                    // When G0105 returns true, its post treatment replaces strOffice only if
                    // numerically smaller. Both branches adopt its grade as the baseline and lower
                    // the baseline level if its level is lower.
                    if (xzRule.G0105())//薪待普教专升本切换
                        if (int.Parse((string)emp["职务工资待遇"]) < int.Parse(strOffice))//非提高不计算
                        {
                            strOffice = (string)emp["职务工资待遇"];
                            _iGongRank = (int)emp["职务工资档次"];
                            if ((int)emp["级别"] < _iGradeRank) _iGradeRank = (int)emp["级别"];
                        }
                        else
                        {
                            _iGongRank = (int)emp["职务工资档次"];
                            if ((int)emp["级别"] < _iGradeRank) _iGradeRank = (int)emp["级别"];
                        }
				}
			}
			//工龄
			intGongLing = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
            // The second placement, with seniority counted to the determination date, runs only
            // when a post record before that date was found (iOfficeYear > 0). Otherwise the
            // results of the earlier placements stand.
            if (iOfficeYear > 0) G0202(strOffice, strOffice2, strOffice3, iOfficeYear, iOfficeYear2, iOfficeYear3);

            //切换后之收入，高则再算
            if ((int)emp["职务工资档次"] < _iGongRank) emp["职务工资档次"] = _iGongRank;
            // In the else branch the baseline level overwrites the current one even when the
            // current level is higher. Example: current 15 against baseline 14 becomes 14 with
            // year 1993.
            if ((int)emp["级别"] < _iGradeRank)
            {
                //切换后级别低于原级别时，级别工资称职有效起始年份为1994年
                emp["级别工资称职有效起始年份"] = 1994;
            }
            else
            {
                emp["级别工资称职有效起始年份"] = 1993;
                emp["级别"] = _iGradeRank;
            }
            // These fields are stamped on every pass through this method, which always returns
            // true.
            emp["职务工资待遇"] = strOffice;
			emp["工资标准执行时间"] = new DateTime(1993, 10, 1);
			emp["工资变动时间"] =new DateTime(1993, 10, 1);
			emp["工资变动原因"] = "15";
            return true;
		}

		/// <summary>
		/// 行政技术工人工资情况
		/// </summary>
		private bool F0101B_1()
		{
			//工资身份
			emp["身份"] = "4";
			//工龄
			intGongLing = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
			// Identity "4" makes G0201 use "16" regardless of the argument. The empty education is
			// never parsed, because G0201 checks education only for identity "1".
			G0201("16", "");
			return true;
		}

		/// <summary>
		/// 行政技术工人
		/// </summary>
		internal bool F0101B_2()
		{
			//发薪年份重新计算
			int _iGongRank = 0;
            string strOffice = "";
			// strOffice is the newest technical grade dated before the determination date, or ""
			// when there is none.
			ExtProperty ep = emp.GetExtPorperty("行政技术工人技术等级历史记录");
			if (ep.Select("rq<'" + DateFormat.Format((DateTime)emp.Department["工改职务确定时间"], "yyy-MM-dd") + "'") > 0)
			{
				ep.Last();
				strOffice = (string)ep["技术等级"];
			}
			emp["地区差"] = PublicDefine.ComputeDistSubsidy((decimal)emp["93工改前工资额"],  emp.Department["地区工资类别"].ToString(), _Context);
			// Only when determination falls after 1993 does a placement with seniority counted to
			// 1993 set a baseline grade. Otherwise _iGongRank stays 0 and cannot raise the final
			// grade.
			if (((DateTime)emp.Department["工改职务确定时间"]).Year > 1993)
			{
				//工龄
				intGongLing = 1993 - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
				G0202(strOffice, "", "", 0, 0, 0);
				_iGongRank = (int)emp["职务工资档次"];
			}
			emp["职务工资待遇"] = strOffice;
			ExtProperty epXueLi = emp.GetExtPorperty("学历历史记录");
			XZRule xzRule;
			// When an education record exists before 1993-10-1 and G0105 returns true, its grade
			// becomes the baseline.
			if (epXueLi.Select("rq<'1993-10-1'") > 0)
			{
				epXueLi.Last();
				emp["学历"] = (string)epXueLi["学历"];
				emp["学历取得时间"] = (DateTime)epXueLi["日期"];
				xzRule = new XZRule(emp, this._Context);
				xzRule.SetSJDate((DateTime)epXueLi["日期"]);
				if (xzRule.G0105())
                {
                    // The empty check comes first so int.Parse never sees "". strOffice takes the
                    // rule's grade only if it is empty or numerically smaller.
                    if (strOffice == "" || int.Parse((string)emp["职务工资待遇"]) < int.Parse(strOffice))
                    {
                        strOffice = (string)emp["职务工资待遇"];
                        _iGongRank = (int)emp["职务工资档次"];
                    }
                    else
                    {
                        _iGongRank = (int)emp["职务工资档次"];
                    }
                }
			}
            //工龄
            intGongLing = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
            // The final placement uses seniority to the determination date; the higher of its
            // grade and the baseline is kept.
            G0202(strOffice, "", "", 0, 0, 0);
            //切换后之收入，高则再算
            if ((int)emp["职务工资档次"] < _iGongRank) emp["职务工资档次"] = _iGongRank;
			emp["职务工资待遇"] = strOffice;
			emp["工资标准执行时间"] = new DateTime(1993, 10, 1);
			emp["工资变动时间"] =new DateTime(1993, 10, 1);
			emp["工资变动原因"] = "15";
			return true;
		}

		/// <summary>
		/// 专业技术人员工改情况
		/// </summary>
		private bool F0101C_1()
		{
			//工资身份
			emp["身份"] = "5";
			// Identity "5" makes G0201 use "17", so both empty arguments are unused.
			G0201("", "");
			return true;
		}
		
		/// <summary>
		/// 专业技术人员
		/// </summary>
		internal bool F0101C_2()
		{
			//发薪年份重新计算
			int _iGongRank = 0;
			emp["地区差"] = PublicDefine.ComputeDistSubsidy((decimal)emp["93工改前工资额"], emp.Department["地区工资类别"].ToString(), _Context);
			// Same baseline logic as the worker path, but G0202's identity-"5" branch uses the
			// fixed code "01", so no post is passed.
			if (((DateTime)emp.Department["工改职务确定时间"]).Year > 1993)
			{
				//工龄
				intGongLing = 1993 - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
				G0202("", "", "", 0, 0, 0);
				_iGongRank = (int)emp["职务工资档次"];
			}
			ExtProperty epXueLi = emp.GetExtPorperty("学历历史记录");
			XZRule xzRule;
			if (epXueLi.Select("rq<'1993-10-1'") > 0)
			{
				epXueLi.Last();
				emp["学历"] = (string)epXueLi["学历"];
				emp["学历取得时间"] = (DateTime)epXueLi["日期"];
				xzRule = new XZRule(emp, this._Context);
				xzRule.SetSJDate((DateTime)epXueLi["日期"]);
                // A successful education switch replaces any baseline grade set above.
                if (xzRule.G0105())
                {
                    _iGongRank = (int)emp["职务工资档次"];
                }
			}
			//工龄
			intGongLing = ((DateTime)emp.Department["工改职务确定时间"]).Year - ((DateTime)emp["参加工作时间"]).Year + ((int)emp["参加工作前工龄"] - (int)emp["中断工作年限"]) + 1;
			G0202("", "", "", 0, 0, 0);
            //切换后之收入，高则再算
            if ((int)emp["职务工资档次"] < _iGongRank) emp["职务工资档次"] = _iGongRank;
			emp["工资标准执行时间"] = new DateTime(1993, 10, 1);
			emp["工资变动时间"] =new DateTime(1993, 10, 1);
			emp["工资变动原因"] = "15";
			return true;
		}

		//----------公式-------------------------------
		/// <summary>
		/// 参工时间-->93工改前工资额
		/// </summary>
		public bool G0201(string Office, string XueLi)
		{
			// The work-start year maps to a band: up to 1956 is "1", then "2" through "7" for
			// later ranges, and 1989 on is "8". For example, 1985 falls in band "7".
			int iYear = (((DateTime)this.emp["参加工作时间"])).Year;
			Parameter myParameter = ParameterDataAccess.SearchByID(11, _Context);
			myParameter.LoadDetail(_Context);
			ParameterInstance myParameterMY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter, _Context);
			string[] strArr = new string[2];
			if (iYear <= 1956) strArr[1] = "1";
			if (iYear >= 1957 && iYear <= 1960) strArr[1] = "2";
			if (iYear >= 1961 && iYear <= 1966) strArr[1] = "3";
			if (iYear >= 1967 && iYear <= 1972) strArr[1] = "4";
			if (iYear >= 1973 && iYear <= 1978) strArr[1] = "5";
			if (iYear >= 1979 && iYear <= 1982) strArr[1] = "6";
			if (iYear >= 1983 && iYear <= 1988) strArr[1] = "7";
			if (iYear >= 1989) strArr[1] = "8";
			// The first key depends on identity. For identities other than "1", "4" and "5" it
			// stays null.
			if ((string)emp["身份"] == "1") strArr[0] = Office;        
			if ((string)emp["身份"] == "4") strArr[0] = "16";
			if ((string)emp["身份"] == "5") strArr[0] = "17";
			//职务工资不变,年限--
			if ((string)emp["身份"] == "1" && int.Parse(XueLi) >= 10 && 1982 < iYear && iYear < 1988)
			{
				// This applies only to identity "1" with education code 10 or more and a start
				// year from 1983 to 1987 (band "7"). The band drops by one when the post matches
				// the value table 82 or table 3 gives for this education. For example, post "13"
				// with a table-82 value of 3 gives band "6".
				switch (Office)
				{
					case "11":
					case "12":
					case "13":
					case "14":
					case "15":
						//var task 职务和技术等级
						Parameter myParameter82 = ParameterDataAccess.SearchByID(82, _Context);
						myParameter82.LoadDetail(_Context);
						ParameterInstance myParameter82MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter82, _Context);
						if (int.Parse(Office) - 10 == (int)myParameter82MY.GetValue(new string[1] {XueLi}, "专业技术职务等级", _Context) && 1982 < iYear && iYear < 1988 && int.Parse(strArr[1]) > 1) strArr[1] = (int.Parse(strArr[1]) - 1).ToString();
						break;
					case "01":
					case "02":
					case "03":
					case "04":
					case "05":
					case "06":
					case "07":
					case "08":
					case "09":
					case "10":
						//var task 职务和工资
						Parameter myParameter3 = ParameterDataAccess.SearchByID(3, _Context);
						myParameter3.LoadDetail(_Context);
						ParameterInstance myParameter3MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter3, _Context);
						if (int.Parse(Office) == int.Parse((string)myParameter3MY.GetValue(new string[1] {XueLi}, "职务工资待遇", _Context)) && 1982 < iYear && iYear < 1988 && int.Parse(strArr[1]) > 1) strArr[1] = (int.Parse(strArr[1]) - 1).ToString();
						break;
				}
			}
			//工改前工资额
			emp["93工改前工资额"] = (decimal)myParameterMY.GetValue(strArr, "金额", _Context);
			return true;
		}

		/// <summary>
		/// 职务-->93工改前工资额,职务工资档次
		/// </summary>
		public bool G0202(string Office1, string Office2, string Office3, int OfficeYear1, int OfficeYear2, int OfficeYear3)
		{
			// _curJc starts as the pre-reform amount. _iDangci, set just below, adds uncounted
			// college years to the caller's intGongLing.
			int _iDangci = 0;
			int _iXinDangci = 0;
			int _iGongDangci = 0;
			decimal _curFZGZ, _curFZGZ2;
			decimal _curJc = (decimal)emp["93工改前工资额"];
			//工龄
			_iDangci = this.intGongLing + (int)emp["大专以上不计入工龄的年限"];
			// For identity "1", table 44 gives the level and table 12 gives the grade, keyed by
			// post, years and years in post; 倒级差 is reset to 0.
			if ((string)emp["身份"] == "1")
			{
				Parameter myParameter44 = ParameterDataAccess.SearchByID(44, _Context);
				myParameter44.LoadDetail(_Context);
				ParameterInstance myParameter44MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter44, _Context);
				string[] strArr = new string[] {Office1, _iDangci.ToString()};
				emp["级别"] = (int)myParameter44MY.GetValueEx(strArr, "级别", _Context);
				//倒级差
				emp["倒级差"] = 0;
				strArr = new string[] {Office1, _iDangci.ToString(), OfficeYear1.ToString()};
				Parameter myParameter12 = ParameterDataAccess.SearchByID(12, _Context);
				myParameter12.LoadDetail(_Context);
				ParameterInstance myParameter12MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter12, _Context);
				//职务工资档次1
				_iGongDangci= (int)myParameter12MY.GetValueEx(strArr, "档次", _Context);
				// No years in post means no post record before the determination date, so the
				// table-12 grade is used directly.
				if (OfficeYear1 == 0) _iXinDangci = _iGongDangci;
				else
				{
					Parameter myParameter = ParameterDataAccess.SearchByID(1, _Context);
					myParameter.LoadDetail(_Context);
					// Post salary amounts come from the table-1 instance in force on 1993-10-01.
					// The largest amount among the up to three posts is kept in _curFZGZ.
					ParameterInstance myParameterMY = ParameterInstanceDataAccess.SearchByParameter(myParameter, new TimeScope(new DateTime(1993, 10, 1), _Context), _Context)[0];
					strArr = new string[] {Office1, _iGongDangci.ToString()};
					//现工改后职务工资额
					_curFZGZ = (decimal)myParameterMY.GetValue(strArr, "职务工资", _Context);
               if (Office2 != "")
               {
						strArr = new string[] {Office2, _iDangci.ToString(), OfficeYear2.ToString()};
						//职务工资档次2
						_iGongDangci = (int)myParameter12MY.GetValueEx(strArr, "档次", _Context);
						strArr = new string[] {Office2, _iGongDangci.ToString()};
						//现工改后职务工资额2
                  _curFZGZ2 = (decimal)myParameterMY.GetValue(strArr, "职务工资", _Context);
						//判断差额,取较大值
						if (_curFZGZ2 > _curFZGZ) _curFZGZ = _curFZGZ2;
               }
               if (Office3 != "")
               {
						strArr = new string[] {Office3, _iDangci.ToString(), OfficeYear3.ToString()};
						_iGongDangci = (int)myParameter12MY.GetValueEx(strArr, "档次", _Context);
						strArr = new string[] {Office3, _iGongDangci.ToString()};
                  _curFZGZ2 = (decimal)myParameterMY.GetValue(strArr, "职务工资", _Context);
						if (_curFZGZ2 > _curFZGZ) _curFZGZ = _curFZGZ2;
               }
					//取得与最大差额减去1的值相邻较小的档次
					strArr = new string[] {Office1, "" };
					// Several candidate grades on post Office1 compete, and the highest wins.
					// These are the grade near the best amount minus 1, the grade near the old
					// amount minus 40, and, for each earlier post, the grade matching that post's
					// amount at the old-amount grade. Candidates of 5, 7 and 6 give 7.
					_iXinDangci = (int)myParameterMY.JiuGao(strArr, "职务工资", _curFZGZ - new decimal(1), _Context);
					//减40
					_curJc -= new decimal(40);
					//取得与职务工资原额相邻较小的档次，
					_iGongDangci = (int)myParameterMY.JiuGao(strArr, "职务工资", _curJc, _Context);
					//那一个大用那个职务工资档次
					if (_iGongDangci > _iXinDangci) _iXinDangci = _iGongDangci;
					if (Office2 != "")
					{
						strArr = new string[] {Office2, "" };
						_iGongDangci = (int)myParameterMY.JiuGao(strArr, "职务工资", _curJc, _Context);
						strArr = new string[] {Office2, _iGongDangci.ToString()};
                  _curFZGZ2 = (decimal)myParameterMY.GetValue(strArr, "职务工资", _Context);
						strArr = new string[] {Office1, "" };
						_iGongDangci = (int)myParameterMY.JiuGao(strArr, "职务工资", _curFZGZ2, _Context);
						if (_iGongDangci > _iXinDangci) _iXinDangci = _iGongDangci;
					}
					if (Office3 != "")
					{
						strArr = new string[] {Office3, "" };
						_iGongDangci = (int)myParameterMY.JiuGao(strArr, "职务工资", _curJc, _Context);
						strArr = new string[] {Office3, _iGongDangci.ToString()};
                  _curFZGZ2 = (decimal)myParameterMY.GetValue(strArr, "职务工资", _Context);
						strArr = new string[] {Office1, "" };
						_iGongDangci = (int)myParameterMY.JiuGao(strArr, "职务工资", _curFZGZ2, _Context);
						if (_iGongDangci > _iXinDangci) _iXinDangci = _iGongDangci;
               }
				}
				emp["职务工资档次"] = _iXinDangci;
			}
			// For identity "4", a grade from table 89 is compared with the table-10 grade found
			// for the old amount plus 64 plus seniority. For example, 200 with 20 years gives 284.
			if ((string)emp["身份"] == "4")
			{
				//var task 技等和工资
				//技术等级工资计算,增加参工60年后每年1元
				Parameter myParameter89 = ParameterDataAccess.SearchByID(89, _Context);
				myParameter89.LoadDetail(_Context);
				ParameterInstance myParameter89MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter89, _Context);
				string[] strArr = new string[] {Office1, _iDangci.ToString()};
				_iXinDangci = (int)myParameter89MY.GetValueEx(strArr, "档次", _Context);
				//64 = 60+1+3
				_curJc += 64 + intGongLing;
				//var task 工资标准
				Parameter myParameter10 = ParameterDataAccess.SearchByID(10, _Context);
				myParameter10.LoadDetail(_Context);
				ParameterInstance myParameter10MY = ParameterInstanceDataAccess.SearchByParameter(myParameter10, new TimeScope(new DateTime(1993, 10, 1), _Context), _Context)[0];
				//职务工资档次
				_iGongDangci = (int)myParameter10MY.JiuGao(strArr, "职务工资", _curJc, _Context);
				if (_iGongDangci > _iXinDangci) _iXinDangci = _iGongDangci;
				emp["职务工资档次"] = _iXinDangci;
			}
			// Same as the worker branch, but tables 92 and 42 are keyed by the fixed "01", and the
			// lookup result is parsed from a string.
			if ((string)emp["身份"] == "5")
			{
				//var task 技等和工资
				//技术工人工资计算，增加参工60年后每年1元
				Parameter myParameter92 = ParameterDataAccess.SearchByID(92, _Context);
				myParameter92.LoadDetail(_Context);
				ParameterInstance myParameter92MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter92, _Context);
				string[] strArr = new string[] {"01", _iDangci.ToString()};
				_iXinDangci = (int)myParameter92MY.GetValueEx(strArr, "档次", _Context);
				//64 = 60+1+3
				_curJc += 64 + intGongLing;
				//var task 工资标准
				Parameter myParameter42 = ParameterDataAccess.SearchByID(42, _Context);
				myParameter42.LoadDetail(_Context);
				ParameterInstance myParameter42MY = ParameterInstanceDataAccess.SearchByParameter(myParameter42, new TimeScope(new DateTime(1993, 10, 1), _Context), _Context)[0];
				_iGongDangci = int.Parse((string)myParameter42MY.JiuGao(strArr, "金额", (object)_curJc, _Context));
				if (_iGongDangci > _iXinDangci) _iXinDangci = _iGongDangci;
				emp["职务工资档次"] = _iXinDangci;
			}
			// For identities other than "1", "4" and "5", nothing is written; the method returns
			// true regardless.
			return true;
		}

		/// <summary>
		/// 工改前职务１－－>93工改前工资额
		/// </summary>
		public bool G0203(string Office1, string Office2)
		{
			int _iDangci;
			int i = 2;

			// Table 11 is keyed by post and work-start band. The amount is first raised to
			// Office2's band-8 value if it is below that value.
			Parameter myParameter11  = ParameterDataAccess.SearchByID(11, _Context);
			myParameter11.LoadDetail(_Context);
			ParameterInstance myParameter11MY = ParameterInstanceDataAccess.SearchFirstByParameter(myParameter11, _Context);
			string[] strArr = new string[2] {Office2, "8"};
			//修改最低工资
			if ((decimal)emp["93工改前工资额"] < (decimal)myParameter11MY.GetValue(strArr, "金额", _Context)) emp["93工改前工资额"] = (decimal)myParameter11MY.GetValue(strArr, "金额", _Context);
			_iDangci = intGongLing;  // 用来存放工龄   年
			// These are the post pair and seniority cases that search the bands. For example,
			// Office2 "08" with 12 years qualifies.
			if (
				Office2 == "09" && _iDangci >= 8 ||
				Office2 == "08" && _iDangci >= 12 ||
				Office1 == "08" && Office2 == "07" && _iDangci >= 12 ||
				Office2 == "06" && _iDangci >= 16 ||
				Office1 == "06" && Office2 == "05" && _iDangci >= 16 ||
				Office2 == "04" && _iDangci >= 20 ||
				Office1 == "04" && Office2 == "03" && _iDangci >= 20
				)
			{
				// Bands are scanned from 2 while the amount is below the band's value, then
				// stepped back one. With values 150, 130, 110 for bands 2 to 4 and an amount of
				// 120, the loop stops at band 4 and settles on band 3.
				strArr[1] = i.ToString();
				while ((decimal)emp["93工改前工资额"] < (decimal)myParameter11MY.GetValue(strArr, "金额", _Context))
				{
					i++;
					strArr[1] = i.ToString();
				}
				i--;
				strArr[1] = i.ToString();
			}
			// When no case matched, the key still holds band "8", so the amount becomes exactly
			// Office2's band-8 value.
			emp["93工改前工资额"] = (decimal)myParameter11MY.GetValue(strArr, "金额", _Context);
			return true;
		}
		#endregion
	}
}
