/*
 * Converts an in-service employee into a retiree record of type 3, working out the pension items
 * along the way. The constructor copies identity fields from the employee and seeds a Hashtable of
 * pay items with zero. LiXiu or TuiXiu then fill that table from rule-parameter lookups made
 * through GetParam. Calculate can optionally scale the table by the payment ratio. EmpUpdate moves
 * the existing row to type 3 and writes the table into a new row. EmpUpdate only acts after LiXiu
 * or TuiXiu has succeeded, because those methods create newemp and set succeed.
 */
using System;
using Salary.DataAccess;
using System.Xml;
using Salary.Common.Time;
using Fetch.Common;
using Salary.Rule.Parameter;
using Salary.Common.Manulib;
using Salary.Common.Manulib.Interface;
using Salary.Common.Manulib.Framework;
using Salary.Common.Text;
using Salary.Common.CorpPerson;
using Salary.Common.Field;
using Salary.Common.OpLog;
using Salary.Common.OpLog.Impl;
using Salary.Common.Expression;
using Salary.Common.OpLog.Impl.CompareImpl;
using Salary.Common.Etype;
using System.Collections;
using Fetch.DatabaseAccess;
using Fetch.DatabaseAccess.Impl;
using Salary.Common.Context;
using Salary.Common.Enum;
namespace Special.Lanlefen
{
	/// <summary>
	/// Etype1To3 的摘要说明。
	/// </summary>
	[Serializable()] 
	public class Etype1To3:ICommandCaller
	{
		private Salary.DataAccess.Employee emp;
		private string rtype;
		private DateTime LTXdate;
		/// <summary>
		/// Pay items keyed by their Chinese names; the constructor creates every key and later
		/// steps overwrite them, and GetItem gives null for a key never stored.
		/// </summary>
		private Hashtable ht;
		private Salary.DataAccess.Employee newemp;
		/// <summary>
		/// Static, so every instance puts the retiree in the same department ID, both on the moved
		/// row and on the new one.
		/// </summary>
		private static int TXSecid=999;
		[NonSerialized]
		private ParameterHelper helper=new ParameterHelper();
		private Context context;
		/// <summary>
		/// Becomes true only at the successful end of LiXiu or TuiXiu; EmpUpdate returns at once
		/// while it is false.
		/// </summary>
		private bool succeed=false ;
		public string RetireType
		{
			get { return rtype;}
		}
		public object GetItem(string name)
		{
			return ht[name];
		}
		public void SetItem(string name,object o)
		{
			ht[name]=o;
		}

		/// <summary>
		/// SetEnv binds the employee to the context before any field is read; each key is added
		/// once (Add would throw on a repeat), and money items start as boxed decimal zero so the
		/// decimal unboxing in later sums works even when a branch never sets them.
		/// </summary>
		public Etype1To3(Salary.DataAccess.Employee e,string RetireType,DateTime LTXdate,Context context)
		{
			e.SetEnv(context,new Salary.Common.Time.TimeScope(context));
			emp=e;
			this.rtype=RetireType;
			this.context=context;

			this.ht=new Hashtable();
			this.LTXdate=LTXdate;

			ht.Add("人员编号",emp["人员编号"]);
			ht.Add("姓名",emp["姓名"]);
			ht.Add("出生年月日",emp["出生年月日"]);
			ht.Add("参加工作时间",emp["参加工作时间"]);
			ht.Add("连续工龄",emp["工龄"]); 
			ht.Add("离退休时职级",emp["职务工资待遇"]);
			ht.Add("批准离退时间",LTXdate);
			ht.Add("基本工资",(decimal)0);
			ht.Add("基本离退休费",(decimal)0);
			ht.Add("基础工资",(decimal)0);
			ht.Add("职务工资",(decimal)0);
			ht.Add("级别工资",(decimal)0);
			ht.Add("级别工资附加额",(decimal)0);
			ht.Add("工龄工资",(decimal)0);
			ht.Add("地区差",(decimal)0);
			ht.Add("警衔津贴",(decimal)0);
			ht.Add("生活物价性补贴",(decimal)0);
			ht.Add("原职务岗位性补贴",(decimal)0);
			ht.Add("交通费",(decimal)0);
			ht.Add("护理费",(decimal)0);
			ht.Add("其它费",(decimal)0);
			ht.Add("计发比例",(decimal)0);
			ht.Add("固定工资",(decimal)0);
			ht.Add("定级工资",(decimal)0);
			ht.Add("活工资",(decimal)0);
		}

