/*
 * Rebuilds and stores one employee's salary history from their records. Caculate makes an XZRule
 * for an employee whose 人员类型ID is 1. It then runs Init, which sets VarsGongLin, and NewEmployee,
 * which either places the employee at the 1993-10-01 reform through F0101 or places them at their
 * first job through NewEmployee_1. Next, F0107A gathers dated events from several ExtProperty
 * histories into sjList and replays them in date order. Each replayed event calls one G01xx rule,
 * which changes the shared Vars* fields using SJDate as the event date, and AddGZList then records
 * a snapshot in GZList. Finally SaveToDB writes the last snapshot onto the employee and writes
 * GZList and CaYiList into history tables inside one Update.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;

using Salary.Rule.Parameter;
using Salary.Query;
using Salary.DataModi;
using Salary.DataModi.Background.Checker.Premiss;
using Salary.DataModi.Background.Action;
using Salary.DataModi.Background.Enum;
using Salary.DataModi.Background.Enum.Tip;
using Salary.DataAccess;
using Salary.Common.Context;
using Salary.Common.ExceptionProcess;
using Salary.Common.Etype;
using Salary.Common.Time;

namespace Special.Lanlefen
{
	/// <summary>
	/// Rule 的摘要说明。
	/// </summary>
	public partial class XZRule:ICommandCaller
	{
		/// <summary>
		/// Date from which F0107A starts collecting events. It is set by NewEmployee, NewEmployee_1
		/// or G0109, and it stays DateTime.MinValue when none of them assigns it.
		/// </summary>
		private DateTime DteBegin;
		private DateTime ZuanZenSiJian;
		private DateTime CanJiaGongZuoSiJian;
		private DateTime JinRuDanWeiSiJian;
		/// <summary>
		/// FirstTime and EndTime are the first and last 工资变动时间 in A109. AddGZList compares only
		/// changes dated inside this range. When A109 has no rows, both stay DateTime.MinValue, so
		/// the comparison is skipped and every "SJDate&gt;EndTime" test passes.
		/// </summary>
		private DateTime FirstTime;
		private DateTime EndTime;
		private string SenFen;
		/// <summary>
		/// Holds side values by key, such as 试用期工资, 第一年地区差, 高出地方档次 and 转业对应地方职务. HybridDictionary
		/// returns null for a missing key, so SaveToDB writes null for the last two unless G0303
		/// has run.
		/// </summary>
		private HybridDictionary vars;
		public string ErrorMessage;
		private Context _Context;
		private Employee emp;
		/// <summary>
		/// Date of the event being processed. Most G rules stamp it as the change date and use it
		/// as the lookup date for parameter tables.
		/// </summary>
		private DateTime SJDate;
		public string Message;
		private ParameterHelper _helper;
		/// <summary>
		/// Read from 中断工作年限. It is subtracted in every 工龄 calculation and written back unchanged by
		/// SaveToDB.
		/// </summary>
		private int VarsZhongDuanGongLin;
		private string VarsZhiWuGongZiDaiYu;
		/// <summary>
		/// VarsJiBie and VarsDaoJiCa move together. G0114 lowers VarsJiBie by one until it reaches
		/// the table-90 最高级别 value, and after that it raises VarsDaoJiCa instead.
		/// </summary>
		private int VarsJiBie;
		private int VarsZhiWuGongZiDanCi;
		private int VarsFuDongDanCi;
		private int VarsDaoJiCa;
		private string VarsGongGaiHouCanJiaGongZuoSiZuiGaoXueLi;
		private DateTime VarsYuDingRenWuRiQi;
		private string VarsYuDingRenWuLeiRong;
		private DateTime VarsGongZiBIanDongSiJian;
		private DateTime VarsGongZiBiaoZunZiXinSiJian;
		private string VarsGongZiBianDongYuanyin;
		private string VarsZhenCanJinSenXianXiYuanYin;
		/// <summary>
		/// Copied into each GZItem.GangZi and saved as 杠子有效与否. Init, TaoGaiJieGuo, G0102 and G0103
		/// set it to 1, and G0115 sets it to 0.
		/// </summary>
		private int VarsGangZiYouXiaoFou;
		/// <summary>
		/// The four Yes/Cheng start years below are compared with the assessment year in G0101 to
		/// count how many qualifying years have passed.
		/// </summary>
		private int VarsJiBieGongZiYouXiuYouXiaQiSiNianFen;
		private int VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen;
		private int VarsJiBieGongZiChengZiYouXiaoQiSiNianFen;
		private int VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen;
		private int VarsZuiXinKaoHeJieGuoNianfen;
		private int VarsGongLin;
		private int VarsXueLin;
		private int VarsZuiJinYouXiuJinSenGongZiDanCiNianFen;
		private string VarsXueLi;
		private DateTime VarsXueLiQuDeSiJian;
		private decimal VarsDiQuCa;
		private int VarsFuDongDanCiSunYanNianXiang;
		private int VarsFuDongZhangGuDingNianXiang;
		private DateTime VarsFuDongGongZiQiSiSiJian;
		private decimal VarsYuanSiDiQuCa;
		private DateTime VarsRenZhiSiJian;
		/// <summary>
		/// Set once F0107A has collected events. A second call, such as the one from G0108, skips
		/// collection and continues replaying from sjIndex.
		/// </summary>
		private bool blnSJ;
		private DateTime dtmBegin;
		/// <summary>
		/// Keys are "yyyyMMdd" plus the two-digit suffix chosen by AddSJ, and values are event
		/// codes. Because SortedList orders the string keys, events run by date and then by suffix.
		/// </summary>
		private SortedList sjList;
		/// <summary>
		/// Index of the last sjList entry already replayed. It starts at -1 so the first pass
		/// begins at entry 0.
		/// </summary>
		private int sjIndex;
		/// <summary>
		/// Snapshots in the order they were made. The last one is what SaveToDB writes onto the
		/// employee row.
		/// </summary>
		private ArrayList GZList;
		/// <summary>
		/// Entries where the computed state differs from the old-system A109 rows, or where A109
		/// has no matching row.
		/// </summary>
		private ArrayList CaYiList;
		private string strXueLi;
		private int intGongLing;
		public System.Xml.XmlElement exeInfoContainer;

    	private static ParameterHelper s_helper=null;
		/// <summary>
		/// Creates its own ParameterHelper on first read unless Caculate has already assigned the
		/// shared static one.
		/// </summary>
		public ParameterHelper helper 
		{
			get
			{ 
				if(_helper==null)
					_helper=new ParameterHelper();
				return _helper;
			}
			set{_helper=value;}
		}

		public void SetSJDate(DateTime time)
		{
			SJDate = time;
		}

		/// <summary>
		/// Reads the employee fields with direct casts, so a field without a value of that type
		/// throws here. The date 1900-01-01 serves as the "not set" marker that AddGZList,
		/// AddFutureTask and SaveToDB test for.
		/// </summary>
		public XZRule(Employee emp,Context context)
		{
			this.emp=emp;
			this._Context=context;
			vars=new HybridDictionary();
			sjList=new SortedList();
			sjIndex=-1;
			GZList=new ArrayList();
			CaYiList=new ArrayList();
			SenFen=(string)emp["身份"];
			CanJiaGongZuoSiJian=(DateTime)emp["参加工作时间"];
			JinRuDanWeiSiJian=(DateTime)emp["进入单位时间"];
			ZuanZenSiJian=(DateTime)emp["转正时间"];
			VarsZhongDuanGongLin=(int)emp["中断工作年限"];
			VarsZhiWuGongZiDaiYu="";
			VarsGongZiBianDongYuanyin="";
			VarsYuDingRenWuLeiRong="";
			VarsYuDingRenWuRiQi=new DateTime(1900,1,1);
			VarsGongZiBIanDongSiJian=new DateTime(1900,1,1);
			VarsGongZiBiaoZunZiXinSiJian=new DateTime(1900,1,1);
			VarsRenZhiSiJian=new DateTime(1900,1,1);
			//旧系统工资记录的起止时间，其间的变动与旧系统比较差异
			ExtProperty work=emp.GetExtPorperty("A109");
			// Select returns the row count. The 工资变动时间 of the first and last selected rows become
			// FirstTime and EndTime.
			if(work.Select("1=1")>0)
			{
				work.First();
				FirstTime=(DateTime)work["工资变动时间"];
				work.Last();
				EndTime=(DateTime)work["工资变动时间"];
			}
		}

		/// <summary>
		/// Runs ZiWuQingLi first so that later position lookups see only codes "00"–"10". For
		/// example, a start date of 1995-03-01 goes to NewEmployee_1. A start date of 1980-05-01 is
		/// placed at 1993-10-01 by F0101, gets a snapshot, and has DteBegin set to that date, so
		/// only later events are replayed.
		/// </summary>
		internal void NewEmployee()
		{
			ZiWuQingLi();
			if(CanJiaGongZuoSiJian>=new DateTime(1993,10,1))//工改后参加工作
			{
				NewEmployee_1();
				return;
			}
			SetSJDate(new DateTime(1993,10,1));//工改套改
			F0101();
			AddGZList();
			// VarsJiBieGongZiChengZiYouXiaoQiSiNianFen is not set here, so it keeps the value
			// TaoGaiJieGuo copied from the employee.
			VarsJiBieGongZiYouXiuYouXiaQiSiNianFen	= 1993;
			VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = 1993;
			VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = 1993;
			VarsZuiXinKaoHeJieGuoNianfen				= 1992;
			DteBegin=SJDate;
		}

		/// <summary>
		/// Returns false only when SetEnv fails. Employees of any other 人员类型ID return true without
		/// any calculation. The call order matters: Init supplies VarsGongLin for the level
		/// lookups, NewEmployee supplies DteBegin for F0107A, and SaveToDB reads the lists those
		/// steps fill.
		/// </summary>
		public static bool Caculate(int empid,Context context,System.Xml.XmlElement exeInfoContainer)
		{
			if(s_helper==null)
				s_helper=new ParameterHelper();

			Employee emp = new Employee(empid);

			if(!emp.SetEnv(context,new TimeScope(context))) return false;

			if((int)emp["人员类型ID"]==1)
			{
				try
				{
					XZRule zgzGz=new XZRule(emp,context);
					zgzGz.exeInfoContainer=exeInfoContainer;
					zgzGz.helper=s_helper;
					zgzGz.Init();
					zgzGz.NewEmployee();
					// Replays every collected event up to today. Events dated later are turned
					// into a future task instead of being applied.
					zgzGz.F0107A(TimeController.CurrentDate(context));
					zgzGz.SaveToDB();
				}
				catch(Exception err)
				{
					// Wraps any failure with the employee's 姓名 and EmpID and keeps the cause as
					// the inner exception.
					throw new Exception("核算"+(string)emp["姓名"]+"("+emp.EmpID+")工资信息出现错误",err);
				}
			}
			return true;
		}

		#region 转正初审
		/// <summary>
		/// Handles people who started work after the reform. G0301 gives the placement at the start
		/// date. When 转正时间 is set and not in the future, G0107 assigns the regular grade, and
		/// SenFen "4" also gets G0109. Otherwise only a future task is recorded.
		/// </summary>
		internal void NewEmployee_1()
		{
			//Years!
			VarsJiBieGongZiYouXiuYouXiaQiSiNianFen	= 1993;
			VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = 1993;
			VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = 1993;
			VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = 1993;
			VarsZuiXinKaoHeJieGuoNianfen				= 1992;

			SetSJDate(CanJiaGongZuoSiJian);
			G0301();
			AddGZList();

			if(ZuanZenSiJian!=new DateTime(1900,1,1))
			{
				DteBegin=ZuanZenSiJian;
				if(ZuanZenSiJian<=TimeController.CurrentDate(_Context))
				{
					SetSJDate(ZuanZenSiJian);//转正时间改变
					G0107();
					AddGZList();
					VarsJiBieGongZiYouXiuYouXiaQiSiNianFen		= ZuanZenSiJian.Year;
					VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen	= ZuanZenSiJian.Year;
					VarsJiBieGongZiChengZiYouXiaoQiSiNianFen	= ZuanZenSiJian.Year;
					// These start years are one year earlier than the others, so they count one
					// more year in G0101. For example, with 转正 in 2000 the step start is 1999, and
					// at 2001-01-01 (khnd 2000) the test 2000-1999+1=2 already allows a step.
					VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen	= ZuanZenSiJian.Year - 1;
					VarsZuiXinKaoHeJieGuoNianfen				= ZuanZenSiJian.Year - 1;
					if(SenFen=="4")
					{
						G0109();
						AddGZList();
					}	
				}
				else
					AddFutureTask(ZuanZenSiJian,"转正");
				
			}
			else
				AddFutureTask(CanJiaGongZuoSiJian.AddMonths((int)emp["试用期限"]),"转正");

		}
		#endregion
		
		#region 调整职务
		/// <summary>
		/// Applies a change of office (called when the new code is numerically smaller). It returns
		/// false when the employee is already on NewOffice, and it returns true only for SenFen "1"
		/// or "4". For SenFen "1" it recomputes the level from table 44 using the new office and
		/// VarsGongLin+VarsXueLin, converts any VarsDaoJiCa into a level plus a new VarsDaoJiCa of
		/// equal amount, and maps the step by amount with JiuGao. For SenFen "4" it maps only the
		/// step, using table 10.
		/// </summary>
		public bool G0102(string OldOffice,string NewOffice)
		{
			if(VarsZhiWuGongZiDaiYu==NewOffice) return false;

			int iWgz= VarsZhiWuGongZiDanCi;
			int iJb = VarsJiBie;
			int iDj = VarsDaoJiCa;
			int iWgz1 = iWgz;
			int iJb1 = iJb;
			int iDj1 = iDj;

			Boolean blnChanged	= false;
			int iZhongDuanGongLin=VarsGongLin+VarsXueLin;
			string[] WorkDate;
			decimal cishu1;
			decimal cishu2;
			decimal cishu;
	
			if(SenFen=="1") //职务工资一职一档
			{
				blnChanged = true;
				int Zuigao=(int)helper.GetValue(90,TimeController.CurrentDate(_Context),new string[]{NewOffice},"最高级别",_Context);
				int Zuidi=(int)helper.GetValue(90,TimeController.CurrentDate(_Context),new string[]{NewOffice},"最低级别",_Context);


				//计算级别
				WorkDate=new String[2];
				WorkDate[0]=NewOffice;
				WorkDate[1]=iZhongDuanGongLin.ToString();
				int iGdJb=(int)helper.GetValueEx(44,TimeController.CurrentDate(_Context),WorkDate,"级别",_Context);
				// The table level replaces the current one only when it is numerically smaller.
				if(iGdJb<iJb)
				{
					iJb1 =iGdJb;
					if(iDj == 0)
					{
						if(iJb1 != Zuidi)
							VarsJiBieGongZiYouXiuYouXiaQiSiNianFen=SJDate.Year;
						VarsJiBieGongZiChengZiYouXiaoQiSiNianFen=SJDate.Year;
					}
				}

				// 计算级别结果
				if (iDj > 0 )
				{
					WorkDate=new string[2];
					WorkDate[0]=iJb.ToString();
					WorkDate[1]=iDj.ToString();
					cishu1=(decimal)helper.GetValue(2,SJDate,WorkDate,"级别工资",_Context);

					WorkDate[1]="0";
					cishu2=(decimal)helper.GetValue(2,SJDate,WorkDate,"级别工资",_Context); 

					WorkDate[1]="1";
					cishu=(decimal)helper.GetValue(2,SJDate,WorkDate,"级别工资",_Context); 
					// cha is the gap between VarsDaoJiCa 1 and 0 on the old level, meaning one
					// step of VarsDaoJiCa.
					decimal cha=cishu-cishu2;

					for(;iJb1!=Zuigao;iJb1--)
					{
						WorkDate[0]=iJb1.ToString();
						WorkDate[1]="0";
						cishu2=(decimal)helper.GetValue(2,SJDate,WorkDate,"级别工资",_Context); 
						if(cishu1 <= cishu2)
						{
							break;
						}
					}
					if((cishu1 > cishu2)&&(iJb1>Zuigao))
						iJb1--;					

					WorkDate[0]=iJb1.ToString();
					iDj1=(int)helper.JiuGao(2,SJDate,WorkDate,"级别工资",cishu1-new decimal(1),_Context);
			
					WorkDate[0]=iJb1.ToString();
					WorkDate[1]=iDj1.ToString();
					decimal Temp=(decimal)helper.GetValue(2,SJDate,WorkDate,"级别工资",_Context);
					// If the new amount exceeds the old one by more than one step, the year starts
					// are reset. For example, with hypothetical amounts cishu1 300, cha 20 and a
					// new value of 325, the gap is 25, which is more than 20, so both years become
					// SJDate.Year.
					if(Temp-cishu1>cha)
					{
						VarsJiBieGongZiYouXiuYouXiaQiSiNianFen = SJDate.Year;//新增级别工资优惠年份
						VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = SJDate.Year;//新增级别工资优惠年份
		
					}
				}
				else if(iJb-iJb1>=2 && (iDj == 0))
				{
					VarsJiBieGongZiYouXiuYouXiaQiSiNianFen= SJDate.Year;
				}


				//职务工资
				WorkDate=new String[2];
				// The step is carried over by amount: the pay at the old office and step becomes
				// the target for JiuGao on the new office's row.
				WorkDate[0]=OldOffice;
				WorkDate[1]=iWgz.ToString();
				cishu = (decimal)helper.GetValue(1,SJDate,WorkDate,"职务工资",_Context);
			
				WorkDate[0]=NewOffice;
				iWgz1 = (int)helper.JiuGao(1,SJDate,WorkDate,"职务工资",cishu,_Context);
				VarsGangZiYouXiaoFou=1;
				
				VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
				// The new standard takes effect on the first day of the month after SJDate. It is
				// computed by adding one month with DateAdd and then taking FirstDayOfMonth.
				VarsGongZiBiaoZunZiXinSiJian= Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,SJDate));	
				VarsGongZiBianDongYuanyin	= "02";

				VarsZhiWuGongZiDaiYu		= NewOffice;
				VarsZhiWuGongZiDanCi		= iWgz1;
				VarsJiBie					= iJb1;
				VarsDaoJiCa					= iDj1;
				blnChanged=true;
			}
			// 军转干 职务工资一职一挡
			if(SenFen=="4")
			{
				WorkDate=new String[2];
				WorkDate[0]=OldOffice;
				WorkDate[1]=iWgz.ToString();
				cishu =(decimal)helper.GetValue(10,SJDate,WorkDate,"职务工资",_Context);
			
				WorkDate[0]=NewOffice;
				iWgz1 =(int)helper.JiuGao(10,SJDate,WorkDate,"职务工资",cishu,_Context);
				
				VarsGangZiYouXiaoFou	=1;
				VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
				VarsGongZiBiaoZunZiXinSiJian= Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,SJDate));
				VarsGongZiBianDongYuanyin	= "02";

				VarsZhiWuGongZiDaiYu		= NewOffice;
				VarsZhiWuGongZiDanCi		= iWgz1;
				blnChanged=true;
			}
			return blnChanged;
		}
		#endregion

		#region 降级
		/// <summary>
		/// Applies a move to an office with a numerically larger code. For SenFen "1", a level
		/// numerically below the new office's 最高级别 is clamped to that value with VarsDaoJiCa 0. The
		/// step is mapped by amount with JiuDi and then capped at table 98's 最高档次. SenFen "4" maps
		/// only the step, using table 10.
		/// </summary>
		public bool G0103(string OldOffice,string NewOffice)
		{
			Boolean blnChanged	= false;

			if(VarsZhiWuGongZiDaiYu==NewOffice) return false;

			int iWgz= VarsZhiWuGongZiDanCi;
			int iJb = VarsJiBie;
			int iDj = VarsDaoJiCa;
			int iWgz1 = iWgz;
			int iJb1 = iJb;
			int iDj1 = iDj;
	
			object o;
			string[] WorkDate;
			decimal cishu;
	
			if(SenFen=="1") //职务工资一职一档
			{
				//零时系统-工改后，调整职务不能下降到初始级别
				o=helper.GetValue(90,TimeController.CurrentDate(_Context),new string[]{NewOffice},"最高级别",_Context);
				int Zuigao=(int)o;
				// For example, with 最高级别 5 and a current level of 3, the level becomes 5 and
				// VarsDaoJiCa becomes 0. A current level of 7 is left unchanged.
				if(iJb<Zuigao)
				{
					iJb1=Zuigao;
					iDj1=0;
				}


				//职务工资
				WorkDate=new string[2];
				WorkDate[0]=OldOffice;
				WorkDate[1]=iWgz.ToString();
				cishu=(decimal)helper.GetValue(1,SJDate,WorkDate,"职务工资",_Context);			
				WorkDate[0]=NewOffice;
				iWgz1=(int)helper.JiuDi(1,SJDate,WorkDate,"职务工资",cishu,_Context);
				WorkDate=new string[]{NewOffice};
				int zuigaoDangCi=(int)helper.GetValue(98,SJDate,WorkDate,"最高档次",_Context);
				if(iWgz1 >zuigaoDangCi)
					iWgz1=zuigaoDangCi;
				
				VarsGangZiYouXiaoFou	=1;
				VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
				VarsGongZiBiaoZunZiXinSiJian= Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,SJDate));//工资标准执行时间
				VarsGongZiBianDongYuanyin	= "03";//工资变动原因

				VarsZhiWuGongZiDaiYu		= NewOffice;
				VarsZhiWuGongZiDanCi		= iWgz1;
				VarsJiBie					= iJb1;
				VarsDaoJiCa					= iDj1;
				blnChanged=true;
			}
			if(SenFen=="4") //军转干职务工资一职一档
			{
				WorkDate=new string[2];
				WorkDate[0]=OldOffice;
				WorkDate[1]=iWgz.ToString();
				cishu=(decimal)helper.GetValue(10,SJDate,WorkDate,"职务工资",_Context);			
				WorkDate[0]=NewOffice;
				iWgz1=(int)helper.JiuDi(10,SJDate,WorkDate,"职务工资",cishu,_Context);

				VarsGangZiYouXiaoFou	=1;
				VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
				VarsGongZiBiaoZunZiXinSiJian= Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,SJDate));//工资标准执行时间
				VarsGongZiBianDongYuanyin	= "03";//工资变动原因

				VarsZhiWuGongZiDaiYu		= NewOffice;
				VarsZhiWuGongZiDanCi		= iWgz1;
				blnChanged=true;
			}
			return blnChanged;

		}
		#endregion

		#region 奖励
		/// <summary>
		/// Adds an award's step bonus taken from table 18. Identities other than "1" accept only jl
		/// "4", and "1" accepts "1" to "4". A null table result returns false with nothing changed.
		/// Only the step changes; the level and VarsDaoJiCa are not touched.
		/// </summary>
		public bool G0104(string jl)
		{
			if(jl!="4" && SenFen!="1") return false;
			if(jl!="1" && jl !="2" && jl!="3" && jl!="4" && SenFen=="1") return false;
			Boolean blnChanged	= true;
			string[] WorkDate = new string[1];
			WorkDate[0]=jl.ToString();
			object o =helper.GetValue(18,TimeController.CurrentDate(_Context),WorkDate,"奖励对应档次",_Context);
			if(o==null) return false;
			VarsZhiWuGongZiDanCi += (int)o;
			VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
			VarsGongZiBiaoZunZiXinSiJian= Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,SJDate));//工资标准执行时间
			VarsGongZiBianDongYuanyin	= "04";//工资变动原因
			return blnChanged;
		}
		#endregion

		#region 转固定
		/// <summary>
		/// Folds the floating steps into the fixed step once enough years have passed. It returns
		/// true at once when there are no floating steps. For example, with a float start of 2000,
		/// 顺延 1 and 转固定 2, the condition first holds in 2003, because 3≥3.
		/// </summary>
		public bool G0106()
		{
			if(VarsFuDongDanCi<=0) return true;
			Boolean blnChanged	= false;
			if(SJDate.Year-VarsFuDongGongZiQiSiSiJian.Year>=VarsFuDongDanCiSunYanNianXiang+VarsFuDongZhangGuDingNianXiang)
			{
				VarsZhiWuGongZiDanCi += VarsFuDongDanCi;//档次加浮动档次
				// Resets the delay counter and restarts the float period at SJDate, so the next
				// fold is checked from the scheduled future date.
				VarsFuDongDanCiSunYanNianXiang	= 0; 
				VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
				VarsGongZiBiaoZunZiXinSiJian	= SJDate;//工资标准执行时间
				VarsGongZiBianDongYuanyin	= "07";//工资变动原因
				VarsFuDongGongZiQiSiSiJian=SJDate;
				AddFutureTask(SJDate.AddYears(VarsFuDongZhangGuDingNianXiang),"浮动转固定");
			}
			return blnChanged;
		}
		#endregion

		#region 正式工作人员转正
		/// <summary>
		/// Assigns the regular-employee grade at SJDate. It needs a 学历历史记录 row dated on or before
		/// SJDate. Without one it sets ErrorMessage and returns false before changing any salary
		/// field. The step, office and subsidy come from the identity's table, with reason "08" and
		/// an execution date equal to SJDate rather than the next month.
		/// </summary>
		public bool G0107()
		{
			bool blnChanged=false;
			ExtProperty xueli=emp.GetExtPorperty("学历历史记录");
			if(xueli.Select("rq<='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'")>0)
			{
				xueli.First();
				VarsXueLi=(string)xueli["学历"];
				VarsXueLiQuDeSiJian = (DateTime)xueli["日期"];
			}
			else
			{
				ErrorMessage="必须提供 "+(string)emp["姓名"]+" 转正定级学历记录！";
				return false;
			}


			if(SenFen=="1")	//部分俸给制	定级
			{
				
				int workID=3;
				int SBGD = (int)emp["硕博高定一级职务"];
				// When 硕博高定一级职务 is 1, the values are read from table 96 instead of table 3. G0105
				// and G0301 make the same switch.
				if(SBGD==1) workID=96;
				string[] WorkDate = new string[1];
				WorkDate[0]=VarsXueLi;
				VarsZhiWuGongZiDaiYu	=(string)helper.GetValue(workID,SJDate,WorkDate,"职务工资待遇",_Context);
				VarsZhiWuGongZiDanCi	=(int)helper.GetValue(workID,SJDate,WorkDate,"职务工资档次",_Context);
				VarsJiBie				=(int)helper.GetValue(workID,SJDate,WorkDate,"工资级别",_Context);
				VarsDaoJiCa				= 0;
				
				decimal sqjdqc = (decimal)helper.GetValue(workID,SJDate,WorkDate,"地区差",_Context);
				// The table's 地区差 is divided by the constant 0.1043 before ComputeDistSubsidy
				// applies the department's 地区工资类别. G0301 does the same.
				VarsDiQuCa=PublicDefine.ComputeDistSubsidy(sqjdqc/ (decimal)0.1043, emp.Department["地区工资类别"].ToString(),_Context);
				// VarsYuanSiDiQuCa follows the computed subsidy only for changes after the
				// old-system range. SaveToDB stores it as 地区差 and stores VarsDiQuCa as 核算地区差.
				if(SJDate>EndTime) VarsYuanSiDiQuCa = VarsDiQuCa;
				
				string SuoZaiDiLeiXing = (string)(emp.Department["所在地类型"]);
				// 所在地类型 "2" adds one step and "3" adds two. Any other value adds none.
				if (SuoZaiDiLeiXing == "2") VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 1;
				if (SuoZaiDiLeiXing == "3") VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 2;
			}
			if(SenFen=="4")	//军转干	定级
			{
				int workid=15;

				string[] dateWork=new string[1];
				dateWork[0]=VarsXueLi;
				VarsZhiWuGongZiDaiYu	=helper.GetValue(workid,SJDate,dateWork,"技术等级",_Context).ToString();
				VarsZhiWuGongZiDanCi	=(int)helper.GetValue(workid,SJDate,dateWork,"岗位工资档次",_Context);				
				VarsJiBie				= 0;
				VarsDaoJiCa				= 0;
				
				decimal sqjdqc = (decimal)helper.GetValue(workid,SJDate,dateWork,"地区差",_Context);
				VarsDiQuCa=PublicDefine.ComputeDistSubsidy(sqjdqc/ (decimal)0.1043, emp.Department["地区工资类别"].ToString(),_Context);	
				if(SJDate>EndTime) VarsYuanSiDiQuCa = VarsDiQuCa;
			}
			if(SenFen=="5")	//文职人员	定级
			{
				int workid=16;

				string[] dateWork=new string[1];
				dateWork[0]=VarsXueLi;
				VarsZhiWuGongZiDaiYu	="";
				VarsZhiWuGongZiDanCi	=(int)helper.GetValue(workid,SJDate,dateWork,"岗位工资档次",_Context);				
				VarsJiBie				= 0;
				VarsDaoJiCa				= 0;
				
				decimal sqjdqc = (decimal)helper.GetValue(workid,SJDate,dateWork,"地区差",_Context);
				VarsDiQuCa=PublicDefine.ComputeDistSubsidy(sqjdqc/ (decimal)0.1043, emp.Department["地区工资类别"].ToString(),_Context);	
				if(SJDate>EndTime) VarsYuanSiDiQuCa = VarsDiQuCa;
			}
			VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
			VarsGongZiBiaoZunZiXinSiJian= SJDate;//工资标准执行时间
			VarsGongZiBianDongYuanyin	= "08";//工资变动原因
			return blnChanged;
		}
		#endregion 

		#region 转正与否
		/// <summary>
		/// Does nothing until 进入单位时间 plus 试用期限 months is no later than SJDate. It then writes an
		/// assessment row with code "2" for each year from the entry year to the year before
		/// SJDate, queues a year-start event on the following January 1, and continues F0107A up to
		/// SJDate. For example, entry in 2001 and SJDate 2004-07-01 give rows for 2001–2003 and
		/// events on 2002-01-01, 2003-01-01 and 2004-01-01.
		/// </summary>
		public bool G0108()
		{
			bool blnChanged= false;
			if(Fetch.Common.PowerTools.DateAdd("m",(int)emp["试用期限"],JinRuDanWeiSiJian)>SJDate) return false;
			// workEmp refers to the same object as emp, so the SetEnv call resets emp's own
			// environment.
			Employee workEmp=emp;
			workEmp.SetEnv(_Context,new TimeScope(_Context));
			ExtProperty work=workEmp.GetExtPorperty("考核结果历史记录");//考核结果
			int startyear=((DateTime)workEmp["进入单位时间"]).Year;
			int endyear=SJDate.Year-1;
			ListDictionary workRow;
			for(int i = startyear;i<=endyear;i++)
			{
				workRow =  new ListDictionary();
				workRow["考核结果代码"]="2";
				workRow["考核年度"]=i;
				workRow["备注"]="";
				work.AcceptSingleListDictionary(workRow,_Context);
				AddSJ(sjList,new DateTime(i+1,1,1),"01");
			}
			F0107A(SJDate);
			return blnChanged;

		}
		#endregion

		#region 十月转正
		/// <summary>
		/// Chooses the date of the first step rise after 转正. A 试用期限 under 24 months gives October 1
		/// of the next year. Otherwise, a 转正 month up to September gives October 1 of the same
		/// year, and a later month gives the first day of the following month. For example, with
		/// 试用期限 24, 2002-03-15 gives 2002-10-01 and 2002-11-20 gives 2002-12-01.
		/// </summary>
		public bool G0109()
		{
			DateTime tenmonth;
			if((int)emp["试用期限"]<24)
				tenmonth=new DateTime(ZuanZenSiJian.Year+1,10,1);
			else if(ZuanZenSiJian.Month<=9)
				tenmonth=new DateTime(ZuanZenSiJian.Year,10,1);
			else
				tenmonth=Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,ZuanZenSiJian));
			// A future date only records a task. A date already reached applies the rise at once
			// with reason "12".
			if(tenmonth>TimeController.CurrentDate(_Context))
				AddFutureTask(tenmonth,"首次晋升");
			else
			{
				VarsZhiWuGongZiDanCi++;
				VarsGongZiBIanDongSiJian		= tenmonth;
				VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen	= VarsGongZiBIanDongSiJian.Year;
				VarsGongZiBiaoZunZiXinSiJian	= VarsGongZiBIanDongSiJian;
				VarsGongZiBianDongYuanyin		= "12";
			}
			// Moving DteBegin makes F0107A collect only the events dated from this point on.
			DteBegin=tenmonth;
			return true;
		}
		#endregion

		#region 特殊工资变动--工改用
		/// <summary>
		/// Adds bd to the step directly, so a negative bd lowers it. Reason "99" is used, and the
		/// standard takes effect on SJDate.
		/// </summary>
		public bool G0110(int bd)
		{
			VarsZhiWuGongZiDanCi		+= bd;
			VarsGongZiBIanDongSiJian	= SJDate;
			VarsGongZiBiaoZunZiXinSiJian= VarsGongZiBIanDongSiJian;
			VarsGongZiBianDongYuanyin	= "99";
			return true;
		}
		#endregion

		#region 工资待遇调整-级别工资
		public bool G0111(string Zhizwu)
		{
			return false;
		}
		#endregion

		#region 年度考核
		/// <summary>
		/// Returns 1 when the previous year has no assessment row. Code "6" restarts both counts
		/// the next year and returns -1. Codes "4" and "5" push both start years forward by one.
		/// Otherwise a step is due after 2 counted years and a level after 5, and code "1" adds
		/// one. For example, with a step start of 2001, a level start of 1999, khnd 2002 and code
		/// "1": 2 years gives +2, 4 years gives no level, so the result is 3.
		/// </summary>
		public int G0101()
		{
			//按上年度考核结果计算称职年限：1 无晋升，2/3 晋升档次，4/5 晋升级别，6/7 两者都晋升（单数为优秀）；负数不计年限
			int khnd=SJDate.Year-1;
			ExtProperty works=emp.GetExtPorperty("考核结果历史记录");
			if(works.Select("khnd="+khnd)==0) return 1;
			works.First();
			string kh=works["考核结果代码"].ToString();
			VarsZuiXinKaoHeJieGuoNianfen=khnd;
			if(kh=="6")//不称职
			{
				VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen=khnd+1;
				VarsJiBieGongZiChengZiYouXiaoQiSiNianFen=khnd+1;
				return -1;
			}
			if(kh=="4" || kh=="5")//不定等次、不参加考核
			{
				VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen++;
				VarsJiBieGongZiChengZiYouXiaoQiSiNianFen++;
				return kh=="4"?-2:-3;
			}
			int result=0;
			if(khnd-VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen+1>=2)//两年称职晋升一档
			{
				result+=2;
				VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen=khnd+1;
			}
			if(khnd-VarsJiBieGongZiChengZiYouXiaoQiSiNianFen+1>=5)//五年称职晋升一级
			{
				result+=4;
				VarsJiBieGongZiChengZiYouXiaoQiSiNianFen=khnd+1;
			}
			if(result==0) return 1;
			if(kh=="1") result++;
			return result;
		}
		#endregion

		#region 学历变动
		/// <summary>
		/// Only SenFen "1" with a known 学历 and a current office qualify. If the office that the
		/// education alone maps to has a numerically smaller code than the current one, G0102 moves
		/// the employee to it. For example, current "08" with table value "06" calls
		/// G0102("08","06").
		/// </summary>
		public bool G0105()
		{
			//新学历对应的定级职务高于现职务时，按职务变动套入
			if(SenFen!="1" || VarsXueLi==null || VarsXueLi=="" || VarsZhiWuGongZiDaiYu=="") return false;
			int workid=3;
			if((int)emp["硕博高定一级职务"]==1) workid=96;
			object o=helper.GetValue(workid,SJDate,new string[]{VarsXueLi},"职务工资待遇",_Context);
			if(o==null || int.Parse((string)o)>=int.Parse(VarsZhiWuGongZiDaiYu)) return false;
			return G0102(VarsZhiWuGongZiDaiYu,(string)o);
		}
		#endregion

		#region 十月晋升级别
		/// <summary>
		/// Raises the level for the current office. Above 最高级别 the level number drops by one; at
		/// 最高级别 VarsDaoJiCa goes up by one instead. For example, with top 5, level 7 becomes 6,
		/// while level 5 keeps 5 and gains one VarsDaoJiCa.
		/// </summary>
		public bool G0114()
		{
			object o=helper.GetValue(90,TimeController.CurrentDate(_Context),new string[]{VarsZhiWuGongZiDaiYu},"最高级别",_Context);
			if(o==null) return false;
			if(VarsJiBie>(int)o) VarsJiBie--;
			else VarsDaoJiCa++;//最高级别后晋升倒级差
			VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
			VarsGongZiBiaoZunZiXinSiJian= SJDate;//工资标准执行时间
			VarsGongZiBianDongYuanyin	= "01";//工资变动原因
			VarsZhenCanJinSenXianXiYuanYin	= "00100";
			return true;
		}
		#endregion

		#region 一年优增加一档
		/// <summary>
		/// Applies a one-year-excellent step. The good-rating step count restarts in year+1, and
		/// VarsZuiJinYouXiuJinSenGongZiDanCiNianFen records the year.
		/// </summary>
		public bool G0112(int year)
		{
			VarsZhiWuGongZiDanCi++;
			VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen= year +1 ;
			VarsZuiJinYouXiuJinSenGongZiDanCiNianFen = year;
			VarsGongZiBIanDongSiJian	= SJDate;
			VarsGongZiBiaoZunZiXinSiJian= VarsGongZiBIanDongSiJian;
			VarsGongZiBianDongYuanyin	= "01";
			VarsZhenCanJinSenXianXiYuanYin="00010";
			return true;
		}
		#endregion

		#region 十月晋升一档
		/// <summary>
		/// The October step rise that F0107A queues when G0101 returns 2, 3, 6 or 7. Its detail
		/// code is "00001".
		/// </summary>
		public bool G0113()
		{
			Boolean blnChanged		= true;
			VarsZhiWuGongZiDanCi++;
			VarsGongZiBIanDongSiJian = SJDate;
			VarsGongZiBiaoZunZiXinSiJian= SJDate;
			VarsGongZiBianDongYuanyin = "01";
			VarsZhenCanJinSenXianXiYuanYin="00001";
			return blnChanged;
		}
		#endregion

		#region 降低级别
		/// <summary>
		/// Lowers the grade by jb levels, taking any part that would pass the office's 最低级别 out of
		/// the step instead. For example, with level 10, VarsDaoJiCa 0, step 3, jb 1 and bottom 15,
		/// the level becomes 11. With level 14, step 3, jb 2 and bottom 15, the level becomes 15
		/// and the step becomes 3+(15-14)+0-2=2. If level minus VarsDaoJiCa minus (step-1) plus jb
		/// exceeds the bottom, nothing changes and the method returns false.
		/// </summary>
		public bool G0115(int jb)
		{
			Boolean blnChanged= false;
			int level;
			int index;
			object o;
			string[] WorkDate = new string[1];
			WorkDate[0]=VarsZhiWuGongZiDaiYu;
			o=helper.GetValue(90,TimeController.CurrentDate(_Context),WorkDate,"最低级别",_Context);
			level=VarsJiBie-VarsDaoJiCa-(VarsZhiWuGongZiDanCi-1)+jb;
			index=(int)o;
			if(level<=index)
			{
				blnChanged = true;
				// The first branch applies when the whole drop fits within the level range. When
				// jb does not exceed VarsDaoJiCa, it is taken from VarsDaoJiCa alone.
				if(level+(VarsZhiWuGongZiDanCi-1)<=index)
				{
					level+=(VarsZhiWuGongZiDanCi-1);
					if(jb<=VarsDaoJiCa)
						VarsDaoJiCa-=jb;
					else
					{
						VarsJiBie=level;
						VarsDaoJiCa=0;
					}
				}
				else
				{
					VarsZhiWuGongZiDanCi=VarsZhiWuGongZiDanCi+(index-VarsJiBie)+VarsDaoJiCa-jb;
					VarsJiBie=index;
					VarsDaoJiCa=0;
				}
				// Every demotion restarts all four year counts and clears VarsGangZiYouXiaoFou,
				// which SaveToDB later stores as 杠子有效与否.
				VarsJiBieGongZiYouXiuYouXiaQiSiNianFen			= SJDate.Year;
				VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen		= SJDate.Year;
				VarsJiBieGongZiChengZiYouXiaoQiSiNianFen		= SJDate.Year;
				VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen		= SJDate.Year;
				VarsGangZiYouXiaoFou							= 0;
				VarsGongZiBIanDongSiJian	= SJDate;//工资变动时间
				VarsGongZiBiaoZunZiXinSiJian= Fetch.Common.PowerTools.FirstDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,SJDate));//工资标准执行时间
				VarsGongZiBianDongYuanyin	= "18";//工资变动原因

			}
			
			return blnChanged;

		}
		#endregion


		#region 干部二次分配
		/// <summary>
		/// Places a new worker at SJDate, their start date. It takes the education from history. If
		/// there is no history row, it inserts one from emp 学历, dated the day before 进入单位时间 and
		/// with no years excluded from 工龄. With neither source it throws. It then sets probation
		/// pay and subsidy per identity, and always returns true when it does not throw.
		/// </summary>
		public bool G0301()
		{
			
			ExtProperty xueli = emp.GetExtPorperty("学历历史记录");
			ListDictionary row;

			if(xueli.Select("rq<='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'")>0)
			{
				xueli.First();
				VarsXueLi=(string)xueli["学历"];
				VarsXueLiQuDeSiJian = (DateTime)xueli["日期"];
			}
			else if((string)emp["学历"] != "")
			{
				row=new ListDictionary();
				row["学历"] = (string)emp["学历"];
                row["日期"] = ((DateTime)emp["进入单位时间"]).AddDays(-1);
				row["不计入工龄的年限"] = 0;
				xueli.AcceptSingleListDictionary(row,_Context);
				VarsXueLi=(string)row["学历"];
			}
			else
				throw new Exception("必须提供 " +(string)emp["姓名"] + " 参加工作前学历记录！");

			if(SenFen=="1") //职务工资一职一档
			{
				int workid = 3;
				int SBGD = (int)emp["硕博高定一级职务"];
				if(SBGD==1) workid=96;

				string[] workDate = new string[1];
				workDate[0]=VarsXueLi;
				string SuoZaiDiLeiXing = (string)(emp.Department["所在地类型"]);
							
				VarsZhiWuGongZiDanCi = 0;
				VarsJiBie = 0;
				VarsZhiWuGongZiDaiYu = "";
				VarsDaoJiCa = 0;
				// Fills 试用期限 from the table only when it is 0 and 转正时间 is unset. NewEmployee_1
				// then reads this value to date the 转正 future task.
				if(ZuanZenSiJian==new DateTime(1900,1,1) && (int)emp["试用期限"]==0)
					emp["试用期限"]=helper.GetValue(workid,SJDate,workDate,"试用期期限",_Context);
				
				decimal sqjdqc;
				// 所在地类型 "1" keeps only the probation pay and leaves office, step and level empty.
				// Other types get the office, step and level straight away.
				if(SuoZaiDiLeiXing=="1")
				{
					sqjdqc = (decimal)helper.GetValue(workid,SJDate,workDate,"试用期地区差",_Context)/(decimal)0.1043;
					vars["试用期工资"] = helper.GetValue(workid,SJDate,workDate,"试用期工资",_Context);
				}
				else
				{
					VarsZhiWuGongZiDaiYu	= (string)helper.GetValue(workid,SJDate,workDate,"职务工资待遇",_Context);
					VarsZhiWuGongZiDanCi	= (int)helper.GetValue(workid,SJDate,workDate,"职务工资档次",_Context);
					VarsJiBie				= (int)helper.GetValue(workid,SJDate,workDate,"工资级别",_Context);
					sqjdqc = (decimal)helper.GetValue(workid,SJDate,workDate,"试用期地区差",_Context)/(decimal)0.1043;
				}

				vars["第一年地区差"]=PublicDefine.ComputeDistSubsidy(sqjdqc,emp.Department["地区工资类别"].ToString(),_Context);	
				VarsDiQuCa = (decimal)vars["第一年地区差"];
				if(SJDate>EndTime) VarsYuanSiDiQuCa = VarsDiQuCa;
		
			}
			// For SenFen "4" only the vars entries are filled, so VarsDiQuCa keeps its earlier
			// value.
			if(SenFen=="4")	//军转干	定级
			{
				int workid=15;
				
				string[] dateWork=new string[1];
				dateWork[0]=VarsXueLi;
				vars["第一年试用期工资"]=helper.GetValue(workid,SJDate,dateWork,"第一年工资",_Context);
				decimal sqjdqc = (decimal)helper.GetValue(workid,SJDate,dateWork,"第一年地区差",_Context)/(decimal)0.1043;
				vars["第一年地区差"]=PublicDefine.ComputeDistSubsidy(sqjdqc,emp.Department["地区工资类别"].ToString(),_Context);
				vars["第二年试用期工资"]=helper.GetValue(workid,SJDate,dateWork,"第二年工资",_Context);
				sqjdqc = (decimal)helper.GetValue(workid,SJDate,dateWork,"第一年地区差",_Context)/(decimal)0.1043;
				vars["第二年地区差"]=PublicDefine.ComputeDistSubsidy(sqjdqc,emp.Department["地区工资类别"].ToString(),_Context);
				VarsZhiWuGongZiDaiYu	= "";
				VarsZhiWuGongZiDanCi	= 0;
				VarsJiBie				= 0;
				VarsDaoJiCa				= 0;
			}
			if(SenFen=="5")	//文职人员	定级
			{
				int workid=16;
				
				string[] dateWork=new string[1];
				dateWork[0]=VarsXueLi;
				VarsZhiWuGongZiDaiYu	= "";
				VarsZhiWuGongZiDanCi	= 0;
				VarsJiBie				= 0;
				VarsDaoJiCa				= 0;
				vars["试用期工资"]=helper.GetValue(workid,SJDate,dateWork,"试用期工资",_Context);
				decimal sqjdqc = (decimal)helper.GetValue(workid,SJDate,dateWork,"试用期地区差",_Context)/(decimal)0.1043;
				vars["第一年地区差"]=PublicDefine.ComputeDistSubsidy(sqjdqc,emp.Department["地区工资类别"].ToString(),_Context);
				VarsDiQuCa = (decimal)vars["第一年地区差"];
				if(SJDate>EndTime) VarsYuanSiDiQuCa = VarsDiQuCa;
			}
			return true;
		}
		#endregion

		#region 级别工资调整
		/// <summary>
		/// Lowers the level number by one unless it is at 最高级别, clears VarsDaoJiCa and drops the
		/// step by one when it is above 1. It then replays the education change as of 进入单位时间
		/// through G0105 while keeping the level start year. It returns false when G0105 moved the
		/// office to a numerically smaller code. It leaves SJDate at 进入单位时间.
		/// </summary>
		private bool G0302()
		{
			int WorkWage	=VarsZhiWuGongZiDanCi;
			int iJb			=VarsJiBie;
			string JobWage	=VarsZhiWuGongZiDaiYu;

			object o;
			if(VarsZhiWuGongZiDaiYu!="")
			{
				o=helper.GetValue(90,SJDate,new string[]{VarsZhiWuGongZiDaiYu},"最高级别",_Context);
				if(o==null) return false;
				if(iJb!=(int)o) iJb=VarsJiBie+1;					
				VarsDaoJiCa=0;
			
				if(WorkWage>1) WorkWage=VarsZhiWuGongZiDanCi-1;
				VarsZhiWuGongZiDanCi=WorkWage;
				VarsJiBie=iJb;
			}
			
			if(VarsXueLi!=null)
			{
				SetSJDate(JinRuDanWeiSiJian);
				ExtProperty xueli=emp.GetExtPorperty("学历历史记录");
				xueli.Select("rq<='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'");
				xueli.Last();
				VarsXueLi=(string)xueli["学历"];
				VarsXueLiQuDeSiJian = (DateTime)xueli["日期"];
				int work=VarsJiBieGongZiChengZiYouXiaoQiSiNianFen;//特殊政策不变
				G0105();	
				VarsJiBieGongZiChengZiYouXiaoQiSiNianFen=work;
			}
			if (JobWage != "" && int.Parse(VarsZhiWuGongZiDaiYu) < int.Parse(JobWage)) return false; 
			return true;
		}
		#endregion

		#region 军流科
		/// <summary>
		/// Places an employee from the military transfer record. It takes the last record's rank
		/// (军官等级, else 专业技术等级, else 文职干部等级, with blanks treated as "00") and maps it to a local
		/// office and amount. It sets the level from table 44 and the step by JiuGao, keeping the
		/// level no higher in number than before and the step at most 4 above the previous step. It
		/// returns false when there is no record or the rank is "00".
		/// </summary>
		private bool G0303()
		{
			string JuanGuan="00",ZhuanYe="00",WenZhi="00",DengJi="00";		
			int JobWage=1;
			int JobWage1=VarsZhiWuGongZiDanCi;
			int JobWage2=VarsJiBie;
			DateTime RZSJ=JinRuDanWeiSiJian;
			ExtProperty works=emp.GetExtPorperty("军队转业人员职务历史记录");
			if(works.Select("1=1")==0) return false;
			works.Last();
			JuanGuan = (string) works["军官等级"];
			ZhuanYe  = (string) works["专业技术等级"];
			WenZhi	 = (string) works["文职干部等级"];
			if(JuanGuan=="") JuanGuan="00";
			if(ZhuanYe=="") ZhuanYe="00";
			if(WenZhi=="") WenZhi="00";
			if(JuanGuan=="00" && ZhuanYe=="00")	DengJi=WenZhi;
			else if(JuanGuan=="00") DengJi=ZhuanYe;
			else DengJi=JuanGuan;
			
			if(DengJi=="00") return false;


			string[] workdate=new string[] {DengJi} ;
			string DeFangZhiWu=(string)helper.GetValue(97,RZSJ,workdate,"地方职务",_Context);
			JobWage=(int)works["转业职务工资档次"];
			workdate = new string[]{DengJi,JobWage.ToString()} ;
			decimal cishu=(decimal)helper.GetValue(46,RZSJ,workdate,"金额",_Context);

			
			workdate = new string[2] ;
			workdate[0]=DeFangZhiWu;
			workdate[1]=(VarsGongLin+VarsXueLin).ToString();
			VarsJiBie=(int)helper.GetValueEx(44,TimeController.CurrentDate(_Context),workdate,"级别",_Context);
			
			int jibie1,jibie2;
			jibie1=(int)helper.GetValue(90,TimeController.CurrentDate(_Context),new string[]{DeFangZhiWu}, "最低级别",_Context);
			jibie2=(int)helper.GetValue(90,TimeController.CurrentDate(_Context),new string[]{DeFangZhiWu}, "最高级别",_Context);

			ExtProperty work=emp.GetExtPorperty("职务历史记录");
			work.Select("rq<='"+Fetch.Common.DateFormat.Format(RZSJ,"yyyy-MM-dd")+"'");
			work.Last();
			string WorkID=(string)work["职务待遇"];

			works.Last();
			DateTime RenZhiSiJian=RZSJ;


			// Walks backwards from the last record while the rank code stays at or below DengJi.
			// RenZhiSiJian ends up as the 任职时间 of the earliest record reached with that same code.
			do
			{
				JuanGuan = (string) works["军官等级"];
				ZhuanYe  = (string) works["专业技术等级"];
				WenZhi	 = (string) works["文职干部等级"];
				if(JuanGuan=="") JuanGuan="00";
				if(ZhuanYe=="") ZhuanYe="00";
				if(WenZhi=="") WenZhi="00";
				string CurrentWork;
				if(JuanGuan=="00" && ZhuanYe=="00")	CurrentWork=WenZhi;
				else if(JuanGuan=="00") CurrentWork=ZhuanYe;
				else CurrentWork=JuanGuan;
				if(int.Parse(CurrentWork)>int.Parse(DengJi)) 
					break;
				if(int.Parse(CurrentWork)==int.Parse(DengJi)) RenZhiSiJian=(DateTime)works["任职时间"];
				if(!works.Pre()) break;
			}while(true);
			
			// More than five years at the rank, with 进入单位时间 in 1998 or later, lowers the level
			// number by one when it is at 最低级别, or gives one VarsDaoJiCa when it is at 最高级别.
			int iRenZhiNianXian=RZSJ.Year-RenZhiSiJian.Year;
			if(jibie1==VarsJiBie && iRenZhiNianXian>5) 
			{if(RZSJ.Year>=1998)VarsJiBie--;}
			else
			{
				if(jibie2==VarsJiBie && iRenZhiNianXian>5 && RZSJ.Year>=1998)VarsDaoJiCa=1;
			}


			VarsJiBie=VarsJiBie<JobWage2?VarsJiBie:JobWage2;
			// The target is 80% of the transfer amount minus half the gap between steps 2 and 1 of
			// WorkID. WorkID comes from 职务历史记录 at 进入单位时间, not from DeFangZhiWu.
			decimal cishu3=cishu*new decimal(0.8);
			

			workdate = new string[2] ;
			workdate[0]=WorkID ;
			workdate[1]="0" ;

			DateTime dt;
			if(SJDate.Year!=2001)
				dt=SJDate;
			else
				dt=new DateTime(1993,10,1);
			decimal cis,cis2,cis3;
			cis=(decimal)helper.GetValue(1,dt,
				new string[2] {WorkID,"2"} ,"职务工资",_Context);
			cis2=(decimal)helper.GetValue(1,dt,
				new string[2] {WorkID,"1"} ,"职务工资",_Context);
			
			cis3=cis-cis2 ;

			VarsZhiWuGongZiDanCi=(int)helper.JiuGao(1,dt ,
				workdate ,"职务工资",(object) (cishu3 - cis3/new decimal(2.0)),_Context);

			// For example, with a previous step of 3 and a computed step of 9, the step becomes 7
			// and 高出地方档次 is saved as 4.
			if(VarsZhiWuGongZiDanCi-JobWage1>4) VarsZhiWuGongZiDanCi=JobWage1+4;

			vars["高出地方档次"]=VarsZhiWuGongZiDanCi-JobWage1;
			vars["转业对应地方职务"]=WorkID;

			VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen=RZSJ.Year;
			VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen=RZSJ.Year;
			VarsGongZiBIanDongSiJian	= RZSJ;//工资变动时间
			VarsGongZiBiaoZunZiXinSiJian= RZSJ;//工资标准执行时间
			VarsGongZiBianDongYuanyin	= "14";//工资变动原因

			return true;
		}
		#endregion


		#region 职务中的人员投靠
		/// <summary>
		/// For SenFen "1" only, deletes each 职务历史记录 row whose 职务待遇 is outside "00"–"10".
		/// </summary>
		public void ZiWuQingLi()
		{
			ExtProperty workDelete=emp.GetExtPorperty("职务历史记录");

			workDelete.Select("1=1");
			if(SenFen=="1")
			while(workDelete.Next())
			{
				string work=(string)workDelete["职务待遇"];
				bool blnDelete=false;
				switch(work)
				{
					case "00":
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
					break;
					default:
						blnDelete=true;
						break;
				}
				if(blnDelete)
				{
					// After a delete the cursor steps back with Pre, so the next Next continues
					// from the deleted row's position. When there is no earlier row, the selection
					// is rerun so the scan restarts from the beginning.
					workDelete.Delete(-1);
					if(!workDelete.Pre())
					workDelete.Select("1=1");
				}
			}
		}
		#endregion

		#region 调入职务
		/// <summary>
		/// Requires a position record dated exactly on 进入单位时间 and throws without one. It then walks
		/// earlier records from newest to oldest, raising codes numerically below the entry code to
		/// that code and skipping larger ones, and stops at the first record equal to it. For
		/// example, with entry "05" and earlier codes "03", "06", "05" (newest first), "03" becomes
		/// "05", "06" is kept, and the walk stops at "05".
		/// </summary>
		private void DiaoRuZiWu()
		{
			if(SenFen=="5")	//文职人员	不需
				return;
			DateTime RzSj=JinRuDanWeiSiJian;
			ExtProperty work=null;
			if(SenFen=="4")
				work=emp.GetExtPorperty("行政技术工人技术等级历史记录");
			else
				work=emp.GetExtPorperty("职务历史记录");
			if(work.Select("rq='"+Fetch.Common.DateFormat.Format(RzSj,"yyyy-MM-dd")+"'")==0)
				throw new Exception("行政职务历史纪录有错误！缺少"+(string)emp["姓名"]+"的进入单位时职务记录");
			work.First();
			string goWork="";
			if(SenFen=="4") 
				goWork=(string)work["技术等级"];
			else
				goWork=(string)work["职务待遇"];
			if(work.Select("rq<'"+Fetch.Common.DateFormat.Format(RzSj,"yyyy-MM-dd")+"'")>0)
			{
				work.Last();
				do
				{
					string WentiZhiWu;
					if(SenFen=="4") 
						WentiZhiWu=(string)work["技术等级"];
					else
						WentiZhiWu=(string)work["职务待遇"];
					if(int.Parse(WentiZhiWu)<int.Parse(goWork))
					{
						if(SenFen=="4") 
							work["技术等级"]=goWork;
						else
							work["职务待遇"]=goWork;
					}
					else if(int.Parse(WentiZhiWu)<=int.Parse(goWork))
						return;
					if(!work.Pre())
						return;
				}while(true);
			}
		}
		#endregion

		#region 增加系统记录
		/// <summary>
		/// Deletes every position record dated before 进入单位时间 by deleting the first selected row
		/// until none is left. It then adds one record per military record, skipping any that
		/// already exist, and finally aligns the earlier codes through DiaoRuZiWu.
		/// </summary>
		private void AddJDZWList()//调入单位职务
		{
			DateTime RZSJ=JinRuDanWeiSiJian;
			ExtProperty work=emp.GetExtPorperty("职务历史记录");
			work.Select("rq<'"+Fetch.Common.DateFormat.Format(RZSJ,"yyyy-MM-dd")+"'");
			do
			{
				if(!work.First())
					break;
				work.Delete(-1);
			}while(true);

			ExtProperty works=emp.GetExtPorperty("军队转业人员职务历史记录");
			works.Select("1=1");
			ListDictionary WorkArray;
			while(works.Next())
			{
				WorkArray=new ListDictionary();
				WorkArray["日期"]=works["任职时间"];
				WorkArray["职务名称"]="";
				WorkArray["职务待遇"]=
					ConvertZhiWu((string) works["军官等级"],(string) works["专业技术等级"],(string) works["文职干部等级"]);
				WorkArray["备注"]=works["职务变动原因"];
				work.AcceptSingleListDictionaryIfNotExist(WorkArray,_Context);
			}
			DiaoRuZiWu();
		}
		//军转干人员职务转换规则：由于军转干的国防生,学员在整分还建时需要下一步调整职务，而且由于他们没有
		//对应的地方职务，所以加了10，11级，在计算时自动再把10，11级别换回来，相应的在职务待遇表中需要增加这个参数。
		private string ConvertZhiWu(string strJ1,string strJ2,string strJ3)
		{
			// Picks the first non-"00" code in the order strJ1, strJ2, strJ3, in the same way as
			// G0303. For example, ("00","07","03") gives "07", and ("11","00","00") gives "10".
			string work;
			if (strJ1 == "00" && strJ2 == "00")
				work = strJ3;
			else if (strJ1 == "00")
				work = strJ2;
			else
				work = strJ1;
			//10--军以上 11--战区级以上
			if (work == "10")
				work = "09";
			else if (work == "11")
				work = "10";
			return work;						
		}
		/// <summary>
		/// The suffix sets the order of events on the same day: "00" for any other code, then "01",
		/// "07", "06", "04", "02", "03", "05". For example, 2004-01-01 with "01" becomes
		/// "2004010101" and with "04" becomes "2004010104", which runs after it. An existing key
		/// has its code replaced, so codes such as "99" and "18" on the same date keep only the one
		/// added last.
		/// </summary>
		private void AddSJ(SortedList sl,DateTime date,string SJCode)
		{
			string workSJSJ=Fetch.Common.DateFormat.Format(date,"yyyyMMdd");
			switch(SJCode)
			{
				case "01"://年初
					workSJSJ+="01";
					break;
				case "02"://职务变动
					workSJSJ+="05";
					break;
				case "03"://学历变动
					workSJSJ+="06";
					break;
				case "04"://十月转固定
					workSJSJ+="04";
					break;
				case "05"://奖励
					workSJSJ+="07";
					break;
				case "06"://转入单位十月
					workSJSJ+="03";
					break;
				case "07"://一年优转固
					workSJSJ+="02";
					break;
				default:
					workSJSJ+="00";
					break;
			}
			if(!sl.Contains(workSJSJ))
				sl.Add(workSJSJ,SJCode);
			else
				sl[workSJSJ]=SJCode;
		}
		#endregion

		#region 初始化


		/// <summary>
		/// Computes 工龄 from the first assessment record's year. For example, a first year of 2005,
		/// a start year of 1998, prior 工龄 2 and an interruption of 1 give 2005-1998+2-1+1=9. It
		/// always returns false, and Caculate ignores the result.
		/// </summary>
		private bool Init()
		{
 			VarsGangZiYouXiaoFou = 1;
			ExtProperty works=emp.GetExtPorperty("考核结果历史记录");//考核结果
			if(works.Select("1=1")>0)
			{
				works.First();
				int year=(int) works["考核年度"];
				VarsGongLin = year - CanJiaGongZuoSiJian.Year + (int)emp["参加工作前工龄"]-VarsZhongDuanGongLin+1;
			}
			return false;

		}
		#endregion
	
		#region 调整工资
		/// <summary>
		/// Works in two phases. The first run collects events from each history between DteBegin
		/// and today into sjList. Every run then replays entries past sjIndex until one is dated
		/// after dtmEnd. Each replayed event calls its G rule and then AddGZList, so the snapshots
		/// follow the replay order.
		/// </summary>
		private bool F0107A(DateTime dtmEnd) //工资调整
		{
			int intYear;
			string Zhizwu,yuanyou;
			DateTime bdSj1;
			
			SortedList updates;
			updates=sjList;
			ExtProperty works=null;
			if(SenFen=="4")
				works = emp.GetExtPorperty("行政技术工人技术等级历史记录");
			else
				works = emp.GetExtPorperty("职务历史记录");
			ExtProperty work1 = emp.GetExtPorperty("奖励历史记录");//奖励历史记录
						
			ExtProperty work2 = emp.GetExtPorperty("学历历史记录");	//学历历史记录
		
			ExtProperty work3 = emp.GetExtPorperty("考核结果历史记录");	//考核结果
			ExtProperty work4 = emp.GetExtPorperty("特殊工资变动历史记录");	//特殊工资变动历史记录
			ExtProperty work5 = emp.GetExtPorperty("一年优晋升历史记录");	//一年优晋升历史记录
			ExtProperty work6 = emp.GetExtPorperty("降级处分历史记录");//降级处分历史记录
			ExtProperty work7 = emp.GetExtPorperty("浮动工资历史记录");
			
			DateTime workSj=TimeController.CurrentDate(_Context);
			if(!blnSJ)
			{
				dtmBegin=DteBegin;
				//职务工资
				if(works.Select("rq>='"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"' and rq<='"+Fetch.Common.DateFormat.Format(workSj,"yyyy-MM-dd")+"'")>0)
					while(works.Next())
						AddSJ(updates,(DateTime)works["日期"],"02");//职务变动
				//奖励
				if(work1.Select("rq>='"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"' and rq<='"+Fetch.Common.DateFormat.Format(workSj,"yyyy-MM-dd")+"'")>0)
					while(work1.Next())
						AddSJ(updates,(DateTime)work1["日期"],"05");//奖励

				//大专以上不计入工龄的年限
				work2.Select("rq<'"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"'");
				// Counts 不计入工龄的年限 only for education codes 9 and above dated before the start
				// date. Later changes add their years in case "03".
				VarsXueLin=0;
				while(work2.Next())
					if(int.Parse((string)work2["学历"]) >= 9 && (int)work2["不计入工龄的年限"] > 0)
						VarsXueLin=VarsXueLin+(int)work2["不计入工龄的年限"];
				//学历调整
				if(work2.Select("rq>='"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"' and rq<='"+Fetch.Common.DateFormat.Format(workSj,"yyyy-MM-dd")+"'")>0)
					while(work2.Next())	//学历变动
						AddSJ(updates,(DateTime) work2["日期"],"03");

				//考核结果
				if(work3.Select("khnd>="+dtmBegin.Year+" and khnd<="+workSj.Year)>0)
				{
					intYear=CanJiaGongZuoSiJian.Year;
					while(work3.Next())
					{
						// Assessment years before the start year are skipped, and each remaining
						// year queues a year-start event on the next January 1.
						if((int) work3["考核年度"]<intYear) continue;//先后期限自动处理
						AddSJ(updates,new DateTime((int) work3["考核年度"]+1,1,1),"01");//年初
					}
				}
				
				//特殊工资变动
				if(work4.Select("rq>='"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"' and rq<='"+Fetch.Common.DateFormat.Format(workSj,"yyyy-MM-dd")+"'")>0)
					while(work4.Next())
						AddSJ(updates,(DateTime)work4["日期"],"99");//特殊工资变动
				//一年优浮动转固定
				if(work5.Select("nf>="+dtmBegin.Year+" and nf<="+workSj.Year)>0)
					while(work5.Next())
						AddSJ(updates,new DateTime((int) work5["年份"],1,1),"07");//一年优转固定
				//降级处分
				if(work6.Select("rq>='"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"' and rq<='"+Fetch.Common.DateFormat.Format(workSj,"yyyy-MM-dd")+"'")>0)
					while(work6.Next())
						AddSJ(updates,(DateTime)work6["日期"],"18");//降级处分
				//浮动工资
				if(work7.Select("rq>='"+Fetch.Common.DateFormat.Format(dtmBegin,"yyyy-MM-dd")+"' and rq<='"+Fetch.Common.DateFormat.Format(workSj,"yyyy-MM-dd")+"'")>0)
				{
					// The float settings come from the first matching record and create no event.
					// G0106 reads them when the "04" events run.
					work7.First();
					VarsFuDongGongZiQiSiSiJian=(DateTime)work7["浮动工资起始时间"];
					VarsFuDongDanCi=(int)work7["浮动工资档次"];
					VarsFuDongZhangGuDingNianXiang=(int)work7["浮动转固定年限"];
				}
				blnSJ=true;
			}

			string workSJSJ;
			// Entries that AddSJ adds during replay extend sjList.Count, so they are picked up in
			// this same loop as long as their keys sort after the current one.
			while(sjIndex<sjList.Count-1)
			{
				sjIndex++;
				workSJSJ=(string) updates.GetKey(sjIndex);
				workSJSJ=workSJSJ.Substring(0,8);
				SetSJDate(Fetch.Common.DateFormat.Format(workSJSJ,"yyyyMMdd"));
				string work8=(string)updates.GetByIndex(sjIndex);

				// An event past dtmEnd stops the replay and sjIndex steps back, so a later call
				// resumes with it. When the event is also past today, it becomes a future task
				// with a readable reason.
				if(SJDate>dtmEnd)
				{
					if(SJDate>workSj)
					{
						switch(work8)
						{
							case "99":
								yuanyou="特殊变动";
								break;
							case "01":
								yuanyou="正常晋升";
								break;
							case "02":
								yuanyou="职务变动";
								break;
							case "03":
								yuanyou="学历变动";
								break;
							case "04":
								yuanyou="浮动转固定";
								break;
							case "05":
								yuanyou="奖励";
								break;
							case "06":
								yuanyou="十月晋升";
								break;
							default:
								yuanyou="";
								break;
						}
						AddFutureTask(SJDate,yuanyou);
					}
					sjIndex--;
					break;
				}
				switch(work8)
				{
					case "99"://特殊工资变动	
					{
						work4.Select("rq='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'");
						work4.First();
						G0110((int)work4["职务工资变动档次"]);//特殊工资变动				
						break;
					}
					case "02"://职务变动
					{
						// Reason "2" changes nothing but 任职时间. A numerically smaller code goes
						// through G0102 and a larger one through G0103, but only when an office is
						// already set.
						works.Select("rq='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'");
						works.First();
						bdSj1=SJDate;
						if((string)works["变动原因"]!="2")
						{
							Zhizwu="";
							if(SenFen=="4") 
								Zhizwu=(string)works["技术等级"];
							else
							{
								Zhizwu=(string)works["职务待遇"];
								// The break here leaves the switch before VarsRenZhiSiJian is set,
								// so codes above 10 do not change 任职时间.
								if(int.Parse(Zhizwu)>10)
									break;
							}
							yuanyou=VarsZhiWuGongZiDaiYu;
							if(yuanyou!="" && int.Parse(Zhizwu) < int.Parse(yuanyou) && (string)works["变动原因"]!="3")
								G0102(yuanyou,Zhizwu);
							if(yuanyou!="" && int.Parse(Zhizwu) > int.Parse(yuanyou) && (string)works["变动原因"]!="3")
								G0103(yuanyou,Zhizwu);
							if(SenFen=="1" && (string)works["变动原因"]=="3")
								G0111(Zhizwu);
						}
						VarsRenZhiSiJian=bdSj1;
						break;
					}
					case "03"://学历变动
					{
						work2.Select("rq='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'");
						work2.First();
						VarsXueLi=(string)work2["学历"];
						VarsXueLiQuDeSiJian = (DateTime) work2["日期"];
						// Unlike the collection phase, this adds the excluded years whatever the
						// education code is.
						VarsXueLin=VarsXueLin+(int)work2["不计入工龄的年限"];
						G0105();	
						break;
					}
					case "04"://浮动转固定
						G0106();
						break;
					case "05"://奖励
						work1.Select("rq='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'");
						work1.First();
						G0104((string)work1["奖励代码"]);	
						break;
					case "06"://十月晋升
						G0113();
						break;
					case "07"://一年优晋升
						// A January entry only reschedules to October 2 of the following year, or
						// to 1995-10-02 for 1994 and 1995. For example, 年份 2000 queues 2001-10-02,
						// where G0112(2000) runs.
						if(SJDate.Month==1)					//增加一年
						{
							work5.Select("nf="+SJDate.Year);
							work5.First();
							intYear=(int) work5["年份"];
							if(intYear==1994 || intYear==1995)
								AddSJ(updates,new DateTime(1995,10,2),"07");
							else
								AddSJ(updates,new DateTime(intYear+1,10,2),"07");
						}
						else
						{
							// The October branch reads 年份 from the row that the earlier work5
							// selection left current.
							intYear=(int)work5["年份"];
							G0112(intYear);
						}
						break;
					case "08"://考核不合格调整
						G0114();
						break;
					case "01":
						work3.Select("khnd="+(SJDate.Year-1));
						work3.First();
						// Maps G0101's result to events: 2 and 3 queue an October 1 step ("06"), 4
						// and 5 queue an October 2 level rise ("08"), and 6 and 7 queue both.
						// Negative results lengthen the float delay.
						switch(G0101())
						{
							case -3:
							case -2:
							case -1:
								VarsFuDongDanCiSunYanNianXiang++;
								break;
							case 1:
								break;
							case 2:
								AddSJ(updates,new DateTime(SJDate.Year,10,1),"06");
								break;
							case 3:
								AddSJ(updates,new DateTime(SJDate.Year,10,1),"06");
								break;
							case 4:
								AddSJ(updates,new DateTime(SJDate.Year,10,2),"08");
								break;
							case 5:
								AddSJ(updates,new DateTime(SJDate.Year,10,2),"08");
								break;
							case 6:
								AddSJ(updates,new DateTime(SJDate.Year,10,1),"06");
								AddSJ(updates,new DateTime(SJDate.Year,10,2),"08");
								break;
							case 7:
								AddSJ(updates,new DateTime(SJDate.Year,10,1),"06");
								AddSJ(updates,new DateTime(SJDate.Year,10,2),"08");
								break;
						}
						// The "04" suffix sorts after "01" on the same date, so the float check
						// runs immediately after this assessment.
						AddSJ(updates,new DateTime(SJDate.Year,1,1),"04");//转十月
						break;
					case "18"://降低级别
						work6.Select("rq='"+Fetch.Common.DateFormat.Format(SJDate,"yyyy-MM-dd")+"'");
						work6.First();
						G0115((int)work6["降低级别数"]);
						break;
				}
				AddGZList();
			}

			return true;
		}

		/// <summary>
		/// Copies the computed state into the discrepancy item before old-system values overwrite
		/// it. Empty reasons leave the GZItem defaults in place.
		/// </summary>
		private void AddCaYiList(GZItem newItem)
		{
			newItem.BDDate=VarsGongZiBIanDongSiJian;
			newItem.ZXDate=VarsGongZiBiaoZunZiXinSiJian;
			newItem.JiBie=VarsJiBie;
			newItem.DaoJi=VarsDaoJiCa;
			newItem.DanCi=VarsZhiWuGongZiDanCi;
			newItem.Zwdy=VarsZhiWuGongZiDaiYu;
			if(VarsGongZiBianDongYuanyin!=null && VarsGongZiBianDongYuanyin.Equals("") == false) newItem.Bdyy=VarsGongZiBianDongYuanyin;
			if(VarsZhenCanJinSenXianXiYuanYin!=null && VarsZhenCanJinSenXianXiYuanYin.Equals("") == false) newItem.ZcbdXXYY=VarsZhenCanJinSenXianXiYuanYin;
			newItem.GangZi=VarsGangZiYouXiaoFou;
			newItem.FuDong=VarsFuDongDanCi;
		}

		/// <summary>
		/// Makes no snapshot until a reason and both dates have been set. Inside the old-system
		/// date range it looks for an A109 row with the same date: when there are several it takes
		/// the one with the same reason, and when there is one it takes it whatever its reason. If
		/// that row's values differ, the computed values go into CaYiList and the A109 values are
		/// adopted, so later events build on the old-system figures.
		/// </summary>
		public void AddGZList( )
		{
			GZItem newItem=new GZItem();
			GZItem Cha_Temp=new GZItem();
			newItem.Bdyy=VarsGongZiBianDongYuanyin;//为效率，不用属性
			if(newItem.Bdyy=="" || 
				VarsGongZiBIanDongSiJian==new DateTime(1900,1,1) ||
				VarsGongZiBiaoZunZiXinSiJian == new DateTime(1900,1,1) ||
				VarsGongZiBianDongYuanyin==null) return;
			bool blnDif = false;
			bool blnCYItem =false;
			ExtProperty work=emp.GetExtPorperty("A109");//差异工资
			if(VarsGongZiBIanDongSiJian>=FirstTime && VarsGongZiBIanDongSiJian<=EndTime)	//以前的变动不用考虑
			{
				bool findReasonSame=false;//同一变动日期找到的有别的变动原因的
				// The "yyy" year pattern still gives four digits for four-digit years.
				int found=work.Select("A10908='" + Fetch.Common.DateFormat.Format(VarsGongZiBIanDongSiJian ,"yyy-MM-dd")  + "'");
				if(found>0)
				{
					if(found>1)
					{
						while(work.Next())
						{
							if(VarsGongZiBianDongYuanyin.Equals(work["变动原因"]))
							{
								findReasonSame=true;
								break;
							}
						}
					}
					else
					{
						findReasonSame=true;
						work.First();
					}
					if(findReasonSame)
					{
						switch(SenFen)
						{
							case "1":
								// For SenFen "1" only a difference in step, level or VarsDaoJiCa
								// counts, and only when the office codes match. SenFen "4"
								// compares office and step, and SenFen "5" compares only the step.
								if(VarsZhiWuGongZiDaiYu.Equals(work["职务工资待遇"]))
								{
									if(VarsZhiWuGongZiDanCi.Equals((Int32) work["职务工资档次"])&& 
									VarsJiBie.Equals((Int32) work["工资级别"])&& VarsDaoJiCa.Equals((Int32) work["倒级差数"]))
									{
										;
									}
									else
									{
										if((string)work["职务工资待遇"]==VarsZhiWuGongZiDaiYu)
										{
											blnDif=true;
											AddCaYiList(Cha_Temp);
											VarsZhiWuGongZiDaiYu=(string)work["职务工资待遇"];
											VarsZhiWuGongZiDanCi=(Int32) work["职务工资档次"];
											VarsJiBie=(Int32) work["工资级别"];
											VarsDaoJiCa=(Int32) work["倒级差数"];
											VarsGongZiBiaoZunZiXinSiJian=(DateTime)work["工资执行时间"];
											VarsGongZiBianDongYuanyin=(string)work["变动原因"];
											VarsZhenCanJinSenXianXiYuanYin=(string)work["工资变动详细原因"];
										}
									}
								}
								break;
							case "4":
								if(!VarsZhiWuGongZiDaiYu.Equals(work["职务工资待遇"]) || !VarsZhiWuGongZiDanCi.Equals((Int32) work["职务工资档次"]))
								{
									blnDif=true;
									AddCaYiList(Cha_Temp);
									VarsZhiWuGongZiDaiYu=(string)work["职务工资待遇"];
									VarsZhiWuGongZiDanCi=(Int32) work["职务工资档次"];
									VarsGongZiBiaoZunZiXinSiJian=(DateTime)work["工资执行时间"];
									VarsGongZiBianDongYuanyin=(string)work["变动原因"];
									VarsZhenCanJinSenXianXiYuanYin=(string)work["工资变动详细原因"];
								}
								break;
							case "5":
								if(VarsZhiWuGongZiDanCi.Equals((Int32) work["职务工资档次"]))
								{
									;
								}
								else
								{
									blnDif=true;
									AddCaYiList(Cha_Temp);
									VarsZhiWuGongZiDanCi=(Int32) work["职务工资档次"];
									VarsGongZiBiaoZunZiXinSiJian=(DateTime)work["工资执行时间"];
									VarsGongZiBianDongYuanyin=(string)work["变动原因"];
									VarsZhenCanJinSenXianXiYuanYin=(string)work["工资变动详细原因"];
								}
								break;
						}
					}
				}
				// No matching A109 row means the change is recorded as missing from the old
				// system, and the computed values are kept.
				if(!findReasonSame)
				{
					blnDif=true;
					blnCYItem = true;
					AddCaYiList(Cha_Temp);
				}
			}
			newItem.BDDate=VarsGongZiBIanDongSiJian;
			newItem.ZXDate=VarsGongZiBiaoZunZiXinSiJian;
			newItem.JiBie=VarsJiBie;
			newItem.DaoJi=VarsDaoJiCa;
			newItem.DanCi=VarsZhiWuGongZiDanCi;
			newItem.Zwdy=VarsZhiWuGongZiDaiYu;
			newItem.ZcbdXXYY=VarsZhenCanJinSenXianXiYuanYin	;
			newItem.GangZi=VarsGangZiYouXiaoFou;
			newItem.FuDong=VarsFuDongDanCi;
			// The detailed reason is kept only for reason "01" and defaults to "00000". Every
			// other reason saves it empty.
			if(newItem.Bdyy == "01")
			{
				if(newItem.ZcbdXXYY == null || newItem.ZcbdXXYY == "")
					newItem.ZcbdXXYY = "00000";
			}
			else
			{
				newItem.ZcbdXXYY = "";
			}
			// A snapshot identical to the previous one in office, step, level, VarsDaoJiCa and
			// float is dropped. The exceptions are the entry-date record, reason "09", and a case
			// where old values were adopted from a matching row. A dropped snapshot also drops its
			// CaYiList entry.
			if(GZList.Count >0 && newItem.ZXDate != JinRuDanWeiSiJian && newItem.Bdyy != "09")
			{
				bool blnQueChu = true;//是否去除本条记录
				GZItem Cha_Temp2=(GZItem)GZList[GZList.Count-1];
				if(Cha_Temp2.Zwdy!= newItem.Zwdy) blnQueChu = false;
				if(Cha_Temp2.DanCi != newItem.DanCi) blnQueChu = false;
				if(Cha_Temp2.JiBie != newItem.JiBie) blnQueChu = false;
				if(Cha_Temp2.DaoJi != newItem.DaoJi) blnQueChu = false;
				if(Cha_Temp2.FuDong != newItem.FuDong) blnQueChu = false;
				if(blnQueChu)
				{
					if(blnDif == false ||(blnDif && blnCYItem != false))
						return;
				}
				// When the values differ, the reason differs and the execution date is not after
				// the previous one, the new date becomes the day after the previous one. For
				// example, previous 2003-10-01 and new 2003-10-01 give 2003-10-02.
				if(!blnQueChu && Cha_Temp2.ZXDate>=newItem.ZXDate && Cha_Temp2.Bdyy!=newItem.Bdyy)
					newItem.ZXDate=Cha_Temp2.ZXDate.AddDays(1);
			}

			//定级后的工资情况
			if(this.SenFen=="1"&&newItem.DanCi > 0 && newItem.Zwdy != "")
			{
				newItem.ZiWuGongZi=(decimal)helper.GetValue(1,newItem.ZXDate,
					new string[2] {newItem.Zwdy,(newItem.DanCi + newItem.FuDong).ToString()},
					"职务工资",_Context);
				newItem.JiBieGongZi=(decimal)helper.GetValue(2,newItem.ZXDate,
					new string[2] {newItem.JiBie.ToString(),newItem.DaoJi.ToString()},
					"级别工资",_Context);
			}
			if(this.SenFen=="4"&&newItem.DanCi > 0 && newItem.Zwdy != "")
			{
				newItem.ZiWuGongZi=(decimal)helper.GetValue(10,newItem.ZXDate,
					new string[2] {newItem.Zwdy,(newItem.DanCi + newItem.FuDong).ToString()},
					"职务工资",_Context);
				newItem.JiBieGongZi=(decimal)helper.GetValue(9,newItem.ZXDate,
					new string[1] {newItem.Zwdy},
					"技术等级工资",_Context);
			}
			if(this.SenFen=="5"&&newItem.DanCi > 0)
			{
				newItem.ZiWuGongZi=(decimal)helper.GetValue(42,newItem.ZXDate,
					new string[2] {"01",(newItem.DanCi + newItem.FuDong).ToString()},
					"金额",_Context);
				newItem.JiBieGongZi=new decimal(0);
			}

			GZList.Add(newItem);
			// The main fields of a discrepancy item hold the computed values. The Old* fields
			// receive the values now in newItem, which are the ones adopted from A109 when a
			// difference was found.
			if(blnCYItem)
			{
				Cha_Temp.CaYiYY=(string)emp["姓名"]+"旧系统工资少了这条记录";
				CaYiList.Add(Cha_Temp);
			}
			else if(blnDif)
			{
				Cha_Temp.OldDanCi=newItem.DanCi;
				Cha_Temp.OldDaoJi=newItem.DaoJi;
				Cha_Temp.OldFuDong=newItem.FuDong;
				Cha_Temp.OldJiBie=newItem.JiBie;
				Cha_Temp.OldZwdy=newItem.Zwdy;
				Cha_Temp.JiBieGongZi=newItem.JiBieGongZi;
				Cha_Temp.ZiWuGongZi=newItem.ZiWuGongZi;
				CaYiList.Add(Cha_Temp);
			}
		}
		/// <summary>
		/// One salary state. It serves both as a GZList snapshot and as a CaYiList discrepancy.
		/// </summary>
		private class GZItem
		{
			public DateTime ZXDate;
			public DateTime BDDate;
			public string Zwdy;
			public int DanCi;
			public int JiBie;
			public int DaoJi;
			public int GangZi;
			public string Bdyy;
			public int FuDong;
			public decimal ZiWuGongZi;
			public decimal JiBieGongZi;
			public string ZcbdXXYY="00000";
			public string OldZwdy;
			public int OldDanCi;
			public int OldJiBie;
			public int OldDaoJi;
			public int OldFuDong;
			public string CaYiYY="档次或级别不对";
			public GZItem()
			{

			}
		}
		/// <summary>
		/// Keeps only the earliest pending date. An equal date appends its content after ";", an
		/// earlier date replaces the content, and a later date is ignored. For example, 2005-10-01
		/// "转正" followed by 2005-10-01 "首次晋升" gives "转正;首次晋升".
		/// </summary>
		private void AddFutureTask(DateTime rq,string content)
		{
			DateTime LastRq=VarsYuDingRenWuRiQi;
			if(LastRq==new DateTime(1900,1,1) || LastRq>=rq)
			{
				VarsYuDingRenWuRiQi=rq;
				if(LastRq==rq || LastRq==new DateTime(1900,1,1))
				{
					string fh=VarsYuDingRenWuLeiRong;
					if(fh!="") VarsYuDingRenWuLeiRong=fh+";"+content;
					else VarsYuDingRenWuLeiRong=content;
				}
				else
					VarsYuDingRenWuLeiRong=content;
			}
		}

		#region 保存结果
		/// <summary>
		/// Runs the save inside one Update. Any exception cancels the update and is rethrown with
		/// the employee's 姓名 and EmpID.
		/// </summary>
		private void SaveToDB()
		{

			Update updater=new Update(_Context,new EtypeSelection("*1").AllEtypes);
			try
			{
				updater.BeginUpdate();
				this.SaveToDB(updater);
				updater.EndUpdate();
			}
			catch(Exception err)
			{
				updater.CancelUpdate();
				throw new Exception("保存"+(string)emp["姓名"]+"("+emp.EmpID+")工资核算信息出现错误",err);
			}
		}

		private void SaveToDB(Update update)
		{

			Employee empUpdate=new Employee(emp.EmpID);
			empUpdate.SetEnv(this,update,new TimeScope(_Context));
			empUpdate.BeginUpdate();
			empUpdate["级别工资称职有效起始年份"]=VarsJiBieGongZiChengZiYouXiaoQiSiNianFen;
			// The 1900-01-01 marker is saved as null.
			if(VarsRenZhiSiJian==new DateTime(1900,1,1))
				empUpdate["任职时间"]=null;
			else
				empUpdate["任职时间"]=VarsRenZhiSiJian;
			GZItem updateItem;
			// The employee fields take the last snapshot. When there is none, office, step, level
			// and VarsDaoJiCa are saved as empty or 0, with the dates and reason taken from the
			// Vars fields.
			if(GZList.Count >0)
			{
				updateItem=(GZItem)GZList[GZList.Count-1];
				empUpdate["职务工资档次"]=updateItem.DanCi;
				empUpdate["级别"]=updateItem.JiBie;
				empUpdate["倒级差"]=updateItem.DaoJi;
				empUpdate["职务工资待遇"]=updateItem.Zwdy;
				empUpdate["工资变动时间"]=updateItem.BDDate;
				empUpdate["工资标准执行时间"]=updateItem.ZXDate;
				empUpdate["工资变动原因"]=updateItem.Bdyy;
				empUpdate["正常晋升详细原因"]=updateItem.ZcbdXXYY;
			}
			else
			{
				empUpdate["职务工资待遇"]="";
				empUpdate["职务工资档次"]=0;
				empUpdate["级别"]=0;
				empUpdate["倒级差"]=0;
				empUpdate["工资变动时间"]=VarsGongZiBIanDongSiJian;
				empUpdate["工资标准执行时间"]=VarsGongZiBiaoZunZiXinSiJian;
				empUpdate["工资变动原因"]=VarsGongZiBianDongYuanyin;
				empUpdate["正常晋升详细原因"]=VarsZhenCanJinSenXianXiYuanYin;
			}
			empUpdate["中断工作年限"]=VarsZhongDuanGongLin;
			empUpdate["工龄"]=VarsGongLin;
			empUpdate["高出地方档次"]=vars["高出地方档次"];
			empUpdate["转业对应地方职务"]=vars["转业对应地方职务"];
			empUpdate["核算地区差"]=VarsDiQuCa;

			// 核算地区差 has already been written from the computed value, and 地区差 gets
			// VarsYuanSiDiQuCa. For example, computed 50 and original 45 save 50 and 45.
			if(VarsYuanSiDiQuCa != VarsDiQuCa) VarsDiQuCa = VarsYuanSiDiQuCa;

			empUpdate["地区差"]=VarsDiQuCa;
            empUpdate["工改后参加工作时最高学历"] = VarsGongGaiHouCanJiaGongZuoSiZuiGaoXueLi;
            if (VarsXueLi != null) 
                empUpdate["学历"] = VarsXueLi;
			
			empUpdate["大专以上不计入工龄的年限"]=VarsXueLin;
			empUpdate["预定任务日期"]=VarsYuDingRenWuRiQi;
			empUpdate["预定任务内容"]=VarsYuDingRenWuLeiRong;
			// Carries over 93工改前工资额, which G0201 and G0203 may have changed on emp.
			empUpdate["93工改前工资额"]=emp["93工改前工资额"];
			empUpdate.EndUpdate();

				
			ExtProperty GzLish=empUpdate.GetExtPorperty("工资历史记录");
			ListDictionary[] workArray=new ListDictionary[GZList.Count];
			ListDictionary workRow;
			GZItem ls;
			for(int i=0;i<GZList.Count;i++)
			{
				workRow=new ListDictionary();
				ls=(GZItem) GZList[i];
				workRow["职务工资档次"]=ls.DanCi;
				workRow["级别"]=ls.JiBie;
				workRow["倒级差"]=ls.DaoJi;
				workRow["杠子有效与否"]=ls.GangZi;
				workRow["职务工资待遇"]=ls.Zwdy;
				workRow["工资变动时间"]=ls.BDDate;
				workRow["工资标准执行时间"]=ls.ZXDate;
				workRow["工资变动原因"]=ls.Bdyy;
				workRow["正常晋升详细原因"]=ls.ZcbdXXYY;
				workRow["浮动档次"]=ls.FuDong;
				workRow["职务工资"]=ls.ZiWuGongZi;
				workRow["级别工资"]=ls.JiBieGongZi;
				workArray[i]=workRow;
			}
			GzLish.AcceptListDictionaryArray(workArray,_Context);
			GzLish.SaveDirect(_Context);
			//差异工资

			ExtProperty caYi=empUpdate.GetExtPorperty("差异工资历史记录");
			ListDictionary[] caYiArray=new ListDictionary[CaYiList.Count];
			for(int i=0;i<CaYiList.Count;i++)
			{
				ListDictionary workRow1=new ListDictionary();
				ls=(GZItem) CaYiList[i];
				workRow1["职务工资档次"]=ls.DanCi;
				workRow1["级别"]=ls.JiBie;
				workRow1["倒级差"]=ls.DaoJi;
				workRow1["杠子有效与否"]=ls.GangZi;
				workRow1["职务工资待遇"]=ls.Zwdy;
				workRow1["工资变动时间"]=ls.BDDate;
				workRow1["工资标准执行时间"]=ls.ZXDate;
				workRow1["工资变动原因"]=ls.Bdyy;
				workRow1["正常晋升详细原因"]=ls.ZcbdXXYY;
				workRow1["浮动档次"]=ls.FuDong;
				workRow1["职务工资"]=ls.ZiWuGongZi;
				workRow1["级别工资"]=ls.JiBieGongZi;
				workRow1["原职务工资档次"]=ls.OldDanCi;
				workRow1["原级别"]=ls.OldJiBie;
				workRow1["原倒级差"]=ls.OldDaoJi;
				workRow1["原职务工资待遇"]=ls.OldZwdy;
				workRow1["原浮动档次"]=ls.OldFuDong;
				workRow1["差异原因"]=ls.CaYiYY;
				caYiArray[i]=workRow1;
			}
			caYi.AcceptListDictionaryArray(caYiArray,_Context);
			caYi.SaveDirect(_Context);
		}
		#endregion //保存结果

		#endregion

		#region 计算工龄0，1档技标准

		/// <summary>
		/// Sums the excluded education years before 1993-10-1 and then dispatches on SenFen.
		/// Identities other than "1", "4" and "5" return false and leave the Vars fields unset.
		/// </summary>
		public bool F0101()
		{
			ExtProperty work=emp.GetExtPorperty("学历历史记录");
			work.Select("rq<'1993-10-1'");
			VarsXueLin=0;
			while(work.Next())
				if(int.Parse((string)work["学历"]) >= 9 && (int)work["不计入工龄的年限"]>0)
					VarsXueLin=VarsXueLin + (int)work["不计入工龄的年限"];
			if(this.SenFen=="1")
				return F0101A();
			else if(this.SenFen=="4")
				return F0101B();
			else if(SenFen=="5")
				return F0101C();
			return false;
		}

		/// <summary>
		/// When 93工改前工资额 is 0, it is computed first. The reform result is then taken from
		/// XinZhenGongGai1993 through TaoGaiJieGuo.
		/// </summary>
		public bool F0101A()//093制
		{
			if((decimal)emp["93工改前工资额"]==new decimal(0))
				F0101A_1_x(true);//计算制补足工资
			return F0101A_2_x(true);//正常计算工资
		}
		public bool F0101C()
		{
			if((decimal)emp["93工改前工资额"]==new decimal(0))
				F0101C_1();//计算制补足工资
			return F0101C_2();//正常计算工资
		}
		public bool F0101B()//军转干
		{
			if((decimal)emp["93工改前工资额"]==new decimal(0))
			F0101B_1();//计算制补足工资
			return F0101B_2();//正常计算工资
		}

		/// <summary>
		/// Same as F0101A, but G0201 uses the current VarsXueLi instead of the last education
		/// before 1993-10-1.
		/// </summary>
		public bool F0101D()//093制
		{
			if((decimal)emp["93工改前工资额"]==new decimal(0))
				F0101A_1_x(false);//计算制补足工资
			return F0101A_2_x(false);//正常计算工资
		}

		//正常计算工资：按1993年工资制度改革套改，取套改结果
		private bool F0101A_2_x(bool blnXueLi)
		{
			new XinZhenGongGai1993(emp,_Context).F0101A_2_x(blnXueLi);
			return TaoGaiJieGuo();
		}
		private bool F0101B_2()
		{
			new XinZhenGongGai1993(emp,_Context).F0101B_2();
			return TaoGaiJieGuo();
		}
		private bool F0101C_2()
		{
			new XinZhenGongGai1993(emp,_Context).F0101C_2();
			return TaoGaiJieGuo();
		}
		/// <summary>
		/// Copies the reform result from emp's fields into the Vars fields. VarsYuanSiDiQuCa starts
		/// out equal to VarsDiQuCa.
		/// </summary>
		private bool TaoGaiJieGuo()
		{
			VarsZhiWuGongZiDaiYu		= (string)emp["职务工资待遇"];
			VarsZhiWuGongZiDanCi		= (int)emp["职务工资档次"];
			VarsJiBie					= (int)emp["级别"];
			VarsDaoJiCa					= (int)emp["倒级差"];
			VarsDiQuCa					= (decimal)emp["地区差"];
			VarsYuanSiDiQuCa			= VarsDiQuCa;
			VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = (int)emp["级别工资称职有效起始年份"];
			VarsGangZiYouXiaoFou		= 1;
			VarsGongZiBIanDongSiJian	= (DateTime)emp["工资变动时间"];
			VarsGongZiBiaoZunZiXinSiJian= (DateTime)emp["工资标准执行时间"];
			VarsGongZiBianDongYuanyin	= (string)emp["工资变动原因"];
			return true;
		}

		/// <summary>
		/// Finds the office held at the reform. It is the record just before the first one dated
		/// 1993 or later, with work1 set to the last one before the department's 工改职务确定时间; failing
		/// that, the last record before that date. With only later records, it takes the first
		/// later code raised by one when below 10, for example "07" to "08". It then computes the
		/// base pay and tops it up through G0203 when work is numerically greater than work1. It
		/// always returns false.
		/// </summary>
		private bool F0101A_1_x(bool blnXueLi)//计算93制基本工资
		{
			string work="";
			string work1="";
			bool blnChuLi=false;
			intGongLing=((DateTime) emp.Department["工改职务确定时间"]).Year-((DateTime)emp["参加工作时间"]).Year+(int)emp["参加工作前工龄"]-VarsZhongDuanGongLin+1;

			ExtProperty work2=emp.GetExtPorperty("职务历史记录");
			if(work2.Select("rq<'"+Fetch.Common.DateFormat.Format((DateTime) emp.Department["工改职务确定时间"],"yyy-MM-dd")+"'")>0)
			{
				while(work2.Next())
				{
					if((DateTime)work2["日期"] >= new DateTime(1993, 1, 1))
					{
						// When the first record is already from 1993, Pre fails, blnChuLi stays
						// false, and the last record is used.
						if(work2.Pre())
						{
							blnChuLi=true;
							work=work2["职务待遇"] as string;
							work2.Last();
							work1=work2["职务待遇"] as string;
						}
						else
						{
							work2.Next();
						}
						break;
					}
				}
				if(blnChuLi==false)
				{					
					work2.Last();
					work=work2["职务待遇"] as string;
				}
			}
			else if(work2.Select("rq>'"+Fetch.Common.DateFormat.Format((DateTime) emp.Department["工改职务确定时间"],"yyy-MM-dd")+"'")>0)
			{
				work2.First();
				work=work2["职务待遇"] as string;
				if(int.Parse(work) < 10)
					work=(int.Parse(work)+1).ToString().PadLeft(2,'0');
			}
			ExtProperty work3;
			if(blnXueLi)
			{
				work3=emp.GetExtPorperty("学历历史记录");
				if(work3.Select("rq<'1993-10-1'")>0)
				{
					work3.Last();
					strXueLi=work3["学历"] as string;
				}
				else
					strXueLi="01";
			}
			else
			{
				strXueLi=VarsXueLi;
			}
			G0201(work,strXueLi);

			if(blnChuLi && int.Parse(work) > int.Parse(work1))
			{
				G0203(work,work1);
				work=work1;
			}

			return false;
		}

		private bool F0101B_1()//计算军转干93制基本工资
		{
			intGongLing=((DateTime) emp.Department["工改职务确定时间"]).Year-((DateTime)emp["参加工作时间"]).Year+(int)emp["参加工作前工龄"]-VarsZhongDuanGongLin+1;
			G0201("16","");
			return true;
		}
		private bool F0101C_1()//计算文职人员93制基本工资
		{
			G0201("","");
			return true;
		}

		/// <summary>
		/// Buckets the start year into 1–8: up to 1956 is 1 and 1989 on is 8; for example, 1975
		/// gives "5". For SenFen "1" with education code 10 or more and a start year from 1983 to
		/// 1987, the bucket drops by one when the office matches the education's table value, for
		/// example "7" to "6". The table-11 amount is written to emp 93工改前工资额.
		/// </summary>
		public bool G0201(string Office,string XueLi) //计算点计	
		{
			int year=((DateTime)emp["参加工作时间"]).Year;
			string[] wcurdate=new string[2];
			if(year<=1956) wcurdate[1]="1";
			if(year>=1957 && year<=1960)
				wcurdate[1]="2";
			if(year>=1961 && year<=1966)
				wcurdate[1]="3";
			if(year>=1967 && year<=1972)
				wcurdate[1]="4";
			if(year>=1973 && year<=1978)
				wcurdate[1]="5";
			if(year>=1979 && year<=1982)
				wcurdate[1]="6";
			if(year>=1983 && year<=1988)
				wcurdate[1]="7";
			if(year>=1989)
				wcurdate[1]="8";
			if(SenFen=="1") wcurdate[0]=Office;
			if(SenFen=="4") wcurdate[0]="16";
			if(SenFen=="5") wcurdate[0]="17";

			int oldOfficeID,officeID;
			// SenFen "4" and "5" pass an empty XueLi, which is never parsed because the SenFen
			// test comes first.
			if(SenFen=="1" && int.Parse(XueLi) >= 10 && year > 1982 && year < 1988)
			{
				switch(Office)
				{
					case "11":
					case "12":
					case "13":
					case "14":
					case "15":
						oldOfficeID=int.Parse((string)helper.GetValue(95,new DateTime(1993,10,1),new string[1]{XueLi},"专业技术职务等级",_Context));

						if(int.Parse(Office)-10==oldOfficeID && year > 1982 && year < 1988 && int.Parse(wcurdate[1])>1)
                            wcurdate[1]=(int.Parse(wcurdate[1])-1).ToString();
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
						officeID=int.Parse((string)helper.GetValue(3,new DateTime(1993,10,1),new string[1]{XueLi},"职务工资待遇",_Context));
						if(int.Parse(Office)==officeID && year > 1982 && year < 1988 && int.Parse(wcurdate[1])>1)
							wcurdate[1]=(int.Parse(wcurdate[1])-1).ToString();
						break;
				}
			}
			
			emp["93工改前工资额"]=(decimal)helper.GetValue(11,TimeController.CurrentDate(_Context),wcurdate,"金额",_Context);

			return true;
		}
		/// <summary>
		/// Computes level and step for up to three offices. DianJiOffice is 工龄 plus excluded
		/// education years. For SenFen "1" the step is the highest that JiuGao finds on Office1 for
		/// three targets: the best wage across the offices minus 1, the old pay minus 40, and that
		/// reduced pay mapped through Office2 and Office3. SenFen "4" and "5" compare a table step
		/// with JiuGao for the old pay plus 64 plus 工龄.
		/// </summary>
		public bool G0202(string Office1,string Office2,string Office3,int OfficeYear1,int OfficeYear2,int OfficeYear3)//同分任职中套级
		{
			int DianJiOffice,DanCi1,DanCi2;
			decimal WorkWage1=0,WorkWage2=0;
			decimal WorkWage=(decimal) emp["93工改前工资额"];
			//计算级别
			DianJiOffice=intGongLing+VarsXueLin;
			if(SenFen=="1")//零时系统
			{
				string[] WorkDate=new string[2];
				WorkDate[0]=Office1;
				WorkDate[1]=DianJiOffice.ToString();
				VarsJiBie=(int)helper.GetValueEx(44,TimeController.CurrentDate(_Context),WorkDate,"级别",_Context);

				VarsDaoJiCa=0;


				WorkDate=new string[3];
				WorkDate[0]=Office1;
				WorkDate[1]=DianJiOffice.ToString();
				WorkDate[2]=OfficeYear1.ToString();
				DanCi2=(int)helper.GetValueEx(12,TimeController.CurrentDate(_Context),WorkDate,"档次",_Context);
				// OfficeYear1 of 0 uses the table-12 step for Office1 as it is.
				if(OfficeYear1==0)
					DanCi1=DanCi2;
				else
				{
					WorkDate=new string[2];
					WorkDate[0]=Office1;
					WorkDate[1]=DanCi2.ToString();
					WorkWage1=(decimal)helper.GetValue(1,new DateTime(1993,10,1),WorkDate,"职务工资",_Context);
					if(Office2!="")
					{
						WorkDate=new string[3];
						WorkDate[0]=Office2;
						WorkDate[1]=DianJiOffice.ToString();
						WorkDate[2]=OfficeYear2.ToString();
						DanCi2=(int)helper.GetValueEx(12,TimeController.CurrentDate(_Context),WorkDate,"档次",_Context);
					
						WorkDate=new string[2];
						WorkDate[0]=Office2;
						WorkDate[1]=DanCi2.ToString();
						WorkWage2=(decimal)helper.GetValueEx(1,new DateTime(1993,10,1),WorkDate,"职务工资",_Context);
						if(WorkWage2>WorkWage1)
							WorkWage1=WorkWage2;
					}
					if(Office3!="")
					{
						WorkDate=new string[3];
						WorkDate[0]=Office3;
						WorkDate[1]=DianJiOffice.ToString();
						WorkDate[2]=OfficeYear3.ToString();
						DanCi2=(int)helper.GetValueEx(12,TimeController.CurrentDate(_Context),WorkDate,"档次",_Context);
					
						WorkDate=new string[2];
						WorkDate[0]=Office3;
						WorkDate[1]=DanCi2.ToString();
						WorkWage2=(decimal)helper.GetValueEx(1,new DateTime(1993,10,1),WorkDate,"职务工资",_Context);
						if(WorkWage2>WorkWage1)
							WorkWage1=WorkWage2;
					}

					WorkDate=new string[2];
					WorkDate[0]=Office1;
					WorkDate[1]="";
					DanCi1=(int)helper.JiuGao(1,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage1-new decimal(1),_Context);

					WorkWage-=new decimal(40);
					DanCi2=(int)helper.JiuGao(1,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage,_Context);
					if(DanCi2>DanCi1)
						DanCi1=DanCi2;

					if(Office2!="")
					{
						WorkDate=new string[2];
						WorkDate[0]=Office2;
						WorkDate[1]="";
						DanCi2=(int)helper.JiuGao(1,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage,_Context);

						WorkDate=new string[2];
						WorkDate[0]=Office2;
						WorkDate[1]=DanCi2.ToString();
						WorkWage2=(decimal)helper.GetValue(1,new DateTime(1993,10,1),WorkDate,"职务工资",_Context);

						WorkDate=new string[2];
						WorkDate[0]=Office1;
						WorkDate[1]="";
						DanCi2=(int)helper.JiuGao(1,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage2,_Context);
						if(DanCi2>DanCi1) DanCi1=DanCi2;
					}
					if(Office3!="")
					{
						WorkDate=new string[2];
						WorkDate[0]=Office3;
						WorkDate[1]="";
						DanCi2=(int)helper.JiuGao(1,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage,_Context);

						WorkDate=new string[2];
						WorkDate[0]=Office3;
						WorkDate[1]=DanCi2.ToString();
						WorkWage2=(decimal)helper.GetValue(1,new DateTime(1993,10,1),WorkDate,"职务工资",_Context);

						WorkDate=new string[2];
						WorkDate[0]=Office1;
						WorkDate[1]="";
						DanCi2=(int)helper.JiuGao(1,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage2,_Context);
						if(DanCi2>DanCi1) DanCi1=DanCi2;
					}
				}
				VarsZhiWuGongZiDanCi=DanCi1;
			}
			if(SenFen=="4")//军转干
			{
				string[] WorkDate=new string[2];
				WorkDate[0]=Office1;
				WorkDate[1]=DianJiOffice.ToString();
				DanCi1=(int)helper.GetValueEx(89,TimeController.CurrentDate(_Context),WorkDate,"档次",_Context);
				WorkWage=WorkWage+new decimal(64)+(decimal)intGongLing;
				DanCi2=(int)helper.JiuGao(10,new DateTime(1993,10,1),WorkDate,"职务工资",WorkWage,_Context);
				if(DanCi2>DanCi1)
					DanCi1=DanCi2;
				VarsZhiWuGongZiDanCi=DanCi1;
			}
			if(SenFen=="5")//文职人员
			{
				string[] WorkDate=new string[2];
				WorkDate[0]="01";
				WorkDate[1]=DianJiOffice.ToString();
				DanCi1=(int)helper.GetValueEx(92,TimeController.CurrentDate(_Context),WorkDate,"档次",_Context);
				WorkWage=WorkWage+new decimal(64)+(decimal)intGongLing;
				DanCi2=int.Parse(helper.JiuGao(42,new DateTime(1993,10,1),WorkDate,"金额",WorkWage,_Context).ToString());
				if(DanCi2>DanCi1)
					DanCi1=DanCi2;
				VarsZhiWuGongZiDanCi=DanCi1;
			}
			return true;
		}
		/// <summary>
		/// First raises 93工改前工资额 to Office2's bucket-8 amount. For the listed office and 工龄 pairs
		/// it steps buckets up from 2 while the pay is below the bucket amount, then goes back one;
		/// for example, hypothetical amounts 350, 320 and 290 with pay 300 settle on 320. If bucket
		/// 2 is already not above the pay, bucket 1 is used. Otherwise the pay ends as the bucket-8
		/// amount.
		/// </summary>
		public bool G0203(string Office1,string Office2)//补足
		{
			int dianji;int nianDuan=2;
			string[] u=new string[2];
			u[0]=Office2;
			u[1]="8";
			decimal WorkWage=(decimal) helper.GetValue(11,TimeController.CurrentDate(_Context),u,"金额",_Context);
			if((decimal)emp["93工改前工资额"]<WorkWage)
				emp["93工改前工资额"]=WorkWage;
			dianji=intGongLing;
			if((Office2=="09" && dianji>=8) || (Office2=="08" && dianji>=12) || (Office1=="08" && Office2=="07" && dianji>=12)
				||(Office2=="06" && dianji>=16)||(Office1=="06" && Office2=="05" && dianji>=16) ||(Office2=="04" && dianji>=20) || (Office1=="04" && Office2=="03" && dianji>=20))
			{
				u[1]=nianDuan.ToString();
				WorkWage=(decimal) helper.GetValue(11,TimeController.CurrentDate(_Context),u,"金额",_Context);
				while((decimal)emp["93工改前工资额"]<WorkWage)
				{
					nianDuan++;
					u[1]=nianDuan.ToString();
					WorkWage=(decimal) helper.GetValue(11,TimeController.CurrentDate(_Context),u,"金额",_Context);
				};
				nianDuan-=1;
				u[1]=nianDuan.ToString();
				WorkWage=(decimal) helper.GetValue(11,TimeController.CurrentDate(_Context),u,"金额",_Context);
			}
			emp["93工改前工资额"]=WorkWage;
			return true;
		}
		#endregion

		#region 计算工龄0/1档基本工资标准
		/// <summary>
		/// ICommandCaller members. SaveToDB passes this object to Employee.SetEnv as the caller.
		/// </summary>
		public string CallerDescription 
		{
			get{ return "行政核定工资";}
		}
		public ICommandCallerStyle CallerStyle
		{
			get{return ICommandCallerStyle.Others;}
		}
		public string CallerID
		{
			get{ return "";}
		}
		public System.Xml.XmlElement ExeInfoContainer
		{
			get{ return exeInfoContainer;}
		}
		#endregion
	}
}
