/*
 * Runs one named command against one employee: it recalculates salary rules, writes dated rows
 * into the employee's extended-property history tables, and updates employee fields. Execute loads
 * the employee for the context's time scope and reads 人员类型ID (rylxID). It then tests cmd against a
 * chain of separate if blocks on distinct literals, so at most one block runs per call. Most
 * blocks choose a rule class by rylxID: XZRule/SYRule for the older commands, and NewXZRule,
 * NewSYRule or PlayerRule for the "06" commands. The three rank-change helpers copy the latest
 * history row onto the employee, batch-modify 特殊岗位津贴 after a write-permission check, and build
 * 工资变动 report data.
 */
using System;
using System.Collections.Specialized;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Common.Etype;
using Salary.Common.Field;
using Salary.DataAccess;
using Salary.DataConfig;
using Salary.DataConfig.Field;
using Salary.Query;
using Salary.DataModi.ExtPropertyBatchModi;
using Fetch.Common;
using Salary.Purview;
using Salary.Rule;
using Fetch.DatabaseAccess;
using Salary.Rule.Common;
using Special.Lanlefen.ReportDataProvider;


namespace Special.Lanlefen
{
	/// <summary>
	/// Per-employee command handler. The constructor or Init supplies the employee ID and command,
	/// then Execute runs. The inherited exeInfoContainer is passed to every rule calculation and
	/// every SetExeInfo call.
	/// </summary>
	public class Action:ActionEntry
	{
		/// <summary>
		/// Employee ID set by the constructor and Init. It is read by Execute and by the three
		/// rank-change helpers, which take it from here rather than from their emp argument.
		/// </summary>
		private int emp_id;
		/// <summary>
		/// Compared by exact equality in every block except the "生成审批数据" block, which matches a
		/// prefix and carries its parameters after a colon.
		/// </summary>
		private string cmd;
		/// <summary>
		/// Set only on the "06校验后核定工资" path, to the collected validation text just before the
		/// exception. Nothing in this class clears it.
		/// </summary>
		public	string  Message="";
		/// <summary>
		/// The values go to the base constructor and are also kept in local fields, because Execute
		/// and the helpers read these fields.
		/// </summary>
		public Action(int empid,string command):base(empid,command)
		{
			this.emp_id =empid;
			this.cmd = command;
		}
		
		/// <summary>
		/// Lets one instance be reused for another employee or command. Only the two fields are
		/// reset, so Message keeps any text from an earlier call.
		/// </summary>
		public override void Init(int empid, string command)
		{
			this.emp_id =empid;
			this.cmd = command;
		}
	