		/// <summary>
		/// 离休处理，需要计算
		/// </summary>
		/// <returns></returns>
		public string LiXiu()
		{
			//以emp为参照，新生成一行，包括所有易变属性和静态属性
			string st=(string)emp["身份"];
			// Failures are reported as returned text, not exceptions; an empty string means
			// success.
			if(st!="1")
				return "离休人员必须是公务员";
			if(((DateTime)emp["参加工作时间"])>=new DateTime(1949,10,1))
				return "离休人员应在1949年10月1日前参加工作";
			newemp=new Salary.DataAccess.Employee(emp.EmpID);

			int wgl=(int)emp["工龄"];
			// The ratio is fixed at 100 for this path and stored as an int, which Calculate
			// unboxes as int.
			ht["计发比例"]=100;

			if(st=="1")
			{
				ht["基础工资"]=(decimal)GetParam(99,Salary.Common.Time.TimeController.CurrentDate(context),"基础工资额",context,LTXdate.ToString("yyyyMMdd"));
				ht["职务工资"]=(decimal)GetParam(1,Salary.Common.Time.TimeController.CurrentDate(context),"职务工资",context,(string)emp["职务工资待遇"],emp["职务工资档次"].ToString());
				ht["级别工资"]=(decimal)GetParam(2,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资",context,emp["级别"].ToString(),emp["倒级差"].ToString());
				// At the top level for the grade, the step is this level's standard minus the next
				// level's; otherwise it is the level above minus this one. Example: step 50,
				// retirement year 2000, start year 1995 gives 50*(2000-1995+1)/5 = 60.
				if((int)emp["级别"]==(int)GetParam(90,Salary.Common.Time.TimeController.CurrentDate(context),"最高级别",context,(string)emp["职务工资待遇"]))
				{
					ht["级别工资附加额"]=(
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]).ToString())-
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]+1).ToString())
						)*(LTXdate.Year-(int)emp["级别工资称职有效起始年份"]+1)/5;
				}
				else
				{
					ht["级别工资附加额"]=(
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]-1).ToString())-
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]).ToString())
						)*(LTXdate.Year-(int)emp["级别工资称职有效起始年份"]+1)/5;
				}
				ht["工龄工资"]=decimal.Parse(wgl.ToString());
				ht["地区差"]=(decimal)emp["地区差"];
				ht["基本工资"]=(decimal)ht["基础工资"]+(decimal)ht["职务工资"]+(decimal)ht["级别工资"]+(decimal)ht["工龄工资"];
				ht["基本离退休费"]=(decimal)ht["基础工资"]+(decimal)ht["职务工资"]+(decimal)ht["级别工资"]+(decimal)ht["级别工资附加额"]+(decimal)ht["地区差"]+(decimal)ht["工龄工资"];				/////规定地区差+90%的工资=离休费，但离退休费应该=基本工资+福利性工资
				ht["工龄工资"]=(decimal)wgl;
				ht["地区工资"]=(decimal)emp["地区差"];
				ht["基本工资"]=(decimal)ht["基础工资"]+(decimal)ht["职务工资"]+(decimal)ht["级别工资"]+(decimal)ht["地区工资"];
				ht["基本离退休费"]=(decimal)ht["基础工资"]+(decimal)ht["职务工资"]+(decimal)ht["级别工资"]+(decimal)ht["级别工资附加额"]+(decimal)ht["地区工资"]+(decimal)ht["工龄工资"];

				ht["原职务岗位性补贴"]=(decimal)GetParam(100,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)emp["职务工资待遇"]);
				ht["交通费"]=(decimal)GetParam(103,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)emp["职务工资待遇"]);
				Salary.DataAccess.ExtProperty ext=emp.GetExtPorperty("警衔历史记录");


				// The police-rank allowance is set only when the history has rows and moving to
				// the last one succeeds; that last rank code selects the amount.
				if(ext.Select("1=1")>0&&ext.Last())
				{
					ht["警衔津贴"]=(decimal)GetParam(113,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)ext["警衔代码"]);	
				}
			}
			succeed=true;
			return "";
		}

		/// <summary>
		/// 退休计算
		/// </summary>
		/// <param name="TuixiuType">退休类型 0为正常退休，1为特殊工种提前退休（15%），2为因病提前退休（10%），3为因公致残退休（5%）</param>
		/// <returns></returns>
		public string TuiXiu(int TuixiuType)
		{
			newemp=new Salary.DataAccess.Employee(emp.EmpID);

			string st=(string)emp["身份"];

			int wgl=(int)emp["工龄"];

			//首先计算计发比例
			int n=0;
			// Ratio by service years: for 17 years it is 70+(17-15)=72; for 30 years 85; for 45
			// years 100, capped at 95. Under 10 years it is 40 for 身份 "1" and 50 otherwise.
			if(wgl<10)
				if(st=="1")	//军队和行政
					n=40;
				else	//事业
					n=50;
			if(wgl>=10&&wgl<=14)
				if(st=="1")	//军队和行政
					n=60;
				else	//事业
					n=70;
			if(wgl>=15&&wgl<=19)n=70+(wgl-15);
			if(wgl>=20)
			{
				n=75+(wgl-20);
				n=n>95?95:n;
			}
			// Type 0 or any unlisted value leaves the ratio unchanged.
			switch(TuixiuType)
			{
				case 1:n=n+15;break;
				case 2:n=n+10;break;
				case 3:n=n+5;break;
			}
	
			// Example: 30 years with type 1 gives 85+15=100, and 45 years with type 1 gives
			// 95+15=110, stored as 100.
			ht["计发比例"]=n>100?100:n;

			if(st=="1")
			{
				ht["基础工资"]=(decimal)GetParam(99,Salary.Common.Time.TimeController.CurrentDate(context),"基础工资额",context,LTXdate.ToString("yyyyMMdd"));
				ht["职务工资"]=(decimal)GetParam(1,Salary.Common.Time.TimeController.CurrentDate(context),"职务工资",context,(string)emp["职务工资待遇"],emp["职务工资档次"].ToString());
				ht["级别工资"]=(decimal)GetParam(2,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资",context,emp["级别"].ToString(),emp["倒级差"].ToString());//级差倒置
				// Unlike the returned messages, this case throws, so callers get an exception and
				// succeed stays false.
				if((int)emp["级别工资称职有效起始年份"]<1993)
					throw new Exception("级别工资称职有效起始年份 小于 1993!");
				if((int)emp["级别"]==(int)GetParam(90,Salary.Common.Time.TimeController.CurrentDate(context),"最高级别",context,(string)emp["职务工资待遇"]))
				{
					ht["级别工资附加额"]=(
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]).ToString())-
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]+1).ToString())
						)*(LTXdate.Year-(int)emp["级别工资称职有效起始年份"]+1)/5;
				}
				else
				{
					ht["级别工资附加额"]=(
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]-1).ToString())-
						(decimal)GetParam(45,Salary.Common.Time.TimeController.CurrentDate(context),"级别工资标准",context,((int)emp["级别"]).ToString())
						)*(LTXdate.Year-(int)emp["级别工资称职有效起始年份"]+1)/5;
				}
				ht["工龄工资"]=decimal.Parse(wgl.ToString());
				ht["地区差"]=(decimal)emp["地区差"];
				ht["基本工资"]=(decimal)ht["基础工资"]+(decimal)ht["职务工资"]+(decimal)ht["级别工资"]+(decimal)ht["工龄工资"];
				ht["基本离退休费"]=(decimal)ht["基础工资"]+(decimal)ht["职务工资"]+(decimal)ht["级别工资"]+(decimal)ht["级别工资附加额"]+(decimal)ht["地区差"]+(decimal)ht["工龄工资"];				/////规定地区差+90%的工资=离休费，但离退休费应该=基本工资+福利性工资

				ht["原职务岗位性补贴"]=(decimal)GetParam(100,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)emp["职务工资待遇"]);
				ht["交通费"]=(decimal)GetParam(103,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)emp["职务工资待遇"]);

				Salary.DataAccess.ExtProperty ext=emp.GetExtPorperty("警衔历史记录");


				if(ext.Select("1=1")>0&&ext.Last())
				{
					ht["警衔津贴"]=(decimal)GetParam(113,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)ext["警衔代码"]);	
				}
			}

			// For 身份 "4" the fixed wage is the grade wage plus the post wage, both looked up
			// directly by 职务工资待遇.
			if(st=="4")
			{
				//4类离退休直接查职务工资表，不需查询工资规则来计算（性质同生活性补贴）
				ht["定级工资"]=(decimal)GetParam(9,Salary.Common.Time.TimeController.CurrentDate(context),"技术等级工资",context,(string)emp["职务工资待遇"]);
				ht["职务工资"]=(decimal)GetParam(10,Salary.Common.Time.TimeController.CurrentDate(context),"职务工资",context,(string)emp["职务工资待遇"],emp["职务工资档次"].ToString());

				ht["地区差"]=(decimal)emp["地区差"];
				
				ht["固定工资"]=(decimal)ht["定级工资"]+(decimal)ht["职务工资"];

				// Recovers the live wage from its share r of the total: live = r*F/(100-r). With
				// r=30 and F=400, 12000/70 truncates to 171, stored as int, which is why the next
				// sums unbox it as int.
				ht["活工资"]=(int)((int)emp["活工资比例"]*(decimal)ht["固定工资"])/(100-(int)emp["活工资比例"]) ;
				//因为活工资比例=活工资/（活工资+固定工资），而人事转计算的活工资又是基于活工资比例的（连环问题）

				ht["基本工资"]=(decimal)ht["固定工资"]+(int)ht["活工资"];

				ht["基本离退休费"]=(decimal)ht["固定工资"]+(int)ht["活工资"]+(decimal)ht["地区差"];/////规定地区差+90%的工资=离休费，但离退休费应该=基本工资+福利性工资

				ht["原职务岗位性补贴"]=(decimal)GetParam(101,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)emp["职务工资待遇"]);
			}
			// For 身份 "5" the fixed wage comes straight from parameter 91 keyed by 职务工资档次, then
			// follows the same live-wage steps.
			if(st=="5")
			{
				ht["固定工资"]=(decimal)GetParam(91,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,emp["职务工资档次"].ToString());
				ht["地区差"]=(decimal)emp["地区差"];
				ht["活工资"]=(int)((int)emp["活工资比例"]*(decimal)ht["固定工资"])/(100-(int)emp["活工资比例"]) ;
				//因为活工资比例=活工资/（活工资+固定工资），而人事转计算的活工资又是基于活工资比例的（连环问题）
				ht["基本工资"]=(decimal)ht["固定工资"]+(int)ht["活工资"];
				ht["基本离退休费"]=(decimal)ht["固定工资"]+(int)ht["活工资"]+(decimal)ht["地区差"];/////规定地区差+90%的工资=离休费，但离退休费应该=基本工资+福利性工资

				ht["原职务岗位性补贴"]=(decimal)GetParam(102,Salary.Common.Time.TimeController.CurrentDate(context),"金额",context,(string)emp["职务工资待遇"]);

				
			}
			// Other 身份 values reach this point with only the ratio set and all money items still
			// zero.
			newemp.Etype=new Salary.Common.Etype.EtypeData(3);
			succeed=true;
			return "";
		}

		public void EmpUpdate()
		{
			if(!succeed)return;
			Update update =new Salary.DataAccess.Update(context,new EtypeSelection("*3").AllEtypes);
			update.BeginUpdate();

			// Moves the existing row for this employee to etype 3 and department TXSecid inside
			// the open update, so the new row is written in the same update session.
			UpdateCommand command = new Salary.DataAccess.UpdateCommand(this,CallerDescription,new TimeScope(context), update);
			command.Where=new Salary.Common.Expression.Expression("emp_id = "+emp.EmpID);
			command.Set(DataField.EtypeID, 3);
			command.Set(DataField.SecID, TXSecid);
			command.Execute();			
			// newemp joins the same Update as the command; its writes sit between
			// update.BeginUpdate and update.EndUpdate.
			newemp.SetEnv(this ,update,new TimeScope(context));

			newemp.BeginUpdate();

			newemp.Etype=new Salary.Common.Etype.EtypeData(3);


			newemp["人员类型ID"]=3;
			newemp["部门ID"]=TXSecid;
			newemp["人员编号"]=emp["人员编号"];
			newemp["姓名"]=emp["姓名"];
			newemp["身份证号码"]=emp["身份证号码"];
			newemp["出生年月日"]=emp["出生年月日"];
			newemp["参加工作时间"]=emp["参加工作时间"];
			newemp["身份"]=emp["身份"];
			newemp["连续工龄"]=emp["工龄"]; 
			newemp["离退休时职级"]=emp["职务工资待遇"];
			//根据emp的当前职务工资，把数据加到newemp的当时职务工资项上去

			Salary.Common.Enum.Enum Ws=EnumDataAccess.GetEnumByID(16,context);
			// Enum 16 turns the rank key copied in the constructor into its treatment value; enum
			// 47 turns the retirement-type name into its stored code.
			ht["离退休时待遇"]=Ws.GetByKey((string)ht["离退休时职级"]);
			newemp["离退休时待遇"]=ht["离退休时待遇"];
			newemp["离退休类别名称"]=rtype;
			Salary.Common.Enum.Enum ens=EnumDataAccess.GetEnumByID(47,context);
			string intrtype=ens.GetByName(rtype);
			newemp["离退休类别"]=intrtype;
			newemp["批准离退时间"]=LTXdate;
			newemp["职务工资"]=ht["职务工资"];
			// The level-wage field takes the level wage together with its addition.
			newemp["级别工资"]=(decimal)ht["级别工资"]+(decimal)ht["级别工资附加额"];


			if ((string)emp["身份"]=="1")
				newemp["警衔津贴"]=ht["警衔津贴"];
			newemp["工龄工资"]=ht["工龄工资"];
			newemp["固定工资"]=ht["固定工资"];
			newemp["活工资"]=ht["活工资"];
			newemp["计发比例"]=ht["计发比例"];
			newemp["基本离退休费"]=(decimal)ht["基本离退休费"];
			// The proportional fee is the basic fee with newemp's 地区差 taken out.
			newemp["比例离退休费"]=(decimal)newemp["基本离退休费"]-(decimal)newemp["地区差"];
			newemp["物价生活补贴"]=(decimal)ht["生活物价性补贴"];
			newemp["职务岗位津贴"]=(decimal)ht["原职务岗位性补贴"];
			newemp["交通费"]=(decimal)ht["交通费"];
			newemp["护理费"]=(decimal)ht["护理费"];
			newemp["其他"]=(decimal)ht["其它费"];
			newemp["生活补贴月数"]=GetParam(104,Salary.Common.Time.TimeController.CurrentDate(context),"月数",context,((DateTime)emp["参加工作时间"]).ToString("yyyyMMdd"));
			// The standard takes effect one day after the work start date.
			newemp["工资标准执行时间"]=PowerTools.DateAdd("d",1,(DateTime)emp["参加工作时间"]);
			newemp.EndUpdate();
			update.EndUpdate();
		}


		/// <summary>
		/// 按调查表需要更改的离退休费的计算
		/// </summary>
		public void Calculate()
		{
			// Only the part outside 基础工资, 工龄工资 and 地区差 is scaled by the ratio and rounded to one
			// decimal, and then those three are added back. Example: fee 1000 with those three at
			// 300 and ratio 80 gives 700*80/100 = 560, plus 300 = 860. LiXiu or TuiXiu must run
			// first so the ratio is an int.
			ht["基本离退休费"]=(Fetch.Common.PowerTools.Round(
				((decimal)ht["基本离退休费"]-((decimal)ht["基础工资"]+(decimal)ht["工龄工资"]+(decimal)ht["地区差"])
				)*(int)ht["计发比例"]
				/100,"0.0"))
				+((decimal)ht["基础工资"]+(decimal)ht["工龄工资"]+(decimal)ht["地区差"]);

			// For 身份 "1" the police-rank allowance is added after scaling, so it is paid in full.
			if ((string)emp["身份"]=="1")
				ht["基本离退休费"]=(decimal)ht["基本离退休费"]+(decimal)ht["警衔津贴"];

		}

		/// <summary>
		/// Passes the trailing keys and the value name to the helper for the given parameter table
		/// and date; callers unbox the result as the type they expect.
		/// </summary>
		object GetParam(int param_id , DateTime date ,string val_name, Context context  , params string [] keys )
		{
			return helper.GetValueEx(param_id, date, keys, val_name,context);
		}

		#region ICommandCaller 成员

		/// <summary>
		/// Reported to UpdateCommand as the description of this caller.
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
				return ICommandCallerStyle.OneEmp ;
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
}
