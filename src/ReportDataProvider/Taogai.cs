/*
 * Builds one row of a wage-conversion report for a single employee and saves it with SaveToDb.
 * BuildOneData reads the employee's base record and several history tables, fills a ListDictionary
 * keyed by the report labels that the constructor registers, and covers the values before and
 * after conversion. Employees of type 1 and type 2 take separate branches, and employees of any
 * other type produce no row. For type 2, the wage amounts come from GongZiJinE, which fills two
 * ref outputs from parameter tables. When the unit type is 5, GongZiJinE also leaves its post-wage
 * result in the shared field je1, which BuildOneData reads afterwards.
 */
using System;
using System.Data;
using System.Collections.Specialized;

using Salary.Common;
using Salary.Common.Enum;
using Salary.Common.Report;
using Salary.Common.Time;
using Salary.Common.Context;

using Salary.DataAccess;
using Salary.Rule.Parameter;

using Fetch.Common;

namespace Special.Lanlefen.ReportDataProvider
{

	/// <summary>
	/// A report builder that gathers and saves the data for one employee. Its run depends on the
	/// context, employee, dates and change reason that the constructor receives.
	/// </summary>
	public class Taogai : SpbDataBuilder
	{

		/// <summary>
		/// Set only by GongZiJinE when the unit type is 5, and read later in BuildOneData for that
		/// same unit type. It is never reset, so if no call sets it during a run, it keeps the
		/// value from an earlier run on the same instance, or its starting value of 0.
		/// </summary>
		public decimal je1 = 0;

		/// <summary>
		/// Stores the employee id, the change date bdrq, the effective date zxrq and the change
		/// reason bdyy. BuildOneData uses all of them when it queries history and when it saves the
		/// row.
		/// </summary>
		public Taogai(Context context,int emp_id,DateTime bdrq,DateTime zxrq,string bdyy)
		{
			// The report type label, given to the base builder.
			this.bblx = "06套改";

			this.context = context;
			this.emp_id = emp_id;
			this.bdrq = bdrq;
			this.zxrq = zxrq;	
			this.bdyy = bdyy;
			// The order of the Add calls defines the index that each label gets. BuildOneData
			// reads labels back with fields.GetKey(n), so inserting or reordering an entry shifts
			// every later index and sends values into the wrong columns. Indices 29 to 34 are the
			// post-conversion columns, from the post title (29) to the level wage (34).
			this.fields = new NameValueCollection();
			fields.Add("单位名称" ,"c00");
			fields.Add("部门" ,"c01");
			fields.Add("姓名" ,"c02");
			fields.Add("性别" ,"c03");
			fields.Add("岗位","c04");
			fields.Add("工改前最高学历","c05");
			fields.Add("出生年月","d00");
			fields.Add("参加工作时间","d01");
			fields.Add("参加工作前工龄","n00");
			fields.Add("大专以上不计工龄年限","n01");
			fields.Add("中断工龄(年)","n02");
			fields.Add("工改前特贡高定档次","n03");
			fields.Add("地区工资补贴","a00");
			fields.Add("工改前最后一次浮动工资执行时间","d02");
			fields.Add("工改套改年限","n04");
			fields.Add("工改职务任职年限","n05");
			fields.Add("工改低一级职务任职年限","n06");
			fields.Add("工改时应发工资数","a01");
			fields.Add("1993年以来考核结果","c06");
			fields.Add("套改前工资职务（等级）","c07");
			fields.Add("套改前工资档次","c08");
			fields.Add("套改前工资职务工资额","a02");
			fields.Add("套改前工资级别","c09");
			fields.Add("套改前工资级别工资额","a03");
			fields.Add("套改前工资基础工资","a04");
			fields.Add("套改前工资工龄工资","a05");
			fields.Add("套改前工资活工资比例","n07");
			fields.Add("套改前工资活工资额","a06");
			fields.Add("套改前工资基本工资合计","a07");
			fields.Add("套改后工资职务（岗位）","c10");
			fields.Add("套改后工资是否领导职务","c11");
			fields.Add("套改后工资职务工资额","a08");
			fields.Add("套改后工资级别（薪级）","c12");
			fields.Add("套改后工资档次","c13");
			fields.Add("套改后工资级别工资额","a09");
		}

