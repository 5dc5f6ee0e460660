/*
 * Recomputes a retired employee's pension deduction and entitled grade from their discipline and
 * penalty history, and does so only for employee type 3. The constructor copies the employee
 * values it needs into a working hashtable. Execute then has ChuFenChuFa take the last selected
 * record from each of the two history tables, dated between the approved retirement date and
 * today. Each record becomes a dated event code, and the events are replayed in key order through
 * the C-handlers. The handlers overwrite two deduction amounts and the grade, so the last event to
 * set each one wins. EmpUpdate then sums and caps the deductions and writes them, with the grade,
 * to a fresh employee record.
 */
namespace Special.Lanlefen
{
	using System;
	using System.Xml;
	using System.Collections;

	using Salary.Common;
	using Salary.Common.Context;
	using Salary.DataAccess;
	using Salary.Common.Etype;
	using Salary.Common.Time;
	using Salary.ListModification;
	using Salary.Rule.Parameter;
	using Salary.Rule.Calculation;
	using Fetch.DatabaseAccess;
    using Fetch.Common;//DateFormat

	public class ChuFenChuFaTo3 : ICommandCaller
	{
        Employee emp;
		Context context;
		ParameterHelper helper;
		/// <summary>
		/// Running results that the handlers overwrite. The grade starts as the employee's current
		/// value and both deductions start at zero, so with no events EmpUpdate writes back the
		/// unchanged grade and a zero deduction.
		/// </summary>
		string VarsXiangShouLXTDaiYuZhiJi;
		decimal VarsChuFenKouJianLTXFei;
		decimal VarsChuFaKouJianLTXFei;
		/// <summary>
		/// Working copy of employee values. Handlers and ReCalculate change it, but EmpUpdate only
		/// reads two of its keys back out. The later casts require these entries to hold decimal,
		/// string and int values.
		/// </summary>
		Hashtable ht;
		bool Is3;
		/// <summary>
		/// Event keys are the date as yyyyMMdd, sometimes followed by the code, so keys sort by
		/// date first. Each history table adds at most one event, so the list holds zero to two
		/// entries.
		/// </summary>
		SortedList sjList;
		/// <summary>
		/// Cursor into sjList for the replay loop. It starts at -1, so the first increment reads
		/// index 0.
		/// </summary>
		int sjIndex;
		/// <summary>
		/// Date of the event being replayed. C1051 and C1061 use it to find the matching discipline
		/// record.
		/// </summary>
		DateTime SJDate;
		/// <summary>
		/// Fixed effective date passed to every parameter lookup in ZhiWuGongZi.
		/// </summary>
		DateTime GongGaiSJ;
		public ChuFenChuFaTo3(Employee e,Context context)
		{
			e.SetEnv(context,new TimeScope(context));
			emp=e;
			this.context=context;
			helper=new ParameterHelper();
			Is3=emp.Etype.ID==3;
			sjList=new SortedList();
			sjIndex=-1;
			GongGaiSJ=new DateTime(2006,7,1);
			VarsXiangShouLXTDaiYuZhiJi=(string)emp["享受离退休待遇的职级"];
			ht=new Hashtable();
			ht["离退休前岗位"]=emp["离退休前岗位"];
			ht["基本离退休费"]=emp["基本离退休费"];
			ht["离退休时职级"]=emp["离退休时职级"];
			ht["职务工资"]=emp["职务工资"];
			ht["级别工资"]=emp["级别工资"];
			ht["计发比例"]=emp["计发比例"];
			ht["累增基本离退休费"]=emp["累增基本离退休费"];
		}
		public void Execute()
		{
			// Other employee types are left untouched; nothing is read or written for them.
			if(Is3 == false)
				return;
			ChuFenChuFa();
			EmpUpdate();
		}
		void ReCalculate(string SF,string ZW)
		{
			ht["职务工资"] = ZhiWuGongZi(SF,ZW);
		}
		void EmpUpdate()
		{
			// The employee is ended before the update, so the nested Begin/End calls close in
			// reverse order.
			Update upd = new Update(context,new EtypeSelection("*3").AllEtypes);
			upd.BeginUpdate();
			Employee empNew = new Employee(emp.EmpID);
			empNew.SetEnv(this,upd,new TimeScope(context));
			empNew.BeginUpdate();
			// The total is capped at the basic fee. For example, a basic fee of 3000 with 360 plus
			// 1200 stays 1560, but a sum of 3100 becomes 3000.
			ht["处分处罚扣减离退休费"] = VarsChuFenKouJianLTXFei + VarsChuFaKouJianLTXFei;
			if((decimal)ht["处分处罚扣减离退休费"]>(decimal)ht["基本离退休费"])
				ht["处分处罚扣减离退休费"] = (decimal)ht["基本离退休费"];
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
			empNew["享受离退休待遇的职级"] = (string)ht["享受离退休待遇的职级"];
			empNew["处分处罚扣减离退休费"] = (decimal)ht["处分处罚扣减离退休费"];

			empNew.EndUpdate();
			upd.EndUpdate();
		}
		string ShiFouLingDaoZhiWu(string zwgz)
		{
            // Matching is on exact text, so the stored wage must print with four decimal places.
            // Every other text, including the second list, yields "0".
            switch(zwgz)
			{
				case "4000.0000":
				case "3200.0000":
				case "2500.0000": 
				case "1900.0000":
                case "1410.0000":
                case "1080.0000":
                case "830.0000":
                case "640.0000": 
				case "510.0000": 
				case "430.0000":
					return "1";
                case "1290.0000":
                case "990.0000":
                case "760.0000": 
				case "590.0000":
				case "480.0000":
				case "410.0000":
                case "380.0000": 
				case "340.0000": 
					return "0";
				default:
					return "0";
			}
		}
		/// <summary>
		/// SF "1" looks up parameter 114 by grade and flag. SF "4" looks up parameter 118 by grade,
		/// and SF "5" keeps the current wage. Any other SF gives 0.
		/// </summary>
		decimal ZhiWuGongZi(string SF,string zw)
		{
			decimal ret = 0;
			if(SF == "1")
			{
				// This reads the wage currently in ht, so after an earlier ReCalculate the flag
				// comes from the recalculated amount.
				string ylzw = ShiFouLingDaoZhiWu(ht["职务工资"].ToString());
				if(zw == "09" ||zw == "10" )
					ylzw = "0";
				ret = (decimal)helper.GetValueEx(114,GongGaiSJ,new string[2]{zw,ylzw},"职务工资",context);   
			}
			if(SF == "4")
                ret = (decimal)helper.GetValueEx(118, GongGaiSJ, new string[] { zw }, "技术等级工资", context);
			if(SF == "5")
				ret = (decimal)ht["职务工资"];
			return ret;
		}
		void AddSJ(SortedList sl,DateTime date,string SJCode)
		{
            // For codes not listed below, the key is the bare date. A second unlisted code on the
            // same day therefore replaces the first event's code rather than adding a new entry.
            string str = DateFormat.Format(date, "yyyyMMdd");
			switch(SJCode)
			{
				case "1041":
					str += "1041";
					break;
				case "1042":
					str += "1042";
					break;
				case "1061":
					str += "1061";
					break;
                case "1062":
                    str += "1062"; 
					break;
				case "1071":
					str += "1071";
					break;
				case "1072":
					str += "1072";
					break;
                case "2011":
                    str += "2011"; 
					break;
				case "2021":
					str += "2021";
					break;
				case "2051":
					str += "2051";
					break;
				case "2111":
					str += "2111";
					break;
			}
            if (!sl.Contains(str))
                sl.Add(str, SJCode);
			else
				sl[str] = SJCode;
		}
		void SetSJDate(DateTime time)
		{
			SJDate = time;
		}
		void ChuFenChuFa()
		{
			string ysgw = (string)ht["离退休前岗位"];
			DateTime tljsj = (DateTime)emp["批准离退时间"];
			DateTime tsysj = TimeController.CurrentDate(context);
			ExtProperty extChufen = emp.GetExtPorperty("处分历史记录");
            ExtProperty extChufa = emp.GetExtPorperty("处罚历史记录");
            // The first Select is used only for its row count. The second reselects the rows so
            // that Last can move to the final one, which supplies the fields read next.
            if (extChufen.Select("rq>='" + DateFormat.Format(tljsj, "yyyy-MM-dd") + "' and rq<='" +
                TimeController.CurrentDate(context) + "'") > 0)
			{
                extChufen.Select("rq>='" + DateFormat.Format(tljsj, "yyyy-MM-dd") + "' and rq<='" +
                TimeController.CurrentDate(context) + "'");
				extChufen.Last();
				string cfxm = (string)extChufen["处分项目"];
				DateTime cfsj = (DateTime)extChufen["处分时间"];

				// Each discipline item maps to an event code only for certain pre-retirement
				// posts. Items 01 to 03, and unmatched posts, add no event.
				switch(cfxm)
				{
					case "01":
					case "02":
					case "03":
						break;
					case "04":
						if(ysgw == "1")
							AddSJ(sjList,cfsj,"1041");
						break;
					case "05":
						if(ysgw == "4")
							AddSJ(sjList,cfsj,"1051");
						break;
					case "06":
						if(ysgw == "1" ||ysgw == "4")
							AddSJ(sjList,cfsj,"1061");
						break;
					case "07":
						if(ysgw == "1")
							AddSJ(sjList,cfsj,"1071");
						if(ysgw == "4")
							AddSJ(sjList,cfsj,"1072");
						if(ysgw == "5")
							AddSJ(sjList,cfsj,"1073");
						break;
				}
			}
			if(extChufa.Select("zxrq>='" + DateFormat.Format(tljsj,"yyyy-MM-dd") +
				"' and zxrq<='" + tsysj + "'") > 0)
			{
                extChufa.Select("zxrq>='" + DateFormat.Format(tljsj, "yyyy-MM-dd") + "' and zxrq<='" + tsysj + "'");
				extChufa.Last();
				string cfxm = (string)extChufa["处罚项目"];
				DateTime cfsj = (DateTime)extChufa["执行时间"];
				DateTime jssj = (DateTime)extChufa["结束时间"];
				// Where an end time is compared below, an end time equal to the fixed default date
				// or after today records the event at the execution time with the first code. An
				// earlier end time records it at the end time with the second code.
				switch(cfxm)
				{
					case "02":
					case "03":
					case "04":
						if(ysgw == "1")
						{
							if(jssj == new DateTime(1900,1,1))
                                AddSJ(sjList, cfsj, "2021");
							else
								if(jssj > tsysj)
								AddSJ(sjList,cfsj,"2021");
							else
								AddSJ(sjList,jssj,"2022");
						}
						else
						{
							if(jssj == new DateTime(1900,1,1))
								AddSJ(sjList,cfsj,"2023");
							else
								if(jssj > tsysj)
								AddSJ(sjList,cfsj,"2023");
							else
								AddSJ(sjList,jssj,"2024");
						}
						break;
					case "05":
					case "06":
					case "07":
					case "08":
						// Items 05 to 08 add an event only while the penalty is still running; an
						// ended penalty contributes nothing.
						if((jssj == new DateTime(1900,1,1)) || (jssj > tsysj))
							AddSJ(sjList,cfsj,"2051");
						break;
					case "01":
					case "09":
					case "10":
						if(jssj == new DateTime(1900,1,1))
                            AddSJ(sjList, cfsj, "2011");
						else
							if(jssj > tsysj)
							AddSJ(sjList,cfsj,"2011");
						else
							AddSJ(sjList,jssj,"2012");
						break;
					case "11":
						if(jssj == new DateTime(1900,1,1))
							AddSJ(sjList,cfsj,"2111");
						else
							if(jssj > tsysj)
							AddSJ(sjList,cfsj,"2111");
						else
							AddSJ(sjList,jssj,"2112");
						break;
				}
			}

			// Events are replayed in sorted key order, so a later-dated event's handler overwrites
			// values set by an earlier one.
			while (sjIndex < sjList.Count - 1)
			{
				sjIndex++;
				string sy = (string)sjList.GetKey(sjIndex);
				sy = sy.Substring(0,8);
                // Only the eight-digit date prefix is parsed, which works for keys with or without
                // a code suffix.
                SetSJDate(DateFormat.Format(sy, "yyyyMMdd"));
				string sjCode = (string)sjList.GetByIndex(sjIndex);
				DateTime today = TimeController.CurrentDate(context);
				// Events dated after today or before the approved retirement date are skipped.
				if(SJDate > today)
					continue;
				if(SJDate < tljsj)
					continue;
				switch(sjCode)
				{
					case "1041":
						C1041();
						break;
					case "1051":
						C1051();
						break;
					case "1061":
						C1061();
						break;
                    case "1071":
                        C1071(); 
						break;
					case "1072":
						C1072();
						break;
					case "1073":
						C1073();
						break;
					case "2011":
						C2011();
						break;
					case "2012":
						C2012();
						break;
					case "2021":
						C2021();
						break;
					case "2022":
						C2022();
						break;
					case "2023":
						C2023();
						break;
                    case "2024":
                        C2024();
                        break;
                    case "2051":
                        C2051(); 
						break;
					case "2052":
						C2052();
						break;
					case "2111":
						C2111();
						break;
					case "2112":
						C2112();
						break;
				}
			}
		}
		void C1041()
		{
			// Example: with a basic fee of 5000, the deduction is 5000 * 2 / 100 = 100.
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] *2 /100;
		}
		void C1051()
		{
			ExtProperty extChufen = emp.GetExtPorperty("处分历史记录");
			// Finds the discipline record dated on this event's day. An empty
			// grade-after-discipline falls back to a 12% deduction and a grade one step below the
			// retirement grade.
			extChufen.Select("rq='" + DateFormat.Format(SJDate,"yyyy-MM-dd") + "'");
			extChufen.Last();
			string zj = (string)extChufen["处分后职级"];
			if(zj == "")
			{
                VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
				VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休时职级"]);
				ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
				return;
			}
			else
				ht["享受离退休待遇的职级"] = zj;
			// This recomputes the wage for the new grade. Example: a wage of 800 plus a level wage
			// of 600 at ratio 80 gives 1120; with a basic fee of 2000 and an accumulated increase
			// of 300, the deduction is 2000 - (1120 + 300) = 580.
			ReCalculate((string)ht["离退休前岗位"],(string)ht["享受离退休待遇的职级"]);
			// The cast requires the ratio to be stored as a boxed int; any other type throws.
			ht["按比例计发离退休费"] = ((decimal)ht["职务工资"] + (decimal)ht["级别工资"] )*(int)ht["计发比例"] /100;
			decimal ljjBase = (decimal)ht["按比例计发离退休费"] + (decimal)ht["累增基本离退休费"];
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] - ljjBase;
			VarsXiangShouLXTDaiYuZhiJi = zj;
		}
		void C1061()
		{
			ExtProperty extChufen = emp.GetExtPorperty("处分历史记录");
			extChufen.Select("rq='" + DateFormat.Format(SJDate,"yyyy-MM-dd") + "'");
			extChufen.Last();
			string zj = (string)extChufen["处分后职级"];
			if(zj == "")
			{
                VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
				VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休时职级"]);
				ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
				return;
			}
			else
				ht["享受离退休待遇的职级"] = zj;
			ReCalculate((string)ht["离退休前岗位"],(string)ht["享受离退休待遇的职级"]);
			ht["按比例计发离退休费"] = ((decimal)ht["职务工资"] + (decimal)ht["级别工资"] )*(int)ht["计发比例"] /100;
			decimal ljjBase = (decimal)ht["按比例计发离退休费"];
			// This is the same arithmetic as C1051, written as two subtractions.
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] - (decimal)ht["累增基本离退休费"] - ljjBase;
			VarsXiangShouLXTDaiYuZhiJi = zj;
		}
		void C1071()
		{
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
			// The lowering table returns "10" for "10" and returns "5" and "17" unchanged, so
			// these handlers set a fixed grade.
			VarsXiangShouLXTDaiYuZhiJi  = JiangDiYiJiZhiWu("10");
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
		}
		void C1072()
		{
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
			VarsXiangShouLXTDaiYuZhiJi  = JiangDiYiJiZhiWu("5");
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
		}
		void C1073()
		{
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu("17");
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
		}
		void C2021()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 40 / 100;
		}
		void C2022()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
			// This handler and the later ones that only change the grade field leave ht unchanged.
			// EmpUpdate copies the field into ht before writing it.
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu("10");
		}
		void C2023()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 40 / 100;
		}
		void C2024()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休时职级"]);
		}
		void C2051()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
		}
		void C2052()
		{
		}
		void C2011()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
		}
		void C2012()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休时职级"]);
		}
		void C2111()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
		}
		void C2112()
		{
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 2 / 100;
		}
		/// <summary>
		/// Returns the grade one step lower. For example, "03" becomes "04", "2" becomes "3", "042"
		/// becomes "05", and both "09" and "10" become "10". Codes not listed are returned
		/// unchanged.
		/// </summary>
		string JiangDiYiJiZhiWu(string zw)
		{
            string ret = zw;
			switch(zw)
			{
				case "011":
					ret = "00";
					break;
				case "041":
				case "042":
					ret = "05";
					break;
				case "051":
				case "052":
					ret = "06";
					break;
				case "081":
					ret = "09";
					break;
				case "00":
				case "01":
				case "02":
				case "03":
				case "05":
				case "06": 
				case "07":
				case "08":
					// The leading zero is added back by hand because int.Parse drops it.
					ret = "0" + (int.Parse(zw) + 1).ToString();
					break;
				case "09":
				case "10":
					ret = "10";
					break;
				case "1":
				case "2":
				case "3": 
				case "4":
					ret = (int.Parse(zw) + 1).ToString();
					break;
			}
			return ret;
		}
		#region ICommandCaller 成员
		/// <summary>
		/// This is the description reported to the command framework for this recalculation.
		/// </summary>
		public string CallerDescription
		{
			get
			{
				return "行政离退休处分处罚重新计算工资";
			}
		}

		public ICommandCallerStyle CallerStyle
		{
			get
			{
				return ICommandCallerStyle.Trivial;
			}
		}

		public XmlElement ExeInfoContainer
		{
			get
			{
				return null;
			}
		}

		#endregion
	}
}
