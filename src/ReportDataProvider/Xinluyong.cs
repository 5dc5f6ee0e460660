/*
 * Builds one employee's row for a new-hire approval report and saves it. The constructor stores
 * the employee id, the change date bdrq, the execution date zxrq and the change reason bdyy, and
 * maps each Chinese label to a column code. BuildOneData first runs the salary rule for the
 * employee's type through CalculateSalary. It then reads employee attributes and history records
 * into a ListDictionary keyed by the labels and hands that dictionary to SaveToDb. Every slot is
 * addressed as fields.GetKey(n), so the label order set in the constructor ties the two methods
 * together.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Common.Enum;
using Salary.Common.Department;
using Salary.DataAccess;
using Salary.Common.ExecuteInfo;
using Salary.DataConfig.Hobby;
using SystemFramework.Data.Query;
using Salary.Rule;
using Salary.Rule.Common;
using Salary.Rule.Parameter;

namespace Special.Lanlefen.ReportDataProvider
{
	public class Xinluyong : SpbDataBuilder
	{
		/// <summary>
		/// bdrq is the cut-off for most history lookups, zxrq picks wage-system records by exact
		/// date and decides the regional allowance, and bdyy is compared with reason codes in the
		/// ex-military branches.
		/// </summary>
		public Xinluyong(Salary.Common.Context.Context context, int emp_id, DateTime bdrq, DateTime zxrq, string bdyy)
		{
			bblx = "新参加工作人员审批表";
			this.context = context;
			this.emp_id = emp_id;
			this.bdrq = bdrq;
			this.zxrq = zxrq;
			this.bdyy = bdyy;

			// The order of these Add calls matters: BuildOneData fills slots by position through
			// fields.GetKey(n), so GetKey(0) is the unit name and GetKey(35) is the last label.
			// Inserting or reordering an entry shifts every later slot.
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
			fields.Add("试用期限", "n03");
			fields.Add("浮动工资起始时间", "d02");
			fields.Add("警衔", "c05");
			fields.Add("进入单位原因", "c06");
			fields.Add("工资确定依据", "c07");
			fields.Add("特殊贡献类型", "c08");
			fields.Add("年度考核情况", "c09");
			fields.Add("任职情况", "c10");
			fields.Add("军转年度", "n04");
			fields.Add("军官等级", "c11");
			fields.Add("专业技术等级", "c12");
			fields.Add("文职干部等级", "c13");
			fields.Add("转业职务工资档次", "n05");
			fields.Add("军队特殊贡献奖励情况", "c14");
			fields.Add("职务(岗位)", "c15");
			fields.Add("是否领导职务", "c16");
			fields.Add("职务工资额", "a00");
			fields.Add("级别(薪级)", "c17");
			fields.Add("档次", "c18");
			fields.Add("级别工资额", "a01");
			fields.Add("警衔津贴", "a02");
			fields.Add("地区工资补贴", "a03");
			fields.Add("执行时间", "d03");
			fields.Add("特殊岗位津贴", "a04");
			fields.Add("各项津贴补贴", "a05");
			fields.Add("山区工龄津贴", "a06");
		}

		/// <summary>
		/// Looks up one stored rule by etype and executes it for this employee. BuildOneData calls
		/// it before reading any employee value.
		/// </summary>
		private void CalculateSalary(int etype)
		{   //执行生成
			// extInfo is built from the context only so that its Scope and Time can be copied into
			// runtime.
			RuntimeInfo extInfo = new RuntimeInfo(context); 

			//构建RuntimeInfo
			RuntimeInfo runtime = new RuntimeInfo();
			runtime.EmpID = emp_id;
			// The run identifies the employee alone: the section and department ids are zero and
			// the department list is empty.
			runtime.SecID = 0;

			runtime.DeptID = 0;
			runtime.DeptIDs = new int[]{};
			runtime.Scope = extInfo.Scope;
			runtime.Time = extInfo.Time;

			// The rule executes as of the context's current date, not bdrq or zxrq.
			DateTime d = Salary.Common.Time.TimeController.CurrentDate(context);

			RuleExecutor ex = null;
			Guid id = Guid.Empty;

			if (etype == 1)
			{
				id = new Guid("9cbc4e79-1586-4f12-bd75-bfe1b18b878b");
			}

			if (etype == 2)
			{
				id = new Guid("38c8196c-f1a7-473c-9364-d7a932f233f4");
			}

			if (etype == 3)
			{
				id = new Guid("b1076d45-af45-4f2b-aa1e-c31cccd5e449");
			}

			if (etype == 4)
			{
				id = new Guid("289e8318-21e7-40c4-b740-36ec2ac1b789");
			}

			// Guid.Empty marks an etype outside 1 to 4; for example, etype 5 loads and executes
			// nothing.
			if (id != Guid.Empty)
			{
				RuleData script = new RuleData(id);
				script = Salary.Rule.Common.RuleDataAccess.GetRuleDataByID(script.ID, context);
				ExceuteInformation elog = ExceuteInformation.GenerateExceuteInformation("执行生成工资", context.Logon);
				ex = new RuleExecutor(script, d, runtime, context, elog.DocumentElement);

				if (ex != null)
				{
					ex.Execute();
				}
			}
		}

		/// <summary>
		/// Fills the dictionary slot by slot. Civil-servant type 1 and institution type 2 take
		/// different branches, with new hires handled apart from others. Most values come from the
		/// latest history record dated on or before bdrq, or from the record whose zxrq equals
		/// this.zxrq.
		/// </summary>
		internal override void BuildOneData()
		{


			string gw;

			Salary.Rule.Parameter.ParameterHelper param = new ParameterHelper();

			Employee emp = new Employee(emp_id);
			emp.SetEnv(context, new Salary.Common.Time.TimeScope(context));
			int etype = emp.Etype.ID;

			// The rule runs before the Employee's values are read below.
			CalculateSalary(etype);

			emp._Caller = this;
			gw = emp["岗位"] as string;

			System.Collections.Specialized.ListDictionary ld = new ListDictionary();


			//单位情况
			int dept_id = (int)emp["单位ID"];
			Department dept = new Department(dept_id);
			//警员职务
			string jycc = (string)emp["是否执行警员职务套改"];
			DateTime csgzsj = (DateTime)emp["参加工作时间"];
			DateTime zzsj = (DateTime)emp["转正时间"];

			int gwygztgtype = (int)emp["公务员套改类型"];

			//转岗情况，公务员套改
			int[] gd = new int[13];

			ExtProperty sx = emp.GetExtPorperty("2017职务序列历史记录");
			// If any series record exists up to bdrq, each one sets its flag. Otherwise the 06
			// wage record for zxrq can reset gwygztgtype to 0.
			if (sx.Select("rq<= '" + bdrq + "'") > 0)
			{
				string zxlx = "";
				while (sx.Next())
				{
					zxlx = (string)sx["职务序列"];
					gd[int.Parse(zxlx)] = 1;
				}
			}
			else
			{
				//职务或等级工资低于原档工资未按新待遇套改
				ExtProperty zg06 = emp.GetExtPorperty("06工资制度历史记录");

				if (zg06.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && zg06.Last())
				{
					string zwdy = (string)zg06["分类职务"];
					if (zwdy == "")
					{
						gwygztgtype = 0;
					}
					// Example: a job wage of 800 plus a level wage of 700 gives 1500, against
					// categorized wages of 600 plus 800, which gives 1400. The old total is
					// higher, so the type drops to 0.
					if (((decimal)zg06["职务工资"] + (decimal)zg06["级别工资"]) > ((decimal)zg06["分类职务工资"] + (decimal)zg06["分类等级工资"]))
					{
						gwygztgtype = 0;
					}
				}
			}

			//变动日期早于套改时间未按新待遇套改
			switch (gwygztgtype)
			{
				case 1:
				case 2:
					if (this.bdrq < new DateTime(2018, 9, 1))
					{
						gwygztgtype = 0;
					}
					break;
				case 3:
				case 4:
					if (this.bdrq < new DateTime(2016, 1, 1))
					{
						gwygztgtype = 0;
					}
					break;
				case 5:
				case 6:
				case 7:
				case 8:
				case 10:
				case 11:
				case 12:
					if (this.bdrq < new DateTime(2019, 6, 1))
					{
						gwygztgtype = 0;
					}
					break;
			}

			bool ZhuanGang = IsZhuanGang();

			//单位情况
			dept.SetEnv(context, new Salary.Common.Time.TimeScope(context));
			// Slots 0 to 5 copy unit and personal details, and the unit name is read under the
			// current time scope.
			ld[fields.GetKey(0)] = dept["单位名称"];
			ld[fields.GetKey(1)] = emp["姓名"];
			ld[fields.GetKey(2)] = EnumDataAccess.GetEnumByID(10, context).GetByKey((string)emp["性别"]);
			ld[fields.GetKey(3)] = emp["出生日期"];
			ld[fields.GetKey(4)] = emp["参加工作时间"];
			ld[fields.GetKey(5)] = emp["参加工作前工龄"];
			//中断工作年限
			int zduglnx = 0;
			ExtProperty dt = emp.GetExtPorperty("93以前中断工龄");
			if (dt.Select("1=1") > 0)
			{
				while (dt.Next())
				{
					int ys = Fetch.Common.PowerTools.DateDiff("m",(DateTime)dt["终止时间"],(DateTime)dt["开始时间"]);
					if (ys > 0)
					{
						// Months become whole years, plus one year when the remainder is six
						// months or more. For example, 30 months gives 2 + 6/6 = 3, and 29 months
						// gives 2 + 5/6 = 2.
						zduglnx = zduglnx + ys / 12 + (ys - (ys / 12) * 12) / 6;
					}
				}
			}
			//扣考核不计算工龄
			ExtProperty dt2 = emp.GetExtPorperty("考核结果历史记录");
			if (dt2.Select("1=1") > 0)
			{
				while (dt2.Next())
				{
					if ((string)dt2["考核结果"] == "6")
					{
						zduglnx++;
					}
				}
			}
			ld[fields.GetKey(6)] = zduglnx;

			// jkm is set only in the type 1 position branch, when a conversion type or post
			// transfer applies. It later routes non-new civil servants to categorized wages.
			bool jkm = false;
			//学历,职务
			ZhuanGang = IsZhuanGang();


			string gwygxl = "";
			int bjrgl = 0;

			//最高学历，不计入工龄的年限
			ExtProperty et = emp.GetExtPorperty("学历历史记录");
			// Records up to bdrq are walked in returned order. The education label keeps the last
			// record's value, while the excluded years add up over all records.
			if (et.Select("rq<=" + context.db.DBString(this.bdrq)) > 0)
			{
				while (et.Next())
				{
					gwygxl = EnumDataAccess.GetEnumByID(5, context).GetByKey((string)et["学历"]);
					bjrgl = bjrgl + (int)et["不计入工龄的年限"];
				}
			}

			ld[fields.GetKey(7)] = gwygxl;
			ld[fields.GetKey(8)] = bjrgl;


			string jyyy = emp["进入单位原因"].ToString();
			// The position slot gets a fixed text for new hires of type 1 or 2 with entry reason
			// "1". All other cases pass both nested checks and look up the post name through a
			// proxy enum keyed by etype.
			if (etype == 2 && jyyy == "1")
			{
				gw = "";
				ld[fields.GetKey(9)] = "新参加";
			}
			if (etype == 1 && jyyy == "1")
			{
				gw = "";
				ld[fields.GetKey(9)] = "新录用";
			}
			if (etype != 2 || jyyy != "1") //非新录用
			{
				if (etype != 1 || jyyy != "1") //非新录用
				{
					if (etype == 2)
					{
						// For type 2, the post code is replaced by the latest post change on or
						// before bdrq.
						ExtProperty gwzd = emp.GetExtPorperty("06事业岗位变动历史记录");
						if (gwzd.Select("rq<=" + context.db.DBString(this.bdrq)) > 0 && gwzd.Last())
						{
							gw = (string)gwzd["岗位"];
						}
					}


					ProxyEnum gwmc = (ProxyEnum)EnumDataAccess.GetEnumByID(83, context);
					gwmc.SetProxyKey(etype.ToString(), context);
					ld[fields.GetKey(9)] = gwmc.GetByKey(gw);
				}
			}

			ld[fields.GetKey(10)] = emp["试用期限"];
			ExtProperty flgzls = emp.GetExtPorperty("浮动工资历史记录");

			// This comparison is strictly before bdrq; with no earlier record the slot is never
			// set.
			if (flgzls.Select("rq<" + context.db.DBString(this.bdrq)) > 0 && flgzls.Last())
			{
				ld[fields.GetKey(11)] = flgzls["浮动工资起始时间"];
			}

			ExtProperty jxls = emp.GetExtPorperty("警衔历史记录");

			// The police rank name and the allowance from parameter 113 at bdrq come from the
			// latest rank record. With no record, the slots are an empty string and 0.
			if (jxls.Select("rq<=" + context.db.DBString(this.bdrq)) > 0)
			{
				if (jxls.Last())
				{
					ld[fields.GetKey(12)] = EnumDataAccess.GetEnumByID(50, context).GetByKey((string)jxls["警衔代码"]);
					ld[fields.GetKey(30)] = param.GetValueEx(113, this.bdrq, new string[]{(string)jxls["警衔代码"]}, "金额", context);
				}
			}
			else
			{
				ld[fields.GetKey(12)] = "";
				ld[fields.GetKey(30)] = 0;
			}



			ProxyEnum jdyy = (ProxyEnum)EnumDataAccess.GetEnumByID(102, context);
			jdyy.SetProxyKey(etype.ToString(), context);


			ld[fields.GetKey(13)] = jdyy.GetByKey((string)emp["进入单位原因"]);
			ld[fields.GetKey(14)] = "";
			ld[fields.GetKey(15)] = "";

			//考核情况
			string khqk = "";
			// Reuses the assessment history for the five years before bdrq's year; for example, a
			// bdrq in 2020 covers 2015 to 2019. Entries read "year label", joined by ';' with the
			// trailing ';' trimmed.
			if (dt2.Select("khnd>=" + (this.bdrq.Year - 5).ToString() + " and khnd<" + this.bdrq.Year.ToString()) > 0)
			{
				while (dt2.Next())
				{
					khqk = khqk + dt2["考核年度"].ToString() + " ";
					khqk = khqk + EnumDataAccess.GetEnumByID(20, context).GetByKey((string)dt2["考核结果"]) + ";";
				}
			}
			ld[fields.GetKey(16)] = khqk.TrimEnd(';');

			//事业部门工种
			int dept_std_type = (int)emp.Department["事业标准类型"];
			int sec_std_type = (int)emp.Section["部门事业标准类型"];


			// Type 2 staff in section standard types 8 and 9 get wages from the two athlete
			// histories instead of the position and wage-system path.
			if (etype == 2 && (sec_std_type == 8 || sec_std_type == 9))
			{

				if (sec_std_type == 8)
				{
					ExtProperty kdgz = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
					// The regional difference applies only when zxrq is before 2018-01-01;
					// otherwise it is 0.
					ld[fields.GetKey(31)] = zxrq < DateTime.Parse("2018-01-01") ? emp["地区差"] : decimal.Parse("0");

					if (kdgz.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && kdgz.Last())
					{
						kdgz = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
						string zxbscjjb = (string)kdgz["执行比赛成绩级别"];
						string zxbscjmc = (string)kdgz["执行比赛成绩名次"];
						string jcjtdc = kdgz["基础津贴档次"].ToString();
						string bdyy1 = (string)kdgz["变动原因"];
						// Pads a one-digit grade, so "5" becomes "05". The grade "00" means no
						// base allowance, so jctjbz stays 0.
						if (jcjtdc.Length == 1)
						{
							jcjtdc = "0" + jcjtdc;
						}
						// Both standards are looked up at the context's current date, not at zxrq.
						decimal dqbz = (decimal)param.GetValueEx(189, Salary.Common.Time.TimeController.CurrentDate(context), new string[]{zxbscjjb,zxbscjmc}, "标准", context);
						decimal jctjbz = 0;
						if (jcjtdc != "00")
						{
							jctjbz = (decimal)param.GetValueEx(188, Salary.Common.Time.TimeController.CurrentDate(context), new string[]{jcjtdc}, "标准", context);
						}

						EnumDataAccess.GetEnumByID(127, context).GetByKey((string)kdgz["执行比赛成绩级别"]);
						ld[fields.GetKey(24)] = "普工";
						ld[fields.GetKey(26)] = dqbz;
						// Change reason "32" shows 0 in the grade slot instead of the stored
						// grade.
						if (bdyy1 == "32")
						{
							ld[fields.GetKey(27)] = 0;
						}
						else
						{
							ld[fields.GetKey(27)] = kdgz["基础津贴档次"].ToString();
						}

						ld[fields.GetKey(29)] = jctjbz;
					}
				}
				if (sec_std_type == 9)
				{
					ExtProperty dsgz = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
					ld[fields.GetKey(31)] = zxrq < DateTime.Parse("2018-01-01") ? emp["地区差"] : decimal.Parse("0");
					if (dsgz.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && dsgz.Last())
					{
						dsgz = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
						string zxdscjjb = (string)dsgz["执行登山成绩级别"];
						string zxdscjmc = (string)dsgz["执行登山成绩名次"];
						string jcjtdc = dsgz["基础津贴档次"].ToString();
						if (jcjtdc.Length == 1)
						{
							jcjtdc = "0" + jcjtdc;
						}

						decimal dqbz = (decimal)param.GetValueEx(190, Salary.Common.Time.TimeController.CurrentDate(context), new string[]{zxdscjjb,zxdscjmc}, "标准", context);
						decimal jctjbz = 0;
						if (jcjtdc != "00")
						{
							jctjbz = (decimal)param.GetValueEx(188, Salary.Common.Time.TimeController.CurrentDate(context), new string[]{jcjtdc}, "标准", context);
						}
						EnumDataAccess.GetEnumByID(129, context).GetByKey((string)dsgz["执行登山成绩级别"]);
						ld[fields.GetKey(24)] = "普工";
						ld[fields.GetKey(26)] = dqbz;

						ld[fields.GetKey(27)] = 0;
						ld[fields.GetKey(29)] = jctjbz;
					}
				}
			}
			else
			{
				string jfsj = "";
				// Post history keyed by date, which lists entries in date order. Two records with
				// the same date, even from different histories, make Add throw.
				SortedList sl = new SortedList();
				ExtProperty kcsj = null;
				if (etype == 1)
				{
					if (gwygztgtype > 0 || ZhuanGang)
					{
						jkm = true;
					}
					kcsj = emp.GetExtPorperty("职务历史记录");
					// For type 1, earlier posts are listed only when a post record falls exactly
					// on bdrq.
					if (kcsj.Select("rq=" + context.db.DBString(this.bdrq)) > 0)
					{

						if (kcsj.Select("rq<" + context.db.DBString(this.bdrq)) > 0)
						{
							while (kcsj.Next())
							{
								sl.Add((DateTime)kcsj["任职时间"], (string)kcsj["职务名称"]);
							}
						}
					}
					else
					{
						if (gwygztgtype > 0 || ZhuanGang)
						{
							jkm = true;
						}
					}
				}
				// Type 2 merges four histories, each limited to records before bdrq, into one
				// date-ordered list.
				if (etype == 2)
				{
					kcsj = emp.GetExtPorperty("行政技术工人技术等级历史记录");
					if (kcsj.Select("rq<" + context.db.DBString(this.bdrq)) > 0)
					{
						while (kcsj.Next())
						{
							sl.Add((DateTime)kcsj["任职时间"], (string)kcsj["技术等级"]);
						}
					}

					kcsj = emp.GetExtPorperty("事业行政职务历史记录");
					if (kcsj.Select("rq<" + context.db.DBString(this.bdrq)) > 0)
					{
						while (kcsj.Next())
						{
							sl.Add((DateTime)kcsj["聘任日期"], (string)kcsj["管理岗位名称"]);
						}
					}

					kcsj = emp.GetExtPorperty("事业专业技术职务历史记录");
					if (kcsj.Select("rq<" + context.db.DBString(this.bdrq)) > 0)
					{
						while (kcsj.Next())
						{
							sl.Add((DateTime)kcsj["聘任日期"], (string)kcsj["职务名称"]);
						}
					}

					kcsj = emp.GetExtPorperty("事业技术等级历史记录");
					if (kcsj.Select("rq<" + context.db.DBString(this.bdrq)) > 0)
					{
						while (kcsj.Next())
						{
							sl.Add((DateTime)kcsj["聘任日期"], (string)kcsj["技术等级名称"]);
						}
					}
				}

				// Produces one line per entry, written as a short date, two spaces, the name and a
				// CRLF.
				for (int i = 0; i < sl.Count; i++)
				{

					jfsj = jfsj + ((DateTime)sl.GetKey(i)).ToShortDateString() + "  " + (string)sl.GetByIndex(i) + "\r\n";
				}
				ld[fields.GetKey(17)] = jfsj;

				// Slots 19 to 23 get defaults here, and the ex-military branches below overwrite
				// them from the latest military record.
				ld[fields.GetKey(18)] = emp["军转年度"];
				ld[fields.GetKey(19)] = "";
				ld[fields.GetKey(20)] = "";
				ld[fields.GetKey(21)] = "";
				ld[fields.GetKey(22)] = 0;
				ld[fields.GetKey(23)] = "";
				if (etype == 1 && bdyy == "14") //军转人事录入
				{
					ExtProperty dt3 = emp.GetExtPorperty("军队转业人员职务历史记录");
					if (dt3.Select("1=1") > 0)
					{
						dt3.Last();
						// A null field shows as an empty string instead of an enum lookup.
						ld[fields.GetKey(19)] = dt3["军官等级"] == null ? "" : EnumDataAccess.GetEnumByID(25, context).GetByKey((string)dt3["军官等级"]);
						ld[fields.GetKey(20)] = dt3["专业技术等级"] == null ? "" : EnumDataAccess.GetEnumByID(30, context).GetByKey((string)dt3["专业技术等级"]);
						ld[fields.GetKey(21)] = dt3["文职干部等级"] == null ? "" : EnumDataAccess.GetEnumByID(30, context).GetByKey((string)dt3["文职干部等级"]);
						ld[fields.GetKey(22)] = dt3["转业职务工资档次"];
					}
				}
				if (etype == 2 && bdyy == "02") //军转人事录入
				{
					ExtProperty dt2a = emp.GetExtPorperty("军队转业人员职务历史记录");
					if (dt2a.Select("1=1") > 0)
					{
						dt2a.Last();
						ld[fields.GetKey(19)] = dt2a["军官等级"] == null ? "" : EnumDataAccess.GetEnumByID(25, context).GetByKey((string)dt2a["军官等级"]);
						ld[fields.GetKey(20)] = dt2a["专业技术等级"] == null ? "" : EnumDataAccess.GetEnumByID(30, context).GetByKey((string)dt2a["专业技术等级"]);
						ld[fields.GetKey(21)] = dt2a["文职干部等级"] == null ? "" : EnumDataAccess.GetEnumByID(30, context).GetByKey((string)dt2a["文职干部等级"]);
						ld[fields.GetKey(22)] = dt2a["转业职务工资档次"];
					}
				}
				// Default regional value; new hires of person type 1 or 2 replace it with the rule
				// class constant, under the same 2018 cut-off.
				ld[fields.GetKey(31)] = zxrq < DateTime.Parse("2018-01-01") ? emp["地区差"] : decimal.Parse("0");
				// For new hires, the grade slots start empty and are filled only when a matching
				// wage record for zxrq exists.
				if (jyyy == "1") //新参加
				{
					ld[fields.GetKey(24)] = "新参加";
					ld[fields.GetKey(27)] = "";
					ld[fields.GetKey(28)] = "";


					if (etype == 1) //公务员新参加按照执行工资表中的
					{
						ExtProperty flg = emp.GetExtPorperty("06工资制度历史记录");
						if (flg.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && flg.Last())
						{
							ld[fields.GetKey(26)] = flg["职务工资"];
							ld[fields.GetKey(29)] = flg["级别工资"];
							ld[fields.GetKey(27)] = flg["级别"];
							ld[fields.GetKey(28)] = flg["级别工资档次"];
						}
					}
					if (etype == 2) //事业新参加按照执行工资表中的
					{
						ExtProperty flg = emp.GetExtPorperty("06工资制度试用期历史记录");
						if (flg.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && flg.Last())
						{
							ld[fields.GetKey(26)] = 0;
							ld[fields.GetKey(29)] = flg["试用期工资"];
						}
					}
					if ((int)emp["人员类型ID"] == 1)
					{
						ld[fields.GetKey(31)] = zxrq < DateTime.Parse("2018-01-01") ? NewXZRule.XinCanJiaDiQiCha : decimal.Parse("0");
					}
					if ((int)emp["人员类型ID"] == 2)
					{
						ld[fields.GetKey(31)] = zxrq < DateTime.Parse("2018-01-01") ? NewSYRule.XinCanJiaDiQiCha : decimal.Parse("0");
					}
				}
				else //非新参加
				{
					if (etype == 1) //公务员非新参加
					{
						ExtProperty flg = emp.GetExtPorperty("06工资制度历史记录");

						if (flg.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && flg.Last())
						{
							decimal flg1 = 0;
							decimal mb = 0;
							// flg1 is the old job-plus-level total and mb the categorized total.
							// An ex-military employee whose old total is higher keeps the table
							// wages even when jkm is set.
							flg1 = (decimal)flg["职务工资"] + (decimal)flg["级别工资"];
							mb = (decimal)flg["分类职务工资"] + (decimal)flg["分类等级工资"];
							bool junzhuanbaoliu = false;

							if (IsJunZhuan && flg1 > mb)
							{
								junzhuanbaoliu = true;
							}
							if (!jkm || junzhuanbaoliu)
							{

								//公务员按表格工资
								DateTime jycsksrq = JingYuanDateTime(emp, jycc, Salary.Common.Time.TimeController.CurrentDate(context), csgzsj, zzsj);

								ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(90, context).GetByKey((string)flg["职务工资待遇"]);

								ld[fields.GetKey(26)] = 0;
								// A non-zero reverse-grade difference is appended, so level 20
								// with difference 2 shows "20倒2"; the grade shows the same way
								// with "浮", as in "3浮1".
								if ((int)flg["倒档差"] == 0)
								{
									ld[fields.GetKey(27)] = flg["级别"].ToString();
								}
								else
								{
									ld[fields.GetKey(27)] = (flg["级别"].ToString() + "倒" + flg["倒档差"].ToString());
								}
								if ((int)flg["浮动档次"] == 0)
								{
									ld[fields.GetKey(28)] = flg["级别工资档次"].ToString();
								}
								else
								{
									ld[fields.GetKey(28)] = flg["级别工资档次"] + "浮" + flg["浮动档次"].ToString();
								}
								ld[fields.GetKey(29)] = 0;
								// calcGZ returns the job wage in element 0 and the level wage in
								// element 1, and these fill slots 26 and 29.
								decimal[] gz = calcGZ(context, this.zxrq, emp, etype, gw, (string)flg["职务工资待遇"], (string)flg["是否领导"], (int)flg["级别"], (int)flg["级别工资档次"], (int)flg["倒档差"], (int)flg["浮动档次"]);

								ld[fields.GetKey(25)] = EnumDataAccess.GetEnumByID(24, context).GetByKey((string)flg["是否领导"]);
								ld[fields.GetKey(26)] = gz[0];
								ld[fields.GetKey(29)] = gz[1];

								// When the police-title conversion flag is "1" and its start date
								// is before zxrq, the title and the record's own wage amounts
								// replace the calculated ones.
								if (jycc == "1" && jycsksrq < this.zxrq)
								{
									ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(143, context).GetByKey((string)flg["警员职务"]);
									ld[fields.GetKey(26)] = (decimal)flg["职务工资"];
									ld[fields.GetKey(29)] = (decimal)flg["级别工资"];
								}
							}
							else
							{
								// Converted or transferred civil servants show the categorized
								// post, grade and wages straight from the record.
								string fzwdy = (string)flg["分类职务"];

								ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(156, context).GetByKey(fzwdy);
								ld[fields.GetKey(26)] = (decimal)flg["分类职务工资"];
								ld[fields.GetKey(27)] = flg["分类等级"].ToString();

								ld[fields.GetKey(28)] = flg["分类档次"].ToString();
								ld[fields.GetKey(29)] = (decimal)flg["分类等级工资"];
							}
						}
					}
					if (etype == 2) //事业非新参加
					{
						// The post code gw chooses the wage history: 1 for management, 2 for
						// professional, 3 for skilled workers and 4 for general workers.
						if (gw == "1")
						{
							ExtProperty gl = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
							if (gl.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && gl.Last())
							{
								ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(18, context).GetByKey((string)gl["岗位工资待遇"]);

								if ((int)gl["浮动薪级"] == 0)
								{
									ld[fields.GetKey(27)] = gl["薪级"].ToString();
								}
								else
								{
									ld[fields.GetKey(27)] = gl["薪级"] + "浮" + gl["浮动薪级"].ToString();
								}
								decimal[] gz = calcGZ(context, this.zxrq, emp, etype, gw, (string) gl["岗位工资待遇"], emp["是否领导职务"].ToString(), (int) gl["薪级"], 0, 0, (int) gl["浮动薪级"]);
								ld[fields.GetKey(26)] = gz[0];
								ld[fields.GetKey(29)] = gz[1];

								// From 2014-10-01, special management categories 3 and 4 add 150
								// and 120 to the job wage; for example, 1000 becomes 1150.
								if (etype == 2 && emp["特殊事业管理岗位类别"]!=null && zxrq>=new DateTime(2014,10,1))
								{
									if ((int)emp["特殊事业管理岗位类别"] == 3)
									{
										ld[fields.GetKey(26)] = gz[0]+(decimal)150;
									}
									if ((int)emp["特殊事业管理岗位类别"] == 4)
									{
										ld[fields.GetKey(26)] = gz[0]+(decimal)120;
									}
								}

							}
						}

						if (gw == "2")
						{
							ExtProperty zy = emp.GetExtPorperty("06工资制度专业技术人员工资历史记录");
							if (zy.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && zy.Last())
							{
								ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(103, context).GetByKey(zy["岗位"].ToString());
								if ((int)zy["浮动薪级"] == 0)
								{
									ld[fields.GetKey(27)] = zy["薪级"].ToString();
								}
								else
								{
									ld[fields.GetKey(27)] = zy["薪级"] + "浮" + zy["浮动薪级"].ToString();
								}
								decimal[] gz = calcGZ(context, this.zxrq, emp, etype, gw, zy["岗位"].ToString(), emp["是否领导职务"].ToString(), (int)zy["薪级"], 0, 0, (int)zy["浮动薪级"]);
								ld[fields.GetKey(26)] = gz[0];
								ld[fields.GetKey(29)] = gz[1];
							}
						}

						if (gw == "3")
						{
							ExtProperty jg = emp.GetExtPorperty("06工资制度技术工人工资历史记录");
							if (jg.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && jg.Last())
							{
								ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(86, context).GetByKey((string)jg["岗位工资待遇"]);

								if ((int)jg["浮动薪级"] == 0)
								{
									ld[fields.GetKey(27)] = jg["薪级"].ToString();
								}
								else
								{
									ld[fields.GetKey(27)] = jg["薪级"] + "浮" + jg["浮动薪级"].ToString();
								}
								if ((string)jg["岗位工资待遇"] == "06")
								{
									return;
								}

								decimal[] gz = calcGZ(context, this.zxrq, emp, etype, gw, (string) jg["岗位工资待遇"], emp["是否领导职务"].ToString(), (int) jg["薪级"], 0, 0, (int) jg["浮动薪级"]);
								ld[fields.GetKey(26)] = gz[0];
								ld[fields.GetKey(29)] = gz[1];

							}
						}

						if (gw == "4")
						{
							ExtProperty ptgr = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");
							if (ptgr.Select("zxrq=" + context.db.DBString(this.zxrq)) > 0 && ptgr.Last())
							{
								ld[fields.GetKey(24)] = "普工";
								if ((int)ptgr["浮动薪级"] == 0)
								{
									ld[fields.GetKey(27)] = ptgr["薪级"].ToString();
								}
								else
								{
									ld[fields.GetKey(27)] = ptgr["薪级"] + "浮" + ptgr["浮动薪级"].ToString();
								}
								decimal[] gz = calcGZ(context,this.zxrq,emp, etype,gw, "06", "",(int) ptgr["薪级"], 0, 0, (int) ptgr["浮动薪级"]);
								ld[fields.GetKey(26)] = gz[0];
								ld[fields.GetKey(29)] = gz[1];
							}
						}

						//军转取高岗位特殊处理
						bool jzqggwbz = false;
						// A non-empty higher post for ex-military staff that differs from gw
						// replaces gw. The job and level wages are then recalculated from the
						// stored level and pay grade, overwriting slots 24, 26 and 29.
						if (((string)emp["军转取高岗位"]) != "" && gw != (string)emp["军转取高岗位"])
						{
							jzqggwbz = true;
							gw = (string)emp["军转取高岗位"];
						}
						if (jzqggwbz)
						{
							string gwdy = (string)emp["军转取高岗位级别"];
							int gwxj = (int)emp["军转取高岗位薪级"];
							ld[fields.GetKey(24)] = EnumDataAccess.GetEnumByID(18, context).GetByKey((string)emp["军转取高岗位级别"]);

							decimal[] gz = calcGZ(context, this.zxrq, emp, etype, gw, gwdy, emp["是否领导职务"].ToString(), gwxj, 0, 0, (int)emp["浮动工资薪级"]);
							ld[fields.GetKey(26)] = gz[0];
							ld[fields.GetKey(29)] = gz[1];
						}
					}
				}
			}

			ld[fields.GetKey(32)] = zxrq;
			ld[fields.GetKey(33)] = emp["特殊岗位津贴"];
			// Combined allowance slot: for example, 100 + 200 + 300 gives 600. Each value must be
			// a decimal for the casts.
			ld[fields.GetKey(34)] = (decimal) emp["物价性补贴"] + (decimal) emp["福利性补贴"] + (decimal) emp["职务岗位津贴"];
			ld[fields.GetKey(35)] = emp["山区工龄津贴"];




			// The filled dictionary is stored together with the employee and the three constructor
			// dates and reason.
			SaveToDb(emp, this.bdrq, this.zxrq, this.bdyy, ld);
		}
		/// <summary>
		/// Returns true when any gwlxflag element from index 1 onward is positive; index 0 is
		/// ignored. For example, {5,0,0} gives false and {0,0,1} gives true.
		/// </summary>
		private bool IsZhuanGang()
		{
			bool zhuangang = false;
			for (int i = 1; i < gwlxflag.Length; i++)
			{
				if (gwlxflag[i] > 0)
				{
					zhuangang = true;
				}
			}
			return zhuangang;
		}
	}
}
