/*
 * Recomputes the pension deduction and the entitled grade for a retired employee of etype 4 from
 * their disciplinary (处分) and penalty (处罚) history, then writes both back to the employee. The
 * constructor copies the relevant employee fields into the hashtable ht, which serves as a working
 * copy. Execute first builds a date-ordered event list from the latest record of each history
 * inside the retirement-to-current window. It then runs one handler per event, and each handler
 * overwrites a deduction field and possibly demotes the grade. EmpUpdate saves the summed
 * deduction, capped at the basic pension, together with the final grade.
 */
using System;
using System.Xml;
using System.Collections;

using Fetch.Common;
using Fetch.DatabaseAccess;

using Salary.Feedback;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Common.Etype;
using Salary.Rule.Parameter;
using Salary.DataModi;
using Salary.DataModi.ExpressionModi;
using Salary.DataModi.EmpConPayModi;
using Salary.DataModi.TimeModi;
using Salary.DataModi.EmployeeModi;
using Salary.DataModi.BlockDataModi;
using Salary.DataAccess;
using Salary.DataConfig;


namespace Special.Lanlefen
{

	/// <summary>
	/// 行政离退休处分处罚转为行政在职的处理
	/// </summary>
	/// <remarks>
	///  在执行本算法之前请保证在未离退休就医疗计算程序之前执行
	/// </remarks>
	public class ChuFenChuFaTo4:ICommandCaller 
	{
		