		/// <summary>
		/// Fills the data dictionary in a fixed order: identity, education and service years,
		/// interrupted years, conversion years, appraisal history, default wage values,
		/// pre-conversion wages and post-conversion wages. It saves once at the end. Later writes
		/// to the same key overwrite earlier ones, so the order of the blocks decides which value
		/// wins.
		/// </summary>
		internal override void BuildOneData()
		{
			Employee emp = new Employee(emp_id);
			// If the employee environment cannot be set for the current time scope, nothing is
			// built or saved.
			if(!emp.SetEnv(context,new TimeScope(context))) return;

			emp._Caller = this;

			// Only employee types 1 and 2 get a row, so every other type returns here without
			// saving.
			int etype = emp.Etype.ID;
			if(etype != 1 && etype != 2)
				return;
			string gw = emp["岗位"] as string;

			ListDictionary data = new ListDictionary();

			int depno = (int)emp["单位ID"];
			int secno = (int)emp["部门ID"];
			Department dep = new Department(depno);
			dep.SetEnv(context,new TimeScope(context));
			// GetKey(0) returns the first registered label, so the report data is keyed by label
			// text and not by column code.
			data[fields.GetKey(0)] = dep["单位名称"];

			Salary.DataAccess.Section sec = new Section(depno,secno);
			sec.SetEnv(context,new TimeScope(context));
			data[fields.GetKey(1)] = sec["部门名称"];
			data[fields.GetKey(2)] = emp["姓名"];			
			// The stored gender code is turned into its display text through enum table 10.
			data[fields.GetKey(3)] = Salary.Common.Enum.EnumDataAccess.GetEnumByID(10,context).GetByKey((string)emp["性别"]);
			// Enum 83 is a proxy enum: its proxy key is set to the employee type first, so the
			// same post code can map to different text for each type.
			ProxyEnum et = (ProxyEnum)Salary.Common.Enum.EnumDataAccess.GetEnumByID(83,context);
			et.SetProxyKey(etype.ToString(),context);
			data[fields.GetKey(4)] = et.GetByKey(gw);
			
			/// --- 最高学历 ----			
			string gygz1985Xueli ="";
			int gygz1985bjgw = 0;
			ExtProperty p = emp.GetExtPorperty("学历历史记录");
			// Only education records dated before bdrq are read. The loop overwrites the education
			// text each time, so the last record read wins, while the years that do not count as
			// service are added up across all records. With no matching record, the text stays
			// empty and the sum stays 0.
			if(p.Select("rq<"+context.db.DBString(bdrq)) > 0)
			{
				while(p.Next())
				{
					gygz1985Xueli = Salary.Common.Enum.EnumDataAccess.GetEnumByID(5,context).GetByKey((string)p["学历"]);
					gygz1985bjgw += (int)p["不计入工龄的年限"];
				}
			}
			data[fields.GetKey(5)] = gygz1985Xueli;
			data[fields.GetKey(9)] = gygz1985bjgw;
			// -----------------

			data[fields.GetKey(6)] = emp["出生日期"];
			data[fields.GetKey(7)] = emp["参加工作时间"];
			data[fields.GetKey(8)] = emp["参加工作前工龄"];
			
			//  ---- 中断工龄 ----
			int gygzZhongDuan = 0;
			ExtProperty p1 = emp.GetExtPorperty("93以前中断工龄");
			// Each period's length in months is turned into years, with a remainder of six or more
			// months counted as one more year. Only positive month counts are added.
			if(p1.Select("1=1")>0)
			{
				while(p1.Next())
				{
					int tmp = PowerTools.DateDiff("m",(DateTime)p1["终止时间"],(DateTime)p1["开始时间"]);
					if(tmp > 0)
					{
						// For example, 19 months gives 19/12 = 1 plus (19-12)/6 = 1, so 2 years.
						// 17 months gives 1 plus 5/6 = 0, so 1 year.
						gygzZhongDuan += (tmp/12+(tmp-tmp/12*12)/6);
					}
				}
			}
			/// ---- 返部队还有工约续交 ---
			ExtProperty p2 = emp.GetExtPorperty("考核结果历史记录");
			// For appraisal years before 2006, each record whose result code is "6" adds one more
			// year to the interrupted service total.
			if(p2.Select("khnd<2006") > 0)
			{
				while(p2.Next())
				{
					if((string)p2["考核结果"] == "6")
						gygzZhongDuan++;
				}
			}
			data[fields.GetKey(10)] = gygzZhongDuan;

			/// ---- 套改年限 ----
			ExtProperty p3 = emp.GetExtPorperty("06工资套改信息");
			// The last conversion-info record supplies the three year counts. With no record, keys
			// 14 to 16 are never set.
			if(p3.Select("1=1")>0 && p3.Last())
			{
				data[fields.GetKey(14)] = p3["套改年限"];
				data[fields.GetKey(15)] = p3["现任职务任职年限"];
				data[fields.GetKey(16)] = p3["低一任职务任职年限"];
			}
            
			/// --- 1993年以来的考核结果 ---
			string khjg="";
			// p2 is queried again with a narrower year range, so this loop reads a fresh result
			// set, not the remains of the loop above.
			if(p2.Select("khnd<2006 and khnd>=1993") > 0)
			{
				while(p2.Next())
				{
                    khjg += p2["考核年度"].ToString() + " ";                    
					string kh1 = EnumDataAccess.GetEnumByID(20,context).GetByKey((string) p2["考核结果"]);
                    // The result text is split on the full-width opening bracket. For a value
                    // shaped "A（B）", type 1 keeps "A" and type 2 keeps "B" without its closing
                    // bracket. Text with no bracket is used unchanged for both types.
                    string[] kh1s = kh1.Split('（');
                    string kh1g = kh1s[0];
                    if ((kh1s.Length == 2) && (etype == 2))
                    {
                        string kh1sx = kh1s[1];
                        kh1g = kh1sx.TrimEnd('）');
                    }
                    
					khjg +=kh1g+";";
				}				
			}
            // Entries build up as "year result;", so trimming removes the last separator. With no
            // records the column is an empty string.
            data[fields.GetKey(18)] = khjg.TrimEnd(';');

			/// --- 初始化套改信息 --
			data[fields.GetKey(11)] = 0;
            data[fields.GetKey(12)] = 0m;
            data[fields.GetKey(17)] = 0m;
            data[fields.GetKey(19)] = "";
            data[fields.GetKey(20)] = "";
			data[fields.GetKey(21)] = 0m;
            data[fields.GetKey(22)] = "";
            data[fields.GetKey(23)] = 0m;
            data[fields.GetKey(24)] = 0m;
            data[fields.GetKey(25)] = 0m;
			data[fields.GetKey(26)] = 0;
			data[fields.GetKey(27)] = 0m;
			data[fields.GetKey(28)] = 0m;


			/// --工改前信息
			if(etype == 1)
			{			
				// Type 1 pre-conversion wages come from the last record of this table. Without
				// one, the defaults above stay in place.
				ExtProperty p4 = emp.GetExtPorperty("06工改前工资信息");
				if(p4.Select("1=1") >0 && p4.Last())
				{
					data[fields.GetKey(11)] = p4["工改前高定档次"];
					data[fields.GetKey(12)] = p4["工改前地区差"];
					object dt = p4["工改前浮动工资执行时间"];
					data[fields.GetKey(13)] = p4["工改前浮动工资执行时间"];
					data[fields.GetKey(17)] = p4["应发数"];

					// --- 以下是工改前的工资信息 ---
					data[fields.GetKey(19)] = EnumDataAccess.GetEnumByID(90,context).GetByKey((string)p4["职务（等级）"]); 
					// 档次
					string ddongzhuang = p4["档次"].ToString();
                    // The floating grade is added only when it is neither "0" nor empty. For
                    // example, grade "5" with floating grade "2" is shown as "5浮2".
                    if (p4["浮动档次"].ToString() != "0" && p4["浮动档次"].ToString() != "")
					{
						ddongzhuang = ddongzhuang+"浮"+p4["浮动档次"].ToString();
					}
					data[fields.GetKey(20)] = ddongzhuang;
					data[fields.GetKey(21)] = p4["职务（等级）工资额"];

					// 级别
					string jbie = p4["级别"].ToString();
                    // A nonzero offset adds a suffix to the level. For example, level "10" with
                    // offset 1 becomes "10倒1".
                    if (((int)p4["倒级差"]) != 0)
					{
						jbie = jbie+"倒"+p4["倒级差"].ToString();
					}
					data[fields.GetKey(22)] = jbie;
					// When the level wage is 0, the technical-grade wage is reported in its place.
					data[fields.GetKey(23)] = ((decimal)p4["级别工资额"] != 0)?p4["级别工资额"]:p4["技术等级工资"];
					data[fields.GetKey(24)] = p4["基础工资"];
					data[fields.GetKey(25)] = p4["工龄工资"];
					data[fields.GetKey(26)] = p4["活工资比例"];
					data[fields.GetKey(27)] = p4["活工资额"];
					data[fields.GetKey(28)] = p4["基本工资合计"];
					// --------------------------------
				}
			}
			if(etype == 2)
			{
					// The department and section standard types both decide how type 2
					// pre-conversion wages are read. Only the section value tid picks the branch
					// below.
					int bid = (int)emp.Department["事业标准类型"];
					int tid  = (int)emp.Section["部门事业标准类型"];

					string gwo = gw;

					// Codes 8 and 9 read two separate allowance-style tables. Every other code, 0
					// included, reads the general table in the default branch.
					switch (tid)
					{
						case 8: 
							 
							ExtProperty ext = emp.GetExtPorperty("06工改前运动员工资制度信息");
							if(ext.Select("1=1") > 0 && ext.Last())
							{
								data[fields.GetKey(11)] = ext["06年6月高定档次"];
								data[fields.GetKey(12)] = ext["06年6月地区差"];
								data[fields.GetKey(17)] = ext["06年6月应发工资"];
								string djijb = (string)ext["06年6月成绩的比赛层次"];
								string djimc = (string)ext["06年6月成绩的比赛名次"];							

								// Both allowance branches report a fixed title with no grade, and
								// report the performance and base allowances where the other
								// branch reports post and level wages.
								data[fields.GetKey(19)] = "普工";														
								data[fields.GetKey(20)] = "";
								data[fields.GetKey(21)] = ext["06年6月成绩津贴"];
								string djibtd = ext["06年6月基础津贴档次"].ToString();
								data[fields.GetKey(22)] = djibtd;
								data[fields.GetKey(23)] = ext["06年6月基础津贴"];
								// The base-wage column is set to 0, and the seniority and
								// live-wage amount columns keep their defaults.
								data[fields.GetKey(24)] = 0;
								int hgz = (int)ext["活工资比例"];
								decimal jbgz = (decimal)ext["06年6月基本工资"];
								data[fields.GetKey(26)] = hgz;
								data[fields.GetKey(28)] = jbgz;				
							}							
							break;
						case 9: 
							ExtProperty ext9 = emp.GetExtPorperty("06工改前登山运动员工资制度信息");
							if(ext9.Select("1=1") > 0 && ext9.Last())
							{
								data[fields.GetKey(11)]  = ext9["06年6月高定档次"];
								data[fields.GetKey(12)] = ext9["06年6月地区差"];
								data[fields.GetKey(17)] = ext9["06年6月应发工资"];
								string djijb = (string)ext9["06年6月成绩的登山层次"];
								string djimc = (string)ext9["06年6月成绩的登山名次"];							
								
								data[fields.GetKey(19)] = "普工";														
								data[fields.GetKey(20)] = "";
								data[fields.GetKey(21)] = ext9["06年6月成绩津贴"];
								string djibtd = ext9["06年6月基础津贴档次"].ToString();
								data[fields.GetKey(22)] = djibtd;
								data[fields.GetKey(23)] = ext9["06年6月基础津贴"];
								data[fields.GetKey(24)] = 0;
								int hgz = (int)ext9["活工资比例"];							
								decimal jbgz = (decimal)ext9["06年6月基本工资"];
								data[fields.GetKey(26)] = hgz;
								data[fields.GetKey(28)] = jbgz;			
							}						
							break;
						default: 
							
							ExtProperty p5 = emp.GetExtPorperty("06工改前事业工资制度信息");
							if(p5.Select("1=1") > 0 && p5.Last())
							{
								// The post recorded in this history replaces gwo, so the proxy
								// title lookup and the "4" check below use the older post and not
								// the current one.
								gwo = (string)p5["06年六月岗位"];
								data[fields.GetKey(11)] = p5["06年6月高定档次"];
								data[fields.GetKey(12)] = p5["06年6月地区差"];
								data[fields.GetKey(13)] = p5["工改前浮动工资执行时间"];
								data[fields.GetKey(17)] = p5["06年6月应发工资"];

								// --- 以下是工改前的工资信息 ---
								ProxyEnum pzw = (ProxyEnum)EnumDataAccess.GetEnumByID(115,context);
								// Enum 115 resolves the title in the context of the post code set
								// as its proxy key.
								pzw.SetProxyKey(gwo,context);
								data[fields.GetKey(19)] = pzw.GetByKey((string)p5["06年6月职务工资待遇"]);
								// Post "4" always reports the fixed title, whatever the enum
								// returns.
								if(gwo == "4")
									data[fields.GetKey(19)] = "普工";
								// 档次
								string ddongzhuang = p5["06年6月职务工资档次"].ToString();
                                // The empty-string test runs first, so the int cast is reached
                                // only when a value is present.
                                if (p5["06年6月浮动档次"].ToString() != "" && (int)p5["06年6月浮动档次"] != 0)
								{
									ddongzhuang = ddongzhuang+"浮"+p5["06年6月浮动档次"].ToString();
								}
								data[fields.GetKey(20)] = ddongzhuang;
								data[fields.GetKey(21)] = p5["06年6月职务工资"];

								// 级别
								string jbie = p5["06年6月级别"].ToString();
                                if ((int)p5["06年6月倒级差"] != 0)
								{
									jbie = jbie+"倒"+p5["06年6月倒级差"].ToString();
								}
								data[fields.GetKey(22)] = jbie;
								data[fields.GetKey(23)] = p5["06年6月级别工资"];
								data[fields.GetKey(24)] = 0;
								data[fields.GetKey(25)] = p5["06年6月工龄工资"];
								int hgz = (int)p5["活工资比例"];
								decimal hgze = (decimal)p5["06年6月活工资额"];							
								decimal jbgz = (decimal)p5["06年6月基本工资"];
								// A live-wage ratio above 30 is capped at 30. The live-wage amount
								// and the basic-wage total are then recomputed instead of taken
								// from the record.
								if(hgz > 30)
								{
									hgz = 30;
									// The amount is the post wage times 3/7, so that it makes up
									// 30% of the post wage plus the amount. For example, a post
									// wage of 700 gives 300, and 300 / (700 + 300) = 30%. The
									// total adds the post, level and seniority wages to this
									// amount.
									hgze = ((decimal)p5["06年6月职务工资"]*3/7);
									jbgz = (decimal)p5["06年6月职务工资"] 
										+ (decimal)p5["06年6月级别工资"] 
										+ 0 
										+ (decimal)p5["06年6月工龄工资"]
										+ hgze;
								}
								data[fields.GetKey(26)] = hgz;
								data[fields.GetKey(27)] = hgze;
								data[fields.GetKey(28)] = jbgz;
								// --------------------------------
							}
							break;
					}
			}
					// A single helper serves every parameter-table lookup in the post-conversion
					// block. Each GetValueEx call passes a table id, a date, key values and a
					// column name.
					ParameterHelper helper = new ParameterHelper();

					//--- 得到岗位从 74 变化而来 ,老的代码继续沿用

					if(etype == 2)
					{
						// For type 2, gw is replaced by the post in the last change record on or
						// before the cutoff date fixed in the code. Every gw test from here on
						// uses that value.
						ExtProperty pgw = emp.GetExtPorperty("06事业岗位变动历史记录");
						if (pgw.Select("rq<=" +context.db.DBString(new DateTime(2006,7,1))) > 0 && pgw.Last())
						{
							gw=(string)pgw["岗位"];
						}
					}					

					// && binds tighter than ||, so this reads as (type 1 and reason "11") or (type
					// 2 and reason "14"). These are newly joined employees, and they get a fixed
					// title and no leader flag.
					if(etype == 1 && bdyy == "11" || etype == 2 && bdyy == "14")
					{
						data[fields.GetKey(29)] = "新参加";
						data[fields.GetKey(30)] = "";

						if(etype ==1 && bdyy == "11") //工 改
						{
							ExtProperty p6 = emp.GetExtPorperty("06工资制度历史记录");
							// Post and level values come from the wage record whose effective date
							// equals the fixed cutoff. Without one, keys 31 to 34 are left unset.
							if (p6.Select("zxrq=" +context.db.DBString(new DateTime(2006,7,1))) > 0 && p6.Last())
							{
								data[fields.GetKey(31)] = p6["职务工资"];
								data[fields.GetKey(34)] = p6["级别工资"];
								data[fields.GetKey(32)] = p6["级别"];
								data[fields.GetKey(33)] = p6["级别工资档次"];
							}
						}
						// Type 2 newcomers report only a probation wage, with a level wage of 0
						// and empty level and grade.
						if(etype == 2 && bdyy == "14")
						{
							ExtProperty p6 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if (p6.Select("zxrq=" +context.db.DBString(new DateTime(2006,7,1))) > 0 && p6.Last())
							{
								data[fields.GetKey(31)] = p6["试用期工资"];
								data[fields.GetKey(34)] = 0;
							}
							data[fields.GetKey(32)] = "";
							data[fields.GetKey(33)] = "";
						}
					}
					else
					{
						if(etype ==1 )
						{
							ExtProperty p6 = emp.GetExtPorperty("06工资制度历史记录");
							// Type 1 conversions use the last wage record with change reason "15".
							// Without one, keys 29 and 31 to 34 keep whatever was set earlier, or
							// stay unset.
							if (p6.Select("bdyy='15'") > 0 && p6.Last())
							{
								data[fields.GetKey(29)] =EnumDataAccess.GetEnumByID(90,context).GetByKey((string)p6["职务工资待遇"]);
								if(p6["是否领导"]!=null && p6["是否领导"]!=DBNull.Value)
								{
									data[fields.GetKey(30)] =EnumDataAccess.GetEnumByID(24,context).GetByKey(p6["是否领导"].ToString());
								}
								data[fields.GetKey(32)] = p6["级别"];
								// dcdc ends up as the grade plus any offset and floating grade,
								// and strdcdc shows each part. For example, grade 3 with offset 1
								// and floating grade 2 gives "3倒1浮2" and dcdc 6.
								int dcdc = (int)p6["级别工资档次"];
								string strdcdc = dcdc.ToString();
								object dd = p6["倒档差"];
								// upgrde keeps the grade without adjustments. The offset branch
								// looks up the level wage at this grade and then adds the step
								// difference separately.
								int upgrde = dcdc;
								decimal Wgz=0;
								decimal Hgz=0;
								decimal Djcz=0;
								if(dd != null && dd != DBNull.Value && (int)dd != 0)
								{
									strdcdc = strdcdc+"倒"+dd.ToString();
									dcdc = dcdc + (int)dd;
								}
								object ffdd = p6["浮动档次"];
								if(ffdd != null && ffdd != DBNull.Value && (int)ffdd != 0)
								{
									strdcdc = strdcdc+"浮"+ffdd.ToString();
									dcdc = dcdc + (int)ffdd;
								}
								data[fields.GetKey(33)] = strdcdc;

								//--- 2006.6.10 2360 号文件中的规定
								data[fields.GetKey(34)] = 0;

								// With a nonzero offset, the level wage is the table value at the
								// unadjusted grade plus Djcz. Djcz is a number of steps times the
								// difference between grade 2 and grade 1 of the same level.
								if(dd != null && dd != DBNull.Value && (int)dd != 0)
								{
									// 1. 党政群 领导
									if(gw == "1")
									{
										// An offset of exactly 1 adds one step and ignores any
										// floating grade. Larger offsets multiply the step by
										// offset plus floating grade.
										if((int)dd == 1)
										{
											Wgz = (decimal)helper.GetValueEx(115,bdrq,new string[]{p6["级别"].ToString(),"1"},"级别工资",context);
											Hgz = (decimal)helper.GetValueEx(115,bdrq,new string[]{p6["级别"].ToString(),"2"},"级别工资",context);
											Djcz= Hgz - Wgz;
										}
										else
										{
											Wgz = (decimal)helper.GetValueEx(115,bdrq,new string[]{p6["级别"].ToString(),"1"},"级别工资",context);
											Hgz = (decimal)helper.GetValueEx(115,bdrq,new string[]{p6["级别"].ToString(),"2"},"级别工资",context);
											// For example, an offset of 2 and a floating grade of
											// 1 with a step of 40 give Djcz = 3 × 40 = 120.
											Djcz= ((int)dd + (ffdd != null && ffdd != DBNull.Value ? (int)ffdd : 0))*(Hgz-Wgz);
										}
										data[fields.GetKey(31)] = helper.GetValueEx(114,bdrq,new string[]{((string)p6["职务工资待遇"]),p6["是否领导"].ToString()},"职务工资",context);
										// Post "1" reads the post wage from table 114 by title and
										// leader flag, and the level wage from table 115. Post "4"
										// uses the same steps below with tables 118 and 117.
										data[fields.GetKey(34)] = (decimal)helper.GetValueEx(115,bdrq,new string[]{p6["级别"].ToString(),upgrde.ToString()},"级别工资",context)+Djcz;
									}

									// 2. 为工勤 技术工人

									if(gw == "4")
									{
										if((int)dd == 1)
										{
											Wgz = (decimal)helper.GetValueEx(117,bdrq,new string[]{p6["级别"].ToString(),"1"},"级别工资",context);
											Hgz = (decimal)helper.GetValueEx(117,bdrq,new string[]{p6["级别"].ToString(),"2"},"级别工资",context);
											Djcz= Hgz - Wgz;
										}
										else
										{
											Wgz = (decimal)helper.GetValueEx(117,bdrq,new string[]{p6["级别"].ToString(),"1"},"级别工资",context);
											Hgz = (decimal)helper.GetValueEx(117,bdrq,new string[]{p6["级别"].ToString(),"2"},"级别工资",context);
											Djcz= ((int)dd + (ffdd != null && ffdd != DBNull.Value ? (int)ffdd : 0))*(Hgz-Wgz);
										}

										data[fields.GetKey(31)] = helper.GetValueEx(118,bdrq,new string[]{((string)p6["职务工资待遇"]),p6["是否领导"].ToString()},"职务工资",context);
										data[fields.GetKey(34)] = (decimal)helper.GetValueEx(117,bdrq,new string[]{p6["级别"].ToString(),upgrde.ToString()},"级别工资",context)+Djcz;
									}
								}
								else
								{
									// 1. 党政群 领导
									if(gw == "1")
									{
										data[fields.GetKey(31)] = helper.GetValueEx(114,bdrq,new string[]{((string)p6["职务工资待遇"]),p6["是否领导"].ToString()},"职务工资",context);
										data[fields.GetKey(34)] = (decimal)helper.GetValueEx(115,bdrq,new string[]{p6["级别"].ToString(),dcdc.ToString()},"级别工资",context);
									}
									// 2. 为工勤 技术工人
									if(gw == "4")
									{
										// With no offset, the adjusted grade dcdc is used
										// directly. Post "4" here reads its values by title from
										// other columns of tables 118 and 117.
										data[fields.GetKey(31)] = helper.GetValueEx(118,bdrq,new string[]{((string)p6["职务工资待遇"])},"技术等级工资",context);
										data[fields.GetKey(34)] = (decimal)helper.GetValueEx(117,bdrq,new string[]{((string)p6["职务工资待遇"]),dcdc.ToString()},"技术工人岗位工资",context);
									}
									// Post "5" reads a single wage by grade and reports a level
									// wage of 0.
									if(gw == "5")
									{
										data[fields.GetKey(31)] = helper.GetValueEx(119,bdrq,new string[]{dcdc.ToString()},"普通工人岗位工资",context);
										data[fields.GetKey(34)] = 0;
									}
								}

							}							
						}

						if(etype ==2 )
						{
							decimal tmp1 = 0,tmp2 = 0;
							data[fields.GetKey(30)] = "";
							// The unit type comes from the section when that value is nonzero, and
							// otherwise from the department. For example, section 0 and department
							// 3 give 3, while section 5 gives 5.
							int sydwlx = 0;
							int bbid = (int)emp.Department["事业标准类型"];
							int tbid  = (int)emp.Section["部门事业标准类型"];
							switch (tbid)
							{
								case 0:
									sydwlx = bbid;
									break;
								default:
									sydwlx = tbid;
									break;
							}

							// The branch is chosen by the section value tbid, not by sydwlx. A
							// department-level 8 or 9 with section 0 therefore takes the default
							// branch.
							switch (tbid)
							{
								case 8: 								
									if(true)
									{
										ExtProperty pt = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
										// Records with change reason "01" or "29" are both
										// accepted, and the first Select that finds rows decides
										// which result set Last moves through.
										if (pt.Select("bdyy='01'") > 0 || pt.Select("bdyy='29'") > 0) 
										{
											
											if(pt.Last())
											{
												pt = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
												string djijibie = (string)pt["执行比赛成绩级别"];
												string djimc = (string)pt["执行比赛成绩名次"];
												string jbtdbdc = pt["基础津贴档次"].ToString();
												data[fields.GetKey(29)] = "普工";
												data[fields.GetKey(32)] = jbtdbdc;
												data[fields.GetKey(33)] = "";

												// 2360 号文中规定

												if(jbtdbdc.Length == 1)
													jbtdbdc = "0"+jbtdbdc;

												// The allowance grade is padded to two characters
												// ("3" becomes "03") before the lookup. Grade "00"
												// skips the base-allowance lookup, so tmp2 stays 0.
												tmp1 = (decimal)helper.GetValueEx(189,zxrq,new string[]{djijibie,djimc},"标准",context);
												if(jbtdbdc != "00")
													tmp2 = (decimal)helper.GetValueEx(188,zxrq,new string[]{jbtdbdc},"标准",context);
											}											
										}
										// Whenever a reason "29" record exists, the level column
										// is set to 0, replacing the grade written above.
										if (pt.Select("bdyy='29'") > 0)
											data[fields.GetKey(32)] = 0;
									}
									break;
								case 9: 									
									if(true)
									{										
										ExtProperty pt = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
										if (pt.Select("bdyy='01'") > 0 || pt.Select("bdyy='29'") > 0) 
										{
											if(pt.Last())
											{
												pt = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
												string djijibie = (string)pt["执行登山成绩级别"];
												string djimc = (string)pt["执行登山成绩名次"];
												string jbtdbdc = pt["基础津贴档次"].ToString();
												data[fields.GetKey(29)] = "普工";
												data[fields.GetKey(32)] = jbtdbdc;
												data[fields.GetKey(33)] = "";

												// 2360 号文中规定

												if(jbtdbdc.Length == 1)
													jbtdbdc = "0"+jbtdbdc;

												// This branch looks its values up by the current
												// context date, while the branch above uses zxrq.
												tmp1 = (decimal)helper.GetValueEx(190,Salary.Common.Time.TimeController.CurrentDate(context),new string[]{djijibie,djimc},"标准",context);
												if(jbtdbdc != "00")
													tmp2 = (decimal)helper.GetValueEx(188,Salary.Common.Time.TimeController.CurrentDate(context),new string[]{jbtdbdc},"标准",context);
											}											
										}
										if (pt.Select("bdyy='29'") > 0)
											data[fields.GetKey(32)] = 0;
									}
									break;
								default: 
									
									if(gw == "1")
									{
										ExtProperty p6 = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
										if(p6.Select("bdyy='01'") > 0 && p6.Last())
										{			
											// The salary level plus any floating level becomes the
											// level used for lookups. For example, level 12 with
											// floating level 2 shows "12浮2" and looks up level 14.
											int xinji = (int)p6["薪级"];
											string strxinji = xinji.ToString();
											object dd = p6["浮动薪级"];
											if(dd != null && dd != DBNull.Value && (int)dd != 0)
											{
												strxinji = strxinji+"浮"+dd.ToString();
												xinji = xinji + (int)dd;
											}
											data[fields.GetKey(29)] = EnumDataAccess.GetEnumByID(18,context).GetByKey((string)p6["岗位工资待遇"]);
											data[fields.GetKey(32)] = strxinji;
											data[fields.GetKey(33)] = "";
											// GongZiJinE fills tmp1 (post wage) and tmp2 (level
											// wage) for unit type sydwlx. Its return value is
											// ignored, so on failure both stay 0 unless set
											// earlier.
											GongZiJinE(bdrq,sydwlx,"1",ref tmp1,ref tmp2,int.Parse(p6["岗位工资待遇"].ToString()),xinji,emp);
										}
									}

									if(gw == "2")
									{
										ExtProperty p6 = emp.GetExtPorperty("06工资制度专业技术人员工资历史记录");

										if(p6.Select("bdyy='01'") > 0 && p6.Last())
										{			
											int xinji = (int)p6["薪级"];
											string strxinji = xinji.ToString();
											object dd = p6["浮动薪级"];
											if(dd != null && dd != DBNull.Value && (int)dd != 0)
											{
												strxinji = strxinji+"浮"+dd.ToString();
												xinji = xinji + (int)dd;
											}
											data[fields.GetKey(29)] = EnumDataAccess.GetEnumByID(103,context).GetByKey(p6["岗位"].ToString());
											data[fields.GetKey(32)] = strxinji;
											data[fields.GetKey(33)] = "";
											GongZiJinE(bdrq,sydwlx,"2",ref tmp1,ref tmp2,int.Parse(p6["岗位"].ToString()),xinji,emp);
										}
									}

									if(gw == "3")
									{
										ExtProperty p6 = emp.GetExtPorperty("06工资制度技术工人工资历史记录");

										if(p6.Select("bdyy='01'") > 0 && p6.Last())
										{			
											int xinji = (int)p6["薪级"];
											string strxinji = xinji.ToString();
											object dd = p6["浮动薪级"];
											if(dd != null && dd != DBNull.Value && (int)dd != 0)
											{
												strxinji = strxinji+"浮"+dd.ToString();
												xinji = xinji + (int)dd;
											}
											data[fields.GetKey(29)] = EnumDataAccess.GetEnumByID(86,context).GetByKey((string)p6["岗位工资待遇"]);
											data[fields.GetKey(32)] = strxinji;
											data[fields.GetKey(33)] = "";
											GongZiJinE(bdrq,sydwlx,"3",ref tmp1,ref tmp2,int.Parse(p6["岗位"].ToString()),xinji,emp);
										}
									}


									if(gw == "4")
									{
										ExtProperty p6 = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");

										if(p6.Select("bdyy='01'") > 0 && p6.Last())
										{			
											int xinji = (int)p6["薪级"];
											string strxinji = xinji.ToString();
											object dd = p6["浮动薪级"];
											if(dd != null && dd != DBNull.Value && (int)dd != 0)
											{
												strxinji = strxinji+"浮"+dd.ToString();
												xinji = xinji + (int)dd;
											}
											data[fields.GetKey(29)] = "普工";
											data[fields.GetKey(32)] = strxinji;
											data[fields.GetKey(33)] = "";
											// Ordinary workers always pass post level 1, matching
											// the fixed key that GongZiJinE uses for status "4".
											GongZiJinE(bdrq,sydwlx,"4",ref tmp1,ref tmp2,1,xinji,emp);
										}
									}
									break;
							}

							bool flag=false;
							// Pay standards "02", "03", "11" and "15" set flag. Together with post
							// "2", this triggers the 10% increase below.
							switch((string)emp["执行工资标准"])
							{
								case("02"):
								case("03"):
								case("11"):
								case("15"):
									flag=true;
									break;
								default:
									flag=false;
									break;
							}
							//--- 长期无出国任务或待遇增加10%的正常执行10%。
							if(etype ==2)
							{
								// Both wages are multiplied by 1.1 (1000 becomes 1100) and passed
								// through RoundUp with the "0" pattern. This applies when the
								// employee is marked for the increase, or for post "2" under a
								// flagged standard.
								if((int)emp["增10%"] == 1 || (flag && gw == "2"))
								{
									tmp1 = PowerTools.RoundUp(tmp1*(decimal)1.1,"0");								
									tmp2 = PowerTools.RoundUp(tmp2*(decimal)1.1,"0");
								}
							}                            

							// Key 31 takes the post wage and key 34 the level wage, after any
							// increase. The unit-type-5 block below can still replace key 31.
							data[fields.GetKey(31)] = tmp1;
							data[fields.GetKey(34)] = tmp2;

							// For unit type 5, the post wage is replaced either by je1 or by a
							// ship-post table lookup. je1 holds the post wage that GongZiJinE
							// computed, before any 10% increase.
							if(etype == 2 && sydwlx == 5)
							{
								ExtProperty poth5 = null;
								if(gw == "1" || gw == "4")
								{
									data[fields.GetKey(31)] = je1;
								}
								else
								{
									if(gw == "2"){
										poth5 = emp.GetExtPorperty("06交通部专业技术船员岗位历史记录");								
									}
									if(gw == "3")
									{
										poth5 = emp.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");								
									}
									// The last ship-post record dated before zxrq decides the post
									// and the ship type.
									poth5.Select("zxrq<"+context.db.DBString(zxrq));
									poth5.Last();
									string gwgw = (string)poth5["岗位"];
									string cblx = (string)poth5["船舶类型"];
									if(gw == "2"){
										// Only when both post and ship type are null does the code
										// fall back to je1. Otherwise the title comes from the
										// enum, and the wage comes from the ship-post table at the
										// current date.
										if(gwgw == null && cblx == null)
										{
											data[fields.GetKey(31)] = je1;
										}
										else
										{
											data[fields.GetKey(29)] = EnumDataAccess.GetEnumByID(120,context).GetByKey(gwgw);
											data[fields.GetKey(31)] = (decimal)helper.GetValueEx(178,Salary.Common.Time.TimeController.CurrentDate(context),new string[]{gwgw,cblx},"岗位工资",context);
										}
									}
									if(gw == "3"){
										if(gwgw == null && cblx == null)
										{
											data[fields.GetKey(31)] = je1;
										}
										else
										{
											data[fields.GetKey(29)] = EnumDataAccess.GetEnumByID(121,context).GetByKey(gwgw);
											data[fields.GetKey(31)] = (decimal)helper.GetValueEx(179,Salary.Common.Time.TimeController.CurrentDate(context),new string[]{gwgw,cblx},"岗位工资",context);
										}
									}
								}
							}

						}
					}
					// The row is saved once, with every key set above. Keys that no branch set are
					// not included.
					SaveToDb(emp,bdrq,zxrq,bdyy,data);
		}

