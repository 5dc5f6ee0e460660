/*
 * Converts a serving employee into a retired or resigned record and computes the starting pension
 * from that employee's data. The constructor copies the employee's fields into the hashtable ht
 * and picks the wage-standard type SYDWLX. TuiXiu or TuiZhi then fills in ratios and wage amounts,
 * looking up tariffs through GongZiJinE, and sets succeed when it finishes. Calculate must run
 * next, because it is the only place that fills 基本离退休费 and 省退休补助费, which EmpUpdate reads.
 * EmpUpdate then moves the existing record to etype 4 and writes the new record from ht in one
 * update.
 */
using System;
using Salary.Common;
using Salary.Common.Time;
using Salary.Common.Expression ;
using Salary.Common.Enum;
using Salary.Common.Context;
using Salary.Common.Field;
using Salary.DataAccess ;
using Salary.Common.Etype;
using System.Collections;
using Fetch.Common;
using Salary.Rule.Parameter;
using System.Collections.Specialized;
using System.Xml;
namespace Special.Lanlefen
{
	/// <summary>
	/// 事业在职转离退休 的摘要说明。
	/// </summary>
	public class NewEtype2To4 : ICommandCaller
	{
		/// <summary>
		/// Department id given to every retired record. It is stored in ht and written as SecID in
		/// EmpUpdate.
		/// </summary>
		private static int TXSecid = 999;
		public Employee emp;//当前转离退休的的员工
		private DateTime GongZiBiaoZhunZXSJ;
		
		private string rtype;
		public string RetireType
		{
			get{return rtype;}
		}
		private DateTime LTXdate;//离退休时间
		/// <summary>
		/// Working store for all computed values, keyed by Chinese field name. EmpUpdate and
		/// Calculate read it, and so do external callers through GetItem and SetItem.
		/// </summary>
		private Hashtable ht ;
		private Employee newemp;//emp对应的离退休转出的空白员工
		private Context context;
		private ParameterHelper helper;//参数助手
		/// <summary>
		/// Set true only when TuiXiu or TuiZhi reaches its end. LiXiu sets it false, and EmpUpdate
		/// does nothing while it is false.
		/// </summary>
		private bool succeed;

		/// <summary>
		/// Wage-standard type that chooses the tariff branch in GongZiJinE.
		/// </summary>
		private int SYDWLX;

		public NewEtype2To4(Employee e, string RetireType, DateTime LTXdate, Context context)
		{
			// The environment is set before any field of e is read below.
			e.SetEnv(context, new TimeScope(context));
			emp = e;
			rtype = RetireType;
			this.context = context;
			helper = new ParameterHelper();
			GongZiBiaoZhunZXSJ = TimeController.CurrentDate(context);
			ht = new Hashtable();
			this.LTXdate = LTXdate;
			// A nonzero section-level type overrides the department's type. A value of 0 falls
			// back to the department.
			SYDWLX = (int)emp.Section["部门事业标准类型"];//此单位特殊的处理方式
			if (SYDWLX == 0)
				SYDWLX = (int)emp.Department["事业标准类型"];//按照部门的基础类型
			// Each value is boxed with the exact type that later code unboxes, such as (decimal)0
			// for money and int 0 for ratios. Unboxing to a different type throws
			// InvalidCastException, so replacements made through SetItem must keep these types.
			ht.Add("人员编号", emp["人员编号"]);
			ht.Add("部门ID", TXSecid);
			ht.Add("姓名", emp["姓名"]);
			ht.Add("身份证号码", emp["身份证号码"]);
			ht.Add("出生日期", emp["出生日期"]);
			ht.Add("参加工作时间", emp["参加工作时间"]);
			ht.Add("连续工龄", emp["工龄"]);
			ht.Add("批准离退时间", LTXdate);
			ht.Add("离退休时职级", emp["岗位工资待遇"]);
			ht.Add("享受离退休待遇的职级", emp["岗位工资待遇"]);
			ht.Add("离退休前薪级", emp["薪级"]);
			// Enum 36 maps the RetireType name to its stored value. TuiZhi later overwrites this
			// with "03".
			ht.Add("离退休类别", EnumDataAccess.GetEnumByID(36, context).GetByName(RetireType));
			ht.Add("是否财政供养", emp["是否财政供养"]);
			ht.Add("社保身份", emp["社保身份"]);
			ht.Add("特殊贡献加发比例", 0);
			ht.Add("省退休补助费比例", 0);
			ht.Add("职务工资", (decimal)0);
			ht.Add("警衔津贴", (decimal)0);
			ht.Add("交通费", (decimal)0);
			ht.Add("教护龄津贴", (decimal)0);
			ht.Add("生活补贴月数", (decimal)0);
			ht.Add("生活补贴金额", (decimal)0);
			ht.Add("其他保留工资", (decimal)0);
			ht.Add("活工资保留额", (decimal)0);
			ht.Add("工改保留部分", (decimal)0);
		}
		/// <summary>
		/// Shortcut to ht["警衔津贴"]. The getter unboxes to decimal, so it throws if a non-decimal was
		/// stored under that key.
		/// </summary>
		public decimal Jxgz
		{
			get
			{
				return (decimal)ht["警衔津贴"];
			}
			set
			{
				ht["警衔津贴"] = value;
			}			
		}
	
