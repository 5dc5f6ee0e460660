/*
 * Calculates one employee's salary history and saves the results. Caculate loads the employee and
 * sets its environment; only employees whose 人员类型ID is 2 go on to a SYRule that shares a static
 * ParameterHelper, then Run, then SaveToDB. Run turns the 事业身份历史记录 into periods, then for each
 * identity replays its dated event list in order, dispatching on the event code. The handlers
 * update the shared vars dictionary and the GZ1List–GZ4List records. SaveToDB then writes vars and
 * those lists back through one Update, which is cancelled on any error.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using Salary.Common;
using Salary.DataAccess;
using Salary.Common.Time;
using Salary.Rule;
using Fetch.Common;
using Fetch.DatabaseAccess.SQL;
using Salary.Common.Etype;
using Salary.DataConfig;
using Salary.Rule.Parameter;



 
namespace Special.Lanlefen
{
	/// <summary>
	///管理人员核算工资公式
	/// </summary>
	public partial class SYRule :ICommandCaller
	{

		
		/// <summary>
		/// Creates a ParameterHelper on first read if none was set; Caculate assigns the shared
		/// static s_helper instead, so every rule it builds uses one instance.
		/// </summary>
		public ParameterHelper helper 
		{
			get
			{
				if(_helper==null)
					_helper=new ParameterHelper();
				return  _helper;
			}
			set
			{
				_helper=value;
			}
		}

		/// <summary>
		/// Returns false only when SetEnv fails. It returns true both after a successful
		/// calculation and when the employee is skipped because of their type. Errors from Run or
		/// SaveToDB are rethrown wrapped with the employee's name and ID.
		/// </summary>
		public static bool Caculate(int empid,Salary.Common.Context.Context context,System.Xml.XmlElement exeInfoContainer)
		{
			if(s_helper==null)
				s_helper=new ParameterHelper();
			Employee emp=new Employee(empid);
            if (!emp.SetEnv(context, new TimeScope(context)))
                return false;
			if((int)emp["人员类型ID"]==2)//事业人员
			{
				try
				{
					SYRule rule=new SYRule(emp,context);
					rule.exeInfoContainer=exeInfoContainer;
					rule.helper=s_helper;
					// Passing false sends event 01 to TaoGaiGongZi rather than SFTaoGai, unless
					// the JZ branch applies.
					rule.Run(false);
					rule.SaveToDB();
				}
				catch(Exception ee)
				{
					throw new Exception("核算"+emp["姓名"]+"("+emp.EmpID+")工资信息出现错误",ee);
				}
			}
			return true;
		}

	

		
		
		/// <summary>
		/// Holds the working salary state keyed by field name. Run and the event handlers fill it,
		/// and SaveToDB copies it to the employee; keys never set read as null.
		/// </summary>
		private HybridDictionary vars=new HybridDictionary();
		public string ErrorMessage="";
		private DateTime SJDate= DateTime.Now;

		public string Message;//消息
        private Salary.DataAccess.Employee emp;//当前人员
        private Salary.Common.Context.Context _Context;
        private bool blnTaoGaiFanSi = true;
        private DateTime ZuanZenSiJian;
        private DateTime CanJiaGongZuoSiJian;
        private DateTime JinRuDanWeiSiJian;
        private string JinRuDanWeiYuanYin;
        DateTime FirstTime = new DateTime();
        DateTime EndTime = new DateTime();
        private int HGYear;
        private int YXYear;
        private ParameterHelper _helper = null;
        string strDiQu;
        string strDiQuGongZi;
        string strFenLei;
        ExtProperty CaYi;
        decimal VarsYuanSiDiQuCa;
        /// <summary>
        /// One event list per identity code: GLSJ for "1", ZYSJ for "2", JGSJ for "3" and PGSJ for
        /// "4". Run chooses among them by this mapping.
        /// </summary>
        SortedList GLSJ = new SortedList();
        SortedList ZYSJ = new SortedList();
        SortedList JGSJ = new SortedList();
        SortedList PGSJ = new SortedList();
        String RenZhiZhiWu = "";
        int intMax1;//职工等待工资档次
        int intMax2;//专业技术人员等待工资档次
        int intMax3;//技术等待工资档次
        DateTime dtmDangDiGongGai;//当地工改日期
        DateTime RenZhiSiJian = new DateTime();
        int DWFDDC = 0;//单位浮动档次
        /// <summary>
        /// Each entry is object[]{identity, begin date, end date}, built in Run from the identity
        /// history.
        /// </summary>
        ArrayList SFData = new ArrayList();
        int DWLX = 1;//记录单位类型，影响晋升范围
        
        //是否改变行政级别（算职工成专业、工资级别）
        private bool blnBegoreSFChange = false;
        ArrayList GZ1ListTemp = new ArrayList();
        ArrayList GZ2ListTemp = new ArrayList();
        ArrayList GZ3ListTemp = new ArrayList();
        ArrayList GZ4ListTemp = new ArrayList();
        ArrayList CaYiList = new ArrayList();

        /// <summary>
        /// Salary change records (GZItem) per identity, in the same 1–4 order. SaveToDB writes each
        /// list to its matching history and uses the last item for the employee's current salary
        /// fields.
        /// </summary>
        ArrayList GZ1List = new ArrayList();
        ArrayList GZ2List = new ArrayList();
        ArrayList GZ3List = new ArrayList();
        ArrayList GZ4List = new ArrayList();
        public System.Xml.XmlElement exeInfoContainer;
		/// <param name="_emp">当前人员</param>

		public SYRule( Salary.DataAccess.Employee _emp,Salary.Common.Context.Context context)
		{
			// Each cast is a direct unbox or cast, so construction throws if a stored value is not
			// exactly that type.
			this.emp = _emp;
            this.ZuanZenSiJian =(DateTime)emp["转正时间"];
            this.CanJiaGongZuoSiJian = (DateTime)emp["参加工作时间"];
            this.JinRuDanWeiSiJian = (DateTime)emp["进入单位时间"];
            this.JinRuDanWeiYuanYin = (string)emp["进入单位原因"];

            vars["中断工作年限"] = emp["93以前中断工龄"];
            this.strFenLei = (string)emp["执行工资标准"];
            this.VarsYuanSiDiQuCa = (decimal)_emp["原始地区差"];
            _Context = context;
            strDiQu = emp.Section["部门地区类型"] as string;
            strDiQuGongZi = (emp.Department["地区工资类别"]).ToString();
            dtmDangDiGongGai = (DateTime)emp.Department["工改职务确定时间"];
            DWFDDC = (int)emp.Department["浮动工资档次"];
            DWLX = (int)emp.Department["事业标准类型"];
        }

		#region Run
		/// <summary>
		/// 按事业身份历史记录逐个身份产生事件并计算，当前身份最后计算
		/// </summary>
		void Run(bool blnSFChange)
		{
			DateTime now=TimeController.CurrentDate(_Context);
			ExtProperty sfls=emp.GetExtPorperty("事业身份历史记录");
			// At least one identity history record is required; with none, Run throws.
			if(sfls.Select("1=1")==0)
				throw new Exception("必须要事业身份历史记录");
			ArrayList order=new ArrayList();
			sfls.First();
			while(true)
			{
				// Reading 日期 after Next() gives the following record's date, so each period ends
				// the day before the next one starts, and the last period runs to 9999-12-31.
				// Example: "1" from 1990-01-01 and "2" from 2000-07-01 give
				// ("1",1990-01-01,2000-06-30) and ("2",2000-07-01,9999-12-31).
				string sf=(string)sfls["身份"];
				DateTime bgn=(DateTime)sfls["日期"];
				DateTime end=new DateTime(9999,12,31);
				bool more=sfls.Next();
				if(more) end=((DateTime)sfls["日期"]).AddDays(-1);
				SFData.Add(new object[]{sf,bgn,end});
				// Remove-then-Add keeps each identity once, ordered by its last appearance, so the
				// current identity is replayed last. Example: a history of 1,2,1 gives the order
				// 2,1. vars["身份"] ends as the latest identity.
				order.Remove(sf);
				order.Add(sf);
				vars["身份"]=sf;
				if(!more) break;
			}
			//未转正的预定转正
			if(ZuanZenSiJian==new DateTime(1900,1,1))
				AddFutureTask(CanJiaGongZuoSiJian.AddMonths((int)emp["试用期限"]==0?12:(int)emp["试用期限"]),"转正");
			else if(ZuanZenSiJian>now)
				AddFutureTask(ZuanZenSiJian,"转正");
			// Just before this, an unconfirmed employee (转正时间 of 1900-01-01) gets a 转正 task at
			// 参加工作时间 plus 试用期限 months, using 12 months when that is 0. A confirmation date after
			// now is scheduled as it stands.
			GenerateSJ();
			// When 进入单位原因 is "2", identity "1" uses the JZ variants for events 01, 05, 07 and 12.
			bool jz=JinRuDanWeiYuanYin=="2";
			foreach(string sf in order)
			{
				SortedList sl=null;
				if(sf=="1") sl=GLSJ;
				if(sf=="2") sl=ZYSJ;
				if(sf=="3") sl=JGSJ;
				if(sf=="4") sl=PGSJ;
				// Identity codes other than "1"–"4" are skipped.
				if(sl==null) continue;
				// Resets the state so each identity's replay starts from grade 0 and an empty 待遇.
				// 1900-01-01 serves as "no date".
				vars["职务工资档次"]=0;
				vars["职务工资待遇"]="";
				vars["浮动档次"]=0;
				vars["职务名称"]="";
				vars["工资变动原因"]="";
				vars["执行日期"]=new DateTime(1900,1,1);
				vars["变动日期"]=new DateTime(1900,1,1);
				bool sfjz=jz && sf=="1";
				for(int i=0;i<sl.Count;i++)
				{
					DateTime rq=new DateTime(1900,1,1);
					string sj="";
					GetSJ(sl,i,ref rq,ref sj);
					// Events dated after the current date are not applied yet. Codes missing from
					// the switch, such as 13 or 21, are ignored.
					if(rq>now) continue;
					switch(sj)
					{
						case "01":
							if(sfjz) JZTaoGai(sf);
							else if(blnSFChange) SFTaoGai(sf);
							else TaoGaiGongZi(sf);
							break;
						case "02":
							// The first 02 event for an identity with no 待遇 yet first creates the
							// initial record via JZFirstRecord.
							if((string)vars["职务工资待遇"]=="") JZFirstRecord(sf,rq);
							JZDangCiQueDing(sf,rq);
							break;
						case "03": DiaoJin(sf,rq); break;
						case "04": ZhuanZhengDingJi(sf,rq); break;
						case "05":
							if(sfjz) JZZhengChangJinSheng(sf,rq);
							else ZhengChangJinSheng(sf,rq);
							break;
						case "06": TiQianYueJi(sf,rq); break;
						case "07":
							if(sfjz) JZZhiWuJinSheng(sf,rq);
							else ZhiWuJinSheng(sf,rq);
							break;
						case "08": ZhiWuJianDi(sf,rq); break;
						case "09": JiangLi(sf,rq); break;
						case "10": CheZhi(sf,rq); break;
						case "11": FuDongZhuanGuDing(sf,rq); break;
						case "12":
							if(sfjz) JZXueLiBianDong(sf,rq);
							else XueLiBianDong(sf,rq);
							break;
						case "14": XinCanJia(sf,rq); break;
						case "15": FuYuanTuiWu(sf,rq); break;
						case "16": TeShuBianDong(sf,rq); break;
						case "17": JianJi(sf,rq); break;
						case "18": JianZhi(sf,rq); break;
						case "19": KaiChuLiuYong(sf,rq); break;
						case "20": ShouCiJinSheng(rq); break;
						case "25": ZhaoGan(sf,rq); break;
						case "27": ShenFenBianDong(sf,rq); break;
						case "28": FirstShenFenBianDong(sf,rq); break;
					}
				}
				NewDelRecord(sf);
			}
			// Counts both the start year and the current year. Example: a start in 1990, the year
			// 2005, 2 years before work and GetZDGL returning 1 give 2005-1990+1+2-1=17.
			vars["工龄"]=now.Year-CanJiaGongZuoSiJian.Year+1+(int)emp["参加工作前工龄"]-GetZDGL(now);
		}
		#endregion
        
        #region SaveToDB
        void SaveToDB()
		{
			// All writes share one Update. On any exception it is cancelled, so none of this
			// employee's changes are kept, and the error is rethrown with the name and ID.
			Update update=new Update(this._Context,new EtypeSelection("*2").AllEtypes);
			try
			{
				update.BeginUpdate();
				SaveToDB(update);
				update.EndUpdate();
			}
			catch(Exception ee)
			{
				update.CancelUpdate();
				throw new Exception("保存"+emp["姓名"]+"("+emp.EmpID+")工资核算信息出现错误",ee);
			}
		}
        //保存数据到数据库
        void SaveToDB(Update update)
        {
	        // A fresh Employee bound to this update receives the writes, while emp is still used
	        // to read the history records.
	        Employee emp2=new Employee(emp.EmpID);
	        emp2.SetEnv(this,update,new TimeScope(_Context));
	        emp2.BeginUpdate();
		
			
				#region 设置人员
				//设置人员
				emp2["职务工资档次"]=vars["职务工资档次"];
				emp2["职务工资待遇"]=vars["职务工资待遇"];
				emp2["身份"]=vars["身份"];
				emp2["试用期工资"]=vars["试用期工资"];
				// A 任职时间 of 1900-01-01 or earlier is stored as null.
				if(RenZhiSiJian>new DateTime(1900,1,1))
					emp2["任职时间"]=RenZhiSiJian;
				else
					emp2["任职时间"]=null;
				
				//以下是设置职务
				//行政
				if((string)vars["身份"]=="1")
				{
					// 职务 comes from the latest record of the current identity's history; identity
					// "4" does not set 职务 here.
					ExtProperty tt=emp.GetExtPorperty("事业行政职务历史记录");
					if(tt.Select("1=1")>0)
					{
						tt.Last();
						emp2["职务"]=tt["职务名称"];
					}
				}
				if((string)vars["身份"]=="2")
				{
					ExtProperty tt=emp.GetExtPorperty("事业专业技术职务历史记录");
					if(tt.Select("1=1")>0)
					{
						tt.Last();
						emp2["职务"]=tt["职务名称"];
					}
				}
				if((string)vars["身份"]=="3")
				{
					ExtProperty tt=emp.GetExtPorperty("事业技术等级历史记录");
					if(tt.Select("1=1")>0)
					{
						tt.Last();
						emp2["职务"]=tt["技术等级名称"];
					}
				}
				//事业人员要保存不同身份的工资历史变动记录
				ArrayList tempList=null;
				ExtProperty tempExtPro=null;
				// Passes 0–3 pair GZ1List–GZ4List with their history tables. Each GZItem becomes a
				// ListDictionary, and the array is handed to the table and saved directly.
				for(int ii=0;ii<4;ii++)
				{
					if(ii==0)
					{
						tempList=GZ1List;
						tempExtPro=emp.GetExtPorperty("事业管理人员工资历史记录");
					}
					if(ii==1)
					{
						tempList=GZ2List;
						tempExtPro=emp.GetExtPorperty("事业专业人员工资历史记录");
					}
					if(ii==2)
					{
						tempList=GZ3List;
						tempExtPro=emp.GetExtPorperty("事业技术工人工资历史记录");
					}
					if(ii==3)
					{
						tempList=GZ4List;
						tempExtPro=emp.GetExtPorperty("事业普通工人工资历史记录");
					}
					ListDictionary[] dd=new ListDictionary[tempList.Count];
					for(int t2=0;t2<tempList.Count;t2++)
					{
						ListDictionary tempDic=new ListDictionary();
						GZItem itm=(GZItem)tempList[t2];
						tempDic["职务工资档次"]=itm.DanCi;
						tempDic["职务工资待遇"]=itm.Zwdy;
						tempDic["变动日期"]=itm.BDDate;
						tempDic["执行日期"]=itm.ZXDate;
						tempDic["变动原因"]=itm.Bdyy;
						tempDic["浮动档次"]=itm.FuDong;
						dd[t2]=tempDic;
					}
					tempExtPro.AcceptListDictionaryArray(dd,_Context);
					tempExtPro.SaveDirect(_Context);
					//以下是保存工资差异信息.............
					ExtProperty tempExtPro2=emp2.GetExtPorperty("事业差异工资历史记录");
					ListDictionary[] dd2=new ListDictionary[CaYiList.Count];
					for(int t3=0;t3<CaYiList.Count;t3++)
					{
						ListDictionary tempDic=new ListDictionary();
						GZItem itm=(GZItem)CaYiList[t3];
						tempDic["职务工资待遇"]=itm.Zwdy;
						tempDic["浮动工资档次"]=itm.FuDong;
						tempDic["职务工资档次"]=itm.DanCi;
						tempDic["变动日期"]=itm.BDDate;
						tempDic["执行日期"]=itm.ZXDate;
						tempDic["变动原因"]=itm.Bdyy;
						tempDic["原职务工资档次"]=itm.OldDanCi;
						tempDic["原职务工资待遇"]=itm.OldZwdy;
						tempDic["原浮动工资档次"]=itm.OldFuDong;
						tempDic["差异原因"]=itm.CaYiYY;
						tempDic["身份"]=itm.ShenFen;
						dd2[t3]=tempDic;
					}
					tempExtPro2.AcceptListDictionaryArray(dd2,_Context);
					tempExtPro2.SaveDirect(_Context);
				}
				// Reselects the current identity's list. If 身份 is not "1"–"4", tempList stays
				// GZ4List from the loop's last pass.
				switch((string)vars["身份"])
				{
						#region 1=管理
					case "1":
						tempList=GZ1List;
						tempExtPro=emp.GetExtPorperty("事业管理人员工资历史记录");
						break;
						#endregion
						#region 2=专业
					case "2":
						tempList=GZ2List;
						tempExtPro=emp.GetExtPorperty("事业专业人员工资历史记录");
						break;
						#endregion
						#region 3=技术工人
					case "3":
						tempList=GZ3List;
						tempExtPro=emp.GetExtPorperty("事业技术工人工资历史记录");
						break;
						#endregion
						#region 4= 普通工人
					case "4":
						tempList=GZ4List;
						tempExtPro=emp.GetExtPorperty("事业普通工人工资历史记录");
						break;
						#endregion
				}
				// The last change record overrides the 档次 and 待遇 written from vars above. Vars are
				// used only when there is no record.
				if(tempList.Count>0)
				{
						GZItem itm=(GZItem)tempList[tempList.Count-1];
						emp2["工资变动时间"]=itm.BDDate;
						emp2["工资标准执行时间"]=itm.ZXDate;
						emp2["工资变动原因"]= itm.Bdyy;
						emp2["职务工资档次"]= itm.DanCi;
						emp2["职务工资待遇"]= itm.Zwdy;
				}
				else//没有历史记录时要设置基本工资等等的变量到人员数据表
				{
					emp2["职务工资档次"]=vars["职务工资档次"];
					emp2["职务工资待遇"]=vars["职务工资待遇"];
					emp2["工资变动时间"]=vars["变动日期"];
					emp2["工资标准执行时间"]=vars["执行日期"];
					emp2["工资变动原因"]=vars["工资变动原因"];
				}

			
				//以下是设置工龄
				emp2["中断工作年限"]=vars["中断工作年限"];
				emp2["工龄"]=vars["工龄"];
				// 核算地区差 keeps the calculated value. 地区差 takes 原始地区差 whenever that is above 0 or
				// nothing was calculated. Example: calculated 30 with original 0 gives 30; with
				// original 25 it gives 25.
				emp2["核算地区差"]=vars["地区差"];
				if(vars["地区差"]==null||VarsYuanSiDiQuCa>0)
					vars["地区差"]=VarsYuanSiDiQuCa;
				emp2["地区差"]=vars["地区差"];
				
				//设置学历(因为有些对学历有判断 在分文件存储时)
				if(vars["学历"]!=null)
					emp2["学历"]=vars["学历"];
				if(vars["大专以上不计入工龄的年限"]!=null)
					emp2["大专以上不计入工龄的年限"]=vars["大专以上不计入工龄的年限"];
				//以下是保存预定任务
				emp2["预定任务日期"]=vars["预定任务日期"];
				emp2["预定任务内容"]=vars["预定任务内容"];

				//以下是保存工改前工资额
				emp2["93工改前工资额"]=emp["93工改前工资额"];
				emp2.EndUpdate();
				#endregion

        }
		#endregion

		#region 调改工资
        /// <summary>
        /// Runs the base conversion without the identity-change flag, stamps reason "01" with fixed
        /// 1993-10-01 dates, then appends a change record for the identity.
        /// </summary>
        void TaoGaiGongZi(string strShenFen)
        {
            TaoGaiGongZiBase(strShenFen,false);
            vars["工资变动原因"] = "01";
            vars["执行日期"] = new DateTime(1993, 10, 1);
            vars["变动日期"] = new DateTime(1993, 10, 1);
            AddGZList(strShenFen);
        }
        /// <summary>
        /// Same as TaoGaiGongZi except the base conversion gets true; Run chooses it when called
        /// with blnSFChange set.
        /// </summary>
        void SFTaoGai(string strShenFen)
        {
            TaoGaiGongZiBase(strShenFen, true);
            vars["工资变动原因"] = "01";
            vars["执行日期"] = new DateTime(1993, 10, 1);
            vars["变动日期"] = new DateTime(1993, 10, 1);
            AddGZList(strShenFen);
        }
		#endregion
	}
}
