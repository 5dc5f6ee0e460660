/*
 * Recomputes the 工作性津贴 rows for one employee. Execute builds an instance, whose constructor caches
 * the employee's basic fields, and then runs GetSYZhiWuNianXian, which branches on the 岗位 value
 * "1", "3" or "4". For "1" and "3" it first rebuilds a newest-first list of post periods, after
 * inserting simulated posts derived from military-transfer and education history into the
 * employee's history tables. It then counts qualifying years for the current and previous post,
 * deducts years with certain assessment results, and prices each through ParameterHelper. Results
 * for today and for 2011-01-01 are compared, and the final rows replace those in a 2011 套改
 * extended property before SaveDirect.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Salary.SystemFramework;
using System.Data;
using Salary.DataAccess;
using Salary.Common.Time;
using Salary.Common.Context;
using Fetch.Common;
using Salary.Rule.Parameter;
using Salary.Rule.Runtime;
using Salary.Rule.Setup;
using DateValueType=System.DateTime;

namespace Special.Lanlefen
{
	/// <summary>
	/// 事业管理人员工种工资调整
	/// </summary>
	public partial class ShenZhiGongZuoJinTie_SY201111
	{
		/// <summary>
		/// 所操作的职工
		/// </summary>
		private Salary.DataAccess.Employee emp;
		/// <summary>	
		/// 环境
		/// </summary>
		private Salary.Common.Context.Context _Context;
		/// <summary>
		/// 错误描述
		/// </summary>
		public string ErrorMessage=null;
		//职员基本信息
		/// <summary>
		/// 参加工作时间
		/// </summary>
		private DateTime CanJiaGongZuoSiJian;
		/// <summary>
		/// 转战时间
		/// </summary>
		private DateTime ZuanZenSiJian;
		/// <summary>
		/// 进入本单位原因
		/// </summary>
		private string JinRuDanWeiYuanYin;
		/// <summary>
		/// 是否是军转
		/// </summary>
		private bool IsJunZhuan;
		/// <summary>
		/// 军转年度
		/// </summary>
		private int JunZhuanNianDu;
		/// <summary>
		/// 身份
		/// </summary>
		private string SenFen;
		/// <summary>
		/// 现待遇对岗位工资
		/// </summary>
		private string VarsGangWeiGongZiDaiYu=null;
		/// <summary>
		/// 姓名
		/// </summary>
		private string name;
		//工资调整对象
		private ParameterHelper helper;
		/// <summary>
		/// XML element handed in by the caller; in the code shown it is only stored and returned by
		/// the ExeInfoContainer property.
		/// </summary>
		private XmlElement exeInfoContainer;

		/// <summary>
		/// 构造函数，取得职工及其基本信息
		/// </summary>
		public ShenZhiGongZuoJinTie_SY201111(int empid,Salary.Common.Context.Context context,XmlElement exeInfoContainer)
		{
			// Every later ExtProperty write and every TimeController call receives this context.
			this._Context=context;
			this.exeInfoContainer=exeInfoContainer;
			helper=new ParameterHelper();
			// Each basic field is read once here and cached. Later code treats a date of
			// 1900-01-01 in these fields as not set and substitutes a default.
			emp=new Salary.DataAccess.Employee(empid);
			emp.SetEnv(context,new TimeScope(context));
			name=(string)emp["姓名"];
			CanJiaGongZuoSiJian=(DateTime)emp["参加工作时间"];
			ZuanZenSiJian=(DateTime)emp["转正时间"];
			JinRuDanWeiYuanYin=(string)emp["进入单位原因"];
			SenFen=(string)emp["岗位"];
			VarsGangWeiGongZiDaiYu=(string)emp["岗位工资待遇"];
			JunZhuanNianDu=(int)emp["军转年度"];
			// Only 进入单位原因 code "2" sets the 军转 flag, which decides whether SYGangWeiJianHua merges
			// military posts into the admin history.
			IsJunZhuan=JinRuDanWeiYuanYin=="2";
		}
		/// <summary>
		/// 入口函数，具备定型工资的人员均可进行调整。
		/// </summary>
		/// <param name="empid"></param>
		/// <param name="empname"></param>
		/// <param name="context"></param>
		/// <param name="exeInfoContainer"></param>
		/// <returns></returns>
		public static bool Execute(int empid,ref string empname,Salary.Common.Context.Context context,XmlElement exeInfoContainer)
		{
			// The name is written to the ref parameter before the calculation runs, so the caller
			// already holds it if the calculation throws.
			ShenZhiGongZuoJinTie_SY201111 executor=new ShenZhiGongZuoJinTie_SY201111(empid,context,exeInfoContainer);
			empname=executor.name;
			executor.GetSYZhiWuNianXian();
			// Returns true whenever the calculation completes. Failures surface as exceptions, and
			// ErrorMessage then holds the label of the stage that was entered last.
			return true;
		}

		/// <summary>
		/// 统计指定年度区间内的考核结果记录数
		/// </summary>
		/// <param name="Start"></param>
		/// <param name="End"></param>
		/// <returns></returns>
		private int Get2006HouKHJieGuo(DateTime Start,DateTime End)
		{
			// Each stage overwrites ErrorMessage with its own label on entry, so after an
			// exception the field names the stage that was running.
			ErrorMessage="考核结果处理";
			ExtProperty prop=emp.GetExtPorperty("考核结果历史记录");
			// The year range is half-open: Start.Year is included and End.Year is not. Example:
			// Start 2003-05-01 and End 2011-03-01 select 考核结果 years 2003 to 2010.
			prop.Select("khnd>="+Start.Year+" and khnd<"+End.Year);
			int kjgs=0;
			while(prop.Next())
			{
				// Only result codes "4", "6" and "7" are counted, and each counted year is later
				// subtracted from a years-of-service figure.
				if((string)prop["考核结果"]=="4" || (string)prop["考核结果"]=="6" || (string)prop["考核结果"]=="7")
				{
					kjgs=kjgs+1;
				}
			}
			return kjgs;
		}
		/// <summary>
		/// 去除ArrayList里重复的数据
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public ArrayList ListQL(ArrayList list)
		{

			// Keeps the first occurrence of each year in its original order. The year 1900, which
			// comes from dates left at 1900-01-01, is dropped. Example: [2005, 2006, 2006, 1900]
			// gives [2005, 2006].
			ArrayList globList=new ArrayList();
			for(int i=0;i<list.Count;i++)
			{
				// Every element must be a boxed int; an element of any other type throws on this
				// cast.
				int tt=(int)list[i];
				if(!globList.Contains(tt) && tt!=1900)
				{
					globList.Add(tt);
				}
			}
			return globList;
		}

		/// <summary>
		/// 取得考核结果
		/// </summary>
		/// <returns></returns>
		private int GetListKHJieGuo(ArrayList list)
		{
			ErrorMessage="考核年度处理";
			ExtProperty prop=emp.GetExtPorperty("考核结果历史记录");
			string tt=null;
			// Builds an IN list from the years. Example: [2008, 2009, 2010] gives
			// "(2008,2009,2010)".
			for (int i = 0; i < list.Count; i++) 
			{
				if(i==0)
				{
					tt=tt+"("+list[i].ToString()+",";
				}
				else if(i==list.Count-1)
				{
					tt=tt+list[i].ToString()+")";
				}
				else
				{
					tt=tt+list[i].ToString()+",";
				}
			}
			// With a single year the loop leaves "(2008," unclosed, so the list is rebuilt here as
			// "(2008)".
			if(list.Count==1)
			{
				tt="("+list[0].ToString()+")";
			}
			int kjgs=0;
			// An empty list skips the query and yields 0. Callers computing Count - result + 1
			// then get 1.
			if(list.Count>0)
			{
				prop.Select("khnd in "+tt);
				while(prop.Next())
				{
					if((string)prop["考核结果"]=="4" || (string)prop["考核结果"]=="6" || (string)prop["考核结果"]=="7")
					{
						kjgs=kjgs+1;
					}
				}
			}
			return kjgs;
		}

		/// <summary>
		/// Returns true when any 事业专业技术职务 record with code "00", "01" or "02" was appointed in a
		/// year before the 军转 year. 军转年度 may carry a month after the year: 200607 is cut to its
		/// first four digits, giving 2006.
		/// </summary>
		private bool Is7JiToFuTing()
		{
			bool result=false;
			int junzhuanNianDu=(int)emp["军转年度"];
			if(junzhuanNianDu.ToString().Length>4)
				junzhuanNianDu=int.Parse(junzhuanNianDu.ToString().Substring(0,4));
			ExtProperty ZYList=emp.GetExtPorperty("事业专业技术职务历史记录");
			ZYList.Select("1=1");
			while(ZYList.Next())
			{
				string zyzw=(string)ZYList["专业技术职务"];
				DateTime zysj=(DateTime)ZYList["聘任日期"];
				if (zyzw=="02"||zyzw=="01"||zyzw=="00") 
				{
					if (zysj.Year<junzhuanNianDu)
					{
						result=true;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// 事业军转职务合并计算
		/// </summary>
		private void SYJZZWHeBing()
		{
			// Runs only for 军转 staff. It writes one simulated 事业行政职务 record for each military post
			// record.
			ErrorMessage="军队转业职务合并计算";
			if(IsJunZhuan)
			{
				string zhiwu;
				string jwdj="",junman="",wenzhi="";
				bool is7JiToFuTing=false;
				DateTime gxtime=new DateTime();
				ExtProperty SYZylist=emp.GetExtPorperty("事业专业技术职务历史记录");
				ExtProperty SYList=emp.GetExtPorperty("事业行政职务历史记录");
				ExtProperty JZzwlist=emp.GetExtPorperty("军队转业人员职务历史记录");
				// Records the appointment date of a professional post whose code is below 3
				// whenever Is7JiToFuTing holds. If several records qualify, the last one reached
				// in iteration order wins. int.Parse throws on a non-numeric code.
				int n=SYZylist.Select("1=1");
				if(n>0)
				{
					while(SYZylist.Next())
					{
						string zy=(string)SYZylist["专业技术职务"];
						DateTime zyrq=(DateTime)SYZylist["聘任日期"];
						int zytt=int.Parse(zy);
						if(Is7JiToFuTing() && zytt<3)
						{
							is7JiToFuTing=true;
							gxtime=zyrq;
						}
					}
				}
				n=JZzwlist.Select("1=1");
				if(n>0)
				{
					// Military records are walked from last back to first through Last and Pre.
					// The do-while reads the current record before the first Pre, which the n>0
					// check makes possible.
					JZzwlist.Last();
					do{
						jwdj=(string)JZzwlist["军官等级"];
						junman=(string)JZzwlist["专业技术等级"];
						wenzhi=(string)JZzwlist["文职干部等级"];
						// SYConvertZhiWu collapses the officer, professional and civilian grades
						// into one local 岗位工资待遇 code.
						zhiwu=SYConvertZhiWu(jwdj,junman,wenzhi);
						ListDictionary dic=new ListDictionary();
						// Reason "01" is written here. Code "60" belongs to education-simulated
						// records, which the year counting in GetSYZhiWuNXJT treats specially.
						dic["变动原因"]="01";
						// For a grade "04" record when the flag is set, any admin record dated on
						// the military 任职时间 is deleted, and the simulated record takes the
						// professional appointment date instead. In every other case it keeps the
						// military 任职时间.
						if(junman == "04" || wenzhi == "04")
						{
							if(is7JiToFuTing==true)
							{
								if(SYList.Select("rq='"+DateFormat.Format((DateTime)JZzwlist["任职时间"],"yyyy-MM-dd")+"'")>0)
								{
									SYList.First();
									SYList.Delete(-1);
								}
								dic["聘任日期"]=gxtime;
							}
							else
							{
								dic["聘任日期"]=JZzwlist["任职时间"];
							}
						}
						else
						{
							dic["聘任日期"]=JZzwlist["任职时间"];
						}
						dic["岗位工资待遇"]=zhiwu;
						dic["xzzwmc"]="军转模拟职务";
						dic["职务名称代码"]="";
						dic["职务系列代码"]="01";
						SYList.AcceptSingleListDictionaryIfNotExist(dic, _Context);
					}while(JZzwlist.Pre());
				}
			}
		}

		/// <summary>
		/// 转战干部职务转换成地方职务
		/// </summary>
		/// <param name="strJ1"></param>
		/// <param name="strJ2"></param>
		/// <param name="strJ3"></param>
		/// <returns></returns>
		private string SYConvertZhiWu(string strJ1,string strJ2,string strJ3)
		{
			// Each of the three grades is mapped on its own, and "00" or an empty string means
			// that grade is absent.
			ErrorMessage="将军队职务转换成地方职务代码";
			string zhiwu1="";		//军队的行政职务
			string zhiwu2="";		//军队的专业技术职务
			string zhiwu3="";		//军队的文职领导职务/专业技术职务
			string zhiwu;			//返回职务
			if(strJ1!="00" && strJ1!="")
			{
				// Officer grades "01" to "09" keep their code, "10" becomes "09" and "11" becomes
				// "10". Any other value leaves zhiwu1 empty.
				switch(strJ1)
				{
					case "01":
					case "02":
					case "03":
					case "04":
					case "05":
					case "06":
					case "07":
					case "08":
					case "09":
						zhiwu1=strJ1;
						break;
					case "10":
						zhiwu1="09";
						break;
					case "11":
						zhiwu1="10";
						break;
					default:
						break;
				}
			}
			if(strJ2!="00" && strJ2!="")
			{
				// When Is06GongGaiHouJunZhuan is false, grades "21" to "23" all map to "00", which
				// the final selection treats like an absent grade.
				if(!Is06GongGaiHouJunZhuan())
				{
					switch(strJ2)
					{
						case "21":
						case "22":
						case "23":
							zhiwu2="00";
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
							zhiwu2=strJ2;
							break;
						case "10":
							zhiwu2="09";
							break;
						case "11":
							zhiwu2="10";
							break;
						default:
							break;
					}
				}
				else
				{
					// After the cutoff the scale shifts: "21"/"22" become "01", "23" becomes "02",
					// "01"/"02" become "03", "03" becomes "04", and "04" becomes "04" or "05"
					// depending on Is7JiToFuTing. Example: "02" gives "03".
					switch(strJ2)
					{
						case "21":
						case "22":
							zhiwu2="01";
							break;
						case "23":
							zhiwu2="02";
							break;
						case "01":
						case "02":
							zhiwu2="03";
							break;
						case "03":
							zhiwu2="04";
							break;
						case "04":
							if(Is7JiToFuTing())
							{
								zhiwu2="04";
							}
							else
							{
								zhiwu2="05";
							}
							break;
						case "05":
						case "06":
						case "07":
						case "08":
						case "09":
							zhiwu2=strJ2;
							break;
						case "10":
							zhiwu2="09";
							break;
						case "11":
							zhiwu2="10";
							break;
						default:
							break;
					}
				}
			}
			// Civilian grades use exactly the same two tables as the professional grades.
			if(strJ3!="00" && strJ3!="")
			{
				if(!Is06GongGaiHouJunZhuan())
				{
					switch(strJ3)
					{
						case "21":
						case "22":
						case "23":
							zhiwu3="00";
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
							zhiwu3=strJ3;
							break;
						case "10":
							zhiwu3="09";
							break;
						case "11":
							zhiwu3="10";
							break;
						default:
							break;
					}
				}
				else
				{
					switch(strJ3)
					{
						case "21":
						case "22":
							zhiwu3="01";
							break;
						case "23":
							zhiwu3="02";
							break;
						case "01":
						case "02":
							zhiwu3="03";
							break;
						case "03":
							zhiwu3="04";
							break;
						case "04":
							if(Is7JiToFuTing())
							{
								zhiwu3="04";
							}
							else
							{
								zhiwu3="05";
							}
							break;
						case "05":
						case "06":
						case "07":
						case "08":
						case "09":
							zhiwu3=strJ3;
							break;
						case "10":
							zhiwu3="09";
							break;
						case "11":
							zhiwu3="10";
							break;
						default:
							break;
					}
				}
			}

			// zhiwu1 、zhiwu2 、 zhiwu3是在原地方职务体系中对应的职务代码
			if(zhiwu1 == "00" || zhiwu1 == "")
			{
				// This branch is reached when no officer code exists: the civilian code is
				// preferred, and the professional code is used when the civilian one is empty or
				// "00". When an officer code exists, both remaining branches return it. Example:
				// zhiwu1 "", zhiwu2 "05", zhiwu3 "" returns "05".
				if(zhiwu3 == "00" || zhiwu3 == "")
				{
					zhiwu=zhiwu2;
				}
				else
				{
					zhiwu=zhiwu3;
				}
			}
			else if(zhiwu3 == "00" || zhiwu3 == "")
			{
					zhiwu=zhiwu1;
			}
				else
			{
					zhiwu=zhiwu1;
			}
			// May return "" or "00" when no grade maps, and SYJZZWHeBing stores that value as the
			// 岗位工资待遇.
			return zhiwu;
		}

		/// <summary>
		/// 判断是否是军转改后军转
		/// </summary>
		/// <returns></returns>
		private bool Is06GongGaiHouJunZhuan()
		{
			// True when the 军转 date falls after June 2006. A four-digit year carries no month, so
			// 2006 gives false and 2007 gives true. A longer value such as 200607 splits into year
			// 2006 and month 07, giving true.
			bool result=false;
			string junzhuan=emp["军转年度"].ToString();
			string junzhuanyuefen="0";
			if(JunZhuanNianDu.ToString().Length>4)
			{
				junzhuan=JunZhuanNianDu.ToString().Substring(0,4);
				junzhuanyuefen=JunZhuanNianDu.ToString().Substring(4,2);
			}
			int nianDu=int.Parse(junzhuan);
			if(nianDu>2006)
			{
				result=true;
			}
			else if(nianDu==2006 && int.Parse(junzhuanyuefen)>6)
			{
				result=true;
			}
			else
			{
				result=false;
			}
			return result;
		}


		/// <summary>
		/// 学历清理
		/// </summary>
		/// <returns></returns>
		private string XueLiQingLi(string xl,int type)
		{
			// Both type values apply the same remapping: "91" to "09", "16" to "14" and "17" to
			// "15". Other codes, and any other type value, return the input unchanged.
			string xlout=xl;
			if(type==1)
			{
				switch(xl)
				{
					case "91":
						xlout="09";
						break;
					case "16":
						xlout="14";
						break;
					case "17":
						xlout="15";
						break;
					default:
						break;
				}
			}
			else if(type==2)
			{
				switch(xl)
				{
					case "91":
						xlout="09";
						break;
					case "16":
						xlout="14";
						break;
					case "17":
						xlout="15";
						break;
					default:
						break;
				}
			}
			return xlout;
		}

		/// <summary>
		/// 事业学历模拟
		/// </summary>
		private void SYGLXueLiMoNi()
		{
			ErrorMessage=" 事业学历模拟";
			//事业管理学历模拟
			ExtProperty XueLi=emp.GetExtPorperty("学历历史记录");
			// An unset 转正时间 is replaced by 参加工作时间 plus one year. This writes the cached field, so
			// later steps in the same run see the derived date.
			if(ZuanZenSiJian==new DateTime(1900,1,1))
			{
				ZuanZenSiJian=CanJiaGongZuoSiJian.AddYears(1);
			}
			if(XueLi.Select("1=1")>0)
			{
				// Education records are visited from newest to oldest.
				XueLi.Last();
				do{
					string xle=(string)XueLi["学历"];
					string xl=XueLiQingLi(xle,1);
					// The education code is normalised first and then mapped by the "1" table of
					// SYXueLiZhiWu. Example: "16" becomes "14" and then "09".
					string zhiWu=SYXueLiZhiWu("1",xl);
					DateTime date=(DateTime)XueLi["日期"];
					DateTime ngwdyrq=date;
					ExtProperty SYList=emp.GetExtPorperty("事业行政职务历史记录");
					// If no admin post predates this education date, one simulated post is written
					// and the method returns, so older education records are never examined.
					if(SYList.Select("rq<'"+date+"'")<=0)
					{
						// A simulated post never starts before the 转正 date. Example: a degree
						// dated 1998-07-01 with 转正 on 2000-07-01 yields a start of 2000-07-01.
						if(date<ZuanZenSiJian)
						{
							ngwdyrq=ZuanZenSiJian;
						}
						ListDictionary dic=new ListDictionary();
						dic["岗位工资待遇"]=zhiWu;
						dic["聘任日期"]=ngwdyrq;
						dic["变动原因"]="60";
						dic["xzzwmc"]="学历模拟职务";
						SYList.AcceptSingleListDictionaryIfNotExist(dic, _Context);
						return;
					}
					if(date<ZuanZenSiJian)
					{
						ngwdyrq=ZuanZenSiJian;
					}
					ExtProperty SYList2=emp.GetExtPorperty("事业行政职务历史记录");
					// The latest admin post on or before the education date is compared with the
					// simulated one. The simulation is skipped when that post's code is
					// numerically less than or equal to the simulated code.
					if(SYList2.Select("rq<='"+date+"'")>0)
					{
						SYList2.Last();
						string zw=(string)SYList2["岗位工资待遇"];
						if(int.Parse(zw)<=int.Parse(zhiWu))
						{
							// Inside a do-while, continue jumps to the XueLi.Pre() test, so the
							// loop still moves on to the previous education record.
							continue;
						}
						ListDictionary dic=new ListDictionary();
						dic["岗位工资待遇"]=zhiWu;
						dic["聘任日期"]=ngwdyrq;
						dic["变动原因"]="60";
						dic["xzzwmc"]="学历模拟职务";
						// The record is written through SYList; SYList2 serves only the date
						// queries.
						SYList.AcceptSingleListDictionaryIfNotExist(dic, _Context);
					}
					// Independently of the check above, a simulated post is also offered when any
					// admin post starts after the education date.
					if(SYList2.Select("rq>'"+date+"'")>0)
					{
						ListDictionary dic=new ListDictionary();
						dic["岗位工资待遇"]=zhiWu;
						dic["聘任日期"]=ngwdyrq;
						dic["变动原因"]="60";
						dic["xzzwmc"]="学历模拟职务";
						SYList.AcceptSingleListDictionaryIfNotExist(dic, _Context);
					}
				}while(XueLi.Pre());
			}
		}


		/// <summary>
		/// 工勤学历模拟
		/// </summary>
		private void SYGQXueLiMoNi()
		{

			// The date is taken from the first 工勤技术等级 record other than zw '06', as positioned by
			// First after the Select.
			DateTime gqdate=new DateTime(1900,1,1);    //需要该职员的工勤技术等级的聘任日期
			ExtProperty SYzy=emp.GetExtPorperty("事业技术等级历史记录");
			if(SYzy.Select("zw <> '06'")>0)
			{
				SYzy.First();
				gqdate=(DateTime)SYzy["聘任日期"];
				ExtProperty XueLi=emp.GetExtPorperty("学历历史记录");
				// Runs only when some education record predates that appointment and the
				// appointment differs from the 转正 date. This path does not default an unset 转正时间.
				if(XueLi.Select("rq<'"+gqdate.ToShortDateString()+"'")>0 && gqdate != ZuanZenSiJian)
				{
					string xl="";
					XueLi.Last();
					do{
						xl=(string)XueLi["学历"];
						DateTime date=(DateTime)XueLi["日期"];
						// Education codes "01" and "02" produce no simulated grade.
						if(xl!="01" && xl!="02")
						{
							if (date<ZuanZenSiJian)
							{
								date=ZuanZenSiJian;
							}
							ExtProperty SYgqzwList=emp.GetExtPorperty("事业技术等级历史记录");
							// Any technical-grade record already on the same date is deleted
							// first, so the simulated "05" record takes its place.
							if(SYgqzwList.Select("rq='"+date+"'")>0)
							{
								SYgqzwList.First();
								SYgqzwList.Delete(-1);
							}
							ListDictionary dic=new ListDictionary();
							dic["工勤技术岗位待遇"]="05";
							dic["聘任日期"]=date;
							SYzy.AcceptSingleListDictionaryIfNotExist(dic, _Context);
							// Once a date has been clamped to, or lies on, the 转正 date, every
							// record visited after it would land on the same date, so the loop
							// stops.
							if(date<=ZuanZenSiJian)
							{
								break;
							}
						}
					}while(XueLi.Pre());
				}
			}
		}

		/// <summary>
		/// 事业学历职务转换
		/// </summary>
		/// <param name="strShenFen"></param>
		/// <param name="strXueLi"></param>
		/// <returns></returns>
		private string SYXueLiZhiWu(string strShenFen,string strXueLi)
		{
			// Returns "" for any 身份 other than "1" or "2". Example: 身份 "2" with education "14"
			// gives "11", and an unlisted education code gives "13".
			string zhiWu="";
			if("1"==strShenFen)
			{
				switch(strXueLi)
				{
					case "10":
					case "11":
					case "12":
					case "13":
					case "14":
						zhiWu="09";
						break;
					case "15":
						zhiWu="08";
						break;
					default:
						zhiWu="10";
						break;
				}
			}

			if("2"==strShenFen)
			{
				switch(strXueLi)
				{
					case "10":
					case "11":
					case "12":
					case "13":
						zhiWu="12";
						break;
					case "14":
						zhiWu="11";
						break;
					case "15":
						zhiWu="10";
						break;
					default:
						zhiWu="13";
						break;
				}
			}

			return zhiWu;
		}

		/// <summary>
		/// 岗位简化例程
		/// </summary>
		private ArrayList SYGangWeiJianHua(DateTime jdTime)
		{
			// Returns newest-first entries of [code, years, 变动原因, start, end]. The result is empty
			// when 岗位 is neither "1" nor "3", or when no record predates jdTime.
			ErrorMessage=" 事业管理工勤岗位信息简化";
			ArrayList gangweiListJH=new ArrayList();
			DateTime nowTime=TimeController.CurrentDate(_Context);

			#region 事业管理
			//事业管理岗位简化
			if(SenFen=="1")
			{
				// The merge and the education simulation must run before the history is read,
				// because both insert records into the same 事业行政职务 table.
				if(IsJunZhuan)
				{
					SYJZZWHeBing();
				}
				SYGLXueLiMoNi();
				//事业管理职务简化
				ExtProperty SYList=emp.GetExtPorperty("事业行政职务历史记录");
				if(SYList.Select("rq<'"+jdTime+"'")>0)
				{
					SYList.Last();
					#region 注释
					/*该职员的现有行政职务按时间顺序形成的ArrayList
					 *     行政职务
					 *     滞岗年
					 *     变动原因
					 *     聘任日期
					 *     聘任终止日期
					 *			
					 */
					#endregion
					ArrayList zhiWulistJH=new ArrayList();
					string zywz1=(string)SYList["岗位工资待遇"];
					string zywz2=(string)SYList["变动原因"];
					DateTime zywz3=(DateTime)SYList["聘任日期"];
					DateTime zywz4=(DateTime)SYList["岗位终止时间"];
					// The newest post with no end date is treated as running until today.
					if(zywz4==new DateTime(1900,1,1))
						zywz4=nowTime;
					// Years are whole calendar-year differences, and months are ignored.
					int zyzhang=zywz4.Year-zywz3.Year;
					zhiWulistJH.Add(zywz1);
					zhiWulistJH.Add(zyzhang);
					zhiWulistJH.Add(zywz2);
					zhiWulistJH.Add(zywz3);
					zhiWulistJH.Add(zywz4);
					gangweiListJH.Add(zhiWulistJH);
					while(SYList.Pre())
					{
						ArrayList zhiWulistJH2=new ArrayList();
						string nzywz1=(string)SYList["岗位工资待遇"];
						string nzywz2=(string)SYList["变动原因"];
						DateTime nzywz3=(DateTime)SYList["聘任日期"];
						DateTime nzywz4=(DateTime)SYList["岗位终止时间"];
						// For older posts, a missing end date becomes the start of the nearest
						// newer post that also lacked one, or of the newest post. Posts with an
						// explicit end keep it and do not move that anchor. Example: starts in
						// 2000, 2005 and 2010, none ended, today in 2011: years 5, 5 and 1.
						if(nzywz4==new DateTime(1900,1,1))
						{
							nzywz4=zywz3;
							zywz3=nzywz3;
						}
						int nzyzhang=nzywz4.Year-nzywz3.Year;
						zhiWulistJH2.Add(nzywz1);
						zhiWulistJH2.Add(nzyzhang);
						zhiWulistJH2.Add(nzywz2);
						zhiWulistJH2.Add(nzywz3);
						zhiWulistJH2.Add(nzywz4);
						gangweiListJH.Add(zhiWulistJH2);
					}
				}
			}
				//工勤岗位简化
			else if(SenFen=="3")
			{
				// On the 工勤 path only the education simulation applies, and zw '06' grades are
				// left out of the history.
				SYGQXueLiMoNi();
				ExtProperty workmanList=emp.GetExtPorperty("事业技术等级历史记录");
				if(workmanList.Select("zw <> '06' and rq <'"+jdTime+"'")>0)
				{
					workmanList.Last();
					#region 注释
					/*该职员的现有工勤岗位按时间顺序形成的ArrayList
					 *     工勤岗位
					 *     滞岗年
					 *     变动原因
					 *     聘任日期
					 *     聘任终止日期
					 *			
					 */
					#endregion
					ArrayList workmanlistJH=new ArrayList();
					string gqgw1=(string)workmanList["工勤技术岗位待遇"];
					string gqgw2=(string)workmanList["变动原因"];
					DateTime gqgw3=(DateTime)workmanList["聘任日期"];
					DateTime gqgw4=(DateTime)workmanList["岗位终止时间"];
					if(gqgw4==new DateTime(1900,1,1))
						gqgw4=nowTime;
					int gqgzhang=gqgw4.Year-gqgw3.Year;
					workmanlistJH.Add(gqgw1);
					workmanlistJH.Add(gqgzhang);
					workmanlistJH.Add(gqgw2);
					workmanlistJH.Add(gqgw3);
					workmanlistJH.Add(gqgw4);
					gangweiListJH.Add(workmanlistJH);
					while(workmanList.Pre())
					{
						ArrayList workmanlistJH2=new ArrayList();
						string gqngw1=(string)workmanList["工勤技术岗位待遇"];
						string gqngw2=(string)workmanList["变动原因"];
						DateTime gqngw3=(DateTime)workmanList["聘任日期"];
						DateTime gqngw4=(DateTime)workmanList["岗位终止时间"];
						if(gqngw4==new DateTime(1900,1,1))
						{
							gqngw4=gqgw3;
							gqgw3=gqngw3;
						}
						int gqngzhang=gqngw4.Year-gqngw3.Year;
						workmanlistJH2.Add(gqngw1);
						workmanlistJH2.Add(gqngzhang);
						workmanlistJH2.Add(gqngw2);
						workmanlistJH2.Add(gqngw3);
						workmanlistJH2.Add(gqngw4);
						gangweiListJH.Add(workmanlistJH2);
					}
				}
			}
			#endregion
			return gangweiListJH;

		}

		/// <summary>
		/// 计算任职年限例程
		/// </summary>
		private void GetSYZhiWuNianXian()
		{
			ErrorMessage="任职年限计算";
			string zhiwu=null;
			int nian=0;
			decimal gwjtvar=0;
			// Fixed reference date for comparing against the pay treatment in force before the
			// change.
			DateTime jxtime=new DateTime(2011,1,1);
			DateTime jdTime=TimeController.CurrentDate(_Context);
			// Nothing is written when there is no 转正 date and work began after 2005-06-30, or when
			// 转正 lies after today.
			if((ZuanZenSiJian==new DateTime(1900,1,1)&&CanJiaGongZuoSiJian>new DateTime(2005,6,30))
				||ZuanZenSiJian>TimeController.CurrentDate(_Context))
			{
				return;
			}

			if(SenFen=="1" || SenFen=="3")
			{
				ArrayList list1=new ArrayList(),list2=new ArrayList(),list3=new ArrayList();
				//首先计算岗位简化
				list3=SYGangWeiJianHua(jdTime);
				zhiwu=VarsGangWeiGongZiDaiYu;
				list1=GetSYZhiWuNXJT(zhiwu,list3,jdTime);
				object[] obj=new object[7];

				#region 第一次计算工资后计算相差工资处理
				//处理相差工资事项
				if(SenFen=="1")
				{
					//取得人员的工资历史记录
					ExtProperty empZhiWuHistory=emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
					// The comparison runs only if the pay history shows a change on or after
					// 2011-01-01 and the first calculation produced rows.
					if(empZhiWuHistory.Select("bdrq>='"+jxtime+"'")>0&& list1.Count>0)
					{
						#region 是否对比相差工资
						ExtProperty empZhiWuHistory1=emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
						// The latest pay record executed before 2011-02-01 is taken as the
						// treatment at 2011-01-01. If it is "新参加" or numerically equals the
						// current code, list2 stays empty and no adjustment follows.
						if(empZhiWuHistory1.Select("zxrq<'"+jxtime.AddMonths(1)+"'")>0)
						{
							empZhiWuHistory1.Last();
							string zhiwuleijiao=(string)empZhiWuHistory1["岗位工资待遇"];
							if("新参加"!=zhiwuleijiao&&int.Parse(zhiwuleijiao)!=int.Parse(zhiwu))
							{
								// The whole calculation is repeated with the old code as of
								// 2011-01-01, and this pass runs the simulations again.
								list3=SYGangWeiJianHua(jxtime);
								list2=GetSYZhiWuNXJT(zhiwuleijiao,list3,jxtime);
							}
						}
						#endregion
						
						string listZhiwu1=null,listZhiwu2=null;
						decimal gzbjzwsp=0,gzbjzwxp=0; //变更前岗位工资待遇-上比对，变更前岗位工资待遇-下比对

						// gzbjzwsp ends as the largest allowance among the list1 rows, and
						// listZhiwu2 ends as the code of the last row, the execution row.
						gzbjzwsp=(decimal)((object[])list1[0])[5];//取出第一次计算的先任职务岗位工资
						for(int i=0;i<list1.Count;i++)
						{
							obj=(object[])list1[i];
							if(gzbjzwsp<(decimal)obj[5])//遇到比第一个大的就把它替换为此值
								gzbjzwsp=(decimal)obj[5];
							listZhiwu2=(string)obj[1];  //取出第一次计算的执行职务岗位工资
						}
						int cha_lenth1=list2.Count;
						if(cha_lenth1>0)
						{
							// The last row of list2 is the old execution row. isJiangDi is set
							// when the old code is numerically lower than the current one.
							obj=(object[])list2[cha_lenth1-1];
							gzbjzwxp=(decimal)obj[5];
							listZhiwu1=(string)obj[1]; 
							bool isJiangDi=false;
							if(int.Parse(listZhiwu1)<int.Parse(listZhiwu2))
							{
								isJiangDi=true;
							}
							// If the old allowance exceeds every current one and the change is not
							// a lowering, the current execution row is re-priced. JiuGaoXiangDeng
							// returns a years value matching the old amount on the current code,
							// and that years value is priced again. The old execution row is then
							// appended as 序号 3.
							if(gzbjzwxp>gzbjzwsp&&!isJiangDi)
							{
								cha_lenth1=list1.Count;
								obj=(object[])list1[cha_lenth1-1];
								string[] para=new string[2];
								para[0]=(string)obj[1];  //岗位工资
								para[1]=((int)obj[4]).ToString();//滞岗年
								int cha_nian=(int)helper.JiuGaoXiangDeng(210,TimeController.CurrentDate(_Context),para,"工作性津贴",gzbjzwxp,_Context);
								para[1]=cha_nian.ToString();
								obj[5]=(decimal)helper.GetValueEx(210,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
								// Removing and re-adding the last element keeps it in the same
								// position, and the row array is changed in place either way.
								list1.RemoveAt(cha_lenth1-1);
								list1.Add(obj);
								obj=(object[])list2[list2.Count-1];
								obj[0]=3;
								obj[6]="晋升前津贴";
								list1.Add(obj);
							}
							// For a lowering where the old allowance is not above the current
							// maximum, the same re-pricing uses JiuDiXiangDeng, and the old row is
							// tagged 降低前津贴.
							if(gzbjzwxp<=gzbjzwsp)
							{
								if(isJiangDi)
								{
									cha_lenth1=list1.Count;
									obj=(object[])list1[cha_lenth1-1];
									string[] para=new string[2];
									para[0]=(string)obj[1];  //岗位工资
									para[1]=((int)obj[4]).ToString();//滞岗年
									int cha_nian=(int)helper.JiuDiXiangDeng(210,TimeController.CurrentDate(_Context),para,"工作性津贴",gzbjzwxp,_Context);
									para[1]=cha_nian.ToString();
									obj[5]=(decimal)helper.GetValueEx(210,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
									list1.RemoveAt(cha_lenth1-1);
									list1.Add(obj);
									obj=(object[])list2[list2.Count-1];
									obj[0]=3;
									obj[6]="降低前津贴";
									list1.Add(obj);
								}
							}
						}
					}
					// Delete is called with indexes 0 to 3, matching the at most four rows list1
					// can hold: three from GetSYZhiWuNXJT plus one appended row. SaveDirect then
					// persists the table.
					ExtProperty loctab1=emp.GetExtPorperty("2011事业管理津贴套改信息");
					for(int i=0;i<4;i++)
						loctab1.Delete(i);
					for(int i=0;i<list1.Count;i++)
					{
						obj=(object[])list1[i];
						ListDictionary context1=new ListDictionary();
						context1["序号"]=(int)obj[0];
						context1["岗位工资待遇"]=(string)obj[1];
						// The execution row carries an empty start string and gets no 任职时间. The
						// other start strings are DateTime.ToString output parsed back here.
						if(null!=(string)obj[3]&&""!=(string)obj[3])
							context1["任职时间"]=DateTime.Parse((string)obj[3]);
						context1["任职年限"]=(int)obj[4];
						context1["工作性津贴"]=(decimal)obj[5];
						context1["备注"]=(string)obj[6];
						loctab1.AcceptSingleListDictionary(context1,_Context);
					}
					loctab1.SaveDirect(_Context);

				}
				#endregion

				#region IF 工勤
					//计算工勤相差工资处理
				else if(SenFen=="3")
				{
					// Same comparison as the management branch, using the 技术工人 pay history and
					// parameter set 211.
					ExtProperty emp06Employee=emp.GetExtPorperty("06工资制度技术工人工资历史记录");
					if(emp06Employee.Select("bdrq>='"+jxtime+"'")>0&& list1.Count>0)
					{
						ExtProperty emp06Employee1=emp.GetExtPorperty("06工资制度技术工人工资历史记录");
						if(emp06Employee1.Select("zxrq<'"+jxtime.AddMonths(1)+"'")>0)
						{
							emp06Employee1.Last();
							string zhiwuleijiao=(string)emp06Employee1["岗位工资待遇"];
							if("新参加"!=zhiwuleijiao&&int.Parse(zhiwuleijiao)!=int.Parse(zhiwu))
							{
								list3=SYGangWeiJianHua(jxtime);
								list2=GetSYZhiWuNXJT(zhiwuleijiao,list3,jxtime);
							}
						}
						string listZhiwu1=null,listZhiwu2=null;
						decimal gzbjzwsg=0,gzbjzwxg=0; //变更前岗位工资待遇-上比对，变更前岗位工资待遇-下比对
						gzbjzwsg=(decimal)((object[])list1[0])[5];//取出第一次计算的先任职务岗位工资
						for(int i=0;i<list1.Count;i++)
						{
							obj=(object[])list1[i];
							if(gzbjzwsg<(decimal)obj[5])//遇到比第一个大的就把它替换为此值
								gzbjzwsg=(decimal)obj[5];
							listZhiwu2=(string)obj[1];  //取出第一次计算的执行职务岗位工资
						}
						int cha_lenth1=list2.Count;
						if(cha_lenth1>0)
						{
							obj=(object[])list2[cha_lenth1-1];
							gzbjzwxg=(decimal)obj[5];
							listZhiwu1=(string)obj[1]; 
							bool isJiangDi=false;
							if(int.Parse(listZhiwu1)<int.Parse(listZhiwu2))
							{
								isJiangDi=true;
							}
							if(gzbjzwxg>gzbjzwsg&&!isJiangDi)
							{
								cha_lenth1=list1.Count;
								obj=(object[])list1[cha_lenth1-1];
								string[] para=new string[2];
								para[0]=(string)obj[1];  //岗位工资
								para[1]=((int)obj[4]).ToString();//滞岗年
								int cha_nian=(int)helper.JiuGaoXiangDeng(211,TimeController.CurrentDate(_Context),para,"工作性津贴",gzbjzwxg,_Context);
								para[1]=cha_nian.ToString();
								obj[5]=(decimal)helper.GetValueEx(211,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
								list1.RemoveAt(cha_lenth1-1);
								list1.Add(obj);
								obj=(object[])list2[list2.Count-1];
								obj[0]=3;
								obj[6]="晋升前津贴";
								list1.Add(obj);
							}
							if(gzbjzwxg<=gzbjzwsg)
							{
								if(isJiangDi)
								{
									cha_lenth1=list1.Count;
									obj=(object[])list1[cha_lenth1-1];
									string[] para=new string[2];
									para[0]=(string)obj[1];  //岗位工资
									para[1]=((int)obj[4]).ToString();//滞岗年
									int cha_nian=(int)helper.JiuDiXiangDeng(211,TimeController.CurrentDate(_Context),para,"工作性津贴",gzbjzwxg,_Context);
									para[1]=cha_nian.ToString();
									obj[5]=(decimal)helper.GetValueEx(211,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
									list1.RemoveAt(cha_lenth1-1);
									list1.Add(obj);
									obj=(object[])list2[list2.Count-1];
									obj[0]=3;
									obj[6]="降低前津贴";
									list1.Add(obj);
								}
							}
						}
					}
					ExtProperty loctab1=emp.GetExtPorperty("2011事业工勤津贴套改信息");
					for(int i=0;i<4;i++)
						loctab1.Delete(i);
					for(int i=0;i<list1.Count;i++)
					{
						obj=(object[])list1[i];
						ListDictionary context1=new ListDictionary();
						context1["序号"]=(int)obj[0];
						context1["岗位工资待遇"]=(string)obj[1];
						if(null!=(string)obj[3]&&""!=(string)obj[3])
							context1["任职时间"]=DateTime.Parse((string)obj[3]);
						context1["任职年限"]=(int)obj[4];
						context1["工作性津贴"]=(decimal)obj[5];
						context1["备注"]=(string)obj[6];
						loctab1.AcceptSingleListDictionary(context1,_Context);
					}
					loctab1.SaveDirect(_Context);
				}
				#endregion
			}
			#region IF 离退休
			else if(SenFen=="4")
			{//离退休
				// 离退休 staff use the fixed code "06". Their years run from 转正, or 参加工作 plus one
				// year when 转正 is unset, up to this year inclusive, minus counted assessment
				// years.
				zhiwu="06";
				DateTime ZuanZhuanShiJian=CanJiaGongZuoSiJian;
				if(ZuanZenSiJian.Year==1900)
				{//无转战时间的按参加工作时间后一年计算
					ZuanZhuanShiJian=CanJiaGongZuoSiJian.AddYears(1);
				}
				else
				{//有转战时间的按转战时间计算
					ZuanZhuanShiJian=ZuanZenSiJian;
				}
				// Assessment years are counted from 转正时间's own year even when it is unset.
				// Example: start in 2000, today in 2011, one counted result: 2011 - 2000 - 1 + 1 =
				// 11.
				nian=jdTime.Year-ZuanZhuanShiJian.Year-Get2006HouKHJieGuo(ZuanZenSiJian,jdTime)+1;
				string[] para=new string[2];
				para[0]=zhiwu;
				para[1]=nian.ToString();
				gwjtvar=(decimal)helper.GetValueEx(211,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);

				ExtProperty loctab1=emp.GetExtPorperty("2011事业工勤津贴套改信息");
				// Only indexes 0 and 1 are cleared, and two rows with the same values are written
				// as 序号 1 and 0. The null checks always pass because zhiwu is fixed above.
				for(int i=0;i<2;i++)
					loctab1.Delete(i);
				if(zhiwu!=null&&zhiwu!="")
				{
					ListDictionary context1=new ListDictionary();
					context1["序号"]=1;
					context1["岗位工资待遇"]=zhiwu;
					context1["任职时间"]=ZuanZhuanShiJian;
					context1["任职年限"]=nian;
					context1["工作性津贴"]=gwjtvar;
					context1["备注"]="现任职务";
					loctab1.AcceptSingleListDictionary(context1,_Context);
				}
				if(zhiwu!=null&&zhiwu!="")
				{
					ListDictionary context2=new ListDictionary();
					context2["序号"]=0;
					context2["岗位工资待遇"]=zhiwu;
					context2["任职时间"]=ZuanZhuanShiJian;
					context2["任职年限"]=nian;
					context2["工作性津贴"]=gwjtvar;
					context2["备注"]="现任职务";
					loctab1.AcceptSingleListDictionary(context2,_Context);
				}
				loctab1.SaveDirect(_Context);
			}
			#endregion
		}

		public bool IsListHaveGao(int n,ArrayList list,string zw)
		{
			// Scans the entries after index n, which are older because the list is newest-first.
			// It looks for an entry whose code is numerically at most zw and whose reason is not
			// "60". Returns false when n is the last index.
			bool result=false;
			if(n<list.Count-1)
			{
				for(int i=n+1;i<list.Count;i++)
				{
					string nn1=(string)((ArrayList)list[i])[0];
					int nn2=int.Parse(nn1);
					string nn3=(string)((ArrayList)list[i])[2];
					if(nn2<=int.Parse(zw) && nn3!="60")
					{
						result=true;
						break;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// 取得现任职务、上任职务及执行职务的任职年限和工作性津贴
		/// </summary>
		public ArrayList GetSYZhiWuNXJT(string zw1,ArrayList list,DateTime jdTime)
		{
			ErrorMessage="任职年限计算";
			// sz holds the code of the most recent entry in scan order whose 变动原因 is "02" to "05".
			// Once it is set, lower-code entries count only while sz is not above the target code.
			string shangZhiWu=null;
			int nian=0;
			int xianZhiNianXian=0;
			int zhiXingZhiGong=0;
			string nXian=null;
			string xXian=null;
			decimal nGongZi=0;
			decimal xGongZi=0;
			decimal zGongZi=0;
			ArrayList nlist=new ArrayList();
			ArrayList xlist=new ArrayList();
			bool gotIt=false;
			int si=0;
			int sj=0;
			string sm=null;
			int sn=0;
			string sr=null;
			DateTime sx=new DateTime(1900,1,1);
			DateTime sy=new DateTime(1900,1,1);
			string sz=null;
			//计算现任年限
			si=0;
			// The first pass collects service years for zw1 into nlist. Each counted entry adds
			// its years from the start year up to, but excluding, the end year: 2005-03 to 2008-09
			// adds 2005, 2006 and 2007. nXian ends as the start of the oldest counted entry.
			for(;si<list.Count;si++)
			{
				sm=(string)((ArrayList)list[si])[0];
				sn=int.Parse(sm);	// 当前的职务
				sr=(string)((ArrayList)list[si])[2];
				sx=(DateTime)((ArrayList)list[si])[3];
				sy=(DateTime)((ArrayList)list[si])[4];
				if(sn<int.Parse(zw1))
				{
					if(sr=="02" || sr=="03" || sr=="04" || sr=="05")
					{
						sz=sm;
					}
					if(sz==null)
					{
						// A simulated "60" entry counts only if an older real entry with the same
						// or a lower code follows it.
						if(sr!="60" || IsListHaveGao(si,list,zw1))
						{
							for(sj=sx.Year;sj<sy.Year;sj++)
							{
								nlist.Add(sj);
							}
							nXian=sx.ToString();
						}
					}
					else
					if(int.Parse(sz)<=int.Parse(zw1))
					{
						if(sr!="60" || IsListHaveGao(si,list,zw1))
						{
							for(sj=sx.Year;sj<sy.Year;sj++)
							{
								nlist.Add(sj);
							}
							nXian=sx.ToString();
						}
					}
				}
				if(sn==int.Parse(zw1))
				{
					if(sr=="02" || sr=="03" || sr=="04" || sr=="05")
					{
						sz=sm;
					}
					if(sz==null)
					{
						if(sr!="60" || IsListHaveGao(si,list,zw1))
						{
							for(sj=sx.Year;sj<sy.Year;sj++)
							{
								nlist.Add(sj);
							}
							nXian=sx.ToString();
						}
						else
						if(nXian==null)
						{
							nXian=jdTime.ToString();
						}
					}
					else
					if(int.Parse(sz)<=int.Parse(zw1))
					{
						if(sr!="60" || IsListHaveGao(si,list,zw1))
						{
							for(sj=sx.Year;sj<sy.Year;sj++)
							{
								nlist.Add(sj);
							}
							nXian=sx.ToString();
						}
						else
						if(nXian==null)
						{
							nXian=jdTime.ToString();
						}
					}
				}

				// Entries with a higher code end the chain, and the first non-simulated one
				// becomes the previous post. A simulated higher entry still adds its years when
				// IsListHaveGao holds.
				if(sn>int.Parse(zw1))
				{
					if(sr=="02" || sr=="03" || sr=="04" || sr=="05")
					{
						sz=sm;
					}
					if(sr=="60" && IsListHaveGao(si,list,zw1))
					{
						for(sj=sx.Year;sj<sy.Year;sj++)
						{
							nlist.Add(sj);
						}
						nXian=sx.ToString();
					}
					if(!gotIt && sr!="60")
					{
						shangZhiWu=sm;
						gotIt=true;
					}
				}
			}
			// The second pass applies the same rules for shangZhiWu into xlist and xXian, with sz
			// reset. No fallback start date is set in this pass.
			sz=null;
			if(shangZhiWu!=null)
			{
				for(si=0;si<list.Count;si++)
				{
					sm=(string)((ArrayList)list[si])[0];
					sn=int.Parse(sm);	// 当前的职务
					sr=(string)((ArrayList)list[si])[2];
					sx=(DateTime)((ArrayList)list[si])[3];
					sy=(DateTime)((ArrayList)list[si])[4];
					if(sn<int.Parse(shangZhiWu))
					{
						if(sr=="02" || sr=="03" || sr=="04" || sr=="05")
						{
							sz=sm;
						}
						if(sz==null)
						{
							if(sr!="60" || IsListHaveGao(si,list,shangZhiWu))
							{
								for(sj=sx.Year;sj<sy.Year;sj++)
								{
									xlist.Add(sj);
								}
								xXian=sx.ToString();
							}
						}
						else
						if(int.Parse(sz)<=int.Parse(shangZhiWu))
						{
							if(sr!="60" || IsListHaveGao(si,list,shangZhiWu))
							{
								for(sj=sx.Year;sj<sy.Year;sj++)
								{
									xlist.Add(sj);
								}
								xXian=sx.ToString();
							}
						}
					}
					if(sn==int.Parse(shangZhiWu))
					{
						if(sr=="02" || sr=="03" || sr=="04" || sr=="05")
						{
							sz=sm;
						}
						if(sz==null)
						{
							if(sr!="60" || IsListHaveGao(si,list,shangZhiWu))
							{
								for(sj=sx.Year;sj<sy.Year;sj++)
								{
									xlist.Add(sj);
								}
								xXian=sx.ToString();
							}
						}
						else
						if(int.Parse(sz)<=int.Parse(shangZhiWu))
						{
							if(sr!="60" || IsListHaveGao(si,list,shangZhiWu))
							{
								for(sj=sx.Year;sj<sy.Year;sj++)
								{
									xlist.Add(sj);
								}
								xXian=sx.ToString();
							}
						}
					}
					if(sn>int.Parse(shangZhiWu) && sr=="60" && IsListHaveGao(si,list,shangZhiWu))
					{
						for(sj=sx.Year;sj<sy.Year;sj++)
						{
							xlist.Add(sj);
						}
						xXian=sx.ToString();
					}
				}
			}

			string[] para;
			ExtProperty SYzylist;
			ArrayList calList=new ArrayList();
			if(SenFen=="1")
			{
				para=new string[2];
				SYzylist=emp.GetExtPorperty("事业专业技术职务历史记录");
				calList = new ArrayList();
				// Management only: professional posts appointed before 2006-06-30 are turned into
				// [code, years, start, end] entries, which nxhebing uses.
				if(SYzylist.Select("rq<'"+new DateTime(2006,6,30)+"'")>0)
				{
					calList=GetSYZYNX(SYzylist,jdTime.Year);
				}

				if(zw1!=null&&zw1!="")
				{
					nlist=ListQL(nlist);
					// Years equal the distinct counted years, minus assessment hits, plus 1.
					// Example: 2005 to 2010 counted (6 years) with one hit in that range gives 6.
					nian=nlist.Count-GetListKHJieGuo(nlist)+1;

					if(calList.Count>0)
					{
						if(nXian==null)
						{
							// A missing start becomes 1900-01-01. nxhebing returns 0 for that
							// date, so the years become 0.
							nXian="1900-01-01";
						}
						nian=nxhebing(zw1,DateTime.Parse(nXian),nian,calList);
					}
					if(nian<0)
					{
						nian=0;
					}
					para[0]=zw1;
					para[1]=nian.ToString();
					// Allowance for a code and years comes from parameter set 210 on the
					// management path and 211 on the 工勤 path.
					nGongZi=(decimal)helper.GetValueEx(210,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
				}
				if(shangZhiWu!=null&&shangZhiWu!="")
				{
					xlist=ListQL(xlist);
					xianZhiNianXian=xlist.Count-GetListKHJieGuo(xlist)+1;
					if(calList.Count>0)
					{
						if(xXian==null)
						{
							xXian="1900-01-01";
						}
						xianZhiNianXian=nxhebing(shangZhiWu,DateTime.Parse(xXian),xianZhiNianXian,calList);
					}

					if(xianZhiNianXian<0)
					{
						xianZhiNianXian=0;
					}
					para[0]=shangZhiWu;
					para[1]=xianZhiNianXian.ToString();
					xGongZi=(decimal)helper.GetValueEx(210,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
				}
				zhiXingZhiGong=nian;
				zGongZi=nGongZi;
				// For the execution row, if the previous post pays more, the current code is given
				// the years that JiuGaoXiangDeng finds for that higher amount. The allowance is
				// then looked up again for those years.
				if(nGongZi<xGongZi)
				{
					zGongZi=xGongZi;
					para[0]=zw1;
					para[1]=nian.ToString();
					zhiXingZhiGong=(int)helper.JiuGaoXiangDeng(210,TimeController.CurrentDate(_Context),para,"工作性津贴",zGongZi,_Context);
					para[1]=zhiXingZhiGong.ToString();
					zGongZi=(decimal)helper.GetValueEx(210,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
				}
			}
			else
			if(SenFen=="3")
			{
				para=new string[2];
				if(zw1!=null&&zw1!="")
				{
					nlist=ListQL(nlist);
					nian=nlist.Count-GetListKHJieGuo(nlist)+1;
					if(nian<0)
					{
						nian=0;
					}
					para[0]=zw1;
					para[1]=nian.ToString();
					nGongZi=(decimal)helper.GetValueEx(211,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
				}
				if(shangZhiWu!=null&&shangZhiWu!="")
				{
					xlist=ListQL(xlist);
					xianZhiNianXian=xlist.Count-GetListKHJieGuo(xlist)+1;
					if(xianZhiNianXian<0)
					{
						xianZhiNianXian=0;
					}
					para[0]=shangZhiWu;
					para[1]=xianZhiNianXian.ToString();
					xGongZi=(decimal)helper.GetValueEx(211,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
				}
				zhiXingZhiGong=nian;
				zGongZi=nGongZi;
				if(nGongZi<xGongZi)
				{
					zGongZi=xGongZi;
					para[0]=zw1;
					para[1]=nian.ToString();
					zhiXingZhiGong=(int)helper.JiuGaoXiangDeng(211,TimeController.CurrentDate(_Context),para,"工作性津贴",zGongZi,_Context);
					para[1]=zhiXingZhiGong.ToString();
					zGongZi=(decimal)helper.GetValueEx(211,TimeController.CurrentDate(_Context),para,"工作性津贴",_Context);
				}
			}
			//将结果赋值到一个ArrList中更方便对比
			ArrayList nxjtList=new ArrayList();
			if(zw1!=null&&zw1!="")
			{
				object[] o1=new object[7];
				o1[0]=1;
				o1[1]=zw1;
				o1[2]=0;
				o1[3]=nXian;
				o1[4]=nian;
				o1[5]=nGongZi;
				o1[6]="现任职务";
				nxjtList.Add(o1);
			}
			if(shangZhiWu!=null&&shangZhiWu!="")
			{
				object[] o2=new object[7];
				o2[0]=2;
				o2[1]=shangZhiWu;
				o2[2]=0;
				o2[3]=xXian;
				o2[4]=xianZhiNianXian;
				o2[5]=xGongZi;
				o2[6]="上任职务";
				nxjtList.Add(o2);
			}
			if(zw1!=null&&zw1!="")
			{
				object[] o3=new object[7];
				o3[0]=0;
				o3[1]=zw1;
				o3[2]=0;
				o3[3]="";
				o3[4]=zhiXingZhiGong;
				o3[5]=zGongZi;
				o3[6]="执行职务";
				nxjtList.Add(o3);
			}
			return nxjtList;
		}

		/// <summary>
		/// 返回转化为职务年限的ArrayList，比较时用
		/// </summary>
		/// <param name="ZYList"></param>
		/// <param name="gzrq"></param>
		/// <returns></returns>
		public ArrayList GetSYZYNX(ExtProperty ZYList,int gzrq)
		{
			ArrayList list=new ArrayList();
			DateTime syn=new DateTime(1900,1,1);
			DateTime syx=new DateTime(1900,1,1);
			// Records are walked forward from First. Each code "01" to "05" is recorded once, for
			// its first run of consecutive records, and GetZyZwNx_2 advances the cursor through
			// that run. Other codes, including "00", are ignored.
			if(ZYList.Select("rq<'"+new DateTime(2006,6,30)+"'")>0)
			{
				ZYList.First();
				do{
					string zyzw=(string)ZYList["专业技术职务"];
					ArrayList zwnx=new ArrayList();
					int nx=0;
					if("01"==zyzw && !IsInList(list,zyzw))
					{
						nx=GetZyZwNx_2(ZYList,gzrq,ref syn,ref syx);
						zwnx.Add("01");
						zwnx.Add(nx);
						zwnx.Add(syn);
						zwnx.Add(syx);
						list.Add(zwnx);
					}
					if("02"==zyzw && !IsInList(list,zyzw))
					{
						nx=GetZyZwNx_2(ZYList,gzrq,ref syn,ref syx);
						zwnx.Add("02");
						zwnx.Add(nx);
						zwnx.Add(syn);
						zwnx.Add(syx);
						list.Add(zwnx);
					}
					if("03"==zyzw && !IsInList(list,zyzw))
					{
						nx=GetZyZwNx_2(ZYList,gzrq,ref syn,ref syx);
						zwnx.Add("03");
						zwnx.Add(nx);
						zwnx.Add(syn);
						zwnx.Add(syx);
						list.Add(zwnx);
					}
					if("04"==zyzw && !IsInList(list,zyzw))
					{
						nx=GetZyZwNx_2(ZYList,gzrq,ref syn,ref syx);
						zwnx.Add("04");
						zwnx.Add(nx);
						zwnx.Add(syn);
						zwnx.Add(syx);
						list.Add(zwnx);
					}
					if("05"==zyzw && !IsInList(list,zyzw))
					{
						nx=GetZyZwNx_2(ZYList,gzrq,ref syn,ref syx);
						zwnx.Add("05");
						zwnx.Add(nx);
						zwnx.Add(syn);
						zwnx.Add(syx);
						list.Add(zwnx);
					}
				}while(ZYList.Next());
			}
			return list;
		}

		/// <summary>
		/// 取光标所在专业技术职务的任职年限：从其聘任日期到下一个不同职务的聘任日期（没有时到工改当年），
		/// 扣除其间的中断年限；光标停在该职务的最后一条记录
		/// </summary>
		private int GetZyZwNx_2(ExtProperty ZYList,int gzrq,ref DateTime syn,ref DateTime syx)
		{
			string zw=(string)ZYList["专业技术职务"];
			syn=(DateTime)ZYList["聘任日期"];
			syx=new DateTime(1900,1,1);
			while(ZYList.Next())
			{
				if((string)ZYList["专业技术职务"]!=zw)
				{
					syx=(DateTime)ZYList["聘任日期"];
					break;
				}
			}
			// After a break on a different post, Pre steps back so that the caller's Next lands on
			// that different record.
			ZYList.Pre();
			// The end year is the next different post's appointment year; when there is none, it
			// is gzrq capped at 2006. Example: appointed in 1998, next different post in 2003, no
			// interruptions: 2003 - 1998 = 5 years.
			int zzyear=syx==new DateTime(1900,1,1)?(gzrq<2006?gzrq:2006):syx.Year;
			return zzyear-syn.Year-getRZZDGL(syn.Year,zzyear)-get93RZZDGL(syn.Year,zzyear);
		}

		/// <summary>
		/// 判断是否存在相同的职务信息
		/// </summary>
		public bool IsInList(ArrayList list,string zw)
		{
			// Compares only element 0 of each entry, and an empty list gives false.
			bool result=false;
			if(list.Count<=0)
			{
				result=false;
			}
			else
			{
				for(int i=0;i<list.Count;i++)
				{
					ArrayList nn1=(ArrayList)list[i];
					if(zw==(string)nn1[0])
					{
						result=true;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 取任职过程中的中段年限
		/// </summary>
		/// <returns></returns>
		private int getRZZDGL(int qsyear,int zzyear)
		{
			ErrorMessage="取任职过程中的中断年限";
			int zduan=0;
			ExtProperty ZDnx=emp.GetExtPorperty("考核结果历史记录");
			int nn=0;
			// Counts kaohe=6 records between qsyear and zzyear inclusive. When zzyear is not
			// positive or is 1900, it counts from qsyear onward.
			if(zzyear>0 && zzyear!=1900)
			{
				nn=ZDnx.Select("(kaohe=6) and khnd >="+qsyear+"and khnd <="+zzyear);
			}
			else
			{
				nn=ZDnx.Select("(kaohe=6) and khnd>="+qsyear);
			}
			if(nn>0)
			{
				// The count comes from stepping through the selection with Next, not from the
				// value Select returns.
				while(ZDnx.Next())
				{
					zduan++;
				}
			}
			return zduan;
		}

		/// <summary>
		/// 取93年以前的中断年限
		/// </summary>
		/// <returns></returns>
		private int get93RZZDGL(int qsyear,int zzyear)
		{
			// Interruptions before 1993 affect only periods that start before 1993.
			if(qsyear>=1993)
			{
				return 0;
			}
			else
			{
				int zduan=0;
				ErrorMessage="取任职过程中的93前中断年限";
				ExtProperty ZDnx=emp.GetExtPorperty("93以前中断工龄");
				if(ZDnx.Select("1=1")>0)		//	查出存在的所有93以前中断工龄
				{
					while(ZDnx.Next())
					{
						int nks=((DateTime)ZDnx["开始时间"]).Year;
						int njs=((DateTime)ZDnx["终止时间"]).Year;
						if(zzyear>0)
						{
							#region 职务年限处理
							// Adds the overlap in whole years with [qsyear, zzyear]: a break fully
							// inside adds njs-nks, one starting before qsyear adds njs-qsyear, and
							// one running past zzyear adds zzyear-nks. Example: qsyear 1985,
							// zzyear 2000 and a break from 1988 to 1990 add 2.
							if(zzyear>=njs && nks>=qsyear)
							{
								zduan=zduan+(njs-nks);
							}
							if(zzyear>=njs && nks<qsyear && njs>qsyear)
							{
								zduan=zduan+(njs-qsyear);
							}
							if(zzyear<njs && nks>=qsyear)
							{
								zduan=zduan+(zzyear-nks);
							}
							#endregion
						}
						else
						{
							#region 滞岗年限处理
							// With zzyear at or below 0, only the start bound is applied.
							if(qsyear<njs && qsyear>nks)
							{
								zduan=zduan+(njs-qsyear);
							}
							if(qsyear<nks)
							{
								zduan=zduan+(njs-nks);
							}
							#endregion
						}
					}
				}
				// A negative total stops the whole calculation with an ApplicationException.
				if(zduan<0)
				{
					throw new Salary.SystemFramework.ApplicationException("计算93以前中断工龄出错,请检查93以前中断工龄纪录!");
				}
				return zduan;
			}
		}

		/// <summary>
		/// 职务加年限之后超限，兼容程序
		/// </summary>
		private int nxhebing(string zw,DateTime zwrzsj,int nx,ArrayList zynx)
		{
			int jsnx=nx;
			ArrayList LJnx_s=new ArrayList();
			string yuanlaizhiwu="";
			int nn=0;
			// An unset start date yields 0 years, whatever nx was.
			if(zwrzsj==new DateTime(1900,1,1))
			{
				return 0;
			}
			// Each professional entry can extend the admin years. Codes 01/02/03 paired with admin
			// 04/06/07 first lose 5 years, and nx is kept when 5 or fewer remain. The listed lower
			// admin codes use the professional years in full. One result per entry is collected
			// and the maximum is returned.
			for(int i=0;i<zynx.Count;i++)
			{
				ArrayList LJnx=(ArrayList)zynx[i];
				yuanlaizhiwu=(string)LJnx[0];
				nn=(int)LJnx[1];
				DateTime LJnx_3=(DateTime)LJnx[3];
				switch(yuanlaizhiwu)
				{
					case "01":
						switch(zw)
						{
							case "04":
								if(nn>5)
								{
									nn=nn-5;
									jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
									break;
								}
								else
								{
									jsnx=nx;
									break;
								}
							case "05":
							case "06":
							case "07":
							case "08":
							case "09":
							case "10":
								jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
								break;
							default:
								break;
						}
						break;
					case "02":
						switch(zw)
						{
							case "06":
								if(nn>5)
								{
									nn=nn-5;
									jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
									break;
								}
								else
								{
									jsnx=nx;
									break;
								}
							case "07":
							case "08":
							case "09":
							case "10":
								jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
								break;
							default:
								break;
						}
						break;
					case "03":
						switch(zw)
						{
							case "07":
								if(nn>5)
								{
									nn=nn-5;
									jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
									break;
								}
								else
								{
									jsnx=nx;
									break;
								}
							case "08":
							case "09":
							case "10":
								jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
								break;
							default:
								break;
						}
						break;
					case "04":
						switch(zw)
						{
							case "09":
							case "10":
								jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
								break;
							default:
								break;
						}
						break;
					default:
						if(zw=="10")
						{
							jsnx=zyzwnxjs(zwrzsj.Year,nx,nn,LJnx_3);
						}
						break;
				}
				// When no case matches, jsnx keeps the value from the previous entry (nx for the
				// first one) and that value is appended again.
				LJnx_s.Add(jsnx);
			}
			// zynx must be non-empty, and the caller invokes this only when calList has entries.
			jsnx=(int)LJnx_s[0];
			for(int i=1;i<LJnx_s.Count;i++)
			{
				if(jsnx<(int)LJnx_s[i])
				{
					jsnx=(int)LJnx_s[i];
				}
			}
			return jsnx;
		}

		private int zyzwnxjs(int nian,int nx,int zyzwnx,DateTime zzsj)
		{
			// nian is the admin start year, nx the admin years, zyzwnx the professional years and
			// zzsj the professional end; an unset end uses 2006 as the boundary. If the gap from
			// nian to the boundary exceeds zyzwnx-1, nothing is added; otherwise the remainder is
			// added. Example: nian 2004, boundary 2006, zyzwnx 5, nx 7 give 7 + 5 - 2 - 1 = 9.
			int zhanneinx=0;
			int zznian=zzsj.Year;
			if(zznian==1900)
			{
				if(nian<2006)
				{
					if(2006-nian>(zyzwnx-1))
					{
						zhanneinx=nx;
					}
					else
					{
						zhanneinx=nx+zyzwnx-(2006-nian)-1;
					}
				}
				else
				{
					zhanneinx=nx+zyzwnx-1;
				}
			}
			else
			{
				if(nian<zznian)
				{
					if(zznian-nian>(zyzwnx-1))
					{
						zhanneinx=nx;
					}
					else
					{
						zhanneinx=nx+zyzwnx-(zznian-nian)-1;
					}
				}
				else
				{
					zhanneinx=nx+zyzwnx-1;
				}
			}
			return zhanneinx;
		}

		#region IModule 成员

		public string CallerDescription
		{
			get
			{
				// Fixed description string reported to the caller.
				return "行政离退休处分处罚重新计算工资";
			}
		}

		public Salary.DataAccess.ICommandCallerStyle CallerStyle
		{
			get
			{
				// Reports the multi-line caller style.
				return Salary.DataAccess.ICommandCallerStyle.MULTILINE;
			}
		}

		public XmlElement ExeInfoContainer
		{
			get
			{
				// Returns the element passed to the constructor.
				return exeInfoContainer;
			}
		}

		#endregion
	}
}