		Employee emp;
		Context context;
		ParameterHelper helper;
		decimal VarsChuFenKouJianLTXFei ;//处分扣减离退休费
		decimal VarsChuFaKouJianLTXFei;//处罚扣减离退休费                         
		string VarsXiangShouLXTDaiYuZhiJi;//享受离退休待遇的职级 
		string LTXGW;
		/// <summary>
		/// Working copy of the employee's pension fields. The handlers read from it and change it,
		/// so a later event sees the grade set by an earlier one.
		/// </summary>
		Hashtable ht;
		/// <summary>
		/// Set once in the constructor; when false, Execute does nothing.
		/// </summary>
		bool Is4=false;
		/// <summary>
		/// Keys are "yyyyMMdd" plus an event code and values are the event codes. String ordering
		/// makes the iteration chronological, with the code breaking ties on the same date.
		/// </summary>
		private SortedList sjList;
		/// <summary>
		/// Starts at -1 so the pre-increment in the event loop visits index 0 first.
		/// </summary>
		private int sjIndex; 
		private DateTime SJDate;//事件发生时的时间
		/// <summary>
		/// Effective date passed to every parameter-table lookup in GangWeiGongZi.
		/// </summary>
		private DateTime GongGaiSJ;//工改时间
		public ChuFenChuFaTo4(Employee e, Context context)
		{
			e.SetEnv(context, new TimeScope(context));
			emp = e;
			this.context = context;
			helper = new ParameterHelper();
			Is4 = emp.Etype.ID == 4;
			sjList = new SortedList();
			sjIndex = -1;
			GongGaiSJ = new DateTime(2006, 7, 1);
			VarsXiangShouLXTDaiYuZhiJi = (string)emp["享受离退休待遇的职级"];
			LTXGW = (string)emp["离退休前岗位"];
			ht = new Hashtable();
			ht["离退休前岗位"] = LTXGW;
			ht["基本离退休费"] = emp["基本离退休费"];
			// An empty 离退休时职级 is replaced by 享受离退休待遇的职级 here, so the handlers see that grade as a
			// fallback.
			ht["离退休时职级"] = (string)emp["离退休时职级"] == "" ? VarsXiangShouLXTDaiYuZhiJi : emp["离退休时职级"];
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
			ht["岗位工资"] = emp["岗位工资"];
			ht["薪级工资"] = emp["薪级工资"];
			ht["计发比例"] = emp["计发比例"];
			ht["累增基本离退休费"] = emp["累增基本离退休费"];
		}
		/// <summary>
		/// Builds the sort key from the date and, for the codes listed in the switch, the code
		/// itself. Codes not listed (1051, 2091, 2092, 2112) get a date-only key, so two such
		/// events on one date share a key, and the later call keeps its code.
		/// </summary>
		private void AddSJ(SortedList sl, DateTime date, string SJCode)
		{
			string s = DateFormat.Format(date, "yyyyMMdd");

			switch (SJCode)
			{
				case "1041":
					s += "1041";
					break;
				case "1042": 
					s += "1042";
					break;
				case "1061":
					s += "1061";
					break;
				case "1062":
					s += "1062";
					break;
				case "1071":
					s += "1071";
					break;
				case "1072":
					s += "1072";
					break;
				case "2011":
					s += "2011";
					break;
				case "2021":
					s += "2021";
					break;
				case "2022":
					s += "2022";
					break;
				case "2023":
					s += "2023";
					break;
				case "2051":
					s += "2051";
					break;
				case "2111":
					s += "2111";
					break;
			}
			// A repeated key replaces the stored code instead of throwing, as SortedList.Add would
			// do on a duplicate.
			if (!sl.Contains(s))
				sl.Add(s, SJCode);
			else sl[s] = SJCode;
		}
		//在这个地方我们需要处理多次处分和单次处分的不同，需要把一系列的处分组织成为一个有序的列表,设一个
		//currentTime表示当前系统时间，那么1：事件发生时间小于当前时间，2：首先要执行只有一次的处分，然后多
		//次处分只执行最后一次，其中有的有时间间隔应以结束时间为执行时间。
		private void SetSJDate(DateTime time)
		{
			SJDate=time;
		}
		public void Execute()
		{
			
			if (!Is4) return;
			ChuFenChuFa();
			EmpUpdate();
		}

		
		/// <summary>
		/// Must run after ChuFenChuFa, because it reads the deduction fields and grade that the
		/// handlers set.
		/// </summary>
		private void EmpUpdate()
		{
			Update UPgz = new Update(context, new EtypeSelection("*4").AllEtypes);
			UPgz.BeginUpdate();
			Employee Emp = new Employee(emp.EmpID);

			Emp.SetEnv(this, UPgz, new TimeScope(context));
			Emp.BeginUpdate();
			// Example: a chufen deduction of 120 plus a chufa deduction of 400 gives 520, which is
			// kept against a basic pension of 1000. A total of 1200 would be capped to 1000.
			ht["处分处罚扣减离退休费"] = VarsChuFenKouJianLTXFei + VarsChuFaKouJianLTXFei;
			if ((decimal)ht["处分处罚扣减离退休费"] > (decimal)ht["基本离退休费"])
				ht["处分处罚扣减离退休费"] = (decimal)ht["基本离退休费"];
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
			Emp["享受离退休待遇的职级"] = (string)ht["享受离退休待遇的职级"];
			Emp["处分处罚扣减离退休费"] = (decimal)ht["处分处罚扣减离退休费"];
			Emp.EndUpdate();
			// The employee update is closed before the Update batch that it was registered with.
			UPgz.EndUpdate();
		}
		private void ChuFenChuFa()
		{
			// Lower bound of the event window; events dated before retirement approval are ignored
			// both in the record queries and in the dispatch loop.
			DateTime Date = (DateTime)emp["批准离退时间"];
			DateTime nowDate=TimeController.CurrentDate(context);

			ExtProperty exp = emp.GetExtPorperty("事业处分历史记录");//取处分信息
			ExtProperty exp1 = emp.GetExtPorperty("处罚历史记录");//处罚

			//事业处分任务
			//遍历事业处分

			if (exp.Select("rq>='"+DateFormat.Format(Date,"yyyy-MM-dd")+"' and rq<='"+TimeController.CurrentDate(context)+"'") > 0)
			{

				// The query is repeated after counting so the record cursor is positioned on the
				// filtered set. Last() then makes only the latest matching record count.
				exp.Select("rq>='"+DateFormat.Format(Date,"yyyy-MM-dd")+"' and rq<='"+TimeController.CurrentDate(context)+"'");

				exp.Last();
				string chufenxiangmu = (string)exp["处分项目"];
				DateTime zhixing = (DateTime)exp["执行时间"];
				// The loop body always ends in the trailing break, so it runs exactly once.
				while (true)
				{
					switch (chufenxiangmu)//每次都在前面，现在找后面的最后的
					{
						case "01":

							break;
						case "02":

							break;
						case "03":

							break;
						case "04":

							break;
						// Codes 05 and 06 create an event only when the pre-retirement post is 1,
						// 2 or 3. Codes 01–04 create no event.
						case "05"://降低技术等级（岗位工资）、降低专业技术职务等次、撤消专业技术职务
							if (LTXGW == "1"||LTXGW=="2"||LTXGW=="3")
							{
								AddSJ(sjList, zhixing, "1051");
							}

							break;
						case "06":
							if (LTXGW == "1"||LTXGW=="2"||LTXGW=="3")
							{
								AddSJ(sjList, zhixing, "1061");
							}

							break;
						case "07":
							AddSJ(sjList, zhixing, "1071");

							break;
						default:
							break;
					}
					break;
				}
			}
			//处罚任务
			if (exp1.Select("zxrq>='"+DateFormat.Format(Date,"yyyy-MM-dd")+"' and zxrq<='"+TimeController.CurrentDate(context)+"'") > 0)
			{
				// As with the chufen history, only the latest penalty whose zxrq is in the window
				// is used.
				exp1.Select("zxrq>='"+DateFormat.Format(Date,"yyyy-MM-dd")+"' and zxrq<='"+TimeController.CurrentDate(context)+"'");
				exp1.Last();
				string chufaxiangmu = (string)exp1["处罚项目"];
				DateTime zhixing = (DateTime)exp1["执行时间"];
				DateTime jieshu=(DateTime)exp1["结束时间"];
				switch (chufaxiangmu)
				{
					case "02":
					case "03":
						// The sentinel end date and an end date after today both mean the penalty
						// is still running, so the start-date code (2021) is used. An end date
						// already passed gives 2022 keyed on the end date.
						if (jieshu == new DateTime(1900, 1, 1))
							AddSJ(sjList, zhixing, "2021");
						else if(jieshu>nowDate) AddSJ(sjList, zhixing, "2021");
						else AddSJ(sjList, jieshu, "2022");
					
						break;
					case "04":
						if (jieshu == new DateTime(1900, 1, 1))
							AddSJ(sjList, zhixing, "2021");
						else if(jieshu>nowDate) AddSJ(sjList, zhixing, "2021");
						else AddSJ(sjList, jieshu, "2023");
					
						break;
					// For 05–08, a penalty that has already ended adds no event at all.
					case "05":
					case "06":
					case "07":
					case "08":
						if (jieshu == new DateTime(1900, 1, 1))
							AddSJ(sjList, zhixing, "2051");
						else if(jieshu>nowDate) AddSJ(sjList, zhixing, "2051");
						
						break;
					// For 09, 10, 01 and 11, both outcomes are keyed on the start date (zhixing),
					// even when the penalty has ended.
					case "09":
					case "10":
					case "01":
						if (jieshu == new DateTime(1900, 1, 1))
							AddSJ(sjList, zhixing, "2091");
						else if(jieshu>nowDate) AddSJ(sjList, zhixing, "2091");
						else AddSJ(sjList, zhixing, "2092");
						
						break;
					case "11":
						if (jieshu == new DateTime(1900, 1, 1))
							AddSJ(sjList, zhixing, "2111");
						else if(jieshu>nowDate) AddSJ(sjList, zhixing, "2111");
						else AddSJ(sjList, zhixing, "2112");
						break;
					default:
						break;
				}
				

			}
			//遍历sl,开始在相应的时间里执行计算
			

			while (sjIndex < sjList.Count - 1)
			{//遍历
				++sjIndex;
				string key = (string)sjList.GetKey(sjIndex);
				// The first eight characters of the key are the date; the code comes from the
				// value instead.
				key = key.Substring(0, 8);
				SetSJDate(DateFormat.Format(key, "yyyyMMdd"));
				//遍历SJCode
				string SJCode = (string)sjList.GetByIndex(sjIndex);
				DateTime currentDate=TimeController.CurrentDate(context);
				// Repeats the window check for the event date; a 2022 or 2023 event keyed on an
				// end date is checked here as well.
				if (SJDate <= currentDate&&SJDate>=Date)
				{//事件发生时间在执行时间与当期期间内
					switch (SJCode)
					{
						case "1051":
							C1051();
							break;
						case "1061":
							C1061();
							break;
						case "1071":
							C1071();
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
						case "2051":
							C2051();
							break;
						case "2091":
							C2091();
							break;
						case "2092":
							C2092();
							break;
						case "2111":
							C2111();
							break;
						case "2112":
							C2112();
							break;
						default:
							break;
					}

				}
			}
		}
		