		/// <summary>
		/// A missing key returns null from the Hashtable indexer.
		/// </summary>
		public object GetItem(string name)
		{
			return ht[name];		
		}
		/// <summary>
		/// Adds the key or replaces its value. Ratio keys must stay int and money keys decimal, or
		/// the casts in Calculate fail.
		/// </summary>
		public void SetItem(string name, object o)
		{
			ht[name] = o;			
		}

		/// <summary>
		/// Returns 金额 from the last 事业特殊岗位津贴 row with jtdm '30', or 0 when no row matches.
		/// </summary>
		private decimal dehge()
		{
			decimal dehge2;
			dehge2=0;
			ExtProperty jtb;
		    jtb = emp.GetExtPorperty("事业特殊岗位津贴");
			if (jtb.Select("jtdm='30'")>0)
			{			 
				// Several rows may match. Only the last one selected supplies the amount.
				jtb.Last();
				dehge2=(decimal)jtb["金额"];
			}
			return(dehge2);
		}

		/// <summary>
		/// Same lookup as dehge, but for jtdm '05'.
		/// </summary>
		private decimal dejhl()
		{
			decimal dejhl2;
			dejhl2 = 0;
			ExtProperty jtb;
		    jtb = emp.GetExtPorperty("事业特殊岗位津贴");
			if (jtb.Select("jtdm='05'")>0)
			{			 
				jtb.Last();
				dejhl2=(decimal)jtb["金额"];
			}
			return(dejhl2);
		}
		/// <summary>
		/// Always refuses and leaves succeed false, so EmpUpdate will write nothing.
		/// </summary>
		public string LiXiu()
		{
			succeed = false;
			return "非公务员不允许离休";
		}