		/// <summary>
		/// Returns false only when SetEnv fails for a freshly loaded employee. Every other path
		/// returns true or throws. A throw can come after history rows or field changes have
		/// already been saved.
		/// </summary>
		public override bool Execute(Context context)
		{
			Salary.DataAccess.Employee emp =new Employee(emp_id);
			// The employee must be bound to the context and its time scope before any field is
			// read. Without a binding nothing runs and false is returned.
			if (!emp.SetEnv(context,new TimeScope(context)))
			{
				return false;
			}
			// The field is cast straight to int. Most blocks act only on 1 or 2. "计算工资" also
			// handles 3 and 4, and other values pass through the blocks without changes.
			int  rylxID= (int)emp["人员类型ID"];
			// The older approval command. It calls Caculate on XZRule for type 1 and on SYRule for
			// type 2. Any other type does nothing.
			if (cmd=="核定工资")
			{
				if (rylxID==1)
					XZRule.Caculate(emp_id,context,exeInfoContainer);
				if (rylxID ==2)
					SYRule.Caculate(emp_id,context,exeInfoContainer);
			}

			if (cmd =="计算工资")
			{
				
				// info1 takes scope and time from the context. info is a blank RuntimeInfo
				// narrowed to this one employee, with zero section and department and an empty
				// department list.
				RuntimeInfo info1 = new RuntimeInfo(context);
				RuntimeInfo info = new RuntimeInfo();
				info.EmpID = emp_id;
				info.SecID =0;
				info.DeptID =0;
				info.DeptIDs = new int[0];
				info.Scope = info1.Scope;
				info.Time = info1.Time;
				// The rule is run as of the context's current date from TimeController.
				DateTime calTime =
					TimeController.CurrentDate(context) ;
				RuleExecutor rule =null;
			
				Guid RuleId= Guid.Empty;
				if(rylxID==1)
					RuleId = new Guid("9cbc4e79-1586-4f12-bd75-bfe1b18b878b");
				if(rylxID==2)
					RuleId = new Guid("38c8196c-f1a7-473c-9364-d7a932f233f4");
				if(rylxID==3)
					RuleId = new Guid("b1076d45-af45-4f2b-aa1e-c31cccd5e449");
				if(rylxID==4)
					RuleId = new Guid("289e8318-21e7-40c4-b740-36ec2ac1b789");
				if(RuleId!=Guid.Empty)
				{
					RuleData data = new RuleData(RuleId);
					// The RuleData built from the ID only supplies data.ID. It is replaced by the
					// stored rule loaded for that ID.
					data = RuleDataAccess.GetRuleDataByID(data.ID,context);
					rule = new RuleExecutor(data,calTime,info,context,exeInfoContainer);
					if(rule!=null)
						rule.Execute();
				}
			}

			//工资建账
			if (cmd =="06核定工资")
			{
				// For type 2, the section's 部门事业标准类型 decides the rule: 8 or 9 uses PlayerRule,
				// anything else uses NewSYRule.
				if (rylxID==1)
					NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				if (rylxID ==2)
				{
				
					int sectyid =(int)emp.Section["部门事业标准类型"];
					//如果是艺术体育单位调用按照新岗位计算
					if(sectyid==8||sectyid==9)
						PlayerRule.Caculate(emp_id ,context ,exeInfoContainer);
					else
						NewSYRule.Caculate(emp_id,context,exeInfoContainer);
				}
			}
			// Runs Compare with the same routing as "06核定工资". Any non-empty text it returns aborts
			// the command as an ApplicationException carrying that text.
			if (cmd =="06检查核定结果")
			{

				// Stays "" for types other than 1 and 2, so those types pass without an exception.
				string msg="";
				if (rylxID==1)
					msg =NewXZRule.Compare(emp_id,context,exeInfoContainer);
				if (rylxID ==2)
				{
					int sectyid =(int)emp.Section["部门事业标准类型"];
					//如果是艺术体育单位调用按照新岗位计算
					if(sectyid==8||sectyid==9)
						msg =PlayerRule.Compare(emp_id ,context ,exeInfoContainer); 
					else
						msg =NewSYRule.Compare(emp_id,context,exeInfoContainer);
				}

				if(msg!="")
				{
					throw new Salary.SystemFramework.ApplicationException(msg);
				}
			}
			//数据校正后核定工资
			if (cmd =="06校验后核定工资")
			{
				// Runs the validation named "基本信息验证" against a RuntimeInfo narrowed to this
				// employee, built the same way as in "计算工资".
				DataValidate dataValidate = DataValidate.GetValidate("基本信息验证");
				RuntimeInfo info1 = new RuntimeInfo(context);
				RuntimeInfo info = new RuntimeInfo();
				info.EmpID = emp_id;
				info.SecID =0;
				info.DeptID =0;
				info.DeptIDs = new int[0];
				info.Scope = info1.Scope;
				info.Time = info1.Time;
				ValidateExecutor executor = new ValidateExecutor(dataValidate,info);
				executor.PrepareRun(context);
				QueryResultCollection result = executor.Execute(context,-1,-1);
				string infoMessage="";
				// Only the first result's matrix is read. Each row adds column 9 and then column
				// 10, each followed by CRLF, so two rows produce four lines.
				if(result!=null && result.Count>0 && result[0].DataMatrix.Rows.Count>0)
				{
					for(int j=0;j<result[0].DataMatrix.Rows.Count;j++)
					{
						infoMessage = infoMessage +
							result[0].DataMatrix.Rows[j][9].ToString() + "\r\n" +
							result[0].DataMatrix.Rows[j][10].ToString() + "\r\n";
		
					}
				}
				// Read for every type, although only type 2 uses it.
				int sectyid1 =(int)emp.Section["部门事业标准类型"];
				// Type-2 employees in sections 8 or 9 go to PlayerRule and return before the
				// validation text is checked. For them, validation output neither stops the
				// calculation nor sets Message.
				if (rylxID==2 )
				{
					//如果是艺术体育单位调用按照新岗位计算
					if(sectyid1==8||sectyid1==9)
					{
						PlayerRule.Caculate(emp_id ,context ,exeInfoContainer); 
						return true;
					}
				}
				
				// Any validation output stops the command before any calculation. Message is
				// filled first so a caller that catches the exception can still read the text.
				if (infoMessage!="")
				{
					Message=infoMessage;
					throw new Salary.SystemFramework.ApplicationException(infoMessage);
				}
				//工资建账

				if (rylxID==1)
				{
					// Type 1 recalculates with NewXZRule, then runs ExtCaculate, which repeats the
					// 警衔 processing and allowance update.
					NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				
					ExtCaculate(emp,context);
				}
				if (rylxID==2)
				{
					NewSYRule.Caculate(emp_id,context,exeInfoContainer);
				}
				if(infoMessage!="")
				{
					Message= infoMessage;
				}
			}
			// Reloads the employee, adds rank-history and appraisal rows dated at 转正时间, then
			// recalculates. The recalculation runs even when no valid 转正时间 is set.
			if (cmd=="06转正")
			{
				emp=new Employee(emp_id);
				if (!emp.SetEnv(context,new TimeScope(context)))
				{
					return false;
				}
				string shenfen =(string)emp["岗位"];
				DateTime zzrq = (DateTime)emp["转正时间"];
				if(zzrq>new DateTime(1900,1,1))
				{
					if(rylxID ==1)
					{
						//非工人身份增加职务历史
						if((string)emp["岗位"]=="1")
						{
							ExtProperty extProperty =emp.GetExtPorperty("职务历史记录");
							extProperty.SetExeInfo(exeInfoContainer);
							// The filter compares rq with the date formatted yyyy-MM-dd. A row is
							// added only when Select reports 0 matches, so repeating the command
							// for the same date adds no second row. The same guard appears before
							// each history insert below.
							if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
							{	
								ListDictionary ld = new ListDictionary();
								ld["变动原因"] ="8";
								ld["是否领导职务"] =0;
								ld["任职时间"] = zzrq;
								ld["职务待遇"] = emp["职务工资待遇"];
								ld["职务名称"] =emp["职务名称"];
								// The dictionary's keys name the history fields.
								// AcceptSingleListDictionary takes the new row and SaveDirect
								// stores it.
								extProperty.AcceptSingleListDictionary(ld,context);
								extProperty.SaveDirect(context);
							}
						}
						//工人身份增加技术等级历史
						if((string)emp["岗位"]=="4")
						{
							ExtProperty extProperty =emp.GetExtPorperty("行政技术工人技术等级历史记录");
							extProperty.SetExeInfo(exeInfoContainer);
							if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
							{	
								ListDictionary ld = new ListDictionary();
								ld["任职时间"] = zzrq;
								ld["技术等级"] = emp["职务工资待遇"];
								ld["终止时间"] = null;
								extProperty.AcceptSingleListDictionary(ld,context);
								extProperty.SaveDirect(context);
							}
						}
					}
					if (rylxID==2)
					{
						//事业人员行政职务增加提职记录
						if((string)emp["岗位"]=="1")
						{
							ExtProperty extProperty =emp.GetExtPorperty("事业行政职务历史记录");
							extProperty.SetExeInfo(exeInfoContainer);
							if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
							{
								ListDictionary ld = new ListDictionary();
								ld["变动原因"] = "00";
								ld["聘任日期"] = zzrq;
								ld["岗位工资待遇"] = emp["岗位工资待遇"];
								ld["职务名称"] = emp["职务名称"];
								ld["职务系列代码"] = "01";
								// Copies the value already placed under 岗位工资待遇, so both keys hold
								// the same code.
								ld["职务名称代码"] = ld["岗位工资待遇"];

								extProperty.AcceptSingleListDictionary(ld,context);

								extProperty.SaveDirect(context);
							}
						}
						//专业技术资果增加任命历史
						if((string)emp["岗位"]=="2")
						{
							ExtProperty extProperty =emp.GetExtPorperty("事业专业技术职务历史记录");
							extProperty.SetExeInfo(exeInfoContainer);
							if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
							{
								ListDictionary ld = new ListDictionary();
								ld["聘任日期"] = zzrq;
								// Converts the grade code to a category code through
								// getZhuanYeZhiWu. A grade outside "1"–"13" throws at this point.
								ld["专业技术职务"] =getZhuanYeZhiWu((string)emp["岗位工资待遇"]);
								ld["专业技术岗位待遇"] = emp["岗位工资待遇"];
								ld["变动原因"]= "00";
								ld["职务名称"] = emp["职务名称"];
								extProperty.AcceptSingleListDictionary(ld,context);
								extProperty.SaveDirect(context);
							}
						}
						//工人身份增加聘任历史
						if((string)emp["岗位"]=="3")
						{
							ExtProperty extProperty =emp.GetExtPorperty("事业技术等级历史记录");
							extProperty.SetExeInfo(exeInfoContainer);
							if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
							{
								ListDictionary ld = new ListDictionary();
								ld["变动原因"] = "00";
								ld["聘任日期"] = zzrq;
								ld["技术等级"] = emp["岗位工资待遇"];
								ld["技术等级名称"] = emp["职务名称"];
								extProperty.AcceptSingleListDictionary(ld,context);
								extProperty.SaveDirect(context);
							}
						}
					}
					//增加考核结果 默认为称职
					ExtProperty ext = emp.GetExtPorperty("考核结果历史记录");
					ext.SetExeInfo(exeInfoContainer);
					// The appraisal year is the year before regularisation. For example, zzrq
					// 2007-03-01 gives nd "2006", and the filter khnd=2006 compares it unquoted.
					string nd =(zzrq.Year-1).ToString() ;
					// A default result "2" is stored only when no row exists for that year. Unlike
					// the other inserts, this one uses the IfNotExist variant.
					if(ext.Select("khnd="+nd)==0)
					{
						ListDictionary ld1 = new ListDictionary();
						
						ld1["考核结果"]="2";
						ld1["考核年度"]=nd;
						ld1["备注"] ="";
						ext.AcceptSingleListDictionaryIfNotExist(ld1,context);
						ext.SaveDirect(context);
					}
				}
				// Recalculation runs whether or not any history row was written.
				if(rylxID ==1)
				{
					NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				}
				if(rylxID==2)
				{
					NewSYRule.Caculate(emp_id,context,exeInfoContainer);
					
				}
			}

			// The three discipline commands share one path. The switch sets three codes: level is
			// stored in the discipline history, jlbh is the change reason for type-1 duty rows,
			// and zwzj is the change reason for type-2 rows. For example, "06降职处分" gives "05", "5"
			// and "04".
			if(cmd=="06撤职处分"||cmd=="06降级处分"||cmd=="06降职处分")
			{
				Update empUpdate =null;
				string level="";
				string jlbh="";
				string zwzj="";
				switch(cmd)
				{
					case"06降级处分":
						level="04";
						jlbh="4";
						zwzj="";
						break;
					case"06降职处分":
						level="05";
						jlbh="5";
						zwzj="04";
						break;
					case"06撤职处分":
						level="06";
						jlbh="6";
						zwzj="03";
						break;
					default:
						throw new Exception("不在处分项目内");
				}
				// The 执行时间 field is cast to DateTime. It dates every history row written by this
				// path.
				DateTime zxtime =(DateTime)emp["执行时间"];
				if (rylxID ==1)
				{
					// Holds the Update used at the end to clear the temporary discipline fields.
					// It stays null for types other than 1 and 2.
					empUpdate = new Update(context, new EtypeSelection("*1").AllEtypes);
					ExtProperty cfdb = emp.GetExtPorperty("处分历史记录");
					cfdb.SetExeInfo(exeInfoContainer);
					ListDictionary change= new ListDictionary();
					// For type 1, the remark, level, start and end are copied straight from the
					// employee with no check on the end date.
					change["备注"]=emp["工资变动备注"];
					change["处分项目"]=level;
					change["处分时间"]=emp["执行时间"];
					change["结束时间"] =emp["终止时间"];
					cfdb.AcceptSingleListDictionary(change,context);
					cfdb.SaveDirect(context);
					if((string)emp["岗位"]=="1")
					{
						ExtProperty extProperty = emp.GetExtPorperty("职务历史记录");
						extProperty.SetExeInfo(exeInfoContainer);
						if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
						{	
							ListDictionary ld = new ListDictionary();
							ld["变动原因"] =jlbh;
							ld["是否领导职务"] =0;
							ld["任职时间"] = zxtime;
							ld["职务待遇"] = emp["职务工资待遇"];
							ld["职务名称"] =emp["职务名称"];
							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
						}
					}
					if(((string)emp["岗位"]=="4"))
					{
						ExtProperty extProperty =emp.GetExtPorperty("行政技术工人技术等级历史记录");
						extProperty.SetExeInfo(exeInfoContainer);
						if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
						{	
							ListDictionary ld = new ListDictionary();
							ld["执行时间"] = zxtime;
							ld["技术等级"] = emp["职务工资待遇"];
							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
						}
					}
	
					NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				}
				if(rylxID==2)
				{
					empUpdate = new Update(context, new EtypeSelection("*2").AllEtypes);
					ExtProperty cfdb = emp.GetExtPorperty("处分历史记录");
					cfdb.SetExeInfo(exeInfoContainer);
					ListDictionary change= new ListDictionary();
					change["处分项目"]=level;
					change["处分类型"]=level;
					change["执行时间"]=emp["执行时间"];
					// For type 2, the end date and period are stored only when 终止时间 is non-null
					// and later than the 1900-01-01 marker.
					if(emp["终止时间"]!=null&&((DateTime)emp["终止时间"]>new DateTime(1900,1,1)))
					{
						change["终止时间"]=emp["终止时间"];
						// The period is the difference in whole calendar months. For example, an
						// execution date of 2008-11 and an end date of 2009-02 give
						// 2009*12+2−2008*12−11 = 3. A negative result throws before the discipline
						// row is saved.
						change["处分期"]=((DateTime)emp["终止时间"]).Year*12+((DateTime)emp["终止时间"]).Month-((DateTime)emp["执行时间"]).Year*12-((DateTime)emp["执行时间"]).Month;
						if((int)change["处分期"]<0)
						{
							throw new Exception ("处分终止时间不能早于执行时间");
						}
					}
					cfdb.AcceptSingleListDictionary(change,context);
					cfdb.SaveDirect(context);
					if((string)emp["岗位"]=="1")
					{
						ExtProperty extProperty = emp.GetExtPorperty("事业行政职务历史记录");
						extProperty.SetExeInfo(exeInfoContainer);
						if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
						{	
							ListDictionary ld = new ListDictionary();
							ld["变动原因"] =zwzj;
							ld["聘任日期"] = zxtime;
							ld["岗位工资待遇"] = emp["岗位工资待遇"];
							ld["职务名称"] = emp["职务名称"];
							ld["职务系列代码"] = "01";
							ld["职务名称代码"] = ld["岗位工资待遇"];
							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
						}
					}
					if((string)emp["岗位"]=="2")
					{
						ExtProperty extProperty =emp.GetExtPorperty("事业专业技术职务历史记录");
						extProperty.SetExeInfo(exeInfoContainer);
						if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
						{
							ListDictionary ld = new ListDictionary();
							ld["聘任日期"] = zxtime;
							ld["专业技术岗位待遇"] = emp["岗位工资待遇"];
							ld["专业技术职务"] =getZhuanYeZhiWu((string)emp["岗位工资待遇"]);
							ld["变动原因"]= zwzj;
							ld["职务名称"] = emp["职务名称"];
							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
						}
					}
					if((string)emp["岗位"]=="3")
					{
						ExtProperty extProperty =emp.GetExtPorperty("事业技术等级历史记录");
						extProperty.SetExeInfo(exeInfoContainer);
						if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
						{
							ListDictionary ld = new ListDictionary();
							ld["变动原因"] = zwzj;
							ld["聘任日期"] = zxtime;
							ld["技术等级"] = emp["岗位工资待遇"];
							ld["技术等级名称"] = emp["职务名称"];
							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
						}
					}
					NewSYRule.Caculate(emp_id,context,exeInfoContainer);
				}
				// Types other than 1 and 2 leave empUpdate null and return here, skipping the
				// field clearing.
				if(empUpdate==null)
					return true;
				// Only after the history rows are saved and the rule has run are 执行时间, 终止时间 and
				// 工资变动备注 cleared. The employee's edit pair sits inside the Update pair.
				empUpdate.BeginUpdate();
				emp.BeginUpdate();
				emp["执行时间"]= null;
				emp["终止时间"]=null;
				emp["工资变动备注"]=null;
				emp.EndUpdate();
				empUpdate.EndUpdate();
			}


			// The older regularisation command runs the rule first, then reloads the employee
			// before writing history. It keys on 身份 rather than 岗位, and it needs 工资变动原因 "08" for
			// type 1 or "04" for type 2.
			if (cmd =="转正")
			{
				string zw =(string) emp["职务工资待遇"];
				if (rylxID ==1)
				{
					XZRule.Caculate(emp_id,context,exeInfoContainer);
				}
				if (rylxID ==2)
				{
					SYRule.Caculate(emp_id,context,exeInfoContainer);
				}
				
				// A new Employee instance is loaded and bound again, so the following reads come
				// from it rather than from the instance used before the calculation.
				emp=new Employee(emp_id);
				if (!emp.SetEnv(context,new TimeScope(context)))
				{
					return false;
				}
				string shenfen =(string)emp["身份"];
				DateTime zzrq = (DateTime)emp["转正时间"];
				if(zzrq>new DateTime(1900,1,1))
				{
					if(rylxID ==1)
					{
						if((string)emp["工资变动原因"]=="08")
						{
							//非工人身份增加职务历史
							if((string)emp["身份"]=="1")
							{
								ExtProperty extProperty =emp.GetExtPorperty("职务历史记录");
								extProperty.SetExeInfo(exeInfoContainer);
								if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
								{	
									ListDictionary ld = new ListDictionary();
									ld["变动原因"] ="1";
									ld["是否领导职务"] =0;
									ld["日期"] = zzrq;
									ld["职务待遇"] = emp["职务工资待遇"];
									ld["职务名称"] =emp["职务名称"];
									extProperty.AcceptSingleListDictionary(ld,context);
									extProperty.SaveDirect(context);
								}
							}
							//工人身份增加技术等级历史
							if((string)emp["身份"]=="4")
							{
								ExtProperty extProperty =emp.GetExtPorperty("行政技术工人技术等级历史记录");
								extProperty.SetExeInfo(exeInfoContainer);
								if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
								{	
									ListDictionary ld = new ListDictionary();
									ld["日期"] = zzrq;
									ld["技术等级"] = emp["职务工资待遇"];
									extProperty.AcceptSingleListDictionary(ld,context);
									extProperty.SaveDirect(context);
								}
							}
						}
						

					}
                    if (rylxID ==2)
					{

						if((string)emp["工资变动原因"]=="04")
						{
							//增加身份历史
							ExtProperty extProperty =emp.GetExtPorperty("事业身份历史记录");
							extProperty.SetExeInfo(exeInfoContainer);
							ListDictionary ld = new ListDictionary();
							ld["身份"] = (string)emp["身份"];
							ld["日期"] = TimeController.CurrentDate(context);

							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
							//事业人员行政职务增加提职记录
							if((string)emp["身份"]=="1")
							{
								extProperty =emp.GetExtPorperty("事业行政职务历史记录");
								extProperty.SetExeInfo(exeInfoContainer);
								if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
								{
									ld = new ListDictionary();
									ld["变动原因"] = "00";
									ld["日期"] = zzrq;
									ld["职务工资待遇"] = emp["职务工资待遇"];
									ld["职务名称"] = emp["职务名称"];
									ld["职务系列代码"] = "01";
									ld["职务名称代码"] = ld["职务工资待遇"];

									extProperty.AcceptSingleListDictionary(ld,context);

									extProperty.SaveDirect(context);
								}
							}
							//专业技术资果增加任命历史
							if((string)emp["身份"]=="2")
							{
								extProperty =emp.GetExtPorperty("事业专业技术职务历史记录");
								extProperty.SetExeInfo(exeInfoContainer);
								if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
								{
									ld = new ListDictionary();
									ld["日期"] = zzrq;
									ld["专业技术职务"] = emp["职务工资待遇"];
									ld["变动原因"]= "00";
									ld["职务名称"] = emp["职务名称"];
									extProperty.AcceptSingleListDictionary(ld,context);
									extProperty.SaveDirect(context);
								}
							}
							//工人身份增加聘任历史
							if((string)emp["身份"]=="3")
							{
								extProperty =emp.GetExtPorperty("事业技术等级历史记录");
								extProperty.SetExeInfo(exeInfoContainer);
								if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zzrq,"yyyy-MM-dd")+"'")==0)
								{
									ld = new ListDictionary();
									ld["变动原因"] = "00";
									ld["日期"] = zzrq;
									ld["技术等级"] = emp["职务工资待遇"];
									ld["技术等级名称"] = emp["职务名称"];
									extProperty.AcceptSingleListDictionary(ld,context);
									extProperty.SaveDirect(context);
								}
							}
						}
					}
				}
			}

			// Copies 身份 from the row that Last() positions on after selecting every history row,
			// then recalculates with SYRule. When Last() returns false, the field is left
			// unchanged but SYRule still runs.
			if(cmd =="事业身份改变")
			{
				Update empUpdate = new Update(context, new EtypeSelection("*2").AllEtypes);
				// Binds the employee to this action and to empUpdate, so the field edit below
				// happens inside empUpdate's Begin/End pair.
				emp.SetEnv(this, empUpdate, new TimeScope(context));
				ExtProperty ext =emp.GetExtPorperty("事业身份历史记录");
				ext.Select("1=1");
				if(ext.Last())
				{
					empUpdate.BeginUpdate();
					emp.BeginUpdate();
					emp["身份"] =ext["身份"];
					emp.EndUpdate();
					empUpdate.EndUpdate();
				}
				SYRule.Caculate(emp_id,context,exeInfoContainer);
			}
			// For 岗位 1 to 4, clears 实际职务代码 when it is non-empty and adds a "07" history row dated
			// 执行时间, then recalculates with NewSYRule.
			if(cmd == "06事业岗位改变")
			{
				Update empUpdate = new Update(context, new EtypeSelection("*2").AllEtypes);
				emp.SetEnv(this, empUpdate, new TimeScope(context));
				DateTime zxtime =(DateTime)emp["执行时间"];
				if((string)emp["岗位"]=="1")
				{
					ExtProperty extProperty = emp.GetExtPorperty("事业行政职务历史记录");
					extProperty.SetExeInfo(exeInfoContainer);
					if((string)emp["实际职务代码"]!="")
					{
						emp["实际职务代码"]="";
					}

					if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
					{
						ListDictionary ld = new ListDictionary();
						ld["变动原因"] ="07";
						ld["聘任日期"] = zxtime;
						ld["岗位工资待遇"] = emp["岗位工资待遇"];	
						ld["管理岗位名称"] = emp["职务名称"];
						ld["职务系列代码"] = "01";
						ld["职务名称代码"] = ld["岗位工资待遇"];
					
						extProperty.AcceptSingleListDictionary(ld,context);
							
						extProperty.SaveDirect(context);
					}

				}
				if((string)emp["岗位"]=="2")
				{
					ExtProperty extProperty =emp.GetExtPorperty("事业专业技术职务历史记录");
					extProperty.SetExeInfo(exeInfoContainer);
					if((string)emp["实际职务代码"]!="")
					{
						emp["实际职务代码"]="";
					}
					if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
					{
						ListDictionary ld = new ListDictionary();
						ld["聘任日期"] = zxtime;
						ld["专业技术岗位待遇"] = emp["岗位工资待遇"];
						ld["专业技术职务"] =getZhuanYeZhiWu((string)emp["岗位工资待遇"]);
						ld["变动原因"]= "07";
						ld["职务名称"] = emp["职务名称"];
						extProperty.AcceptSingleListDictionary(ld,context);
						extProperty.SaveDirect(context);
					}
				}
				if((string)emp["岗位"]=="3")
				{
					ExtProperty extProperty =emp.GetExtPorperty("事业技术等级历史记录");
					extProperty.SetExeInfo(exeInfoContainer);
					if((string)emp["实际职务代码"]!="")
					{
						emp["实际职务代码"]="";
					}
					if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
					{
						ListDictionary ld = new ListDictionary();
						ld["变动原因"] = "07";
						ld["聘任日期"] = zxtime;
						ld["工勤技术岗位待遇"] = emp["岗位工资待遇"];
						ld["技术等级名称"] = emp["职务名称"];
						extProperty.AcceptSingleListDictionary(ld,context);
						extProperty.SaveDirect(context);
					}
				}
				if((string)emp["岗位"]=="4")
				{
					ExtProperty extProperty =emp.GetExtPorperty("事业技术等级历史记录");
					extProperty.SetExeInfo(exeInfoContainer);
					if((string)emp["实际职务代码"]!="")
					{
						emp["实际职务代码"]="";
					}
					if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(zxtime,"yyyy-MM-dd")+"'")==0)
					{
						ListDictionary ld = new ListDictionary();
						ld["变动原因"] = "07";
						ld["聘任日期"] = zxtime;
						// 岗位 4 writes fixed values into the technical-grade history instead of
						// copying the employee's own fields.
						ld["工勤技术岗位待遇"] = "06";
						ld["技术等级名称"] = "普通工人";
						extProperty.AcceptSingleListDictionary(ld,context);
						extProperty.SaveDirect(context);
					}
				}
				NewSYRule.Caculate(emp_id,context,exeInfoContainer);
			}

			// Copies 活工资比例 from the last history row onto the employee. Unlike the neighbouring
			// blocks, no rule recalculation follows.
			if(cmd =="事业活工资比例")
			{
				Update empUpdate = new Update(context, new EtypeSelection("*2").AllEtypes);
				emp.SetEnv(this, empUpdate, new TimeScope(context));
				string shenfen =(string)emp["身份"];
				ExtProperty ext =emp.GetExtPorperty("事业活工资变动历史");
				ext.Select("1=1");
				if(ext.Last())
				{
					empUpdate.BeginUpdate();
					emp.BeginUpdate();
					emp["活工资比例"] =ext["活工资比例"];
					emp.EndUpdate();
					empUpdate.EndUpdate();
				}
			}

			
			// Each rank-change command passes a context-based RuntimeInfo and a blank one to its
			// helper, which fills the blank one in.
			if(cmd =="警衔变动")
			{
				RuntimeInfo info1 = new RuntimeInfo(context);
				RuntimeInfo info = new RuntimeInfo();
				JingXianCaculate(emp,context, info1,info);
			}

			if(cmd =="法官等级变动")
			{
				RuntimeInfo info1 = new RuntimeInfo(context);
				RuntimeInfo info = new RuntimeInfo();
				FaGuangCaculate(emp,context, info1,info);
			}
			if(cmd =="检察官等级变动")
			{
				RuntimeInfo info1 = new RuntimeInfo(context);
				RuntimeInfo info = new RuntimeInfo();
				JianChaGuangCaculate(emp,context, info1,info);
			}
			//学历变动
			if(cmd =="06学历变动")
			{
				ExtProperty ext = emp.GetExtPorperty("学历历史记录");
				// The filter compares rq with the literal '2006-6-30'. When no row matches, the
				// command only recalculates and returns true.
				if(ext.Select("rq>'2006-6-30'")==0)
				{
					if(rylxID==1)
						NewXZRule.Caculate(emp_id,context,exeInfoContainer);
					else if (rylxID==2)
						NewSYRule.Caculate(emp_id,context,exeInfoContainer);
					return true;
				}
				// Moves to the last of the filtered rows. Its 日期 dates any new rows and its 学历
				// chooses the ceiling code.
				ext.Last();
				DateTime rq = (DateTime)ext["日期"];
				if(rylxID==1)
				NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				if(rylxID==2)
				{
					
					//修改行政等级
					ExtProperty cgd= emp.GetExtPorperty("事业行政职务历史记录");
					// A row is added only if the current row's 岗位工资待遇 is numerically greater than
					// the ceiling. Because && short-circuits, the second Select runs only in that
					// case. For example, 学历 "15" gives "08", and a current "10" is above it, so an
					// "08" row is added unless one with bdyy '06' already exists for that date.
					if(cgd.Select("1=1")!=0)
					{
						string xz ="";
						switch((string)ext["学历"])
						{
							case "10":
							case "11":
							case "12":
							case "13":
							case "14":
								xz="09";             //高中
								break;
							case "15":
								xz="08";             //大学本科
								break;
							default:
								xz="10";
								break;
						}
						if(Convert.ToInt32(cgd["岗位工资待遇"])>int.Parse(xz) && cgd.Select("rq='"+Fetch.Common.DateFormat.Format(rq,"yyyy-MM-dd")+"' and bdyy='06'")==0)
						{
							ListDictionary ld = new ListDictionary();
							ld["变动原因"] ="06";
							ld["日期"] = rq;
							ld["岗位工资待遇"] = xz;

							ld["职务名称"] = emp["职务名称"];   
							ld["职务系列代码"] = "01";
							ld["职务名称代码"] = ld["岗位工资待遇"];
							cgd.AcceptSingleListDictionary(ld,context);
							cgd.SaveDirect(context);
						}
					}
					//专业技术职务
					ExtProperty zyjs = emp.GetExtPorperty("事业专业技术职务历史记录");
					if(zyjs.Select("1=1")!=0)
					{
						string xz  ="";
						// This is a separate mapping for the professional track, compared against
						// 专业技术岗位待遇. For example, 学历 "14" gives "11".
						switch((string)ext["学历"])
						{
							case "10":
							case "11":
							case "12":
							case "13":
								xz="12";             //高中
								break;
							case "14":
								xz="11";             //大专
								break;
							case "15":
								xz="10";             //大学本科
								break;
							default:
								xz="13";             //大专初级	
								break;
						}
						if(Convert.ToInt32(zyjs["专业技术岗位待遇"])>int.Parse(xz) && zyjs.Select("rq='"+Fetch.Common.DateFormat.Format(rq,"yyyy-MM-dd")+"' and bdyy='06'")==0)
						{
							ListDictionary ld = new ListDictionary();
							ld["执行时间"] = rq;
							ld["专业技术岗位待遇"] = xz;
							// xz is always one of "10"–"13" here, so getZhuanYeZhiWu gives "03",
							// "04", "04" or "05" and does not throw.
							ld["专业技术职务"] =getZhuanYeZhiWu(xz);
							ld["变动原因"]= "06";
							ld["职务名称"] = emp["职务名称"];
							zyjs.AcceptSingleListDictionary(ld,context);
							zyjs.SaveDirect(context);
						}

					}
					NewSYRule.Caculate(emp_id,context,exeInfoContainer);
				}
			}
			//行政技工转普工
			if(cmd=="06行政技工转普工")
			{
				// 岗位 4 returns immediately. 岗位 1 is set to "4" inside the Update/employee edit
				// pairs, and the exception is raised after both EndUpdate calls. 岗位 5 only
				// recalculates, and other values do nothing.
				if((string)emp["岗位"]=="4")
				{
					return true;
				}
				else if((string)emp["岗位"]=="1")
				{
					Update update = new Update(context, new EtypeSelection("*1").AllEtypes);
					update.BeginUpdate();
					emp.BeginUpdate();
					emp["岗位"]="4";
					emp.EndUpdate();
					update.EndUpdate();
					throw new Exception("技术工人身份转为公务员应该按照新增加人员重新录入");
				}
				else if((string)emp["岗位"]=="5")
				{
					NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				}
			}

			//行政普工转技工
			if(cmd=="06行政普工转技工")
			{
				// This mirrors the block above with "5" and "4" swapped. Only the 岗位 4 branch
				// writes a technical-grade row, with grade "5" dated 执行时间, before recalculating.
				if((string)emp["岗位"]=="5")
				{
					return true;
				}
				else if((string)emp["岗位"]=="1")
				{
					Update update = new Update(context, new EtypeSelection("*1").AllEtypes);
					update.BeginUpdate();
					emp.BeginUpdate();
					emp["岗位"]="5";
					emp.EndUpdate();
					update.EndUpdate();
					throw new Exception("普通工人身份转为公务员应该按照新增加人员重新录入");
				}
				else if((string)emp["岗位"]=="4")
				{
					DateTime rq = (DateTime)emp["执行时间"];
					ExtProperty extProperty =emp.GetExtPorperty("行政技术工人技术等级历史记录");
					extProperty.SetExeInfo(exeInfoContainer);
					if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(rq,"yyyy-MM-dd")+"'")==0)
					{	
						ListDictionary ld = new ListDictionary();
						ld["日期"] = rq;
						ld["技术等级"] = "5";
						extProperty.AcceptSingleListDictionary(ld,context);
						extProperty.SaveDirect(context);
					}
					NewXZRule.Caculate(emp_id,context,exeInfoContainer);
				}
			}
			//事业普工转技工
			if(cmd=="06事业普工转技工")
			{
				// 岗位 4 returns immediately. 岗位 1 or 2 has 岗位 set to "4" and 职务工资待遇 set to "06",
				// and then an exception is thrown. Only 岗位 3 gets a "05" row dated 执行时间 and a
				// recalculation. Other values do nothing.
				if((string)emp["岗位"]=="4")
				{
					return true;
				}
				else if((string)emp["岗位"]=="1"||(string)emp["岗位"]=="2")
				{
					Update update = new Update(context, new EtypeSelection("*2").AllEtypes);
					update.BeginUpdate();
					emp.BeginUpdate();
					emp["岗位"]="4";
					emp["职务工资待遇"]="06";
					emp.EndUpdate();
					update.EndUpdate();
					throw new Exception("普通工人岗位人员只能转变为技术工人岗位人员。");
				}
				else 
				{
					DateTime rq = (DateTime)emp["执行时间"];
					if((string)emp["岗位"]=="3")
					{
						ExtProperty extProperty =emp.GetExtPorperty("事业技术等级历史记录");
						extProperty.SetExeInfo(exeInfoContainer);
						if(extProperty.Select("rq='"+Fetch.Common.DateFormat.Format(rq,"yyyy-MM-dd")+"'")==0)
						{
							ListDictionary ld = new ListDictionary();
							ld["变动原因"] = "07";
							ld["聘任日期"] = rq;
							ld["工勤技术岗位待遇"] = "05";
							ld["技术等级名称"] = "初级工";
							extProperty.AcceptSingleListDictionary(ld,context);
							extProperty.SaveDirect(context);
						}
						NewSYRule.Caculate(emp_id,context,exeInfoContainer);
					}
					
				}
			}



			//生成审批表上报数据
			if(cmd.StartsWith("生成审批数据"))
			{
				// Expects "生成审批数据:id,table,start,end", for example
				// "生成审批数据:A1,工资变动审批表,2009-01-01,2009-06-30". A missing colon or fewer than four
				// comma parts throws IndexOutOfRangeException, and an unparsable date makes
				// DateTime.Parse throw.
				string c = cmd.Split(':')[1];
				string[] s = c.Split(',');
				string id = s[0];
				string table =s[1];
				DateTime kssj = DateTime.Parse(s[2]);
				DateTime jssj = DateTime.Parse(s[3]);
				SpbDataBuilder data=null;
				// Each accepted table name maps to a report builder. The first three names,
				// "离退休审批表" and any unknown name leave data null, so nothing is built.
				switch(table)
				{
					case "工资标准调整名册表":
					case "套改增资表":
					case "增资表":
						break;
					case "工资变动名册表":
					case "工资变动审批表":
						 data = new Gongzibiandong(context,emp_id,kssj,jssj,id);
						break;
					case "新参加工作人员审批表":
						 data = new Xinluyong(context,emp_id,kssj,jssj,id);
						break;
					case "06套改名册表":
					case "06套改审批表":
						 data = new Taogai(context,emp_id,kssj,jssj,id);
						break;
					case "转正定级名册表":
					case "转正定级审批表":
						data = new Zhuanzheng(context,emp_id,kssj,jssj,id);
						break;
					case "离退休审批表":
					default:
						break;
				}
				if(data!=null)
					data.BuildData();
			}

			return true;
		}

		/// <summary>
		/// Maps a grade code to a category code: "1"→"00", "2"–"4"→"01", "5"–"7"→"02",
		/// "8"–"10"→"03", "11"–"12"→"04" and "13"→"05". Any other string, including null or "",
		/// throws.
		/// </summary>
		private string getZhuanYeZhiWu(string ZhuanJiGangWei)
		{
			string ret;
			switch(ZhuanJiGangWei)
			{
				case "1":                        //正高
					ret = "00";
					break;
				case "2":
				case "3":
				case "4":                        //副高
					ret = "01";
					break;
				case "5":
				case "6":
				case "7":                        //中级
					ret = "02";
					break;
				case "8":
				case "9":
				case "10":                       //助理
					ret = "03";
					break;
				case "11":
				case "12":                       //初级
					ret = "04";
					break;
				case "13":                       //未评定
					ret = "05";
					break;
				default:                       //看不出是什么东东,抛
					throw new Exception ("无法生成专业技术人员职务");
			}

			return ret;

		}

		/*
		 * 法官等级变动
		 *法官审判 法官检查
		 * 
		 */
		private void FaGuangCaculate(Employee emp,Context context ,RuntimeInfo info1,RuntimeInfo info)
		{
			Update faguandc = new Update(context, new EtypeSelection("*1").AllEtypes);
			emp.SetEnv(this, faguandc, new TimeScope(context));
			// Stays at the 1900-01-01 marker when there is no history row, which skips the
			// allowance and report steps.
			DateTime time=new DateTime(1900,1,1);
			ExtProperty ext =emp.GetExtPorperty("法官等级历史记录");
			ext.Select("1=1");
			if(ext.Last())
			{
				faguandc.BeginUpdate();
				emp.BeginUpdate();
				emp["法官等级代码"] =ext["法官等级代码"];
				time =(DateTime)ext["日期"];
				
				emp.EndUpdate();
				faguandc.EndUpdate();
			}
			//项目变动
			if(time!=new DateTime(1900,1,1))
			{
				
				ExtTable extTable = new ExtTable("特殊岗位津贴", context);
				ExtPropBatchModi extBatch = new ExtPropBatchModi(extTable, "法官审判津贴", context);				
				info.EmpID = emp_id;
				info.Scope = info1.Scope;
				info.Time = info1.Time;
				// The employee's etype IDs are looked up, but only ids[0][0] enters the etype
				// collection used for the permission check. This needs at least one ID to be
				// returned.
				int[][] ids = info.QuickIDs(DataTable._Etype, context);
				info.EC = new EtypeCollection();
				info.EC.Add(new EtypeData(ids[0][0]));
				// Write permission on the allowance table is checked before the batch runs. A
				// denial throws before anything is modified.
				if (!PurviewManager.CanWrite(
					info.Scope,
					new DataField(extBatch.table.TableName,""),
					info.EC, context))
				{
					throw new Salary.SystemFramework.ApplicationException("缺少修改" + extBatch.table.TableName + "的权限");
				}
				// Throws only when Execute fails and also reports messages, which are joined with
				// CRLF. A failure with no messages falls through to the report build.
				if (!extBatch.Execute(info, context) 
					&& extBatch.ErrorMessage.Length > 0)
				{
					throw new Salary.SystemFramework.ApplicationException(
						String.Join("\r\n", extBatch.ErrorMessage));
				}
				// The report covers the span from the rank-change date to the LastDayOfMonth of
				// DateAdd("m", 1, that date). The last argument is the literal label "法官等级变动".
				Gongzibiandong gzbd = new Gongzibiandong(context,emp_id,time,Fetch.Common.PowerTools.LastDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,time)),"法官等级变动");
				gzbd.BuildData();
			}
		}
		/*
		 * 检察官等级变动
		 *法官审判 法官检查
		 * 
		 */
		private void JianChaGuangCaculate(Employee emp,Context context ,RuntimeInfo info1,RuntimeInfo info)
		{
			Update jianchaguandc = new Update(context, new EtypeSelection("*1").AllEtypes);
			emp.SetEnv(this, jianchaguandc, new TimeScope(context));
			DateTime time=new DateTime(1900,1,1);
			ExtProperty ext =emp.GetExtPorperty("检察官等级历史记录");
			ext.Select("1=1");
			if(ext.Last())
			{
				jianchaguandc.BeginUpdate();
				emp.BeginUpdate();
				// The history field and the employee field share the name 检察官等级代码, so the code is
				// copied across unchanged.
				emp["检察官等级代码"] =ext["检察官等级代码"];
				time =(DateTime)ext["日期"];
				
				emp.EndUpdate();
				jianchaguandc.EndUpdate();
			}
			//项目变动
			if(time!=new DateTime(1900,1,1))
			{
				
				ExtTable extTable = new ExtTable("特殊岗位津贴", context);
				ExtPropBatchModi extBatch = new ExtPropBatchModi(extTable, "检察官检察津贴", context);				
				info.EmpID = emp_id;
				info.Scope = info1.Scope;
				info.Time = info1.Time;
				int[][] ids = info.QuickIDs(DataTable._Etype, context);
				info.EC = new EtypeCollection();
				info.EC.Add(new EtypeData(ids[0][0]));
				if (!PurviewManager.CanWrite(
					info.Scope,
					new DataField(extBatch.table.TableName,""),
					info.EC, context))
				{
					throw new Salary.SystemFramework.ApplicationException("缺少修改" + extBatch.table.TableName + "的权限");
				}
				if (!extBatch.Execute(info, context) 
					&& extBatch.ErrorMessage.Length > 0)
				{
					throw new Salary.SystemFramework.ApplicationException(
						String.Join("\r\n", extBatch.ErrorMessage));
				}
				Gongzibiandong gzbd = new Gongzibiandong(context,emp_id,time,Fetch.Common.PowerTools.LastDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,time)),"检察官等级变动");
				gzbd.BuildData();
			}
		}

		/*
		 * 警衔变动计算 20090623
		 * 处理警衔变动 计算警衔津贴 
		 */
		private void JingXianCaculate(Employee emp,Context context ,RuntimeInfo info1,RuntimeInfo info)
		{
			Update jingxiandc = new Update(context, new EtypeSelection("*1").AllEtypes);
			emp.SetEnv(this, jingxiandc, new TimeScope(context));
			DateTime time=new DateTime(1900,1,1);
			ExtProperty ext =emp.GetExtPorperty("警衔历史记录");
			ext.Select("1=1");
			if(ext.Last())
			{
				jingxiandc.BeginUpdate();
				emp.BeginUpdate();
				emp["警衔"] =ext["警衔代码"];
				time =(DateTime)ext["日期"];
				
				emp.EndUpdate();
				jingxiandc.EndUpdate();
			}
			//项目变动
			if(time!=new DateTime(1900,1,1))
			{

				ExtTable extTable = new ExtTable("特殊岗位津贴", context);
				ExtPropBatchModi extBatch = new ExtPropBatchModi(extTable, "警衔津贴", context);				
				info.EmpID = emp_id;
				info.Scope = info1.Scope;
				info.Time = info1.Time;
				int[][] ids = info.QuickIDs(DataTable._Etype, context);
				info.EC = new EtypeCollection();
				info.EC.Add(new EtypeData(ids[0][0]));
				if (!PurviewManager.CanWrite(
					info.Scope,
					new DataField(extBatch.table.TableName,""),
					info.EC, context))
				{
					throw new Salary.SystemFramework.ApplicationException("缺少修改" + extBatch.table.TableName + "的权限");
				}
				if (!extBatch.Execute(info, context) 
					&& extBatch.ErrorMessage.Length > 0)
				{
					throw new Salary.SystemFramework.ApplicationException(
						String.Join("\r\n", extBatch.ErrorMessage));
				}
				// The report window is derived from the history row's date in the same way as the
				// other two helpers.
				Gongzibiandong gzbd = new Gongzibiandong(context,emp_id,time,Fetch.Common.PowerTools.LastDayOfMonth(Fetch.Common.PowerTools.DateAdd("m",1,time)),"警衔变动");
				gzbd.BuildData();
			}

		}
		/// <summary>
		/// Public entry point for the 警衔 processing. It builds its own context-based and blank
		/// RuntimeInfo pair, and "06校验后核定工资" calls it after NewXZRule for type 1.
		/// </summary>
		public void ExtCaculate(Employee emp,Context context )
		{
			RuntimeInfo info1 = new RuntimeInfo(context);
			RuntimeInfo info = new RuntimeInfo();
			JingXianCaculate(emp,context, info1,info);
		}
	}

}