		/// <summary>
		/// Sets ZhiWuGongZi (post wage) and XinJiGongZi (level wage) from parameter tables, picked
		/// by unit type SYDWLX and status strShenFen ("1" to "4"). Returns false if an
		/// ApplicationException is thrown, which here happens for an unknown status. Both outputs
		/// then keep whatever was assigned before the throw.
		/// </summary>
		private bool GongZiJinE(DateTime dtmDate, int SYDWLX, string strShenFen,ref decimal ZhiWuGongZi,ref decimal XinJiGongZi,int GangWeiJiBie,int GongZiXinJi,Employee emp)
		{
			Salary.Rule.Parameter.ParameterHelper helper = new Salary.Rule.Parameter.ParameterHelper();
			try
			{
				// Unit types 0 and 1 share one set of tables. Types 3 and 4 use their own
				// post-wage tables. Types 5 to 7 consult ship-post history for statuses "2" and
				// "3". Any other unit type matches no case, so the outputs are left unchanged and
				// true is returned.
				switch (SYDWLX)
				{
					case 1:
					case 0:
						switch (strShenFen)
						{
							case "1":
								ZhiWuGongZi=(decimal)helper.GetValueEx(126,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								XinJiGongZi=(decimal)helper.GetValueEx(127,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "2":
								ZhiWuGongZi= (decimal)helper.GetValueEx(129,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								XinJiGongZi=(decimal)helper.GetValueEx(130,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "3":
								ZhiWuGongZi=(decimal)helper.GetValueEx(132,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "4":
								ZhiWuGongZi=(decimal)helper.GetValueEx(139,dtmDate,new string[]{"1"},"岗位工资标准",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
						
							default:
								// This throw, like the others in the default branches, is caught
								// at the end of the method and turned into a false return.
								// Exceptions of other types are not caught.
								throw new ApplicationException("");

						}								   
						
						break;

					case 3:
						switch (strShenFen)
						{
							case "1":
								ZhiWuGongZi=(decimal)helper.GetValueEx(169,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(127,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "2":
								ZhiWuGongZi= (decimal)helper.GetValueEx(168,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(130,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "3":
								ZhiWuGongZi=(decimal)helper.GetValueEx(170,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "4":
								ZhiWuGongZi=(decimal)helper.GetValueEx(171,dtmDate,new string[]{"1"},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
						
							default:
								throw  new ApplicationException("事业岗位类型不确定");

						}								   

						break;
					case 4:
						switch (strShenFen)
						{
							case "1":
								ZhiWuGongZi=(decimal)helper.GetValueEx(173,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(127,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "2":
								ZhiWuGongZi= (decimal)helper.GetValueEx(172,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(130,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "3":
								ZhiWuGongZi=(decimal)helper.GetValueEx(174,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "4":
								ZhiWuGongZi=(decimal)helper.GetValueEx(175,dtmDate,new string[]{"1"},"岗位工资",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
						
							default:
								throw new ApplicationException("事业岗位类型不确定");

						}

						break;
					case 5:
						switch (strShenFen)
						{
							case "1":
								ZhiWuGongZi=(decimal)helper.GetValueEx(126,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								XinJiGongZi=(decimal)helper.GetValueEx(127,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "2":
								// The last record in the whole ship-post history is used, whatever
								// its date. An empty or null post falls back to the standard
								// post-wage table, and otherwise the wage is read by post and ship
								// type.
								Salary.DataAccess.ExtProperty pat = (Salary.DataAccess.ExtProperty)emp.GetExtPorperty("06交通部专业技术船员岗位历史记录");
								pat.Select("1=1");
								pat.Last();
								string gwgw= (string)pat["岗位"];
								string cblx= (string)pat["船舶类型"];
								if(gwgw == "" || gwgw == null)
								{
									ZhiWuGongZi=(decimal)helper.GetValueEx(129,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								}
								else
								{
									ZhiWuGongZi = (decimal)helper.GetValueEx(178,dtmDate,new string[]{gwgw,cblx},"岗位工资",context);
								}
								XinJiGongZi=(decimal)helper.GetValueEx(130,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "3":
								Salary.DataAccess.ExtProperty pat1 = (Salary.DataAccess.ExtProperty)emp.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");
								pat1.Select("1=1");
								pat1.Last();
								string gwgw1= (string)pat1["岗位"];
								string cblx1= (string)pat1["船舶类型"];
								if(gwgw1== "" || gwgw1== null)
								{
									ZhiWuGongZi=(decimal)helper.GetValueEx(132,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								}
								else
								{
									ZhiWuGongZi = (decimal)helper.GetValueEx(179,dtmDate,new string[]{gwgw1,cblx1},"岗位工资",context);
								}
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "4":
								ZhiWuGongZi=(decimal)helper.GetValueEx(139,dtmDate,new string[]{"1"},"岗位工资标准",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
						
							default:
								throw new ApplicationException("事业岗位类型不确定");

						}			
						// This happens only for unit type 5, after either status branch: the post
						// wage is stored in je1 for BuildOneData's later unit-type-5 block. A
						// status that throws skips this assignment.
						je1 = ZhiWuGongZi;
						break;
					case 6:
						switch (strShenFen)
						{
							case "1":
								ZhiWuGongZi=(decimal)helper.GetValueEx(126,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								XinJiGongZi=(decimal)helper.GetValueEx(127,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "2":
								Salary.DataAccess.ExtProperty pat = (Salary.DataAccess.ExtProperty)emp.GetExtPorperty("06海洋局新专业技术船员岗位历史记录");
								pat.Select("1=1");
								pat.Last();
								string gwgw = (string)pat["岗位"];
								if(gwgw == "" || gwgw == null)
								{
									ZhiWuGongZi=(decimal)helper.GetValueEx(129,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								}
								else
								{
									ZhiWuGongZi = (decimal)helper.GetValueEx(181,dtmDate,new string[]{gwgw},"岗位工资",context);
								}
								XinJiGongZi=(decimal)helper.GetValueEx(130,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "3":
								Salary.DataAccess.ExtProperty pat1 = (Salary.DataAccess.ExtProperty)emp.GetExtPorperty("06海洋局普通船员和潜水员岗位历史记录");
								pat1.Select("1=1");
								pat1.Last();
								string gwgw1= (string)pat1["岗位"];
								if(gwgw1== "" || gwgw1== null)
								{
									ZhiWuGongZi=(decimal)helper.GetValueEx(132,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								}
								else
								{
									ZhiWuGongZi = (decimal)helper.GetValueEx(182,dtmDate,new string[]{gwgw1},"岗位工资",context);
								}
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "4":
								ZhiWuGongZi=(decimal)helper.GetValueEx(139,dtmDate,new string[]{"1"},"岗位工资标准",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
						
							default:
								throw new ApplicationException("事业岗位类型不确定");

						}								   

						break;
					case 7:
						switch (strShenFen)
						{
							case "1":
								ZhiWuGongZi=(decimal)helper.GetValueEx(126,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								XinJiGongZi=(decimal)helper.GetValueEx(127,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "2":
								Salary.DataAccess.ExtProperty pat = (Salary.DataAccess.ExtProperty)emp.GetExtPorperty("06农业局专业技术船员岗位历史记录");
								pat.Select("1=1");
								pat.Last();
								string gwgw = (string)pat["岗位"];
								if(gwgw == "" || gwgw == null)
								{
									ZhiWuGongZi=(decimal)helper.GetValueEx(129,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								}
								else
								{
									ZhiWuGongZi = (decimal)helper.GetValueEx(183,dtmDate,new string[]{gwgw},"岗位工资",context);
								}
								XinJiGongZi=(decimal)helper.GetValueEx(130,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "3":
								Salary.DataAccess.ExtProperty pat1 = (Salary.DataAccess.ExtProperty)emp.GetExtPorperty("06农业部普通船员岗位历史记录");
								pat1.Select("1=1");
								pat1.Last();
								string gwgw1= (string)pat1["岗位"];
								if(gwgw1== "" || gwgw1== null)
								{
									ZhiWuGongZi=(decimal)helper.GetValueEx(132,dtmDate,new string[]{Convert.ToString(GangWeiJiBie)},"金额",context);
								}
								else
								{
									ZhiWuGongZi = (decimal)helper.GetValueEx(184,dtmDate,new string[]{gwgw1},"岗位工资",context);
								}
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;
							case "4":
								ZhiWuGongZi=(decimal)helper.GetValueEx(139,dtmDate,new string[]{"1"},"岗位工资标准",context);
								XinJiGongZi=(decimal)helper.GetValueEx(133,dtmDate,new string[]{Convert.ToString(GongZiXinJi)},"金额",context);
								break;						
							default:
								throw new ApplicationException("事业岗位类型不确定");

						}								   
						break;
				}
				// Reached for every unit type, matched or not, as long as no ApplicationException
				// was thrown.
				return true;
			}
			catch (ApplicationException e1)
			{
				// Tells the caller that the status was not recognised. The ref outputs are not
				// reset.
				return false;
			}
		}
	}
}