		/// <summary>
		/// 退休处理
		/// </summary>
		/// <returns></returns>
		public string TuiXiu(string TuixiuType)
		{
			// Retirement path. It recomputes seniority, sets the payout ratio, the
			// special-contribution ratio and the provincial subsidy ratio, and fetches post and
			// grade wages. It returns "" on success, or a message without setting succeed. newemp
			// is created first so that EmpUpdate has a record with the same EmpID to fill.
			newemp = new Employee(emp.EmpID);
			
			// Each appraisal result of "6" from 1993 onward removes one year of seniority.
			int years1993 =0;//1993年以来考核结果为6的次数
			ExtProperty epkh = emp.GetExtPorperty("考核结果历史记录");
			epkh.Select("khnd>=1993");
			while(epkh.Next())
			{									
				if ((string)epkh["考核结果"] == "6") years1993++;									
			}
			// Years of interrupted service. Only calendar years count, so a 1970–1973 gap adds 3
			// and a gap inside one year adds 0.
			int dtgl = 0;
			ExtProperty dt = emp.GetExtPorperty("93以前中断工龄");
			dt.Select("1=1");
			while(dt.Next())
			{
				DateTime start = (DateTime)dt["开始时间"];
				DateTime end   = (DateTime)dt["终止时间"];
				if (start.Year > end.Year)
					throw new ApplicationException("93以前中断工龄中存在结束时间早于截至时间的一条记录");
				dtgl += end.Year-start.Year;
			}
			
			//计算工龄
			emp["工龄"] = LTXdate.Year - ((DateTime)emp["参加工作时间"]).Year + (int)emp["参加工作前工龄"] - dtgl - years1993 + 1;

			// Example seniority: joined 1985, retiring 2020, 2 prior years, 3 interrupted, one "6"
			// result gives 2020-1985+2-3-1+1 = 34.
			string gw = (string)emp["岗位"];
			int gl = (int)emp["工龄"];
			ht["连续工龄"] = gl;
			if ((string)emp["岗位工资待遇"] == "")
			{
				return "该人员未曾核定工资，请重新核定该人员工资后再操作在职转离退休。";
			}

			// Under 10 years returns before 计发比例 is set. Bands: 10–19 gives 70, 20–29 gives 80,
			// 30–34 gives 85, 35 and over gives 90.
			if (gl<=9)
				return "该员工工龄为:" + gl.ToString() + "年，小于10年,请检查数据!" ;
			if ( gl<20 && gl >=10 )
				ht["计发比例"] = 70;
			if ( gl>=20 && gl<30 )
				ht["计发比例"] = 80;
			if ( gl>=30 && gl<35 )
				ht["计发比例"] = 85;
			if ( gl>=35 )
				ht["计发比例"] = 90;

			// Type "1" starts at 15 but is trimmed so that the total stays at 100. With 计发比例 85,
			// jfda is 0 and 15 stays. With 90, jfda is 5 and 10 remains. Type "4" fills the gap to
			// 100. Its gl<30 check returns after ht was already changed, with succeed not set.
			switch (TuixiuType)
			{
				case "1":
					ht["特殊贡献加发比例"] = 15;
					int jfda = 0;
					jfda = (int)ht["特殊贡献加发比例"] + (int)ht["计发比例"] - 100;
					if (jfda > 0)
						ht["特殊贡献加发比例"] = 15 - jfda;
					break;
				case "2":
					ht["特殊贡献加发比例"] = 10;
					break;
				case "3":
					ht["特殊贡献加发比例"] = 5;
					break;
				case "4":
					ht["特殊贡献加发比例"] = 100 - (int)ht["计发比例"];
					if(gl<30)
						return "四类人员工龄必须在30年或以上。";
					break;
				default:
					break;

			}
			// The provincial subsidy applies only while the total stays under 100, and is then
			// capped so that the sum is at most 100. Example: gl 34, type "2" gives 10+85 = 95, so
			// the subsidy is 34-25 = 9, cut = 4, and 5 is stored.
			if ((int)ht["特殊贡献加发比例"] + (int)ht["计发比例"] < 100)
			{
				if ( gl<20 && gl >=15 )
					ht["省退休补助费比例"] = gl - 15;
				if ( gl>=20 && gl<30 )
					ht["省退休补助费比例"] = gl - 20;
				if ( gl>=30 && gl<35 )
					ht["省退休补助费比例"] = gl - 25 ;
				if ( gl>=35 )
					ht["省退休补助费比例"] = 5 ;

				int cut = (int)ht["特殊贡献加发比例"] + (int)ht["计发比例"] + (int)ht["省退休补助费比例"] - 100;
				if (cut > 0)
					ht["省退休补助费比例"] = (int)ht["省退休补助费比例"] - cut;
			}

			ProxyEnum gwpe = (ProxyEnum) EnumDataAccess.GetEnumByID(60, context);
			gwpe.SetProxyKey(gw, context);
			
			// 地区差 is copied from the employee here. Calculate adds it into 基本离退休费.
			ht["地区差"] = emp["地区差"];
			ht["护理费"] = (decimal)0;
			ht["生活物价性补贴"] = (decimal)0;

			//以离休前工资的计算为标准计算转好工资
			decimal zhigw=0;		//岗位工资
			decimal xinj=0;			//薪级工资
			// Tariff at one grade above the current 薪级. The gap to xinj becomes 增加一级薪级工资.
			decimal xinjqian    = 0;//调资前工资
			int level			= 0;//增级标志位
			
			//离退休前职级
			int intLtx = Convert.ToInt32(ht["享受离退休待遇的职级"]);
			//离退休前薪级
			if (level==1)
			{
				GongZiJinE((string)emp["岗位"],ref zhigw,ref xinjqian,intLtx,(int)emp["薪级"] + 2);
				GongZiJinE((string)emp["岗位"],ref zhigw,ref xinj,intLtx,(int)emp["薪级"] + 1);
			}
			else
			{
				
				// This call's result goes unchecked. Only the second lookup decides failure, and
				// zhigw is overwritten by that second call.
				GongZiJinE((string)emp["岗位"],ref zhigw,ref xinjqian,intLtx,(int)emp["薪级"] + 1);
				if (!GongZiJinE((string)emp["岗位"],ref zhigw,ref xinj,intLtx,(int)emp["薪级"]))
					return "取不到该人员的岗位工资或薪级工资标准，请检查数据!";
			}

			// Wage standards "02", "03", "11" and "15" get the same 10% uplift as the 增10% flag.
			bool IsZQ = false;
			switch ((string)emp["执行工资标准"])
			{
				case "02":
				case "03":
				case "11":
				case "15":
					IsZQ = true;
					break;
				default:
					IsZQ = false;
					break;
			}
			
			//增加10%
			if ((int)emp["增10%"]==1 || IsZQ)
			{
				// Each amount is raised by 10% and rounded up to a whole unit through a double
				// round trip. Example: 1234 × 1.1 = 1357.4, which becomes 1358.
				zhigw = zhigw*(decimal)1.1;
				xinj = xinj*(decimal)1.1;
				zhigw = decimal.Parse(Math.Ceiling(double.Parse(zhigw.ToString())).ToString());
				xinj = decimal.Parse(Math.Ceiling(double.Parse(xinj.ToString())).ToString());
				xinjqian = decimal.Parse(Math.Ceiling(double.Parse(xinjqian.ToString())*1.1).ToString());
			}
			// Later added to 薪级工资 in EmpUpdate and to the wage base in Calculate.
			ht["增加一级薪级工资"] = xinjqian-xinj ; 

			ht["补贴月数"] = 0;
			ht["其他保留津贴"] = (decimal)0 ;
			ht["岗位工资"] = zhigw;
			ht["薪级工资"] = xinj ;

			// Only reached when every check passed. This flag lets EmpUpdate write.
			succeed = true;
			return "";
		}
		/// <summary>
		/// Looks up the post wage and the grade wage for an identity code ("1"–"4") from parameter
		/// tables chosen by SYDWLX, using the current date as the tariff date. Returns false only
		/// for an unknown identity, which throws an ApplicationException caught below. Other
		/// exceptions, such as unboxing a null parameter value, propagate.
		/// </summary>
		private bool GongZiJinE(string strShenFen, ref decimal ZhiWuGongZi,ref decimal XinJiGongZi,int GangWeiJiBie,int GongZiXinJi)
		{		
            try
			{

		switch(SYDWLX)
		{
			// Types 0, 1 and 10 share the general tables. Identity "4" uses a fixed key "1" and
			// ignores GangWeiJiBie.
			case 0:
			case 1://高等院校
			case 10://中小学

				switch(strShenFen)
				{
					case("1"):
						ZhiWuGongZi = (decimal)GetParam(126,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(127,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("2"):
						ZhiWuGongZi = (decimal)GetParam(129,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(130,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("3"):
						ZhiWuGongZi = (decimal)GetParam(132,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("4"):
						ZhiWuGongZi = (decimal)GetParam(139,GongZiBiaoZhunZXSJ,"岗位工资标准",context,"1");
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					default:
						throw new ApplicationException("");
				}
				break;

			// Type 2, and any type not listed, leaves both ref values unchanged and still returns
			// true.
			case 2:
				break;

			case 3://医学院校附属医院' 卫生系统
				switch(strShenFen)
				{
					case("1"):
						ZhiWuGongZi = (decimal)GetParam(169,GongZiBiaoZhunZXSJ,"岗位工资",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(127,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("2"):
						ZhiWuGongZi = (decimal)GetParam(168,GongZiBiaoZhunZXSJ,"岗位工资",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(130,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("3"):
						ZhiWuGongZi = (decimal)GetParam(170,GongZiBiaoZhunZXSJ,"岗位工资",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("4"):
						ZhiWuGongZi = (decimal)GetParam(171,GongZiBiaoZhunZXSJ,"岗位工资",context,"1");
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					default:
						throw new ApplicationException("事业岗位类型不确定");
				}				
				break;
			case 4://地方卫生系统
				switch(strShenFen)
				{
					case("1"):
						ZhiWuGongZi = (decimal)GetParam(173,GongZiBiaoZhunZXSJ,"岗位工资",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(127,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("2"):
						ZhiWuGongZi = (decimal)GetParam(172,GongZiBiaoZhunZXSJ,"岗位工资",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(130,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("3"):
						ZhiWuGongZi = (decimal)GetParam(174,GongZiBiaoZhunZXSJ,"岗位工资",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					case("4"):
						ZhiWuGongZi = (decimal)GetParam(175,GongZiBiaoZhunZXSJ,"岗位工资",context,"1");
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					default:
						throw new ApplicationException("事业岗位类型不确定");
				}
				break;
			case 5:		//交通部门
				switch(strShenFen)
				{
					case("1"):
						ZhiWuGongZi = (decimal)GetParam(126,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(127,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;
					// Crew identities take the post wage from the latest crew history record,
					// keyed by post and boat type, instead of from GangWeiJiBie.
					case("2"):
						ExtProperty jtb;
						string zhiw,bocm;
						jtb = emp.GetExtPorperty("06交通部专业技术船员岗位历史记录");
						jtb.Select("1=1");
						jtb.Last();

						zhiw = (string)jtb["岗位"];//professionaltechnologyposition
						bocm = (string)jtb["船舶类型"];//Boattype
						ZhiWuGongZi	=(decimal)GetParam(178,GongZiBiaoZhunZXSJ,"岗位工资", context, zhiw, bocm );						
						XinJiGongZi = (decimal)GetParam(130,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;
					case("3"):
						ExtProperty jtj;
						string zhiwu,boctype;
						jtj = emp.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");
						jtj.Select("1=1");
						jtj.Last();
						zhiwu = (string)jtj["岗位"];//professionaltechnologyposition
						boctype = (string)jtj["船舶类型"];//Boattype
						ZhiWuGongZi = (decimal)GetParam(179,GongZiBiaoZhunZXSJ,"岗位工资", context, zhiwu,boctype );
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;
					case("4"):
						ZhiWuGongZi = (decimal)GetParam(139,GongZiBiaoZhunZXSJ,"岗位工资标准",context,"1");
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					default:
						throw new ApplicationException("事业岗位类型不确定");
				}
				break;
			case 6:	//海洋局
				switch(strShenFen)
				{
					case("1"):
						ZhiWuGongZi = (decimal)GetParam(126,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(127,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
										
						break;
					case("2"):
						ExtProperty jtb;
						string zhiw;
						jtb = emp.GetExtPorperty("06海洋局新专业技术船员岗位历史记录");
						jtb.Select("1=1");
						jtb.Last();
						zhiw = (string)jtb["岗位"];//professionaltechnologyposition
						ZhiWuGongZi = (decimal)GetParam(181,GongZiBiaoZhunZXSJ,"岗位工资", context, zhiw);						
						XinJiGongZi = (decimal)GetParam(130,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));				
						
						break;
					case("3"):
						ExtProperty jta;
						string zhiws;
						jta = emp.GetExtPorperty("06海洋局普通船员和潜水员岗位历史记录");
						jta.Select("1=1");
						jta.Last();
						zhiws = (string)jta["岗位"];//professionaltechnologyposition
						ZhiWuGongZi = (decimal)GetParam(182,GongZiBiaoZhunZXSJ,"岗位工资", context, zhiws );
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						
						break;
					case("4"):

						ZhiWuGongZi = (decimal)GetParam(139,GongZiBiaoZhunZXSJ,"岗位工资标准",context,"1");
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					default:
						throw new ApplicationException("事业岗位类型不确定");
				}
				break;
			case 7://农业系统
				switch(strShenFen)
				{
					case("1"):
						ZhiWuGongZi = (decimal)GetParam(126,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GangWeiJiBie));
						XinJiGongZi = (decimal)GetParam(127,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
										
						break;
					case("2"):
						ExtProperty jtb;
						string zhiw;
						jtb = emp.GetExtPorperty("06农业局专业技术船员岗位历史记录");
						jtb.Select("1=1");
						jtb.Last();
						zhiw = (string)jtb["岗位"];//professionaltechnologyposition
						ZhiWuGongZi = (decimal)GetParam(183,GongZiBiaoZhunZXSJ,"岗位工资", context, zhiw );						
						XinJiGongZi = (decimal)GetParam(130,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));				
						
						break;
					case("3"):
						ExtProperty jtj;
						string zhiwu;
						jtj = emp.GetExtPorperty("06农业部普通船员岗位历史记录");
						jtj.Select("1=1");
						jtj.Last();
						zhiwu = (string)jtj["岗位"];//professionaltechnologyposition
						ZhiWuGongZi = (decimal)GetParam(184,GongZiBiaoZhunZXSJ,"岗位工资", context, zhiwu );
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						
						break;
					case("4"):

						ZhiWuGongZi = (decimal)GetParam(139,GongZiBiaoZhunZXSJ,"岗位工资标准",context,"1");
						XinJiGongZi = (decimal)GetParam(133,GongZiBiaoZhunZXSJ,"金额",context,Convert.ToString(GongZiXinJi));
						break;

					default:
						throw new ApplicationException("事业岗位类型不确定");
				}
				break;
		}

		// Reached for every SYDWLX value, including those with no matching case.
		return(true);
	}
			catch(ApplicationException)
			{
				// Only ApplicationException is turned into false.
				return false;
			}

		}

		/// <summary>
		/// 退职处理
		/// </summary>
		/// <returns></returns>
		public string TuiZhi()
		{
			// Resignation path. It uses the stored 工龄 without recomputing it, and leaves the
			// special-contribution and subsidy ratios at their constructor value of 0.
			ht["离退休类别"] = "03";
			string gw = (string)emp["岗位"];
			newemp = new Employee(emp.EmpID);
			int gl = (int)emp["工龄"];
			// Bands: 20 or more gives 70, 10–19 gives 60, 9 or less gives 50.
			if (gl>=20)
				ht["计发比例"] = 70;
			if (gl>=10 && gl<=19)
				ht["计发比例"] = 60;
			if (gl<=9)
				ht["计发比例"] = 50;
			ProxyEnum gwpe = (ProxyEnum) EnumDataAccess.GetEnumByID(60, context);
			gwpe.SetProxyKey(gw, context);
			TimeController.CurrentDate(context);
			ht["地区差"] = emp["地区差"];
			ht["护理费"] = (decimal)0;

			ht["生活物价性补贴"] = (decimal)0;
			

			//以离休前工资的计算为标准计算转好工资
			decimal zhigw=0;		//岗位工资
			decimal xinj=0;			//薪级工资
			decimal xinjqian=0;		//调资前工资
						
			//离退休前职级		
			int intLtx = Convert.ToInt32(ht["享受离退休待遇的职级"]);
	

			// As in TuiXiu, only the second lookup decides failure.
			GongZiJinE((string)emp["岗位"],ref zhigw,ref xinjqian,intLtx,(int)emp["薪级"]+1);
			if (!GongZiJinE((string)emp["岗位"],ref zhigw,ref xinj,intLtx,(int)emp["薪级"]))
				return "取不到该人员的岗位工资或薪级工资标准，请检查数据!";


			bool IsZQ = false;
			switch ((string)emp["执行工资标准"])
			{
				case "02":
				case "03":
				case "11":
				case "15":
					IsZQ = true;
					break;
				default:
					IsZQ = false;
					break;
			}

			//增加10%
			if ((int)emp["增10%"]==1 || IsZQ)
			{
				// Here xinjqian is multiplied before it is rounded up. Both orders yield the
				// ceiling of 110% of the amount.
				zhigw = zhigw*(decimal)1.1;
				xinj = xinj*(decimal)1.1;
				xinjqian = xinjqian*(decimal)1.1;
				zhigw = decimal.Parse(Math.Ceiling(double.Parse(zhigw.ToString())).ToString());
				xinj = decimal.Parse(Math.Ceiling(double.Parse(xinj.ToString())).ToString());
				xinjqian = decimal.Parse(Math.Ceiling(double.Parse(xinjqian.ToString())).ToString());
			}
			ht["增加一级薪级工资"] = xinjqian-xinj ; 

			ht["补贴月数"] = 0;
			ht["其他保留津贴"] = (decimal)0 ;
			ht["岗位工资"] = zhigw;
			ht["薪级工资"] = xinj ;
			ht["教护龄津贴"] = (decimal)0;
			succeed = true;
			return "";

		}
		
		/// <summary>
		/// Writes the results computed earlier and returns silently unless succeed is set.
		/// Calculate must have run, or 基本离退休费 and 省退休补助费 are absent from ht.
		/// </summary>
		public void EmpUpdate()
		{
			if (!succeed)
				return ;

			// One update spans the command below and the new record. It is ended last, after
			// newemp.EndUpdate.
			Update upd = new Update(this.context, new EtypeSelection("*4").AllEtypes);
			upd.BeginUpdate();
			// Moves the existing record for this EmpID to etype 4 and department TXSecid, with
			// CallerDescription as the description.
			UpdateCommand udc = new UpdateCommand(this,this.CallerDescription,new TimeScope(this.context),upd);		
			udc.Where = new Expression("emp_id = " + emp.EmpID) ;
			udc.Set(DataField.EtypeID, 4);
			udc.Set(DataField.SecID, TXSecid);
			udc.Execute();
			// newemp was created in TuiXiu or TuiZhi with the same EmpID, and joins the same
			// update.
			newemp.SetEnv(this,upd,new TimeScope(context));
			newemp.BeginUpdate() ;
			newemp.Etype = new EtypeData(4) ;		
			
			newemp["人员编号"] = ht["人员编号"] ;
			newemp["部门ID"] = ht["部门ID"] ;
			newemp["姓名"] = ht["姓名"] ;
			newemp["身份证号码"] = ht["身份证号码"] ;
			newemp["出生日期"] = ht["出生日期"] ;
			newemp["参加工作时间"] = ht["参加工作时间"] ;//
			newemp["批准离退时间"] = LTXdate ;
			newemp["连续工龄"] = (int)ht["连续工龄"];
			newemp["享受离退休待遇的职级"] = ht["享受离退休待遇的职级"];
			newemp["离退休时职级"] = emp["岗位工资待遇"] ;
			newemp["学历"] = emp["学历"];
			newemp["批准离退时间"] = ht["批准离退时间"] ;//
			newemp["是否财政供养"] = ht["是否财政供养"] ;//
			newemp["离退休前社保身份"] = ht["社保身份"] ;//
			newemp["职务工资"] = ht["职务工资"] ;//			
			// The stored payout ratio is the sum of the base ratio and the special-contribution
			// ratio.
			newemp["计发比例"] = (int)ht["计发比例"]+(int)ht["特殊贡献加发比例"];//
			newemp["离退休类别"] = ht["离退休类别"] ;
			newemp["职务岗位津贴"] = (decimal)ht["岗位工资"];//		

			// The stored grade wage includes the one-grade increase.
			newemp["薪级工资"] = (decimal)ht["薪级工资"]+(decimal)ht["增加一级薪级工资"];			
			newemp["原护理费"] = (decimal)ht["护理费"] ;//			
			newemp["原交通费"] = (decimal)ht["交通费"] ;//
			newemp["教护龄津贴"] = ht["教护龄津贴"] ;//			
			newemp["生活补贴月数"] = (decimal)ht["生活补贴月数"] ;		
			newemp["其他保留工资"] = ht["其他保留工资"];// 
			newemp["特殊贡献等加发比例"] = ht["特殊贡献加发比例"];//
			newemp["活工资保留"] = ht["活工资保留额"] ;	
			newemp["基本离退休费"] = ht["基本离退休费"] ;
			newemp["省退休生活补贴"] =ht["省退休补助费"] ;
			// Retirements from 2018 onward store 0 for 地区差. The proportional pension below then
			// equals the whole 基本离退休费.
			newemp["地区差"] = LTXdate.Year < 2018 ? emp["地区差"] : decimal.Parse("0");
	
			newemp["按比例计发离退休费"] = (decimal)newemp["基本离退休费"] - (decimal)newemp["地区差"];

			newemp["离退休前级别"] = ht["离退休前薪级"] ;
			newemp["离退休类别"] = ht["离退休类别"] ;
			newemp["工资保障额"] = ht["工改保留部分"] ;
			newemp["固定工资"] = 0 ;
			
			// Adds one 地区差 history row with order number 10001, dated at retirement, and saves it
			// directly.
			ExtProperty tje = newemp.GetExtPorperty("事业离退休历次增加费用");

			ListDictionary di = new ListDictionary(); 
			di["文件类型"] = "11";
			di["文件名称"] = "地区差";
			di["文件顺序号"] = 10001;
			di["金额"] = (decimal)ht["地区差"];
			di["增加日期"] = LTXdate;
			di["执行日期"] = LTXdate;			
			tje.AcceptSingleListDictionary(di,context);
			tje.SaveDirect(context);
            			
			newemp.EndUpdate();
			upd.EndUpdate();
		}
		/// <summary>
		/// Derives the pension amounts from the values in ht. It must follow a successful TuiXiu or
		/// TuiZhi, which sets 计发比例 and 地区差.
		/// </summary>
		public void Calculate()
		{
			// Wage base: post wage + grade wage + one-grade increase + retained live wage.
			decimal jbgz = (decimal)ht["岗位工资"] + (decimal)ht["薪级工资"] + (decimal)ht["增加一级薪级工资"] + (decimal)ht["活工资保留额"];
			// Example: base 5000 at ratio 5 gives 250.00, rounded to two decimals.
			ht["省退休补助费"] = jbgz *(int)ht["省退休补助费比例"]/100m;
			ht["省退休补助费"] = Fetch.Common.PowerTools.Round((decimal)ht["省退休补助费"],"0.00");
			// Example: base 5000, ratio 85 + 10, 地区差 200 and 教护龄 0 give 4750 + 200 = 4950.00.
			ht["基本离退休费"] = jbgz *((int)ht["计发比例"]+(int)ht["特殊贡献加发比例"])/100m+(decimal)ht["地区差"]+(decimal)ht["教护龄津贴"];
			ht["基本离退休费"] = Fetch.Common.PowerTools.Round((decimal)ht["基本离退休费"],"0.00");

			// Total payable excludes the historical increases, and adds nursing, transport,
			// retained amounts, living subsidy and provincial subsidy.
			ht["应发总金额（不含历次增加离退休费）"] =  Fetch.Common.PowerTools.Round((decimal)ht["基本离退休费"] + (decimal)ht["护理费"] + (decimal)ht["交通费"]+(decimal)ht["其他保留工资"]
				+(decimal)ht["工改保留部分"] + (decimal)ht["生活补贴金额"]+(decimal)ht["省退休补助费"],"0.00");
		}
		/// <summary>
		/// Forwards keys in order to ParameterHelper.GetValueEx and returns the named value column.
		/// </summary>
		private object GetParam(int param_id, DateTime date, string val_name, Context context,params string[] keys)
		{
			return helper.GetValueEx(param_id,date,keys,val_name,context);
		}
		
		/// <summary>
		/// Looks up a code in proxy enum id and returns its name.
		/// </summary>
		private string GetProxyEnumName(int id,string code)
		{
			ProxyEnum pe = (ProxyEnum) EnumDataAccess.GetEnumByID(id, context);
			return pe.GetByKey(code);
		}

		/// <summary>
		/// Passed to the UpdateCommand in EmpUpdate.
		/// </summary>
		public string CallerDescription
		{
			get { return "事业在职转离退休"; }
		}

		public ICommandCallerStyle CallerStyle
		{
			get { return ICommandCallerStyle.OFFICE ; }
		}

		/// <summary>
		/// This caller provides no XML container.
		/// </summary>
		public XmlElement ExeInfoContainer
		{
			get { return null; }
		}


	}
}