		/// <summary>
		/// Finds the chufen record whose rq equals the event date and takes the last one. If it
		/// names a post-discipline grade, the deduction is derived from that grade; otherwise the
		/// employee loses one grade and 12% of the basic pension.
		/// </summary>
		private void C1051()
		{
			//如果处分前职务岗位有值就直接取 ，如果没有值就行右降计算
			ExtProperty exp = emp.GetExtPorperty("事业处分历史记录");
			exp.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
			exp.Last();
			string chufenhouzhiwugangwei = (string)exp["处分后职务岗位"];
			if (chufenhouzhiwugangwei == "")
			{
				string dengji = (string)ht["离退休时职级"];
				if (dengji == "")
				{
					dengji = (string)ht["享受离退休待遇的职级"];
					ht["离退休时职级"] = ht["享受离退休待遇的职级"];
				}
				// Throws when both the grade at retirement and the entitled grade are empty, since
				// there is nothing to demote from.
				if (dengji == "")
					throw new System.ApplicationException("请填写完整“离退休时职级”和“享受离退休待遇的职级”!");
				//降低一级职务
				VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
				VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休前岗位"], dengji);
				ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
			}
			else
			{
				ht["享受离退休待遇的职级"] = chufenhouzhiwugangwei;
				ReCalculate((string)ht["离退休前岗位"], (string)ht["享受离退休待遇的职级"]);
				// Example: post pay 800, salary-scale pay 400 and ratio 80 give 960. Adding the
				// accumulated increase of 100 makes 1060, so a basic pension of 1200 yields a
				// deduction of 140. The ratio must be stored as a boxed int or the cast throws.
				ht["按比例计发离退休费"] = ((decimal)ht["岗位工资"] + (decimal)ht["薪级工资"]) * (int)ht["计发比例"] / 100;
				decimal i = (decimal)ht["按比例计发离退休费"] + (decimal)ht["累增基本离退休费"];
				VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] - i;
				VarsXiangShouLXTDaiYuZhiJi = chufenhouzhiwugangwei;

			}
		}
		/// <summary>
		/// Same steps and results as C1051.
		/// </summary>
		private void C1061()
		{//开除职务岗位的处理一样使用降低一级兼任一级职务计算
			
			ExtProperty exp = emp.GetExtPorperty("事业处分历史记录");
			exp.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
			exp.Last();
			string chufenhouzhiwugangwei = (string)exp["处分后职务岗位"];
			if (chufenhouzhiwugangwei == "")
			{
				string dengji = (string)ht["离退休时职级"];
				if (dengji == "")
				{
					dengji = (string)ht["享受离退休待遇的职级"];
					ht["离退休时职级"] = ht["享受离退休待遇的职级"];
				}
				if (dengji == "")
					throw new System.ApplicationException("请填写完整“离退休时职级”和“享受离退休待遇的职级”!");
				//降低一级职务
				VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
				VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休前岗位"], dengji);
				ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
			}
			else
			{
				ht["享受离退休待遇的职级"] = chufenhouzhiwugangwei;
				ReCalculate((string)ht["离退休前岗位"], (string)ht["享受离退休待遇的职级"]);
				ht["按比例计发离退休费"] = ((decimal)ht["岗位工资"] + (decimal)ht["薪级工资"]) * (int)ht["计发比例"] / 100;
				decimal i = (decimal)ht["按比例计发离退休费"] + (decimal)ht["累增基本离退休费"];
				VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] - i;
				VarsXiangShouLXTDaiYuZhiJi = chufenhouzhiwugangwei;

			}
			
			
		}
		/// <summary>
		/// Deducts 25%. For posts 1–4 the grade passed to JiangDiYiJiZhiWu is fixed at 10, 13, 05
		/// or 06. Each of these is returned unchanged, so for example post 1 ends at "10". Other
		/// posts demote 离退休时职级 one grade.
		/// </summary>
		private void C1071()
		{//降低工资1档//扣减离退休费的25%
			VarsChuFenKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
			string zhiji=(string)ht["离退休时职级"];
			if((string)ht["离退休前岗位"]=="1")
			{
				zhiji="10";			
			}
			if((string)ht["离退休前岗位"]=="2")
			{
				zhiji="13";			
			}
			if((string)ht["离退休前岗位"]=="3")
			{
				zhiji="05";			
			}		
			if((string)ht["离退休前岗位"]=="4")
			{
				zhiji="06";			
			}
			VarsXiangShouLXTDaiYuZhiJi=JiangDiYiJiZhiWu((string)ht["离退休前岗位"], zhiji);
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;//降一级
		}
		/// <summary>
		/// The chufa handlers below only replace VarsChuFaKouJianLTXFei with a share of the basic
		/// pension: 25% here, 40% in C2021 and C2023, 12% in C2022 and C2092, 25% in C2091 and
		/// C2111, and 2% in C2112. Some also demote from 离退休时职级 and store the new grade in ht.
		/// </summary>
		private void C2051()
		{//降低工资一档
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休前岗位"], (string)ht["离退休时职级"]);
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;//降一级
		}
		private void C2021()
		{//行政记过扣减的比例
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 40 / 100;
		}
		private void C2022()
		{//行政警告->降一级
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休前岗位"], (string)ht["离退休时职级"]);
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;//降一级
		}
		private void C2023()
		{
			//行政记大过
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 40 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休前岗位"], (string)ht["离退休时职级"]);
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;//降一级
		}
		private void C2091()
		{//行政降级处罚使用降低一档
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
		}
		private void C2092()
		{
			//行政降职
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 12 / 100;
			VarsXiangShouLXTDaiYuZhiJi = JiangDiYiJiZhiWu((string)ht["离退休前岗位"], (string)ht["离退休时职级"]);
			ht["享受离退休待遇的职级"] = VarsXiangShouLXTDaiYuZhiJi;
		}
		private void C2111()
		{
			//行政撤职-降低一档
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 25 / 100;
		}
		private void C2112()
		{
			//行政开除
			VarsChuFaKouJianLTXFei = (decimal)ht["基本离退休费"] * 2 / 100;
		}
		//降低职务的等级
		private string JiangDiYiJiZhiWu(string gw, string zw)
		{
			// Higher numbers are lower grades. An unmatched post or grade returns the input
			// unchanged.
			string r = zw;
			switch (gw)
			{
				case "1":
					// Post 1 moves one step down with two-digit formatting, for example "03" to
					// "04", and stops at "10". A non-numeric grade makes Int32.Parse throw.
					if (zw != "10")
					{
						r = (Int32.Parse(zw) + 1).ToString("00");
					}
					break;
				// Post 2 uses a fixed table: "02" jumps to "05", "08" and "09" both become "11",
				// and grades from "11" up settle at "13".
				case "2":
					switch (zw)
					{
						case "01":
							r = "02";
							break;
						case "02":
							r = "05";
							break;
						case "03":
							r = "06";
							break;
						case "04":
							r = "07";
							break;
						case "05":
							r = "08";
							break;
						case "06":
							r = "09";
							break;
						case "07":
							r = "10";
							break;
						case "08":
						case "09":
							r = "11";
							break;
						case "10":
							r = "12";
							break;
						case "11":
						case "12":
						case "13":
							r = "13";
							break;
					}
					break;


				// Post 3 stops at "05"; for example "02" becomes "03".
				case "3":
					if (zw != "05")
					{
						r = "0" + (Int32.Parse(zw) + 1).ToString();
					}
					break;

				// Post 4 grades are never lowered.
				case "4":
					break;


			}
			return r;
		}
		//重新计算岗位工资和薪级工资
		private void ReCalculate(string SF, string GWJB)
		{

			// Only 岗位工资 in ht is refreshed; 薪级工资 keeps the value copied in the constructor.
			ht["岗位工资"] = GangWeiGongZi(SF, GWJB);
		}
		//重新获取岗位工资


		private decimal GangWeiGongZi(string ShenFen, string GangWeiJiBie)
		{
			// Posts 1–3 look up the amount for the given grade in separate tables. Any other post
			// returns 0.
			decimal r = 0;
			
			if (ShenFen == "1")
			{
				r = (decimal)helper.GetValueEx(126, GongGaiSJ, new string[] { GangWeiJiBie }, "金额", context);
			}
			if (ShenFen == "2")
			{
				r = (decimal)helper.GetValueEx(129, GongGaiSJ, new string[] { GangWeiJiBie }, "金额", context);
			}
			if (ShenFen == "3")
			{
				r = (decimal)helper.GetValueEx(132, GongGaiSJ, new string[] { GangWeiJiBie }, "金额", context);
			}

			// Post 4 always uses key "1" and column 岗位工资标准, so the grade argument has no effect.
			if (ShenFen == "4")
			{

				r = (decimal)helper.GetValueEx(139, GongGaiSJ, new string[] { "1" }, "岗位工资标准", context);

			}
			return r;
		}


		public string CallerDescription
		{
			get
			{
				return "行政离退休处分处罚重新计算工资";
			}
		}

		/// <summary>
		/// Marks this caller as a rule to execute.
		/// </summary>
		public ICommandCallerStyle CallerStyle
		{
			get
			{
				return ICommandCallerStyle.ExeRule;
			}
		}

		/// <summary>
		/// Supplies no XML execution info.
		/// </summary>
		public XmlElement ExeInfoContainer
		{
			get
			{
				return null;

			}
		}
	}
}
