/*
 * Converts a serving employee into a retiree record (employee type 3). Retirement figures are
 * worked out in a Hashtable before anything is written. The constructor seeds that table from the
 * current employee. One of LiXiu, TuiXiu or TuiZhi then checks eligibility, fills rates and pay
 * amounts, creates newemp and sets succeed, returning a non-empty message to abort. Calculate
 * derives the pension totals from the table, and GetItem/SetItem let callers read or adjust
 * entries in between. EmpUpdate runs only after a successful conversion: inside one Update it
 * moves the old record to type 3 and writes newemp, copying fields, ext histories and the computed
 * amounts.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using Fetch.Common;
using Salary.Common.Context;
using Salary.Common.Enum;
using Salary.Common.Etype;
using Salary.Common.Expression;
using Salary.Common.Field;
using Salary.Common.Time;
using Salary.Rule.Parameter;
using Salary.DataAccess;


namespace Special.Lanlefen
{
	#region 人员转移
	/// <summary>
	/// NewEtype1To3 的摘要说明。
	/// </summary>
	[Serializable]
	public class NewEtype1To3:ICommandCaller
	{
		/// <summary>
		/// Source employee; its fields and ext properties feed every calculation and are copied
		/// into the new record.
		/// </summary>
		public Employee emp;
		/// <summary>
		/// Effective date for TuiXiu and EmpUpdate parameter lookups; the constructor sets it from
		/// the context's current date.
		/// </summary>
		private DateTime GongZiBiaoZhunZXSJ;        //考虑到执行工资标准时间可调整，在调函数前等于前台选择的发布时间
		private string rtype;
		private DateTime LTXdate;       //新的离退休时间
		/// <summary>
		/// Working table of retirement items keyed by Chinese names. Rates are boxed int and money
		/// values boxed decimal, and the methods cast them directly, so any SetItem must keep those
		/// types or a cast will throw.
		/// </summary>
		private Hashtable ht;
		/// <summary>
		/// Target record; it is null until LiXiu, TuiXiu or TuiZhi succeeds, and EmpUpdate depends
		/// on it.
		/// </summary>
		private Employee newemp;
		private Context context;
		/// <summary>
		/// Not serialized, so after deserialization this field is null until reassigned.
		/// </summary>
		[NonSerialized]private ParameterHelper helper;
		/// <summary>
		/// Set only at the end of a successful LiXiu, TuiXiu or TuiZhi; EmpUpdate returns without
		/// writing while it is false.
		/// </summary>
		private bool succeed;//是否完成相关操作，在离退休和退职时需要进行判断

		public string RetireType        //离退休类别
		{
			get 
			{
				return rtype;
			}
		}

		/// <summary>
		/// Department ID given to retirees: stored under 部门ID in ht and set as SecID on the old
		/// record in EmpUpdate.
		/// </summary>
		private static int TXSecid = 999;

		/// <summary>
		/// Binds the employee to the context and a TimeScope before any field is read, then seeds
		/// ht. Rates start at int 0 and money at decimal 0. 计发比例 is not seeded here, so Calculate
		/// cannot run before one of the three conversion methods.
		/// </summary>
		public NewEtype1To3(Employee e,string RetireType,DateTime LTXdate,Context context)
		{
			e.SetEnv(context,new TimeScope(context));
			emp=e;
			this.rtype=RetireType;
			this.context=context;
			this.helper=new ParameterHelper();
			this.GongZiBiaoZhunZXSJ=TimeController.CurrentDate(context);
			this.ht=new Hashtable();
			this.LTXdate=LTXdate;

			ht.Add("连续工龄",emp["工龄"]);
			ht.Add("离退休时职级",emp["职务工资待遇"]);
			ht.Add("批准离退时间",LTXdate);
			ht.Add("部门ID",TXSecid);
			ht.Add("地区差",emp["地区差"]);
			ht.Add("特殊岗位加发比例",0);
			ht.Add("省退休补助费比例",0);
			ht.Add("基本工资",(decimal)0);
			ht.Add("基础工资",(decimal)0);
			ht.Add("职务工资",(decimal)0);
			ht.Add("增加一档级别工资",(decimal)0);
			ht.Add("级别工资附加额",(decimal)0);
			ht.Add("警衔津贴",(decimal)0);
			ht.Add("活工资",(decimal)0);
			ht.Add("工改保留部分",(decimal)0);
			ht.Add("生活物价性补贴",(decimal)0);
			ht.Add("原职务岗位性补贴",(decimal)0);
			ht.Add("交通费",(decimal)0);
			ht.Add("护理费",(decimal)0);
			ht.Add("其它费",(decimal)0);
			ht.Add("省退休补助费",(decimal)0);
			ht.Add("教护龄津贴",(decimal)0);
		}


		/// <summary>
		/// Returns null for a key that was never stored.
		/// </summary>
		public object GetItem(string name)
		{
			return ht[name];
		}
		/// <summary>
		/// Adds the key or overwrites the existing entry.
		/// </summary>
		public void SetItem(string name,object o)
		{
			ht[name]=o;
		}

		#region 级别最高档
		/// <summary>
		/// Reports whether step DC is the top step of level JB. Levels are paired symmetrically,
		/// e.g. 1/26/27 top out at 6 and 6–10/20 at 11. Any JB not listed returns false.
		/// </summary>
		public bool IsMaxDC(int JB,int DC)
		{
			bool flag=false;
			switch(JB)
			{
				case 1:
				case 26:
				case 27:		
					if(DC==6)
						flag = true;
					break;
				case 2:
				case 25:			
					if(DC==7)
						flag = true;				
					break;
				case 3:
				case 23:
				case 24:		
					if(DC==8)
						flag = true;				
					break;
				case 4:
				case 22:			
					if(DC==9)
						flag = true;				
					break;
				case 5:
				case 21:		
					if(DC==10)
						flag = true;				
					break;
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 20:		
					if(DC==11)
						flag = true;				
					break;
				case 11:
				case 19:			
					if(DC==12)
						flag = true;				
					break;
				case 12:
				case 17:
				case 18:
					if(DC==13)
						flag = true;				
					break;
				case 13:
				case 14:
				case 15:
				case 16:
					if(DC==14)
						flag = true;				
					break;
			}
			
			return flag;
		}
		#endregion



		/// <summary>
		/// 离休
		/// </summary>
		public string LiXiu(string lxdy)
		{
			// Retirement with this branch's rules: only post code "1" is allowed, and the start of
			// work must be before the fixed cutoff. Each failed check returns a message instead of
			// "".
			string strJob=(string)emp["岗位"];

			// Stored before the checks, so it stays in ht even when the method returns an error.
			ht["职务工资待遇"]=lxdy;

			if (strJob != "1")
				return "离休人员必须是公务员";

			if ((DateTime)emp["参加工作时间"] >= new DateTime(1949, 10, 1))
				return "离休人员应在1949年10月1日前参加工作";

			//离休后如进行停离重计时，需重新取得离退休对象，以免离退休费计算中用到其他人的信息

			newemp = new Employee(emp.EmpID);
            
			ht["计发比例"]=100;

			DateTime nowData=TimeController.CurrentDate(context);
			// Transport fee comes from parameter 103 keyed by the benefit grade lxdy, at the
			// current date.
			ht["交通费"]=(decimal)GetParam(103,nowData,"金额",context,lxdy);
            ht["地区差"] = emp["地区差"];
            ht["护理费"] = new decimal(0);

			// Nursing fee tiers by start-of-work date: 400 for the earliest band, 300 for the
			// middle band, reduced to 200 in that band when the year difference to the birth year
			// is at least 70.
			DateTime CJGZSJ=(DateTime)emp["参加工作时间"];
			if (CJGZSJ <= new DateTime(1937,7,6))
				ht["护理费"]=new decimal(400);

			if (CJGZSJ>new DateTime(1937,7,6) && CJGZSJ<=new DateTime(1945,9,1))
				ht["护理费"]=new decimal(300);
			if (CJGZSJ>new DateTime(1937,7,6) && CJGZSJ<=new DateTime(1945,9,1))
			{
				if ((nowData.Year - ((DateTime)emp["出生日期"]).Year)>=70)
					ht["护理费"]=new decimal(200);
			}
	
			ht["生活物价性补贴"]=new decimal(0);
			
			// The one-step raise is the gap between adjacent steps of parameter 115. At the top
			// step it is DC minus DC-1, otherwise DC+1 minus DC; e.g. level 6, step 11 is the top,
			// so it uses step 11 minus step 10.
			if(IsMaxDC((int)emp["级别"],(int)emp["级别工资档次"]))
			{
				ht["增加一档级别工资"] = (decimal)GetParam(115,nowData,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString((int)emp["级别工资档次"])) - (decimal)GetParam(115,nowData,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString((int)emp["级别工资档次"]-1));//增加一档级别工资
			}
			else
			{
				ht["增加一档级别工资"] = (decimal)GetParam(115,nowData,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString((int)emp["级别工资档次"]+1)) - (decimal)GetParam(115,nowData,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString(emp["级别工资档次"]));//增加一档级别工资
			}

			ht["补贴月数"]=0;
			ht["其他保留津贴"]=new decimal(0);
	
			ht["职务工资"]=(decimal)helper.GetValueEx(114,TimeController.CurrentDate(context),new string[]{ht["职务工资待遇"].ToString(),emp["是否领导职务"].ToString()},"职务工资",context);
			// A zero level or step means no level pay lookup.
			if((int)emp["级别"]==0 || (int)emp["级别工资档次"]==0)
				ht["级别工资"]=new decimal(0);
			else
				ht["级别工资"]=(decimal)helper.GetValueEx(115,TimeController.CurrentDate(context),new string[] {emp["级别"].ToString(),emp["级别工资档次"].ToString()},"级别工资",context);
			ht["警衔津贴"] = new decimal(0);

			succeed=true;
			return "";//中止标志，如果返回大于""的值则中止
		}

		/// <summary>
		/// 退休
		/// </summary>
		/// <param name="TuixiuType">退休类别</param>
		/// <param name="txdy">原待遇</param>
		public string TuiXiu(int TuixiuType,string txdy)
		{
			// Recomputes seniority, sets the payout rate and extra rates by post code and
			// retirement category, then looks up pay by post: "1" uses post and level scales, "4"
			// uses technical-worker scales and "5" uses ordinary-worker scales.
			newemp = new Employee(emp.EmpID);  //转一个新员工用于计算
			string strJob=(string)emp["岗位"];
			int gl;
			//计算工龄
            string SFZXjyztg = (string)emp["是否执行警员职务套改"];
            string JYZW = (string)emp["警员职务"];
			// Counts each assessment year from 1993 on whose result code is "6"; each such year is
			// subtracted from seniority.
			int kh_gl=0;
			ExtProperty khjg=emp.GetExtPorperty("考核结果历史记录");
			khjg.Select("khnd>=1993");
			while(khjg.Next())
			{
				if((string)khjg["考核结果"]=="6")
					kh_gl++;
			}
			int qt_gl=0;            
			ExtProperty teps=emp.GetExtPorperty("93以前中断工龄");
			teps.Select("1=1");
			DateTime ksrq,zzrq;
			int yue;
			while(teps.Next())
			{
				ksrq=(DateTime)teps["开始时间"];
				zzrq=(DateTime)teps["终止时间"];
                if (ksrq.Year > zzrq.Year)
                {
                    throw new ApplicationException("93以前中断工龄中存在结束时间早于截至时间的一条记录");
                }
				// Months of each interrupted period become years, with a half-year remainder
				// rounding up. For example, 30 months gives 30/12=2 plus (30-24)/6=1, so 3 years.
				// Only a positive month count is subtracted.
				yue=PowerTools.DateDiff("m",zzrq,ksrq);
				if(yue>0)
					qt_gl+=yue/12+(yue-(yue/12)*12)/6;
			}



			// Seniority = retirement year minus start-of-work year, plus pre-work years, minus
			// interruptions and counted assessment years, plus 1. For example, a 30-year gap, 2
			// prior years and 3 interrupted years give 30.
			emp["工龄"]=LTXdate.Year-((DateTime)emp["参加工作时间"]).Year+(int)emp["参加工作前工龄"]-qt_gl-kh_gl+1;
			ht["连续工龄"]=emp["工龄"];
			gl=(int)emp["工龄"];
			ht["职务工资待遇"]=txdy;


            // Post codes other than 1, 4 and 5 keep 100.
            ht["计发比例"] = 100;
            if (strJob == "1")
            {
                // Rate bands for post "1": 35+ → 90, 30–34 → 85, 20–29 → 80, 10–19 → 70, 9 or less
                // → 50.
                if (gl >= 35)
                    ht["计发比例"] = 90;
                if (gl >= 30 && gl < 35)
                    ht["计发比例"] = 85;
                if (gl >= 20 && gl < 30)
                    ht["计发比例"] = 80;
                if (gl < 20 && gl >= 10)
                    ht["计发比例"] = 70;
                if (gl <= 9)
                    ht["计发比例"] = 50;
            }

            if (strJob == "4")
            {
                if (gl >= 35)
                    ht["计发比例"] = 90;
                if (gl >= 30 && gl < 35)
                    ht["计发比例"] = 85;
                if (gl >= 20 && gl < 30)
                    ht["计发比例"] = 80;
                if (gl >= 10 && gl < 20)
                    ht["计发比例"] = 70;
                // Posts "4" and "5" have the same bands, except that under 10 years is rejected
                // with a message.
                if (gl <= 9)
                    return "该员工的工龄是" + gl.ToString() + ",小于10年,不合法!";
            }

            if (strJob == "5")
            {
                if (gl >= 35)
                    ht["计发比例"] =  90;
                if (gl >= 30 && gl < 35)
                    ht["计发比例"] = 85;
                if (gl >= 20 && gl < 30)
                    ht["计发比例"] = 80;
                if (gl >= 10 && gl < 20)
                    ht["计发比例"] = 70;
                if (gl <= 9)
                    return "该员工的工龄是" + gl.ToString() + ",小于10年,不合法!";
            }
            // Categories 1–3 add 15, 10 or 5 points. Category 1 is capped so the total stays at
            // 100: a rate of 90 gives 90+15-100=5, so the extra becomes 10. Category 4 tops the
            // total up to exactly 100 but requires 30 years; the message is returned after the
            // rate has been stored. Other categories keep the seeded 0.
            switch (TuixiuType)//根据退休类别确定加发比例
			{
				case 1:
					ht["特殊岗位加发比例"]=15;
					int ll=0;
					ll=(int)ht["特殊岗位加发比例"]+(int)ht["计发比例"]-100;
                    if(ll>0)
						ht["特殊岗位加发比例"]=15-ll;
					break;
				case 2:
					ht["特殊岗位加发比例"]=10;
					break;
				case 3:
					ht["特殊岗位加发比例"]=5;
					break;
				case 4:
					ht["特殊岗位加发比例"]=100-(int)ht["计发比例"];
                    if (gl<30)
                        return "四类人员工龄必须在30年或以上。";
                    break;
			}

			// Below 100 total, a provincial supplement rate grows with seniority and is trimmed to
			// the remaining room. For example, rate 85, extra 10 and 32 years give 32-25=7, then
			// 85+10+7-100=2 over, so the supplement becomes 5.
			if((int)ht["特殊岗位加发比例"]+(int)ht["计发比例"]<100)
			{
				if(gl>=15 && gl<20)
					ht["省退休补助费比例"]=gl-15;
				if(gl>=20 && gl<30)
					ht["省退休补助费比例"]=gl-20;
				if(gl>=30 && gl<35)
					ht["省退休补助费比例"]=gl-25;
				if(gl>=35)
					ht["省退休补助费比例"]=5;
				int ll=0;
				ll=(int)ht["特殊岗位加发比例"]+(int)ht["计发比例"]+(int)ht["省退休补助费比例"]-100;
				if(ll>0)
					ht["省退休补助费比例"]=(int)ht["省退休补助费比例"]-ll;
			}
            //基本工资
            if (strJob == "1")
			{
                // Police officers moved onto the officer scale take post pay from parameter 203 by
                // officer rank; others use parameter 114 by grade and leader flag.
                if (SFZXjyztg == "1")
                {
                    ht["职务工资"] = (decimal)helper.GetValueEx(203, GongZiBiaoZhunZXSJ, new string[] { JYZW }, "警员职务工资", context);
                }
                else
                {
                    ht["职务工资"] = (decimal)helper.GetValueEx(114, GongZiBiaoZhunZXSJ, new string[] { ht["职务工资待遇"].ToString(),emp["是否领导职务"].ToString()},"职务工资",context);
                }
				if((int)emp["级别"]==0 || (int)emp["级别工资档次"]==0)
					ht["级别工资"]=new decimal(0);
				else
					ht["级别工资"]=(decimal)helper.GetValueEx(115,GongZiBiaoZhunZXSJ,new string[] {emp["级别"].ToString(),((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]).ToString()},"级别工资",context);
				ht["基本工资"]=(decimal)ht["职务工资"]+(decimal)ht["级别工资"];
				// Provisional value; Calculate overwrites it with a formula that adds the one-step
				// raise, the extra rate and the regional allowance.
				ht["基本离退休费"]=(decimal)ht["基本工资"]*(int)ht["计发比例"]/100;
				ht["原职务岗位性补贴"]=(decimal)GetParam(100,GongZiBiaoZhunZXSJ,"金额",context,ht["职务工资待遇"].ToString());//原职务岗位性补贴
				ht["交通费"]=(decimal)GetParam(103,GongZiBiaoZhunZXSJ,"金额",context,ht["职务工资待遇"].ToString());//交通费


                // Rebinds emp with an Update environment before reading the rank history. The rank
                // allowance comes from the last history record, and stays 0 when there is none.
                emp.SetEnv(this, new Update(context, new EtypeCollection()), new TimeScope(context));
                ExtProperty JingXianLS =emp.GetExtPorperty("警衔历史记录");
                if (JingXianLS.Select("1=1") > 0 && JingXianLS.Last())
                {
                    ht["警衔津贴"] = (decimal)GetParam(113, GongZiBiaoZhunZXSJ, "金额", context, JingXianLS["警衔代码"].ToString());
                }



                if(IsMaxDC((int)emp["级别"],(int)emp["级别工资档次"]))
					ht["增加一档级别工资"] = (decimal)GetParam(115,GongZiBiaoZhunZXSJ,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString((int)emp["级别工资档次"]))-(decimal)GetParam(115,GongZiBiaoZhunZXSJ,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString((int)emp["级别工资档次"] - 1));//增加一档级别工资
				else
					ht["增加一档级别工资"] = (decimal)GetParam(115,GongZiBiaoZhunZXSJ,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString((int)emp["级别工资档次"]+1))-(decimal)GetParam(115,GongZiBiaoZhunZXSJ,"级别工资",context,Convert.ToString(emp["级别"]),Convert.ToString(emp["级别工资档次"]));//增加一档级别工资
			}
			//技术工人按技术等级发放  
			if(strJob == "4")
			{
				// Technical workers store post pay under 级别工资 and grade pay under 职务工资. Their
				// one-step raise is the next combined step minus the current one.
				ht["级别工资"]=(decimal)helper.GetValueEx(117,GongZiBiaoZhunZXSJ,new string[] {ht["职务工资待遇"].ToString(),((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]).ToString()},"技术工人岗位工资",context);
				ht["职务工资"]=(decimal)helper.GetValueEx(118,GongZiBiaoZhunZXSJ,new string[] {ht["职务工资待遇"].ToString()},"技术等级工资",context);
				ht["基本工资"]=(decimal)ht["级别工资"]+(decimal)ht["职务工资"];
				ht["基本离退休费"]=(decimal)ht["基本工资"]*(int)ht["计发比例"]/100;
				ht["原职务岗位性补贴"]=(decimal)GetParam(101,GongZiBiaoZhunZXSJ,"金额",context,ht["职务工资待遇"].ToString());   		//原职务岗位性补贴
				ht["增加一档级别工资"] = (decimal)helper.GetValueEx(117,GongZiBiaoZhunZXSJ,new string[] {ht["职务工资待遇"].ToString(),((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]+1).ToString()},"技术工人岗位工资",context)-(decimal)ht["级别工资"];
			}

			if(strJob == "5")
			{
				ht["职务工资"]=(decimal)helper.GetValueEx(119,GongZiBiaoZhunZXSJ,new string[] {((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]).ToString()},"普通工人岗位工资",context);
				ht["基本工资"]= (decimal)ht["职务工资"];
				ht["基本离退休费"]=(decimal)ht["基本工资"]*(int)ht["计发比例"]/100;
				// A non-empty grade uses parameter 102 with the fixed key "01"; an empty grade
				// gives 0.
				if(ht["职务工资待遇"].ToString()!="")
					ht["原职务岗位性补贴"]=(decimal)GetParam(102,GongZiBiaoZhunZXSJ,"金额",context,"01");		//原职务岗位性补贴
				else
					ht["原职务岗位性补贴"]=new decimal(0);
				ht["增加一档级别工资"] = (decimal)helper.GetValueEx(119,GongZiBiaoZhunZXSJ,new string[] {((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]+1).ToString()},"普通工人岗位工资",context)-(decimal)ht["职务工资"];
			}

			// Sets the target type to 3 on newemp before EmpUpdate writes it.
			newemp.Etype = new EtypeData(3);
			succeed=true;
			return "";//中止标志，如果返回大于""的值则中止


		}
		/// <summary>
		/// 退职
		/// </summary>
		public string TuiZhi(string tzdy)
		{
			// Resignation: post "1" is refused, and seniority is taken from the stored value
			// rather than recomputed. Posts "4" and "5" get 70 for 20+ years, 60 for 10–19 and 50
			// for 9 or less.
			string strJob=(string)emp["岗位"];
			if (strJob == "1")
				return "公务员不允许退职";
			newemp = new Employee(emp.EmpID);
			int gl=(int)emp["工龄"];
			ht["计发比例"]=100;
			if(strJob=="4" || strJob=="5")
			{
				if(gl>=20)
					ht["计发比例"]=70;
				if(gl>=10 && gl<=19)
					ht["计发比例"]=60;
				if(gl<=9)
					ht["计发比例"]=50;
			}
			ht["职务工资待遇"]=tzdy;
			//计算基本工资
			if(strJob=="4")
			{
				ht["级别工资"]=(decimal)helper.GetValueEx(117,TimeController.CurrentDate(context),new string[] {ht["职务工资待遇"].ToString(),((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]).ToString()},"技术工人岗位工资",context);
				ht["职务工资"]=(decimal)helper.GetValueEx(118,TimeController.CurrentDate(context),new string[] {ht["职务工资待遇"].ToString()},"技术等级工资",context);
				ht["基本工资"]=(decimal)ht["职务工资"]+(decimal)ht["级别工资"];
				ht["基本离退休费"]=(decimal)ht["基本工资"]*(int)ht["计发比例"]/100;
				ht["原职务岗位性补贴"]=(decimal)GetParam(101,TimeController.CurrentDate(context),"金额",context,ht["职务工资待遇"].ToString());		//原职务岗位性补贴
			}

			if(strJob=="5")
			{
				ht["级别工资"]=(decimal)helper.GetValueEx(119,TimeController.CurrentDate(context),new string[] {((int)emp["级别工资档次"]+(int)emp["浮动工资档次"]).ToString()},"普通工人岗位工资",context);
				// 职务工资 is not looked up in this branch, so it is whatever ht already holds:
				// decimal 0 from the constructor unless set through SetItem.
				ht["基本工资"]=(decimal)ht["职务工资"]+(decimal)ht["级别工资"];
				ht["基本离退休费"]=(decimal)ht["基本工资"]*(int)ht["计发比例"]/100;
				if(ht["职务工资待遇"].ToString()!="")
					ht["原职务岗位性补贴"]=(decimal)GetParam(102,TimeController.CurrentDate(context),"金额",context,ht["职务工资待遇"].ToString());		//原职务岗位性补贴
				else
					ht["原职务岗位性补贴"]=new decimal(0);
			}

			succeed=true;
			return "";//中止标志
		}


		/// <summary>
		/// 人员更新
		/// 完成员工人员类型的转化，插入一个新人员
		/// </summary>
		public void EmpUpdate()
		{
			// Nothing is written unless a conversion method succeeded.
			if(!succeed)
				return;
			// One Update spans the old record's change and the new record's insert; BeginUpdate
			// and EndUpdate bracket both.
			Update upd=new Update(context,new EtypeSelection("*3").AllEtypes);
			upd.BeginUpdate();

			// Moves every row of the old employee (matched by emp_id) to type 3 and the retiree
			// department.
			UpdateCommand delemp=new UpdateCommand(this,CallerDescription,new TimeScope(context), upd);
			delemp.Where = new Expression("emp_id = "+emp.EmpID);

			delemp.Set(DataField.EtypeID, 3);
			delemp.Set(DataField.SecID, TXSecid);
			delemp.Execute();


			newemp.SetEnv(this,upd,new TimeScope(context));
			newemp.BeginUpdate();
			newemp.Etype=new EtypeData(3);

			newemp["人员类型ID"]=3;
			newemp["部门ID"]=ht["部门ID"];
			newemp["人员编号"]=emp["人员编号"];
			newemp["姓名"]=emp["姓名"];
			newemp["身份证号码"]=emp["身份证号码"];
			newemp["出生日期"]=emp["出生日期"];
			newemp["参加工作时间"]=emp["参加工作时间"];
			newemp["离退休前岗位"]=emp["岗位"];
			newemp["连续工龄"]=ht["连续工龄"];
			newemp["离退休时职级"]=emp["职务工资待遇"];
			newemp["离退休前级别"]=emp["级别"];
			newemp["离退休前档次"]=emp["级别工资档次"];
            newemp["是否执行警员职务套改"] = emp["是否执行警员职务套改"];
            newemp["警员职务"] = emp["警员职务"];
            //学历
			ExtProperty xl=emp.GetExtPorperty("学历历史记录");
            
			// Takes education from the last record of the education history, if any.
			if(xl.Select("1=1")!=0)
			{
				xl.Last();
				newemp["学历"]=(string)xl["学历"];
			}

			newemp["工资保障额"]=ht["工改保留部分"];
            EnumDataAccess.GetEnumByID(16, context);//换算表
			newemp["享受离退休待遇的职级"]=ht["职务工资待遇"];
			Salary.Common.Enum.Enum ens=EnumDataAccess.GetEnumByID(47,context);
			string rstr=ens.GetByName(rtype);
			newemp["离退休类别"]=rstr;
			newemp["批准离退时间"]=LTXdate;
			
			newemp["基础工资"]=ht["基础工资"];
			newemp["职务工资"]=ht["职务工资"];
			// Stored level pay combines the base level pay, the supplement and the one-step raise.
			newemp["级别工资"]=(decimal)ht["级别工资"]+(decimal)ht["级别工资附加额"]+(decimal)ht["增加一档级别工资"];

            if ((string)emp["岗位"] == "1")
            {
                newemp["警衔津贴"] = ht["警衔津贴"];
            }
				
			newemp["工龄工资"]=emp["工龄"];
			newemp["活工资"]=ht["活工资"];
			// The stored rate includes the category extra.
			newemp["计发比例"]=(int)ht["计发比例"] + (int)ht["特殊岗位加发比例"];

            newemp["基本离退休费"] = (decimal)ht["基本离退休费"];
            // The regional allowance is kept only for retirement dates before the fixed cutoff;
            // later ones store 0.
            newemp["地区差"] = (LTXdate < DateTime.Parse("2018-01-01")) ? emp["地区差"] : decimal.Parse("0");


			//计算按比例计发离退休费
			newemp["按比例计发离退休费"]=(decimal)newemp["基本离退休费"]-(decimal)newemp["地区差"];

			//历次增加离退休费
			ExtProperty ljld = newemp.GetExtPorperty("历次增加离退休费");
			// Adds one increase record with code "11" carrying the regional allowance from ht,
			// regardless of the cutoff above.
			ListDictionary ld = new ListDictionary();
			ld["增加离退休费代码"] = "11";
			ld["增加离退休费"] =(decimal)ht["地区差"];
			ljld.AcceptSingleListDictionary(ld, context);
			ljld.SaveDirect(context);



			//实际职务
			ExtProperty sjzw=null;
			// IsFSExt returns false when the retiree post history property can be fetched, so this
			// block runs only when that fetch succeeds.
			if(!IsFSExt())
			{
				sjzw=newemp.GetExtPorperty("佛山离退休实际职务");
				ListDictionary ld1 =new ListDictionary();
				// For post "1", the branch-specific post history is copied. If it is empty, the
				// general post history is copied instead, mapping its 职务待遇 and 是否领导职务 columns.
				// Each row is saved as soon as it is filled.
				switch (emp["岗位"].ToString()) {
					case "1":
						ExtProperty FSzw=emp.GetExtPorperty("佛山机关在职实际职务");
						if(FSzw.Select("1=1")!=0)
						{
							FSzw.First();
							do {
								ld1["实际职务"]= FSzw["实际职务"];
								ld1["是否领导"]= FSzw["是否领导"];
								ld1["职务名称"]= FSzw["职务名称"];
                                //任职时间
                                if (context.db.DBString(FSzw["任职时间"]) == "'1900-01-01 00:00:00'")
                                    ld1["任职时间"] = null;
                                else 
                                    ld1["任职时间"]=FSzw["任职时间"];
                                //终止时间
                                if (context.db.DBString(FSzw["终止时间"]) == "'1900-01-01 00:00:00'")
                                    ld1["终止时间"] = null;
                                else
								    ld1["终止时间"]=FSzw["终止时间"];
								ld1["变动原因"]= FSzw["变动原因"];
								
								sjzw.AcceptSingleListDictionary(ld1, context);
								sjzw.SaveDirect(context);
							} 
							while(FSzw.Next());
						}
						else
						{
							ExtProperty zwjly=emp.GetExtPorperty("职务历史记录");
							if(zwjly.Select("1=1")!=0)
							{
								zwjly.First();
								do
								{
									ld1["实际职务"]= zwjly["职务待遇"];
									ld1["是否领导"]= zwjly["是否领导职务"];
									ld1["职务名称"]= zwjly["职务名称"];
									//任职时间
                                    if (context.db.DBString(zwjly["任职时间"]) == "'1900-01-01 00:00:00'")
                                        ld1["任职时间"] = null;
                                    else
									    ld1["任职时间"]=zwjly["任职时间"];
                                    if (context.db.DBString(zwjly["终止时间"]) == "'1900-01-01 00:00:00'")
                                        ld1["终止时间"] = null;
                                    else
									    ld1["终止时间"]=zwjly["终止时间"];
									ld1["变动原因"]= zwjly["变动原因"];
									
									sjzw.AcceptSingleListDictionary(ld1, context);
									sjzw.SaveDirect(context);
								}
								while(zwjly.Next());
							}
						}
						break;
					// Workers (posts "4" and "5") follow the same pattern: the branch worker post
					// history first, then the technical grade history as fallback.
					case "4":
					case "5":
						ExtProperty Jgzw=emp.GetExtPorperty("佛山机关工人实际职务");
						if(Jgzw.Select("1=1")!=0)
						{
							Jgzw.First();
							do {
								ld1["实际职务"]= Jgzw["实际职务"];
                                ld1["是否领导"] = Jgzw["是否领导"];
								ld1["职务名称"]= Jgzw["职务名称"];
								//任职时间
                                if (context.db.DBString(Jgzw["任职时间"]) == "'1900-01-01 00:00:00'")
                                    ld1["任职时间"] = null;
                                else
								    ld1["任职时间"]=Jgzw["任职时间"];
                                if (context.db.DBString(Jgzw["终止时间"]) == "'1900-01-01 00:00:00'")
                                    ld1["终止时间"] = null;
                                else
								    ld1["终止时间"]=Jgzw["终止时间"];
								ld1["变动原因"]= Jgzw["变动原因"];
								
								sjzw.AcceptSingleListDictionary(ld1, context);
								sjzw.SaveDirect(context);
							} 
							while(Jgzw.Next());
						}
						else
						{
							ExtProperty jsjczw=emp.GetExtPorperty("行政技术工人技术等级历史记录");
							if(jsjczw.Select("1=1")!=0)
							{
								jsjczw.First();
								do
								{
									ld1["实际职务"]= jsjczw["职务待遇"];
									ld1["是否领导"]= jsjczw["是否领导职务"];
									ld1["职务名称"]= jsjczw["职务名称"];
									//任职时间
                                    if (context.db.DBString(jsjczw["任职时间"]) == "'1900-01-01 00:00:00'")
                                        ld1["任职时间"] = null;
                                    else
									    ld1["任职时间"]=jsjczw["任职时间"];
                                    if (context.db.DBString(jsjczw["终止时间"]) == "'1900-01-01 00:00:00'")
                                        ld1["终止时间"] = null;
                                    else
									    ld1["终止时间"]=jsjczw["终止时间"];
									ld1["变动原因"]= jsjczw["变动原因"];
									
									sjzw.AcceptSingleListDictionary(ld1, context);
									sjzw.SaveDirect(context);
								} 
								while(jsjczw.Next());
							}
						}
						break;
					default:
						break;

				}
				
			}
			newemp["物价生活补贴"]=(decimal)ht["生活物价性补贴"];
			newemp["职务岗位津贴"]=(decimal)ht["原职务岗位性补贴"];
			newemp["交通费"]=(decimal)ht["交通费"];
			newemp["护理费"]=(decimal)ht["护理费"];
			newemp["其他工资"]=(decimal)ht["其它费"];
            // Months of living subsidy come from parameter 104 keyed by the start-of-work date
            // formatted as yyyyMMdd.
            newemp["生活补贴月数"] = GetParam(104,GongZiBiaoZhunZXSJ, "月数", context,((DateTime)emp["参加工作时间"]).ToString("yyyyMMdd"));

			// The pay standard effective date is set to the day after the start-of-work date.
			newemp["工资标准执行时间"]=PowerTools.DateAdd("d",1,(DateTime)emp["参加工作时间"]);
			newemp["省退休生活补贴"]=ht["省退休补助费"];
			newemp["教护龄津贴"]=ht["教护龄津贴"];


			newemp.EndUpdate();

			upd.EndUpdate();
		}

		/// <summary>
		/// Pension totals. Basic pension = (basic pay + one-step raise) × (rate + extra) / 100 +
		/// regional allowance; e.g. (3000+100)×95/100 = 2945, plus the allowance. The provincial
		/// supplement uses the same base times its own rate, e.g. 3100×5/100 = 155.
		/// </summary>
		public void Calculate()
		{
			ht["基本离退休费"]=((decimal)ht["基本工资"]+(decimal)ht["增加一档级别工资"])*((int)ht["计发比例"]+(int)ht["特殊岗位加发比例"])/100+(decimal)ht["地区差"];
			ht["省退休补助费"]=((decimal)ht["基本工资"]+(decimal)ht["增加一档级别工资"])*(int)ht["省退休补助费比例"]/100;//省退休补助费

            decimal decHBQZJJWB;
            // The rank allowance is scaled by the combined rate while that rate is at most 100,
            // and is paid in full above 100. It is added only for post "1".
            if ((int)ht["计发比例"] + (int)ht["特殊岗位加发比例"] + (int)ht["省退休补助费比例"] <= 100)
            {
                decHBQZJJWB = (decimal)ht["警衔津贴"] * ((int)ht["计发比例"] + (int)ht["特殊岗位加发比例"] + (int)ht["省退休补助费比例"]) / 100;
            }
            else
            {
                decHBQZJJWB = (decimal)ht["警衔津贴"];
            }


            if ((string)emp["岗位"]=="1")
                ht["基本离退休费"] = (decimal)ht["基本离退休费"] + decHBQZJJWB;

		}
		/// <summary>
		/// 用于获得相关参数
		/// </summary>
		/// <param name="param_id">参数的代码</param>
		/// <param name="date">用于获取参数的日期</param>
		/// <param name="val_name">参数的名字</param>
		/// <param name="context"></param>
		/// <param name="keys">取参数的关键字</param>
		/// <returns></returns>
		private object GetParam(int param_id,DateTime date,string val_name,Context context,params string[] keys)
		{
			// Forwards to the parameter helper with the key list as given; the keys must match the
			// parameter's key order.
			return helper.GetValueEx(param_id, date, keys, val_name, context);
		}

		/// <summary>
		/// 级别的最大档
		/// </summary>
		/// <param name="jb"></param>
		/// <returns></returns>
		private int MaxDC(int jb)
		{
			// Returns the top step for a level, mirroring IsMaxDC for the listed levels. Levels
			// not listed, including 13 to 16, give 0.
			int retu=0;

			switch(jb)
			{
				case 1:
					retu=6;
					break;
				case 2:
					retu=7;
					break;
				case 3:
					retu=8;
					break;
				case 4:
					retu=9;
					break;
				case 5:
					retu=10;
					break;
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					retu=11;
					break;
				case 11:
					retu=12;
					break;
				case 12:
					retu=13;
					break;
				case 17:
				case 18:
					retu=13;
					break;
				case 19:
					retu=12;
					break;
				case 20:
					retu=11;
					break;
				case 21:
					retu=10;
					break;
				case 22:
					retu=9;
					break;
				case 23:
				case 24:
					retu=8;
					break;
				case 25:
					retu=7;
					break;
				case 26:
				case 27:
					retu=6;
					break;
			}

			return retu;
		}



		/// <summary>
		/// 判断新人员取离退休实际职务扩展属性时是否出错
		/// </summary>
		private bool IsFSExt()
		{
			// Returns true only when fetching the property throws; any exception is swallowed.
			bool result=false;
			try
			{
				newemp.GetExtPorperty("佛山离退休实际职务");
			}
			catch
			{
				result=true;
			}


			return result;
		}



		#region 实现ICommandCaller接口
		/// <summary>
		/// Passed as the caller description to the UpdateCommand in EmpUpdate.
		/// </summary>
		public string CallerDescription
		{
			get
			{
				return "行政在职转离退休";
			}
		}

		public Salary.DataAccess.ICommandCallerStyle CallerStyle
		{
			get
			{
				return ICommandCallerStyle.None;
			}

		}

		public System.Xml.XmlElement ExeInfoContainer
		{
			get
			{
				return null;
			}
		}

		#endregion
	}
	#endregion
}
