/*
 * Moves one employee into etype 4 and section 999. The constructor copies identity fields from the
 * employee into a hashtable and seeds every pay item with zero. LiXiu or TuiXiu then fills the
 * hashtable from the employee's current pay and sets the success flag. Callers may adjust items
 * through SetItem or Jxgz, and Calculate derives 基本离退休费 from the hashtable. EmpUpdate writes the
 * result and does nothing unless LiXiu or TuiXiu succeeded.
 */
using System;
using System.Collections;
using Salary.Common;
using Salary.Common.Time;
using Salary.Common.Etype;
using Salary.Common.Schema;
using Salary.Common.Expression;
using Salary.Common.Field;
using Salary.DataAccess;
using Salary.Common.Enum;
using Salary.Rule.Parameter;
using Fetch.Common;
using Fetch.DatabaseAccess;
using Salary.Common.Context;
using Salary.DataModi.Editor;

namespace Special.Lanlefen
{
	public class Etype2To4:ICommandCaller{
	
		private Employee emp;
		private string rtype;
		private DateTime LTXdate;
		private Hashtable ht;
		private Employee newemp;
		private Context context;
		public string RetireType{get{return rtype;}}
		public decimal Jxgz{
			get{return (decimal)ht["警衔津贴"];}
			set{ht["警衔津贴"]=value;}
		}
		public object GetItem(string name){ return ht[name]; }
		public void SetItem(string name,object o){ht[name] = o; }
		/// <summary>
		/// Section ID that EmpUpdate and LiXiu assign to the moved employee.
		/// </summary>
		private static int TXSecid = 999;
		private ParameterHelper helper=new ParameterHelper();
		public Etype2To4(Employee e,string RetireType,DateTime LTXdate,Context context){
			// The employee's environment is set before its indexer is read in the lines below.
			e.SetEnv(context,new TimeScope(context));
			emp=e;
			rtype=RetireType;
			this.context=context;
			ht=new System.Collections.Hashtable();
			this.LTXdate=LTXdate;
			ht.Add("人员编号",emp["人员编号"]);
			ht.Add("姓名",emp["姓名"]);
			ht.Add("出生年月日",emp["出生年月日"]);
			ht.Add("参加工作时间",emp["参加工作时间"]);
			ht.Add("连续工龄",emp["工龄"]);
			ht.Add("离退休时职级",emp["职务工资待遇"]);
			ht.Add("批准离退时间",LTXdate);
			ht.Add("离退休时待遇名称","");
			ht.Add("职务工资档次",0);
			ht.Add("活工资比例",0);
			ht.Add("基本工资",0);
			ht.Add("基本离退休费",0);
			ht.Add("基础工资",0);
			ht.Add("职务工资",0);
			ht.Add("级别工资",0);
			ht.Add("级别工资附加额",0);
			ht.Add("工龄工资",0);
			ht.Add("地区差",0);
			ht.Add("教龄津贴",0M);
			ht.Add("护龄津贴",0M);
			ht.Add("生活物价性补贴",0M);
			ht.Add("职务岗位津贴",0M);
			ht.Add("交通费",0M);
			ht.Add("护理费",0M);
			ht.Add("其它费",0M);		
			ht.Add("计发比例",0);		
			ht.Add("固定工资",0);
			ht.Add("定级工资",0);	
			ht.Add("活工资",0);
			ht.Add("地区工资类别","0");
		}
		/// <summary>
		/// Set only by LiXiu or TuiXiu, and checked by EmpUpdate.
		/// </summary>
		private bool succeed=false;
		public string LiXiu(){
			// Returns a non-empty message on a rule failure and an empty string on success. On
			// failure, no state changes.
			if((string)emp["身份"]!="1"&&(string)emp["身份"]!="2")return "离休人员必须是管理人员或专业技术人";
			if((DateTime)emp["参加工作时间"]>=new DateTime(1949,10,1))return "离休人员应在1949年10月1日前参加工作";
			newemp=new Employee(emp.EmpID);
			newemp.Etype=new EtypeData(4);
			newemp.Department=emp.Department;
			newemp.Section=new Section(emp.Department.IDS[0],TXSecid);
			string type=(string)emp["身份"];
			int Jgys=(int)emp["工龄"];
			// LiXiu always uses a full 100 ratio, unlike the service-based ratio in TuiXiu.
			ht["计发比例"]=100;
			ht["职务工资"]=emp["职务工资"];
			ht["活工资比例"]=emp["活工资比例"];
			ht["活工资"]=emp["活工资"];
			ht["工龄工资"]=emp["工龄工资"];
			ht["职务工资档次"]=emp["职务工资档次"];
			ht["地区差"]=emp["地区差"];
			// Enum 60 is scoped by the 身份 value, then maps the rank code in 离退休时职级 to its
			// treatment name.
			ProxyEnum ee=(ProxyEnum)EnumDataAccess.GetEnumByID(60,context);
			ee.SetProxyKey(type,context);
			ht["离退休时待遇名称"]=ee.GetByKey((string)ht["离退休时职级"]);
			succeed=true;
			return "";
		}
		public string TuiXiu(int TuixiuType){
			newemp=new Employee(emp.EmpID);
			string type=(string)emp["身份"];
			int Jgys=(int)emp["工龄"];
			int bl=0;
			// The else binds to the inner if, so fewer than 10 years gives 40 for 身份 "1" and 50
			// otherwise. Negative 工龄 also lands here.
			if(Jgys<10)if(type=="1")bl=40;else bl=50;
			if(Jgys>=10&&Jgys<=14)if(type=="1")bl=60;else bl=70;
			if(Jgys>=15&&Jgys<=19)bl=70+(Jgys-15);
			// For example, 30 years gives 70+15=85. Less than 20 years never exceeds 74, so only
			// this branch needs the 95 cap.
			if(Jgys>=20){
				bl=70+(Jgys-15);
				bl=bl>95?95:bl;
			}
			// Any other TuixiuType adds nothing. For example, 17 years gives 72, type 1 raises it
			// to 87, and a capped 95 plus 15 is clipped to 100 below.
			switch(TuixiuType){
			case 1:
				bl+=15;
				break;
			case 2:
				bl+=10;
				break;
			case 3:
				bl+=5;
				break;
			}
			ht["计发比例"]=bl>100?100:bl;
			ht["职务工资"]=emp["职务工资"];
			ht["活工资比例"]=emp["活工资比例"];
			ht["活工资"]=emp["活工资"];
			ht["工龄工资"]=emp["工龄工资"];
			ht["职务工资档次"]=emp["职务工资档次"];
			ht["地区差"]=emp["地区差"];
			ProxyEnum ee=(ProxyEnum)EnumDataAccess.GetEnumByID(60,context);
			ee.SetProxyKey(type,context);
			ht["离退休时待遇名称"]=ee.GetByKey((string)ht["离退休时职级"]);
			succeed=true;
			return "";
		}
		public void EmpUpdate(){
			if(!succeed)return;
			// All etypes matching "*4" are bound to one Update. BeginUpdate and EndUpdate bracket
			// both the SQL command and the new record write.
			Salary.DataAccess.Update up=new Salary.DataAccess.Update(context,new EtypeSelection("*4").AllEtypes);
			up.BeginUpdate();
			UpdateCommand com=new UpdateCommand(this,CallerDescription,new TimeScope(context),up);
			// The etype and section change applies only to this emp_id row.
			com.Where=new Salary.Common.Expression.Expression("emp_id = "+emp.EmpID);
			com.Set(DataField.EtypeID,4);
			com.Set(DataField.SecID,TXSecid);
			com.Execute();
			newemp.SetEnv(this,up,new TimeScope(context));
			newemp.BeginUpdate();
			newemp.Etype=new EtypeData(4);
			newemp["人员编号"]=emp["人员编号"];
			newemp["姓名"]=emp["姓名"];
			newemp["身份证号码"]=emp["身份证号码"];
			newemp["出生年月日"]=emp["出生年月日"];
			newemp["参加工作时间"]=emp["参加工作时间"];
			newemp["身份"]=emp["身份"];
			newemp["连续工龄"]=emp["工龄"];
			newemp["离退休时待遇名称"]=ht["离退休时待遇名称"];
			if((string)emp["身份"]=="1")newemp["离退休时职级"]=ht["离退休时职级"];
			ProxyEnum ee=(ProxyEnum)EnumDataAccess.GetEnumByID(60,context);
			string type=(string)emp["身份"];
			ee.SetProxyKey(type,context);
			// Reverses the lookup from LiXiu or TuiXiu, turning the stored treatment name back
			// into its key for 离退休时待遇.
			string GZDC=ee.GetByName((string)ht["离退休时待遇名称"]);
			newemp["离退休时待遇"]=GZDC;
			newemp["离退休类别名称"]=rtype;
			Salary.Common.Enum.Enum enu=EnumDataAccess.GetEnumByID(36,context);
			// Enum 36 turns the retirement type name from the constructor into its ID.
			string RetireTypeID=enu.GetByName(rtype);
			newemp["离退休类别"]=RetireTypeID;
			newemp["批准离退时间"]=LTXdate;
			newemp["职务工资档次"]=ht["职务工资档次"];
			newemp["职务工资"]=ht["职务工资"];
			newemp["地区差"]=ht["地区差"];
			newemp["教龄津贴"]=ht["教龄津贴"];
			newemp["工龄工资"]=ht["工龄工资"];
			newemp["活工资比例"]=ht["活工资比例"];
			newemp["活工资"]=ht["活工资"];
			newemp["护龄津贴"]=ht["护龄津贴"];
			newemp["计发比例"]=ht["计发比例"];
			newemp["基本离退休费"]=(decimal)ht["基本离退休费"];
			// 比例离退休费 starts equal to the base amount just written.
			newemp["比例离退休费"]=(decimal)newemp["基本离退休费"];
			newemp["原物价生活补贴"]=(decimal)ht["生活物价性补贴"];
			newemp["原职务岗位津贴"]=(decimal)ht["职务岗位津贴"];
			newemp["原交通费"]=(decimal)ht["交通费"];
			newemp["原护理费"]=(decimal)ht["护理费"];
			newemp["其他"]=(decimal)ht["其它费"];
			// Parameter 104 is keyed by the work start date formatted as yyyyMMdd and evaluated at
			// the context's current date.
			newemp["生活补贴月数"]=GetParam(104,TimeController.CurrentDate(context),"月数",context,((DateTime)emp["参加工作时间"]).ToString("yyyyMMdd"));
			// One day after the work start date.
			newemp["工资标准执行时间"]=Fetch.Common.PowerTools.DateAdd("d",1,(DateTime)emp["参加工作时间"]);
			newemp.EndUpdate();
			up.EndUpdate();
		}
		public void Calculate(){
			// Example: (500+300)*87/100=696, plus 地区差 20 and 工龄工资 30 gives 746, rounded with the
			// "0.0" pattern. EmpUpdate reads the result.
			ht["基本离退休费"]=Fetch.Common.PowerTools.Round(((decimal)ht["职务工资"]+(decimal)ht["活工资"])*(int)ht["计发比例"]/100M+(decimal)ht["地区差"]+(int)ht["工龄工资"]+(decimal)ht["教龄津贴"]+(decimal)ht["护龄津贴"],"0.0");
		}
		
		/// <summary>
		/// Reorders the arguments for helper.GetValueEx.
		/// </summary>
		private object GetParam(int param_id,DateTime date,string val_name,Context context,params string[] keys){
			return helper.GetValueEx(param_id,date,keys,val_name,context);
		}
		
		#region ICommandCaller 成员
		public string CallerDescription{
			get{
				// This label is passed into the UpdateCommand built in EmpUpdate.
				return "事业在职转离退休";
			}
		}
		public Salary.DataAccess.ICommandCallerStyle CallerStyle{
			get{
				return default(ICommandCallerStyle);
			}
		}
        public System.Xml.XmlElement ExeInfoContainer {
            get { return null; }
        }

		#endregion
	}
}
